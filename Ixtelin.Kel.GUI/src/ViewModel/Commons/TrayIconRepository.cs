/*
 * Loads the four tray icons from application resources when constructed and exposes each as an
 * ImageSource; VMMainWindow starts with NormalStateIcon.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixtelin.Kel.ViewModel.Commons
{
    /// <summary>
    /// The tray icons, one for each TrayIconState.
    /// </summary>
    public class TrayIconRepository
    {
        public TrayIconRepository()
        {
            this.NormalStateIcon = Load("NormalState");
            this.OfflineStateIcon = Load("OfflineState");
            this.SyncingGameSavesIcon = Load("SyncingGameSaves");
            this.BoostedStateIcon = Load("BoostedState");
        }

        public ImageSource NormalStateIcon { get; private set; }

        public ImageSource OfflineStateIcon { get; private set; }

        public ImageSource SyncingGameSavesIcon { get; private set; }

        public ImageSource BoostedStateIcon { get; private set; }

        /// <summary>
        /// The name becomes a file under src/Resources/TrayIcons with an .ico extension, for
        /// example "OfflineState" gives OfflineState.ico.
        /// </summary>
        private static ImageSource Load(string name)
        {
            return BitmapFrame.Create(
                new Uri(string.Format("pack://application:,,,/src/Resources/TrayIcons/{0}.ico", name)));
        }
    }
}
