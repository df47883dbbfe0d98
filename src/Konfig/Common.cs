/*
 * The program-wide helpers that nearly every screen and the data layer call: logging to the
 * program's log file (and the DATEV log), exception handling with the error dialog, debug traces,
 * the search test behind every search box, culture and currency, the splash screen, theme and font
 * size, number conversions for percent values, payment terms and integers, image buffers, password
 * hashes, the header/footer/sender texts built from the company data and PDF output of a document.
 * HandleException and ShowExceptionMessageBox are also called as extension methods on an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.XtraReports.UI;
using LogicNP.CryptoLicensing;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using AppSettingsLoc = SelteFen.AppDataSettings.Localization.AppSettings;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Konfig
{
    public static class Common
    {
        #region Felder

        /// <summary>
        /// Name of the log file beside the program; the start-up error texts name it too.
        /// </summary>
        private const string LogFileName = "SelteFen-Logfile.log";

        private const string DatevLogFileName = "SelteFen-Datev-Logfile.log";

        private static readonly object _logLock = new object();
        private static readonly Stopwatch _dbgTimer = new Stopwatch();

        /// <summary>
        /// The splash window (a Window, held as object so Common loads without WPF).
        /// </summary>
        private static object _splashWindow;
        private static bool _languageSet;

        #endregion

        #region Log

        /// <summary>
        /// Folder of the running program, where the log files are written.
        /// </summary>
        public static string GetExecutingAssemblyPath()
        {
            return string.Empty.GetExecutingAssemblyPath();
        }

        /// <summary>
        /// Appends a line with a time stamp to the log file. A failing write is ignored, so
        /// logging never breaks the caller.
        /// </summary>
        public static void WriteToLogfile(string pText, string pText2 = null)
        {
            WriteLine(LogFileName, pText + (pText2 != null ? " " + pText2 : string.Empty));
        }

        /// <summary>
        /// Logs a licence event code with the state of the licence.
        /// </summary>
        public static void WriteToLogfile(string pCode, CryptoLicense pLicense)
        {
            WriteToLogfile(pCode, pLicense == null ? null : $"Status: {pLicense.Status}, Tage: {pLicense.RemainingUsageDays}");
        }

        public static void LogException(Exception pException)
        {
            if (pException != null)
                WriteToLogfile(BuildExceptionMessage(pException));
        }

        public static void LogExceptionString(string pText)
        {
            WriteToLogfile("Fehler: " + pText);
        }

        public static void LogToDatevLog(string pText)
        {
            WriteLine(DatevLogFileName, pText);
        }

        public static void LogDatevException(Exception pException)
        {
            if (pException != null)
                WriteLine(DatevLogFileName, BuildExceptionMessage(pException));
        }

        public static void LogDatevExceptionString(string pText)
        {
            WriteLine(DatevLogFileName, "Fehler: " + pText);
        }

        /// <summary>
        /// Message, type and stack of the exception and each inner exception, as logged and shown
        /// as the detail of the error dialog.
        /// </summary>
        public static string BuildExceptionMessage(Exception pException)
        {
            var vBuilder = new StringBuilder();
            for (var vEx = pException; vEx != null; vEx = vEx.InnerException)
            {
                if (vEx != pException)
                    vBuilder.AppendLine("---> Inner Exception:");
                vBuilder.AppendLine(vEx.GetType().FullName + ": " + vEx.Message);
                if (vEx.StackTrace != null)
                    vBuilder.AppendLine(vEx.StackTrace);
            }

            return vBuilder.ToString();
        }

        /// <summary>
        /// BuildExceptionMessage called on the exception.
        /// </summary>
        public static string CreateExceptionMessage(this Exception pException) => BuildExceptionMessage(pException);

        private static void WriteLine(string pFileName, string pText)
        {
            try
            {
                lock (_logLock)
                {
                    File.AppendAllText(Path.Combine(GetExecutingAssemblyPath(), pFileName),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + pText + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // ignored: the log must not break the program
            }
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Logs the exception, with the extra detail and the custom text when given, and shows the
        /// error dialog when pShowMessageBox is set.
        /// </summary>
        public static void HandleException(this Exception pException, bool showMessageBox = false, string exceptionMessage = null, string customMessage = null)
        {
            if (pException == null)
                return;

            LogException(pException);
            if (!string.IsNullOrEmpty(exceptionMessage))
                WriteToLogfile(exceptionMessage);
            if (!string.IsNullOrEmpty(customMessage))
                WriteToLogfile(customMessage);

            if (showMessageBox)
            {
                MessageBox.ShowError(customMessage ?? pException.Message, AppSettingsLoc.Fehler,
                    exceptionMessage ?? BuildExceptionMessage(pException));
            }
        }

        /// <summary>
        /// Shows the error dialog with the message and, as detail, the whole exception.
        /// </summary>
        public static void ShowExceptionMessageBox(this Exception pException)
        {
            if (pException == null)
                return;

            MessageBox.ShowError(pException.Message, AppSettingsLoc.Fehler, BuildExceptionMessage(pException));
        }

        /// <summary>
        /// Shows an error text in the error dialog.
        /// </summary>
        public static void ShowExceptionMessageBox(string pMessage)
        {
            MessageBox.ShowError(pMessage, AppSettingsLoc.Fehler);
        }

        public static void ShowExceptionMessageBox(Exception pException, string pText, string pCaption)
        {
            MessageBox.ShowError(pText, pCaption, pException != null ? BuildExceptionMessage(pException) : null);
        }

        /// <summary>
        /// Asks whether pName shall be deleted.
        /// </summary>
        public static MessageBoxResult GetQuestionDeleteResult(bool pShowCancel, string pName)
        {
            return MessageBox.ShowQuestion(string.Format(AppSettingsLoc.SindSieSicher0ZuLöschen, pName), "", "", pShowCancel);
        }

        #endregion

        #region Debug

        [Conditional("DEBUG")]
        public static void Dbg(string pText)
        {
            Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + pText);
        }

        /// <summary>
        /// Starts the debug timer anew; DbgTimerEnd traces the time since.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DbgTimerStart(string pText)
        {
            _dbgTimer.Restart();
            Dbg(pText);
        }

        [Conditional("DEBUG")]
        public static void DbgTimerEnd(string pText)
        {
            Dbg(pText + " " + _dbgTimer.ElapsedMilliseconds + " ms");
        }

        #endregion

        #region Search

        /// <summary>
        /// True when the value contains the search text, ignoring case. Numbers match in their
        /// plain form and in the "N2" form of the current culture (19.5 matches "19,5" and "19,50"
        /// in German), dates in the short date form of the current culture.
        /// </summary>
        public static bool SearchFields(string pSearch, object pValue)
        {
            if (pValue == null || pSearch == null)
                return false;

            var vCulture = CultureInfo.CurrentCulture;
            switch (pValue)
            {
                case string vText:
                    return Contains(vText, pSearch);
                case DateTime vDate:
                    return Contains(vDate.ToString("d", vCulture), pSearch);
                case decimal vDecimal:
                    return Contains(vDecimal.ToString("0.##########", vCulture), pSearch)
                           || Contains(vDecimal.ToString("N2", vCulture), pSearch);
                case double vDouble:
                    return Contains(vDouble.ToString("0.##########", vCulture), pSearch)
                           || Contains(vDouble.ToString("N2", vCulture), pSearch);
                case IFormattable vFormattable:
                    return Contains(vFormattable.ToString(null, vCulture), pSearch);
                default:
                    return Contains(pValue.ToString(), pSearch);
            }
        }

        private static bool Contains(string pText, string pSearch)
        {
            return pText != null && pText.IndexOf(pSearch.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        #endregion

        #region Culture und Währung

        /// <summary>
        /// Sets the culture of the program (threads, new threads, WPF formatting) with the currency
        /// symbol from AppSettings.Waehrung. An empty currency throws.
        /// </summary>
        public static void SetCulture(string pCulture)
        {
            var vCulture = (CultureInfo)CultureInfo.GetCultureInfo(string.IsNullOrWhiteSpace(pCulture) ? Languages.De : pCulture).Clone();
            vCulture.NumberFormat.CurrencySymbol = GetWaehrung(null);
            ApplyCulture(vCulture);

            if (!_languageSet)
            {
                _languageSet = true;
                try
                {
                    FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(vCulture.IetfLanguageTag)));
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            }
        }

        /// <summary>
        /// Uses the currency of the document type (Rechnung2 to Rechnung10 have their own).
        /// </summary>
        public static void SetCurrentSymbolByWaehrung(DokumentTyp pDokumentTyp)
        {
            SetCurrencySymbol(GetWaehrung(pDokumentTyp));
        }

        /// <summary>
        /// Back to the currency of AppSettings.Waehrung.
        /// </summary>
        public static void SetDefaultWaehrung()
        {
            SetCurrencySymbol(GetWaehrung(null));
        }

        private static void SetCurrencySymbol(string pWaehrung)
        {
            var vCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            vCulture.NumberFormat.CurrencySymbol = pWaehrung;
            ApplyCulture(vCulture);
        }

        private static void ApplyCulture(CultureInfo pCulture)
        {
            Thread.CurrentThread.CurrentCulture = pCulture;
            Thread.CurrentThread.CurrentUICulture = pCulture;
            CultureInfo.DefaultThreadCurrentCulture = pCulture;
            CultureInfo.DefaultThreadCurrentUICulture = pCulture;
        }

        private static string GetWaehrung(DokumentTyp? pDokumentTyp)
        {
            var vWaehrung = pDokumentTyp switch
            {
                DokumentTyp.Rechnung2 => AppSettings.Waehrung2,
                DokumentTyp.Rechnung3 => AppSettings.Waehrung3,
                DokumentTyp.Rechnung4 => AppSettings.Waehrung4,
                DokumentTyp.Rechnung5 => AppSettings.Waehrung5,
                DokumentTyp.Rechnung6 => AppSettings.Waehrung6,
                DokumentTyp.Rechnung7 => AppSettings.Waehrung7,
                DokumentTyp.Rechnung8 => AppSettings.Waehrung8,
                DokumentTyp.Rechnung9 => AppSettings.Waehrung9,
                DokumentTyp.Rechnung10 => AppSettings.Waehrung10,
                _ => AppSettings.Waehrung
            };

            if (string.IsNullOrWhiteSpace(vWaehrung))
                throw new ArgumentException("Keine Währung angegeben.");

            return vWaehrung.Trim();
        }

        /// <summary>
        /// Total of the position for the price field: gross or net as the settings say, with the
        /// currency of the document type.
        /// </summary>
        public static string GetGesamtPreisText(DokumentTyp pDokumentTyp, Position pPosition)
        {
            if (pPosition == null)
                return string.Empty;

            var vBetrag = AppSettings.PreiseSindBrutto ? pPosition.BruttoGesamt : pPosition.NettoGesamt;
            return (vBetrag ?? 0).ToString("N2", CultureInfo.CurrentCulture) + " " + GetWaehrung(pDokumentTyp);
        }

        #endregion

        #region Oberfläche

        /// <summary>
        /// Shows a small start window on its own UI thread until HideSplash.
        /// </summary>
        public static void ShowSplash()
        {
            if (_splashWindow != null)
                return;

            string vText;
            try
            {
                vText = AppSettingsLoc.StartSplashScreen;
            }
            catch (Exception)
            {
                vText = null;
            }

            using var vCreated = new ManualResetEventSlim();
            var vThread = new Thread(() =>
            {
                var vWindow = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    Topmost = true,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Content = new TextBlock { Text = string.IsNullOrEmpty(vText) ? "SelteFen" : vText, Margin = new Thickness(40), FontSize = 16 }
                };
                vWindow.Closed += (pSender, pArgs) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                _splashWindow = vWindow;
                vWindow.Show();
                vCreated.Set();
                Dispatcher.Run();
            });
            vThread.SetApartmentState(ApartmentState.STA);
            vThread.IsBackground = true;
            vThread.Start();
            vCreated.Wait(TimeSpan.FromSeconds(5));
        }

        public static void HideSplash()
        {
            var vWindow = _splashWindow as Window;
            _splashWindow = null;
            vWindow?.Dispatcher.BeginInvoke(new Action(vWindow.Close));
        }

        /// <summary>
        /// Switches the DevExpress theme of the program.
        /// </summary>
        public static void ChangeCurrentTheme(string pThemeName)
        {
            if (string.IsNullOrWhiteSpace(pThemeName))
                return;

            DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName = pThemeName;
        }

        /// <summary>
        /// Sets the font size of the open windows: "Small", "Middle" or "Big" (Konfig.FontSize).
        /// </summary>
        public static void ChangeFontSize(string pFontSize)
        {
            double vSize;
            if (pFontSize == FontSize.Small.ToString())
                vSize = 11;
            else if (pFontSize == FontSize.Big.ToString())
                vSize = 14;
            else
                vSize = 12;

            if (Application.Current == null)
                return;

            foreach (Window vWindow in Application.Current.Windows)
            {
                vWindow.FontSize = vSize;
            }
        }

        #endregion

        #region Konvertierungen

        /// <summary>
        /// "19,0 %" or "19.0%" gives 0.19; text without a number gives null.
        /// </summary>
        public static decimal? GetDecimalFromPercent(this string pPercent)
        {
            if (string.IsNullOrWhiteSpace(pPercent))
                return null;

            var vText = pPercent.Replace("%", string.Empty).Replace(" ", string.Empty).Replace("\u00A0", string.Empty);
            if (vText.Contains(",") && !vText.Contains("."))
                vText = vText.Replace(",", ".");

            if (decimal.TryParse(vText, NumberStyles.Number, CultureInfo.InvariantCulture, out var vValue))
                return vValue / 100;

            return null;
        }

        /// <summary>
        /// Whole number from a number or a text; a text with decimals is cut to its whole part.
        /// Empty or other text gives null.
        /// </summary>
        public static int? GetInteger(this object pValue)
        {
            return pValue.ToInteger() ?? (int?)pValue.ToDecimal();
        }

        /// <summary>
        /// Number of days in a payment term such as "14 Tage netto"; null when the term holds no
        /// number.
        /// </summary>
        public static int? GetTageFromRegEx(string pZahlungsziel)
        {
            if (string.IsNullOrWhiteSpace(pZahlungsziel))
                return null;

            var vMatch = Regex.Match(pZahlungsziel, @"\d+");
            if (vMatch.Success && int.TryParse(vMatch.Value, out var vTage))
                return vTage;

            return null;
        }

        /// <summary>
        /// The status as shown: open documents whose reminder date has come are due, due
        /// documents without a reached reminder date are open; locked states keep their lock.
        /// </summary>
        public static DokumentStatus DokumentStatusToDokumentStatus(DokumentStatus pStatus, DateTime? pNextMahnung)
        {
            var vFaellig = pNextMahnung != null && pNextMahnung.Value.Date <= DateTime.Now.Date;

            switch (pStatus)
            {
                case DokumentStatus.Offen when vFaellig:
                    return DokumentStatus.Fällig;
                case DokumentStatus.Fällig when !vFaellig:
                    return DokumentStatus.Offen;
                case DokumentStatus.GesperrtOffen when vFaellig:
                    return DokumentStatus.GesperrtFällig;
                case DokumentStatus.GesperrtFällig when !vFaellig:
                    return DokumentStatus.GesperrtOffen;
                default:
                    return pStatus;
            }
        }

        /// <summary>
        /// The days of a month, 1 to 31, for an interval selection.
        /// </summary>
        public static IEnumerable GetIntervalFrom1To31()
        {
            return Enumerable.Range(1, 31).ToList();
        }

        /// <summary>
        /// Cuts a text into parts of pPartLength characters; the last part may be shorter.
        /// </summary>
        public static IEnumerable<string> SplitInParts(string pText, int pPartLength)
        {
            if (pText == null)
                yield break;

            for (var i = 0; i < pText.Length; i += pPartLength)
            {
                yield return pText.Substring(i, Math.Min(pPartLength, pText.Length - i));
            }
        }

        /// <summary>
        /// Amount with two decimals and a point, as a payment QR code needs it.
        /// </summary>
        public static string DecimalToString(decimal pValue)
        {
            return pValue.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string UppercaseFirst(string pText)
        {
            return pText.FirstLetterToUpperCase();
        }

        /// <summary>
        /// German country name for a two-letter code; the code itself when it is unknown.
        /// </summary>
        public static string GetLandNameFromAmazonString(string pCountryCode)
        {
            return IsoCodeHelper.GetGermanCountryFromISO2(pCountryCode) ?? pCountryCode;
        }

        /// <summary>
        /// ebInterface country code for a German country name or a two-letter code; AT when
        /// neither is known.
        /// </summary>
        public static ElRechnung.V6_1.CountryCodeType GetCountryCodeTypeForLandString(string pLand)
        {
            var vIso2 = string.IsNullOrWhiteSpace(pLand)
                ? null
                : pLand.Trim().Length == 2 ? pLand.Trim().ToUpperInvariant() : IsoCodeHelper.GetISO2FromCountryGermanLang(pLand.Trim());

            return vIso2 != null && Enum.TryParse(vIso2, out ElRechnung.V6_1.CountryCodeType vCode)
                ? vCode
                : ElRechnung.V6_1.CountryCodeType.AT;
        }

        #endregion

        #region Bilder

        /// <summary>
        /// The image as PNG bytes; null for no image.
        /// </summary>
        public static byte[] BufferFromImage(BitmapImage pImage)
        {
            if (pImage == null)
                return null;

            var vEncoder = new PngBitmapEncoder();
            vEncoder.Frames.Add(BitmapFrame.Create(pImage));
            using var vStream = new MemoryStream();
            vEncoder.Save(vStream);
            return vStream.ToArray();
        }

        /// <summary>
        /// A WPF image from stored bytes; null for no bytes.
        /// </summary>
        public static ImageSource BitmapImageFromBuffer(byte[] pBuffer)
        {
            if (pBuffer == null || pBuffer.Length == 0)
                return null;

            var vImage = new BitmapImage();
            using (var vStream = new MemoryStream(pBuffer))
            {
                vImage.BeginInit();
                vImage.CacheOption = BitmapCacheOption.OnLoad;
                vImage.StreamSource = vStream;
                vImage.EndInit();
            }
            vImage.Freeze();
            return vImage;
        }

        /// <summary>
        /// A report image from stored bytes; null for no bytes.
        /// </summary>
        public static System.Drawing.Bitmap BitmapFromBuffer(byte[] pBuffer)
        {
            if (pBuffer == null || pBuffer.Length == 0)
                return null;

            using var vStream = new MemoryStream(pBuffer);
            return new System.Drawing.Bitmap(vStream);
        }

        #endregion

        #region Passwort

        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Salted PBKDF2 hash of the password as "salt:hash" in Base64.
        /// </summary>
        public static string HashPassword(string pPassword)
        {
            var vSalt = new byte[SaltSize];
            using (var vRandom = RandomNumberGenerator.Create())
            {
                vRandom.GetBytes(vSalt);
            }

            return Convert.ToBase64String(vSalt) + ":" + Convert.ToBase64String(Hash(pPassword, vSalt));
        }

        /// <summary>
        /// True when the password gives the stored hash.
        /// </summary>
        public static bool CheckHashPasswordIsEqual(string pPassword, string pHash)
        {
            if (pPassword == null || string.IsNullOrEmpty(pHash))
                return false;

            var vParts = pHash.Split(':');
            if (vParts.Length != 2)
                return false;

            try
            {
                var vSalt = Convert.FromBase64String(vParts[0]);
                return Convert.ToBase64String(Hash(pPassword, vSalt)) == vParts[1];
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static byte[] Hash(string pPassword, byte[] pSalt)
        {
            using var vPbkdf2 = new Rfc2898DeriveBytes(pPassword, pSalt, Iterations);
            return vPbkdf2.GetBytes(HashSize);
        }

        #endregion

        #region Dokumente

        /// <summary>
        /// Renders the document with the report into a PDF file.
        /// </summary>
        public static void WriteToPdf(Dokument pDokument, XtraReport pReport, string pPath)
        {
            pDokument.CalcAll();
            pReport.DataSource = new ReportDokumentDataSource { pDokument.GenerateReportDokument(true, true) };
            pReport.CreateDocument();
            ReportHelper.SetReportData(pDokument, pReport);
            pReport.ExportToPdf(pPath);
        }

        /// <summary>
        /// Builds header, footer and sender line of the documents from the company data
        /// (AppSettings.Mandant*) and stores them in AppSettings as RTF in the font the new text
        /// blocks get, since their editors load them as RTF.
        /// </summary>
        public static void Generate_Kopf_Fubz_Absender()
        {
            string Rtf(string pText) => RtfHelpers.RtfText(pText, DevExpress.XtraRichEdit.API.Native.ParagraphAlignment.Left, AppSettings.FontName, AppSettings.FontSize);
            var vOrt = Join(" ", AppSettings.MandantPlz, AppSettings.MandantOrt);

            AppSettings.Absender = Rtf(Join(" · ", AppSettings.MandantName, AppSettings.MandantAnschrift, vOrt));

            AppSettings.Kopfzeile = Rtf(Join(Environment.NewLine,
                AppSettings.MandantName,
                AppSettings.MandantAnschrift,
                vOrt,
                AppSettings.MandantLand,
                Label("Tel.: ", AppSettings.MandantTelefon),
                Label("E-Mail: ", AppSettings.MandantEmail)));

            AppSettings.Fusszeile = Rtf(Join(" | ",
                AppSettings.MandantName,
                Label("UID: ", AppSettings.MandantUid),
                Label("St.-Nr.: ", AppSettings.MandantSteuernummer),
                AppSettings.MandantBankName,
                Label("IBAN: ", AppSettings.MandantIban),
                Label("BIC: ", AppSettings.MandantBic)));

            AppSettings.Save();
        }

        private static string Label(string pLabel, string pValue)
        {
            return string.IsNullOrWhiteSpace(pValue) ? null : pLabel + pValue.Trim();
        }

        private static string Join(string pSeparator, params string[] pParts)
        {
            return string.Join(pSeparator, pParts.Where(pX => !string.IsNullOrWhiteSpace(pX)).Select(pX => pX.Trim()));
        }

        #endregion
    }
}
