/*
 * Builds a closing invoice from earlier invoices that the caller hands in.
 * InsertDokumentsForSchlussrechnung stores them and fills the grid. The radio buttons switch
 * between one row per invoice and one row per line item, and each switch rebuilds the shared
 * view-item list. Typing a final total or changing the selection recomputes the remaining amount.
 * On OK a new invoice is saved with the total as its first line, followed by negative lines for
 * the earlier amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;

namespace SelteFen.Windows
{
	/// <summary>
	/// Interaction logic for SchlussrechnungWindow.xaml
	/// </summary>
	public partial class SchlussrechnungWindow
	{
		/// <summary>
		/// Stays null until OK is pressed; it is then set to the new invoice's ID right after
		/// creation, before any of its lines are saved.
		/// </summary>
		public int? NewDokId = null;

		/// <summary>
		/// Source invoices; both grid views are built from them and OK reads them again for
		/// deductions and customer data.
		/// </summary>
		private IList<Dokument> _dokumentsList = new List<Dokument>();

		/// <summary>
		/// Rows currently bound to the grid; replaced wholesale whenever the view switches.
		/// </summary>
		private IList<SchlussrechnungViewItem> _schlussrechnungViewItemsList = new List<SchlussrechnungViewItem>();

		public SchlussrechnungWindow()
		{
		    InitializeComponent();
		}

    
		private void WindowLoaded(object pSender, RoutedEventArgs pE)
		{
			tbEndsumme.Focus();
		}

		private void MainDataGrid_OnSelectionChanged(object pSender, GridSelectionChangedEventArgs pE)
		{
			// Until an Endsumme is typed, the initial negative sum shown in Restsumme is left
			// alone.
			if (!string.IsNullOrWhiteSpace(tbEndsumme.DisplayText))
			{
				RefreshRestSumme();
			}
		}

		/// <summary>
		/// Must be called before the window is shown. The Endsumme box is still empty here, so
		/// Restsumme shows the negated gross sum, e.g. invoices of 1000 and 500 show -1500.
		/// </summary>
		public void InsertDokumentsForSchlussrechnung(IList<Dokument> pObjectList)
		{
			_dokumentsList = pObjectList;

			BindListRechnungen(_dokumentsList);

			tbRestsumme.Text = string.Format("{0:c2}", -_schlussrechnungViewItemsList.Sum(pX => pX.Brutto));
			tbName.Text = SchlussrechnungWindowRes.Schlussrechnung;
		}

		private void TbBetragEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
		{
			RefreshRestSumme();
		}

	    void BindListRechnungen(IEnumerable<Dokument> pObjectList)
	    {
	        _schlussrechnungViewItemsList = new List<SchlussrechnungViewItem>();

	        foreach (var item in pObjectList)
	        {
	            _schlussrechnungViewItemsList.Add(new SchlussrechnungViewItem()
	            {
	                Brutto = item.Brutto,
	                Netto = item.Netto,
	                Ust = item.Ust,
	                Betreff = item.Betreff,
	                Datum = item.Datum,
	                Name = item.Name,
	                Nummer = _schlussrechnungViewItemsList.Count + 1
	            });
	        }

	        mainDataGrid.ItemsSource = _schlussrechnungViewItemsList;

	        decimal sum = _schlussrechnungViewItemsList.Sum(pX => pX.Brutto) ?? 0;
	        var total = tbEndsumme.DisplayText.ToDecimal() ?? 0;
	        tbRestsumme.Text = string.Format("{0:c2}", total - sum);
	    }

	    /// <summary>
	    /// Appends one negative line for one tax rate of a partial invoice, numbered after the
	    /// existing lines. Unlike the other lines, whether the price is gross follows the app
	    /// setting, and it is saved through UpdateWithLager.
	    /// </summary>
	    private static void CreatePositionFromUSt(Dokument pGesamtRechnung, Dokument pTeilRechnung, decimal? pBrutto, decimal? pNetto, decimal? pUStProzent)
		{
			Position vPosition = PositionDal.Create(pGesamtRechnung, pGesamtRechnung.Position.Count + 1);
			vPosition.Name = pTeilRechnung.Name;
			vPosition.Beschreibung = pTeilRechnung.Betreff;
			vPosition.Kategorie = SchlussrechnungWindowRes.Teilrechnungen;
			vPosition.IstPreisBrutto = AppSettings.PreiseSindBrutto;
			vPosition.Brutto = -pBrutto;
			vPosition.Netto = -pNetto;
			vPosition.Ustprozent = pUStProzent;
			vPosition.RenewPreise();
			PositionDal.UpdateWithLager(vPosition, pGesamtRechnung.DokumentTyp, true);
			pGesamtRechnung.Position.Add(vPosition);
		}
    
		private void RefreshRestSumme()
		{
			decimal? sum;

			// In the Positionen view only checked rows count; in the Rechnungen view every row
			// counts regardless of selection. For example, Endsumme 2000 with 1500 selected gives
			// 500.
			if (rbPositionen.IsChecked == true)
			{
				sum = GetSelectedItems().Sum(pX => pX.Brutto);
			}
			else
			{
				sum = _schlussrechnungViewItemsList.Sum(pX => pX.Brutto);
			}

			decimal total = tbEndsumme.EditValue.ToDecimal() ?? 0;
			tbRestsumme.Text = string.Format("{0:c2}", total - sum);
		}

		private List<SchlussrechnungViewItem> GetSelectedItems()
		{
			return mainDataGrid.SelectedItems.Cast<SchlussrechnungViewItem>().ToList();				
		}

		private async void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				await AppData.RefreshAll();
				AppSettings.Save();

				DialogResult = false;
			}
			catch (Exception vEx)
			{
				Common.HandleException(vEx);
				Common.ShowExceptionMessageBox(vEx);
			}
		}

		private async void BtnExitClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				// The invoice is persisted immediately, so its ID exists before any lines are
				// added.
				var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
				NewDokId = vDok.ID;

				// The first line carries the whole Endsumme as a gross price at the standard tax
				// rate.
				var vPosition = PositionDal.Create(vDok, 1);
				vPosition.Name = tbName.DisplayText;
				vPosition.Beschreibung = tbBschreibung.DisplayText;
				vPosition.Kategorie = SchlussrechnungWindowRes.Schlussrechnung;
				vPosition.IstPreisBrutto = true;
				vPosition.Brutto = tbEndsumme.DisplayText.ToDecimal();
				vPosition.Ustprozent = AppSettings.StandardUst;
				vPosition.RenewPreise();

				await PositionDal.UpdateAsync(vPosition, vDok.DokumentTyp, true);
				vDok.Position.Add(vPosition);

				if (rbPositionen.IsChecked == true)
				{
					List<SchlussrechnungViewItem> vIL = GetSelectedItems();
					foreach (var vItem in vIL)
					{
						// Count + 1 is read before Add, so deduction lines follow the total as 2,
						// 3, and so on.
						Position vItempos = PositionDal.Create(vDok, vDok.Position.Count + 1);
						vItempos.Name = vItem.Name;
						vItempos.Beschreibung = vItem.Betreff;
						vItempos.Kategorie = vItem.Name;
						vItempos.IstPreisBrutto = true;
						vItempos.Brutto = -vItem.Brutto;
						vItempos.Netto = -vItem.Netto;
						vItempos.Ustprozent = vItem.UStProzent;
						vItempos.RenewPreise();

						await PositionDal.UpdateAsync(vItempos, vDok.DokumentTyp, true);
						vDok.Position.Add(vItempos);
					}
				}
				else
				{
					foreach (Dokument vSingleDoc in _dokumentsList)
					{
						// Must run before UStItemList is read; it yields one entry per tax rate,
						// and each entry becomes its own negative line. The whole calculation runs,
						// since the rates are shares of the article totals that Calc computes.
						vSingleDoc.CalcAll();

						foreach (var vUStItem in vSingleDoc.UStItemList)
						{
							CreatePositionFromUSt(vDok,
												  vSingleDoc,
													vUStItem.Brutto,
													vUStItem.Netto,
													vUStItem.Prozent);
						}
					}
				}

				// Customer fields are copied only when every source invoice has the same KundeID.
				// With an empty list the count is 0, so index 0 is never read.
				if (_dokumentsList.Select(vX => vX.KundeID).Distinct().Count() == 1)
				{
					DokumentDal.CopyKundenFields(vDok, _dokumentsList[0]);
				}

				// Totals are recalculated from all added lines before the final save.
				vDok.Calc();
				await DokumentDal.UpdateAsync(vDok);

				await AppSettings.SaveAsync();
				DialogResult = true;
			}
			catch (Exception vEx)
			{
				Common.HandleException(vEx);
				Common.ShowExceptionMessageBox(vEx);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		private void RbPositionenClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				_schlussrechnungViewItemsList = new List<SchlussrechnungViewItem>();
				((TableView)mainDataGrid.View).ShowCheckBoxSelectorColumn = true;

				foreach (var item in _dokumentsList)
				{
					foreach (var position in item.PositionList)
					{
						position.RenewPreise();
						// Each row takes the line totals Brutto, Netto and Ust, Betreff (quantity,
						// unit and name) and the tax rate from the position.
						_schlussrechnungViewItemsList.Add(new SchlussrechnungViewItem()
						{
							Brutto = position.BruttoGesamt,
							Netto = position.NettoGesamt,
							Ust = position.UstGesamt,
							Betreff = string.Format("{0:n2} {1} {2}", position.Menge, position.Einheit, position.Name),
							UStProzent = position.Ustprozent,
							Datum = item.Datum,
							Name = item.Name,
							Nummer = _schlussrechnungViewItemsList.Count + 1
						});
					}
				}
				mainDataGrid.ItemsSource = _schlussrechnungViewItemsList;
				// All rows start checked, so the remaining amount initially deducts everything.
				mainDataGrid.SelectAll();
			}
			catch (Exception vEx)
			{
				Common.HandleException(vEx);
				Common.ShowExceptionMessageBox(vEx);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		private void RbRechnungenClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				((TableView)mainDataGrid.View).ShowCheckBoxSelectorColumn = false;
				BindListRechnungen(_dokumentsList);
				// The Rechnungen view has no checkbox column, and selection there does not affect
				// the sum.
				mainDataGrid.UnselectAll();
			}
			catch (Exception vEx)
			{
				Common.HandleException(vEx);
				Common.ShowExceptionMessageBox(vEx);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}
	}
}
