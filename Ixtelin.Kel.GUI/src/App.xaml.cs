using System.Windows;
using Ixtelin.Kel.GUI.AppControllers;
using Ixtelin.WPF.Library.MVVM.Threading;

namespace Ixtelin.Kel.GUI
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set when the user really exits, so the main window closes instead of hiding in the
        /// tray.
        /// </summary>
        public static bool UserExit { get; private set; }

        public static void ShutdownApp()
        {
            UserExit = true;
            Current.Shutdown();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherHelper.Initialize();
            // The first read of AppController subscribes it to the core's Ready status before the
            // window starts the core, and takes a request left before this launch.
            AppController.Default.ExecuteCommandFromRegistry();
        }
    }
}
