/*
 * Resolves, loads and prepares print templates for business documents. GetPath maps a document
 * type to its configured template path. ReadReport loads that .repx file and, if the first load
 * fails, strips the assembly reference lines and tries once more; if that also fails it falls back
 * to a built-in RechnungReport, and it hooks currency switching around printing. The
 * LoadReportDesigner overloads open the result in a modal designer whose save target is the
 * template path kept in the report's Tag. The other static helpers fill a report that is already
 * loaded: document data, a designer-safe name, date range parameters, header, footer and sender
 * texts, and the logo, where Rechnung2 to Rechnung10 take their own numbered settings.
 */
namespace SelteFen.Reports {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraReports.UserDesigner;
    using Konfig;
    using Reports.DataSources;
    using UserControls.Localization;
    using Windows;
    using Image = System.Drawing.Image;
    using MessageBox = Windows.MessageBox;
    using Orientation = System.Windows.Controls.Orientation;

    /// <summary>
    /// The class holds no state of its own; every member reads AppDataSettings.AppSettings at each
    /// call, so a template, text or logo changed in the settings applies to the next report that is
    /// read or filled.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class ReportHelper {
        /// <summary>
        /// Opens the designer for the template configured for pDokumentTyp. The report comes from
        /// ReadReport(DokumentTyp), so a broken template may already have been rewritten on disk,
        /// or replaced by the built-in fallback, before the designer appears. Without a data source
        /// the report gets a fresh ReportDokumentDataSource, which gives the field list something
        /// to show. Any exception goes to Common.HandleException and the method returns without a
        /// designer.
        /// </summary>
        public static void LoadReportDesigner(DokumentTyp pDokumentTyp, object pDataSource = null) {
            // The previous override cursor is saved so the finally block can restore it whether
            // the designer closes normally or fails.
            var oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                Mouse.OverrideCursor = Cursors.Wait;
                using (var designForm = new XRDesignForm()) {
                    XRDesignMdiController designController = designForm.DesignMdiController;
                    // The service is registered on the controller before OpenReport, so it is
                    // already in place when the report is opened.
                    designController.AddService(typeof(ReportTypeService), new ReportService());
                    XtraReport newreport = ReadReport(pDokumentTyp);
                    newreport.DisplayName = LanguageHelper.GetDokumentName(pDokumentTyp);

                    if (pDataSource != null) {
                        newreport.DataSource = pDataSource;
                    }
                    else {
                        newreport.DataSource = new ReportDokumentDataSource();
                    }

                    designController.OpenReport(newreport);

                    // ReadReport stores the template path in Tag; copying it into FileName makes a
                    // save in the designer target that template file.
                    if (newreport.Tag != null) {

                        var path = newreport.Tag.ToNullString();
                        designForm.ActiveDesignPanel.FileName = path;
                    }

                    // The field list is shown when the dialog opens; ShowDialog blocks until the
                    // user closes the designer, after which the using block disposes the form.
                    designForm.DesignDockManager[DesignDockPanelType.FieldList].Show();
                    designForm.ShowDialog();
                }
            }
            catch (Exception ex) {
                Common.HandleException(ex);
            }
            finally {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        /// <summary>
        /// Opens the designer for an explicit template file or for a report that is already built.
        /// When pReport is given it is used unchanged, including its data source, and pFilePath is
        /// not read; otherwise the file is read with the Rechnung type for the currency hooks and
        /// pDataSource is attached. A FileNotFoundException reaching this method is also shown to
        /// the user; other errors are only passed to Common.HandleException.
        /// </summary>
        public static void LoadReportDesigner(string pFilePath, string pDisplayName, object pDataSource, XtraReport pReport = null) {
            var oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                using (var designForm = new XRDesignForm()) {
                    XRDesignMdiController designController = designForm.DesignMdiController;
                    designController.AddService(typeof(ReportTypeService), new ReportService());
                    XtraReport newreport = pReport == null ? ReadReport(pFilePath, pDisplayName, DokumentTyp.Rechnung)
                        : pReport;
                    // The data source is set only on a freshly read report; if assigning it
                    // throws, the error is logged and the designer still opens.
                    if (pReport == null) {
                        try {
                            newreport.DataSource = pDataSource;
                        }
                        catch (Exception ex) {
                            Common.HandleException(ex);
                        }
                    }

                    // Name and DisplayName both become pDisplayName, replacing the name ReadReport
                    // derived from the file name.
                    newreport.Name = pDisplayName;
                    newreport.DisplayName = pDisplayName;

                    designController.OpenReport(newreport);
                    // Relies on Tag holding the file path: ReadReport always sets it, so a report
                    // passed in pReport is expected to carry its own.
                    designForm.ActiveDesignPanel.FileName = newreport.Tag.ToString();

                    designForm.DesignDockManager[DesignDockPanelType.FieldList].Show();
                    designForm.ShowDialog();
                }
            }
            catch (FileNotFoundException fex) {
                Common.HandleException(fex);
                Common.ShowExceptionMessageBox(fex);
            }
            catch (Exception ex) {
                Common.HandleException(ex);
            }
            finally {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        /// <summary>
        /// Reads the template configured for pDokumentTyp. The enum's string form only serves as
        /// the display name in ReadReport's error message, and pNeedErrorMessageBox only reaches
        /// the path lookup.
        /// </summary>
        public static XtraReport ReadReport(DokumentTyp pDokumentTyp, bool pNeedErrorMessageBox = true) {
            var pDokumentName = pDokumentTyp.ToNullString();
            var path = string.Empty;
            path = GetPath(pDokumentTyp, pNeedErrorMessageBox);
            XtraReport report = ReadReport(path, pDokumentName, pDokumentTyp);
            return report;
        }

        /// <summary>
        /// Picks the template setting for pDokumentTyp. A setting containing a colon, such as a
        /// drive-qualified path like C:\Vorlagen\Angebot.repx, is returned verbatim; any other
        /// value goes through GetVorlagenPath with pNeedErrorMessageBox. Every case follows this
        /// same two-way rule, so a document type without its own case ends up in the default
        /// branch.
        /// </summary>
        internal static string GetPath(DokumentTyp pDokumentTyp, bool pNeedErrorMessageBox) {
            string path;
            switch (pDokumentTyp) {
            case DokumentTyp.Angebot:
                if (IstExtraReport(AppDataSettings.AppSettings.AngebotVorlagePfad)) {
                    path = AppDataSettings.AppSettings.AngebotVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.AngebotVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung:
                if (IstExtraReport(AppDataSettings.AppSettings.RechnungVorlagePfad)) {
                    path = AppDataSettings.AppSettings.RechnungVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.RechnungVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung2:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung2VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung2VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung2VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung3:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung3VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung3VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung3VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung4:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung4VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung4VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung4VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung5:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung5VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung5VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung5VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung6:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung6VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung6VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung6VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung7:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung7VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung7VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung7VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung8:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung8VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung8VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung8VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung9:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung9VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung9VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung9VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Rechnung10:
                if (IstExtraReport(AppDataSettings.AppSettings.Rechnung10VorlagePfad)) {
                    path = AppDataSettings.AppSettings.Rechnung10VorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.Rechnung10VorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Auftragsbestätigung:
                if (IstExtraReport(AppDataSettings.AppSettings.AuftragVorlagePfad)) {
                    path = AppDataSettings.AppSettings.AuftragVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.AuftragVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Lieferschein:
                if (IstExtraReport(AppDataSettings.AppSettings.LieferscheinVorlagePfad)) {
                    path = AppDataSettings.AppSettings.LieferscheinVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.LieferscheinVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Gutschrift:
                if (IstExtraReport(AppDataSettings.AppSettings.GutschriftVorlagePfad)) {
                    path = AppDataSettings.AppSettings.GutschriftVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.GutschriftVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Bestellung:
                if (IstExtraReport(AppDataSettings.AppSettings.BestellungVorlagePfad)) {
                    path = AppDataSettings.AppSettings.BestellungVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.BestellungVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            // All three reminder levels share one template setting; ReadReport(DokumentTyp) still
            // passes the exact type on to SetData and the BeforePrint handler.
            case DokumentTyp.Zahlungserinnerung:
            case DokumentTyp.ErsteMahnung:
            case DokumentTyp.LetzteMahnung:
                if (IstExtraReport(AppDataSettings.AppSettings.MahnungVorlagePfad)) {
                    path = AppDataSettings.AppSettings.MahnungVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.MahnungVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Brief:
                if (IstExtraReport(AppDataSettings.AppSettings.BriefVorlagePfad)) {
                    path = AppDataSettings.AppSettings.BriefVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.BriefVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Wareneingang:
                if (IstExtraReport(AppDataSettings.AppSettings.WareneingangVorlagePfad)) {
                    path = AppDataSettings.AppSettings.WareneingangVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.WareneingangVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.OffenerAuftrag:
                if (IstExtraReport(AppDataSettings.AppSettings.OffenerAuftragVorlagePfad)) {
                    path = AppDataSettings.AppSettings.OffenerAuftragVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.OffenerAuftragVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.Registrierkasse:
                if (IstExtraReport(AppDataSettings.AppSettings.RegistrierkasseVorlagePfad)) {
                    path = AppDataSettings.AppSettings.RegistrierkasseVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.RegistrierkasseVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            case DokumentTyp.ERechnung:
                if (IstExtraReport(AppDataSettings.AppSettings.ERechnungVorlagePfad)) {
                    path = AppDataSettings.AppSettings.ERechnungVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.ERechnungVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            // Any type without its own case uses the Rechnung template.
            default:
                if (IstExtraReport(AppDataSettings.AppSettings.RechnungVorlagePfad)) {
                    path = AppDataSettings.AppSettings.RechnungVorlagePfad;
                }
                else {
                    path = AppDataSettings.AppSettings.RechnungVorlagePfad.GetVorlagenPath(pNeedErrorMessageBox);
                }

                break;
            }

            return path;
        }

        /// <summary>
        /// Loads a .repx template and prepares it for printing. It never returns null: every
        /// failure caught here ends in a built-in RechnungReport. pDisplayName is only used in the
        /// error text, while pDokumentTyp is handed to SetData and to the BeforePrint handler.
        /// </summary>
        public static XtraReport ReadReport(string pFilePath, string pDisplayName, DokumentTyp pDokumentTyp = DokumentTyp.Rechnung) {
            try {
                XtraReport currentReport = null;
                try {
                    try {
                        currentReport = XtraReport.FromFile(pFilePath, true);
                    }
                    catch (Exception) {
                        // Every line that mentions AssemblyFullName or AssemblyLocation (compared
                        // case-insensitively) is dropped, and the file on disk is overwritten
                        // before a second load. The rewrite is permanent, so a template that loads
                        // on the retry stays in its stripped form. If the file cannot be read or
                        // written, that exception goes to the outer catch.
                        var lines = File.ReadAllLines(pFilePath);
                        lines = lines.Where(line => !line.ToLower().Contains("AssemblyFullName".ToLower()) && !line.ToLower().Contains("AssemblyLocation".ToLower())).ToArray();
                        File.WriteAllLines(pFilePath, lines);
                        currentReport = XtraReport.FromFile(pFilePath, true);
                    }
                }
                catch (Exception readEx) {
                    // Both attempts failed. The error is logged, the message shows the display
                    // name and path followed by the WählenSieUnterEinstellungVorlagen text, and a
                    // built-in RechnungReport takes the template's place so callers still get a
                    // report.
                    var text = string.Format(Helpers.ToStringWithNewLine(AppDataSettings.Localization.AppSettings.DieVorlageNichtRichtigGelesenWerden), pDisplayName, pFilePath)
                        + Helpers.ToStringWithNewLine(AppDataSettings.Localization.AppSettings.WählenSieUnterEinstellungVorlagen);
                    Common.HandleException(readEx, false);
                    MessageBox.ShowError(text, AppDataSettings.Localization.AppSettings.FehlerBeimLesenDerVorlage);
                    currentReport = new RechnungReport();
                }
                // A load that returned null without throwing gets the same fallback, with a fixed
                // text instead of the file details.
                if (currentReport == null) {
                    MessageBox.ShowError("Fehler", AppDataSettings.Localization.AppSettings.FehlerBeimLesenDerVorlage);
                    currentReport = new RechnungReport();
                }

                // Tag is set even on a fallback report, so the designer overloads still save to
                // the configured path.
                currentReport.Tag = pFilePath;
                // The report name is the file name without its extension, passed through
                // MakePathName; for example, Angebot.repx gives Angebot before MakePathName. An
                // empty or extensionless file name leaves the report's existing Name.
                var fileName = Path.GetFileName(pFilePath);
                if (!string.IsNullOrWhiteSpace(fileName) && pFilePath != null) {
                    var extension = Path.GetExtension(pFilePath);
                    if (!string.IsNullOrWhiteSpace(extension)) {
                        var name = fileName.Replace(extension, "");
                        currentReport.Name = name.MakePathName();
                    }
                }

                (currentReport as IReportSetData)?.SetData(null, pDokumentTyp);

                // SetData above gives an IReportSetData report its document type before any
                // document exists. The handlers are attached to each loaded report: BeforePrint
                // sets the currency symbol for pDokumentTyp and AfterPrint restores the default,
                // so the symbol only applies while this report prints. The lambda captures
                // pDokumentTyp, because the event signature has no room for it.
                currentReport.BeforePrint += (pO, pArgs) => _currentReport_BeforePrint(pO, pArgs, pDokumentTyp);
                currentReport.AfterPrint += _currentReport_AfterPrint;

                return currentReport;
            }
            catch (Exception ex) {
                // Anything thrown after loading, for example by SetData, is logged and shown, and
                // a new RechnungReport without Tag or print handlers is returned.
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
                
                return new RechnungReport();
            }
        }

        /// <summary>
        /// Paired with the BeforePrint handler: restores the default currency once printing
        /// finishes.
        /// </summary>
        private static void _currentReport_AfterPrint(object pSender, EventArgs pE) {
            Common.SetDefaultWaehrung();
        }

        /// <summary>
        /// Switches the current currency symbol to the one for the given document type before the
        /// report prints.
        /// </summary>
        private static void _currentReport_BeforePrint(object pSender, EventArgs pE, DokumentTyp pDokumentTyp) {
            Common.SetCurrentSymbolByWaehrung(pDokumentTyp);
        }

        /// <summary>
        /// Treats any setting containing a colon as a full path to use directly, e.g.
        /// D:\Vorlagen\Brief.repx. A null or colon-free value such as Brief.repx returns false, and
        /// GetPath then resolves it through GetVorlagenPath.
        /// </summary>
        private static bool IstExtraReport(string pVorlagePfad) {
            if (pVorlagePfad != null && pVorlagePfad.Contains(":")) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Fills a report with one document. A null document or report does nothing, and a report
        /// not implementing IReportSetData is left unchanged. The document's own DokumentTyp is
        /// passed, not the type the template was read for. Errors are logged, not rethrown.
        /// </summary>
        public static void SetReportData(DAL.Dokument pSelectedDok, XtraReport pReport) {
            try {
                if (pSelectedDok == null || pReport == null) {
                    return;
                }

                (pReport as IReportSetData)?.SetData(pSelectedDok, pSelectedDok.DokumentTyp);
            }
            catch (Exception ex) {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Sets the display name and a designer-safe Name: everything except ASCII letters and
        /// digits is removed, and a leading digit gets an r prefix. Example: 12 Angebot-A becomes
        /// 12AngebotA, then r12AngebotA. A null or empty name, or one like €€ with no ASCII letters
        /// or digits left, becomes report. DisplayName keeps the original text.
        /// </summary>
        public static void SetReportName(XtraReport pReport, string pName) {
            try {
                if (string.IsNullOrEmpty(pName)) {
                    pName = "report";
                }

                pReport.DisplayName = pName;
                pReport.Name = Regex.Replace(pName, "[^A-Za-z0-9]+", "");
                if (pReport.Name.Length > 0) {
                    if (char.IsDigit(pReport.Name[0])) {
                        pReport.Name = "r" + pReport.Name;
                    }
                }
                else {
                    pReport.Name = "report";
                }
            }
            catch (Exception ex) {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Lists template names matching pVorlagenFilter, with .repx and every occurrence of the
        /// filter text removed. Example: with filter Rechnung, RechnungKlein.repx gives Klein and
        /// Rechnung.repx gives an empty string. Distinct merges names that became equal after
        /// stripping, and the result is sorted.
        /// </summary>
        public static List<string> GetDokumentReports(string pVorlagenFilter, bool pNeedErrorMessageBox = true) {
            List<FileInfo> reportFiles = ReadReportFiles(pVorlagenFilter, pNeedErrorMessageBox);
            List<string> reports = new List<string>();
            if (reportFiles != null) {
                foreach (var file in reportFiles) {
                    string name = file.Name.Replace(".repx", "");
                    if (!string.IsNullOrWhiteSpace(pVorlagenFilter)) {
                        name = name.Replace(pVorlagenFilter, "");
                    }

                    reports.Add(name);
                }
            }

            var result = reports.Distinct().OrderBy(pX => pX).ToList();
            return result;
        }

        /// <summary>
        /// Collects the .repx files in the template folder whose names start with pVorlagenFilter;
        /// a null or empty filter gives the pattern *.repx and so every template. Only the folder
        /// itself is searched, not its subfolders. A missing folder makes EnumerateFiles throw, and
        /// that exception reaches the caller.
        /// </summary>
        public static List<FileInfo> ReadReportFiles(string pVorlagenFilter, bool pNeedErrorMessageBox) {
            DirectoryInfo directoryReports = new DirectoryInfo(Extensions.GetVorlagenPath("", pNeedErrorMessageBox));
            List<FileInfo> reportFiles = new List<FileInfo>();
            foreach (var file in directoryReports.EnumerateFiles(pVorlagenFilter + "*.repx")) {
                reportFiles.Add(file);
            }

            return reportFiles;
        }

        /// <summary>
        /// Fills DatumVon and DatumBis only if the report defines them; reports without these
        /// parameters are left as they are.
        /// </summary>
        public static void SetParameters(XtraReport pReport, DateTime? pDateVon, DateTime? pDateBis) {
            if (pReport.Parameters["DatumVon"] != null) {
                pReport.Parameters["DatumVon"].Value = pDateVon;
                if (pDateVon == null) {
                    pReport.Parameters["DatumVon"].Value = string.Empty;
                }
            }

            if (pReport.Parameters["DatumBis"] != null) {
                pReport.Parameters["DatumBis"].Value = pDateBis;
                if (pDateBis == null) {
                    pReport.Parameters["DatumBis"].Value = null;
                }
            }
        }

        /// <summary>
        /// Sets the header, footer and sender texts. Rechnung2 to Rechnung10 take their numbered
        /// settings; null, Rechnung and every other type keep the base Kopfzeile, Fusszeile and
        /// Absender. Each text is written under the localized parameter name from
        /// SettingsUserControlResource and under the fixed German name, so templates built with
        /// either name receive it.
        /// </summary>
        internal static void SetParameters(DevExpress.XtraReports.Parameters.ParameterCollection pParameters, DokumentTyp? pDokumentDokumentTyp) {
            var footerText = AppDataSettings.AppSettings.Fusszeile;
            var headerText = AppDataSettings.AppSettings.Kopfzeile;
            var senderText = AppDataSettings.AppSettings.Absender;
            if (pDokumentDokumentTyp.HasValue) {
                if (DokumentTyp.Rechnung2 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile2;
                    headerText = AppDataSettings.AppSettings.Kopfzeile2;
                    senderText = AppDataSettings.AppSettings.Absender2;
                }
                else if (DokumentTyp.Rechnung3 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile3;
                    headerText = AppDataSettings.AppSettings.Kopfzeile3;
                    senderText = AppDataSettings.AppSettings.Absender3;
                }
                else if (DokumentTyp.Rechnung4 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile4;
                    headerText = AppDataSettings.AppSettings.Kopfzeile4;
                    senderText = AppDataSettings.AppSettings.Absender4;
                }
                else if (DokumentTyp.Rechnung5 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile5;
                    headerText = AppDataSettings.AppSettings.Kopfzeile5;
                    senderText = AppDataSettings.AppSettings.Absender5;
                }
                else if (DokumentTyp.Rechnung6 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile6;
                    headerText = AppDataSettings.AppSettings.Kopfzeile6;
                    senderText = AppDataSettings.AppSettings.Absender6;
                }
                else if (DokumentTyp.Rechnung7 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile7;
                    headerText = AppDataSettings.AppSettings.Kopfzeile7;
                    senderText = AppDataSettings.AppSettings.Absender7;
                }
                else if (DokumentTyp.Rechnung8 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile8;
                    headerText = AppDataSettings.AppSettings.Kopfzeile8;
                    senderText = AppDataSettings.AppSettings.Absender8;
                }
                else if (DokumentTyp.Rechnung9 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile9;
                    headerText = AppDataSettings.AppSettings.Kopfzeile9;
                    senderText = AppDataSettings.AppSettings.Absender9;
                }
                else if (DokumentTyp.Rechnung10 == pDokumentDokumentTyp) {
                    footerText = AppDataSettings.AppSettings.Fusszeile10;
                    headerText = AppDataSettings.AppSettings.Kopfzeile10;
                    senderText = AppDataSettings.AppSettings.Absender10;
                }
            }

            // If a localized name equals the fixed name, the second call only updates the
            // parameter the first one added. A failure is logged and can leave some parameters set
            // and others not.
            try {
                SetParameterLoc(pParameters, footerText, SettingsUserControlResource.Fusstext);
                SetParameterLoc(pParameters, headerText, SettingsUserControlResource.Kopfzeile);
                SetParameterLoc(pParameters, senderText, SettingsUserControlResource.Absender);

                SetParameterLoc(pParameters, footerText, "Fusszeile");
                SetParameterLoc(pParameters, headerText, "Kopfzeile");
                SetParameterLoc(pParameters, senderText, "Absender");
            }
            catch (Exception ex) {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Adds a hidden parameter when the collection has none by that name, otherwise overwrites
        /// its value. Because Visible is false, the new parameter does not show up for the user to
        /// fill in.
        /// </summary>
        private static void SetParameterLoc(DevExpress.XtraReports.Parameters.ParameterCollection pParameters, string vValue, string pParameterName) {
            if (pParameters[pParameterName] == null) {
                pParameters.Add(new DevExpress.XtraReports.Parameters.Parameter {
                    Name = pParameterName,
                    Value = vValue,
                    Visible = false
                });
            }
            else {
                pParameters[pParameterName].Value = vValue;
            }
        }

        /// <summary>
        /// Picks the logo for the document type: Rechnung2 to Rechnung10 use Logo2 to Logo10, and
        /// every other type, including null, uses Logo. The base logo is converted first even when
        /// a numbered one replaces it.
        /// </summary>
        internal static Image SetImage(DokumentTyp? pDokumentTyp) {
            Image image = AppDataSettings.AppSettings.Logo.ImageFromBuffer();
            if (pDokumentTyp.HasValue) {
                if (DokumentTyp.Rechnung2 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo2.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung3 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo3.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung4 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo4.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung5 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo5.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung6 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo6.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung7 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo7.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung8 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo8.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung9 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo9.ImageFromBuffer();
                }
                else if (DokumentTyp.Rechnung10 == pDokumentTyp) {
                    image = AppDataSettings.AppSettings.Logo10.ImageFromBuffer();
                }
            }

            return image;
        }
    }
}
