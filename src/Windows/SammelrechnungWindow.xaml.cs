/*
 * Turns a set of source documents into new documents in one of three ways: a separate copy of each
 * document, one merged document built from the chosen line items, or one purchase order per
 * product supplier. DataBind must run before the dialog is shown, because it fills _dokumentsList,
 * which later code reads by index and by First(). BindListRechnungen builds the grid rows from
 * that list, either one row per document or one row per position. Grid selection drives the
 * running sum and decides what the OK handler processes. The OK handler picks its branch from the
 * document type, the order flag and the mode radio buttons. It then optionally reopens the source
 * documents, saves settings, refreshes the cache and sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.UserControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Localization;

namespace SelteFen.Windows
{
    /// <summary>
    /// Interaction logic for SammelrechnungWindow.xaml
    /// </summary>
    public partial class SammelrechnungWindow
    {
        /// <summary>
        /// Source documents in the order DataBind received them. The first entry supplies the
        /// default subject and decides whether the open-order option is offered.
        /// </summary>
        private readonly IList<Dokument> _dokumentsList = new List<Dokument>();

        /// <summary>
        /// Rows bound to the grid, replaced as a whole by BindListRechnungen. Each row's Nummer is
        /// the key used to map grid selection back to rows and documents.
        /// </summary>
        private IList<DokumentOrPositionViewItem> _viewItemsList = new List<DokumentOrPositionViewItem>();
		/// <summary>
		/// Set by DataBind. Together with the Bestellung type it routes the OK handler into
		/// supplier-grouped order creation.
		/// </summary>
		private bool IsBestellungenButton = false;
        /// <summary>
        /// Grid layout file name, resolved through Extensions.GetSettingsPath for both restore and
        /// save.
        /// </summary>
        public const string SammelrechnungGridSettingsK = "SammelrechnungGridSettingsK.xml";

        /// <summary>
        /// Type given to every document this dialog creates. Set once in DataBind.
        /// </summary>
        private DokumentTyp _dokumentTyp;

        /// <summary>
        /// Restores the layout before any data is bound, and saves it on every close, whether the
        /// dialog ends with OK or Cancel.
        /// </summary>
        public SammelrechnungWindow()
        {
            InitializeComponent();

            RestoreLayout();

            Closing += SammelrechnungWindow_Closing;
        }

        private void RestoreLayout()
        {
            if (UserSettings.RestoreLayout)
            {
                string filepath = Extensions.GetSettingsPath(SammelrechnungGridSettingsK);

                if (File.Exists(filepath))
                    mainDataGrid.RestoreLayoutFromXml(filepath);

                // The handler ignores both null arguments. _dokumentsList is still empty at this
                // point, so this binds an empty grid and only sets the columns for the default
                // one-to-one mode. DataBind rebinds with real data later.
                RbEinsZuEinsClick(null,null);
            }
        }

        private void SammelrechnungWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveLayout();
        }

        private void SaveLayout()
        {
            if (UserSettings.SaveLayout)
            {
                mainDataGrid.SaveLayoutToXml(Extensions.GetSettingsPath(SammelrechnungGridSettingsK));
            }
        }

        /// <summary>
        /// ID of the created document for the caller. Merge mode always sets it; one-to-one mode
        /// sets it only when the grid holds exactly one row. The supplier-order branch leaves it
        /// null.
        /// </summary>
        public int? NewDokId { get; set; }

        /// <summary>
        /// pFillPosition chooses position rows only in the general branch. Order mode always shows
        /// positions and letter mode always shows documents.
        /// </summary>
        public void DataBind(IList<Dokument> pObjectList, DokumentTyp pDokumentTyp, bool pFillPosition = false, bool pIsBestellungButton = false)
        {
            // Resets the subject column to star width, because order mode below shrinks it to
            // Auto.
            ColBetreff.Width = new GridLength(1, GridUnitType.Star);
			IsBestellungenButton = pIsBestellungButton;

            _dokumentTyp = pDokumentTyp;
            tbBetreff.Text = DokumentDal.GetNewDokBetreff(_dokumentTyp);

            foreach (var vDokument in pObjectList)
            {
                // Builds the reference as "name; " per document, then trims the last two
                // characters. Example: R1 and R2 give "R1; R2; " and then "R1; R2". An empty
                // pObjectList makes Remove get index -2 and throw ArgumentOutOfRangeException.
                tbReferenz.Text += vDokument.Name + "; ";

                _dokumentsList.Add(vDokument);
            }

            tbReferenz.Text = tbReferenz.Text.Remove(tbReferenz.Text.Length - 2);

            rbEinsZuEins.Visibility = Visibility.Visible;
            rbPositionen.Visibility = Visibility.Visible;
			cbGruppierung.Visibility = Visibility.Collapsed;

			// Order mode shows position rows, forces merge mode, and hides the mode choice, the
			// subject and the payments. Both operands of & are bool, so it gives the same result
			// as &&.
			if (_dokumentTyp == DokumentTyp.Bestellung & pIsBestellungButton)
            {
                BindListRechnungen(_dokumentsList, true);

                Title = AppDataSettings.Localization.AppSettings.Orders;

                tbTitel.Text = SammelrechnungWindowRes.BestellungErstellen;

                rbPositionen.IsChecked = true;

                rbEinsZuEins.Visibility = Visibility.Collapsed;
                rbPositionen.Visibility = Visibility.Collapsed;
                lgBetreff.Visibility = Visibility.Collapsed;
                // With the subject group collapsed, the Auto column shrinks and the reference
                // column's star width fills the row.
                ColBetreff.Width = GridLength.Auto;
                lgZahlungen.Visibility = Visibility.Collapsed;
            }
            else if(_dokumentTyp == DokumentTyp.Brief || pObjectList.Any(pX => pX.Typ == (int)DokumentTyp.Liefernachweis))
            {
                BindListRechnungen(_dokumentsList, false);

                rbBestellungen.Visibility = Visibility.Collapsed;

                Title = AppDataSettings.Localization.AppSettings.Letters;

                tbTitel.Text = SammelrechnungWindowRes.BrieferstellenKopieren;

                rbEinsZuEins.IsChecked = true;

                rbPositionen.Visibility = Visibility.Collapsed;
                cbCopyBetreff.SetValue(DevExpress.Xpf.Editors.CheckEdit.IsCheckedProperty, true);
                cbCopyTexte.SetValue(DevExpress.Xpf.Editors.CheckEdit.IsCheckedProperty, true);

                lgZahlungen.Visibility = Visibility.Collapsed;
            }
            else
            {
                BindListRechnungen(_dokumentsList, pFillPosition);
                rbBestellungen.Visibility = Visibility.Collapsed;
            }

            // Runs after the branches so the subject box matches the checkbox state. That state is
            // checked in the letter branch, which fills the box from the first document.
            CheckBetreff();

            // The open-order reduction is offered only when the first source document is an open
            // order.
            cbReduceOffenerAuftrag.Visibility = _dokumentsList.First().DokumentTyp == DokumentTyp.OffenerAuftrag ? Visibility.Visible : Visibility.Collapsed;

            SelectAll();
        }

        /// <summary>
        /// Builds one row per document. The amount is gross or net depending on the price setting.
        /// A document without a number gets Nummer -1.
        /// </summary>
        private void AddDokumentToViewItemList(Dokument pDokument)
        {
            decimal? vDokumentBetrag = AppSettings.PreiseSindBrutto ? pDokument.GesamtPreisBrutto : pDokument.GesamtPreisNetto; ;

            _viewItemsList.Add(new DokumentOrPositionViewItem()
            {
                Betrag = vDokumentBetrag,
                Betreff = pDokument.Betreff,
                Datum = pDokument.Datum,
                Name = pDokument.Name,
                Nummer = pDokument.Nummer.GetValueOrDefault(-1),
                DokumentId = pDokument.ID,
                Feld1 = pDokument.Feld1,
                Feld2 = pDokument.Feld2,
                Feld3 = pDokument.Feld3,
                Feld4 = pDokument.Feld4,
                Feld5 = pDokument.Feld5,
                Feld6 = pDokument.Feld6,
                Feld7 = pDokument.Feld7,
                Feld8 = pDokument.Feld8,
                Feld9 = pDokument.Feld9,
                Feld10 = pDokument.Feld10,
                Feld11 = pDokument.Feld11,
                Feld12 = pDokument.Feld12,
                Feld13 = pDokument.Feld13,
                Feld14 = pDokument.Feld14,
                Feld15 = pDokument.Feld15,
                Feld16 = pDokument.Feld16,
                Feld17 = pDokument.Feld17,
                Feld18 = pDokument.Feld18,
                Feld19 = pDokument.Feld19,
                Feld20 = pDokument.Feld20,
                Zahl1 = pDokument.Zahl1,
                Zahl2 = pDokument.Zahl2,
                Zahl3 = pDokument.Zahl3,
                Zahl4 = pDokument.Zahl4,
                Zahl5 = pDokument.Zahl5,
                Zahl6 = pDokument.Zahl6,
                Zahl7 = pDokument.Zahl7,
                Zahl8 = pDokument.Zahl8,
                Zahl9 = pDokument.Zahl9,
                Zahl10 = pDokument.Zahl10,
                Datum1 = pDokument.Datum1,
                Datum2 = pDokument.Datum2,
                Datum3 = pDokument.Datum3,
                Datum4 = pDokument.Datum4,
                Datum5 = pDokument.Datum5,
                Datum6 = pDokument.Datum6,
            });
        }

        /// <summary>
        /// Builds one row per position. Nummer is the running count across the whole list, so it
        /// stays unique across documents. Example: document A with two positions, then B with one,
        /// gives 1, 2, 3. Surcharge rows follow each document's positions and carry no PosId.
        /// </summary>
        private void AddPositionenToViewItemList(Dokument pDokument)
        {
            // vPos stays 1, so the first surcharge below is derived as a fraction on top of a base
            // of 1.
            var vPos = 1;
            foreach (var vPosition in pDokument.PositionList)
            {
                var vPositionBetrag = AppSettings.PreiseSindBrutto ? vPosition.BruttoGesamt : vPosition.NettoGesamt;
                var vPositionPreis = AppSettings.PreiseSindBrutto ? vPosition.Brutto : vPosition.Netto;

                _viewItemsList.Add(new DokumentOrPositionViewItem()
                {
                    Betrag = vPositionBetrag,
                    Betreff = (vPosition.Einheit + " " + vPosition.Name).CleanUp(),
                    Menge = vPosition.Menge,
                    Preis = vPositionPreis,
                    UStProzent = vPosition.Ustprozent,
                    Datum = pDokument.Datum,
                    Name = pDokument.Name,
                    PosName = vPosition.Name,
                    Nummer = _viewItemsList.Count + 1,
                    PosId = vPosition.ID,
                    Produkt = vPosition.ProduktMem,
                    DokumentId = pDokument.ID,
                    Feld1 = vPosition.Feld1,
                    Feld2 = vPosition.Feld2,
                    Feld3 = vPosition.Feld3,
                    Feld4 = vPosition.Feld4,
                    Feld5 = vPosition.Feld5,
                    Feld6 = vPosition.Feld6,
                    Feld7 = vPosition.Feld7,
                    Feld8 = vPosition.Feld8,
                    Feld9 = vPosition.Feld9,
                    Feld10 = vPosition.Feld10,
                    Feld11 = vPosition.Feld11,
                    Feld12 = vPosition.Feld12,
                    Feld13 = vPosition.Feld13,
                    Feld14 = vPosition.Feld14,
                    Feld15 = vPosition.Feld15,
                    Feld16 = vPosition.Feld16,
                    Feld17 = vPosition.Feld17,
                    Feld18 = vPosition.Feld18,
                    Feld19 = vPosition.Feld19,
                    Feld20 = vPosition.Feld20,
                    Zahl1 = vPosition.Zahl1,
                    Zahl2 = vPosition.Zahl2,
                    Zahl3 = vPosition.Zahl3,
                    Zahl4 = vPosition.Zahl4,
                    Zahl5 = vPosition.Zahl5,
                    Zahl6 = vPosition.Zahl6,
                    Zahl7 = vPosition.Zahl7,
                    Zahl8 = vPosition.Zahl8,
                    Zahl9 = vPosition.Zahl9,
                    Zahl10 = vPosition.Zahl10,
                    Datum1 = vPosition.Datum1,
                    Datum2 = vPosition.Datum2,
                    Datum3 = vPosition.Datum3,
                    Datum4 = vPosition.Datum4,
                    Datum5 = vPosition.Datum5,
                    Datum6 = vPosition.Datum6
                });
            }
            if (pDokument.ZuAbSchlagBetrag1 != null)
            {
                DokumentOrPositionViewItem vZuAbSchlagBetrag1 = new DokumentOrPositionViewItem()
                {
                    Betreff = pDokument.ZuAbSchlagText1,
                    Datum = pDokument.Datum,
                    Name = pDokument.Name,
                    Nummer = _viewItemsList.Count + 1,
                    DokumentId = pDokument.ID
                };

                if (AppSettings.PreiseSindBrutto)
                {
                    // Back-computes the surcharge share from the total. Example: total 110 and
                    // ZuAbSchlagBetrag1 0.1 give 110 - 110 / 1.1 = 10. A value of -1 makes the
                    // decimal divisor zero, which throws DivideByZeroException.
                    vZuAbSchlagBetrag1.Betrag =
                    (pDokument.GesamtPreisBrutto - (pDokument.GesamtPreisBrutto / (vPos + pDokument.ZuAbSchlagBetrag1))).RoundTo2Decimal();
                }
                else
                {
                    vZuAbSchlagBetrag1.Betrag =
                    (pDokument.GesamtPreisNetto - (pDokument.GesamtPreisNetto / (vPos + pDokument.ZuAbSchlagBetrag1))).RoundTo2Decimal();
                }             

                _viewItemsList.Add(vZuAbSchlagBetrag1);
            }
            // The second surcharge is used as the stored amount, without any derivation.
            if (pDokument.ZuAbSchlagBetrag2 != null)
            {
                _viewItemsList.Add( new DokumentOrPositionViewItem()
                {
                    Betrag = pDokument.ZuAbSchlagBetrag2,
                    Betreff = pDokument.ZuAbSchlagText2,
                    Datum = pDokument.Datum,
                    Name = pDokument.Name,
                    Nummer = _viewItemsList.Count + 1,
                    DokumentId = pDokument.ID
                });
            }
        }

        /// <summary>
        /// Creates a new list instead of clearing the old one and rebinds the grid. Any earlier
        /// selection is lost, so callers follow up with SelectAll.
        /// </summary>
        private void BindListRechnungen(IEnumerable<Dokument> pObjectList, bool pFillPosition)
        {
            _viewItemsList = new List<DokumentOrPositionViewItem>();

            foreach (var vDokument in pObjectList)
            {
                if (pFillPosition)
                {
                    AddPositionenToViewItemList(vDokument);
                }
                else
                {
                    AddDokumentToViewItemList(vDokument);
                }
            }

            mainDataGrid.ItemsSource = _viewItemsList;
        }

        /// <summary>
        /// Sums Betrag over the rows whose Nummer is among the selected rows and formats it as
        /// currency in the current culture. Null amounts are skipped, and an empty selection shows
        /// zero.
        /// </summary>
        private void RefreshRestsumme()
        {

            var vSelectedItems = GetSelectedItems().Select(pX => pX.Nummer);

            tbRestsumme.Text = string.Format("{0:c2}", _viewItemsList.Where(pXx => vSelectedItems.Contains(pXx.Nummer))
                .Sum(pX => pX.Betrag));
        }

        private void SelectAll()
        {
            mainDataGrid.SelectAll();
            RefreshRestsumme();
        }

        private void MainDataGrid_OnSelectionChanged(object pSender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs pE)
        {
            RefreshRestsumme();
        }

        /// <summary>
        /// Saves the app settings, then closes with false. The Closing handler still saves the grid
        /// layout.
        /// </summary>
        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppSettings.Save(null, true);
                DialogResult = false;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Because this handler is async void, every failure is routed to Common.HandleException.
        /// Documents saved before a failure stay saved, and the dialog stays open.
        /// </summary>
        private async void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppSettings.Save(null, true);

                // Keeps the checkbox value so it can be written back to AppSettings.ChangeStock at
                // the end, even if the stock dialog switches vChangeStock off.
                bool vChangeStock = cbChangeStock.IsChecked ?? false;
                bool vChangeStockSetting = vChangeStock;

                var vSelectedViewItems = GetSelectedItems();

                // The stock dialog appears only with a non-empty selection, the app setting
                // enabled and stock change ticked. Order mode passes too, because DataBind checked
                // rbPositionen there.
                if (vSelectedViewItems != null && vSelectedViewItems.Any() && AppSettings.ShowLagerWindowInSammelrechnung && vChangeStock &&
                    (rbEinsZuEins.IsChecked == true || rbPositionen.IsChecked == true))
                {
                    var vAskLager = new SammelrechnungAskLagerWindow(vSelectedViewItems, _dokumentsList)
                    {
                        Owner = GetWindow(this)
                    };

                    // If the stock dialog is not confirmed, Canceled aborts everything before any
                    // change is made. Otherwise processing continues without stock changes.
                    if (vAskLager.ShowDialog() != true)
                    {
                        if (vAskLager.Canceled)
                        {
                            return;
                        }

                        vChangeStock = false;
                    }
                }

                Mouse.OverrideCursor = Cursors.Wait;

                bool vReduceOffenerAuftrag = cbReduceOffenerAuftrag.IsChecked ?? false;

                // With the empty-order option, control falls to the else-if chain. Because
                // DataBind checked rbPositionen in order mode, the merge branch then handles it.
                if (_dokumentTyp == DokumentTyp.Bestellung && IsBestellungenButton && rbLeerbestellung.IsChecked != true)
                {
                    // Maps supplier customer ID to a map of product ID to quantity. vProduktIdDict
                    // first sums the quantities per product over all selected positions.
                    Dictionary<int, Dictionary<int, decimal>> vSammelBestDict = new Dictionary<int, Dictionary<int, decimal>>();

                    Dictionary<int, decimal> vProduktIdDict = new Dictionary<int, decimal>();

                    var vPositionWithoutProdukt = new List<Position>();

                    // Walks the selected rows in Nummer order and looks up the live position by
                    // PosId. Rows without a match, such as surcharge rows, are skipped.
                    foreach (var vItem in GetSelectedItems().OrderBy(pX => pX.Nummer).ToArray())
                    {
                        Position vPosition = AppDataSettings.AppData.PositionDict.GetAll()
                            .FirstOrDefault(pX => pX.ID == vItem.PosId);

                        if (vPosition != null && vPosition.ProduktID != null)
                        {
                            int vProduktId = vPosition.ProduktID.Value;

                            //produkt id key
                            if (vProduktIdDict.ContainsKey(vProduktId))
                            {
                                // A missing quantity counts as one. Example: two positions of the
                                // same product with Menge 3 and null add up to 4.
                                vProduktIdDict[vProduktId] += vPosition.Menge ?? decimal.One;
                            }
                            else
                            {
                                vProduktIdDict[vProduktId] = vPosition.Menge ?? decimal.One;
                            }
                        }
                        else if (vPosition != null)
                        {
                            vPositionWithoutProdukt.Add(vPosition);
                        }
                    }

                    //nach kunde sortieren
                    var vKey = 0;
                    foreach (KeyValuePair<int, decimal> vKeyValuePair in vProduktIdDict)
                    {
                        // Products that cannot be loaded are dropped from every order.
                        Produkt vProdukt = ProduktDataAccess.Get(vKeyValuePair.Key);

                        if (vProdukt != null)
                        {
                            Kunde vLieferant = vProdukt.ProduktKundenList.FirstOrDefault();

                            if (vLieferant == null)
                            {
                                if (vSammelBestDict.ContainsKey(vKey))
                                {
                                    Dictionary<int, decimal> vKundeLedger = vSammelBestDict[vKey];
                                    if (vKundeLedger.ContainsKey(vKeyValuePair.Key))
                                    {
                                        vKundeLedger[vKeyValuePair.Key] += vKeyValuePair.Value;
                                    }
                                    else
                                    {
                                        vKundeLedger[vKeyValuePair.Key] = vKeyValuePair.Value;
                                    }
                                }
                                else
                                {
                                    Dictionary<int, decimal> vKundeLedger = new Dictionary<int, decimal>
                                    {
                                        [vKeyValuePair.Key] = vKeyValuePair.Value
                                    };

                                    vSammelBestDict[vKey] = vKundeLedger;
                                }
                            }
                            else
                            {
                                if (vSammelBestDict.ContainsKey(vLieferant.ID))
                                {
                                    if (vSammelBestDict[vLieferant.ID].ContainsKey(vKeyValuePair.Key))
                                    {
                                        vSammelBestDict[vLieferant.ID][vKeyValuePair.Key] += vKeyValuePair.Value;
                                    }
                                    else
                                    {
                                        vSammelBestDict[vLieferant.ID][vKeyValuePair.Key] = vKeyValuePair.Value;
                                    }
                                }
                                else
                                {
                                    Dictionary<int, decimal> vKundeLedger = new Dictionary<int, decimal>
                                    {
                                        [vKeyValuePair.Key] = vKeyValuePair.Value
                                    };

                                    vSammelBestDict[vLieferant.ID] = vKundeLedger;
                                }
                            }
                        }
                    }

                    foreach (KeyValuePair<int, Dictionary<int, decimal>> vKeyLieferantId in vSammelBestDict)
                    {
                        // The no-supplier bucket is skipped only when the products-with-supplier
                        // option is chosen. Both other options include it.
                        if (vKeyLieferantId.Key == vKey)
                        {
                            if (rbBestellungMitLieferant.IsChecked == true)
                                continue;
                        }

                        // Creates one new order per supplier bucket.
                        Dokument vDokument = DokumentDal.CreatePhysical(_dokumentTyp);

                        if (cbCopyBetreff.IsChecked ?? true)
                        {
                            vDokument.Betreff = tbBetreff.Text;
                        }

                        if (cbCopyReferenz.IsChecked ?? true)
                        {
                            vDokument.Referenz = tbReferenz.Text;
                        }

                        // Every order receives the attachment text of all source documents joined
                        // without a separator, plus each attachment record of every source.
                        if (cbAnhangKopieren.IsChecked ?? false)
                        {
                            foreach (var vDokumentOld in _dokumentsList)
                            {
                                vDokument.Anhang += vDokumentOld.Anhang;
                            }

                            foreach (var vSourceDokument in _dokumentsList)
                            {
                                var vAnhaenge = vSourceDokument.AnhaengeList;
                                if (vAnhaenge == null)
                                    continue;
                                foreach (var vAnhang in vAnhaenge)
                                {
                                    await AnhangDal.AddAnhangAsync(vDokument, vAnhang);
                                }
                            }
                        }

                        // Comments of all source documents are joined without a separator into
                        // every order.
                        foreach (var vDokumentOld in _dokumentsList)
                        {
                            vDokument.Kommentar += vDokumentOld.Kommentar;
                        }

                        // Fills the order's customer fields from the supplier's customer record.
                        DokumentDal.InsertKundeValuesToDokument(
                            AppDataSettings.AppData.KundeList.GetById(vKeyLieferantId.Key), vDokument);

                        // Position numbers restart at 1 in each order.
                        var vPosNr = 1;

                        foreach (KeyValuePair<int, decimal> vProduktItems in vKeyLieferantId.Value)
                        {
                            Produkt vProdukt = ProduktDataAccess.Get(vProduktItems.Key);

                            Position vPosition = PositionDal.Create(vDokument,
                                vPosNr++);
                            vPosition.Menge = vProduktItems.Value;

                            if (vProdukt != null)
                            {
                                vPosition.ProduktID = vProdukt.ID;
                                vPosition.Beschreibung = vProdukt.Beschreibung;
                                vPosition.Name = vProdukt.Name;
                                vPosition.Kategorie = vProdukt.Kategorie;
                                vPosition.Einheit = vProdukt.Einheit;
                                // VAT is 0 when KeineUSt is true or null, and the product's rate
                                // otherwise. The price is the purchase price, falling back to the
                                // sale price, stored as gross or net per the setting.
                                vPosition.Ustprozent = vDokument.KeineUSt ?? true ? 0 : vProdukt.Ust;
                                vPosition.IstPreisBrutto = AppDataSettings.AppSettings.PreiseSindBrutto;

                                if (AppDataSettings.AppSettings.PreiseSindBrutto)
                                {
                                    vPosition.Brutto = vProdukt.Einkaufspreis ?? vProdukt.Preis;
                                }
                                else
                                {
                                    vPosition.Netto = vProdukt.Einkaufspreis ?? vProdukt.Preis;
                                }
                            }

                            // RenewPreise runs after the price is set and before saving, so the
                            // stored position carries recalculated figures. vChangeStock is not
                            // consulted in this branch.
                            vPosition.RenewPreise();

                            PositionDal.UpdateWithLager(vPosition, vDokument.DokumentTyp);

                            vDokument.Position.Add(vPosition);
                        }

                        //calc dokuemnt total sum
                        vDokument.Calc();

                        DokumentDal.Update(vDokument);
                    }

                    // Positions without a product go into a single extra order, and only with the
                    // third option. It gets the reference and comments but no supplier fields or
                    // subject.
                    if (vPositionWithoutProdukt.Count > 0)
                    {
                        if (rbBestellungPositionOhneProdukte.IsChecked ?? false)
                        {
                            Dokument vDokument = DokumentDal.CreatePhysical(_dokumentTyp);
                            vDokument.Referenz = tbReferenz.Text;

                            foreach (var vDokumentOld in _dokumentsList)
                            {
                                vDokument.Kommentar += vDokumentOld.Kommentar;
                            }

                            var vPosNr = 1;

                            foreach (Position vPositionOhneProdukt in vPositionWithoutProdukt)
                            {
                                Position vPosition = PositionDal.Create(vDokument,
                                    vPosNr++);
                                vPosition.Menge = vPositionOhneProdukt.Menge;

                                vPosition.Beschreibung = vPositionOhneProdukt.Beschreibung;
                                vPosition.Name = vPositionOhneProdukt.Name;
                                vPosition.Kategorie = vPositionOhneProdukt.Kategorie;
                                vPosition.Einheit = vPositionOhneProdukt.Einheit;
                                // Same VAT rule as above, taking the source position's rate.
                                vPosition.Ustprozent = vDokument.KeineUSt ?? true ? 0 : vPositionOhneProdukt.Ustprozent;
                                vPosition.IstPreisBrutto = AppDataSettings.AppSettings.PreiseSindBrutto;

                                if (AppDataSettings.AppSettings.PreiseSindBrutto)
                                {
                                    vPosition.Brutto = vPositionOhneProdukt.Brutto;
                                }
                                else
                                {
                                    vPosition.Netto = vPositionOhneProdukt.Netto;
                                }

                                vPosition.RenewPreise();
                                PositionDal.UpdateWithLager(vPosition, vDokument.DokumentTyp);
                                vDokument.Position.Add(vPosition);
                            }

                            //calc dokuemnt total sum
                            vDokument.Calc();

                            DokumentDal.Update(vDokument);
                        }
                    }
                }
                else if (rbEinsZuEins.IsChecked ?? false)
                {
                    // Selected rows are mapped back to documents by document ID. Copies are created in
                    // date order, then number order.
                    var vSelectedItems = GetSelectedItems().Select(pX => pX.DokumentId);

                    var vDokumentsList = _dokumentsList.Where(pX => vSelectedItems.Contains(pX.ID))
                        .OrderBy(x => x.Datum).ThenBy(x => x.Nummer);

                    Common.WriteToLogfile("Dokument copy start.");

                    foreach (var vDokument in vDokumentsList)
                    {
                        var vDokumentNew = await DokumentDal.CreatePhysicalAsync(_dokumentTyp);

                        if (cbCopyDatum.IsChecked ?? false)
                        {
                            vDokumentNew.Datum = vDokument.Datum;
                        }

                        // The checkbox flags control texts, subject, payments, stock and
                        // attachments. The other arguments are passed as fixed values.
                        await DokumentDal.CopyDokPlain(vDokument,
                            vDokumentNew, _dokumentTyp, true, cbCopyTexte.IsChecked ?? false, cbCopyBetreff.IsChecked ?? false,
                            cbCopyZahlungen.IsChecked ?? false, false, false, vChangeStock, false, false,
                            cbAnhangKopieren.IsChecked ?? false);

                        // The copy references the source name. The source gets a back-reference to
                        // the copy only if its own reference is empty.
                        if (cbCopyReferenz.IsChecked ?? false)
                        {
                            vDokumentNew.Referenz = vDokument.Name;

                            if (string.IsNullOrEmpty(vDokument.Referenz))
                            {
                                vDokument.Referenz = vDokumentNew.Name;
                            }
                        }

                        // The subject from the text box overrides the copied one only when exactly
                        // one document is copied.
                        if ((cbCopyBetreff.IsChecked ?? true) && vDokumentsList.Count() == 1)
                        {
                            vDokumentNew.Betreff = tbBetreff.Text;
                        }

                        if (_viewItemsList.Count == 1)
                        {
                            NewDokId = vDokumentNew.ID;
                        }

                        // Reduction sets every source position's quantity to 0. History is written
                        // inside the loop, so a source with three positions adds three entries to
                        // each document.
                        if (_dokumentsList.First().DokumentTyp == DokumentTyp.OffenerAuftrag && vReduceOffenerAuftrag)
                        {
                            foreach (var vPosition in vDokument.PositionList)
                            {
                                vPosition.Menge = 0;
                                vPosition.RenewPreise();
                                DokumentDal.MakeWriteHistorie(vDokumentNew, SammelrechnungWindowRes.BestandReduzieren + " : " + vDokument.Name);
                                DokumentDal.MakeWriteHistorie(vDokument, SammelrechnungWindowRes.BestandReduzieren + " : " + vDokumentNew.Name);
                            }
                        }

                        // The source document and its positions are saved too, so the
                        // back-reference and the reduced quantities persist.
                        vDokumentNew.Calc();

                        await DokumentDal.UpdateAsync(vDokumentNew);
                        await DokumentDal.UpdateAsync(vDokument);
                        await PositionDal.UpdateBulkAsync(vDokument.PositionList);

                        Common.WriteToLogfile("Dokument copy ended.");
                    }
                }
                else if (rbPositionen.IsChecked ?? false)
                {
                    List<Position> vReducedPositions = new List<Position>();

                    Dokument vDokument = await DokumentDal.CreatePhysicalAsync(_dokumentTyp);

                    var vPosNr = 1;

                    // Position numbers follow the row order by Nummer, starting at 1.
                    foreach (var vItem in GetSelectedItems().OrderBy(pX => pX.Nummer).ToArray())
                    {
                        Position vPosition = PositionDal.CreateDefault(vDokument, vPosNr++);

                        Position vFindPosition = AppDataSettings.AppData.PositionDict.GetAll()
                            .FirstOrDefault(pX => pX.ID == vItem.PosId);

                        // A row that matches a live position is copied from it. Other rows, such
                        // as surcharge rows, become free-text positions named after the row
                        // subject and source document.
                        if (vFindPosition != null)
                        {
                            DokumentDal.CopyPosition(vDokument, vFindPosition, vPosition, false);

                            if (_dokumentsList.First().DokumentTyp == DokumentTyp.OffenerAuftrag && vReduceOffenerAuftrag)
                            {


                                // Subtracts the row quantity from the live source position and
                                // clamps the result at 0. Example: 10 minus 4 gives 6, and 10
                                // minus 12 gives 0. The reduced positions are collected in
                                // vReducedPositions.
                                vFindPosition.Menge = vFindPosition.Menge - vItem.Menge;

                                if (vFindPosition.Menge < 0)
                                {
                                    vFindPosition.Menge = 0;
                                }

                                vFindPosition.RenewPreise();

                                vReducedPositions.Add(vFindPosition);
                            }
                        }
                        else
                        {
                            vPosition.Name = vItem.Betreff;
                            vPosition.Beschreibung = vItem.Name;
                        }

                        // The row's VAT, quantity and price override what CopyPosition set. The
                        // price lands in gross or net according to the setting.
                        vPosition.Ustprozent = vItem.UStProzent;
                        vPosition.Menge = vItem.Menge;
                        vPosition.IstPreisBrutto = AppDataSettings.AppSettings.PreiseSindBrutto;

                        if (vPosition.IstPreisBrutto ?? false)
                        {
                            vPosition.Brutto = vItem.Preis;
                        }
                        else
                        {
                            vPosition.Netto = vItem.Preis;
                        }

                        // Grouping stores the source document's name as the position's category.
                        if (cbGruppierung.IsChecked ?? false)
                        {
                            vPosition.Kategorie = vItem.Name;
                        }

                        vPosition.RenewPreise();

                        // The stock change applies only if the stock dialog left vChangeStock on.
                        PositionDal.Add(vPosition, vDokument.DokumentTyp, vChangeStock);
                        vDokument.Position.Add(vPosition);
                    }

                    // Totals are calculated before payments are copied; each CopyZahlungenAndCalc
                    // call then recalculates.
                    vDokument.Calc();

                    // Customer fields are copied only when all sources share one KundeID. All
                    // sources having null also counts as sharing one.
                    if (_dokumentsList.Select(vX => vX.KundeID).Distinct().Count() == 1)
                    {
                        DokumentDal.CopyKundenFields(vDokument, _dokumentsList[0]);
                    }

                    if (cbCopyZahlungen.IsChecked ?? false)
                    {

                        foreach (var vOldDokument in _dokumentsList)
                        {
                            await DokumentDal.CopyZahlungenAndCalc(vDokument, vOldDokument);
                        }
                    }

                    if (cbCopyBetreff.IsChecked ?? true)
                    {
                        vDokument.Betreff = tbBetreff.Text;
                    }

                    if (cbCopyReferenz.IsChecked ?? true)
                    {
                        vDokument.Referenz = tbReferenz.Text;
                    }

                    if (cbAnhangKopieren.IsChecked ?? false)
                    {
                        foreach (var vOldDokument in _dokumentsList)
                        {
                            vDokument.Anhang += vOldDokument.Anhang;
                        }

                        foreach (var vSourceDokument in _dokumentsList)
                        {
                            var vAnhaenge = vSourceDokument.AnhaengeList;
                            if(vAnhaenge == null)
                            continue;
                            foreach (var vAnhang in vAnhaenge)
                            {
                                await AnhangDal.AddAnhangAsync(vDokument, vAnhang);
                            }
                        }
                    }

                    foreach (var vOldDokument in _dokumentsList)
                    {
                        vDokument.Kommentar += vOldDokument.Kommentar;
                    }

                    // For each distinct source document of the reduced positions, history is
                    // written in both directions, then those positions are saved in bulk.
                    if (vReducedPositions.Any())
                    {
                        foreach (var vDokumentId in vReducedPositions.Select(x => x.DokumentID).Distinct())
                        {
                            var vDokumentOld = AppDataSettings.AppData.DokumentList.GetById(vDokumentId);
                            await DokumentDal.WriteHistorieAsync(vDokumentOld, SammelrechnungWindowRes.BestandReduzieren + " : " + vDokument.Name);
                            await DokumentDal.WriteHistorieAsync(vDokument, SammelrechnungWindowRes.BestandReduzieren + " : " + vDokumentOld.Name);
                        }

                        await PositionDal.UpdateBulkAsync(vReducedPositions);
                    }

                    // The color is carried over only when all sources share the same one.
                    if (_dokumentsList.Select(vX => vX.Color).Distinct().Count() == 1)
                    {
                        vDokument.Color = _dokumentsList.FirstOrDefault()?.Color;
                    }

                    await DokumentDal.UpdateAsync(vDokument);

                    NewDokId = vDokument.ID;
                }

                // Reopens the processed source documents. In one-to-one mode they are found by
                // the selected rows' DokumentId; otherwise they are found through the DokumentId
                // of the rows matching the selected numbers, with duplicates removed.
                if (cbOldStatus.IsChecked ?? false)
                {
                    List<int> vDokumentNr = new List<int>();

                    var vSelectedItemNummers = GetSelectedItems().Select(pX => pX.Nummer);

                    if (rbEinsZuEins.IsChecked ?? false)
                    {
                        vDokumentNr = GetSelectedItems().Select(pX => pX.DokumentId).Distinct().ToList();
                    }
                    else
                    {
                        vDokumentNr =_viewItemsList.Where(pX => vSelectedItemNummers.Contains(pX.Nummer)).Select(vX => vX.DokumentId).Distinct().ToList();
                    }

                    foreach (var vId in vDokumentNr)
                    {
                        var vDokumentById = _dokumentsList.FirstOrDefault(pX => pX.ID == vId);
                        if (vDokumentById != null && vDokumentById.Typ != null)
                        {
                            // Only documents with a type and a null GoBGeperrt are set to Offen.
                            if (vDokumentById.GoBGeperrt == null)
                                DokumentDal.SetStatus(vDokumentById, DokumentStatus.Offen, (DokumentTyp)vDokumentById.Typ);
                        }
                    }
                }

                // Stores the checkbox value, not the value the stock dialog may have switched off.
                AppSettings.ChangeStock = vChangeStockSetting;

                AppDataSettings.AppSettings.Save(null, true);


                Common.WriteToLogfile("7");

                // Refreshes the application cache before closing, so callers see the newly created
                // documents.
                await AppData.RefreshAsync(new AppData.CacheToRefresh[1]);
                Common.WriteToLogfile("8");

                DialogResult = true;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The early return ignores clicks that leave this option unchecked. The handler switches
        /// to document columns, rebuilds the document rows and reselects them all.
        /// </summary>
        private void RbEinsZuEinsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (rbEinsZuEins.IsChecked != true) return;

                colBetreff.Header = DokumentUserControlResource.Topic;
                colMenge.Visible = false;
                colPreis.Visible = false;
                colBetrag.Visible = true;
                colBetrag2.Visible = false;
                colArtikelnummer.Visible = false;

                BindListRechnungen(_dokumentsList, false);
                SelectAll();
                cbGruppierung.Visibility = Visibility.Collapsed;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Switches to position columns and rebuilds the position rows. Grouping is offered only in
        /// this mode.
        /// </summary>
        private void RbPositionenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (rbPositionen.IsChecked != true) return;

                colBetreff.Header = DokumentUserControlResource.Position;
                colMenge.Visible = true;
                colPreis.Visible = true;
                colBetrag2.Visible = true;
                colArtikelnummer.Visible = true;
                colBetrag.Visible = false;

                BindListRechnungen(_dokumentsList, true);
                SelectAll();
                cbGruppierung.Visibility = Visibility.Visible;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Shared by the subject, reference and old-status checkboxes; each one only re-runs
        /// CheckBetreff.
        /// </summary>
        private void CbCopyBetreffClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                CheckBetreff();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// When checked, the box shows the first source document's subject and can be edited. When
        /// unchecked, it shows the type's default subject and is disabled. Reading index 0 needs a
        /// non-empty _dokumentsList.
        /// </summary>
        private void CheckBetreff()
        {
            if (cbCopyBetreff.IsChecked ?? false)
            {
                tbBetreff.Text = _dokumentsList[0].Betreff;
                tbBetreff.IsEnabled = true;
            }
            else
            {
                tbBetreff.Text = DokumentDal.GetNewDokBetreff(_dokumentTyp);
                tbBetreff.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns a fresh list on every call, so each caller works on a snapshot of the selection.
        /// </summary>
        private List<DokumentOrPositionViewItem> GetSelectedItems()
        {
            return mainDataGrid.SelectedItems.Cast<DokumentOrPositionViewItem>().ToList();
        }
    }
}
