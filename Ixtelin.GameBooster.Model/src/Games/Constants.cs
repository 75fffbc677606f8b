/*
 * Phases of a game boost and restore, and of game-save syncing.
 */
namespace Ixtelin.Kel.Model.Games
{
    public enum BoostOrRestoreState
    {
        Boosting,
        Boosted,
        Restoring,
        Restored
    }

    public enum GameSaveSyncState
    {
        IsSyncing,
        IsSynced
    }
}
