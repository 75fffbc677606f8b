using System.Windows;

namespace Ixtelin.Kel.View.Games
{
    /// <summary>
    /// Shown over the game desktop while a game is boosted; its button closes it.
    /// </summary>
    public partial class ExitGameDesktopWindow : Window
    {
        public ExitGameDesktopWindow()
        {
            InitializeComponent();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
