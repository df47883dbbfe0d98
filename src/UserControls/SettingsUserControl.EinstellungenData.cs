/*
 * Settings control that fills its path, namespace and connection-string boxes from the static
 * EinstellungenData and then keeps licence-dependent visibility properties in step with it. The
 * constructor subscribes to EinstellungenViewModel.EinstellungenDataChanged, and
 * EinstellungenChanged turns each settings change into PropertyChanged notifications for the bound
 * flags. The text and chart-of-accounts imports both follow one pattern: load all database rows,
 * read a JSON list from a user-chosen file, match each imported entry by exact Name, overwrite a
 * match field by field, or build and save a new row. Exports only pass the chosen file path to
 * LinqToSqlSupport. ValidatePath turns a typed path into a full local path or an empty string,
 * with error text returned through out parameters.
 */
using DevExpress.XtraBars;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using SelteFen.Code;
using SelteFen.Code.Berkely;
using SelteFen.Code.ERechnung;
using SelteFen.Code.Lizenz;
using SelteFen.Code.Localize;
using SelteFen.Code.Models;
using SelteFen.Code.Rabatt;
using SelteFen.Code.Registrierkasse;
using SelteFen.Code.Registrierkasse.Dep412;
using SelteFen.Code.Registrierkasse.Dep9300;
using SelteFen.Code.Version;
using SelteFen.DbContext;
using SelteFen.Entities;
using SelteFen.Halper;
using SelteFen.Halper.UmsatzsteuerTypPflichten;
using SelteFen.Printing.Erechnung.Model;
using SelteFen.subwindows.GridWindows;
using SelteFen.subwindows.GridWindows.CodesListe;
using SelteFen.subwindows.GridWindows.Einheit;
using SelteFen.subwindows.GridWindows.ZahlungsStatuseControl;
using SelteFen.subwindows.UpdateWindows;
using SelteFen.SubWindows;
using SelteFen.Validations;
using LogicNP.CryptoLicensing;
using Microsoft.Win32;
using MixERP.Net.VCards.Serializer;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl : UserControl, INotifyPropertyChanged
    {
        private XtraReport _currentReport;
        private XtraReport _currentReportMahnung;
        private bool _isDirty;
        private bool isDataNormModePreviousValue;

        // RTF columns
        private bool _haupttextRtfChanged;
        private bool _kopftextRtfChanged;
        private bool _extratextRtfChanged;
        private bool _schlusstextRtfChanged;
        private bool _emailtbChanged;

        /// <summary>
        /// A new dialog is created on every text-import click and kept in this field, so after the
        /// dialog closes it still holds the last chosen file name.
        /// </summary>
        private OpenFileDialog vOfdImportTexte;

        // RTF columns
        private bool _haupttextMahnungRtfChanged;
        private bool _kopftextMahnungRtfChanged;
        private bool _extratextMahnungRtfChanged;
        private bool _schlusstextMahnungRtfChanged;
        private bool _emailMahnungtbChanged;

        // Kontentplan
        private OpenFileDialog _ofdImportKonten;
        /// <summary>
        /// Replaced on every export click, like _ofdImportKonten on every import click; only the
        /// FileName of a confirmed dialog is used.
        /// </summary>
        private SaveFileDialog _sfdExportKonten;

        // Load Flag
        private bool _isLoading;

        /// <summary>
        /// The field assignments share one try block, so an exception in any of them skips the rest
        /// and is reported by MessageBoxes.HandleException. The event subscription, LocalDB
        /// connection string and backup-path visibility after the catch still run in that case.
        /// </summary>
        public SettingsUserControl()
        {
            // Stays true through InitializeComponent and all initial assignments and is cleared
            // only as the last step, so anything that reads it during construction sees the
            // loading state.
            _isLoading = true;

            // Must come first, because every named control used below is created here.
            InitializeComponent();

            // Every method logs "-->" on entry and "<--" on exit, so log lines can be paired per
            // call.
            Framework.LogInformation("-->");

            try
            {
                // ZugferdNamespaceKosit reads this text box directly, so its value depends on what
                // is set here.
                ZugferdKositStandardNamespace.Text = EinstellungenData.ZugferdKositStandardNamespace;

                // Subscribe to the grid's keyboard focus changes
                DokumentZeilenSelectControl.DokumentGrid.IsKeyboardFocusWithinChanged += (s, e) =>
                {
                    // The focus event fires both when focus enters the grid and when it leaves, so
                    // the caption changes only on entry. For example, a current Dokumenttype with
                    // Caption "Rechnung" gives "Texte - Rechnung"; no current item, or an item of
                    // another type, gives "Zeilen".
                    if (DokumentZeilenSelectControl.DokumentGrid.IsKeyboardFocusWithin)
                    {
                        // If the grid gains focus, update the title
                        dpTexte.Caption = DokumentZeilenSelectControl.DokumentGrid.CurrentItem is Dokumenttype dokumenttype
                            ? $"Texte - {dokumenttype.Caption}" : "Zeilen";
                    }
                };

                // Subscribe to the grid's FocusedRowChanged event
                DokumentZeilenSelectControl.FocusChanged += (s, e) =>
                {
                    // Update the title of dpTexte
                    dpTexte.Caption = DokumentZeilenSelectControl.DokumentGrid.CurrentItem is Dokumenttype dokumenttype
                        ? $"Texte - {dokumenttype.Caption}" : "Zeilen";
                };

                // String interpolation turns a null setting into an empty string, so the box shows
                // nothing instead of receiving null; the AgbsPath assignment below is passed
                // through without interpolation.
                tbAttachmentsVerzeichnis.Text = $"{EinstellungenData.AttachmentsDirectory}";

                tbBelegeVerzeichnis.Text = $"{EinstellungenData.BelegeDokumentDirectory}";

                tbSicherungVerzeichnisPfad.Text = $"{EinstellungenData.SicherungDirectory}";

                tbERechnungVerzeichnis.Text = $"{EinstellungenData.ZugferdFileDirectory}";

                tbAgbsPath.Text = EinstellungenData.AgbsPath;

            }
            catch (Exception ex)
            {
                // Any failure while filling the boxes is shown to the user and does not stop the
                // control from being constructed.
                MessageBoxes.HandleException(ex);
            }

            // From here on, every change in the view model's settings data re-raises
            // PropertyChanged for the edition and visibility properties through
            // EinstellungenChanged.
            EinstellungenViewModel.EinstellungenDataChanged += EinstellungenChanged;

            // The connection string has to be in the box before AddVisibleForSqlLocaldb runs,
            // because that method decides from the box's text.
            TeSqlLocalDConnString.Text = SqlLocalDb.GetMssqlLocaldbConnectionString();

            // Shows or hides the backup-path controls according to the connection string loaded
            // just above.
            AddVisibleForSqlLocaldb();

            // Construction is finished, so later changes count as user input.
            _isLoading = false;

            Framework.LogInformation("<--");
        }

        /// <summary>
        /// Gives each document-type row a height of 30 when the Standard, Premium or Ultimate flag
        /// for that type is set, and a height of 0 otherwise, which collapses the row. For example,
        /// if only the Premium reminder flag is true, rowMahnung is 30 high and a type with all
        /// three flags false disappears from the grid.
        /// </summary>
        private void ShowRow()
        {
            rowAngebot.Height = EinstellungenData.EasyFirmaStandard_Angebot || EinstellungenData.EasyFirmaPremium_Angebot || EinstellungenData.EasyFirmaUltimate_Angebot ? new GridLength(30) : new GridLength(0);
            rowRechnung.Height = EinstellungenData.EasyFirmaStandard_Rechnung || EinstellungenData.EasyFirmaPremium_Rechnung || EinstellungenData.EasyFirmaUltimate_Rechnung ? new GridLength(30) : new GridLength(0);
            rowAuftrag.Height = EinstellungenData.EasyFirmaStandard_Auftrag || EinstellungenData.EasyFirmaPremium_Auftrag || EinstellungenData.EasyFirmaUltimate_Auftrag ? new GridLength(30) : new GridLength(0);
            rowLieferschein.Height = EinstellungenData.EasyFirmaStandard_Lieferschein || EinstellungenData.EasyFirmaPremium_Lieferschein || EinstellungenData.EasyFirmaUltimate_Lieferschein ? new GridLength(30) : new GridLength(0);
            rowGutschrift.Height = EinstellungenData.EasyFirmaStandard_Gutschrift_Stornorechnung || EinstellungenData.EasyFirmaPremium_Gutschrift_Stornorechnung || EinstellungenData.EasyFirmaUltimate_Gutschrift_Stornorechnung ? new GridLength(30) : new GridLength(0);
            rowKunde.Height = EinstellungenData.EasyFirmaStandard_Kunde || EinstellungenData.EasyFirmaPremium_Kunde || EinstellungenData.EasyFirmaUltimate_Kunde ? new GridLength(30) : new GridLength(0);
            rowProdukt.Height = EinstellungenData.EasyFirmaStandard_Produkt || EinstellungenData.EasyFirmaPremium_Produkt || EinstellungenData.EasyFirmaUltimate_Produkt ? new GridLength(30) : new GridLength(0);
            rowVertrag.Height = EinstellungenData.EasyFirmaStandard_Vertrag || EinstellungenData.EasyFirmaPremium_Vertrag || EinstellungenData.EasyFirmaUltimate_Vertrag ? new GridLength(30) : new GridLength(0);
            rowBestellung.Height = EinstellungenData.EasyFirmaStandard_Bestellung || EinstellungenData.EasyFirmaPremium_Bestellung || EinstellungenData.EasyFirmaUltimate_Bestellung ? new GridLength(30) : new GridLength(0);
            rowMahnung.Height = EinstellungenData.EasyFirmaStandard_Mahnung || EinstellungenData.EasyFirmaPremium_Mahnung || EinstellungenData.EasyFirmaUltimate_Mahnung ? new GridLength(30) : new GridLength(0);
            rowBriefe.Height = EinstellungenData.EasyFirmaStandard_Brief || EinstellungenData.EasyFirmaPremium_Brief || EinstellungenData.EasyFirmaUltimate_Brief ? new GridLength(30) : new GridLength(0);
            rowWareneingang.Height = EinstellungenData.EasyFirmaStandard_Wareneingang || EinstellungenData.EasyFirmaPremium_Wareneingang || EinstellungenData.EasyFirmaUltimate_Wareneingang ? new GridLength(30) : new GridLength(0);
            rowOffenerAuftrag.Height = EinstellungenData.EasyFirmaStandard_Offener_Auftrag || EinstellungenData.EasyFirmaPremium_Offener_Auftrag || EinstellungenData.EasyFirmaUltimate_Offener_Auftrag ? new GridLength(30) : new GridLength(0);

        }

        /// <summary>
        /// The check ignores case because the text is lower-cased first. A string such as
        /// "...;AttachDbFilename=C:\Daten\firma.mdf" shows Btn and the backup path parameters; a
        /// string without that key hides them. Visibility.Hidden keeps the button's layout space,
        /// unlike Collapsed.
        /// </summary>
        private void AddVisibleForSqlLocaldb()
        {
            Framework.LogInformation("-->");
            if (TeSqlLocalDConnString.Text.ToLower().Contains("attachdbfilename="))
            {
                Btn.Visibility = System.Windows.Visibility.Visible;

                ShowBackupPathParams();
            }
            else
            {
                Btn.Visibility = System.Windows.Visibility.Hidden;

                HideBackupPathParams();
            }
            Framework.LogInformation("<--");
        }

        #region Überprüfen der TextBoxen

        /// <summary>
        /// Instance event of this control, separate from the static
        /// EinstellungenViewModel.EinstellungenDataChanged that the constructor subscribes to.
        /// </summary>
        public event EventHandler EinstellungenDataChanged;

        /// <summary>
        /// Returns the normalised full path on success and leaves both tooltip values null. On
        /// failure it returns an empty string, with a short message in tooltipValue and the full
        /// exception text in tooltipValueEx. Callers can therefore test the result for emptiness.
        /// </summary>
        public string ValidatePath(string path, out string tooltipValue, out string tooltipValueEx)
        {
            Framework.LogInformation($"--> path:{path}");
            // Out parameters have to be assigned on every path; null here is what a successful
            // call leaves behind.
            tooltipValue = null;
            tooltipValueEx = null;
            // Überprüfen des Pfads
            if (string.IsNullOrEmpty(path))
            {
                // Wenn der Pfad einfach nur leer gelassen ist
                tooltipValue = "Der Pfad darf nicht leer sein";
                tooltipValueEx = "";
                // An empty or null path gives an empty string, not null, with a message but an
                // empty detail text.
                return "";
            }
            // new Uri accepts only absolute paths and resolves dot segments, so "C:\Temp\..\Daten"
            // becomes "C:\Daten" before GetFullPath. A relative input such as "Daten" throws
            // UriFormatException and is rejected, not resolved against the working directory.
            try
            {
                // Versuchen den Pfad zu "normalisieren"
                path = Path.GetFullPath(new Uri(path).LocalPath);
                Framework.LogInformation($"<-- path:{path}");
                return path;
            }
            catch (UriFormatException ex)
            {
                // Beim "normalisieren" des Pfads ist ein Fehler aufgetreten
                tooltipValue = ex.Message;
                // Invalid URI format: the exception message goes to the tooltip and the full text,
                // with its stack trace, goes to the detail value.
                tooltipValueEx = ex.ToString();
            }
            catch (ArgumentNullException ex)
            {
                // Beim "normalisieren" des Pfads ist ein Fehler aufgetreten
                tooltipValue = ex.Message;
                // Handled the same way as a format error.
                tooltipValueEx = ex.ToString();
            }
            catch (Exception ex)
            {
                // Beim "normalisieren" des Pfads ist ein Fehler aufgetreten
                tooltipValue = ex.Message;
                // Any other failure, for example GetFullPath refusing a path that is too long,
                // also gets a German note. The note says long paths are often lost under the main
                // path settings and that those settings are enough.
                tooltipValueEx = ex.ToString() + " Hinweis: In Einstellungen, unter Pfade, geht eine Pfadangabe oft schon " +
                                                 "über 260 Zeichen verloren. Eine Eingabe ist deshalb hier nicht nötig, die Haupt-" +
                                                 "pfade in Einstellungen sind ausreichend.";
            }
            // Logged as an error. Because path is reassigned only on success, this logs the input
            // exactly as given.
            Framework.LogError($"<-- path:{path} tooltipValue:{tooltipValue} tooltipValueEx:{tooltipValueEx}");
            return "";
        }

        #endregion

        #region Texte

        /// <summary>
        /// Imports document texts from a JSON file. Imported entries are matched by Name against
        /// the rows from GetListDokumenttype. A match has its text, RTF and translation fields
        /// overwritten on that loaded object, and an unmatched entry becomes a new Dokumenttype
        /// saved through SaveDokumenttypeNew. If the dialog is cancelled, nothing is read or
        /// changed.
        /// </summary>
        private void OnImportDokumentTexteClicked(object sender, RoutedEventArgs e)
        {
            Framework.LogInformation("-->");

            // Default name "texte" and the JSON filter suggest the file that the export below
            // produces.
            vOfdImportTexte = new OpenFileDialog();
            vOfdImportTexte.FileName = "texte";
            vOfdImportTexte.DefaultExt = ".json";
            vOfdImportTexte.Filter = "Json documents (.json)|*.json";

            // Show open file dialog box
            bool? result = vOfdImportTexte.ShowDialog();

            // Process open file dialog box results
            if (result != true) { Framework.LogInformation("<--"); return; }

            // All rows are loaded once before the loop, and rows created during the import are not
            // added to this list. Two imported entries with the same new Name therefore both
            // create a new record.
            var vListAllIstTexte = LinqToSqlSupport.GetListDokumenttype();

            string vFilepath = vOfdImportTexte.FileName;
            // Deserialised as a list of the same Dokumenttype entity, so the file has the shape
            // that SaveDokumenttypeToFile writes.
            var vListImportIstTexte = JsonHelper.LoadJson<List<Dokumenttype>>(vFilepath);

            // Durchlaufe alle Einträge in der Import-Liste
            foreach (var vImport in vListImportIstTexte)
            {
                // Überprüfe, ob der Eintrag in der IstTexte-Liste vorhanden ist
                var vExist = vListAllIstTexte.FirstOrDefault(e1 => e1.Name == vImport.Name);
                // Name is compared with ==, which is exact and case-sensitive, and the first match
                // wins. An imported "rechnung" does not match an existing "Rechnung" and creates a
                // new record.
                if (vExist != null)
                {
                    // Every field is copied without a null check, so a property missing or null in
                    // the JSON clears the existing value.
                    vExist.Brieftext = vImport.Brieftext;
                    vExist.Email = vImport.Email;
                    vExist.Bedingungen = vImport.Bedingungen;
                    vExist.Introduction = vImport.Introduction;
                    vExist.Closing = vImport.Closing;
                    vExist.Postscript = vImport.Postscript;
                    vExist.Licence = vImport.Licence;
                    vExist.FixTestForProfessionals = vImport.FixTestForProfessionals;
                    vExist.Footer = vImport.Footer;
                    vExist.Beitext = vImport.Beitext;
                    vExist.Beitext2 = vImport.Beitext2;
                    vExist.Text1 = vImport.Text1;
                    vExist.Text2 = vImport.Text2;
                    vExist.Autotextstart = vImport.Autotextstart;

                    // Each text is stored as three values, the RTF content, its plain-text form
                    // and the UseRtf flag, and they are copied together so that the flag always
                    // describes the content taken over.
                    vExist.TextintroductionRtf = vImport.TextintroductionRtf;
                    vExist.TextintroductionPlainText = vImport.TextintroductionPlainText;
                    vExist.TextintroductionUseRtf = vImport.TextintroductionUseRtf;

                    vExist.TextClosingRtf = vImport.TextClosingRtf;
                    vExist.TextClosingPlainText = vImport.TextClosingPlainText;
                    vExist.TextClosingUseRtf = vImport.TextClosingUseRtf;

                    vExist.TextPostscriptRtf = vImport.TextPostscriptRtf;
                    vExist.TextPostscriptPlainText = vImport.TextPostscriptPlainText;
                    vExist.TextPostscriptUseRtf = vImport.TextPostscriptUseRtf;

                    vExist.TextFooterRtf = vImport.TextFooterRtf;
                    vExist.TextFooterPlainText = vImport.TextFooterPlainText;
                    vExist.TextFooterUseRtf = vImport.TextFooterUseRtf;

                    vExist.TextBeitextRtf = vImport.TextBeitextRtf;
                    vExist.TextBeitextPlainText = vImport.TextBeitextPlainText;
                    vExist.TextBeitextUseRtf = vImport.TextBeitextUseRtf;

                    vExist.TextBeitext2Rtf = vImport.TextBeitext2Rtf;
                    vExist.TextBeitext2PlainText = vImport.TextBeitext2PlainText;
                    vExist.TextBeitext2UseRtf = vImport.TextBeitext2UseRtf;


                    vExist.TextText1conRtf = vImport.TextText1conRtf;
                    vExist.TextText1PlainText = vImport.TextText1PlainText;
                    vExist.TextText1UseRtf = vImport.TextText1UseRtf;

                    vExist.TextText2conRtf = vImport.TextText2conRtf;
                    vExist.TextText2PlainText = vImport.TextText2PlainText;
                    vExist.TextText2UseRtf = vImport.TextText2UseRtf;


                    vExist.TextBriefbetreffRtf = vImport.TextBriefbetreffRtf;
                    vExist.TextBriefbetreffPlainText = vImport.TextBriefbetreffPlainText;
                    vExist.TextBriefbetreffUseRtf = vImport.TextBriefbetreffUseRtf;

                    vExist.TextBriefColumnRtf = vImport.TextBriefColumnRtf;
                    vExist.TextBriefColumnPlainText = vImport.TextBriefColumnPlainText;
                    vExist.TextBriefColumnUseRtf = vImport.TextBriefColumnUseRtf;


                    vExist.TextofferConclusionRtf = vImport.TextofferConclusionRtf;
                    vExist.TextofferConclusionPlainText = vImport.TextofferConclusionPlainText;
                    vExist.TextofferConclusionUseRtf = vImport.TextofferConclusionUseRtf;

                    vExist.TextofferConclusion2Rtf = vImport.TextofferConclusion2Rtf;
                    vExist.TextofferConclusion2PlainText = vImport.TextofferConclusion2PlainText;
                    vExist.TextofferConclusion2UseRtf = vImport.TextofferConclusion2UseRtf;

                    vExist.TextFehlendeBezeichnung = vImport.TextFehlendeBezeichnung;
                    vExist.TextFehlendeUst = vImport.TextFehlendeUst;
                    vExist.TextFehlenderPreis = vImport.TextFehlenderPreis;

                    vExist.TextBriefbetreffRtf = vImport.TextBriefbetreffRtf;
                    vExist.TextBriefbetreffPlainText = vImport.TextBriefbetreffPlainText;
                    vExist.TextBriefbetreffUseRtf = vImport.TextBriefbetreffUseRtf;

                    vExist.TextBriefColumnRtf = vImport.TextBriefColumnRtf;
                    vExist.TextBriefColumnPlainText = vImport.TextBriefColumnPlainText;
                    vExist.TextBriefColumnUseRtf = vImport.TextBriefColumnUseRtf;

                    vExist.TextofferConclusionRtf = vImport.TextofferConclusionRtf;
                    vExist.TextofferConclusionPlainText = vImport.TextofferConclusionPlainText;
                    vExist.TextofferConclusionUseRtf = vImport.TextofferConclusionUseRtf;

                    vExist.TextofferConclusion2Rtf = vImport.TextofferConclusion2Rtf;
                    vExist.TextofferConclusion2PlainText = vImport.TextofferConclusion2PlainText;
                    vExist.TextofferConclusion2UseRtf = vImport.TextofferConclusion2UseRtf;

                    vExist.TextFehlendeBezeichnung = vImport.TextFehlendeBezeichnung;
                    vExist.TextFehlendeUst = vImport.TextFehlendeUst;
                    vExist.TextFehlenderPreis = vImport.TextFehlenderPreis;

                    // Ensures that a translation object exists before values are copied into it. A
                    // row without one gets an empty CodeUebersetzung even when the import has
                    // none.
                    if (vExist.CodeUebersetzung == null)
                        vExist.CodeUebersetzung = new CodeUebersetzung();

                    // Without imported translations, the existing translation values are kept
                    // unchanged.
                    if (vImport.CodeUebersetzung != null)
                    {
                        vExist.CodeUebersetzung.KopftextclubRtf = vImport.CodeUebersetzung.KopftextclubRtf;
                        vExist.CodeUebersetzung.KopftextclubPlainText = vImport.CodeUebersetzung.KopftextclubPlainText;
                        vExist.CodeUebersetzung.KopftextclubUseRtf = vImport.CodeUebersetzung.KopftextclubUseRtf;

                        vExist.CodeUebersetzung.NamensfunctionsclubRtf = vImport.CodeUebersetzung.NamensfunctionsclubRtf;
                        vExist.CodeUebersetzung.NamensfunctionsclubPlainText = vImport.CodeUebersetzung.NamensfunctionsclubPlainText;
                        vExist.CodeUebersetzung.NamensfunctionsclubUseRtf = vImport.CodeUebersetzung.NamensfunctionsclubUseRtf;

                        vExist.CodeUebersetzung.KopftextcodesRtf = vImport.CodeUebersetzung.KopftextcodesRtf;
                        vExist.CodeUebersetzung.KopftextcodesPlainText = vImport.CodeUebersetzung.KopftextcodesPlainText;
                        vExist.CodeUebersetzung.KopftextcodesUseRtf = vImport.CodeUebersetzung.KopftextcodesUseRtf;

                        vExist.CodeUebersetzung.NamensfunctionscodeRtf = vImport.CodeUebersetzung.NamensfunctionscodeRtf;
                        vExist.CodeUebersetzung.NamensfunctionscodePlainText = vImport.CodeUebersetzung.NamensfunctionscodePlainText;
                        vExist.CodeUebersetzung.NamensfunctionscodeUseRtf = vImport.CodeUebersetzung.NamensfunctionscodeUseRtf;
                    }


                }
                else
                {
                    // Neuen Eintrag in der IstTexte-Liste anlegen
                    var vNewDokument = new Dokumenttype
                    {
                        Name = vImport.Name,
                        Brieftext = vImport.Brieftext,
                        Email = vImport.Email,
                        Bedingungen = vImport.Bedingungen,
                        Introduction = vImport.Introduction,
                        Closing = vImport.Closing,
                        Postscript = vImport.Postscript,
                        Autotextstart = vImport.Autotextstart,
                        Licence = vImport.Licence,
                        FixTestForProfessionals = vImport.FixTestForProfessionals,
                        Footer = vImport.Footer,
                        Beitext = vImport.Beitext,
                        Beitext2 = vImport.Beitext2,
                        Text1 = vImport.Text1,
                        Text2 = vImport.Text2,

                        TextintroductionRtf = vImport.TextintroductionRtf,
                        TextintroductionPlainText = vImport.TextintroductionPlainText,
                        TextintroductionUseRtf = vImport.TextintroductionUseRtf,

                        TextClosingRtf = vImport.TextClosingRtf,
                        TextClosingPlainText = vImport.TextClosingPlainText,
                        TextClosingUseRtf = vImport.TextClosingUseRtf,

                        TextPostscriptRtf = vImport.TextPostscriptRtf,
                        TextPostscriptPlainText = vImport.TextPostscriptPlainText,
                        TextPostscriptUseRtf = vImport.TextPostscriptUseRtf,

                        TextFooterRtf = vImport.TextFooterRtf,
                        TextFooterPlainText = vImport.TextFooterPlainText,
                        TextFooterUseRtf = vImport.TextFooterUseRtf,

                        TextBeitextRtf = vImport.TextBeitextRtf,
                        TextBeitextPlainText = vImport.TextBeitextPlainText,
                        TextBeitextUseRtf = vImport.TextBeitextUseRtf,

                        TextBeitext2Rtf = vImport.TextBeitext2Rtf,
                        TextBeitext2PlainText = vImport.TextBeitext2PlainText,
                        TextBeitext2UseRtf = vImport.TextBeitext2UseRtf,

                        TextText1conRtf = vImport.TextText1conRtf,
                        TextText1PlainText = vImport.TextText1PlainText,
                        TextText1UseRtf = vImport.TextText1UseRtf,

                        TextText2conRtf = vImport.TextText2conRtf,
                        TextText2PlainText = vImport.TextText2PlainText,
                        TextText2UseRtf = vImport.TextText2UseRtf,

                        TextofferConclusionRtf = vImport.TextofferConclusionRtf,
                        TextofferConclusionPlainText = vImport.TextofferConclusionPlainText,
                        TextofferConclusionUseRtf = vImport.TextofferConclusionUseRtf,

                        TextofferConclusion2Rtf = vImport.TextofferConclusion2Rtf,
                        TextofferConclusion2PlainText = vImport.TextofferConclusion2PlainText,
                        TextofferConclusion2UseRtf = vImport.TextofferConclusion2UseRtf,

                        TextBriefbetreffRtf = vImport.TextBriefbetreffRtf,
                        TextBriefbetreffPlainText = vImport.TextBriefbetreffPlainText,
                        TextBriefbetreffUseRtf = vImport.TextBriefbetreffUseRtf,

                        TextBriefColumnRtf = vImport.TextBriefColumnRtf,
                        TextBriefColumnPlainText = vImport.TextBriefColumnPlainText,
                        TextBriefColumnUseRtf = vImport.TextBriefColumnUseRtf,

                        TextFehlendeBezeichnung = vImport.TextFehlendeBezeichnung,
                        TextFehlendeUst = vImport.TextFehlendeUst,
                        TextFehlenderPreis = vImport.TextFehlenderPreis,

                        CodeUebersetzung = vImport.CodeUebersetzung ?? new CodeUebersetzung()
                    };

                    // The new row takes the imported CodeUebersetzung object itself, or an empty
                    // one when the import has none, so it is never saved with null translations.
                    LinqToSqlSupport.SaveDokumenttypeNew(vNewDokument);
                }
            }

            Framework.LogInformation("Texte importiert");

            Framework.LogInformation("<--");
        }

        /// <summary>
        /// Exports all document texts to a JSON file of the user's choice;
        /// LinqToSqlSupport.SaveDokumenttypeToFile does the writing, and a cancelled dialog writes
        /// nothing.
        /// </summary>
        private void OnExportDokumentTexteClicked(object sender, RoutedEventArgs e)
        {
            Framework.LogInformation("-->");
            var sfdExportTexte = new SaveFileDialog();
            sfdExportTexte.FileName = "texte";
            sfdExportTexte.DefaultExt = ".json";
            sfdExportTexte.Filter = "Json documents (.json)|*.json";

            // Show save file dialog box
            bool? result = sfdExportTexte.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Taken only after a confirmed dialog, so SaveDokumenttypeToFile always receives
                // the name the user chose.
                var vFilePath = sfdExportTexte.FileName;

                LinqToSqlSupport.SaveDokumenttypeToFile(vFilePath);
            }
            Framework.LogInformation("<--");
        }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The properties below read EinstellungenData on every get and keep no value of their own.
        /// Bindings only see a settings change through the notifications raised here.
        /// </summary>
        private void EinstellungenChanged(object sender, EventArgs e)
        {
            Framework.LogInformation("-->");
            OnPropertyChanged(nameof(IsEasyFirmaStandardEnabled));
            OnPropertyChanged(nameof(IsEasyFirmaPremiumEnabled));
            OnPropertyChanged(nameof(IsEasyFirmaUltimateEnabled));
            OnPropertyChanged(nameof(ShowRechnungskreise));
            OnPropertyChanged(nameof(ShowERechnung));
            OnPropertyChanged(nameof(ShowFe));
            OnPropertyChanged(nameof(ShowUb20));
            OnPropertyChanged(nameof(ShowZugferd));
            OnPropertyChanged(nameof(ShowZugferdKenBind));
            OnPropertyChanged(nameof(ShowDatev));
            Framework.LogInformation("<--");
        }
        
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// LayoutControlROData.EnsureNoLabelContent runs on this control before every notification.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            Framework.LogInformation("-->");
            LayoutControlROData.EnsureNoLabelContent(this);

            // The null-conditional call skips the event safely when no binding has subscribed yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            Framework.LogInformation("<--");
        }

        // Einige Werte aus den Einstellungen

        public bool IsEasyFirmaStandardEnabled => EinstellungenData.EasyFirmaStandard;
        /// <summary>
        /// Edition flags read straight from the settings for binding; each get returns the current
        /// value.
        /// </summary>
        public bool IsEasyFirmaPremiumEnabled => EinstellungenData.EasyFirmaPremium;
        public bool IsEasyFirmaUltimateEnabled => EinstellungenData.EasyFirmaUltimate;

        /// <summary>
        /// True as soon as any edition has the invoice document type enabled; the e-invoice
        /// properties build on this.
        /// </summary>
        public bool ShowRechnungskreise =>
            EinstellungenData.EasyFirmaStandard_Rechnung
         || EinstellungenData.EasyFirmaPremium_Rechnung
         || EinstellungenData.EasyFirmaUltimate_Rechnung;

        /// <summary>
        /// Needs invoices plus at least one e-invoice format. For example, with an invoice flag set
        /// and only Peppol enabled, ShowERechnung is true while ShowFe, ShowUb20 and ShowZugferd
        /// stay false.
        /// </summary>
        public bool ShowERechnung =>
            ShowRechnungskreise
         && (EinstellungenData.ERechnungUseCreateFE
         || EinstellungenData.ERechnungUseCreateUB20
         || EinstellungenData.ERechnungUseCreatePeppol
         || EinstellungenData.ERechnungUseCreateZugferd);

        /// <summary>
        /// Each format-specific flag also requires ShowERechnung, so none can be true when invoices
        /// are switched off.
        /// </summary>
        public bool ShowFe => ShowERechnung && EinstellungenData.ERechnungUseCreateFE;
        public bool ShowUb20 => ShowERechnung && EinstellungenData.ERechnungUseCreateUB20;
        public bool ShowZugferd => ShowERechnung && EinstellungenData.ERechnungUseCreateZugferd;
        /// <summary>
        /// Shared by the ZUGFeRD and FE formats: true when either of them is enabled.
        /// </summary>
        public bool ShowZugferdKenBind => ShowERechnung
            && (EinstellungenData.ERechnungUseCreateZugferd
            || EinstellungenData.ERechnungUseCreateFE);
        /// <summary>
        /// Depends on the text box content, not on EinstellungenData; whitespace alone counts as
        /// empty.
        /// </summary>
        public bool ZugferdNamespaceKosit =>
            !string.IsNullOrWhiteSpace(ZugferdKositStandardNamespace.Text);

        /// <summary>
        /// Only the Premium and Ultimate editions have a DATEV flag, so the Standard edition never
        /// shows it.
        /// </summary>
        public bool ShowDatev =>
            EinstellungenData.EasyFirmaPremium_Datev
         || EinstellungenData.EasyFirmaUltimate_Datev;

        #endregion

        #region RadTab Export & Import Kontenplan

        /// <summary>
        /// Imports the chart of accounts from JSON in the same way as the text import. Entries are
        /// matched by exact, case-sensitive Name against GetListIstKonto; matches are overwritten
        /// in memory and new ones are saved with SaveIstKontoNew. Afterwards LoadIstCodeNummern
        /// refills the account text boxes from the database.
        /// </summary>
        private void OnImportKontenplanClicked(object sender, RoutedEventArgs e)
        {
            Framework.LogInformation("-->");
            _ofdImportKonten = new OpenFileDialog();

            _ofdImportKonten.FileName = "kontenplan";
            _ofdImportKonten.DefaultExt = ".json";
            _ofdImportKonten.Filter = "Json documents (.json)|*.json";

            // Show open file dialog box
            bool? result = _ofdImportKonten.ShowDialog();

            // Process open file dialog box results
            if (result != true) { Framework.LogInformation("<--"); return; }

            // Loaded once before the loop, so duplicate new names in the file each create their
            // own record.
            var vListAllIstKonten = LinqToSqlSupport.GetListIstKonto();

            string vFilepath = _ofdImportKonten.FileName;

            // The file is read as a list of IstKonto entities, which is the shape that
            // SaveIstKontoToFile writes.
            var vListImportIstKonten = JsonHelper.LoadJson<List<IstKonto>>(vFilepath);

            // Durchlaufe alle Einträge in der Import-Liste
            foreach (var vImport in vListImportIstKonten)
            {
                // Überprüfe, ob der Eintrag in der IstKonto-Liste vorhanden ist
                var vExist = vListAllIstKonten.FirstOrDefault(e1 => e1.Name == vImport.Name);
                // The first account with exactly the same Name is updated; anything else is
                // created as new.
                if (vExist != null)
                {
                    // Only these twelve fields are taken from the file. Account numbers such as
                    // KontonummerVorsteuer, which LoadIstCodeNummern displays, are not copied from
                    // the import.
                    vExist.Kontonummer = vImport.Kontonummer;
                    vExist.Steuernummer = vImport.Steuernummer;
                    vExist.OrtFA = vImport.OrtFA;
                    vExist.RegNummerFKZ = vImport.RegNummerFKZ;
                    vExist.VatTel = vImport.VatTel;
                    vExist.VatFax = vImport.VatFax;
                    vExist.VatEmail = vImport.VatEmail;
                    vExist.Beratername = vImport.Beratername;
                    vExist.KontonummerSkr03 = vImport.KontonummerSkr03;
                    vExist.KontonummerSkr04 = vImport.KontonummerSkr04;
                    vExist.KontonummerSkr03_0 = vImport.KontonummerSkr03_0;
                    vExist.KontonummerSkr04_0 = vImport.KontonummerSkr04_0;

                }
                else
                {
                    // Neuen Eintrag in der ListIstKonto-Liste anlegen
                    var vNewKontonummer = new IstKonto
                    {
                        Name = vImport.Name,
                        Kontonummer = vImport.Kontonummer,
                        Steuernummer = vImport.Steuernummer,
                        OrtFA = vImport.OrtFA,
                        RegNummerFKZ = vImport.RegNummerFKZ,
                        VatTel = vImport.VatTel,
                        VatFax = vImport.VatFax,
                        VatEmail = vImport.VatEmail,
                        Beratername = vImport.Beratername,
                        KontonummerSkr03 = vImport.KontonummerSkr03,
                        KontonummerSkr04 = vImport.KontonummerSkr04,
                        KontonummerSkr03_0 = vImport.KontonummerSkr03_0,
                        KontonummerSkr04_0 = vImport.KontonummerSkr04_0
                    };

                    // Each new account is saved on its own immediately, inside the loop.
                    LinqToSqlSupport.SaveIstKontoNew(vNewKontonummer);
                }
            }

            // Update das Kontonummer_Databindungsfeld
            LoadIstCodeNummern();
            Framework.LogInformation("<--");
        }

        /// <summary>
        /// Writes the chart of accounts to a user-chosen JSON file through SaveIstKontoToFile; a
        /// cancelled dialog writes nothing.
        /// </summary>
        private void OnExportKontenplanClicked(object sender, RoutedEventArgs e)
        {
            Framework.LogInformation("-->");
            _sfdExportKonten = new SaveFileDialog();
            _sfdExportKonten.FileName = "kontenplan";
            _sfdExportKonten.DefaultExt = ".json";
            _sfdExportKonten.Filter = "Json documents (.json)|*.json";
            // Only an explicit true counts as confirmation; false and null both skip the export.
            bool? result = _sfdExportKonten.ShowDialog();
            if (result == true)
            {
                var vFilePath = _sfdExportKonten.FileName;

                LinqToSqlSupport.SaveIstKontoToFile(vFilePath);
            }
            Framework.LogInformation("<--");
        }
        #endregion

        #region RadTab Registrierkasse

        /// <summary>
        /// Event handler for element Type changes.
        /// </summary>
        private void OnTypeChanged()
        {
            Framework.LogInformation("-->");
            // Maps the cash-register type to a tab: Datev selects tab 2, ATRKSV2 selects tab 1,
            // and every other type, including ones added later, selects tab 0. The indexes must
            // follow the tab order of LgRegKassaType.
            switch (EinstellungenData.RegistrierkasseTyp)
            {
                case RegkassaType.Datev:
                    LgRegKassaType.SelectedTabIndex = 2;
                    break;

                case RegkassaType.ATRKSV2:
                    LgRegKassaType.SelectedTabIndex = 1;
                    break;

                default:
                    LgRegKassaType.SelectedTabIndex = 0;
                    break;
            }
            Framework.LogInformation("<--");
        }

        #endregion

        #region loadData

        /// <summary>
        /// Loads the global account record for EinstellungenData.Kontonummer into a fresh IstKonto
        /// and copies twenty of its account numbers into the text boxes. Called after an account
        /// import so the boxes show the database values.
        /// </summary>
        private void LoadIstCodeNummern()
        {
            Framework.LogInformation("-->");
            IstKonto xIstKonto = new IstKonto();
            // The key is the currently configured account number, so the boxes show the account
            // set in the settings and not necessarily one that was just imported.
            xIstKonto.LoadFromDatabaseGlobalIstKonto(EinstellungenData.Kontonummer);

            // Each box shows one account field; the names of the boxes and the properties do not
            // always match one to one (for example, tbAbschreibung shows Abschreibung).
            tbKontenplanVorsteuer.Text = xIstKonto.KontonummerVorsteuer;
            tbKontenplanUmsatzsteuer.Text = xIstKonto.KontonummerUmsatzsteuer;
            tbKontenplanErtrag.Text = xIstKonto.KontonummerErtrag;
            tbKontenplanErtragskontoEu0Prozent.Text = xIstKonto.KontonummerErtragskontoEu0Prozent;
            tbKontenplanErtragskontoAusland0Prozent.Text = xIstKonto.KontonummerErtragskontoAusland0Prozent;
            tbKontenplanSonstigerErtrag.Text = xIstKonto.KontonummerSonstigerErtrag;
            tbKontenplanAusgaben.Text = xIstKonto.KontoNummerAusgaben;
            tbAbschreibung.Text = xIstKonto.Abschreibung;
            tbAnlagenkonten.Text = xIstKonto.Anlagenkonten;
            tbKontenplaZahlungsmittel.Text = xIstKonto.KontonummerZahlungsmittel;
            tbKontenplanPrivat.Text = xIstKonto.KontoNummerPrivatentnahmen;
            tbGeleisteteAnzahlungen.Text = xIstKonto.KontonummerGeleisteteAnzahlungen;
            tbKontenplanGutschriften.Text = xIstKonto.KontonummerGutschriften;
            tbKontenplanVerbindlichkeitenGutschrift.Text = xIstKonto.KontonummerVerbindlichkeitenGutschrift;
            tbKontenplanGutschriftkontoEu0Prozent.Text = xIstKonto.KontonummerGutschriftkontoEu0Prozent;
            tbKontenplanGutschriftontoAusland0Prozent.Text = xIstKonto.KontonummerGutschriftkontoAusland0Prozent;
            tbKontenplanGebühren.Text = xIstKonto.KontonummerGebuehren;
            tbKontenplanBuchungen.Text = xIstKonto.KontonummerBuchungen;
            tbKontenplanOffeneForderung.Text = xIstKonto.KontonummerOffeneForderung;
            tbKontenplanSkonto.Text = xIstKonto.KontonummerSkonto;
            Framework.LogInformation("<--");
        }

        #endregion
    }
}
