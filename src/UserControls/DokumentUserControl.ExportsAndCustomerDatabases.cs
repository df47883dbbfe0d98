/*
 * Handles the document list's menu and button actions: starting a drag of a list item, exporting
 * selected invoices as an accounting CSV, writing XRechnung/ZUGFeRD XML, and building a
 * parcel-shipping CSV from an embedded template. It also imports ZUGFeRD XML or PDF files into new
 * documents, deletes and copies documents, and creates and exports per-customer SQL Server
 * databases and credentials. Most handlers share one pattern: read the selection through
 * GetSelectedItems or GetCurrentItem, show a file dialog, set the wait cursor, do the work, and in
 * catch log the exception and show it through Common. The wait cursor is either restored to the
 * value saved on entry or cleared through SetMouseNull, and the loading panel is hidden in
 * finally. The database part keeps the text boxes in step with the selected document's
 * UserPassData, so TbDbName being filled is what marks a customer as already having a database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking.Base;
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using SelteFen.Zugferd;
using SelteFen.Zugferd.Zugferd232;
using GemBox.Spreadsheet;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using DragDropEffects = System.Windows.DragDropEffects;
using MessageBox = SelteFen.Windows.MessageBox;
using LocalizedSettings = SelteFen.AppDataSettings.Localization.AppSettings;


namespace SelteFen.UserControls {

    public partial class DokumentUserControl
    {
        /// <summary>
        /// Starts a drag-and-drop of the list item under the mouse once the left button is held and
        /// the pointer has moved far enough from _dragStartPoint.
        /// </summary>
        private void ListBox_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Passing null gives the position relative to the root element, so it can be compared
            // with _dragStartPoint.
            var currentPoint = e.GetPosition(null);
            var diff = _dragStartPoint - currentPoint;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Either axis passing the system drag threshold is enough, so small jitters during
                // a click do not start a drag.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // OriginalSource is usually an inner element of the item template, so the
                    // visual tree is walked up to the enclosing ListBoxItem; a press outside any
                    // item yields null and nothing is dragged.
                    ListBoxItem li = FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
                    if (li != null)
                    {
                        // The dragged data is the item's bound object, not the visual container,
                        // so drop targets receive the document itself.
                        DragDrop.DoDragDrop(li, li.DataContext, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T, or null
        /// after reaching the root. The search starts at the parent, so the child itself is never
        /// returned even if it is a T.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;

            T parentT = parent as T;
            if (parentT != null)
                return parentT;

            return FindVisualParent<T>(parent);
        }

        #region Export

        /// <summary>
        /// MIExportARClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiExportArClick(object sender, ItemClickEventArgs e)
        {
            // The previous override cursor is kept so the finally block can restore it however the
            // method exits.
            Cursor vMouseCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                List<DAL.Dokument> vItems = GetSelectedItems(false);
                // Returning here still runs the finally block, so the cursor is restored when
                // nothing is selected.
                if (vItems == null || vItems.Count == 0) return;

                SaveFileDialog vSfd = new SaveFileDialog
                {
                    Title = LocalizedSettings.PleaseSelectAName,
                    Filter = @"*.csv|*.csv|*.*|*.*",
                    FileName = Helpers.GetFileNameDate("Export-AR"),
                };

                // vText is only set after a successful write, so cancelling the dialog ends
                // without a question.
                string vText = null;
                if (vSfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ExportArCsvFile(vSfd.FileName, vItems);
                    vText = LocalizedSettings.ExportSuccessful + ": " + vSfd.FileName + " " + Environment.NewLine + Environment.NewLine + LocalizedSettings.DoYouWantToOpen;
                }

                if (!string.IsNullOrEmpty(vText) && MessageBox.ShowQuestion(vText) == MessageBoxResult.Yes)
                {
                    // Opens the saved file with whatever program Windows associates with .csv.
                    Process.Start(vSfd.FileName);
                }
            }
            catch (Exception ex)
            {
                // Every handler here logs the exception first and then shows it to the user, so
                // failures are never swallowed silently.
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = vMouseCursor;
            }
        }

        /// <summary>
        /// Writes one CSV line per invoice position, not per invoice, so document-level values such
        /// as date, number, customer and the gross total repeat on each line of the same invoice. A
        /// null list writes just the header line, and an invoice without positions adds no line.
        /// </summary>
        private void ExportArCsvFile(string pSfdFileName, List<DAL.Dokument> pItems)
        {
            StringBuilder vBuilder = new StringBuilder();

            string vDelimiter = ";";
            
            // The header has thirteen columns in the same order as the fields appended to each
            // line below.
            vBuilder.AppendLine("Belegdatum" + vDelimiter + "Belegnummer" + vDelimiter + "Nettobetrag" + vDelimiter + "Bruttobetrag" + vDelimiter
                + "NettobetragOhneRabatt" + vDelimiter + "BruttobetragOhneRabatt" + vDelimiter + "Steuersatz" + vDelimiter + "Steuer" + vDelimiter + "Kunde"
                + vDelimiter + "Produkt"+ vDelimiter + "Produktname" + vDelimiter + "Kontonummer" + vDelimiter + "Gesamtrechnungsbetrag");

            if (pItems != null)
            {
                foreach (var vItem in pItems)
                {
                    string vKundenBezeichnung = vItem.KundenBezeichnung;
                    // The name from the customer list takes precedence over the name stored on the
                    // document whenever the customer ID is found.
                    var vKunde = AppData.KundeList.GetById(vItem.KundeID);
                    if (vKunde != null)
                    {
                        vKundenBezeichnung = vKunde.Name;
                    }

                    // The product field is reset per position; a position without a product ID
                    // leaves it null, which prints as an empty column.
                    string vProduktChart = "";
                    foreach (var vPosition in vItem.PositionList)
                    {
                        Produkt vProdukt = null;
                        if (vPosition.ProduktID != null)
                        {
                            // Each position with a product triggers its own lookup, so the export
                            // cost grows with the number of positions.
                            vProdukt = ProduktDataAccess.Get(vPosition.ProduktID.Value);
                        }

                        vProduktChart = vProdukt?.Feld1;

                        // Semicolons in the position name are turned into commas so the name
                        // cannot split into extra columns.
                        string vProduktName = vPosition?.Name?.Replace(vDelimiter, ",");

                        // Dates use the current culture's short date and amounts use N2, two
                        // decimals with group separators; under a German culture 1234.5 becomes
                        // "1.234,50", whose comma does not clash with the semicolon delimiter.
                        string vLine = $"{vItem.Datum:d}" + vDelimiter
                                        + vItem.Name + vDelimiter
                                        + $"{vPosition.NettoGesamt:N2}" + vDelimiter
                                        + $"{vPosition.BruttoGesamt:N2}" + vDelimiter
                                        + $"{vPosition.NettoGesamtOhneRabbat:N2}" + vDelimiter
                                        + $"{vPosition.BruttoGesamtOhneRabbat:N2}" + vDelimiter
                                        + $"{vPosition.Ustprozent:N2}" + vDelimiter
                                        + $"{vPosition.Ustbetrag:N2}" + vDelimiter
                                        + vKundenBezeichnung + vDelimiter
                                        + vProduktChart + vDelimiter
                                        + vProduktName + vDelimiter
                                        + vPosition.Feld8 + vDelimiter
                                        + $"{vItem.GesamtPreisBrutto:N2}";
                        vBuilder.AppendLine(vLine);
                    }
                }
            }

            // On .NET Framework Encoding.Default is the system ANSI code page, and WriteAllText
            // replaces any existing file at the chosen path.
            File.WriteAllText(pSfdFileName, vBuilder.ToString(), Encoding.Default);
        }

        /// <summary>
        /// MiXRechnungStandardClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiXRechnungStandardClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Writes the XML with the standard specification identifier kept in AppSettings.
                XRechnungClick(AppSettings.ZugferdKositStandardNamespace);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// MiXRechnung301Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiXRechnung301Click(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Passes the fixed XRechnung 3.0 specification identifier instead of the
                // configured one; everything else is the same as the standard export.
                XRechnungClick("urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0");
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Writes one XML file per document. With more than one selected document it asks for a
        /// folder and names each file after its document; otherwise it asks for a single file for
        /// the current item. Returns true when the user cancels or there is no current item, false
        /// after writing.
        /// </summary>
        private bool XRechnungClick(string pKositNamespace)
        {
            // The report for the current document type is read before any dialog opens.
            ReportHelper.ReadReport(_currentDokumentTyp, true);

            List<DAL.Dokument> vCurrentDoks = GetSelectedItems(false);
            // Zero or one selected documents both take the single-file branch, which uses the
            // current item rather than the selection.
            if (vCurrentDoks.Count > 1)
            {
                if (_zugferdFolderBrowserDialog.ShowDialog() != DialogResult.OK) return true;

                // The wait cursor is set only after the dialog closes, and the calling handler
                // clears it through SetMouseNull.
                Mouse.OverrideCursor = Cursors.Wait;

                foreach (var vCurrentDok in vCurrentDoks)
                {
                    // The file name comes from the document name passed through MakePathName, so
                    // two documents with names mapping to the same text get the same path.
                    var vPath = Path.Combine(_zugferdFolderBrowserDialog.SelectedPath, Extensions.MakePathName(vCurrentDok.Name) + ".xml");

                    ZugferdHelperV232.WriteZugferdXml(vCurrentDok, vPath, pKositNamespace);
                }
            }
            else
            {
                var vCurrentDok = GetCurrentItem();
                if (vCurrentDok == null) return true;

                var vSfd = new SaveFileDialog
                {
                    Title = LocalizedSettings.PleaseSelectAName,
                    Filter = @"ZUGFeRD (XML)|*.xml|*.*|*.*",
                };
                vSfd.FileName = Extensions.MakePathName(vCurrentDok.Name);
                if (vSfd.ShowDialog() != DialogResult.OK) return true;

                Mouse.OverrideCursor = Cursors.Wait;

                ZugferdHelperV232.WriteZugferdXml(vCurrentDok, vSfd.FileName, pKositNamespace);
            }

            return false;
        }

        /// <summary>
        /// MIDHLCsvClick
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void MiDHLCsv_OnItemClick(object pSender, ItemClickEventArgs pE)
        {
            Cursor vMouseCursor = Mouse.OverrideCursor;

            try
            {
                DHLDefaultPackageSelector vSelector = new DHLDefaultPackageSelector
                {
                    Owner = Window.GetWindow(this)
                };
                string vPackage = null;
                // Cancelling the package dialog does not stop the export; it continues with no
                // package value, which leaves column P empty.
                if (vSelector.ShowDialog() == true)
                {
                    vPackage = vSelector.SelectedPackage;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                List<DAL.Dokument> vItems = GetSelectedItems(false);
                if (vItems == null || vItems.Count == 0) return;

                SaveFileDialog vSfd = new SaveFileDialog
                {
                    FileName = Helpers.GetFileNameDate(LocalizedSettings.Invoices + "-DHL"),
                    Title = LocalizedSettings.PleaseSelectTheExportFile,
                    Filter = @"Csv |*.csv"
                };

                // The spreadsheet library's license must be set before ExcelFile is used below.
                SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY-PLACEHOLDER");

                if (vSfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string vFilePath = vSfd.FileName;
                    // The template is written to the target path first and then loaded from there,
                    // so the output file always starts from the template's layout.
                    Helpers.WriteResourceToFile(Extensions.GetEmbeddedResourceName("DHLCSVImport_de.csv"), vFilePath);

                    var vWorkbook = ExcelFile.Load(vFilePath, new CsvLoadOptions(CsvType.SemicolonDelimited));

                    var vWorksheet = vWorkbook?.Worksheets?[0];
                    if (vWorksheet != null)
                    {
                        int vIntI = 8;

                        vWorksheet.Cells["B" + vIntI].Value = AppSettings.MandantName;
                        vWorksheet.Cells["C" + vIntI].Value = AppSettings.MandantPostfach;

                        string vStrasse = AppSettings.MandantAnschrift;
                        string vHausnummer = AppSettings.MandantAnschrift;
                        // The address is split at its last space: "Hauptstraße 12" gives index 11,
                        // street "Hauptstraße" and number "12". Without a space, or with no
                        // address, both cells receive the whole address text.
                        int? vIndex = AppSettings.MandantAnschrift?.LastIndexOf(" ");
                        if (vIndex != null && vIndex != -1)
                        {
                            vStrasse = AppSettings.MandantAnschrift.Substring(0, vIndex.Value);
                            vHausnummer = AppSettings.MandantAnschrift.Substring(vIndex.Value + 1);
                        }

                        vWorksheet.Cells["D" + vIntI].Value = vStrasse;
                        vWorksheet.Cells["E" + vIntI].Value = vHausnummer;
                        vWorksheet.Cells["F" + vIntI].Value = AppSettings.MandantPlz;
                        vWorksheet.Cells["G" + vIntI].Value = AppSettings.MandantOrt;

                        // The country name is turned into an ISO2 code and then into ISO3 for
                        // column H; an empty country falls back to "DE".
                        string vLand = "DE";
                        if (!string.IsNullOrWhiteSpace(AppSettings.MandantLand))
                        {
                            vLand = IsoCodeHelper.GetISO2FromCountryGermanLang(AppSettings.MandantLand);
                        }

                        vWorksheet.Cells["H" + vIntI].Value = IsoCodeHelper.GetISO3FromISO2(vLand);
                        
                        foreach (var vItem in vItems)
                        {
                            vWorksheet.Cells["B" + vIntI].Value = AppSettings.MandantName;
                            vWorksheet.Cells["C" + vIntI].Value = AppSettings.MandantPostfach;
                            vWorksheet.Cells["D" + vIntI].Value = vStrasse;
                            vWorksheet.Cells["E" + vIntI].Value = vHausnummer;
                            vWorksheet.Cells["F" + vIntI].Value = AppSettings.MandantPlz;
                            vWorksheet.Cells["G" + vIntI].Value = AppSettings.MandantOrt;
                            vWorksheet.Cells["H" + vIntI].Value = IsoCodeHelper.GetISO3FromISO2(vLand);
                            vWorksheet.Cells["I" + vIntI].Value = vItem.KundenBezeichnung;
                            vWorksheet.Cells["J" + vIntI].Value = vItem.AnredeTitleName;

                            string vRechnungsLand = "";
                            string vRechnungsStrasse = null;
                            string vRechnungsHausnummer = null;
                            // Only a value of true picks the delivery address; any other value
                            // uses the main address for street, postal code, town and country.
                            if (vItem.LiefIstAdr == true)
                            {
                                vRechnungsStrasse = vItem.LiefStrasse;
                                // Street and house number both start as the full street text and
                                // are separated below when a space is found.
                                vRechnungsHausnummer = vItem.LiefStrasse;
                                vWorksheet.Cells["M" + vIntI].Value = vItem.LiefPlz;
                                vWorksheet.Cells["N" + vIntI].Value = vItem.LiefOrt;
                                vRechnungsLand = vItem.LiefLand;
                            }
                            else
                            {
                                vRechnungsStrasse = vItem.AdrStrasse;
                                vRechnungsHausnummer = vItem.AdrStrasse;
                                vWorksheet.Cells["M" + vIntI].Value = vItem.AdrPlz;
                                vWorksheet.Cells["N" + vIntI].Value = vItem.AdrOrt;
                                vRechnungsLand = vItem.AdrLand;
                            }

                            // The recipient country falls back from the document's address, to
                            // AppSettings.LandRichtAdr, to "DE" when both are blank.
                            string vRechnungsLandIso = "DE";
                            if (!string.IsNullOrWhiteSpace(vRechnungsLand))
                            {
                                vRechnungsLandIso = IsoCodeHelper.GetISO2FromCountryGermanLang(vRechnungsLand);
                            }
                            else if(!string.IsNullOrWhiteSpace(AppSettings.LandRichtAdr))
                            {
                                vRechnungsLandIso = IsoCodeHelper.GetISO2FromCountryGermanLang(AppSettings.LandRichtAdr);
                            }
                            string vRechnungsLandIso3 = IsoCodeHelper.GetISO3FromISO2(vRechnungsLandIso);
                            // Same last-space split as for the sender: "Am Markt 5a" gives street
                            // "Am Markt" and number "5a"; without a space both cells keep the full
                            // text.
                            int? vIndexJ = vRechnungsStrasse?.LastIndexOf(" ");
                            if (vIndexJ != null && vIndexJ != -1)
                            {
                                string vFullStrasse = vRechnungsStrasse;
                                vRechnungsStrasse = vFullStrasse.Substring(0, vIndexJ.Value);
                                vRechnungsHausnummer = vFullStrasse.Substring(vIndexJ.Value + 1);
                            }

                            vWorksheet.Cells["K" + vIntI].Value = vRechnungsStrasse;
                            vWorksheet.Cells["L" + vIntI].Value = vRechnungsHausnummer;
                            vWorksheet.Cells["O" + vIntI].Value = vRechnungsLandIso3;
                            vWorksheet.Cells["P" + vIntI].Value = vPackage;
                            // Column Q is cleared on every data row, removing whatever the
                            // template holds there.
                            vWorksheet.Cells["Q" + vIntI].Value = null;
                            vWorksheet.Cells["R" + vIntI].Value = AppSettings.MandantEmail;

                            vIntI++;
                        }

                        // Saves semicolon-delimited with code page 1252, overwriting the template
                        // copy at the same path.
                        vWorkbook.Save(vFilePath, new CsvSaveOptions(CsvType.SemicolonDelimited) { Encoding = Encoding.GetEncoding(1252) });

                        // The open question is asked only when a worksheet was found and filled.
                        if (MessageBox.ShowQuestion(LocalizedSettings.DoYouWantToOpen, LocalizedSettings.OpenFile) == MessageBoxResult.Yes)
                        {
                            Process.Start(vFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = vMouseCursor;
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Lets the user pick several XML or PDF files, turns them into documents, and asks for
        /// each one in its own dialog whether to import it. Only confirmed documents are stored;
        /// the list is then rebound.
        /// </summary>
        private async void ImportZugferdClick(object sender, ItemClickEventArgs e)
        {
            var vOfd = new System.Windows.Forms.OpenFileDialog
            {
                Title = LocalizedSettings.PleaseSelectTheImportFile,
                Filter = @" XML, PDF |*.xml;*.pdf",
                Multiselect = true
            };

            try
            {
                if (vOfd.ShowDialog() != DialogResult.OK) return;

                // The loading panel is hidden and the cursor cleared in finally, even when parsing
                // or saving fails.
                ShowLoadingPanel();

                List<DAL.Dokument> vCurrentDoks = ZugferdCommonBLL.CreateDokumentsFromZugferd(vOfd.FileNames);
                foreach (var vCurrentDok in vCurrentDoks)
                {
                    ImportZugferdWindow vImportZugferdWindow = new ImportZugferdWindow(vCurrentDok);
                    // The cursor is cleared before each dialog so the user does not see a wait
                    // cursor while deciding.
                    Mouse.OverrideCursor = null;
                    var vResult = vImportZugferdWindow.ShowDialog();
                    if (vResult == true)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The customer is checked and added before the positions are matched to
                        // products and the document is saved, so the saved document refers to a
                        // customer that exists.
                        ZugferdCommonBLL.CheckCustomerAndAdd(vCurrentDok, true, false);

                        await ZugferdCommonBLL.SetPositionsProdukt(vCurrentDok);
                        await DokumentDal.CreateFromAsync(vCurrentDok, null);
                    }
                }

                // The rebind asks for the ID of the first parsed document, whether or not it was
                // imported, and for null when no files were parsed.
                await DataBindAsync(false, vCurrentDoks?.FirstOrDefault()?.ID, true, true);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        #endregion

        #region Delete, Copy

        /// <summary>
        /// Exports the credentials shown in the text boxes. The selected tab only decides which
        /// server address box is used; database name, user, password and company come from the same
        /// boxes on both tabs.
        /// </summary>
        private void ExportSqlServerCredentials(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lgSqlEF2EF2.SelectedTabIndex == 0)
                {
                    Helpers.ExportSqlServerCredentials(TbSqlServerAddress.Text,
                                                       TbDbName.Text,
                                                       TbUsername.Text,
                                                       TbPassword.Text,
                                                       TbCompanyName.Text);
                }
                else
                {
                    Helpers.ExportSqlServerCredentials(TbSqlServerAddressEf2.Text,
                                                       TbDbName.Text,
                                                       TbUsername.Text,
                                                       TbPassword.Text,
                                                       TbCompanyName.Text);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BtnDelete_OnItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowLoadingPanel();
                // Deletion runs under the loading panel, which finally hides again even after an
                // error.
                await DoDelete(true);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        private async void BtnCopy_OnItemClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                // Copies the selected documents as the current document type; the loading panel is
                // hidden afterwards.
                await CopyClick(_currentDokumentTyp, false);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion

        #region Database 

        /// <summary>
        /// When the selected tab changes, the credentials and the attachment list are reloaded for
        /// the current document.
        /// </summary>
        private async void LGKommentar_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var vCurrentDok = GetCurrentItem();
                ReloadUserPassData(vCurrentDok);
                await ReloadAttachmentList(vCurrentDok);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void ReloadUserPassData(DAL.Dokument pCurrentDok)
        {
            // Credentials are loaded only when database creation is enabled in the user settings
            // and the SQL Server tab is the selected one.
            if (UserSettings.ShowDatabaseCreate && Equals(LgKommentar.SelectedItem, LgSqlServer))
            {
                var vUserPassData = pCurrentDok?.UserPassData;
                // With no current document the DataContext and all text boxes become null.
                LgSqlServer.DataContext = vUserPassData;
                SetUserPassData(vUserPassData);
            }
        }

        /// <summary>
        /// A null value clears every field, so one customer's credentials never stay visible for
        /// another.
        /// </summary>
        private void SetUserPassData(UserPassData userPassData)
        {
            if (userPassData != null)
            {
                TbCompanyName.EditValue = userPassData.CompanyName;
                TbDbName.EditValue = userPassData.DbName;
                TbUsername.EditValue = userPassData.Username;
                TbPassword.EditValue = userPassData.Password;
            }
            else
            {
                TbCompanyName.EditValue = null;
                TbDbName.EditValue = null;
                TbUsername.EditValue = null;
                TbPassword.EditValue = null;
            }
        }

        /// <summary>
        /// Creates a customer database using the admin connection from the Ef2 boxes. The server
        /// builds the database name and credentials, they are stored against the current document,
        /// the database is created by connecting with those new credentials, and then the fields
        /// are reloaded.
        /// </summary>
        private void BtnNewSqlServerHostDataEf2Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A non-empty database name box means the current document already has
                // credentials, since ReloadUserPassData fills it from the stored data.
                if (!string.IsNullOrEmpty(TbDbName.Text))
                {
                    MessageBox.ShowInformation("Database already exists for this customer!");
                    return;
                }

                UserSettings.Save();

                var vCurrentDok = GetCurrentItem();
                if (vCurrentDok == null) return;

                if (string.IsNullOrWhiteSpace(TbCompanyName.Text) || string.IsNullOrWhiteSpace(TbSqlServerAddressEf2.Text))
                {
                    MessageBox.ShowInformation("Please fill the Sql Server Address and CompanyName fields!");
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                string vCompanyName = TbCompanyName.Text;
                string vSqlServerAddress = TbSqlServerAddressEf2.Text;
                string vSqlUserId = TbSqlUserIdEf2.Text;
                string vSqlPassword = TbSqlPasswordEf2.Text;
                string vSqlDatabase = TbSqlDatabaseEf2.Text;
                string vConnection = DbHelpers.GetSqlServerConnectionString(vSqlUserId, vSqlPassword, vSqlServerAddress,
                    vSqlDatabase, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout,
                    UserSettings.SqlActiveMultipleResultSet);
                // A null result ends the method without storing anything or creating a database.
                UserPassData vUserPassData = UserPassDataDal.GenerateDatabase(vCompanyName, vConnection);
                if (vUserPassData != null)
                {
                    // The credentials are stored before the database is created; if creation
                    // throws, the stored record remains and the fields show a database name, so
                    // the button then reports that the database already exists.
                    UserPassDataDal.Create(vUserPassData.CompanyName, vUserPassData.DbName,
                        vUserPassData.Password, vUserPassData.Username, vCurrentDok.ID);

                    // This connection uses the new user, password and database name on the same
                    // server address; the last flag is false here and true in the Ef3 handler.
                    DbHelpers.CreateNewDatabaseSqlServer(
                        DbHelpers.GetSqlServerConnectionString(vUserPassData.Username, vUserPassData.Password,
                            vSqlServerAddress, vUserPassData.DbName, UserSettings.SqlServerAuth,
                            UserSettings.SqlServerConnTimeout,
                            UserSettings.SqlActiveMultipleResultSet), false, true, false);

                    // Reloading fills TbDbName, so a second click hits the "already exists" check.
                    ReloadUserPassData(GetCurrentItem());
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        
        /// <summary>
        /// Same flow as the Ef2 handler but reads the server and admin login from the non-Ef2
        /// boxes, saves the settings before the existing-database check, and passes true as the
        /// last creation flag.
        /// </summary>
        private void BtnNewSqlServerHostDataEf3Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Settings are saved here even when the method then stops because a database
                // already exists.
                UserSettings.Save();

                if (!string.IsNullOrEmpty(TbDbName.Text))
                {
                    MessageBox.ShowInformation("Database already exists for this customer!");
                    return;
                }

                var vCurrentDok = GetCurrentItem();
                if (vCurrentDok == null) return;

                if (string.IsNullOrWhiteSpace(TbCompanyName.Text) || string.IsNullOrWhiteSpace(TbSqlServerAddress.Text))
                {
                    MessageBox.ShowInformation("Please fill the Sql Server Address and CompanyName fields!");
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                string vCompanyName = TbCompanyName.Text;
                string vSqlServerAddress = TbSqlServerAddress.Text;
                string vSqlUserId = TbSqlUserId.Text;
                string vSqlPassword = TbSqlPassword.Text;
                string vSqlDatabase = TbSqlDatabase.Text;
                string vConnection = DbHelpers.GetSqlServerConnectionString(vSqlUserId, vSqlPassword, vSqlServerAddress,
                    vSqlDatabase, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout,
                    UserSettings.SqlActiveMultipleResultSet);
                // The admin connection is built from the plain SQL boxes, while the new database
                // is later opened with the generated credentials on the same address.
                UserPassData vUserPassData = UserPassDataDal.GenerateDatabase(vCompanyName, vConnection);
                if (vUserPassData != null)
                {
                    UserPassDataDal.Create(vUserPassData.CompanyName, vUserPassData.DbName,
                        vUserPassData.Password, vUserPassData.Username, vCurrentDok.ID);

                    DbHelpers.CreateNewDatabaseSqlServer(
                        DbHelpers.GetSqlServerConnectionString(vUserPassData.Username, vUserPassData.Password,
                            vSqlServerAddress, vUserPassData.DbName, UserSettings.SqlServerAuth,
                            UserSettings.SqlServerConnTimeout,
                            UserSettings.SqlActiveMultipleResultSet), false, true, true);

                    // After creation the fields are refreshed from the stored credentials of the
                    // current document.
                    ReloadUserPassData(GetCurrentItem());
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion
    }
}
