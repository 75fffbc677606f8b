namespace Ixtelin.WPF.Library.MVVM.Messaging
{
    /// <summary>
    /// A message that carries one value.
    /// </summary>
    public class NotificationMessage<T>
    {
        public NotificationMessage(T content)
        {
            this.Content = content;
        }

        public T Content { get; private set; }
    }
}
