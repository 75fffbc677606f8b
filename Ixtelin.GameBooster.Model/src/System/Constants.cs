namespace Ixtelin.Kel.Model.System
{
    public enum AppCoreStatuses
    {
        Stopped,
        Ready
    }

    public enum MainNavigationType
    {
        MyGames,
        Games,
        Utilities,
        PCOptimization
    }

    public enum GamesNavigationType
    {
        LibraryAndActions
    }

    public enum UtilitiesNavigationType
    {
        BoostAndPerformance,
        Diagnostic,
        Tweak,
        Defrag
    }

    public enum LanguageType
    {
        English
    }

    /// <summary>
    /// In priority order, highest first: the main window shows the icon of the first state it
    /// holds, and NormalActive, always held, sorts last.
    /// </summary>
    public enum TrayIconState
    {
        GameBoosted,
        GameSavesSync,
        OfflineMode,
        NormalActive
    }
}
