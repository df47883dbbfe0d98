/*
 * Mails, prints and exports the documents selected in the list. Every path recalculates a
 * document, loads it into an XtraReport as a one-item ReportDokumentDataSource, rebuilds the
 * report and writes a file from it. The mail paths then add e-invoice XML chosen by a per-type
 * mail setting, the attachments flagged for mail and, for reminders, PDFs of the referenced
 * documents. The result goes either into one MAPI message for all documents or into one message
 * per document. The mail, print and PDF paths write a history entry per document and finally
 * rebind the list, reselecting the document that was current before.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.Zugferd.Zugferd1;
using SelteFen.Zugferd.Zugferd232;
using System.Runtime.ExceptionServices;
using System.Windows.Input;
using Cursors = System.Windows.Input.Cursors;

namespace SelteFen.UserControls
{
    public partial class DokumentUserControl
    {
        /// <summary>
        /// Builds one MAPI message for all given documents, with every PDF, XML and attachment on
        /// it, the subjects joined by commas and each customer address listed once, then shows it
        /// and rebinds the list.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        // ReSharper disable once InconsistentNaming
        private async Task GenerateAndSendEmail(DevExpress.XtraReports.UI.XtraReport pReport, List<DAL.Dokument> pDoks, SendMailRoutedEventArgs pMailRoutedEventArgs = null)
        {
            try
            {
                // The one message is created before the loop, so files, subject parts and
                // recipients of every document pile up on it.
                MapiMailMessage vMessage = new MapiMailMessage(string.Empty, string.Empty);

                // Addresses are gathered across all documents and only added as recipients after
                // the loop, so a customer with several documents appears once.
                List<string> vEmails = new List<string>();

                if (pDoks == null || pDoks.Count <= 0)
                    return;

                // The ID of the current row is kept so DataBindAsync can reselect it after
                // rebinding; it stays null when no row is current.
                DAL.Dokument vActualCurrentItem = GetCurrentItem();
                var vLastDokId = (int?)null;
                if (vActualCurrentItem != null)
                {
                    vLastDokId = vActualCurrentItem.ID;
                }
                
                
                // The panel is shown only after the empty-list check, and the finally block hides
                // it again on every exit.
                ShowLoadingPanel();

                foreach (DAL.Dokument vDok in pDoks)
                {
                    // CalcAll runs before GenerateReportDokument so the report is filled with
                    // up-to-date totals.
                    vDok.CalcAll();

                    ReportDokument vReport = vDok.GenerateReportDokument(true,true);
                    // The same XtraReport is reused for every document: replacing DataSource and
                    // calling CreateDocument rebuilds its pages before SetReportData and the PDF
                    // are written.
                    pReport.DataSource = new ReportDokumentDataSource() { vReport };
                    pReport.CreateDocument();
                    ReportHelper.SetReportData(vDok, pReport);

                    // The PDF is placed in the work folder under the document name passed through
                    // MakePathName.
                    string vPath = Extensions.GetWorkPath(vDok.Name.MakePathName() + ".pdf");

                    ZugferdHelperV232.WriteZugferdPdf(vDok, vPath, pReport);

                    vMessage.Files.Add(vPath);

                    // Rechnung1's setting is the default; the switch overrides it only for
                    // Rechnung2 to Rechnung10. For example, a Rechnung4 document uses
                    // EmailSettingsRechnung4, and any other type keeps Rechnung1's setting.
                    var vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung1;
                    switch (vDok.DokumentTyp)
                    {
                        case DokumentTyp.Rechnung2:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung2;
                            break;
                        case DokumentTyp.Rechnung3:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung3;
                            break;
                        case DokumentTyp.Rechnung4:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung4;
                            break;
                        case DokumentTyp.Rechnung5:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung5;
                            break;
                        case DokumentTyp.Rechnung6:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung6;
                            break;
                        case DokumentTyp.Rechnung7:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung7;
                            break;
                        case DokumentTyp.Rechnung8:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung8;
                            break;
                        case DokumentTyp.Rechnung9:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung9;
                            break;
                        case DokumentTyp.Rechnung10:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung10;
                            break;
                    }
                    // Adds an X-Rechnung or ebInterface XML next to the PDF, depending on the
                    // chosen setting string.
                    AddXmlAttachments(vDok, vMessage,vEmailSetting);
                    // Anhänge muss BEVOR die weiteren Leistungen (Mahnungen usw.) ausgeführt werden 
                    List<DAL.Anhang> vAttchmnts = vDok.AnhaengeBinded;
                    // Only attachments with AttachToEmail set to true are used, sorted by name,
                    // and those with a blank name are skipped.
                    if (vAttchmnts.Any())
                    {
                        IOrderedEnumerable<DAL.Anhang> vAnhaenge =
                            from Anhang in vAttchmnts
                            where Anhang.AttachToEmail == true
                            orderby Anhang.Name select Anhang;
                        foreach (var vAnhang in vAnhaenge)
                        {                        
                            // Attachment (online) speichern
                            if (string.IsNullOrWhiteSpace(vAnhang.Name)) continue;

                            string vFile;
                            // The folder depends on the list's _currentDokumentTyp, not on the
                            // document's own type: ERechnung lists use the e-invoice folder, all
                            // others the attachments folder.
                            if (_currentDokumentTyp == DokumentTyp.ERechnung)
                            {
                                vFile = Extensions.GetERechnungPath(vAnhang.Name); 
                            }
                            else
                            {
                                vFile = Extensions.GetAttachmentsPath(vAnhang.Name); 
                            }
                            
                            AttachmentControl.TryDownloadAttachmentFromDb(vAnhang, vFile);
                            // wenn ok, dann aus downloadeten Attachment, wenn nicht vorhanden, dann aus normalen pfad
                            string vFile2 = File.Exists(vFile) ? vFile : vAnhang.Name;
                            // When the download left no file at the computed path, Name itself is
                            // attached as it stands.
                            vMessage.Files.Add(vFile2); 
                        }
                    }

                    // Each subject is added with a trailing comma and line breaks turned into
                    // spaces. For subjects "RE 1" and "RE 2" the text becomes "RE 1,RE 2,", and
                    // the last comma is cut after the loop. A null Betreff still adds a lone
                    // comma.
                    vMessage.Subject += vDok?.Betreff?.Replace(Environment.NewLine, " ") + ",";

                    // Emails in Liste aufnehmen
                    // und am Ende ins Mail übernehmen
                    var vKunde = AppDataSettings.AppData.KundeList.GetById(vDok?.KundeID);

                    // Email and Email2 are taken only when not blank and not yet listed.
                    // List.Contains compares strings exactly, so addresses that differ only in
                    // letter case are both kept.
                    if (vKunde != null && !vEmails.Contains(vKunde.Email) && !string.IsNullOrWhiteSpace(vKunde.Email))
                    {
                        vEmails.Add(vKunde.Email);
                    }

                    if (vKunde != null && !vEmails.Contains(vKunde.Email2) && !string.IsNullOrWhiteSpace(vKunde.Email2))
                    {
                        vEmails.Add(vKunde.Email2);
                    }


                    // Generiere persönliche Anrede
                    if (AppDataSettings.AppSettings.MailPersoenlicheAnrede)
                    {
                        // Adds the customer's personal salutation from the report data, followed
                        // by a blank line.
                        vMessage.Body += vReport.Kunde.PersönlicheAnrede + "\n\n";
                    }


                    // The template text is passed through PerformMahnungen first, so placeholders
                    // can be filled from the referenced invoices. Only then does ReplaceText fill
                    // what remains from this document's own report data, and the result is
                    // appended to the body.
                    if (pMailRoutedEventArgs != null)
                    {
                        string vText = pMailRoutedEventArgs.Text;
                        vText = await PerformMahnungen(vText, vDok, vMessage);
                        vText = Helpers.ReplaceText(vText, vReport, vReport.Dokument, vReport.Kunde);
                        vMessage.Body += vText;
                    }
                    // The "Email" history entry is written for each document inside the loop,
                    // before the message is shown.
                    await DAL.DokumentDal.WriteHistorieAsync(vDok, "Email");
                }

                vEmails.ForEach(pEmail => vMessage.Recipients.Add(pEmail));

                // Removes the trailing comma added at the subject step. Since the list is not
                // empty, at least one comma is there.
                vMessage.Subject = vMessage.Subject.Remove(vMessage.Subject.Length - 1, 1);

                if (pMailRoutedEventArgs != null)
                {
                    // The terms file is attached once, only when it exists and the template name
                    // ends in "agb" in any case. For example, "Rechnung AGB" lowers to "rechnung
                    // agb" and matches.
                    if (File.Exists(AppDataSettings.AppSettings.AgbPath) &&
                        pMailRoutedEventArgs.Name.ToLower().EndsWith("agb"))
                    {
                        vMessage.Files.Add(AppDataSettings.AppSettings.AgbPath);
                    }
                }

                // The list is rebound only after ShowDialog returns, using the ID saved before the
                // loop.
                vMessage.ShowDialog();

                await DataBindAsync(true, vLastDokId);
            }
            catch (Exception vEx)
            {
                // Errors are logged and also shown to the user; the loading panel is still hidden
                // in finally.
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        /// <summary>
        /// sendet einzelne E-Mails
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        // ReSharper disable once InconsistentNaming
        private async Task GenerateAndSendEmailOneToOne(DevExpress.XtraReports.UI.XtraReport pReport,
            List<DAL.Dokument> pDoks, SendMailRoutedEventArgs pMailRoutedEventArgs = null)
        {
            // Works like GenerateAndSendEmail, but builds, fills and shows a separate message for
            // each document in turn, then rebinds the list once at the end.
            try
            {
                List<string> vEmails = new List<string>();

                if (pDoks == null || pDoks.Count <= 0)
                    return;

                DAL.Dokument vActualCurrentItem = GetCurrentItem();
                var vLastDokId = (int?)null;
                if (vActualCurrentItem != null)
                {
                    vLastDokId = vActualCurrentItem.ID;
                }
                
                
                ShowLoadingPanel();

                foreach (DAL.Dokument vDok in pDoks)
                {
                    // A fresh message for each document keeps files, recipients and body from
                    // carrying over to the next one.
                    MapiMailMessage vMessage = new MapiMailMessage(string.Empty, string.Empty);

                    // Clearing the list means duplicates are only removed between Email and Email2
                    // of the same customer.
                    vEmails.Clear();

                    vDok.CalcAll();
                    ReportDokument vReport = vDok.GenerateReportDokument(true,true);
                    pReport.DataSource = new ReportDokumentDataSource() { vReport };
                    pReport.CreateDocument();
                    ReportHelper.SetReportData(vDok, pReport);

                    string vPath = Extensions.GetWorkPath(vDok.Name.MakePathName() + ".pdf");

                    ZugferdHelperV232.WriteZugferdPdf(vDok, vPath, pReport);

                    vMessage.Files.Add(vPath);

                    var vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung1;
                    switch (vDok.DokumentTyp)
                    {
                        case DokumentTyp.Rechnung2:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung2;
                            break;
                        case DokumentTyp.Rechnung3:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung3;
                            break;
                        case DokumentTyp.Rechnung4:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung4;
                            break;
                        case DokumentTyp.Rechnung5:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung5;
                            break;
                        case DokumentTyp.Rechnung6:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung6;
                            break;
                        case DokumentTyp.Rechnung7:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung7;
                            break;
                        case DokumentTyp.Rechnung8:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung8;
                            break;
                        case DokumentTyp.Rechnung9:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung9;
                            break;
                        case DokumentTyp.Rechnung10:
                            vEmailSetting = AppDataSettings.UserSettings.EmailSettingsRechnung10;
                            break;
                    }
                    
                    AddXmlAttachments(vDok, vMessage,vEmailSetting);

                    // Anhänge muss BEVOR die weiteren Leistungen (Mahnungen usw.) ausgeführt werden 
                    List<DAL.Anhang> vAttchmnts = vDok.AnhaengeBinded;
                    if (vAttchmnts.Any())
                    {
                        IOrderedEnumerable<DAL.Anhang> vAnhaenge =
                            from Anhang in vAttchmnts
                            where Anhang.AttachToEmail == true
                            orderby Anhang.Name select Anhang;
                        foreach (var vAnhang in vAnhaenge)
                        {                        
                            // Attachment (online) speichern
                            if (string.IsNullOrWhiteSpace(vAnhang.Name)) continue;

                            // Unlike the combined mail, attachments here are always stored in the
                            // attachments folder, whatever the list type.
                            var vFile = Extensions.GetAttachmentsPath(vAnhang.Name); 
                            
                            AttachmentControl.TryDownloadAttachmentFromDb(vAnhang, vFile);
                            // wenn ok, dann aus downloadeten Attachment, wenn nicht vorhanden, dann aus normalen pfad
                            string vFile2 = File.Exists(vFile) ? vFile : vAnhang.Name;
                            vMessage.Files.Add(vFile2); 
                        }
                    }

                    // NUR eine Rechnungsnummer bei Brief/Mail nur eine RG-Nummer,
                    vMessage.Subject = vDok?.Betreff?.Replace(Environment.NewLine, " ");

                    // Emails in Liste aufnehmen
                    // und am Ende ins Mail übernehmen
                    var vKunde = AppDataSettings.AppData.KundeList.GetById(vDok?.KundeID);

                    if (vKunde != null && !vEmails.Contains(vKunde.Email) && !string.IsNullOrWhiteSpace(vKunde.Email))
                    {
                        vEmails.Add(vKunde.Email);
                    }

                    if (vKunde != null && !vEmails.Contains(vKunde.Email2) && !string.IsNullOrWhiteSpace(vKunde.Email2))
                    {
                        vEmails.Add(vKunde.Email2);
                    }

                    // Recipients are added right away, because this message is complete after this
                    // pass of the loop.
                    vEmails.ForEach(pEmail => vMessage.Recipients.Add(pEmail));

                    // Generiere persönliche Anrede
                    if (AppDataSettings.AppSettings.MailPersoenlicheAnrede)
                    {
                        vMessage.Body = vReport.Kunde.PersönlicheAnrede + "\n\n";
                    }

                    if (pMailRoutedEventArgs != null)
                    {
                        string vText = pMailRoutedEventArgs.Text;
                        vText = await PerformMahnungen(vText, vDok, vMessage);
                        vText = Helpers.ReplaceText(vText, vReport, vReport.Dokument, vReport.Kunde);
                        vMessage.Body += vText;
                    }
                    await DAL.DokumentDal.WriteHistorieAsync(vDok, "Email");

                    // The same terms-file rule as in the combined mail applies, but the file is
                    // added to every message.
                    if (pMailRoutedEventArgs != null)
                    {
                        if (File.Exists(AppDataSettings.AppSettings.AgbPath) &&
                            pMailRoutedEventArgs.Name.ToLower().EndsWith("agb"))
                        {
                            vMessage.Files.Add(AppDataSettings.AppSettings.AgbPath);
                        }
                    }

                    // The next document is prepared only after this ShowDialog call returns.
                    vMessage.ShowDialog();
                }

                // One rebind after all messages, reselecting the row that was current at the
                // start.
                await DataBindAsync(true,vLastDokId);
            }

            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Adds an e-invoice XML to the message depending on the setting string, named like the PDF
        /// but ending in .xml. "X-Rechnung" writes XML through ZugferdHelperV232. All three
        /// ebInterface values write through the V6_1 helper. Any other value, including null, adds
        /// nothing.
        /// </summary>
        internal static void AddXmlAttachments(DAL.Dokument vDok, MapiMailMessage vMessage, string pEmailSettingsRechnung1)
        {
            switch (pEmailSettingsRechnung1)
            {
                default:
                    break;
                
                case "X-Rechnung":
                    // ZugferdXML
                    string vPathXRechnung = Extensions.GetWorkPath(vDok.Name.MakePathName() + ".xml");
                    ZugferdHelperV232.WriteZugferdXml(vDok, vPathXRechnung);
                    vMessage.Files.Add(vPathXRechnung);
                    break;
                
                case "ebInterface 5.0":
                case "ebInterface 6.0":
                case "ebInterface 6.1":
                    // EbInterface XML
                    string vPathERechnung = Extensions.GetWorkPath(vDok.Name.MakePathName() + ".xml");
                    ElRechnung.V6_1.EbInterfaceV61Helper.WriteEbInterface(vDok, vPathERechnung);
                    vMessage.Files.Add(vPathERechnung);
                    break;
            }
        }
        
        /// <summary>
        /// For documents with Typ 8, 9 or 10, which the code treats as reminders, attaches a PDF of
        /// every referenced document and fills placeholders in the text from each of them. The text
        /// is returned, unchanged for all other types.
        /// </summary>
        private async Task<string> PerformMahnungen(string pText, DAL.Dokument pItem, MapiMailMessage pMessage)
        {
            if (pItem.Typ == (int)DokumentTyp.Zahlungserinnerung || pItem.Typ == (int)DokumentTyp.ErsteMahnung || pItem.Typ == (int)DokumentTyp.LetzteMahnung)
            {
                // Mahnung
                // wenn Mahnung, dann die ursprüngliche Rechnung/AB anhängen!
                // Rechnung and dAB aus der Liste der Dokumente holen)
                // The reference is the comma-separated list of names written by the reminder run
                // (e.g. ); only whole names match, so R-1 does not also pick R-10.
                IEnumerable<DAL.Dokument> vDoks = from DAL.Dokument vElement in AppDataSettings.AppData.DokumentList
                            where !string.IsNullOrWhiteSpace(vElement.Name) && pItem.Referenz.Split(',').Any(pX => pX.Trim() == vElement.Name)
                                  && vElement.Status != (int)DokumentStatus.Deleted
                            select vElement;

                foreach (var vReferenz in vDoks)
                {
                    if (vReferenz != null)
                    {
                        vReferenz.Calc();
                        // Each reference gets the report layout of its own type, not that of the
                        // reminder.
                        DevExpress.XtraReports.UI.XtraReport vReferenzReport = ReportHelper.ReadReport((DokumentTyp)vReferenz.Typ.Value,true);

                        var vRD = vReferenz.GenerateReportDokument(true,true);

                        // RE:BetreffText -> in Begleittext einfügen und in Anführungszeichen einschließen, "@[Rg-Datum]"
                        if (pText != null) pText = Helpers.ReplaceText(pText, vReferenz,vRD.Dokument,vRD.Kunde);

                        vReferenzReport.DataSource = new ReportDokumentDataSource  { vRD };
                        ReportHelper.SetReportData(vReferenz, vReferenzReport);

                        string vPath = Extensions.GetWorkPath(vReferenz.Name.MakePathName() + ".pdf");
                        // The PDF is exported first and then written again to the same path by
                        // WriteZugferdPdf, and a "PDF" history entry is recorded for the
                        // reference.
                        vReferenzReport.ExportToPdf(vPath);
                        ZugferdHelperV232.WriteZugferdPdf(vReferenz, vPath, vReferenzReport);
                        await DAL.DokumentDal.WriteHistorieAsync(vReferenz, "PDF");

                        pMessage.Files.Add(vPath);
                    }
                }
            }

            return pText;
        }

        // Reports drucken
        private async void MiDruckenClick(object pSender, RoutedEventArgs pE)
        {
            // Prints every selected document with the report layout of the list's current type.
            // Only the first goes through the print dialog. Errors are only logged, with no
            // message box.
            try
            {
                DAL.Dokument[] vSelectedItems = GetSelectedItems().ToArray();
                if (vSelectedItems.Length == 0) return;

                // Nothing is printed when no row is current, even if rows are selected, because
                // its ID is needed for the rebind.
                DAL.Dokument vItem = GetCurrentItem();
                if (vItem == null) return;

                int vLastDokId = vItem.ID;

                ShowLoadingPanel();

                // The layout is read once and refilled for each document.
                DevExpress.XtraReports.UI.XtraReport  vReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                for (int vIi = 0; vIi < vSelectedItems.Length; vIi++)
                {
                    DAL.Dokument vDokument = vSelectedItems[vIi];

                    if (vDokument != null)
                    {
                        vDokument.Calc();
                        vReport.DataSource = new ReportDokumentDataSource
                        {
                            vDokument.GenerateReportDokument(true,true)
                        };
                    }

                    // CreateDocument rebuilds the pages for the data source that was just set.
                    vReport.CreateDocument();
                    ReportHelper.SetReportData(vDokument, vReport);

                    // The print history entry is written before the document is sent to print.
                    await DAL.DokumentDal.WriteHistorieAsync(vDokument, Constants.Druck);
                    // The first document opens PrintDialog with StartPrint1 hooked to StartPrint.
                    // Every further one is sent with Print() and StartPrintRest instead.
                    if (vIi == 0)
                    {
                        var vTool = new DevExpress.XtraReports.UI.ReportPrintTool(vReport);
                        vTool.PrintingSystem.StartPrint += StartPrint1;
                        vTool.PrintDialog();
                    }
                    else
                    {
                        var vTool = new DevExpress.XtraReports.UI.ReportPrintTool(vReport);
                        vTool.PrintingSystem.StartPrint += StartPrintRest;
                        vTool.Print();
                    }
                }

                await DataBindAsync(false, vLastDokId);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        // Reports als Pdf exportieren
        private async void MiExportPdfClick(object pSender, RoutedEventArgs pE)
        {
            // Exports the selected documents as ZUGFeRD PDFs: to a file chosen by the user for one
            // document, or into a chosen folder for several. It then opens the file or the folder.
            try
            {
                List<DAL.Dokument> vDokuments = GetSelectedItems();
                if (vDokuments == null || vDokuments.Count <= 0) return;

                int? vLastDokId = GetCurrentItem()?.ID;

                string vPath;

                // For one document, the save dialog is prefilled with its name plus ".pdf", and
                // vPath becomes the folder of the chosen file.
                if (vDokuments.Count == 1)
                {
                    DevExpress.XtraReports.UI.XtraReport vNameReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                    string vReportName = vDokuments[0].Name;
                    ReportHelper.SetReportName(vNameReport, vReportName);
                    _saveFileDialog.FileName = vReportName.MakePathName() + ".pdf";

                    if (_saveFileDialog.ShowDialog() != DialogResult.OK) return;

                    vPath = Path.GetDirectoryName(_saveFileDialog.FileName);
                }
                else
                {
                    var vFolderBrowserDialog = new FolderBrowserDialog
                    {
                        Description = AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder
                    };

                    if (vFolderBrowserDialog.ShowDialog() != DialogResult.OK) return;

                    // With several documents, the chosen folder is opened in Explorer once the
                    // files are written.
                    vPath = vFolderBrowserDialog.SelectedPath;
                }

                ShowLoadingPanel();

                DevExpress.XtraReports.UI.XtraReport  vReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                foreach (DAL.Dokument vDoc in vDokuments)
                {
                    // The document is fetched again by ID from DokumentList, and Calc,
                    // CalcUStItemList and CalcZahlungen run on that instance. SetReportData and
                    // the PDF writer get vDoc from the selection.
                    DAL.Dokument vItem = AppDataSettings.AppData.DokumentList.GetById(vDoc.ID);

                    if (vItem != null)
                    {
                        vItem.Calc();
                        vItem.CalcUStItemList();
                        vItem.CalcZahlungen();

                        vReport.DataSource = new ReportDokumentDataSource
                        {
                            vItem.GenerateReportDokument(true,true)
                        };
                    }

                    vReport.CreateDocument();
                    ReportHelper.SetReportData(vDoc, vReport);

                    if (vPath != null)
                    {
                        // One document goes to the exact file chosen in the dialog. Several go to
                        // the folder as MakePathName of the name plus ".pdf" each.
                        string vPdfFile = vDokuments.Count == 1
                            ? _saveFileDialog.FileName
                            : Path.Combine(vPath, vDoc.Name.MakePathName() + ".pdf");

                        ZugferdHelperV232.WriteZugferdPdf(vDoc, vPdfFile, vReport);
                        await DAL.DokumentDal.WriteHistorieAsync(vDoc, "PDF");
                    }
                }

                // The list is rebound before the result is opened.
                await DataBindAsync(false, vLastDokId);

                // Ansicht öffnen
                try
                {
                    // Opens the single PDF with its associated program, or the folder for several.
                    // A failure here is logged without ending the export.
                    if (vDokuments.Count == 1)
                        Process.Start(_saveFileDialog.FileName);
                    else if (vPath != null)
                        Process.Start(vPath);
                }
                catch (Exception vEx)
                {
                    Common.HandleException(vEx);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #region ZUGFeRD 1

        /// <summary>
        /// Writes ZUGFeRD 1 files with ZugferdHelperV1. With more than one selection, each document
        /// goes as a PDF into a chosen folder. Otherwise the current row is saved to a chosen file.
        /// </summary>
        private void MiZugferd1Click(object sender, ItemClickEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XtraReport  vReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                List<DAL.Dokument> vItems = GetSelectedItems();
                if (vItems.Count > 1)
                {
                    if (_zugferdFolderBrowserDialog.ShowDialog() != DialogResult.OK) return;

                    // The wait cursor is set only after the dialog is confirmed, and SetMouseNull
                    // in finally resets it.
                    Mouse.OverrideCursor = Cursors.Wait;

                    string vPath = _zugferdFolderBrowserDialog.SelectedPath;

                    foreach (DAL.Dokument vItem in vItems)
                    {
                        SetReportDataSource(vItem, vReport);

                        string vPdfFile = vItem.Name.MakePathName() + ".pdf";
                        string vFullName = Path.Combine(vPath, vPdfFile);

                        ZugferdHelperV1.WriteZugferdPdf(vItem, vFullName, vReport);
                    }
                }
                else
                {
                    DAL.Dokument vItem = GetCurrentItem();
                    if (vItem == null) return;

                    // The file name is prefilled without an extension, and the extension the user
                    // ends up with decides the format.
                    _zugferdFileDialog.FileName = vItem.Name.MakePathName();
                    if (_zugferdFileDialog.ShowDialog() != DialogResult.OK) return;

                    Mouse.OverrideCursor = Cursors.Wait;

                    SetReportDataSource(vItem, vReport);

                    string vPathName = _zugferdFileDialog.FileName;

                    // A name ending in ".xml", in any case, gets only the XML. Any other name gets
                    // a PDF built from the report.
                    if (vPathName.ToLower().EndsWith(".xml"))
                    {
                        ZugferdHelperV1.WriteZugferdXml(vItem, vPathName);
                    }
                    else
                    {
                        ZugferdHelperV1.WriteZugferdPdf(vItem, vPathName, vReport);
                    }}
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Refills the shared report for one document. The list instance found by ID is
        /// recalculated and becomes the data source. CreateDocument and SetReportData always run,
        /// even when the lookup finds nothing.
        /// </summary>
        private static void SetReportDataSource(DAL.Dokument vItem, DevExpress.XtraReports.UI.XtraReport  vReport)
        {
            DAL.Dokument vDokument = AppDataSettings.AppData.DokumentList.GetById(vItem.ID);

            if (vDokument != null)
            {
                vDokument.Calc();
                vReport.DataSource = new ReportDokumentDataSource 
                {
                    vDokument.GenerateReportDokument(true, true)
                };
            }

            vReport.CreateDocument();
            ReportHelper.SetReportData(vItem, vReport);
        }

        #endregion ZUGFeRD 1

        #region ebInterface

        // ReSharper disable once InconsistentNaming
        private void MiEbInterfaceV61Click(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Passes the V6_1 writer and the label "6.1", which only ends up in the save
                // dialog's filter.
                MakeEbInterface(ElRechnung.V6_1.EbInterfaceV61Helper.WriteEbInterface, "6.1");
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                // Clears the wait cursor that MakeEbInterface may have set, on success or failure.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes ebInterface XML through the given writer. Several selected documents go into a
        /// chosen folder, each named MakePathName of its name plus ".xml". Otherwise the current
        /// row is written to a file chosen in a dialog.
        /// </summary>
        private void MakeEbInterface(Action<DAL.Dokument, string> pAction, string pVersion)
        {
            List<DAL.Dokument> vItems = GetSelectedItems();
            if (vItems.Count > 1)
            {
                if (_EbInterfaceFolderBrowserDialog.ShowDialog() != DialogResult.OK) return;

                Mouse.OverrideCursor = Cursors.Wait;

                foreach (DAL.Dokument vItem in vItems)
                {
                    // The path is joined with a backslash rather than Path.Combine.
                    string vFileName = _EbInterfaceFolderBrowserDialog.SelectedPath + "\\" + vItem.Name.MakePathName() + ".xml";

                    pAction.Invoke(vItem, vFileName);
                }
            }
            else
            {
                DAL.Dokument vItem = GetCurrentItem();
                if (vItem == null) return;

                // For "6.1" the filter becomes "ebInterface 6.1 (XML)|*.xml|*.*|*.*": one entry
                // for XML files and one for all files.
                _ebInterfaceFileDialog.Filter = "ebInterface " + pVersion + " (XML)|*.xml|*.*|*.*";
                _ebInterfaceFileDialog.FileName = vItem.Name.MakePathName() + ".xml";

                if (_ebInterfaceFileDialog.ShowDialog() != DialogResult.OK) return;

                Mouse.OverrideCursor = Cursors.Wait;

                // The writer gets the full name chosen in the dialog, whatever extension it has.
                pAction.Invoke(vItem, _ebInterfaceFileDialog.FileName);
            }
        }

        #endregion ebInterface
    }
}
