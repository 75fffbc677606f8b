using System;
using System.IO;
using System.Windows;

namespace Ixtelin.Kel.Services
{
    public static class UtilityHelper
    {
        /// <summary>
        /// The folder under %LocalAppData% that holds the program's logs and statistics.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixtelin", "IxtelinCortex");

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
                var folder = Path.Combine(DataFolder, "Logs");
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
