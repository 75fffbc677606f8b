using Ixtelin.Kel.Model.Core;

namespace Ixtelin.Kel.Services
{
    public class GameBoostService
    {
        /// <summary>
        /// Whether the user config that the core keeps enables the game desktop; false when there
        /// is none.
        /// </summary>
        public bool CheckGameDesktopEnable()
        {
            var userConfig = DataRepository.Default["UserConfig"] as UserConfig;
            return userConfig != null && userConfig.IsGameDesktopEnabled;
        }
    }
}
