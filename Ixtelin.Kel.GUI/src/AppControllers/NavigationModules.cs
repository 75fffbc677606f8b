namespace Ixtelin.Kel.GUI.AppControllers
{
    /// <summary>
    /// The pages a navigation request in the registry can name, by name or by number.
    /// </summary>
    public enum NavigationModules
    {
        Default,
        MyGames,
        SyncSaveGames,
        Deals,
        Boost,
        Diagnose,
        Tweak,
        Defrag,
        VR
    }
}
