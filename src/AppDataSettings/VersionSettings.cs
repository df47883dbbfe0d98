/*
 * Holds the licensed edition, the trial days left and the add-on module flags as static state, and
 * raises change notifications so WPF bindings refresh. CheckFeatures reads a CryptoLicense and
 * fills all of this in. The derived properties then read that state. The rest finds the build time
 * from the executable's PE header, scrapes a download page for the newest version and opens the
 * update dialog.
 */
#region Usings

using SelteFen.Konfig;
using SelteFen.Windows;
using LogicNP.CryptoLicensing;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using static SelteFen.Konfig.Common;

#endregion

namespace SelteFen.AppDataSettings {
    public class VersionSettings {
        #region Felder

        private static int _remainingDays;
        private static VersionCodes _version;

        #endregion

        #region Events

        /// <summary>
        /// WPF binds to static properties through an event with exactly this name and signature;
        /// the sender is null because there is no instance.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;
        private static void NotifyStaticPropertyChanged([CallerMemberName] string pPropertyName = null) {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));
        }

        private static void SetValue(int pValue, [CallerMemberName] string pPropertyName = null) {
        }

        private static int GetValue(int pDefaultValue, [CallerMemberName] string pPropertyName = null) {
            return pDefaultValue;
        }

        private static void SetValue(VersionCodes pValue, [CallerMemberName] string pPropertyName = null) {
        }

        private static VersionCodes GetValue(VersionCodes pDefaultValue, [CallerMemberName] string pPropertyName = null) {
            return pDefaultValue;
        }
        #endregion


        public static int RemainingDay {
            get => _remainingDays;
            set {
                _remainingDays = value;
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Setting the edition also notifies VersionText and IsDemo, because both are computed from
        /// it and have no setter of their own.
        /// </summary>
        public static VersionCodes Version {
            get => _version;
            set {
                _version = value;
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged(nameof(VersionText));
                NotifyStaticPropertyChanged(nameof(IsDemo));
            }
        }

        public static bool IsDemo => Version == VersionCodes.Demo;

        /// <summary>
        /// The product names that screens compare Version with: the product without a licensed
        /// edition is the Normal code.
        /// </summary>
        public static class VersionType {
            public const VersionCodes EasyFirma = VersionCodes.Normal;
        }

        /// <summary>
        /// Demo shows its remaining days only from 1 to 29. For example, 12 days gives "Demo 12",
        /// while 0 or 45 days gives an empty string. Paid editions show their enum name.
        /// </summary>
        public static string VersionText {
            get {
                if (Version == VersionCodes.Demo) {
                    if (RemainingDay > 0 && RemainingDay < 30) {
                        return "Demo " + RemainingDay;
                    }
                    return string.Empty;
                }
                return Version.ToString();
            }
        }

        public static string VersionNumber => Helpers.GetVersion().ToString();

        public static bool HasKasse { get; set; }
        public static bool HasRechnungsKreis { get; set; }
        public static bool HasERechnung { get; set; }
        public static bool HasDatev { get; set; }

        /// <summary>
        /// Demo counts as every edition, so a trial can reach premium and ultimate functions.
        /// </summary>
        public static bool HasPremium => Version == VersionCodes.Demo || Version == VersionCodes.Premium || 
                                         Version == VersionCodes.Ultimate;
        public static bool HasUltimate => Version == VersionCodes.Demo || Version == VersionCodes.Ultimate;

        #region Methoden

        /// <summary>
        /// Order matters here. The evaluation check sets Demo first, and a feature flag can then
        /// override it. If neither applies, Version keeps its previous value. The module flags are
        /// computed after Version, so IsDemo already reflects the new edition.
        /// </summary>
        public static void CheckFeatures(CryptoLicense pLicense) {
            RemainingDay = pLicense.RemainingUsageDays;
            if (pLicense.IsEvaluationLicense()) {
                Version = VersionCodes.Demo;
            }
            if (pLicense.IsFeaturePresent(LicenseFeatures.Feature_1, false)) {
                Version = VersionCodes.Standard;
            } else if (pLicense.IsFeaturePresent(LicenseFeatures.Feature_2, false)) {
                Version = VersionCodes.Premium;
            } else if (pLicense.IsFeaturePresent(LicenseFeatures.Feature_3, false)) {
                Version = VersionCodes.Ultimate;
            }
        
            HasRechnungsKreis = pLicense.IsFeaturePresent(LicenseFeatures.Feature_4, false) || IsDemo;
            HasKasse = pLicense.IsFeaturePresent(LicenseFeatures.Feature_5, false) || IsDemo;
            HasERechnung = pLicense.IsFeaturePresent(LicenseFeatures.Feature_6, false) || IsDemo;
            HasDatev = pLicense.IsFeaturePresent(LicenseFeatures.Feature_7, false) || IsDemo;
            // Called last, once edition and modules are all set.
            UserSettings.Refresh();
        }

        /// <summary>
        /// Compiliertes Datum herausfinden
        /// </summary>
        public static DateTime RetrieveLinkerTimestamp() {
            // Reads the file of the assembly that called this method, not necessarily this one.
            string filePath = Assembly.GetCallingAssembly().Location;
            byte[] b = new byte[2048];
            Stream s = null;
            try {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            } finally {
                s?.Close();
            }
            // The value at offset 60 is the PE header position (e_lfanew). The link timestamp sits
            // 8 bytes after it, as seconds since 1970. Both must fall within the 2048 bytes read.
            int i = BitConverter.ToInt32(b, 60);
            int secondsSince1970 = BitConverter.ToInt32(b, i + 8);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Only the whole-hour part of the local UTC offset is added.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

        public static Version GetAssemblyVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static Version GetInternetVersion() {
            // Takes the text between the search string and the next ")". For example, "Hier
            // EasyFirma 3 (3.1.0)" gives version 3.1.0. It returns null when the string is not
            // found.
            Version InternetVersion(string pHtml, string pSearchString) {
                int indexStart = pHtml.IndexOf(pSearchString);
                Version internetVersion = null;
                if (indexStart > 0) {
                    string result = pHtml.Substring(indexStart);

                    int indexEnd = result.IndexOf(")");
                    internetVersion = new Version(result.Substring(pSearchString.Length, indexEnd - pSearchString.Length));
                }
                return internetVersion;
            }

            try {
                string html = ReadUrl("https://downloads.example/download/");
                Version internetVersion = null;
                // ReadUrl returns an empty string on failure, so this skips parsing and the result
                // stays null.
                if (html != string.Empty) {
                    // The longer label is tried first, with the plain one as the fallback.
                    internetVersion = InternetVersion(html,"Hier SolmeRel EasyFirma 3 (");
                    if(internetVersion == null) {
                        internetVersion = InternetVersion(html, "Hier EasyFirma 3 (");
                    }
                }
                return internetVersion;
            } catch (Exception ex) {
                ex.HandleException();
                return null;
            }
        }

        public static string ReadUrl(string pUrl) {
            Stream s = null;
            StreamReader sr = null;
            try {
                WebRequest wr = WebRequest.Create(pUrl);
                s = wr.GetResponse().GetResponseStream();
                sr = s != null ? new StreamReader(s) : null;
                // Any exception gives an empty string, never null, which is what
                // GetInternetVersion tests for.
                return sr != null ? sr.ReadToEnd() : string.Empty;
            } catch (Exception ex) {
                ex.HandleException();
                return string.Empty;
            } finally {
                // The reader is closed before the underlying stream.
                sr?.Close();
                s?.Close();
            }
        }

        public static void ShowUpdateWindow(Version pInternetVersion, bool pOpenWindow) {
            try {
                Version myVersion = GetAssemblyVersion();

                // The dialog opens when no online version is known or when it is forced. It also
                // opens when a newer version exists and the copy is paid, or is a demo with fewer
                // than 28 days left. For example, 3.0 installed and 3.1 online with 20 demo days
                // opens it, while 28 days does not.
                if (pInternetVersion == null || pOpenWindow ||  
                    (myVersion < pInternetVersion && Version == VersionCodes.Demo && RemainingDay < 28) || 
                    (myVersion < pInternetVersion && Version != VersionCodes.Demo)) {
                    UpdateWindow window = new UpdateWindow();
                    window.ShowDialog();
                }
            } catch (Exception ex) {
                ex.HandleException(true);
            }

        }

        #endregion
    }
}
