namespace Ixtelin.Kel.Model.Games
{
    /// <summary>
    /// Sent while a game is boosted and restored.
    /// </summary>
    public class GameBoostAndRestoreNotifyMessage
    {
        public BoostOrRestoreState State { get; set; }

        public bool IsStartingWithWindows { get; set; }

        public bool IsStartFromLauncher { get; set; }

        public bool IsBoostFromSystemTrayWindow { get; set; }
    }
}
