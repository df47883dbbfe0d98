/*
 * Works out the folders the application reads and writes, creates each one when needed, and offers
 * small conversions used across the UI and data layer. Each folder getter is an extension on a
 * file name and returns that name joined to its folder. Several getters choose the folder in three
 * steps: a built-in default, then an application-wide setting, then a per-user setting. If the
 * folder cannot be created, they show an error dialog and fall back to the default folder. Some
 * folders are cached in the static fields at the end of the class on the first call, so they are
 * computed and created once per process. The other helpers convert loosely typed values to
 * strings, numbers and dates, assign properties by name through reflection, and filter documents
 * by the per-user type visibility flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls;
using SelteFen.Windows;
using AppSettingsLocal = SelteFen.AppDataSettings.Localization.AppSettings;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen
{
    /// <summary>
    /// Static extension methods whose only mutable state is the set of cached folder paths declared
    /// at the bottom; every caller shares these, and once filled they are never reset within this
    /// class.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Builds the path of a per-language layout file in the LayoutSettings folder. The file
        /// name gets the current language as a prefix and, when given, the control type's text:
        /// language "de", a control type whose text is "Grid" and "Main.xml" give
        /// "de-Grid-Main.xml", and without a control type "de-Main.xml". Passing or leaving out the
        /// control type therefore addresses different files.
        /// </summary>
        public static string GetSettingsPath(this string pFileName, ControlType? pControlType = null)
        {
            if (_layoutSettingsPath == string.Empty)
            {
                // When AppSettings.IsAwsMode is set, the base is a fixed absolute folder,
                // otherwise the running assembly's folder. GetDirectoryName of a path with a
                // trailing separator yields that folder itself, and the appended segment adds the
                // subfolder.
                _layoutSettingsPath = AppSettings.IsAwsMode
                    ? Path.GetDirectoryName(@"D:\PhotonUser\SelteFen\") + @"\LayoutSettings\"
                    : Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\LayoutSettings\";

                // The existence check sits inside the first-call block, so a folder deleted later
                // in the session is not re-created by this getter.
                var xDi = new DirectoryInfo(_layoutSettingsPath);
                if (xDi.Exists == false)
                {
                    xDi.Create();
                }
            }

            var xPathName = UserSettings.CurrentLanguage + "-"
                                                         + (pControlType == null ? string.Empty : pControlType + "-")
                                                         + pFileName;

            return Path.Combine(_layoutSettingsPath, xPathName);
        }

        /// <summary>
        /// Joins a file name to a Zugferd folder beside the running assembly; the folder is
        /// resolved and created on the first call only and then reused from _zugferdPath.
        /// </summary>
        public static string GetZugferdPath(this string pFileName)
        {
            if (_zugferdPath == string.Empty)
            {
                _zugferdPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Zugferd\";

                var xDi = new DirectoryInfo(_zugferdPath);
                if (xDi.Exists == false)
                {
                    xDi.Create();
                }
            }

            return Path.Combine(_zugferdPath, pFileName);
        }

        /// <summary>
        /// Same first-call caching as GetZugferdPath, for a Download folder beside the running
        /// assembly.
        /// </summary>
        public static string GetDownloadPath(this string pFileName)
        {
            if (_downloadPath == string.Empty)
            {
                _downloadPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Download\";

                var xDi = new DirectoryInfo(_downloadPath);
                if (xDi.Exists == false)
                {
                    xDi.Create();
                }
            }

            return Path.Combine(_downloadPath, pFileName);
        }

        /// <summary>
        /// Ensures a Profile folder beside the running assembly exists on every call and returns
        /// the folder path itself, ending in a separator.
        /// </summary>
        public static string GetProfilesPath(this string pFileName)
        {
            var xPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Profile\"; ;

            var xDi = new DirectoryInfo(xPath);
            if (xDi.Exists == false)
            {
                xDi.Create();
            }

            return xPath;
        }

        /// <summary>
        /// Returns a path in the backup folder chosen by the settings: a non-blank per-user value
        /// overrides a non-blank application value, and blank values are ignored. The folder gets a
        /// trailing separator and is created if missing. If creation throws, the user sees an error
        /// dialog and the file goes into the Backup folder beside the assembly instead. A blank
        /// file name returns the folder itself.
        /// </summary>
        public static string GetSicherungVerzeichnisPfad(this string pFileName)
        {
            string? xSicherungPath = null;

            if (!string.IsNullOrWhiteSpace(AppSettings.SicherungVerzeichnisPfad))
            {
                xSicherungPath = AppSettings.SicherungVerzeichnisPfad;
            }

            if (!string.IsNullOrWhiteSpace(UserSettings.SicherungVerzeichnisPfad))
            {
                xSicherungPath = UserSettings.SicherungVerzeichnisPfad;
            }

            xSicherungPath ??= string.Empty.GetBackupPath();

            // Adding the separator keeps the folder returned for a blank file name uniform:
            // "E:\Backup" becomes "E:\Backup\".
            if (xSicherungPath != null && xSicherungPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xSicherungPath += @"\";
            }

            if (xSicherungPath != null)
            {
                var xDi = new DirectoryInfo(xSicherungPath);

                if (xDi.Exists == false)
                {
                    try
                    {
                        xDi.Create();
                    }
                    catch (Exception pE)
                    {
                        // The dialog text joins the localized access-error message for this
                        // folder, a hint about read and write rights, and the exception's message.
                        string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xSicherungPath) + "\n\n" +
                                        AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                        xError += pE.Message.ToNullString();

                        MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                        // GetBackupPath on an empty string creates and returns the default Backup
                        // folder, and the file name is joined to it.
                        return Path.Combine(string.Empty.GetBackupPath(), pFileName);
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xSicherungPath;
            }

            return Path.Combine(xSicherungPath, pFileName);
        }

        /// <summary>
        /// Returns a path in the folder from Helpers.GetBelegePfad, which a non-blank
        /// AppSettings.BelegeVerzeichnis replaces and a non-blank UserSettings.BelegeVerzeichnis
        /// replaces again. The folder is created when missing, and a blank file name returns the
        /// folder with a trailing separator.
        /// </summary>
        public static string GetBelegePath(this string pFileName)
        {
            string xPath = Helpers.GetBelegePfad();

            if (!string.IsNullOrWhiteSpace(AppSettings.BelegeVerzeichnis))
            {
                xPath = AppSettings.BelegeVerzeichnis;
            }

            if (!string.IsNullOrWhiteSpace(UserSettings.BelegeVerzeichnis))
            {
                xPath = UserSettings.BelegeVerzeichnis;
            }

            if (xPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xPath += @"\";
            }

            var xDi = new DirectoryInfo(xPath);

            if (xDi.Exists == false)
            {
                try
                {
                    xDi.Create();
                }
                catch (Exception pE)
                {
                    string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xPath) + "\n\n" +
                                    AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                    xError += pE.Message.ToNullString();

                    MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                    // On failure the file is joined to the default folder without trying to create
                    // it, and the stored settings are left as they are.
                    return Path.Combine(Helpers.GetBelegePfad(), pFileName);
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Uses the same default, application and user precedence as GetBelegePath for the
        /// attachments folder, but handles creation failures differently depending on the exception
        /// type.
        /// </summary>
        public static string GetAttachmentsPath(this string pFileName)
        {
            string xPath = Helpers.GetAttachmentsPfad();

            if (!string.IsNullOrWhiteSpace(AppSettings.AttachmentsFolder))
            {
                xPath = AppSettings.AttachmentsFolder;
            }

            if (!string.IsNullOrWhiteSpace(UserSettings.AttachmentsFolder))
            {
                xPath = UserSettings.AttachmentsFolder;
            }

            if (xPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xPath += @"\";
            }

            var xDi = new DirectoryInfo(xPath);

            if (xDi.Exists == false)
            {
                try
                {
                    xDi.Create();
                }
                catch (DirectoryNotFoundException pE)
                {
                    string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xPath) + "\n\n" +
                                    AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                    xError += pE.Message.ToNullString();

                    MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                    // A DirectoryNotFoundException clears both stored attachment folders and saves
                    // both settings stores, so later calls go straight to the default. This call
                    // goes on with the default folder without trying to create it.
                    AppSettings.AttachmentsFolder = string.Empty;
                    UserSettings.AttachmentsFolder = string.Empty;

                    AppSettings.Save();
                    UserSettings.Save();

                    xPath = Helpers.GetAttachmentsPfad();
                }
                catch (Exception pE)
                {
                    string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xPath) + "\n\n" +
                                    AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                    xError += pE.Message.ToNullString();

                    MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                    // Any other failure leaves the settings untouched and returns a path in the
                    // default folder, so the same dialog appears again on the next call.
                    return Path.Combine(Helpers.GetAttachmentsPfad(), pFileName);
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Works like GetAttachmentsPath, except that only AppSettings.ERechnungFolder can override
        /// the default from Helpers.GetERechnungPfad. Because of that, only AppSettings is cleared
        /// and saved after a DirectoryNotFoundException.
        /// </summary>
        public static string GetERechnungPath(this string pFileName)
        {
            string xPath = Helpers.GetERechnungPfad();

            if (!string.IsNullOrWhiteSpace(AppSettings.ERechnungFolder))
            {
                xPath = AppSettings.ERechnungFolder;
            }

            if (xPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xPath += @"\";
            }

            var xDi = new DirectoryInfo(xPath);

            if (xDi.Exists == false)
            {
                try
                {
                    xDi.Create();
                }
                catch (DirectoryNotFoundException pE)
                {
                    string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xPath) + "\n\n" +
                                    AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                    xError += pE.Message.ToNullString();

                    MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                    AppSettings.ERechnungFolder = string.Empty;

                    AppSettings.Save();

                    xPath = Helpers.GetERechnungPfad();
                }
                catch (Exception pE)
                {
                    string xError = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xPath) + "\n\n" +
                                    AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + "\n\n";

                    xError += pE.Message.ToNullString();

                    MessageBox.ShowError(xError, AppSettingsLocal.FehlerBeimZugriff);
                    return Path.Combine(Helpers.GetERechnungPfad(), pFileName);
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Returns a path in the templates folder, using the same default, application and user
        /// precedence. Setting pNeedErrorMessageBox to false only suppresses the dialog: the
        /// fallback to the standard folder still happens, and so does the clearing of both settings
        /// on a DirectoryNotFoundException.
        /// </summary>
        public static string GetVorlagenPath(this string pFileName, bool pNeedErrorMessageBox = true)
        {
            string xVorlagenVerzeichnisPfad = Helpers.GetStandardVorlagenVerzeichnisPfad();

            if (!string.IsNullOrWhiteSpace(AppSettings.VorlagenVerzeichnisPfad))
            {
                xVorlagenVerzeichnisPfad = AppSettings.VorlagenVerzeichnisPfad;
            }

            if (!string.IsNullOrWhiteSpace(UserSettings.VorlagenVerzeichnisPfad))
            {
                xVorlagenVerzeichnisPfad = UserSettings.VorlagenVerzeichnisPfad;
            }

            if (xVorlagenVerzeichnisPfad.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xVorlagenVerzeichnisPfad += @"\";
            }

            var xDi = new DirectoryInfo(xVorlagenVerzeichnisPfad);

            if (xDi.Exists == false)
            {
                try
                {
                    xDi.Create();
                }
                catch (DirectoryNotFoundException pE)
                {
                    string xError1 = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xVorlagenVerzeichnisPfad);
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + Environment.NewLine + Environment.NewLine;
                    xError1 += pE.Message.ToNullString();
                    // The message ends with the localized note that templates from the standard
                    // folder are used.
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.VorlagenAusDemStandardverzeichnisVerwendet;

                    if (pNeedErrorMessageBox)
                    {
                        MessageBox.ShowError(xError1, AppSettingsLocal.FehlerBeimZugriff);
                    }

                    // Once both values are null, IsNullOrWhiteSpace treats them as blank, so the
                    // next call skips both overrides and uses the standard folder.
                    AppSettings.VorlagenVerzeichnisPfad = null;
                    UserSettings.VorlagenVerzeichnisPfad = null;

                    AppSettings.Save();
                    UserSettings.Save();

                    xVorlagenVerzeichnisPfad = Helpers.GetStandardVorlagenVerzeichnisPfad();
                }
                catch (Exception pE)
                {
                    string xError1 = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xVorlagenVerzeichnisPfad);
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + Environment.NewLine + Environment.NewLine;
                    xError1 += pE.Message.ToNullString();
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.VorlagenAusDemStandardverzeichnisVerwendet;

                    if (pNeedErrorMessageBox)
                    {
                        MessageBox.ShowError(xError1, AppSettingsLocal.FehlerBeimZugriff);
                    }

                    return Path.Combine(Helpers.GetStandardVorlagenVerzeichnisPfad(), pFileName);
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xVorlagenVerzeichnisPfad;
            }

            return Path.Combine(xVorlagenVerzeichnisPfad, pFileName);
        }

        /// <summary>
        /// Returns a path in the working folder with the same precedence and dialog switch as
        /// GetVorlagenPath. Every creation failure only falls back for this one call; the stored
        /// working-path settings are never cleared here.
        /// </summary>
        public static string GetWorkPath(this string pFileName, bool pNeedErrorMessageBox = true)
        {
            string xWorkPath = Helpers.GetStandardWorkPfad();

            if (!string.IsNullOrWhiteSpace(AppSettings.WorkingPath))
            {
                xWorkPath = AppSettings.WorkingPath;
            }

            if (!string.IsNullOrWhiteSpace(UserSettings.WorkingPath))
            {
                xWorkPath = UserSettings.WorkingPath;
            }

            if (xWorkPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) == false)
            {
                xWorkPath += @"\";
            }

            var xDi = new DirectoryInfo(xWorkPath);

            if (xDi.Exists == false)
            {
                try
                {
                    xDi.Create();
                }
                catch (Exception pE)
                {
                    string xError1 = string.Format(AppSettingsLocal.FehlerBeimZugriffAuf0, xWorkPath);
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.ÜberprüfenSieIhreSchreibUndLeserechte + Environment.NewLine + Environment.NewLine;
                    xError1 += pE.Message.ToNullString();
                    xError1 += Environment.NewLine + Environment.NewLine + AppSettingsLocal.VorlagenAusDemStandardverzeichnisVerwendet;

                    if (pNeedErrorMessageBox)
                    {
                        MessageBox.ShowError(xError1, AppSettingsLocal.FehlerBeimZugriff);
                    }

                    return Path.Combine(Helpers.GetStandardWorkPfad(), pFileName);
                }
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xWorkPath;
            }

            return Path.Combine(xWorkPath, pFileName);
        }

        /// <summary>
        /// Reads an embedded resource of the running assembly as text. The resource is found by how
        /// its manifest name ends, so "Invoice.xml" matches a name such as
        /// "Root.Folder.Invoice.xml". The stream and the reader are both disposed when the method
        /// returns.
        /// </summary>
        public static string? ReadAllEmbeddedResource(this string pFileName)
        {
            var xAssembly = Assembly.GetExecutingAssembly();
            string xResourceName = pFileName.GetEmbeddedResourceName();
            using Stream xResourceStream = xAssembly.GetManifestResourceStream(xResourceName);
            using var xStreamReader = new StreamReader(xResourceStream);
            return xStreamReader.ReadToEnd();
        }

        /// <summary>
        /// Single throws InvalidOperationException when no manifest name, or more than one, ends
        /// with the given text, so the suffix must be unique; "a.xml" would also match
        /// "Root.data.xml".
        /// </summary>
        public static string GetEmbeddedResourceName(this string pFileName)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceNames().Single(pStr => pStr.EndsWith(pFileName));
        }

        /// <summary>
        /// Returns the Database folder beside the assembly, cached and created on the first call. A
        /// null file name returns the folder itself, and an empty one also yields the folder
        /// through Path.Combine.
        /// </summary>
        public static string GetDatabasePath(this string pFileName)
        {
            if (_databasePath == string.Empty)
            {
                _databasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Database\";

                var xDi = new DirectoryInfo(_databasePath);
                if (xDi.Exists == false)
                {
                    xDi.Create();
                }
            }

            return pFileName == null ? _databasePath : Path.Combine(_databasePath, pFileName);
        }

        /// <summary>
        /// Same caching as GetDatabasePath, for a BackupBelege folder; a null file name returns the
        /// folder.
        /// </summary>
        public static string? GetBackupBelegePath(this string? pFileName)
        {
            if (_backupBelegePath == string.Empty)
            {
                _backupBelegePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\BackupBelege\";

                var xDi = new DirectoryInfo(_backupBelegePath);
                if (xDi.Exists == false)
                {
                    xDi.Create();
                }
            }

            return pFileName == null ? _backupBelegePath : Path.Combine(_backupBelegePath, pFileName);
        }

        /// <summary>
        /// The Import-Beispiel folder is not cached: it is checked and created on every call, and a
        /// blank file name returns the folder.
        /// </summary>
        public static string GetImportBeispielPath(this string pFileName)
        {
            string xPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Import-Beispiel\";

            var xDi = new DirectoryInfo(xPath);
            if (xDi.Exists == false)
            {
                xDi.Create();
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Like GetImportBeispielPath, for a Dictionaries folder beside the assembly, checked on
        /// every call.
        /// </summary>
        public static string GetDictionariesPath(this string pFileName)
        {
            string xPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Dictionaries\";

            var xDi = new DirectoryInfo(xPath);
            if (xDi.Exists == false)
            {
                xDi.Create();
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Like GetImportBeispielPath, for an RK folder beside the assembly.
        /// </summary>
        public static string GetRegKassenPath(this string pFileName)
        {
            string xPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\RK\";

            var xDi = new DirectoryInfo(xPath);
            if (xDi.Exists == false)
            {
                xDi.Create();
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }
        /// <summary>
        /// Default backup folder beside the assembly, checked on every call.
        /// GetSicherungVerzeichnisPfad falls back to it when its configured folder cannot be
        /// created.
        /// </summary>
        public static string GetBackupPath(this string pFileName)
        {
            string xPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Backup\";

            var xDi = new DirectoryInfo(xPath);
            if (xDi.Exists == false)
            {
                xDi.Create();
            }

            if (string.IsNullOrWhiteSpace(pFileName))
            {
                return xPath;
            }

            return Path.Combine(xPath, pFileName);
        }

        /// <summary>
        /// Joins a file name to the running assembly's folder, cached in _executingAssemblyPath. If
        /// GetDirectoryName returns null, nothing is created, the field stays null and is not
        /// computed again, and ToNullString turns it into an empty string, so Path.Combine returns
        /// the file name alone.
        /// </summary>
        public static string GetExecutingAssemblyPath(this string pFileName)
        {
            if (_executingAssemblyPath == string.Empty)
            {
                _executingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (_executingAssemblyPath != null)
                {
                    var xDi = new DirectoryInfo(_executingAssemblyPath);
                    if (xDi.Exists == false)
                    {
                        xDi.Create();
                    }
                }
            }

            return Path.Combine(_executingAssemblyPath.ToNullString(), pFileName);
        }

        /// <summary>
        /// Assigns a value to a public property found by name, converting string input for string,
        /// int, DateTime, bool and decimal properties, nullable or not. An unknown name always
        /// throws ArgumentException, even with pIgnoreError set, because the lookup comes before
        /// the try. Conversion or assignment errors are rethrown wrapped in an Exception that names
        /// the property, the object and the value, unless pIgnoreError is true; in that case the
        /// property keeps its value.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public static void SetPropertyWert(this object pObject, string pPropertyName, object? pValue, bool pIgnoreError,
            bool? pOverwriteWithEmptyValues)
        {
            // GetProperty matches the name exactly and case-sensitively among public properties.
            var xPropertyInfo = pObject.GetType().GetProperty(pPropertyName);

            if (xPropertyInfo == null)
            {
                throw new ArgumentException($"{pPropertyName} not found", pPropertyName);
            }

            try
            {
                // With pOverwriteWithEmptyValues null or false, a null or blank value returns
                // early and the current property value is kept. Only true lets blank values
                // through so they can clear the property.
                if (pOverwriteWithEmptyValues != true)
                {
                    if (!CheckValue(pValue))
                    {
                        return;
                    }
                }

                if (xPropertyInfo.PropertyType == typeof(string))
                {
                    // The value is stored as its ToString text in the current culture, so 12.5m
                    // becomes "12,5" under a culture with a decimal comma.
                    xPropertyInfo.SetValue(pObject, pValue?.ToString(), null);
                }
                else if (xPropertyInfo.PropertyType == typeof(int?) || xPropertyInfo.PropertyType == typeof(int))
                {
                    if (!CheckValue(pValue))
                    {
                        xPropertyInfo.SetValue(pObject, null, null);
                    }
                    else
                    {
                        // Convert.ToInt32 parses text with the current culture: "42" gives 42,
                        // while "4.2" throws FormatException, which the catch below handles.
                        xPropertyInfo.SetValue(pObject, Convert.ToInt32(pValue), null);
                    }
                }
                else if (xPropertyInfo.PropertyType == typeof(DateTime?) || xPropertyInfo.PropertyType == typeof(DateTime))
                {
                    if (!CheckValue(pValue))
                    {
                        xPropertyInfo.SetValue(pObject, null, null);
                    }
                    else
                    {
                        // Text that TryParse cannot read, such as a 31st of February, and any date
                        // before 1 January 1753 are skipped without error, and the property keeps
                        // its value.
                        if (DateTime.TryParse(pValue.ToString(), out DateTime xDateTime))
                        {
                            if (xDateTime >= new DateTime(1753, 1, 1))
                            {
                                xPropertyInfo.SetValue(pObject, xDateTime, null);
                            }
                        }
                    }
                }
                else if (xPropertyInfo.PropertyType == typeof(bool?) || xPropertyInfo.PropertyType == typeof(bool))
                {
                    if (!CheckValue(pValue))
                    {
                        xPropertyInfo.SetValue(pObject, null, null);
                    }
                    else
                    {
                        // Convert.ToBoolean accepts "True" or "false" in any letter case; other
                        // text such as "1" or "yes" throws and goes to the catch.
                        xPropertyInfo.SetValue(pObject, Convert.ToBoolean(pValue), null);
                    }
                }
                else if (xPropertyInfo.PropertyType == typeof(decimal?) || xPropertyInfo.PropertyType == typeof(decimal))
                {
                    if (!CheckValue(pValue))
                    {
                        xPropertyInfo.SetValue(pObject, null, null);
                    }
                    else
                    {
                        // Convert.ToDecimal follows the current culture: "1,5" gives 1.5 where the
                        // comma is the decimal separator and 15 where it is the group separator.
                        xPropertyInfo.SetValue(pObject, Convert.ToDecimal(pValue), null);
                    }
                }
                else
                {
                    // Any other property type receives the value unchanged, so the value's type
                    // must already fit or SetValue throws.
                    xPropertyInfo.SetValue(pObject, pValue, null);
                }
            }
            catch (Exception pE)
            {
                if (!pIgnoreError)
                {
                    throw new Exception($"{pPropertyName} - {pObject} - {pValue} not found", pE);
                }
            }
        }

        /// <summary>
        /// True only for a non-null value whose text is not blank, so an object whose ToString is
        /// all spaces counts as empty.
        /// </summary>
        private static bool CheckValue(object pValue)
        {
            return pValue != null && !string.IsNullOrWhiteSpace(pValue.ToString());
        }

        /// <summary>
        /// Turns null into an empty string so results can be concatenated or compared without null
        /// checks; any other value uses its own ToString.
        /// </summary>
        public static string ToNullString(this object? pObject)
        {
            return pObject == null ? string.Empty : pObject.ToString();
        }

        /// <summary>
        /// Lowercases with the invariant culture so comparisons give the same result whatever the
        /// user's language. Null maps to empty, so null and "" compare as equal.
        /// </summary>
        public static string ToCompareString(this object? pObject)
        {
            return pObject == null ? string.Empty : pObject.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Replaces only when the string exists; null stays null.
        /// </summary>
        public static string? NullReplace(this string pString, string pOldValue, string pNewValue)
        {
            return pString?.Replace(pOldValue, pNewValue);
        }

        /// <summary>
        /// Returns null for null, empty or all-whitespace text, and otherwise returns the original
        /// string untrimmed, so " a " stays " a ".
        /// </summary>
        public static string? WhitespaceToNullString(this string pString)
        {
            if (pString == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(pString) || pString.Equals(string.Empty))
            {
                return null;
            }

            return pString;
        }

        /// <summary>
        /// Formats for display in the current culture: dates with the short date pattern, decimals
        /// as currency with two places (1234.5m shows as "1.234,50 €" under German settings), and
        /// everything else with ToString.
        /// </summary>
        public static string ToFormatString(this object? pObject)
        {
            if (pObject == null)
            {
                return string.Empty;
            }

            if (pObject is DateTime)
            {
                return $@"{pObject:d}";
            }

            if (pObject is decimal)
            {
                return $@"{pObject:c2}";
            }

            return pObject.ToString();
        }

        /// <summary>
        /// The format goes into a composite format item, so ToNullString(x, "N2") formats the same
        /// way as "{0:N2}".
        /// </summary>
        public static string ToNullString(this object? pObject, string pFormat)
        {
            return pObject == null ? string.Empty : string.Format("{0:" + pFormat + "}", pObject);
        }

        /// <summary>
        /// A runtime string goes to the string overload, which maps blank text to null. Any other
        /// non-null value goes to ObjectToDecimalConverter.TryConvertToDecimal.
        /// </summary>
        public static decimal? ToDecimal(this object? pObject)
        {
            if (pObject is string xStr)
            {
                return xStr.ToDecimal();
            }

            return pObject == null ? null : ObjectToDecimalConverter.TryConvertToDecimal(pObject);
        }

        /// <summary>
        /// Null and all-whitespace text both return null before any conversion is tried.
        /// </summary>
        public static decimal? ToDecimal(this string? pObject)
        {
            if (pObject != null && string.IsNullOrWhiteSpace(pObject))
            {
                return null;
            }

            return pObject == null ? null : ObjectToDecimalConverter.TryConvertToDecimal(pObject);
        }

        /// <summary>
        /// Parses with the invariant culture, so the dot is always the decimal separator and
        /// "12.50" gives 12.50 under any user culture. Blank input gives null, but text that
        /// decimal.Parse cannot read throws FormatException.
        /// </summary>
        public static decimal? ToDecimalInvariantCulture(this string? pString)
        {
            return string.IsNullOrWhiteSpace(pString) ? null : decimal.Parse(pString, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the value's text with int.TryParse, so only whole-number text succeeds. 7 and "7"
        /// give 7, while 7.0m (text "7.0") and "abc" give null instead of throwing.
        /// </summary>
        public static int? ToInteger(this object? pObject)
        {
            if (pObject == null)
            {
                return null;
            }

            if (int.TryParse(pObject.ToString(), out int xInt))
            {
                return xInt;
            }

            return null;
        }

        /// <summary>
        /// Blank strings give null; any other non-null value goes to
        /// ObjectToDateTimeConverter.TryConvertToDateTime.
        /// </summary>
        public static DateTime? ToDateTime(this object? pObject)
        {
            if (pObject is string xStr && string.IsNullOrWhiteSpace(xStr))
            {
                return null;
            }

            return pObject == null ? null : ObjectToDateTimeConverter.TryConvertToDateTime(pObject);
        }

        /// <summary>
        /// DateTime.MinValue and DateTime.MaxValue both count as no date and render as empty. Any
        /// other value uses its full ToString in the current culture, time included.
        /// </summary>
        public static string ToPlainDateString(this DateTime pDate)
        {
            return pDate == DateTime.MinValue || pDate == DateTime.MaxValue ? string.Empty : ToNullString(pDate);
        }

        /// <summary>
        /// Only the year number is rendered, e.g. "2020"-style four digits for a modern date; null
        /// gives an empty string.
        /// </summary>
        public static string ToNullYearString(this DateTime? pDateTime)
        {
            return !pDateTime.HasValue ? string.Empty : $@"{pDateTime.Value.Year}";
        }

        /// <summary>
        /// Flattens text to one line: each line-break character becomes a space, double spaces are
        /// collapsed in a single pass, the ends are trimmed, and then pNewLineCount line breaks are
        /// appended. Because the pass runs only once, four spaces shrink to two, and "\r\n" becomes
        /// two spaces and then one. Blank input returns an empty string, not null.
        /// </summary>
        public static string? CleanUp(this string pObject, int pNewLineCount = 0)
        {
            if (string.IsNullOrWhiteSpace(pObject))
            {
                return string.Empty;
            }

            pObject = pObject.Replace("\n", " ").Replace("\r", " ");

            string xResult = pObject.Replace("  ", " ").Trim();

            for (int i = 0; i < pNewLineCount; i++)
            {
                xResult += Environment.NewLine;
            }

            // Non-blank input always keeps a visible character, so this returns xResult unchanged,
            // appended line breaks included.
            return WhitespaceToNullString(xResult);
        }

        /// <summary>
        /// Cuts text to its first pMaxLength characters: "Rechnung" with 4 gives "Rech". Null stays
        /// null, and shorter text is returned as it is.
        /// </summary>
        public static string? Truncate(this string pValue, int pMaxLength)
        {
            if (pValue == null)
            {
                return null;
            }

            if (pValue.Length > pMaxLength)
            {
                return pValue.Substring(0, pMaxLength);
            }

            return pValue;
        }

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports with an underscore,
        /// one character at a time, so "A/B:C" becomes "A_B_C" and can serve as a single file or
        /// folder name.
        /// </summary>
        public static string? MakePathName(this string pString)
        {
            return pString == null ? null : Path.GetInvalidFileNameChars().Aggregate(pString, (pCurrent, pC) => pCurrent.Replace(pC.ToString(), "_"));
        }

        /// <summary>
        /// Removes one trailing occurrence using a culture-sensitive EndsWith: "report.pdf" with
        /// ".pdf" gives "report", and "report.pdf.pdf" gives "report.pdf".
        /// </summary>
        public static string RemoveFromEnd(this string pString, string pSuffix)
        {
            return pString.EndsWith(pSuffix) ? pString.Substring(0, pString.Length - pSuffix.Length) : pString;
        }

        /// <summary>
        /// Removes every whitespace character, tabs and line breaks included, so " DE 12 34 "
        /// becomes "DE1234". Null or blank input comes back unchanged.
        /// </summary>
        public static string? RemoveWhitespace(this string pString)
        {
            return string.IsNullOrWhiteSpace(pString)
                ? pString
                : new string(pString
                    .ToCharArray()
                    .Where(pC => !char.IsWhiteSpace(pC))
                    .ToArray());
        }

        /// <summary>
        /// Reads the editor's EditValue as a decimal; null stays null, and Convert.ToDecimal reads
        /// strings with the current culture and throws on text it cannot read.
        /// </summary>
        public static decimal? GetDecimal(this TextEdit pTextEdit)
        {
            return pTextEdit.EditValue == null ? null : Convert.ToDecimal(pTextEdit.EditValue);
        }

        /// <summary>
        /// Drops the time of day and keeps null as null.
        /// </summary>
        public static DateTime? ToNullDate(this DateTime? pDateTime)
        {
            return pDateTime == null ? null : ((DateTime)pDateTime).Date;
        }

        /// <summary>
        /// 0 stands for a missing date, since no real year is 0.
        /// </summary>
        public static int ToNullYear(this DateTime? pDateTime)
        {
            return pDateTime == null ? 0 : ((DateTime)pDateTime).Year;
        }

        /// <summary>
        /// Gets the week number from the current culture's calendar, week rule and first day of
        /// week, so the same date can get different numbers under different user cultures; null
        /// gives 0.
        /// </summary>
        public static int ToNullWeek(this DateTime? pDateTime)
        {
            if (pDateTime == null)
            {
                return 0;
            }

            CultureInfo xCurrent = CultureInfo.CurrentCulture;

            return xCurrent.Calendar.GetWeekOfYear((DateTime)pDateTime,
                xCurrent.DateTimeFormat.CalendarWeekRule, xCurrent.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// 0 stands for a missing date, since real months run from 1 to 12.
        /// </summary>
        public static int ToNullMonth(this DateTime? pDateTime)
        {
            return pDateTime == null ? 0 : ((DateTime)pDateTime).Month;
        }

        /// <summary>
        /// Collapsed, unlike Hidden, removes the element from layout, so blank text takes up no
        /// space.
        /// </summary>
        public static Visibility IsNullOrWhiteSpaceVisibility(this string? pString)
        {
            return string.IsNullOrWhiteSpace(pString) ? Visibility.Collapsed : Visibility.Visible;
        }

        public static decimal? ToAbsolute(this decimal? pAmount)
        {
            return pAmount == null ? null : Math.Abs((decimal)pAmount);
        }

        /// <summary>
        /// Maps false to Collapsed rather than Hidden, so the element takes up no layout space.
        /// </summary>
        public static Visibility ToVisibility(this bool pValue)
        {
            return pValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Enum.GetName returns null for a value that has no named member, such as an integer cast
        /// to KundeTyp outside its defined values.
        /// </summary>
        public static string? GetName(this KundeTyp pObject)
        {
            return Enum.GetName(typeof(KundeTyp), pObject);
        }

        /// <summary>
        /// Same as the KundeTyp overload: null for any DokumentTyp value without a named member.
        /// </summary>
        public static string? GetName(this DokumentTyp pObject)
        {
            return Enum.GetName(typeof(DokumentTyp), pObject);
        }

        /// <summary>
        /// decimal.Round uses banker's rounding by default (MidpointRounding.ToEven), so 2.345
        /// gives 2.34 and 2.355 gives 2.36; null gives 0.
        /// </summary>
        public static decimal GetRounded2(this decimal? pObject)
        {
            return pObject == null ? decimal.Zero : decimal.Round((decimal)pObject, 2);
        }

        /// <summary>
        /// Same rounding to four places: 1.23445 gives 1.2344 and 1.23455 gives 1.2346; null gives
        /// 0.
        /// </summary>
        public static decimal GetRounded4(this decimal? pObject)
        {
            return pObject == null ? decimal.Zero : decimal.Round((decimal)pObject, 4);
        }

        /// <summary>
        /// Keeps only the documents whose type the user has chosen to show. It always returns a new
        /// list, which is empty for null input.
        /// </summary>
        public static List<Dokument> ToVersionFilters(this IEnumerable<Dokument>? pDokList)
        {
            List<Dokument> xList = new();

            if (pDokList != null)
            {
                xList = pDokList.Where(pX => pX.DokumentCanShowByVersion()).ToList();
            }

            return xList;
        }

        /// <summary>
        /// Typ is stored as an int and compared with each DokumentTyp member, and each type is
        /// visible only while its own UserSettings flag is on. A type that has no check here, or
        /// whose flag is off, gives false, so it is always hidden.
        /// </summary>
        public static bool DokumentCanShowByVersion(this Dokument pDokument)
        {
            if (pDokument.Typ == (int)DokumentTyp.Angebot && UserSettings.ShowAngebote)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung && UserSettings.ShowRechnungen)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Auftragsbestätigung && UserSettings.ShowAuftrag)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Lieferschein && UserSettings.ShowLieferschein)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Gutschrift && UserSettings.ShowGutschrift)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Bestellung && UserSettings.ShowBestellungen)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Brief && UserSettings.ShowBriefe)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Wareneingang && UserSettings.ShowWareneingang)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.OffenerAuftrag && UserSettings.ShowOffenerAuftrag)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Registrierkasse && UserSettings.ShowRegistrierkasse)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung2 && UserSettings.ShowRechnungen2)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung3 && UserSettings.ShowRechnungen3)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung4 && UserSettings.ShowRechnungen4)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung5 && UserSettings.ShowRechnungen5)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung6 && UserSettings.ShowRechnungen6)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung7 && UserSettings.ShowRechnungen7)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung8 && UserSettings.ShowRechnungen8)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung9 && UserSettings.ShowRechnungen9)
            {
                return true;
            }

            if (pDokument.Typ == (int)DokumentTyp.Rechnung10 && UserSettings.ShowRechnungen10)
            {
                return true;
            }

            // The last type's check is returned directly, so it is also the false result for every
            // value not matched above.
            return pDokument.Typ == (int)DokumentTyp.ERechnung && UserSettings.ShowERechnung;
        }

        /// <summary>
        /// Copies the keyed collection into a list and filters it through the IEnumerable overload;
        /// null gives an empty list.
        /// </summary>
        public static List<Dokument> ToVersionFilters(this SolmeRelKeyedDokumentCollection? pDokList)
        {
            List<Dokument> xList = new();

            if (pDokList != null)
            {
                xList = pDokList.ToList().ToVersionFilters();
            }

            return xList;
        }

        /// <summary>
        /// Inserts the local time before the extension: "Invoice.pdf" becomes "Invoice_" plus the
        /// yyyyMMddHHmmss digits plus ".pdf". Any directory part is dropped, because only the file
        /// name and extension are reused. Two calls within the same second produce the same name.
        /// </summary>
        public static string AppendTimeStamp(this string fileName)
        {
            return
                Path.GetFileNameWithoutExtension(fileName)
                + $"_{DateTime.Now:yyyyMMddHHmmss}"
                + Path.GetExtension(fileName);
        }

        /// <summary>
        /// Rebuilds the value from its parts with zero milliseconds while keeping Kind. Ticks below
        /// a millisecond are dropped as well, so any two times within the same second compare equal
        /// after trimming.
        /// </summary>
        public static DateTime TrimMilliseconds(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0, dt.Kind);
        }

        /// <summary>
        /// The running assembly's folder itself (GetExecutingAssemblyPath for an empty name).
        /// </summary>
        public static string GetExecutingAssemblyPath()
        {
            return string.Empty.GetExecutingAssemblyPath();
        }

        /// <summary>
        /// The receipts folder itself (GetBelegePath for an empty name).
        /// </summary>
        public static string GetBelegePath()
        {
            return string.Empty.GetBelegePath();
        }

        /// <summary>
        /// Opens and closes the connection; false with the cause in pException when it cannot be
        /// opened.
        /// </summary>
        public static bool IsConnOpened(this System.Data.SqlClient.SqlConnection pConnection, ref Exception? pException)
        {
            try
            {
                pConnection.Open();
                return true;
            }
            catch (Exception ex)
            {
                pException = ex;
                return false;
            }
            finally
            {
                pConnection.Close();
            }
        }

        /// <summary>
        /// Sets the tooltip of the element.
        /// </summary>
        public static void SetToolTip(this FrameworkElement pElement, object pToolTip)
        {
            pElement.ToolTip = pToolTip;
        }

        /// <summary>
        /// Cache for the layout folder; it stays empty until GetSettingsPath first runs and then
        /// holds the folder for the rest of the process.
        /// </summary>
        private static string _layoutSettingsPath = string.Empty;

        /// <summary>
        /// Cache for the Database folder, filled on the first GetDatabasePath call.
        /// </summary>
        private static string _databasePath = string.Empty;

        /// <summary>
        /// Cache for the Download folder, filled on the first GetDownloadPath call.
        /// </summary>
        private static string _downloadPath = string.Empty;

        /// <summary>
        /// Cache for the Zugferd folder, filled on the first GetZugferdPath call.
        /// </summary>
        private static string _zugferdPath = string.Empty;

        /// <summary>
        /// Cache for the BackupBelege folder, filled on the first GetBackupBelegePath call.
        /// </summary>
        private static string? _backupBelegePath = string.Empty;

        /// <summary>
        /// Cache for the assembly folder; it may hold null after the first GetExecutingAssemblyPath
        /// call, and in that case it is never computed again.
        /// </summary>
        private static string? _executingAssemblyPath = string.Empty;
    }
}
