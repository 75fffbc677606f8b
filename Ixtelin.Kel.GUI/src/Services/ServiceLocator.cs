/*
 * Gives callers one shared GameBoostService, held in a static readonly field.
 */
namespace Ixtelin.Kel.Services
{
    public static class ServiceLocator
    {
        private static readonly GameBoostService _gameBoostService = new GameBoostService();

        public static GameBoostService GameBoostService
        {
            get { return _gameBoostService; }
        }
    }
}
