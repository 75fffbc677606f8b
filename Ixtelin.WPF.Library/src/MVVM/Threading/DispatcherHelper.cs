using System;
using System.Windows.Threading;

namespace Ixtelin.WPF.Library.MVVM.Threading
{
    /// <summary>
    /// Runs work on the UI thread, whose dispatcher is kept by <see cref="Initialize"/>.
    /// </summary>
    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Must be called on the UI thread before any other member is used.
        /// </summary>
        public static void Initialize()
        {
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public static void Invoke(Action action)
        {
            if (UIDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                UIDispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Runs the action at once on the UI thread, else queues it there without waiting.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (UIDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                UIDispatcher.BeginInvoke(action);
            }
        }
    }
}
