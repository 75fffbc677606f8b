/*
 * Process-wide object store by string key, shared through Default; the concurrent dictionary lets
 * threads read and write it.
 */
using System.Collections.Concurrent;

namespace Ixtelin.Kel.Model.Core
{
    /// <summary>
    /// Shared data by key; a key never set reads as null.
    /// </summary>
    public class DataRepository
    {
        private static readonly DataRepository _default = new DataRepository();

        private readonly ConcurrentDictionary<string, object> _data = new ConcurrentDictionary<string, object>();

        public static DataRepository Default
        {
            get { return DataRepository._default; }
        }

        public object this[string key]
        {
            get
            {
                object value;
                // Missing keys read as null rather than throwing; callers such as
                // AppCoreService.Start test for that.
                return this._data.TryGetValue(key, out value) ? value : null;
            }
            set { this._data[key] = value; }
        }
    }
}
