using System;
using System.IO;
using System.Windows;

namespace Ixtelin.Kel.Services
{
    public static class UtilityHelper
    {
        public static string GetStringResources(string key)
        {
            return Application.Current.Resources[key] as string;
        }

        /// <summary>
        /// Appends a time-stamped line to the log; never throws, since it is called inside catch
        /// blocks.
        /// </summary>
        public static void PrintLog(string message)
        {
            try
            {
                var folder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Ixtelin\IxtelinCortex\Logs");
                Directory.CreateDirectory(folder);
                File.AppendAllText(
                    Path.Combine(folder, "IxtelinKel.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
            catch (Exception)
            {
                // Logging must not fail its caller.
            }
        }
    }
}
