using System.Windows.Controls;

namespace Ixtelin.Kel.View.Community
{
    /// <summary>
    /// The balloon tip of a shared file, over a VMShareFileBalloonTip.
    /// </summary>
    public partial class ShareFileBalloonTipView : UserControl
    {
        public ShareFileBalloonTipView()
        {
            InitializeComponent();
        }
    }
}
