/*
 * Sets up one shared document screen for whichever document type is being shown, and holds the
 * helpers that screen uses. InitControlNames first puts buttons and layout groups back to a common
 * baseline. It then applies the settings for the chosen type, calling InitDokument for the title
 * and icon and InitRechnungenControls for the ten invoice types. The ControlsIsInitialized set
 * records which control types have already been set up, so grid column visibility is configured
 * only on the first visit to each type. Other helpers set the date filter without firing its
 * handlers, switch panels, select customers and products in their lists, build the delete
 * confirmation text and save a position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;

namespace SelteFen.UserControls
{
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Writes both date bounds and the filter choice in one go, without running the search
        /// handlers for each assignment.
        /// </summary>
        private void SetDatum(DateTime? pTbDatumVon, DateTime? pTbDatumBis, int pCbDatumFilterIndex)
        {
            // Handlers are detached first so that each of the three assignments below does not
            // trigger a filter change on its own, with the filter seeing half-updated values.
            tbDatumVon.EditValueChanged -= TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged -= TbDatumSearchEditValueChanged;
            cbDatumFilter.SelectedIndexChanged -= DatumFilterSelectedIndexChanged;
            tbDatumVon.EditValue = pTbDatumVon;
            tbDatumBis.EditValue = pTbDatumBis;
            cbDatumFilter.SelectedIndex = pCbDatumFilterIndex;
            // Reattached in the same combination that was removed, so user edits after this call
            // trigger filtering again.
            tbDatumVon.EditValueChanged += TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged += TbDatumSearchEditValueChanged;
            cbDatumFilter.SelectedIndexChanged += DatumFilterSelectedIndexChanged;
        }

        /// <summary>
        /// A null pStepsTabIndex leaves the steps group on whatever tab it already shows; only the
        /// main panel tab is always set.
        /// </summary>
        private void SetPanel(int pSelectedTabIndex, int? pStepsTabIndex = null)
        {
            panelsDocumentGroup.SelectedTabIndex = pSelectedTabIndex;
            if (pStepsTabIndex != null)
            {
                dgSteps.SelectedTabIndex = (int)pStepsTabIndex;
            }
        }

        /// <summary>
        /// The same controls are reused for every document type, so each call starts from a fixed
        /// baseline and then applies the changes for pControlName. Column visibility is touched
        /// only on the first call for a given type, because membership in ControlsIsInitialized is
        /// checked before the type is added at the very end.
        /// </summary>
        private void InitControlNames(ControlType pControlName)
        {
            // Baseline for every type: import visible, most action buttons hidden, payment, due
            // date and discount groups shown, the alternative field hidden and the paid button
            // labelled as done. Without this reset, a button shown for the previous type would
            // stay visible.
            ddImport.Visibility = Visibility.Visible;
            btnMahnung.Visibility = Visibility.Collapsed;
            btnSchlussrechnung.Visibility = Visibility.Collapsed;
            btnZahlung.Visibility = Visibility.Collapsed;
            btnProvision.Visibility = Visibility.Collapsed;
            btnBestellung.Visibility = Visibility.Collapsed;
            // The order button depends only on this user setting; the e-invoice block below hides
            // it again regardless.
            if (UserSettings.ShowBestellungen)
            {
                btnBestellung.Visibility = Visibility.Visible;
            }
            btnSerienBrief.Visibility = Visibility.Collapsed;

            BtnNewDok.Visibility = Visibility.Visible;
            BtnNewDok2.Visibility = Visibility.Visible;
            btnDelete.Visibility = Visibility.Visible;
            btnRecycle.Visibility = Visibility.Visible;
            tbBtnAlsBezahlt.Text = DokumentUserControlResource.Done;

            lcLeistungsdatum.Visibility = Visibility.Visible;
            lcLeistungsdatumBis.Visibility = Visibility.Visible;
            lgZahlungen.Visibility = Visibility.Visible;
            lgFälligBezahltAm.Visibility = Visibility.Visible;
            lgRabatte.Visibility = Visibility.Visible;
            lcAlternativ.Visibility = Visibility.Collapsed;
            // Offers: the commission button follows the credit setting, and the alternative field
            // appears only when AppSettings.ShowAlternativ is true.
            if (pControlName == ControlType.AngeboteControl)
            {
                InitDokument(DokumentTyp.Angebot);
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextAngebot;
                if (UserSettings.ShowGutschrift) { btnProvision.Visibility = Visibility.Visible; }
                if (AppSettings.ShowAlternativ == true)
                {
                    lcAlternativ.Visibility = Visibility.Visible;
                }
                // Open-amount columns are hidden only on the first visit to offers, so later
                // visits leave the grid columns as they are.
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }

            // All ten invoice control types share one setup path; InitRechnungenControls maps each
            // one to its own DokumentTyp.
            if ((pControlName == ControlType.RechnungenControl) ||
                (pControlName == ControlType.Rechnungen2Control) ||
                (pControlName == ControlType.Rechnungen3Control) ||
                (pControlName == ControlType.Rechnungen4Control) ||
                (pControlName == ControlType.Rechnungen5Control) ||
                (pControlName == ControlType.Rechnungen6Control) ||
                (pControlName == ControlType.Rechnungen7Control)||
                (pControlName == ControlType.Rechnungen8Control)||
                (pControlName == ControlType.Rechnungen9Control)||
                (pControlName == ControlType.Rechnungen10Control))
            {
                InitRechnungenControls(pControlName);
            }

            // Order confirmations show the payment and commission buttons, and use their own
            // caption for the additional date.
            if (pControlName == ControlType.AufträgeControl)
            {
                btnZahlung.Visibility = Visibility.Visible;
                InitDokument(DokumentTyp.Auftragsbestätigung);
                btnProvision.Visibility = Visibility.Visible;
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextAuftragsbestätigung;
            }

            // Delivery notes hide the discount group and show the commission button.
            if (pControlName == ControlType.LieferscheineControl)
            {
                InitDokument(DokumentTyp.Lieferschein);
                btnProvision.Visibility = Visibility.Visible;
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextLieferschein;
                lgRabatte.Visibility = Visibility.Collapsed;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }

            // Credits show payment and commission; the payment group stays visible as in the
            // baseline.
            if (pControlName == ControlType.GutschriftenControl)
            {
                InitDokument(DokumentTyp.Gutschrift);
                btnZahlung.Visibility = Visibility.Visible;
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextGutschrift;
                btnProvision.Visibility = Visibility.Visible;
                lgZahlungen.Visibility = Visibility.Visible;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }

            // Reminders cannot be created or cancelled here and have no copy panel; the
            // service-date field is relabelled as a deadline, and its end date and the discount
            // group are hidden.
            if (pControlName == ControlType.MahnungenControl)
            {
                InitDokument(DokumentTyp.Zahlungserinnerung);
                BtnNewDok.Visibility = Visibility.Collapsed;
                btnMahnung.Visibility = Visibility.Visible;
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextMahnung;
                lcLeistungsdatum.Caption = AppDataSettings.Localization.AppSettings.Deadline;
                btnCancelDokument.IsVisible = false;
                spKopieren.Visibility = Visibility.Collapsed;
                lcLeistungsdatumBis.Visibility = Visibility.Collapsed;
                lgRabatte.Visibility = Visibility.Collapsed;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    // Whether the open-amount columns appear is decided inside ShowOffenerBetrag
                    // from _controlType, not from pControlName.
                    ShowOffenerBetrag();
                }
            }
            else
            {
                // Every non-reminder type restores these four settings, because the baseline at
                // the top does not reset them; without this branch, switching away from reminders
                // would leave copy and cancel hidden.
                lcLeistungsdatum.Caption = AppDataSettings.Localization.AppSettings.CompletionDate;
                spKopieren.Visibility = Visibility.Visible;
                btnCancelDokument.IsVisible = true;
                lcLeistungsdatumBis.Visibility = Visibility.Visible;
            }

            // Purchase orders relabel the search box for suppliers instead of customers.
            if (pControlName == ControlType.BestellungControl)
            {
                InitDokument(DokumentTyp.Bestellung);
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextBestellung;
                tbKundeListBoxLabel.Text = DokumentUserControlResource.SupplierSearch;
                btnProvision.Visibility = Visibility.Visible;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }
            else
            {
                // This reset runs for every type other than Bestellung, including Wareneingang,
                // which is why that block must come after this one to keep its supplier label.
                tbKundeListBoxLabel.Text = DokumentUserControlResource.CustomerSearch;
            }

            // Goods receipts reuse the purchase-order caption for the additional date and set the
            // supplier label after the reset above.
            if (pControlName == ControlType.WareneingangControl)
            {
                InitDokument(DokumentTyp.Wareneingang);
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextBestellung;
                tbKundeListBoxLabel.Text = DokumentUserControlResource.SupplierSearch;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }

            if (pControlName == ControlType.OffenerAuftragControl)
            {
                InitDokument(DokumentTyp.OffenerAuftrag);
                lcAddtionalDate.Caption = AppSettings.AddtionalDateTextBestellung;
                btnProvision.Visibility = Visibility.Visible;
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                }
            }

            // E-invoice documents can be copied but not created, imported, deleted or recycled
            // from this screen.
            if (pControlName == ControlType.ERechnungDokControl)
            {
                InitDokument(DokumentTyp.ERechnung);
                btnBestellung.Visibility = Visibility.Collapsed;
                ddImport.Visibility = Visibility.Collapsed;
                BtnNewDok.Visibility = Visibility.Collapsed;
                BtnNewDok2.Visibility = Visibility.Collapsed;
                spKopieren.Visibility=Visibility.Visible;
                btnDelete.Visibility = Visibility.Collapsed;
                btnRecycle.Visibility = Visibility.Collapsed;
            }


            // Letters have no amounts, dates or products, so the payment, due date, discount and
            // service-date parts are collapsed.
            if (pControlName == ControlType.BriefControl)
            {
                InitDokument(DokumentTyp.Brief);
                lgZahlungen.Visibility = Visibility.Collapsed;
                lgFälligBezahltAm.Visibility = Visibility.Collapsed;
                lgRabatte.Visibility = Visibility.Collapsed;
                lcLeistungsdatum.Visibility = Visibility.Collapsed;
                lcLeistungsdatumBis.Visibility = Visibility.Collapsed;

                // With the product step hidden, the later steps are renumbered: texts become step
                // 2 and comment step 3.
                dpStepProdukt.Visibility = Visibility.Collapsed;

                dpStepTexte.Caption = "2. " + DokumentUserControlResource.Texts + ", ..."; ;
                dpStepKommentar.Caption = "3. " + DokumentUserControlResource.Comment;
                btnSerienBrief.Visibility = Visibility.Collapsed;
                // The serial letter button is offered only in the Ultimate, Premium and TRIAL
                // versions.
                if (VersionSettings.Version == VersionCodes.Ultimate || VersionSettings.Version == VersionCodes.Premium || VersionSettings.Version == VersionCodes.TRIAL)
                {
                    btnSerienBrief.Visibility = Visibility.Visible;
                }
                // Amount and date columns are hidden only on the first visit to letters; later
                // calls keep whatever column state exists.
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    HideOffenerBetrag();
                    colUst.Visible = false;
                    colBetrag.Visible = false;
                    colLeistungsdatum.Visible = false;
                    colNextmahnung.Visible = false;
                    colZahldatum.Visible = false;
                }
            }
            else
            {
                // Every non-letter type restores the product step and the numbering 3 and 4 for
                // texts and comment.
                dpStepProdukt.Visibility = Visibility.Visible;
                dpStepTexte.Caption = "3. " + DokumentUserControlResource.Texts + ", ..."; ;
                dpStepKommentar.Caption = "4. " + DokumentUserControlResource.Comment;
                // Columns are switched back on only on the first visit of a non-letter type.
                if (ControlsIsInitialized.Contains(pControlName) == false)
                {
                    colUst.Visible = true;
                    colBetrag.Visible = true;
                    colLeistungsdatum.Visible = true;
                    colNextmahnung.Visible = true;
                    colZahldatum.Visible = true;
                }
            }
            // The reminder-date column header mirrors the additional-date caption as the type
            // blocks above left it.
            colNextmahnung.Header = lcAddtionalDate.Caption;
            // The type is recorded only after all the first-visit checks above, and after those in
            // the helpers they call, so during the first call every check still sees the type as
            // new.
            if (ControlsIsInitialized.Contains(pControlName) == false)
            {
                ControlsIsInitialized.Add(pControlName);
            }
        }

        /// <summary>
        /// Shows the invoice buttons according to user settings and the version, then selects the
        /// DokumentTyp that matches the given control.
        /// </summary>
        private void InitRechnungenControls(ControlType pRechnungenControl)
        {
            btnZahlung.Visibility = Visibility.Visible;
            if (UserSettings.ShowGutschrift)
            {
                btnProvision.Visibility = Visibility.Visible;
            }

            if (UserSettings.ShowMahnung)
            {
                btnMahnung.Visibility = Visibility.Visible;
            }

            if (VersionSettings.HasUltimate)
            {
                btnSchlussrechnung.Visibility = Visibility.Visible;
            }

            // Invoice types label the button as paid instead of the baseline done text.
            tbBtnAlsBezahlt.Text = DokumentUserControlResource.Paid;
            // RechnungenControl has no case of its own and keeps this default.
            DokumentTyp lDokumentTyp = DokumentTyp.Rechnung;
            switch (pRechnungenControl)
            {
                case ControlType.Rechnungen2Control:
                    lDokumentTyp = DokumentTyp.Rechnung2;
                    break;
                case ControlType.Rechnungen3Control:
                    lDokumentTyp = DokumentTyp.Rechnung3;
                    break;
                case ControlType.Rechnungen4Control:
                    lDokumentTyp = DokumentTyp.Rechnung4;
                    break;
                case ControlType.Rechnungen5Control:
                    lDokumentTyp = DokumentTyp.Rechnung5;
                    break;
                case ControlType.Rechnungen6Control:
                    lDokumentTyp = DokumentTyp.Rechnung6;
                    break;
                case ControlType.Rechnungen7Control:
                    lDokumentTyp = DokumentTyp.Rechnung7;
                    break;
                case ControlType.Rechnungen8Control:
                    lDokumentTyp = DokumentTyp.Rechnung8;
                    break;
                case ControlType.Rechnungen9Control:
                    lDokumentTyp = DokumentTyp.Rechnung9;
                    break;
                case ControlType.Rechnungen10Control:
                    lDokumentTyp = DokumentTyp.Rechnung10;
                    break;
                case ControlType.ERechnungDokControl:
                    lDokumentTyp = DokumentTyp.ERechnung;
                    break;
            }
            InitDokument(lDokumentTyp);
            // The caption is set on every visit; payment group and open-amount columns are set only
            // on the first visit to this invoice control type.
            lcAddtionalDate.Caption = AppSettings.AddtionalDateTextRechnung;
            if (ControlsIsInitialized.Contains(pRechnungenControl) == false)
            {
                lgZahlungen.Visibility = Visibility.Visible;
                ShowOffenerBetrag();
            }
        }

        /// <summary>
        /// Shows the open-amount and reminder-status columns only when _controlType holds one of
        /// the ten invoice types, and hides them for any other value.
        /// </summary>
        private void ShowOffenerBetrag()
        {
            if ((_controlType == ControlType.RechnungenControl) ||
                (_controlType == ControlType.Rechnungen2Control) ||
                (_controlType == ControlType.Rechnungen3Control) ||
                (_controlType == ControlType.Rechnungen4Control) ||
                (_controlType == ControlType.Rechnungen5Control) ||
                (_controlType == ControlType.Rechnungen6Control) ||
                (_controlType == ControlType.Rechnungen7Control) ||
                (_controlType == ControlType.Rechnungen8Control) ||
                (_controlType == ControlType.Rechnungen9Control) ||
                (_controlType == ControlType.Rechnungen10Control)
               )
            {
                colOffenerBetrag.Visible = true;
                colMahnstatus.Visible = true;
            }
            else
            {
                colOffenerBetrag.Visible = false;
                colMahnstatus.Visible = false;
            }
        }

        /// <summary>
        /// Besides the two columns ShowOffenerBetrag controls, this also hides colOffeneSumme;
        /// ShowOffenerBetrag leaves that column as it is.
        /// </summary>
        private void HideOffenerBetrag()
        {
            colOffenerBetrag.Visible = false;
            colOffeneSumme.Visible = false;
            colMahnstatus.Visible = false;
        }

        /// <summary>
        /// Selects the product with the given ID in ProduktLB and returns it. A null ID, or an ID
        /// not found in _produkteListe, clears the selection and returns null.
        /// </summary>
        private Produkt SetProdukt(int? pId)
        {
            if (pId == null)
            {
                ProduktLB.SelectedItem = null;
                return null;
            }
            else
            {
                // The lookup uses the cached _produkteListe, not the list box items, so the
                // product must already be in that list to be found.
                Produkt lProdukt = _produkteListe.FirstOrDefault(pX => pX.ID == pId);
                ProduktLB.SelectedItem = lProdukt;
                // Scrolling happens only when something was selected, since there is nothing to
                // bring into view otherwise.
                if (ProduktLB.SelectedItem != null)
                {
                    ProduktLB.ScrollIntoView(ProduktLB.SelectedItem);
                }
                return lProdukt;
            }
        }

        /// <summary>
        /// The customers are taken from the list box DataContext, which must hold an
        /// IEnumerable&lt;Kunde&gt; for the cast to succeed. When no customer matches, the
        /// selection is cleared and no scrolling takes place.
        /// </summary>
        private void SetSelectedKunde(int? pId)
        {
            Kunde lKunde = ((IEnumerable<Kunde>)KundeListBox.DataContext).FirstOrDefault(pX => pX.ID == pId);
            KundeListBox.SelectedItem = lKunde;
            if (lKunde != null)
            {
                KundeListBox.ScrollIntoView(lKunde);
            }
        }

        private void DataBindKunde()
        {
            // Search text and selection are cleared before the search runs with an empty term, so
            // the list is rebuilt from the empty search.
            tbKundeSearch.Text = string.Empty;
            KundeListBox.SelectedItem = null;
            SearchKundeInContext(string.Empty);
        }

        /// <summary>
        /// Suche nach Produkte in context
        /// </summary>
        /// <param name="pOldItem"></param>
        /// <param name="pKundeId"></param>
        private async Task DataBindProdukt(Produkt pOldItem, int? pKundeId = null)
        {
            // The selection is cleared before the awaited search. The current search text, the
            // previous item and the optional customer ID are passed through unchanged.
            ProduktLB.SelectedItem = null;
            await SearchProdukteInContext(tbProduktSearch.Text, pOldItem, pKundeId);
        }
        /// <summary>
        /// Alle Position entfernen
        /// </summary>
        private void CheckVisibility()
        {
            // Position controls are cleared first, then the command manager is cleared, so no
            // earlier position commands remain for the emptied controls.
            ClearPositionControls();
            _positionCommandManager.Clear();
        }

        /// <summary>
        /// Stores the current document type, which later calls such as SavePosition rely on, and
        /// sets the screen title and icon for it.
        /// </summary>
        public void InitDokument(DokumentTyp pDokumentTyp)
        {
            _currentDokumentTyp = pDokumentTyp;
            // This LanguageHelper name stays only for types the switch below does not list; for
            // listed types the name is overwritten, and for unlisted types the icon keeps its
            // previous image.
            controlName.Text = LanguageHelper.GetDokumentName(_currentDokumentTyp, true);

            // The ten invoice types share one icon; the names of invoice types 2 to 10 come from
            // the Rk2Name to Rk10Name settings, so the user can name them.
            switch (pDokumentTyp)
            {
                case DokumentTyp.Angebot:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Angebot.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Offers; break;
                case DokumentTyp.Rechnung:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Invoices; break;
                case DokumentTyp.Rechnung2:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk2Name; break;
                case DokumentTyp.Rechnung3:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk3Name; break;
                case DokumentTyp.Rechnung4:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk4Name; break;
                case DokumentTyp.Rechnung5:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk5Name; break;
                case DokumentTyp.Rechnung6:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk6Name; break;
                case DokumentTyp.Rechnung7:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk7Name; break;
                case DokumentTyp.Rechnung8:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk8Name; break;
                case DokumentTyp.Rechnung9:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk9Name; break;
                case DokumentTyp.Rechnung10:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Rechnung.png", UriKind.Relative));
                    controlName.Text = AppSettings.Rk10Name; break;
                case DokumentTyp.Auftragsbestätigung:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Auftrag.png", UriKind.Relative));
                    controlName.Text = DokumentUserControlResource.Auftragsbest; break;
                case DokumentTyp.Lieferschein:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Lieferschein.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.DeliveryNotes; break;
                case DokumentTyp.Gutschrift:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Gutschriften.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Credits; break;
                case DokumentTyp.Bestellung:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Bestellungen.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Orders; break;
                // The three reminder levels share one icon and one title.
                case DokumentTyp.Zahlungserinnerung:
                case DokumentTyp.ErsteMahnung:
                case DokumentTyp.LetzteMahnung:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Mahnung_64x64.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Reminders; break;
                case DokumentTyp.Brief:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Brief_64x64.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.Letters; break;
                case DokumentTyp.Wareneingang:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Wareneingang_64x64.png", UriKind.Relative));
                    controlName.Text = DokumentUserControlResource.Wareneing; break;
                case DokumentTyp.OffenerAuftrag:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/Offener_Auftrag.png", UriKind.Relative));
                    controlName.Text = AppDataSettings.Localization.AppSettings.OpenOrders; break;
                case DokumentTyp.ERechnung:
                    controlImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SelteFen;component/Bilder/erechnung.png", UriKind.Relative));
                    // This title is fixed text rather than a localized resource.
                    controlName.Text = "E-Rechnung Dokumente"; break;
            }

            // The type name shown next to the document is the final title with a colon after it.
            tbDokumentTypName.Text = controlName.Text + ":";
        }

        /// <summary>
        /// Builds the text of the delete confirmation. Short lists show every name; long lists are
        /// cut so the box stays within AppSettings.MaxDokumentInQuestionBox lines of names.
        /// </summary>
        private static string CreateDeleteQuestionString(Dokument[] pTodeleteItems)
        {
            string lQuestionString = DokumentUserControlResource.AreYouSure.ToStringWithNewLine();
            // Example with MaxDokumentInQuestionBox = 5 and 8 documents: names 0 to 3 are listed,
            // then "...", then the name of document 7, then Overall followed by 8. That is five
            // names in all, with the last document always shown.
            if (pTodeleteItems.Length > AppSettings.MaxDokumentInQuestionBox)
            {
                for (int i = 0; i < AppSettings.MaxDokumentInQuestionBox - 1; i++)
                {
                    Dokument lDokument = pTodeleteItems[i];
                    lQuestionString += lDokument.Name + "\n";
                }
                lQuestionString += "...\n";
                // The last document in the array is added after the ellipsis so the end of the
                // selection stays visible.
                lQuestionString += pTodeleteItems[pTodeleteItems.Length - 1].Name + "\n\n";
                lQuestionString += DokumentUserControlResource.Overall + pTodeleteItems.Length;
            }
            else
            {
                // With at most MaxDokumentInQuestionBox documents, every name is listed and no
                // total is added.
                foreach (Dokument lDokument in pTodeleteItems)
                {
                    lQuestionString += lDokument.Name + "\n";
                }
            }
            // The closing delete line is appended in both cases after a blank-line separator.
            lQuestionString += "\n" + DokumentUserControlResource.Delete;

            return lQuestionString;
        }

        /// <summary>
        /// Copies the control values into the position, writes it for the current document type and
        /// then marks the editor as unchanged.
        /// </summary>
        private async Task SavePosition(Position pPosition)
        {
            MapPositionFromControls(pPosition, true);
            await PositionDal.UpdateAsync(pPosition, _currentDokumentTyp, true);
            // The dirty flag is cleared only after the awaited update returns; if the update
            // throws, the flag stays set.
            _isDirty = false;
        }
    }
}
