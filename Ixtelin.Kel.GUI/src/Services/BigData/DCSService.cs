using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.Kel.Services.BigData
{
    /// <summary>
    /// Holds the statistics modules that the core registers.
    /// </summary>
    public static class DCSService
    {
        private static readonly List<object> _modules = new List<object>();

        public static void RegisterDetectModule(object module)
        {
            lock (_modules)
            {
                _modules.Add(module);
            }
        }

        /// <summary>
        /// The first registered module that is a T, else null.
        /// </summary>
        public static T GetDetectModule<T>() where T : class
        {
            lock (_modules)
            {
                return _modules.OfType<T>().FirstOrDefault();
            }
        }
    }
}
