/*
 * Reads the first file of the given list as an e-invoice, either a PDF with an embedded XML
 * attachment or a plain XML file, maps it and shows the invoice data together with a validation
 * report. Two static fields, ErechnungFormat and ErechnungFormatVersion, are set while reading and
 * are read by almost every later step, so reading has to come first. The schema preselected from
 * the profile then drives validation, which runs two XSLT transforms on a background thread. On
 * import, a new document gets the next invoice number. It is filled from the mapped data, or from
 * hand-entered positions and a chosen customer when the file was not recognised. The document is
 * then stored with the file attached, and one booking per VAT rate can be added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.UserControls;
using SelteFen.Windows.Localization;
using SelteFen.Zugferd;
using SelteFen.Zugferd.SchemaValidation;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Buchung = SelteFen.DAL.Buchung;
using Cursors = System.Windows.Input.Cursors;
using Dokument = SelteFen.DAL.Dokument;
using Image = System.Windows.Controls.Image;
using Position = SelteFen.DAL.Position;
using Produkt = SelteFen.DAL.Produkt;
using WebBrowser = System.Windows.Controls.WebBrowser;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für ImportERechnungWindow.xaml
    /// </summary>
    public partial class ImportERechnungWindow : DXWindow
    {
        /// <summary>
        /// Default position name that ContentRendered writes into tbName when the file is not a
        /// recognised e-invoice.
        /// </summary>
        private const string Rechnungsbetrag = "Rechnungsbetrag";

        /// <summary>
        /// Positions entered by hand for unrecognised files, shown in GcUnbekanntPositions; they
        /// become the document's positions when no parsed Dokument exists.
        /// </summary>
        public ObservableCollection<Position> PositionList { get; set; } =
            new ObservableCollection<Position>();


        /// <summary>
        /// Returns true only when the format version string contains "CrossIndustryDocument"; an
        /// empty version, or any other version, gives false.
        /// </summary>
        public bool? IsZugferd1
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(ErechnungFormatVersion) && ErechnungFormatVersion.Contains("CrossIndustryDocument"))
                    return true;     
                
                return false;
            }
        }

        /// <summary>
        /// Cleared and refilled with exactly one item by ReadERechnungAndInit, so every reader
        /// takes its FirstOrDefault.
        /// </summary>
        private readonly List<ErechnungImportViewItem> _eRechnungItems = new List<ErechnungImportViewItem>();

        /// <summary>
        /// Lets only one validation run use the shared work and report files at a time.
        /// </summary>
        private readonly SemaphoreSlim _validationLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Only the first entry of this list is ever read, parsed or validated.
        /// </summary>
        private readonly List<string> _filenameList;
        /// <summary>
        /// Static, so every window instance and the static CheckFileFormatAndRead share one value;
        /// ReadERechnungAndInit resets both fields before each read.
        /// </summary>
        public static ERechnungFormat ErechnungFormat;
        public static string ErechnungFormatVersion;

        /// <summary>
        /// Mapped invoice data; null when the file could not be mapped, and that null is what leads
        /// to the Unbekannt format.
        /// </summary>
        public ZugferdMapped ZugferdOrXRechnung;

        /// <summary>
        /// Row bound to the LgFileData groups: Pfad is the full path, Name the invoice ID or the
        /// file name, Datum the invoice date or today, and Betreff the subject proposed for the new
        /// document.
        /// </summary>
        public class ErechnungImportViewItem
        {
            public string Pfad { get; set; }
            public string Name { get; set; }

            public DateTime? Datum { get; set; }
            public string Betreff { get; set; }
        }

        /// <summary>
        /// Unbekannt switches the window into manual mode, with a customer search and hand-entered
        /// positions instead of mapped data.
        /// </summary>
        public enum ERechnungFormat
        {
            ZUGFeRD,
            XRechnung,
            Unbekannt,
        }

        /// <summary>
        /// DataContext is set before InitializeComponent so that XAML bindings such as PositionList
        /// resolve on load. Reading needs the named controls, so it runs after InitializeComponent.
        /// Validation comes last because it depends on the format and schema chosen while reading;
        /// it runs asynchronously, so the constructor returns before it finishes.
        /// </summary>
        public ImportERechnungWindow(List<string> pFilenameList)
        {
            _filenameList = pFilenameList;
            
            DataContext = this;

            InitializeComponent();

            ReadERechnungAndInit();

            ContentRendered += ImportERechnungWindow_ContentRendered;
            Closing += ImportERechnungWindow_Closing;

            StartValidation();
        }

        /// <summary>
        /// Runs the initial validation and shows its errors, since the constructor cannot await it.
        /// </summary>
        private async void StartValidation()
        {
            try
            {
                await ValidateXml();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// The layout is written only when the user setting allows it (see SaveLayoutToFile).
        /// </summary>
        private void ImportERechnungWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveLayoutToFile(ControlType.ERechnungControl);
        }

        /// <summary>
        /// Resets the shared format state, reads the first file, decides ZUGFeRD, XRechnung or
        /// Unbekannt and then switches the window between mapped-data mode and manual mode.
        /// Exceptions are logged and shown, and the wait cursor is always cleared.
        /// </summary>
        private void ReadERechnungAndInit()
        {
            try
            {
                ErechnungFormatVersion = "";
                ErechnungFormat = ERechnungFormat.Unbekannt;

                _eRechnungItems.Clear();

                // An empty file list passes null here.
                var tupleRes = CheckFileFormatAndRead(_filenameList.FirstOrDefault());

                // The subject comes from the next free subject for the ERechnung document type,
                // not from the file.
                if (tupleRes?.Item1 != null)
                    tupleRes.Item1.Betreff = DokumentDal.GetNewDokBetreff(DokumentTyp.ERechnung);

                ZugferdOrXRechnung = tupleRes.Item2;
                _eRechnungItems.Add(tupleRes.Item1);

                // Mapped data means a known format: a version string containing "xrechnung" in any
                // case, e.g. "...XRechnung_3.0", gives XRechnung; every other mapped file,
                // including one with an empty version, counts as ZUGFeRD.
                if (ZugferdOrXRechnung != null)
                {
                    if (!string.IsNullOrWhiteSpace(ErechnungFormatVersion) &&
                        ErechnungFormatVersion.ToLower().Contains("xrechnung"))
                        ErechnungFormat = ERechnungFormat.XRechnung;
                    else
                        ErechnungFormat = ERechnungFormat.ZUGFeRD;
                }

                CbZugferd1.IsChecked = IsZugferd1;
                TbErechnungFormat.Content = ErechnungFormat.ToString();

                TbErechnungFormatVersionText.Text = ErechnungFormatVersion;

                var item = _eRechnungItems.FirstOrDefault();

                LgFileData1.DataContext = item;
                LgFileData2.DataContext = item;

                // Mapped invoices carry their own positions, so the manual add and delete buttons
                // are disabled.
                if (ErechnungFormat == ERechnungFormat.ZUGFeRD || ErechnungFormat == ERechnungFormat.XRechnung)
                {
                    BtnDeletePos.IsEnabled = false;
                    BtnAddPos.IsEnabled = false;
                    LgZugferdXrechnungData.DataContext = ZugferdOrXRechnung;

                    ImgResult.Source = new BitmapImage(new Uri("/SelteFen;component/Bilder/OK_24x24.png", UriKind.Relative));

                    // The handler is detached while the schema is preset, so the programmatic
                    // selection does not start a second validation run next to the one the
                    // constructor starts.
                    CbSchemaValidation.SelectionChanged -= CbSchemaValidation_OnSelectionChanged;
                    CbSchemaValidation.SelectedItem = GetSchemaByXmlProfile(ErechnungFormatVersion);
                    CbSchemaValidation.SelectionChanged += CbSchemaValidation_OnSelectionChanged;

                    // Booking fields are prefilled only from mapped data; in manual mode they stay
                    // empty.
                    InitBuchungControls();
                }
                else
                {
                    // Manual mode shows the customer search and the position editor in place of
                    // the mapped-data panel.
                    LgZugferdXrechnungData.Visibility = Visibility.Collapsed;
                    LgUnknownCustomer.Visibility = Visibility.Visible;
                    LgDataUnknown.Visibility = Visibility.Visible;
                    LcGridUnbekanntPosList.Visibility = Visibility.Visible;

                    ImgResult.Source = new BitmapImage(new Uri("/SelteFen;component/Bilder/Löschen.png", UriKind.Relative));

                    // Fills the customer combo using the current, initially empty, search text.
                    ReloadKundenList();
                    
                    ERechnungXmlDataControl.SetValidationTb(null);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                // Runs after both the success and the failure path, so a wait cursor set earlier
                // never stays.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Prefills the booking fields: Belegdatum from the invoice date, USt country as the German
        /// country name for the buyer's ISO2 code, Beleg as the file name and Text as the invoice
        /// ID.
        /// </summary>
        private void InitBuchungControls()
        {
            var zf = ZugferdOrXRechnung;

            if (zf != null)
            {
                tbBelegDatum.EditValue = zf.Datum;
                cbUstLand.Text = IsoCodeHelper.GetGermanCountryFromISO2(zf.Buyer?.Country);
            }

            var firstItem = _eRechnungItems.FirstOrDefault();

            if (firstItem != null)
            {
                cbBeleg.Text = Path.GetFileName(firstItem.Pfad);
                cbText.Text = firstItem.Name;
            }
        }

        /// <summary>
        /// Runs once the window is drawn. It restores the saved layout and fills the VAT list, and
        /// in manual mode it sets defaults and focuses the customer search. The radio handlers are
        /// attached before rbAusgabe is checked, so that checking it fires the handler and fills
        /// the account combos.
        /// </summary>
        private void ImportERechnungWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                RestoreLayout(ControlType.ERechnungControl);

                cbUst.ItemsSource = AppSettings.UstListe;

                if (ErechnungFormat == ERechnungFormat.Unbekannt)
                {
                    cbUst.SelectedIndex = AppSettings.StandardUstIndex;

                    tbName.SetCurrentValue(BaseEdit.EditValueProperty, Rechnungsbetrag);
                    tbSearchCustomer.Focus();
                }

                // Both Checked and Unchecked are handled, so switching modes runs the handler
                // twice; each run reads rbAusgabe's current state, so the final run wins.
                rbAusgabe.Checked += RbAusgabeEinnahme_OnChecked;
                rbAusgabe.Unchecked += RbAusgabeEinnahme_OnChecked;

                rbEinnahme.Checked += RbAusgabeEinnahme_OnChecked;
                rbEinnahme.Unchecked += RbAusgabeEinnahme_OnChecked;

                // Raises Checked on the now-attached handler, which sets up the expense lists and
                // bindings.
                rbAusgabe.IsChecked = true;

                LcOpenZfBtFelder.ToolTip = "https://vendor.example/e-rechnung/zugferd/bt-felder";
                LcOpenZfUrn.ToolTip = "https://vendor.example/e-rechnung/zugferd/urn";
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// ERechnungXmlDataControl may be null, and then nothing is saved.
        /// </summary>
        private void SaveLayoutToFile(ControlType pControlType)
        {
            if (UserSettings.SaveLayout)
            {
                ERechnungXmlDataControl?.SaveLayout(pControlType);
            }
        }

        /// <summary>
        /// Restore failures are only logged and never shown, so a broken stored layout does not
        /// stop the window from opening.
        /// </summary>
        private void RestoreLayout(ControlType pControlType)
        {
            try
            {
                ERechnungXmlDataControl?.RestoreLayout(pControlType);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Persists settings, including the account choices bound two-way to AppSettings, and
        /// refreshes cached application data before closing; on error the window stays open.
        /// </summary>
        private async void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppSettings.Save();
                UserSettings.Save();

                await AppData.RefreshAsync();

                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Warns about ZUGFeRD 1 but still imports. It translates the radio buttons into import
        /// flags, parses the file into a Dokument, creates the document and its bookings, then
        /// saves settings (including the advanced invoice number) and closes. On any exception the
        /// window stays open and the error is shown.
        /// </summary>
        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (IsZugferd1.HasValue)
                { 
                    if (IsZugferd1.Value)
                        MessageBox.ShowWarning("Diese alte ZUGFeRD 1 Version wird nicht unterstützt! Fehlerhafter Import möglich.");
                }

                Mouse.OverrideCursor = Cursors.Wait;

                var item = _eRechnungItems.FirstOrDefault();

                bool importProducts = CbImportProducts.IsChecked.GetValueOrDefault(false);
                bool importZahlungen = CbImportZahlungen.IsChecked.GetValueOrDefault(false);
                bool importVerkäuferLieferantenanlegen = rbVerkäuferalsLieferantenanlegen.IsChecked.GetValueOrDefault(false);

                bool importKunden = rbKaufer.IsChecked.GetValueOrDefault(false);

                bool pImportCustomers = false;
                bool pImportVerkäuferLieferanten = false;

                // "Käufer als Kunden" sets customers only; "Verkäufer als Lieferanten" sets both
                // flags; "Weder noch" leaves both false.
                if (importKunden)
                {
                    pImportCustomers = true;
                    pImportVerkäuferLieferanten = false;

                }else if (importVerkäuferLieferantenanlegen)
                {
                    pImportCustomers = true;
                    pImportVerkäuferLieferanten = true;
                }

                // Existing products keyed by name, so product import can reuse matching products
                // instead of creating new ones.
                var existingProductsDokument = ProduktDal.GetProductDictCacheByName();

                // Holds a parsed Dokument, or null in manual mode.
                var dokument = GetDokument(item.Pfad);

                await MakeERechnungAndBuchung(item, existingProductsDokument, dokument, importProducts,
                    pImportCustomers, importZahlungen, pImportVerkäuferLieferanten);

                AppSettings.Save();
                UserSettings.Save();

                Close();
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
        /// Parses the file again into a full Dokument, but only for recognised formats. The
        /// case-insensitive extension picks the XML or PDF reader; a null path, an unknown format
        /// or any other extension returns null.
        /// </summary>
        private Dokument GetDokument(string pFilePfad)
        {
            Dokument dokument = null;
                
            if (pFilePfad != null)
            {
                if (ErechnungFormat == ERechnungFormat.ZUGFeRD || ErechnungFormat == ERechnungFormat.XRechnung)
                {
                    if (pFilePfad.ToLower().EndsWith(".xml"))
                    {
                        dokument = ZugferdCommonBLL.ReadZugferdFromXml(pFilePfad);
                    }
                    else if (pFilePfad.ToLower().EndsWith(".pdf"))
                    {
                        dokument = ZugferdCommonBLL.ReadZugferdFromPdf(pFilePfad, out _);
                    }
                }
            }

            return dokument;
        }

        /// <summary>
        /// Opens the original invoice file; does nothing when no item was read.
        /// </summary>
        private void BtnOpenFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = _eRechnungItems.FirstOrDefault();
                
                if(item != null)
                    Helpers.OpenFileIfExists(item.Pfad);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// For XRechnung the original file is opened as it is. For ZUGFeRD the user picks a target,
        /// and the embedded XML is copied out of the PDF and offered for opening. For unknown files
        /// only a warning is shown.
        /// </summary>
        private void BtnSaveOpenXMLFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var filePath = _filenameList.FirstOrDefault();

                var fileBaseExportName = Path.GetFileNameWithoutExtension(filePath);

                if (ErechnungFormat == ERechnungFormat.XRechnung)
                {
                    Helpers.OpenFileIfExists(filePath);
                }
                else if (ErechnungFormat == ERechnungFormat.ZUGFeRD)
                {
                    // Suggests the invoice's base name with .xml, e.g. "RE-17.pdf" becomes
                    // "RE-17.xml".
                    var dlg = new SaveFileDialog
                    {
                        FileName = fileBaseExportName + ".xml",
                        Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
                        Filter = @"Xml |*.xml"
                    };

                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var xmlFileFinalPath = dlg.FileName;

                        using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
                        {
                            processor.LoadDocument(filePath);

                            var fileAttachments = processor.Document.FileAttachments;

                            // Attachment names are compared exactly and case-sensitively, so both
                            // spellings are tried in turn and then the Factur-X name; the first
                            // one with data wins. If none matches, no file is written.
                            string zugferdInvoiceXml = "ZUGFeRD-invoice.xml";

                            PdfFileAttachment fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == zugferdInvoiceXml);

                            if (fileAttachment?.Data != null)
                            {
                                File.WriteAllBytes(xmlFileFinalPath, fileAttachment.Data);
                            }
                            else
                            {
                                string invoiceXml = "zugferd-invoice.xml";

                                fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == invoiceXml);

                                if (fileAttachment?.Data != null)
                                {
                                    File.WriteAllBytes(xmlFileFinalPath, fileAttachment.Data);
                                }
                                else
                                {
                                    string facturXXml = "factur-x.xml";

                                    fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == facturXXml);

                                    if (fileAttachment?.Data != null)
                                    {
                                        File.WriteAllBytes(xmlFileFinalPath, fileAttachment.Data);
                                    }
                                }
                            }
                        }

                        // Opens the saved file with its associated program when the user agrees.
                        if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.DoYouWantToOpen, AppDataSettings.Localization.AppSettings.OpenFile) ==
                            MessageBoxResult.Yes)
                            Process.Start(dlg.FileName);
                    }
                }
                else
                {
                    MessageBox.ShowWarning("XML nicht gefunden!");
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
        /// Rewires both account combos for the chosen booking kind and returns quietly if any of
        /// the three controls is missing. Expense mode lists expense accounts and payment accounts.
        /// Income mode lists payment accounts and other revenue accounts and binds them to separate
        /// *Erl settings, so each mode remembers its own last choice. SetBinding replaces the
        /// binding left from the other mode.
        /// </summary>
        private void RbAusgabeEinnahme_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if(cbAusgabeKontoOrEinnahmeKategorie != null && cbAusgabeKategorieOrEinnahmeKonto != null && TbKategorieOrKontoErlName != null)
                { 
                    if (rbAusgabe.IsChecked.GetValueOrDefault(false))
                    {
                        cbAusgabeKontoOrEinnahmeKategorie.ItemsSource = AppSettings.KontenplanAusgabenList;
                        cbAusgabeKategorieOrEinnahmeKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                        TbKategorieOrKontoErlName.Text = ImportEbInterfacWindowRes.Zahlungsmittel;

                        // Two-way binding with PropertyChanged writes every selection straight
                        // into the AppSettings resource; it is persisted when settings are saved.
                        Binding ausgabeKontoOrEinnahmeKategorieBind = new Binding();
                        ausgabeKontoOrEinnahmeKategorieBind.Source = FindResource("AppSettings");
                        ausgabeKontoOrEinnahmeKategorieBind.Path = new PropertyPath("AusgabenImportKonto");
                        ausgabeKontoOrEinnahmeKategorieBind.Mode = BindingMode.TwoWay;
                        ausgabeKontoOrEinnahmeKategorieBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        cbAusgabeKontoOrEinnahmeKategorie.SetBinding(BaseEdit.EditValueProperty, ausgabeKontoOrEinnahmeKategorieBind);

                        Binding ausgabeKategorieOrEinnahmeKontoBind = new Binding();
                        ausgabeKategorieOrEinnahmeKontoBind.Source = FindResource("AppSettings");
                        ausgabeKategorieOrEinnahmeKontoBind.Path = new PropertyPath("AusgabenImportKategorie");
                        ausgabeKategorieOrEinnahmeKontoBind.Mode = BindingMode.TwoWay;
                        ausgabeKategorieOrEinnahmeKontoBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        cbAusgabeKategorieOrEinnahmeKonto.SetBinding(BaseEdit.EditValueProperty, ausgabeKategorieOrEinnahmeKontoBind);
                    }
                    else
                    {
                        cbAusgabeKontoOrEinnahmeKategorie.ItemsSource = AppSettings.KontenplanZahlungsmittelList;
                        cbAusgabeKategorieOrEinnahmeKonto.ItemsSource = AppSettings.KontenplanSonstigeErtragskontoList;

                        TbKategorieOrKontoErlName.Text = ImportEbInterfacWindowRes.Erlöskonto;

                        Binding ausgabeKontoOrEinnahmeKategorieBind = new Binding();
                        ausgabeKontoOrEinnahmeKategorieBind.Source = FindResource("AppSettings");
                        ausgabeKontoOrEinnahmeKategorieBind.Path = new PropertyPath("AusgabenImportKategorieErl");
                        ausgabeKontoOrEinnahmeKategorieBind.Mode = BindingMode.TwoWay;
                        ausgabeKontoOrEinnahmeKategorieBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        cbAusgabeKontoOrEinnahmeKategorie.SetBinding(BaseEdit.EditValueProperty, ausgabeKontoOrEinnahmeKategorieBind);

                        Binding ausgabeKategorieOrEinnahmeKontoBind = new Binding();
                        ausgabeKategorieOrEinnahmeKontoBind.Source = FindResource("AppSettings");
                        ausgabeKategorieOrEinnahmeKontoBind.Path = new PropertyPath("AusgabenImportKontoErl");
                        ausgabeKategorieOrEinnahmeKontoBind.Mode = BindingMode.TwoWay;
                        ausgabeKategorieOrEinnahmeKontoBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        cbAusgabeKategorieOrEinnahmeKonto.SetBinding(BaseEdit.EditValueProperty, ausgabeKategorieOrEinnahmeKontoBind);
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
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Every change to the search text re-filters the list and opens the dropdown so that
        /// matches are visible at once.
        /// </summary>
        private void TbSearchCustomerEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                ReloadKundenList();
                cbKunde.IsPopupOpen = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// The handler is detached while the text is cleared, so clearing does not reload the list
        /// and pop it open; the single reload afterwards shows all customers.
        /// </summary>
        private void BtnSearchAllCustomerClick(object sender, RoutedEventArgs e)
        {
            try
            {
                tbSearchCustomer.EditValueChanged -= TbSearchCustomerEditValueChanged;
                tbSearchCustomer.Text = string.Empty;
                tbSearchCustomer.EditValueChanged += TbSearchCustomerEditValueChanged;

                ReloadKundenList();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Filters the customer list by the search text, then sorts it by BezeichnungNummer, with
        /// equal names ordered by Nummer descending. Because OrderBy is a full sort, this final
        /// order applies whatever order the search returns.
        /// </summary>
        private void ReloadKundenList()
        {
            var list = Helpers.SearchInKunde(tbSearchCustomer.Text, AppData.KundeListFilterd, 
                                            AppSettings.SortKundenAbsteigend)
                              .OrderBy(pX => pX.BezeichnungNummer)
                              .ThenByDescending(pY => pY.Nummer)
                              .ToList();
            
            cbKunde.ItemsSource = list;
        }

        /// <summary>
        /// Static entry point that dispatches on the case-insensitive extension. A PDF is mapped
        /// from its embedded XML. An XML file is mapped only if it contains one of the two root
        /// names. Anything else, or a failed mapping, yields a plain file item with null mapped
        /// data. ErechnungFormatVersion is set only on a successful mapping, and the buyer/seller
        /// switch applies to the PDF path only.
        /// </summary>
        public static Tuple<ErechnungImportViewItem, ZugferdMapped> CheckFileFormatAndRead(string vFilename, bool pSwitchBuyerAndSeller = false)
        {
            ErechnungImportViewItem item = null;
            ZugferdMapped mappedZugferdData = null;

            if (vFilename.ToLower().EndsWith(".pdf"))
            {
                mappedZugferdData = ZugferdCommonBLL.ReadZugferdFromPdfAndMap(vFilename, out var invoiceFormatVersion, pSwitchBuyerAndSeller);

                if (mappedZugferdData != null)
                {
                    item = ImportFromZugferd(mappedZugferdData, vFilename);

                    ErechnungFormatVersion = invoiceFormatVersion;
                }
                else
                {
                    item = MapERechnungFile(vFilename);
                }
            }
            else if (vFilename.ToLower().EndsWith(".xml"))
            {
                // The whole file is read into memory for a cheap root-name check before it is
                // parsed.
                var content = File.ReadAllText(vFilename);

                if (content.Contains("CrossIndustryInvoice") || content.Contains("CrossIndustryDocument"))
                {
                    mappedZugferdData = ZugferdCommonBLL.ReadZugferdFromXmlAndMap(vFilename);

                    if (mappedZugferdData != null)
                    {
                        item = ImportFromZugferd(mappedZugferdData, vFilename);

                        // Takes the guideline parameter element and strips the ID tags, e.g.
                        // "<ram:ID>urn:cen.eu:en16931:2017</ram:ID>" becomes
                        // "urn:cen.eu:en16931:2017".
                        ErechnungFormatVersion = 
                            Extensions.CleanUp(Helpers.GetValueFromXmlTag(content, "ram:GuidelineSpecifiedDocumentContextParameter"))?.Replace("<ram:ID>", "").Replace("</ram:ID>", "");

                    }
                    else
                    {
                        item = MapERechnungFile(vFilename);
                    }
                }
                else
                {
                    item = MapERechnungFile(vFilename);
                }
            }
            else
            {
                item = MapERechnungFile(vFilename);
            }

            return new Tuple<ErechnungImportViewItem, ZugferdMapped>(item, mappedZugferdData);
        }

        /// <summary>
        /// Builds the view item from mapped data: the invoice ID becomes the name and the invoice
        /// date becomes the date.
        /// </summary>
        private static ErechnungImportViewItem ImportFromZugferd(ZugferdMapped vZugferd, string vFilename)
        {
            return new ErechnungImportViewItem
            {
                Datum = vZugferd.Datum,
                Name = vZugferd.ID,
                Pfad = vFilename
            };
        }

        /// <summary>
        /// Fallback for unmapped files: the file name stands in for the invoice number and today's
        /// date for the invoice date.
        /// </summary>
        private static ErechnungImportViewItem MapERechnungFile(string vFilename)
        {
            return new ErechnungImportViewItem
            {
                Pfad = vFilename,
                Name = Path.GetFileName(vFilename),
                Datum = DateTime.Now.Date
            };
        }

        /// <summary>
        /// Creates and stores the ERechnung document. When a parsed Dokument exists, the user's
        /// edits to subject, number and date override the defaults. Recognised formats copy the
        /// parsed fields and may create customer, supplier and products. Manual mode fills
        /// addresses from the own company and the selected customer. Totals are calculated, the
        /// document is saved and the file attached, and bookings are added when requested.
        /// </summary>
        private async Task MakeERechnungAndBuchung(ErechnungImportViewItem pFile, Dictionary<string, Produkt> existingProductsDokument,
                                                    Dokument pDokument, bool pImportProducts, bool pImportCustomers, 
                                                      bool pImportZahlungen, bool pImportVerkäuferLieferanten)
        {
            // The number is reserved by raising the setting before the document exists; e.g. 42
            // goes to this document and the setting becomes 43. The raised value stays in memory
            // even if a later step throws.
            var vERechnungNummer = AppSettings.ERechnungnummer;
            AppSettings.ERechnungnummer = vERechnungNummer + 1;
            
            var vDok = DokumentDal.CreateDefault(DokumentTyp.ERechnung, vERechnungNummer, null, null, null, null, null, true);

            if (pDokument != null)
            { 
                vDok.Betreff = TbBetreff.Text;
                vDok.Name = TbRechName.Text;
                vDok.Datum = TbDatum.EditValue.ToDateTime();
            }

            // Manual mode uses the hand-entered list; otherwise the parsed document's positions
            // are taken over.
            vDok.Position = pDokument == null ? PositionList : pDokument.Position;
            
            if (ErechnungFormat == ERechnungFormat.XRechnung || ErechnungFormat == ERechnungFormat.ZUGFeRD)
            {
                vDok.Status = pDokument.Status;
                DokumentDal.CopyDokumentFields(vDok, pDokument);

                // Creates customer or supplier master data according to the two flags.
                ZugferdCommonBLL.CheckCustomerAndAdd(vDok, pImportCustomers, pImportVerkäuferLieferanten);

                if (pImportProducts)
                    ZugferdCommonBLL.SetPositionsProduktAndMakeIfNotExists(vDok, existingProductsDokument);
            }
            else
            {
                // Manual mode. The own company becomes the sender and the selected customer fills
                // the Zf* recipient fields. Without a selection, the address fields keep their
                // CreateDefault values.
                var kunde = cbKunde.SelectedItem as Kunde;

                if (kunde != null)
                {
                    vDok.Firma = AppSettings.MandantName;
                    vDok.KundeID = null;
                    vDok.AdrStrasse = AppSettings.MandantAnschrift;
                    vDok.AdrPlz = AppSettings.MandantPlz;
                    vDok.AdrOrt = AppSettings.MandantOrt;
                    vDok.AdrLand = AppSettings.MandantLand;
                    vDok.AdrPostfach = AppSettings.MandantPostfach;
                    vDok.Steuernummer = AppSettings.MandantSteuernummer;
                    vDok.GlobalID = AppSettings.MandantGlobalID;
                    vDok.GlobalIDSchema = AppSettings.MandantGlobalIDSchema;
                    
                    vDok.ZfName = kunde.KundenBezeichnung;
                    vDok.ZfUid = kunde.Uid;
                    vDok.ZfSteuernummer = kunde.Steuernummer;
                    vDok.ZfAnschrift = kunde.AdrStrasse;
                    vDok.ZfPostfach = kunde.AdrPostfach;
                    vDok.ZfPlz = kunde.AdrPlz;
                    vDok.ZfOrt = kunde.AdrOrt;
                    vDok.ZfLand = kunde.AdrLand;
                    vDok.ZfEmail = kunde.Email;
                    vDok.ZfTelefon = kunde.Telefon;
                    vDok.ZfIban = kunde.Iban;
                    vDok.ZfBic = kunde.Bic;
                    vDok.ZfElectronicAddress = kunde.Email2;
                    vDok.ZfGlobalID = kunde.GlobalID;
                    vDok.ZfGlobalIDSchema = kunde.GlobalIDSchema;

                    vDok.KundeZfID = kunde.ZfID;

                    // KundeID is linked only when the supplier option was chosen; otherwise the
                    // document stays unlinked.
                    if (pImportVerkäuferLieferanten)
                        vDok.KundeID = kunde.ID;
                }
            }

            // Totals are calculated before the document is stored, so the saved record carries
            // them.
            vDok.CalcAll();

            DokumentDal.Add(vDok);

            if (pFile != null)
            {
                // The attachment is added after DokumentDal.Add, because it refers to the stored
                // document. The Anhang text is appended only when attachments are kept in the
                // database. Update persists the document in both cases.
                var anhangDbTxt = await AnhangDal.AddAttachment(pFile.Pfad, vDok);

                if(AppSettings.SaveAttachmentsToDbERechnung)
                    vDok.Anhang = anhangDbTxt + ";";

                DokumentDal.Update(vDok);
            }

            
            // Bookings need the option checked and the Ultimate edition.
            if (pImportZahlungen && VersionSettings.HasUltimate)
                await AddBuchung(vDok, pFile);
        }

        /// <summary>
        /// Adds one booking per VAT entry of the document, e.g. an invoice with 19 % and 7 % items
        /// gives two bookings, each with its net amount, rate and VAT amount. The two account swaps
        /// cancel out, so Konto is always the first combo's text and GKonto the second's: expense
        /// and payment account for Ausgabe, payment and revenue account for Einnahme.
        /// </summary>
        private async Task AddBuchung(Dokument vDok, ErechnungImportViewItem pFile)
        {
            foreach (var uStItem in vDok.UStItemList)
            {
                var isEinnahme = rbEinnahme.IsChecked.GetValueOrDefault(false);

                var kto = isEinnahme ? cbAusgabeKategorieOrEinnahmeKonto.Text : cbAusgabeKontoOrEinnahmeKategorie.Text;
                var gKto = isEinnahme ? cbAusgabeKontoOrEinnahmeKategorie.Text : cbAusgabeKategorieOrEinnahmeKonto.Text;

                var buchung = new Buchung();

                buchung.Netto = uStItem.Netto;
                buchung.Ust = uStItem.Prozent;
                buchung.UstBetrag = uStItem.Betrag;
                // Datum records when the booking was made; BelegDatum comes from the voucher date
                // field.
                buchung.Datum = DateTime.Now;
                
                buchung.DokumentID = vDok.ID;
                buchung.BelegDatum = tbBelegDatum.EditValue.ToDateTime();

                buchung.Beleg = cbBeleg.Text;
                buchung.UstLand = cbUstLand.Text;
                buchung.Uid = tbUid.Text;
                buchung.Text = cbText.Text;
                
                var filePath = pFile?.Pfad;

                // The booking text ends up as the document name, replacing the value taken from
                // cbText.
                buchung.Text = vDok.Name;
                
                if (isEinnahme)
                {
                    buchung.Konto = gKto;
                    buchung.GKonto = kto;
                    buchung.Typ = (int)BuchungTyp.Einnahme;
                }
                else
                {
                    buchung.Konto = kto;
                    buchung.GKonto = gKto;
                    buchung.Typ = (int)BuchungTyp.Ausgabe;
                }

                // Each booking is stored together with the original file path as its voucher.
                await AusgabenUserControl.AddBeleg(filePath, buchung);
            }
        }

        /// <summary>
        /// Selects the grid row whose ID matches pos, or clears the selection for null; matching by
        /// ID relies on the unique IDs given out by BtnAddPosClick.
        /// </summary>
        private void SetCurrentItem(Position pos)
        {
            if (pos != null && PositionList != null)
            {
                var selPos = PositionList.FirstOrDefault(x => x.ID == pos.ID);

                GcUnbekanntPositions.CurrentItem = selPos;
            }
            else
            {
                GcUnbekanntPositions.CurrentItem = null;
            }
        }

        #region UnbekannterKunde

        /// <summary>
        /// Deletes the current manual position after a confirmation naming it; nothing happens
        /// without a selection.
        /// </summary>
        private void BtnDeletePosClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Position curPos = GcUnbekanntPositions.CurrentItem as Position;

                if (curPos != null)
                {
                    if (MessageBox.ShowQuestion(
                            string.Format(VertragWindowRes.SindSieSicher0ZuLöschen, curPos.Name),
                            VertragWindowRes.PositionLöschen) == MessageBoxResult.Yes)
                    {
                        PositionList?.Remove(curPos);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Builds a manual position from the editor fields. IDs are max+1, so they stay unique even
        /// after deletions. Errors are only logged, not shown.
        /// </summary>
        private void BtnAddPosClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var pos = new Position();

                pos.LastDateChanged = DateTime.Now;

                pos.Name = tbName.DisplayText.CleanUp();
                pos.Ustprozent = cbUst.EditValue.ToDecimal();

                if(PositionList.Any())
                    pos.ID = PositionList.Max(x=> x.ID) + 1;
                else
                    pos.ID = 1;

                pos.Menge = tbMenge.EditValue.ToDecimal();
                pos.Netto = tbBetragNetto.EditValue.ToDecimal();

                // Menge null counts as 1 and a null rate as 0; e.g. Netto 50, Menge 3, Ustprozent
                // 0.1 gives preis 150, Ustbetrag 15, Brutto 165.
                var preis = pos.Netto * (pos.Menge ?? 1);
                pos.Ustbetrag = preis * (pos.Ustprozent ?? 0);
                pos.Brutto = preis + (pos.Ustbetrag ?? 0);

                pos.RenewPreise();

                PositionList.Add(pos);
                SetCurrentItem(pos);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        #endregion

        #region XmlValidating

        /// <summary>
        /// Shows the XML in a modal 1200×800 browser window centred on this one, using the original
        /// file or the copy extracted from the PDF.
        /// </summary>
        private void BtnOpenXMLFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var path = ReadAndGetXmlFilePath();

                if (!string.IsNullOrWhiteSpace(path))
                {
                    var win = new Window
                    {
                        Owner = this,
                        Width = 1200,
                        Height = 800,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner

                    };

                    WebBrowser browser = new WebBrowser();
                    browser.Navigate(new Uri(path));

                    win.Content = browser;
                    
                    win.ShowDialog();
                }
                else
                {
                    MessageBox.ShowWarning("XML nicht gefunden!");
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
        /// Returns an .xml input unchanged. Otherwise it treats the input as a PDF and writes the
        /// first embedded attachment matching one of three exact names, tried in order, to the work
        /// path under that same name. Null means no input or no matching attachment. Each call
        /// writes the extracted file again, and both the viewer and validation use this method.
        /// </summary>
        private string ReadAndGetXmlFilePath()
        {
            string zugferdInvoiceXmlFilePath = null;

            var invoicePath = _filenameList?.FirstOrDefault();

            if (invoicePath != null)
            {
                if (invoicePath.ToLower().EndsWith(".xml"))
                {
                    zugferdInvoiceXmlFilePath = invoicePath;
                }
                else
                {
                    using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
                    {
                        processor.LoadDocument(invoicePath);

                        var fileAttachments = processor.Document.FileAttachments;

                        string zugferdInvoiceXml = "ZUGFeRD-invoice.xml";

                        PdfFileAttachment fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == zugferdInvoiceXml);

                        if (fileAttachment?.Data != null)
                        {
                            zugferdInvoiceXmlFilePath = Extensions.GetWorkPath(zugferdInvoiceXml);

                            File.WriteAllBytes(zugferdInvoiceXmlFilePath, fileAttachment.Data);
                        }
                        else
                        {
                            string invoiceXml = "zugferd-invoice.xml";

                            fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == invoiceXml);

                            if (fileAttachment?.Data != null)
                            {
                                zugferdInvoiceXmlFilePath = Extensions.GetWorkPath(invoiceXml);

                                File.WriteAllBytes(zugferdInvoiceXmlFilePath, fileAttachment.Data);

                            }
                            else
                            {
                                string facturXXml = "factur-x.xml";

                                fileAttachment = fileAttachments.FirstOrDefault(pX => pX.FileName == facturXXml);

                                if (fileAttachment?.Data != null)
                                {
                                    zugferdInvoiceXmlFilePath = Extensions.GetWorkPath(facturXXml);

                                    File.WriteAllBytes(zugferdInvoiceXmlFilePath, fileAttachment.Data);
                                }
                            }
                        }
                    }
                }
            }

            return zugferdInvoiceXmlFilePath;
        }

        /// <summary>
        /// Opens the BT field reference through the shell; errors are written to the console and
        /// rethrown.
        /// </summary>
        private void BtnOpenZugferdBtFelderLink(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://vendor.example/e-rechnung/zugferd/bt-felder") { UseShellExecute = true });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Opens the URN reference through the shell; errors are written to the console and
        /// rethrown.
        /// </summary>
        private void BtnOpenZugferdUrnLink(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://vendor.example/e-rechnung/zugferd/urn") { UseShellExecute = true });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Validates only recognised formats and only when an XML path is found. It shows a start
        /// message, runs the transforms, then shows the text report. pInvoiceFormatVersion, when
        /// given, overrides the combo's schema. The result tab is selected only when a non-empty
        /// report was produced.
        /// </summary>
        private async Task ValidateXml(string pInvoiceFormatVersion = null)
        {
            string validationRes = null;

            if (ErechnungFormat == ERechnungFormat.ZUGFeRD || ErechnungFormat == ERechnungFormat.XRechnung)
            {
                await _validationLock.WaitAsync();

                try
                {
                    var path = ReadAndGetXmlFilePath();

                    if (path != null)
                    {
                        var selectedSchema = CbSchemaValidation.SelectedItem as string;

                        ERechnungXmlDataControl.SetValidationTb("Validation started: " + 
                                                                  path + " (schema: " + selectedSchema + ")" + "\r\n" + 
                                                                  "...\r\n");

                        // The relative file name puts the report in the current working directory;
                        // every run overwrites it.
                        string vValidationResultTextFilePath = "validation_result.txt";

                        await ValidateXml(path, vValidationResultTextFilePath, selectedSchema, pInvoiceFormatVersion);

                        var textAsString = File.ReadAllText(vValidationResultTextFilePath);

                        ERechnungXmlDataControl.SetValidationTb("Validation ended:" + "\r\n");
                        ERechnungXmlDataControl.SetValidationTb(textAsString);
                        
                        validationRes = textAsString;
                    }
                }
                finally
                {
                    _validationLock.Release();
                }
            }

            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                ERechnungXmlDataControl.SetSelectedTab(!string.IsNullOrWhiteSpace(validationRes));
            });
        }

        /// <summary>
        /// Runs on the thread pool so the UI stays responsive. The first transform applies
        /// "&lt;schema&gt;.xslt" (e.g. "FACTUR-X_BASIC.xslt") to the invoice and writes an
        /// intermediate XML report. The second turns that report into plain text at pResultTxtFile.
        /// A given pFormatVersion replaces the selected schema.
        /// </summary>
        private async Task ValidateXml(string pInputXml, string pResultTxtFile, string pSelectedSchema, string pFormatVersion = null)
        {
            await Task.Run(() =>
            {
                var vHelper = new ValidationHelper();

                string vValidationPreResultXmlFile = "output.svrl.xml";

                if (pFormatVersion != null)
                    pSelectedSchema = GetSchemaByXmlProfile(pFormatVersion);

                string vSchemaXslt = pSelectedSchema + ".xslt";

                vHelper.SaxonXslt(pInputXml, vSchemaXslt, vValidationPreResultXmlFile);

                vHelper.SaxonXslt(vValidationPreResultXmlFile, "format-svrl-output-to-text.xsl", pResultTxtFile);
            });
        }

        /// <summary>
        /// Changing the schema reruns validation under a wait cursor; since this is async void, its
        /// errors are caught and shown here.
        /// </summary>
        private async void CbSchemaValidation_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await ValidateXml();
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
        /// Maps five exact, case-sensitive profile identifiers to schema names that equal the
        /// combo's items, e.g. "urn:cen.eu:en16931:2017" becomes "FACTUR-X_EN16931". Any other
        /// value, including null, empty or XRechnung profiles, gives "EN16931-CII", so SelectedItem
        /// always receives a listed entry.
        /// </summary>
        private static string GetSchemaByXmlProfile(string pFormatVersion)
        {
            var vSchemaXslt = "EN16931-CII";

            if (!string.IsNullOrWhiteSpace(pFormatVersion))
            {
                if (pFormatVersion == "urn:factur-x.eu:1p0:minimum")
                    vSchemaXslt = "FACTUR-X_MINIMUM";

                else if (pFormatVersion == "urn:factur-x.eu:1p0:basicwl")
                    vSchemaXslt = "FACTUR-X_BASIC-WL";

                else if (pFormatVersion == "urn:cen.eu:en16931:2017#compliant#urn:factur-x.eu:1p0:basic")
                    vSchemaXslt = "FACTUR-X_BASIC";

                else if (pFormatVersion == "urn:cen.eu:en16931:2017#conformant#urn:factur-x.eu:1p0:extended")
                    vSchemaXslt = "FACTUR-X_EXTENDED";

                else if (pFormatVersion == "urn:cen.eu:en16931:2017")
                    vSchemaXslt = "FACTUR-X_EN16931";
            }

            return vSchemaXslt;
        }

        #endregion
    }
}
