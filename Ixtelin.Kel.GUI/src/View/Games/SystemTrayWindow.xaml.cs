using System.Windows;

namespace Ixtelin.Kel.View.Games
{
    /// <summary>
    /// The small window of the tray, hidden on a right click on the tray icon.
    /// </summary>
    public partial class SystemTrayWindow : Window
    {
        public SystemTrayWindow()
        {
            InitializeComponent();
        }
    }
}
