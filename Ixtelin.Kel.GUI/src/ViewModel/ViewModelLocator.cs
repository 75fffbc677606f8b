/*
 * Static entry points for view models: the main window and balloon tip come from Singleton, while
 * each DialogWindowVM read builds a new dialog.
 */
using Ixtelin.Kel.ViewModel.Commons;
using RzCommon;

namespace Ixtelin.Kel.ViewModel
{
    public static class ViewModelLocator
    {
        public static VMMainWindow MainWindowVM
        {
            get { return Singleton<VMMainWindow>.Instance; }
        }

        /// <summary>
        /// A new dialog each read.
        /// </summary>
        public static VMDialogWindow DialogWindowVM
        {
            get { return new VMDialogWindow(); }
        }

        public static VMShareFileBalloonTip ShareFileBalloonTipVM
        {
            get { return Singleton<VMShareFileBalloonTip>.Instance; }
        }
    }
}
