using Microsoft.VisualBasic.ApplicationServices;
using Ixtelin.Kel.GUI.AppControllers;
using Ixtelin.Kel.Services;
using System;
using System.Windows;

namespace Ixtelin.Kel.GUI
{
    /// <summary>
    /// A object helps manage the behavior of app that is single instance mode.
    /// In principal, there's only one process of single instance app running on system at any given time.
    /// The object uses Microsoft.VisualBasic library and .net Windows forms library to implement this behavior.
    /// </summary>
    public class SingleInstanceApplicationWrapper : WindowsFormsApplicationBase
    {
        private App _app;

        public SingleInstanceApplicationWrapper()
        {
            // A later launch sends its arguments to this process and exits, raising
            // OnStartupNextInstance here.
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// Handle startup event of programs. 
        /// </summary>
        /// <returns>Return true to run app, otherwise false.</returns>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            // Runs the whole WPF app inside the first-instance startup; returning false stops the
            // VisualBasic base from starting its own Forms message loop.
            base.OnStartup(eventArgs);
            this._app = new App();
            this._app.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            try
            {
                // The base call by default brings the Forms main window forward; the WPF window is
                // handled by hand below.
                base.OnStartupNextInstance(e);
                if (this._app != null && this._app.MainWindow != null)
                {
                    // Set main window as a foreground window.
                    this._app.MainWindow.Show();
                    // Restores a minimized window, which Show alone would leave minimized; a
                    // maximized window stays maximized.
                    if (this._app.MainWindow.WindowState == WindowState.Minimized)
                    {
                        this._app.MainWindow.WindowState = WindowState.Normal;
                    }
                    (this._app.MainWindow as MainWindow).appNotifyIcon.Visible = true;
                    this._app.MainWindow.ShowInTaskbar = true;
                    this._app.MainWindow.Activate();
                    // Another process may have written a navigation request before this launch, so
                    // it is read now.
                    AppController.Default.ExecuteCommandFromRegistry();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so a failed activation never crashes the running
                // instance.
                UtilityHelper.PrintLog(string.Format("[SingleInstanceApplicationWrapper] [OnStartupNextInstance] error: {0}", ex));
            }


        }
    }
}
