/*
 * Edits one Kunde bound as the control's DataContext: bound editors show its fields, MapKunde
 * copies the editor values back into that same object, and EditValueChangedInside turns user edits
 * into the public EditValueChanged event while ignoring programmatic changes. The tab group loads
 * its heavier content lazily, because each Reload method first checks that its own tab is selected
 * before it reads supplier products, attachments or SQL Server credentials from the Kunde. Product
 * assignment, attachment changes and database actions go through the DAL, DbHelpers and
 * AttachmentControl. Each write is followed by an AppData cache refresh and a reload of the
 * affected list. Dock and grid layouts persist in two XML settings files.
 */
namespace SelteFen.SubControls
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DAL;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Editors;
    using Microsoft.Win32;
    using Reports.EventArgsHelpers;
    using UserControls;
    using UserControls.Localization;
    using Windows;
    using Application = System.Windows.Application;
    using MessageBox = Windows.MessageBox;
    using AppData = AppDataSettings.AppData;
    using AppSettings = AppDataSettings.AppSettings;
    using UserSettings = AppDataSettings.UserSettings;

    using Common = Konfig.Common;
    using DbHelpers = Konfig.DbHelpers;
    using Helpers = Konfig.Helpers;
    using AnhangTyp = Konfig.AnhangTyp;

    #endregion


    /// <summary>
    /// Interactionslogik für KundenEditControl.xaml
    /// </summary>
    public partial class KundeEditControl : UserControl
    {
        /// <summary>
        /// Raised only for edits the user makes in a focused editor, as filtered by
        /// EditValueChangedInside; when a radio button is the sender, the event args are null.
        /// </summary>
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <summary>
        /// Forwards the Freie Felder hyperlink click to the host unchanged, with the original
        /// sender and args.
        /// </summary>
        public event EventHandler<RoutedEventArgs> FreieFelderClick;

        /// <summary>
        /// Raised from the context menus of both the history grid and the SQL Server grid, and only
        /// when the row carries a Dokument whose Typ is set.
        /// </summary>
        public event EventHandler<DokumentEventArgs> OpenDokumentClick;

        /// <summary>
        /// Raised from the history grid's context menu with the whole selected history row, and
        /// only when that row has a Produkt.
        /// </summary>
        public event EventHandler<ProduktPositionHistorieRoutedEventArgs> OpenProduktClick;

        /// <summary>
        /// These are file names, not paths: Extensions.GetSettingsPath turns each into the
        /// full location used by RestoreLayoutFromXml and SaveLayoutFromXml. One holds the dock
        /// layout and the other the history grid layout.
        /// </summary>
        public const string KundeUserControlSettingsK = "KundeUserControlSettingsK.xml";
        public const string KundeHistoryGridSettingsK = "KundeHistoryGridSettingsK.xml";

        /// <summary>
        /// Set by SetNameFocus so that the next EditValueChangedInside call raises nothing for a
        /// text editor; that call clears it again, whichever editor sent it.
        /// </summary>
        bool _focusSetManully;

        int _produktSearchVersion;
        int _pendingProduktSearches;

        public KundeEditControl()
        {
            this.InitializeComponent();

            // Returning in design mode keeps the designer from wiring the radio handlers and the
            // Loaded handler.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Radio buttons have no EditValueChanged, so both Checked and Unchecked are routed
            // into EditValueChangedInside. A switch inside a group fires both events, but only the
            // button that holds keyboard focus gets past the check there.
            rbFirma.Checked += RadioButtonChanged;
            rbFirma.Unchecked += RadioButtonChanged;
            rbPrivat.Checked += RadioButtonChanged;
            rbPrivat.Unchecked += RadioButtonChanged;
            rbLieferant.Checked += RadioButtonChanged;
            rbLieferant.Unchecked += RadioButtonChanged;
            rbOffen.Checked += RadioButtonChanged;
            rbOffen.Unchecked += RadioButtonChanged;
            rbYellow.Checked += RadioButtonChanged;
            rbYellow.Unchecked += RadioButtonChanged;
            rbRed.Checked += RadioButtonChanged;
            rbRed.Unchecked += RadioButtonChanged;

            // Loaded can fire each time the control enters the visual tree, so the history grid
            // re-reads its binding whenever the panel is shown again.
            Loaded += KundeEditControl_Loaded;
        }

        private void KundeEditControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateHistoryGridBinding();
        }

        /// <summary>
        /// Every change of the search text reloads the candidate product list, including each
        /// keystroke and the clear done by the Alle button. Errors are logged and shown, and the
        /// wait cursor is reset once the last pending search has ended.
        /// </summary>
        async void TbProduktSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await RefreshProduktList();
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                if (_pendingProduktSearches == 0)
                    Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Clearing the text changes the search box's edit value, which runs
        /// TbProduktSearchEditValueChanged with an empty search and so reloads the unfiltered list.
        /// </summary>
        private void BtnProduktSearchAlleClick(object pSender, RoutedEventArgs pE)
        {
            tbProduktSearch.Text = string.Empty;
        }

        /// <summary>
        /// Fills the right-hand product list from Helpers.SearchInProdukte, which runs on a worker
        /// thread, and keeps the user's selection where possible. The previous selection is matched
        /// by ID in the new list: if product 42 was selected and still matches, it stays selected;
        /// otherwise index 0 is selected. Errors are only logged, not shown.
        /// </summary>
        private async Task SearchProdukte(string pSearch)
        {
            var vVersion = ++_produktSearchVersion;
            _pendingProduktSearches++;
            produktListBox.IsWaitIndicatorVisible = true;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Captured before the list is replaced, so the same product can be found again by
                // ID afterwards.
                var vSelectedItem = GetCurrentProdukt();
                var vProdukts = new List<Produkt>();
                // The search runs off the UI thread. The lambda assigns the result list, which is
                // read only after the await, so the UI always receives the finished list.
                await Task.Run(() => vProdukts = Helpers.SearchInProdukte(pSearch, AppSettings.SortProduktAbsteigend, true, false, false, null).ToList());

                // A newer search has started meanwhile; its result is the one to show.
                if (vVersion != _produktSearchVersion) return;

                // This list box takes its items through DataContext rather than ItemsSource.
                produktListBox.DataContext = vProdukts;

                if (vSelectedItem != null)
                {
                    produktListBox.SelectedItem = vProdukts.FirstOrDefault(pX => pX.ID == vSelectedItem.ID);

                    // select "Alle" if we have search-string and item not found
                    if (produktListBox.SelectedItem == null)
                    {
                        produktListBox.SelectedIndex = 0;
                    }
                }
                else
                {
                    // With no earlier selection, the first entry is chosen.
                    produktListBox.SelectedIndex = 0;
                }

                if (produktListBox.SelectedItem != null)
                {
                    // Scrolling brings a reselected product into view even when it sits far down
                    // the new list.
                    produktListBox.ScrollIntoView(produktListBox.SelectedItem);
                }

                // otherwise selecteditem will not set (false) in the produktListBox_SelectionChanged method
                await Task.Delay(100);
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
            }
            finally
            {
                // Cursor and wait indicator are reset in finally once the last pending search
                // ends, so they clear on success and on error alike.
                _pendingProduktSearches--;
                if (_pendingProduktSearches == 0)
                {
                    Mouse.OverrideCursor = null;
                    produktListBox.IsWaitIndicatorVisible = false;
                }
            }
        }

        /// <summary>
        /// Both Checked and Unchecked of every radio button land here, with null event args.
        /// </summary>
        private void RadioButtonChanged(object pSender, RoutedEventArgs pE)
        {
            EditValueChangedInside(pSender, null);
        }

        private void BtnUidCheckClick(object pSender, RoutedEventArgs pE)
        {
            // The previous override cursor is kept and restored rather than cleared, so a cursor
            // set before the click survives it.
            Cursor vOrg = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // UidCheck is very slow
                Helpers.CheckUid(tbUid.Text);
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = vOrg;
            }
        }

        /// <summary>
        /// Opens the selected product modally in ProduktEditWindow, and reloads nothing unless the
        /// window reports IsSaved. After a save, the changed product is reread into the AppData
        /// cache and the search list is refreshed. When a Kunde is bound, the supplier's own list
        /// on the left is reloaded too.
        /// </summary>
        private async void BtnOpenProduktClick(object pSender, RoutedEventArgs pE)
        {
            var vProdukt = GetCurrentProdukt();
            if (vProdukt == null) return;

            var vWin = new ProduktEditWindow()
            {
                Owner = Window.GetWindow(this)
            };
            vWin.SetDataContext(vProdukt);
            vWin.ShowDialog();

            if (vWin.IsSaved)
            {
                // Awaited before the lists are rebuilt, so the rebuild always follows the cache
                // update.
                await AppData.ReadChangedProduktAsync(null, neuZeichnen: true);

                await RefreshProduktList();

                // Produkt kann Lieferantenprodukt, oder von Lieferant entfernt sein
                if (GetCurrentKunde() != null)
                {
                    await RefreshProduktList();
                    await ReloadProduktLieferantenList();
                }
            }
        }

        /// <summary>
        /// The '&lt;' button assigns the product selected on the right to this supplier.
        /// </summary>
        private async void BtnAddProduktClick(object pSender, RoutedEventArgs pE)
        {
            await AddProdukt();
        }

        /// <summary>
        /// The '&gt;' button removes the product selected in the supplier's own list.
        /// </summary>
        private async void BtnRemoveProduktClick(object pSender, RoutedEventArgs pE)
        {
            await RemoveProdukt();
        }

        private void HlFreieFelderClick(object pSender, RoutedEventArgs pE)
        {
            FreieFelderClick?.Invoke(pSender, pE);
        }

        /// <summary>
        /// Context-menu action of the history grid. Only a ProduktPositionHistorieViewItem row with
        /// a Dokument and a set Typ raises OpenDokumentClick; any other row is ignored.
        /// </summary>
        private void BtnOpenDokumentClick(object pSender, ItemClickEventArgs pE)
        {
            var vItem = historieGrid.SelectedItem as DAL.ViewItems.ProduktPositionHistorieViewItem;

            if (vItem?.Dokument != null && vItem.Dokument.Typ != null)
            {
                OpenDokumentClick?.Invoke(pSender, new DokumentEventArgs { Dokument = vItem?.Dokument });
            }
        }

        /// <summary>
        /// Context-menu action of the history grid; it forwards the whole row, not just its
        /// Produkt, so the host also sees the row's position data.
        /// </summary>
        private void BtnOpenProdukt2Click(object pSender, ItemClickEventArgs pE)
        {
            var vItem = historieGrid.SelectedItem as DAL.ViewItems.ProduktPositionHistorieViewItem;

            if (vItem?.Produkt != null)
            {
                OpenProduktClick?.Invoke(pSender, new ProduktPositionHistorieRoutedEventArgs { ProduktPositionHistorieViewItem = vItem });
            }
        }

        /// <summary>
        /// Double-clicking in the supplier's own list removes that product, the same as the '&gt;'
        /// button.
        /// </summary>
        private async void LBLieferantProdukte_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            await RemoveProdukt();
        }

        /// <summary>
        /// Double-clicking in the search list assigns the product, the same as the '&lt;' button.
        /// </summary>
        private async void ProduktListBox_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            await AddProdukt();
        }

        /// <summary>
        /// Re-runs the search with whatever text the search box holds, so callers can refresh the
        /// list without changing the filter.
        /// </summary>
        public async Task RefreshProduktList()
        {
            await SearchProdukte(tbProduktSearch.Text);
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a Produkt.
        /// </summary>
        public Produkt GetCurrentProdukt()
        {
            return produktListBox.SelectedItem as Produkt;
        }

        /// <summary>
        /// Copies the editor values back into the Kunde that is the DataContext and returns that
        /// same object, not a copy, so the caller saves the instance already bound to the form.
        /// Returns null when no Kunde is bound.
        /// </summary>
        public Kunde MapKunde()
        {
            var vKunde = GetCurrentKunde();
            if (vKunde == null)
            {
                return null;
            }

            // Typ is stored as the enum member's name. Privat is the default, so rbPrivat, or no
            // checked type button, yields Privat; only rbFirma or rbLieferant override it.
            vKunde.Typ = Enum.GetName(typeof(KundeTyp), KundeTyp.Privat);

            if (rbFirma.IsChecked == true)
                vKunde.Typ = Enum.GetName(typeof(KundeTyp), KundeTyp.Firma);

            else if (rbLieferant.IsChecked == true)
                vKunde.Typ = Enum.GetName(typeof(KundeTyp), KundeTyp.Lieferant);

            // Status defaults to 1, which both rbOffen and an unchecked group produce; rbYellow
            // stores 101 and rbRed stores 100.
            vKunde.Status = (int)Konfig.DokumentStatus.Offen;

            if (rbYellow.IsChecked == true)
                vKunde.Status = (int)Konfig.DokumentStatus.Yellow;

            else if (rbRed.IsChecked == true)
                vKunde.Status = (int)Konfig.DokumentStatus.Red;

            vKunde.Firma = tbFirma.Text;
            vKunde.Abteilung = tbAbteilung.Text;

            vKunde.Kundenreferenz = tbKundenreferenz.Text;

            // Convert.ToInt32 throws FormatException for empty or non-numeric text such as "12a".
            // The exception then leaves MapKunde with the fields above already written to the
            // bound Kunde.
            vKunde.Nummer = Convert.ToInt32(tbNummer.Text);

            // Some texts pass through the CleanUp extension, while others, such as Firma, street
            // and town, are stored exactly as typed.
            vKunde.Name = tbName.Text.CleanUp();

            vKunde.Anrede = tbAnrede.Text.CleanUp();
            vKunde.Titel = tbTitel.Text.CleanUp();
            vKunde.Vorname = tbVorname.Text.CleanUp();
            vKunde.Nachname = tbNachname.Text.CleanUp();

            vKunde.Email = tbEmail.Text.CleanUp();
            vKunde.Email2 = tbEmail2.Text.CleanUp();
            vKunde.Homepage = tbHomepage.Text.CleanUp();
            vKunde.Telefon = tbTelefon.Text.CleanUp();
            vKunde.Mobil = tbMobil.Text.CleanUp();
            vKunde.Fax = tbFax.Text.CleanUp();

            vKunde.Uid = tbUid.Text.CleanUp();
            vKunde.Steuernummer = tbSteuernummer.Text.CleanUp();


            // RabattProzent and the Zahl fields are converted from the raw EditValue by the
            // ToDecimal extension, and the Datum fields by ToDateTime.
            vKunde.RabattProzent = tbRabattProzent.EditValue.ToDecimal();
            // KeineUSt receives the nullable IsChecked as it is, while LiefIstAdr below turns an
            // undetermined state into false.
            vKunde.KeineUSt = tbKeineUst.IsChecked;
            vKunde.Gruppe = tbGruppe.Text.CleanUp();

            vKunde.AdrStrasse = tbAdrStrasse.Text;
            vKunde.AdrPlz = tbAdrPlz.Text.CleanUp();
            vKunde.AdrOrt = tbAdrOrt.Text;
            vKunde.AdrLand = tbAdrLand.Text.CleanUp();
            vKunde.AdrPostfach = tbAdrPostfach.Text;

            vKunde.LiefName = tbLiefName.Text;
            vKunde.LiefStrasse = tbLiefStrasse.Text;
            vKunde.LiefPlz = tbLiefPlz.Text.CleanUp();
            vKunde.LiefOrt = tbLiefOrt.Text;
            vKunde.LiefLand = tbLiefLand.Text.CleanUp();
            vKunde.Lieferbedingungen = cbLiefbendingung.Text.CleanUp();
            vKunde.LiefPostfach = tbLiefPostfach.Text;
            vKunde.LiefID = tbLiefID.Text;
            vKunde.LiefGlobalID = tbLiefGlobalID.Text;
            // The as-cast yields null when the schema combo holds no value or a value that is not
            // a string.
            vKunde.LiefGlobalIDSchema = tbLiefGlobalIDSchema.EditValue as string;

            vKunde.Kommentar = tbKommentar.Text;

            vKunde.LiefIstAdr = tbLiefIstAdr.IsChecked.GetValueOrDefault(false);

            vKunde.UstBefreiungText = cbBefreit.Text;

            vKunde.DSGVO = tbGDPR.Text;

            vKunde.Feld1 = tbFeld1.Text;
            vKunde.Feld2 = tbFeld2.Text;
            vKunde.Feld3 = tbFeld3.Text;
            vKunde.Feld4 = tbFeld4.Text;
            vKunde.Feld5 = tbFeld5.Text;
            vKunde.Feld6 = tbFeld6.Text;
            vKunde.Feld7 = tbFeld7.Text;
            vKunde.Feld8 = tbFeld8.Text;
            vKunde.Feld9 = tbFeld9.Text;
            vKunde.Feld10 = tbFeld10.Text;
            vKunde.Feld11 = tbFeld11.Text;
            vKunde.Feld12 = tbFeld12.Text;
            vKunde.Feld13 = tbFeld13.Text;
            vKunde.Feld14 = tbFeld14.Text;
            vKunde.Feld15 = tbFeld15.Text;
            vKunde.Feld16 = tbFeld16.Text;
            vKunde.Feld17 = tbFeld17.Text;
            vKunde.Feld18 = tbFeld18.Text;
            vKunde.Feld19 = tbFeld19.Text;
            vKunde.Feld20 = tbFeld20.Text;
            vKunde.Zahl1 = tbZahl1.EditValue.ToDecimal();
            vKunde.Zahl2 = tbZahl2.EditValue.ToDecimal();
            vKunde.Zahl3 = tbZahl3.EditValue.ToDecimal();
            vKunde.Zahl4 = tbZahl4.EditValue.ToDecimal();
            vKunde.Zahl5 = tbZahl5.EditValue.ToDecimal();
            vKunde.Zahl6 = tbZahl6.EditValue.ToDecimal();
            vKunde.Zahl7 = tbZahl7.EditValue.ToDecimal();
            vKunde.Zahl8 = tbZahl8.EditValue.ToDecimal();
            vKunde.Zahl9 = tbZahl9.EditValue.ToDecimal();
            vKunde.Zahl10 = tbZahl10.EditValue.ToDecimal();
            vKunde.Datum1 = tbDate1.EditValue.ToDateTime();
            vKunde.Datum2 = tbDate2.EditValue.ToDateTime();
            vKunde.Datum3 = tbDate3.EditValue.ToDateTime();
            vKunde.Datum4 = tbDate4.EditValue.ToDateTime();
            vKunde.Datum5 = tbDate5.EditValue.ToDateTime();
            vKunde.Datum6 = tbDate6.EditValue.ToDateTime();

            vKunde.Iban = tbIban.Text.CleanUp();
            vKunde.Bic = tbBic.Text.CleanUp();
            vKunde.Zahlungsziel = cbZahlungsziel.Text.CleanUp();
            vKunde.Wiedervorlagedatum = deWiedervorlagedatum.EditValue as DateTime?;
            vKunde.Wiedervorlagetext = tbWiedervorlagetext.Text;

            // The cast unboxes EditValue, so the value must be null or a boxed int; any other
            // boxed type throws InvalidCastException.
            vKunde.Newsletter = (int?)tbNewsletter.EditValue;
            vKunde.Kontonummer = tbKontonummer.Text;

            vKunde.ZfID = tbID.Text;
            vKunde.GlobalID = tbGlobalID.Text;
            vKunde.GlobalIDSchema = tbGlobalIDSchema.EditValue as string;

            return vKunde;
        }

        /// <summary>
        /// Decides whether a change came from the user, and only then raises EditValueChanged. A
        /// text editor, and the combo and date editors derived from it, counts when it holds
        /// keyboard focus, no SetNameFocus is pending and the value changed: 'Meier' to 'Meyer' or
        /// null to 'A' raises, while 'A' to null or 'A' to 'A' does not. CheckEdit and RadioButton
        /// senders raise whenever they hold keyboard focus.
        /// </summary>
        private void EditValueChangedInside(object pSender, EditValueChangedEventArgs pE)
        {
            var vCurrentTextEdit = pSender as TextEdit;

            if (vCurrentTextEdit != null && vCurrentTextEdit.IsKeyboardFocusWithin && !_focusSetManully)
            {
                // Values are compared as strings, so a boxed 1 and the text "1" count as equal.
                if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
                {
                    EditValueChanged?.Invoke(pSender, pE);
                }

                if (pE.OldValue == null && pE.NewValue != null)
                {
                    EditValueChanged?.Invoke(pSender, pE);
                }
            }

            // Cleared by the first change after SetNameFocus, whatever its sender, so only that
            // one change is suppressed.
            if (_focusSetManully)
            {
                _focusSetManully = false;
            }

            var vCurrentComboBox = pSender as CheckEdit;

            if (vCurrentComboBox != null && vCurrentComboBox.IsKeyboardFocusWithin)
            {
                EditValueChanged?.Invoke(pSender, pE);
            }

            var vCurrentRadioButton = pSender as RadioButton;

            if (vCurrentRadioButton != null && vCurrentRadioButton.IsKeyboardFocusWithin)
            {
                EditValueChanged?.Invoke(pSender, pE);
            }
        }

        /// <summary>
        /// Assigns the product selected in the search list to the bound supplier; without both a
        /// product and a Kunde, nothing happens. After the DAL call, the Kunde and Produkt caches
        /// are refreshed before the supplier list is reloaded. Errors are only logged.
        /// </summary>
        private async Task AddProdukt()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vProdukt = GetCurrentProdukt();
                // Returning inside try still runs finally, so the wait cursor is reset on these
                // early exits too.
                if (vProdukt == null) return;

                var vKunde = GetCurrentKunde();
                if (vKunde == null) return;

                KundeDal.AddProduktToLieferant(vKunde, vProdukt);

                await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt);

                await ReloadProduktLieferantenList();
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Mirror of AddProdukt: removes the product selected in the supplier's own list, refreshes
        /// the same two caches and then reloads that list.
        /// </summary>
        private async Task RemoveProdukt()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vKunde = GetCurrentKunde();
                if (vKunde == null) return;

                var vProdukt = LBLieferantProdukte.SelectedItem as Produkt;
                if (vProdukt == null) return;

                KundeDal.RemoveProduktFromLieferant(vKunde, vProdukt);

                await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt);

                await ReloadProduktLieferantenList();
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Every action on this panel works on the DataContext cast to Kunde. Any other
        /// DataContext, or none, gives null and makes those actions return early.
        /// </summary>
        private Kunde GetCurrentKunde()
        {
            var vKunde = DataContext as Kunde;

            return vKunde;
        }

        /// <summary>
        /// Called by the host to focus the Name field. The flag keeps the first text-editor change
        /// after this from being reported as a user edit.
        /// </summary>
        public void SetNameFocus()
        {
            _focusSetManully = true;

            tbName.Focus();
        }

        /// <summary>
        /// Makes the history grid pull its ItemsSource binding again. The null checks let it run
        /// before the grid exists or when no binding is set.
        /// </summary>
        private void UpdateHistoryGridBinding()
        {
            var vExp = historieGrid?.GetBindingExpression(DevExpress.Xpf.Grid.DataControlBase.ItemsSourceProperty);
            vExp?.UpdateTarget();
        }

        /// <summary>
        /// Lets the user pick one file and attaches it to the bound Kunde. With no Kunde it returns
        /// before the dialog is shown, and a cancelled dialog changes nothing. After storing, the
        /// Kunde cache is refreshed first and the attachment tab is reloaded second.
        /// </summary>
        async void BtnAddAttachmentClick(object sender, EventArgs pEventArgs)
        {
            try
            {
                var vOpenFileDialog = new OpenFileDialog
                {
                    Title = DokumentUserControlResource.BitteWählenSieEineDatei,
                    Filter = AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
                };

                var vKunde = GetCurrentKunde();
                if (vKunde == null) return;

                if (vOpenFileDialog.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    await AddAttachment(vOpenFileDialog.FileName, vKunde);

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);

                    await ReloadAttachmentList();
                }
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Stores one file in one of two ways, chosen by AppSettings.SaveAttachmentsToDb. In
        /// database mode, the file name goes through
        /// AttachmentControl.AppendTimestampAndCustomerFolder with the customer name. The whole
        /// file is then read into memory and added as an Anhang of type Informationen dated now. In
        /// the other mode, AppendAttachmentAnhangProperty extends the Kunde's Anhang property and
        /// the Kunde is saved.
        /// </summary>
        private static async Task AddAttachment(string pFileName, Kunde pKunde)
        {
            if (AppSettings.SaveAttachmentsToDb)
            {
                // Path.GetFileName drops the folder, so C:\Docs\offer.pdf becomes offer.pdf before
                // the timestamp and customer folder are added.
                var vFileName = Path.GetFileName(pFileName);
                vFileName = AttachmentControl.AppendTimestampAndCustomerFolder(true, pKunde.Name, vFileName);

                var vAnhang = new Anhang
                {
                    Datum = DateTime.Now,
                    Name = vFileName,
                    Value = File.ReadAllBytes(pFileName),
                    Typ = (short)AnhangTyp.Informationen
                };

                await AnhangDal.AddAnhangAsync(pKunde, vAnhang);
            }
            else
            {
                pKunde.Anhang = AttachmentControl.AppendAttachmentAnhangProperty(pFileName, pKunde.Anhang, true, pKunde.Name, false);
                await KundeDal.UpdateAsync(pKunde);
            }
        }

        /// <summary>
        /// Adds dropped files one after another, using the same storage rule as the dialog. If one
        /// fails, the files before it stay stored, the rest are skipped, and neither the cache
        /// refresh nor the reload runs. Drops with no bound Kunde are ignored.
        /// </summary>
        private async void AttachmentControl_OnDropFiles(object pSender, DragAndDropFilesEventArgs pE)
        {
            try
            {
                var vCurrentKunde = GetCurrentKunde();
                if (vCurrentKunde != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    foreach (var file in pE.Files)
                    {
                        await AddAttachment(file, vCurrentKunde);
                    }

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);

                    await ReloadAttachmentList();
                }
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the attachment selected in AttachmentControl; nothing happens when none is
        /// selected.
        /// </summary>
        void BtnOpenAttachmentClick(object pSender, EventArgs pEventArgs)
        {
            try
            {
                var vCurrentItem = AttachmentControl.GetCurrentAttachmentItem();

                if (vCurrentItem != null)
                {
                    AttachmentControl.OpenAttachment(vCurrentItem);
                }

            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
        }

        /// <summary>
        /// Removes the selected attachment of the bound Kunde. The Kunde is saved only when
        /// AttachmentControl.RemoveAttachment returns true. The cache refresh and list reload run
        /// whenever both a Kunde and an attachment were selected.
        /// </summary>
        private async void BtnRemoveAttachmentClick(object sender, EventArgs pEventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vCurrentItem = GetCurrentKunde();
                var vAttachment = AttachmentControl.GetCurrentAttachmentItem();

                if (vCurrentItem != null && vAttachment != null)
                {
                    if (AttachmentControl.RemoveAttachment(vCurrentItem, vAttachment))
                    {
                        await KundeDal.UpdateAsync(vCurrentItem);
                    }

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);
                    await ReloadAttachmentList();
                }

            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

        }

        /// <summary>
        /// Context-menu action of the SQL Server grid, with the same rule as the history grid: the
        /// row must be a KundeUserPassData with a Dokument whose Typ is set.
        /// </summary>
        private void BtnOpenDokumentForKundeClick(object pSender, ItemClickEventArgs e)
        {
            var vItem = SqlServerGrid.SelectedItem as KundeUserPassData;

            if (vItem?.Dokument != null && vItem.Dokument.Typ != null)
            {
                OpenDokumentClick?.Invoke(pSender, new DokumentEventArgs() { Dokument = vItem.Dokument });
            }
        }

        /// <summary>
        /// Each layout is restored only if its file exists, so a first start keeps the XAML layout.
        /// An exception is logged and skips any restore not yet done.
        /// </summary>
        public void RestoreLayoutFromXml()
        {
            try
            {
                if (File.Exists(Extensions.GetSettingsPath(KundeUserControlSettingsK)))
                {
                    dockLayoutManager.RestoreLayoutFromXml(Extensions.GetSettingsPath(KundeUserControlSettingsK));
                }

                if (File.Exists(Extensions.GetSettingsPath(KundeHistoryGridSettingsK)))
                {
                    historieGrid.RestoreLayoutFromXml(Extensions.GetSettingsPath(KundeHistoryGridSettingsK));
                }
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
            }
        }

        /// <summary>
        /// Writes both layouts to the files RestoreLayoutFromXml reads. If saving the dock layout
        /// throws, the grid layout is not written either, and the error is only logged.
        /// </summary>
        public void SaveLayoutFromXml()
        {
            try
            {
                dockLayoutManager.SaveLayoutToXml(Extensions.GetSettingsPath(KundeUserControlSettingsK));
                historieGrid.SaveLayoutToXml(Extensions.GetSettingsPath(KundeHistoryGridSettingsK));
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
            }
        }

        /// <summary>
        /// Exports the selected row's database name, user name, password and company name together
        /// with the server address from UserSettings. Rows without UserPassData are ignored.
        /// </summary>
        private void BtnSqlServerDataExportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var vItem = SqlServerGrid.SelectedItem as KundeUserPassData;

                if (vItem?.UserPassData != null)
                {
                    Helpers.ExportSqlServerCredentials(UserSettings.SqlServerAddress, vItem.UserPassData.DbName, vItem.UserPassData.Username, vItem.UserPassData.Password, vItem.UserPassData.CompanyName);
                }
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Runs all three reloads on every tab change. Each one checks its own tab first, so only
        /// the newly selected tab is filled.
        /// </summary>
        private async void LgTabs_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                ReloadUserPassData();
                await ReloadProduktLieferantenList();
                await ReloadAttachmentList();
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
        }

        /// <summary>
        /// Set by the host; ReloadProduktLieferantenList consumes it the next time the Produkte tab
        /// is shown, refreshing the search list once and then clearing the flag.
        /// </summary>
        public bool NeedProduktListReload { get; set; }

        /// <summary>
        /// Loads the supplier's own products into the left list, but only while the Produkte tab is
        /// selected. The list property is read on a worker thread and assigned to the list box
        /// after the await. With no bound Kunde, the list receives null and shows nothing.
        /// </summary>
        public async Task ReloadProduktLieferantenList()
        {
            if (Equals(LgTabs?.SelectedItem, lgProdukt))
            {
                LBLieferantProdukte.IsWaitIndicatorVisible = true;

                if (NeedProduktListReload)
                {
                    Common.Dbg("RefreshProduktList Lieferanten 1");
                    await RefreshProduktList();
                    Common.Dbg("RefreshProduktList Lieferanten 2");
                    NeedProduktListReload = false;
                }

                var vCurrentItem = GetCurrentKunde();
                IEnumerable<Produkt> vProdukte = new List<Produkt>();

                await Task.Run(() => vProdukte = vCurrentItem?.ProduktLieferantenList);

                LBLieferantProdukte.ItemsSource = vProdukte;
                LBLieferantProdukte.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// Fills the SQL Server grid from the Kunde's KundeUserPassDataList only when
        /// UserSettings.ShowDatabaseCreate is on and that tab is selected; otherwise the grid keeps
        /// what it showed before.
        /// </summary>
        public void ReloadUserPassData()
        {
            if (UserSettings.ShowDatabaseCreate)
            {
                if (Equals(LgTabs?.SelectedItem, LgSqlServer))
                {
                    var vItems = GetCurrentKunde()?.KundeUserPassDataList;
                    SqlServerGrid.ItemsSource = vItems;
                }
            }
        }

        /// <summary>
        /// Loads the bound Kunde's AnhaengeBinded into AttachmentControl while the Anhänge tab is
        /// selected. The property is read on a worker thread and gives null when no Kunde is bound.
        /// </summary>
        public async Task ReloadAttachmentList()
        {
            if (Equals(LgTabs?.SelectedItem, LgAttachments))
            {
                AttachmentControl.IsWaitIndicatorVisible = true;
                var vCurrentItem = GetCurrentKunde();
                var vAttachments = new List<Anhang>();
                await Task.Run(() => vAttachments = vCurrentItem?.AnhaengeBinded);
                AttachmentControl.Attachments = vAttachments;
                await Task.Delay(100); //otherwise item Wait-Indicator did not hide
                AttachmentControl.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// Takes the selected row's database offline using admin credentials from UserSettings,
        /// then reports success; any exception is logged and shown instead. A database name
        /// containing 'ef3' in any case, such as 'Demo_EF3', uses SqlServerAddress, SqlUserId and
        /// SqlPassword. Every other name, and a null name, uses the Ef2 settings.
        /// </summary>
        private void BtnTakeOfflineClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var vItem = SqlServerGrid.SelectedItem as KundeUserPassData;

                if (vItem?.UserPassData != null)
                {
                    string vSqlServerAddress;
                    string vSqlUser;
                    string vSqlPassword;

                    // Admin-database can be changed to EF3
                    if (vItem.UserPassData.DbName != null && vItem.UserPassData.DbName.ToLower().Contains("ef3"))
                    {
                        vSqlServerAddress = UserSettings.SqlServerAddress;
                        vSqlUser = UserSettings.SqlUserId;
                        vSqlPassword = UserSettings.SqlPassword;
                    }
                    else
                    {
                        vSqlServerAddress = UserSettings.SqlServerAddressEf2;
                        vSqlUser = UserSettings.SqlUserIdEf2;
                        vSqlPassword = UserSettings.SqlPasswordEf2;
                    }

                    DbHelpers.MakeDbOffline(vSqlServerAddress, vItem.UserPassData.DbName, vSqlUser, vSqlPassword);
                    MessageBox.ShowInformation("Offline: Erfolgreich!");
                }
            }
            catch (Exception vExc)
            {
                Common.HandleException(vExc);
                Common.ShowExceptionMessageBox(vExc);
            }
        }

        /// <summary>
        /// Makes the same credential choice as the offline action, then calls
        /// DbHelpers.MakeDbOnline; the success message appears only after that call returns without
        /// an exception.
        /// </summary>
        private void BtnTakeOnline_Click(object sender, RoutedEventArgs e)
        {
            var vItem = SqlServerGrid.SelectedItem as KundeUserPassData;

            if (vItem?.UserPassData != null)
            {
                string vSqlServerAddress;
                string vSqlUser;
                string vSqlPassword;

                // Admin-database can be changed to EF3
                if (vItem.UserPassData.DbName != null && vItem.UserPassData.DbName.ToLower().Contains("ef3"))
                {
                    vSqlServerAddress = UserSettings.SqlServerAddress;
                    vSqlUser = UserSettings.SqlUserId;
                    vSqlPassword = UserSettings.SqlPassword;
                }
                else
                {
                    vSqlServerAddress = UserSettings.SqlServerAddressEf2;
                    vSqlUser = UserSettings.SqlUserIdEf2;
                    vSqlPassword = UserSettings.SqlPasswordEf2;
                }

                try
                {
                    DbHelpers.MakeDbOnline(vSqlServerAddress, vItem.UserPassData.DbName, vSqlUser, vSqlPassword);
                    MessageBox.ShowInformation("Online: Erfolgreich!");
                }
                catch (Exception vExc)
                {
                    Common.HandleException(vExc);
                    Common.ShowExceptionMessageBox(vExc);
                }
            }
        }

        /// <summary>
        /// Makes the same credential choice as the offline action and shows the state string
        /// returned by DbHelpers.GetDatabaseState next to the database name.
        /// </summary>
        private void BtnCheckStatus_Click(object sender, RoutedEventArgs e)
        {
            var vItem = SqlServerGrid.SelectedItem as KundeUserPassData;

            if (vItem?.UserPassData != null)
            {
                string vSqlServerAddress;
                string vSqlUser;
                string vSqlPassword;

                // Admin-database can be changed to EF3
                if (vItem.UserPassData.DbName != null && vItem.UserPassData.DbName.ToLower().Contains("ef3"))
                {
                    vSqlServerAddress = UserSettings.SqlServerAddress;
                    vSqlUser = UserSettings.SqlUserId;
                    vSqlPassword = UserSettings.SqlPassword;
                }
                else
                {
                    vSqlServerAddress = UserSettings.SqlServerAddressEf2;
                    vSqlUser = UserSettings.SqlUserIdEf2;
                    vSqlPassword = UserSettings.SqlPasswordEf2;
                }

                try
                {
                    string vState =
                        DbHelpers.GetDatabaseState(vSqlServerAddress, vItem.UserPassData.DbName, vSqlUser, vSqlPassword);
                    MessageBox.ShowInformation("Status von '" + vItem.UserPassData.DbName + "': " + vState);
                }
                catch (Exception vExc)
                {
                    Common.HandleException(vExc);
                    Common.ShowExceptionMessageBox(vExc);
                }
            }
        }
    }
}
