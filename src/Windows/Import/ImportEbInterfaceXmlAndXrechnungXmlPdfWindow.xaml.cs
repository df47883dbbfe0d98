/*
 * Imports a list of invoice files as bookings. On load, each file is classified by its extension
 * and content into one ImportViewItem, which the grid shows. The import button then starts a
 * BackgroundWorker that books every item against the accounts chosen in the combo boxes. Items
 * carrying ebInterface XML are handed whole to EbInterfaceV61Helper, all others become one Buchung
 * per VAT line, and in both cases the source file is copied into the receipts folder. The worker
 * reports each step through ReportProgress, whose handler runs on the UI thread and updates the
 * progress bar and the timestamped log; the import button doubles as a cancel button while the
 * worker runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.ElRechnung.V6_1;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Windows.Localization;
using SelteFen.Zugferd;

namespace SelteFen.Windows.Import
{
    public partial class ImportEbInterfaceXmlAndXrechnungXmlPdfWindow
    {
        /// <summary>
        /// Files handed in by the caller; read on load to build the items and again in WorkerDoWork
        /// only for its Count, which equals the item count after a complete load because every file
        /// adds exactly one item.
        /// </summary>
        private readonly List<String> _filenameList;
        /// <summary>
        /// One entry per loaded file, bound to the grid and walked in order by the worker on its
        /// own thread; it is filled once, in the Loaded handler.
        /// </summary>
        private readonly List<ImportViewItem> _importViewItemList = new List<ImportViewItem>();

        /// <summary>
        /// Cancellation is cooperative: CancelAsync only sets CancellationPending, which
        /// WorkerDoWork checks before each item.
        /// </summary>
        private readonly BackgroundWorker _worker = new BackgroundWorker
            { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

        /// <summary>
        /// The worker events are subscribed here, once, so each handler fires only once per run
        /// even when the import is started again in the same window.
        /// </summary>
        public ImportEbInterfaceXmlAndXrechnungXmlPdfWindow(List<String> pFilenameList)
        {
            InitializeComponent();
            _filenameList = pFilenameList;

            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.ProgressChanged += WorkerProgressChanged;
        }

        private void WindowLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The expense row pairs expense accounts with payment accounts; the income row
                // below pairs other-income accounts with the same payment list.
                cbKonto.ItemsSource = AppSettings.KontenplanAusgabenList;
                cbKategorie.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                cbKontoErl.ItemsSource = AppSettings.KontenplanSonstigeErtragskontoList;
                cbKategorieErl.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                foreach (var filename in _filenameList)
                {
                    ImportViewItem item;
                    // The extension check ignores case, so .PDF and .Xml take the same paths;
                    // every branch assigns item, so each file yields exactly one entry.
                    if (filename.ToLower().EndsWith(".pdf"))
                    {
                        // A PDF without a readable embedded invoice returns null and falls back to
                        // a placeholder entry.
                        var zugferd = ZugferdCommonBLL.ReadZugferdFromPdf(filename, out var _);
                        if (zugferd != null)
                        {
                            item = ImportFromZugferd(zugferd, filename);
                        }
                        else
                        {
                            item = ImportUnknownDocument(filename);
                        }
                    }
                    else if (filename.ToLower().EndsWith(".xml"))
                    {
                        // The whole file is read as text and matched by substring; the ebInterface
                        // namespace is checked first, so a file containing both markers is treated
                        // as ebInterface.
                        var doc = File.ReadAllText(filename);
                        if (doc.Contains("www.ebinterface.at"))
                        {
                            item = GetFromEbInterfaceXml(filename, doc);
                        }
                        else if (doc.Contains("CrossIndustryInvoice"))
                        {
                            // Content matching CrossIndustryInvoice is parsed again from the file
                            // path, not from the text already read into doc.
                            var zugferd = ZugferdCommonBLL.ReadZugferdFromXml(filename, false);
                            if (zugferd != null)
                            {
                                item = ImportFromZugferd(zugferd, filename);
                            }
                            else
                            {
                                item = ImportUnknownDocument(filename);
                            }
                        }
                        else
                        {
                            item = ImportUnknownDocument(filename);
                        }
                    }
                    else
                    {
                        item = ImportUnknownDocument(filename);
                    }

                    _importViewItemList.Add(item);
                }

                // Bound only after the loop, so an exception on any file skips the remaining files
                // and leaves the grid unbound.
                mainDataGrid.ItemsSource = _importViewItemList;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                // Clears any cursor override, whether loading succeeded or not.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the parsed invoice totals and its per-rate VAT lines; WritePlain later books one
        /// Buchung per entry of UStItemList.
        /// </summary>
        private static ImportViewItem ImportFromZugferd(Dokument vZugferd, String vFilename)
        {
            return new ImportViewItem
            {
                Betrag = vZugferd.Betrag,
                Datum = vZugferd.Datum,
                Name = vZugferd.Name,
                Betreff = vZugferd.Betreff,
                Ust = vZugferd.GesamtUst,
                UStItemList = vZugferd.UStItemList,
                Datei = Path.GetFileName(vFilename),
                Pfad = vFilename
            };
        }

        /// <summary>
        /// Placeholder for files that could not be parsed: the file name serves as the voucher name
        /// and the full path as the subject, dated today. It carries a single zero-amount VAT line
        /// at the default rate (0 when none is configured), so booking it still creates exactly one
        /// Buchung.
        /// </summary>
        private static ImportViewItem ImportUnknownDocument(String vFilename)
        {
            return new ImportViewItem
            {
                Pfad = vFilename,
                Name = Path.GetFileName(vFilename),
                Datum = DateTime.Now.Date,
                Betreff = vFilename,
                Datei = Path.GetFileName(vFilename),
                UStItemList = new List<UStItem>
                {
                    new UStItem
                    {
                        Netto = 0,
                        Betrag = 0,
                        Prozent = AppSettings.StandardUst ?? 0
                    }
                }
            };
        }

        /// <summary>
        /// Fallback for an ebInterface file that failed to parse; unlike ImportUnknownDocument it
        /// keeps the current time in Datum and sets no UStItemList, and with Xml null it is routed
        /// to WritePlain.
        /// </summary>
        private static ImportViewItem GetFromEmpty(String pFilename)
        {
            var item = new ImportViewItem
            {
                Pfad = pFilename,
                Datei = Path.GetFileName(pFilename),
                Name = Path.GetFileName(pFilename),
                Datum = DateTime.Now,
                Betreff = pFilename,
                Betrag = null,
                Xml = null
            };

            return item;
        }

        /// <summary>
        /// Keeping the raw XML in Xml is what later sends this item to WriteXml instead of
        /// WritePlain; when the biller or its address is missing, the subject ends in the title
        /// followed by a dangling " - ".
        /// </summary>
        private static ImportViewItem GetFromEbInterfaceXml(String pFilename, String pXml)
        {
            var xvgInvoiceType = EbInterfaceV61Helper.MakeEbInterface_Invoice(pXml);
            if (xvgInvoiceType != null)
            {
                var item = new ImportViewItem
                {
                    Pfad = pFilename,
                    Datei = Path.GetFileName(pFilename),
                    Name = xvgInvoiceType.InvoiceNumber,
                    Datum = xvgInvoiceType.InvoiceDate,
                    Betreff = xvgInvoiceType.DocumentTitle + " - " + xvgInvoiceType.Biller?.Address?.Name,
                    Betrag = xvgInvoiceType.TotalGrossAmount,
                    Xml = pXml
                };
                return item;
            }

            return GetFromEmpty(pFilename);
        }

        /// <summary>
        /// Appends one line stamped with the current date and time in the general format, then
        /// scrolls to it; it touches controls, so callers must be on the UI thread, as the progress
        /// and completion handlers are.
        /// </summary>
        private void WriteOutputText(String pUserState)
        {
            tbOutputText.Text = $"{tbOutputText.Text}{DateTime.Now:G}: {pUserState}{Environment.NewLine}";
            tbOutputText.ScrollToEnd();
        }

        /// <summary>
        /// Runs on a pool thread and books the items in list order, reporting every step through
        /// ReportProgress.
        /// </summary>
        private void WorkerDoWork(object pSender, DoWorkEventArgs pE)
        {
            int count = _filenameList.Count;
            var i = 1;
            // The argument comes from RunWorkerAsync in BtnImportClick; without it the method
            // returns before booking or reporting anything.
            var vParameter = pE.Argument as WorkerParameter;

            if (vParameter == null)
            {
                return;
            }

            _worker.ReportProgress(1,
                ImportEbInterfacWindowRes.ImportGestartet);

            foreach (var viewItem in _importViewItemList)
            {
                // Checked once per item, so a cancel requested mid-item takes effect only after
                // that item has been fully booked and copied.
                if (_worker.CancellationPending)
                {
                    pE.Cancel = true;
                    return;
                }

                try
                {
                    // Non-empty Xml marks a parsed ebInterface item; everything else, including
                    // ZUGFeRD and unknown files, is booked line by line.
                    if (!String.IsNullOrWhiteSpace(viewItem.Xml))
                    {
                        WriteXml(vParameter, viewItem);
                    }
                    else
                    {
                        WritePlain(vParameter, viewItem);
                    }

                    string text = string.Format(ImportEbInterfacWindowRes.WurdeVerbucht, viewItem.Name);
                    // The percentage is the Helpers.Divide ratio of finished items to file count,
                    // times 100 and truncated to int, with a null ratio giving 0; if the ratio is
                    // i / count, the second of four items reports 50.
                    _worker.ReportProgress(
                        (int) (Helpers.Divide(i, count).GetValueOrDefault() * 100),
                        text);

                    i++;
                }
                catch (Exception e)
                {
                    // A failure stops the whole run: items booked before it stay booked, the
                    // failing item may be partly booked, and setting Cancel makes the completion
                    // handler report an abort.
                    string vText = string.Format(ImportEbInterfacWindowRes.SchwerwiegenderFehlerBei0N1.ToStringWithNewLine(),
                        viewItem.Name, e.Message);
                    _worker.ReportProgress(
                        (int) (Helpers.Divide(i, count).GetValueOrDefault() * 100),
                        vText);
                    Common.ShowExceptionMessageBox(e);
                    pE.Cancel = true;
                    _worker.ReportProgress(100, ImportEbInterfacWindowRes.ImportWegenSchwerwiegendem);
                    return;
                }
            }

            _worker.ReportProgress(100, ImportEbInterfacWindowRes.EinbringungBeendet);
        }

        /// <summary>
        /// Books one Buchung per VAT line, each sharing the item's date, voucher name and cleaned
        /// subject; when UStItemList is null, nothing is booked or copied.
        /// </summary>
        private void WritePlain(WorkerParameter pParameter, ImportViewItem pItem)
        {
            if (pItem.UStItemList != null)
            {
                foreach (var ustItem in pItem.UStItemList)
                {
                    var buchung = new Buchung
                    {
                        Netto = ustItem.Netto,
                        Ust = ustItem.Prozent,
                        UstBetrag = ustItem.Betrag,
                        Datum = pItem.Datum,
                        BelegDatum = pItem.Datum,
                        Beleg = pItem.Name,
                        BelegDateiname = Path.GetFileName(pItem.Pfad),
                        Text = pItem.Betreff?.CleanUp()
                    };
                    // The roles swap for income: the payment account from Kategorie goes to Konto
                    // and the income account to GKonto, while expenses put the expense account in
                    // Konto and the payment account in GKonto; WriteXml passes the accounts in the
                    // same crossed order.
                    if (pParameter.IstEinnahme)
                    {
                        buchung.Konto = pParameter.Kategorie;
                        buchung.GKonto = pParameter.Konto;
                        buchung.Typ = (int) BuchungTyp.SonstigeEinnahme;
                    }
                    else
                    {
                        buchung.Konto = pParameter.Konto;
                        buchung.GKonto = pParameter.Kategorie;
                        buchung.Typ = (int) BuchungTyp.AusgabeNeu;
                    }

                    // The copy runs once per VAT line, and overwrite set to true lets the repeats
                    // replace an existing receipt of the same name instead of throwing.
                    if (!String.IsNullOrWhiteSpace(pItem.Pfad))
                    {
                        var target = Extensions.GetBelegePath("") + Path.GetFileName(pItem.Pfad);
                        File.Copy(pItem.Pfad, target, true);
                        buchung.BelegDateiname = Path.GetFileName(pItem.Pfad);
                    }

                    BuchungDal.Create(buchung);
                }
            }
        }

        /// <summary>
        /// Leaves building and saving the bookings from the ebInterface XML to
        /// EbInterfaceV61Helper, choosing only the account order and booking type, then copies the
        /// receipt under its file name.
        /// </summary>
        private static void WriteXml(WorkerParameter pParameter, ImportViewItem pItem)
        {
            if (pParameter.IstEinnahme)
            {
                EbInterfaceV61Helper.GenerateAndWriteAusgaben(pItem.Xml, pParameter.Kategorie, pParameter.Konto,
                    BuchungTyp.SonstigeEinnahme, pItem.Pfad);
            }
            else
            {
                EbInterfaceV61Helper.GenerateAndWriteAusgaben(pItem.Xml, pParameter.Konto, pParameter.Kategorie,
                    BuchungTyp.AusgabeNeu, pItem.Pfad);
            }

            if (!String.IsNullOrWhiteSpace(pItem.Pfad))
            {
                var target = Extensions.GetBelegePath("") + Path.GetFileName(pItem.Datei);
                File.Copy(pItem.Pfad, target, true);
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it may update the controls; the same message goes to both the
        /// status line and the log.
        /// </summary>
        private void WorkerProgressChanged(object pSender, ProgressChangedEventArgs pE)
        {
            tbProgressInfo.Text = pE.UserState + " " + pE.ProgressPercentage.ToNullString("n2") + " %";
            pBDownloadStatus.Value = pE.ProgressPercentage;
            WriteOutputText(pE.UserState.ToNullString());
        }

        /// <summary>
        /// Restores the idle state after any ending; Cancelled is true both for a user cancel and
        /// for the abort after an error in WorkerDoWork.
        /// </summary>
        private void WorkerRunWorkerCompleted(object pSender, RunWorkerCompletedEventArgs pE)
        {
            try
            {
                pBDownloadStatus.Value = 100;
                btnExit.IsEnabled = true;
                tbImportBtn.Text = ImportEbInterfacWindowRes.ImportStarten;

                if (!pE.Cancelled)
                {
                    WriteOutputText(ImportEbInterfacWindowRes.ImportErfolgreichBeendet);
                    tbProgressInfo.Text = ImportEbInterfacWindowRes.ImportErfolgreich;
                }
                else
                {
                    tbProgressInfo.Text = ImportEbInterfacWindowRes.ImportAbgebrochen;
                    WriteOutputText(ImportEbInterfacWindowRes.ImportAbgebrochen);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Refuses to close while the worker runs, so the window stays open until the run has
        /// ended.
        /// </summary>
        private void Window_Closing(object pSender, CancelEventArgs pE)
        {
            try
            {
                if (_worker.IsBusy)
                {
                    pE.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Saves the settings and refreshes the cached settings before closing; if the worker is
        /// still running, CancelAsync only requests a stop, so Window_Closing refuses this Close
        /// until the current run ends.
        /// </summary>
        private async void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppSettings.Save();
                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);
                if (_worker.IsBusy)
                {
                    _worker.CancelAsync();
                }

                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens a fixed web page with the system's default handler; failures are logged without a
        /// message box.
        /// </summary>
        private void Hyperlink_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                System.Diagnostics.Process.Start("https://cyrivel.example/elektronische-rechnung/erb-bund");
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// The button toggles between two actions. When idle, it clears the log, locks the exit
        /// button and starts the worker with the accounts of the selected row; when busy, it
        /// requests cancellation, and RunWorkerCompleted restores the label and the exit button.
        /// </summary>
        private void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (!_worker.IsBusy)
                {
                    tbOutputText.Text = string.Empty;
                    btnExit.IsEnabled = false;
                    if (rbEinnahme.IsChecked.GetValueOrDefault(false))
                    {
                        // Income takes its accounts from the income row: Konto is the other-income
                        // account and Kategorie the payment account.
                        _worker.RunWorkerAsync(new WorkerParameter
                        {
                            FilenameList = _importViewItemList,
                            Konto = cbKontoErl.Text,
                            Kategorie = cbKategorieErl.Text,
                            IstEinnahme = rbEinnahme.IsChecked.GetValueOrDefault(false)
                        });
                    }
                    else
                    {
                        // For expenses, Konto comes from the combo's DisplayText, whereas the
                        // income branch reads Text.
                        _worker.RunWorkerAsync(new WorkerParameter
                        {
                            FilenameList = _importViewItemList,
                            Konto = cbKonto.DisplayText,
                            Kategorie = cbKategorie.Text,
                            IstEinnahme = rbEinnahme.IsChecked.GetValueOrDefault(false)
                        });
                    }

                    tbImportBtn.Text = ImportEbInterfacWindowRes.ImportAbbrechen;
                }
                else
                {
                    var text = ImportEbInterfacWindowRes.ImportWirdAbgrochen;
                    WriteOutputText(text);
                    tbImportBtn.Text = text;
                    _worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                // Re-enabled here because a start that throws never reaches RunWorkerCompleted.
                btnExit.IsEnabled = true;
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
    }
}
