using System.Windows.Controls;

namespace Ixtelin.Kel.View.Games
{
    /// <summary>
    /// The balloon tip shown in the tray while a game is boosted or restored.
    /// </summary>
    public partial class BoostRestoreBalloonTipView : UserControl
    {
        public BoostRestoreBalloonTipView()
        {
            InitializeComponent();
        }
    }
}
