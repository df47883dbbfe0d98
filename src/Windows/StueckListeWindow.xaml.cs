/*
 * Loads a product's stored bill of materials, shows it in a grid and writes it back on save. The
 * constructor parses the stored string through GetStueckList into ProduktList, the grid's data
 * context, and fills each line's prices from the product data via SetProperties. Add, remove and
 * the move buttons change ProduktList; add and remove then call Calc, which writes the component
 * sum into tePreis. Every change of tePreis triggers TePreis_OnEditValueChanged, which refreshes
 * the sum, price and difference texts. Saving serializes the lines back into the product's string
 * and stores the price as net.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class StueckListeWindow
    {
        #region Members

        /// <summary>
        /// The product being edited; BtnSaveClick writes the list and net price back into it.
        /// </summary>
        private readonly Produkt _produkt;

        /// <summary>
        /// True only while BtnAddExtraClick runs Add, so that Add appends a separate line instead
        /// of merging.
        /// </summary>
        private bool _addExtra;

        #endregion

        #region Properties

        public SolmeRelList<ProduktViewModel> ProduktList { get; set; } = new SolmeRelList<ProduktViewModel>();

        #endregion

        #region Constructors

        public StueckListeWindow(Produkt pProdukt)
        {
            // Set before InitializeComponent so the grid's ItemsSource="{Binding}" binds to this
            // list.
            DataContext = ProduktList;
            InitializeComponent();
            teAmount.EditValue = 1d;
            if (AppSettings.PreiseSindBrutto)
                colNetto.Visible = false;
            else
                colBrutto.Visible = false;

            SetProduktsItemsSource(ProduktDataAccess.GetAll());

            // Must be assigned before SetStartFieldValues, which reads the name and article number
            // from it.
            _produkt = pProdukt;

            SetStartFieldValues(pProdukt.StueckListe);

            // A stored price wins; if Preis is null, Calc falls back to the sum of the loaded line
            // totals.
            Calc(_produkt?.Preis);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writing tePreis fires TePreis_OnEditValueChanged, which updates the summary texts.
        /// Called without an argument after add or remove, it replaces the price with the component
        /// sum, e.g. line totals 10.00 and 5.50 give 15.50.
        /// </summary>
        private void Calc(decimal? pProductPrice = null)
        {
            tePreis.EditValue = pProductPrice ?? ProduktList.Sum(pX => pX.Total);
        }

        /// <summary>
        /// Set the items source of the lookup edit.
        /// </summary>
        /// <param name="pList">List of products.</param>
        private void SetProduktsItemsSource(IEnumerable<Produkt> pList)
        {
            cbProdukts.ItemsSource = pList;
        }

        /// <summary>
        /// Search the products.
        /// </summary>
        /// <param name="pSender">Event sender.</param>
        /// <param name="pE">Event arguments.</param>
        private void TbSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            var vList = Helpers.SearchInProdukte(tbSearch.Text,
                AppSettings.SortProduktAbsteigend, false, false, false, null);
            SetProduktsItemsSource(vList);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Zeige alle Produkte an.
        /// </summary>
        /// <param name="pSender">Event Sender.</param>
        /// <param name="pE">Event Argumente.</param>
        private void BtnAllClick(object pSender, RoutedEventArgs pE) =>
            SetProduktsItemsSource(ProduktDataAccess.GetAll());

        /// <summary>
        /// Clicked add button. Add to the parts list.
        /// </summary>
        /// <param name="pSender">Event sender.</param>
        /// <param name="pE">Eventarguments.</param>
        private void BtnAddClick(object pSender, RoutedEventArgs pE)
        {
            Add();
        }

        private void BtnAddExtraClick(object sender, RoutedEventArgs e)
        {
            _addExtra = true;
            Add();
            _addExtra = false;
        }

        private void Add()
        {
            try
            {
                // Nothing chosen in the combo box means nothing is added.
                if (cbProdukts.SelectedItem is not Produkt vProdukt) return;

                var vVm = new ProduktViewModel
                { Nr = vProdukt.Nummer, Amount = teAmount.EditValue.ToDecimal() };
                var vFirst = ProduktList.FirstOrDefault(pX => pX.Nr == vVm.Nr);
                int? vIndex = null;
                if (vFirst != null && !_addExtra)
                {
                    vVm.Amount = vVm.Amount + vFirst.Amount;
                    vIndex = ProduktList.IndexOf(vFirst);
                    ProduktList.DeleteRange(new List<ProduktViewModel> { vFirst });
                }
                // Runs after merging so the stored totals use the final amount.
                SetProperties(vVm, vProdukt);
                if (vIndex != null)
                {
                    ProduktList.Insert((int)vIndex, vVm);
                    ProduktList.RaiseCollectionChanged();
                }
                else
                {
                    ProduktList.UnionItems(new List<ProduktViewModel> { vVm });
                }
                Calc();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        private void BtnRemoveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // With no focused row nothing is removed, but Calc still resets the price to the
                // sum.
                var vEle = GetCurrentItem();

                if (vEle != null)
                {
                    ProduktList.DeleteRange(new List<ProduktViewModel> { vEle });
                }
                Calc();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        private ProduktViewModel GetCurrentItem()
        {
            return GridProdukts.GetFocusedRow() as ProduktViewModel;
        }

        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Reset so the loop builds a fresh string of "Nr:Amount;" entries, e.g.
                // "12:5;7:1.5;"; an empty list leaves it null.
                _produkt.StueckListe = null;
                foreach (var i in ProduktList)
                {
                    _produkt.StueckListe = _produkt.StueckListe + i.Nr + ":" + i.Amount + ";";
                }

                // Any editor value that is not a decimal makes the price null.
                _produkt.Nettopreis = tePreis.EditValue as decimal?;
                if (AppSettings.PreiseSindBrutto)
                {
                    // Gross input is turned into net, e.g. 119 with Ust 0.19 gives 100; a missing
                    // Ust leaves the value unchanged.
                    _produkt.Nettopreis = _produkt.Nettopreis / (1 + (_produkt.Ust ?? 0));
                }

                await ProduktDal.UpdateAsync(_produkt);
                // Only reached when the update did not throw, so the caller sees true only after a
                // successful save.
                DialogResult = true;
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                DialogResult = false;
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        private void BtnPositionHinaufClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (GridProdukts.CurrentItem is not ProduktViewModel vSelectedItem) return;

                if (GridProdukts.ItemsSource is not SolmeRelList<ProduktViewModel> vIList) return;

                var vItemPos = vIList.IndexOf(vSelectedItem);
                // Covers both the first row and an item not found in the list (-1).
                if (vItemPos <= 0) return;

                vIList.Remove(vSelectedItem);
                vIList.Insert(Math.Max(vItemPos - 1, 0), vSelectedItem);
                // Moving the item out and back in loses the grid's focus, so it is set again.
                SetCurrentItem(vSelectedItem);
                // The finally block resets the wait cursor on early returns too.
                GridProdukts.RefreshData();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void BtnPositionHinunterClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (GridProdukts.CurrentItem is not ProduktViewModel vSelectedItem) return;
                if (GridProdukts.ItemsSource is not IList<ProduktViewModel> vIList) return;
                var vItemPos = vIList.IndexOf(vSelectedItem);
                // The last row cannot move down.
                if (vItemPos >= vIList.Count - 1) return;

                vIList.Remove(vSelectedItem);
                // After Remove the count is one smaller, e.g. with three rows, moving index 1
                // inserts at index 2, the end of the list.
                vIList.Insert(Math.Min(vIList.Count, vItemPos + 1), vSelectedItem);
                GridProdukts.RefreshData();
                SetCurrentItem(vSelectedItem);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void SetStartFieldValues(string pStueckListe)
        {
            tbName.Text = _produkt.Name;
            if (!string.IsNullOrWhiteSpace(_produkt.Artikelnummer))
            {
                // Header reads "Name, Artikelnummer" when an article number exists.
                tbName.Text += ", " + _produkt.Artikelnummer;
            }

            var vList = GetStueckList(pStueckListe);
            ProduktList.Load(vList);
        }

        private IEnumerable<ProduktViewModel> GetStueckList(string pStueckListe)
        {
            var vPrList = new List<ProduktViewModel>();
            if (pStueckListe != null)
            {
                // A trailing ";" yields an empty last segment, which gets no number and is skipped
                // below.
                var vStueckListeList = pStueckListe.Split(';');
                foreach (var t in vStueckListeList)
                {
                    var vEleList = new ProduktViewModel();
                    // Splitting into at most two parts keeps any further colons in the amount
                    // text.
                    var vSplit = t.Replace(";", "").Split(new[] { ':' }, 2);
                    if (vSplit.Length > 0)
                    {
                        vEleList.Nr = vSplit[0].ToInteger();
                    }

                    if (vSplit.Length > 1)
                    {
                        vEleList.Amount = vSplit[1].ToDecimal();
                    }

                    // Segments without both a number and an amount are dropped.
                    if (vEleList.Nr == null || vEleList.Amount == null)
                        continue;

                    // Each entry queries the product data; numbers that no longer match a product
                    // are dropped.
                    var vEle = ProduktDataAccess.Get(pX => pX.Nummer == vEleList.Nr);
                    if (vEle == null)
                        continue;

                    SetProperties(vEleList, vEle);
                    vPrList.Add(vEleList);
                }
            }

            return vPrList.ToList();
        }

        /// <summary>
        /// Copies name and prices from the product and computes both totals once; a null amount or
        /// price counts as 0, so the totals must be recomputed after the amount changes.
        /// </summary>
        private static void SetProperties(ProduktViewModel pEleList, Produkt pProdukt)
        {
            pEleList.Name = pProdukt.Name;
            pEleList.Brutto = pProdukt.Bruttopreis ?? pProdukt.Nettopreis;
            pEleList.Netto = pProdukt.Nettopreis;
            pEleList.TotalBrutto = pEleList.Amount.GetValueOrDefault() * pEleList.Brutto.GetValueOrDefault();
            pEleList.TotalNetto = pEleList.Amount.GetValueOrDefault() * pEleList.Netto.GetValueOrDefault();
        }

        private void SetCurrentItem(ProduktViewModel pSelectedItem)
        {
            // Clearing first makes assigning the same item again a real change for the grid.
            GridProdukts.CurrentItem = null;
            GridProdukts.SelectedItem = null;

            GridProdukts.CurrentItem = pSelectedItem;
            GridProdukts.SelectedItem = pSelectedItem;
        }

        #endregion

        /// <summary>
        /// One grid line of the bill of materials.
        /// </summary>
        public class ProduktViewModel
        {
            #region Properties

            public string Name { get; set; }
            public decimal? Amount { get; set; }
            public decimal? Brutto { get; set; }
            public decimal? Netto { get; set; }
            public decimal TotalNetto { get; set; }
            public decimal TotalBrutto { get; set; }
            public int? Nr { get; set; }
            /// <summary>
            /// Evaluated on every read, so it follows the gross or net setting of the application.
            /// </summary>
            public decimal Total =>
                AppSettings.PreiseSindBrutto ? TotalBrutto : TotalNetto;

            #endregion
        }

        private void TePreis_OnEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            // Null or non-decimal values leave the summary texts unchanged.
            if (tePreis.EditValue is not decimal editorValue) return;

            var vProductsValue = ProduktList.Sum(pX => pX.Total);

            Run1.Text = vProductsValue.ToFormatString();
            Run3.Text = editorValue.ToFormatString();
            // Difference is components minus price, e.g. sum 15.50 and price 20.00 give -4.50.
            Run5.Text = (vProductsValue - editorValue).ToFormatString();
        }
    }
}
