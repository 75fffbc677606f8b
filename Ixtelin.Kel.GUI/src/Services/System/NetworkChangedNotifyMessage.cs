namespace Ixtelin.Kel.Services.System
{
    public enum NetworkStatus
    {
        Available,
        Unavailable
    }

    /// <summary>
    /// Sent when the network or the manual offline mode changes.
    /// </summary>
    public class NetworkChangedNotifyMessage
    {
        public bool IsManualOfflineMode { get; set; }

        public NetworkStatus Status { get; set; }
    }
}
