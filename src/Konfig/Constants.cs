/*
 * Fixed values shared across the program: where the INI file with the user settings lives, the
 * culture the document history is written and read in, and the markers the history uses for
 * printing, locking and cancelling. The history parser reads the 19 characters of a "G" time
 * stamp in front of " - " and a marker, so DefCul must format "G" as dd.MM.yyyy HH:mm:ss.
 */
using System.Globalization;
using System.IO;
using System.Reflection;

namespace SelteFen.Konfig
{
    public static class Constants
    {
        /// <summary>
        /// Name of the INI file that SimpleCache reads and writes.
        /// </summary>
        public const string IniFileName = "SelteFen.ini";

        /// <summary>
        /// Full path of the INI file; beside the program by default, moved by the AWS start.
        /// </summary>
        public static string IniFilePath { get; set; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, IniFileName);

        /// <summary>
        /// Culture of the time stamps in Dokument.Historie.
        /// </summary>
        public static readonly CultureInfo DefCul = CultureInfo.GetCultureInfo("de-DE");

        /// <summary>
        /// History marker written when a document is printed or sent as PDF.
        /// </summary>
        public const string Druck = "Gedruckt";

        /// <summary>
        /// History marker written when a document is locked (GoB).
        /// </summary>
        public const string GoBGesperrt = "GoB gesperrt";

        /// <summary>
        /// History marker written when a document is cancelled.
        /// </summary>
        public const string Storniert = "Storniert";
    }
}
