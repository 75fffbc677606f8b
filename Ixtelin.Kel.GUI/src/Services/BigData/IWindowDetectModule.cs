using System.Threading.Tasks;

namespace Ixtelin.Kel.Services.BigData
{
    /// <summary>
    /// Usage statistics of the main window's size.
    /// </summary>
    public interface IWindowDetectModule
    {
        void MaximumViaMainUI();

        void NormalSizeViaMainUI();

        /// <summary>
        /// Appends the recorded events to the statistics file; false when it cannot be written.
        /// </summary>
        Task<bool> TrySerializeAvroDataToFileAsync();
    }
}
