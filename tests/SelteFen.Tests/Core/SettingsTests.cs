/*
 * Writes one setting of each value kind and reads it back: a path containing braces, a text
 * containing a line break and an equals sign, a bool, a null int?, a fractional double and a
 * DateTime. Constants.IniFilePath and the thread culture are process-wide state. The test points
 * the path at its own temp file and sets a German culture for writing and parsing. The finally
 * block restores both, reloads the settings from the real path and deletes the temp file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Core
{
    /// <summary>
    /// UserSettings through SimpleCache into the INI file at Constants.IniFilePath and back.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void UserSettings_SavedValuesComeBackFromTheIniFile()
        {
            var vOldPath = Constants.IniFilePath;
            var vOldCulture = Thread.CurrentThread.CurrentCulture;
            // A GUID in the file name keeps parallel or earlier runs from sharing one file.
            var vPath = Path.Combine(Path.GetTempPath(), "SelteFen-" + Guid.NewGuid().ToString("N") + ".ini");
            Constants.IniFilePath = vPath;
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                UserSettings.VorlagenVerzeichnisPfad = @"C:\Vorlagen\Firma {1}";
                UserSettings.WooCommerceVersandText = "Versand\r\nExpress = schnell";
                UserSettings.AutoBackupEnabled = false;
                UserSettings.ProduktTakeRows = null;
                UserSettings.DetailsDocumentPreviewZoom = 1.25;
                UserSettings.WooCommerceDateFrom = new DateTime(2026, 1, 31, 13, 45, 0);
                UserSettings.Save();

                // A change that is not saved is gone after the next Load.
                UserSettings.AutoBackupEnabled = true;
                // Load replaces every in-memory value with the file's, so the unsaved true is
                // discarded.
                UserSettings.Load();

                // The first line written is the section header.
                Assert.Equal("[Settings]", File.ReadAllLines(vPath)[0]);
                Assert.Equal(@"C:\Vorlagen\Firma {1}", UserSettings.VorlagenVerzeichnisPfad);
                Assert.Equal("Versand\r\nExpress = schnell", UserSettings.WooCommerceVersandText);
                Assert.False(UserSettings.AutoBackupEnabled);
                // A saved null comes back as null, not as the default of 1000 seen below.
                Assert.Null(UserSettings.ProduktTakeRows);
                Assert.Equal(1.25, UserSettings.DetailsDocumentPreviewZoom);
                Assert.Equal(new DateTime(2026, 1, 31, 13, 45, 0), UserSettings.WooCommerceDateFrom);

                // Without a file every setting reads its default.
                Constants.IniFilePath = vPath + ".missing";
                UserSettings.Load();
                Assert.True(UserSettings.AutoBackupEnabled);
                Assert.Equal(1000, UserSettings.ProduktTakeRows);
                Assert.Equal(string.Empty, UserSettings.VorlagenVerzeichnisPfad);
            }
            finally
            {
                Constants.IniFilePath = vOldPath;
                // Reloading from the restored path makes the static properties match the real file
                // again for other tests.
                UserSettings.Load();
                Thread.CurrentThread.CurrentCulture = vOldCulture;
                // File.Delete does not throw when the file is not there.
                File.Delete(vPath);
            }
        }
    }
}
