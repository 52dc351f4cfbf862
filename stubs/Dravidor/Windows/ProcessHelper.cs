// Stand-in for the maker's library (Dravidor.Windows): opens files, links and folders with the desktop.
using System;
using System.Diagnostics;
using System.IO;

namespace Dravidor.Windows
{
    /// <summary>Shell-opens a path (xdg-open on Linux/Mono); failures are shown, not thrown.</summary>
    public static class ProcessHelper
    {
        private static bool IsUnix => Environment.OSVersion.Platform == PlatformID.Unix
            || Environment.OSVersion.Platform == PlatformID.MacOSX;

        /// <summary>Opens a file or URL with its associated program.</summary>
        public static bool TryOpen(string path)
        {
            return IsUnix ? TryStart("xdg-open", Quote(path)) : TryStart(path, null);
        }

        /// <summary>Shows the folder of a file (the file selected on Windows), or the folder itself.</summary>
        public static bool TryOpenFileLocation(string path)
        {
            if (!IsUnix)
                return TryStart("explorer.exe", "/select," + Quote(path));
            string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
            return TryStart("xdg-open", Quote(folder));
        }

        private static string Quote(string s) => "\"" + s + "\"";

        private static bool TryStart(string fileName, string arguments)
        {
            try
            {
                var info = new ProcessStartInfo(fileName) { UseShellExecute = !IsUnix };
                if (arguments != null)
                    info.Arguments = arguments;
                using (Process.Start(info))
                    return true;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError("Could not open " + (arguments ?? fileName), ex);
                return false;
            }
        }
    }
}
