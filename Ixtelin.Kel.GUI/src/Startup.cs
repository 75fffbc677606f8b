using Ixtelin.Kel.GUI.AppControllers;
using Ixtelin.Kel.Services;
using Ixtelin.Kel.Services.Commons;
using System;
using System.Windows;

namespace Ixtelin.Kel.GUI
{
    /// <summary>
    /// Main program entry.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Main entry point for the program.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // The wrapper, not WPF, controls the lifetime of the process, which makes
            // single-instance behavior work.
            var wrapper = new SingleInstanceApplicationWrapper();
            wrapper.Run(args);
        }        
    }
}
