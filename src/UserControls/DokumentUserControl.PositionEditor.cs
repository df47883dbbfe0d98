/*
 * Shows one line item of the current document in the editor controls, works out its contribution
 * margin, and creates or saves lines through PositionDal. Button handlers show the wait cursor or
 * loading panel, call DoPositionDazu or DoPositionSave, and report any exception. Both methods end
 * in RefreshPositionAndDokument, which reloads caches, recalculates and saves the document,
 * rebinds the view and reselects the line. That reselection goes through SetPosition and
 * MapPositionToControls, which in turn calls CalculateDeckungsbeitrag. Selection and edit-value
 * handlers are detached around every programmatic change, so filling the editors neither marks the
 * line dirty nor starts another load.
 */
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.RichEdit;
using TextBlock = System.Windows.Controls.TextBlock;
using Color = System.Windows.Media.Color;

namespace SelteFen.UserControls;

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
	private void MapPositionToControls(Position? pPosition, bool pSetStaffelpreis = false)
	{
		// A null position leaves every control showing its previous values.
		if (pPosition == null) return;

		Common.Dbg("MapPositionToControls Start");

		_tmpPositionProduktId = pPosition.ProduktID;
		cbFeldPos1.EditValue = pPosition.Feld1;
		cbFeldPos2.EditValue = pPosition.Feld2;
		cbFeldPos3.EditValue = pPosition.Feld3;
		cbFeldPos4.EditValue = pPosition.Feld4;
		cbFeldPos5.EditValue = pPosition.Feld5;
		cbFeldPos6.EditValue = pPosition.Feld6;
		cbFeldPos7.EditValue = pPosition.Feld7;
		cbFeldPos8.EditValue = pPosition.Feld8;
		cbFeldPos9.EditValue = pPosition.Feld9;
		cbFeldPos10.EditValue = pPosition.Feld10;
		cbFeldPos11.EditValue = pPosition.Feld11;
		cbFeldPos12.EditValue = pPosition.Feld12;
		cbFeldPos13.EditValue = pPosition.Feld13;
		cbFeldPos14.EditValue = pPosition.Feld14;
		cbFeldPos15.EditValue = pPosition.Feld15;
		cbFeldPos16.EditValue = pPosition.Feld16;
		cbFeldPos17.EditValue = pPosition.Feld17;
		cbFeldPos18.EditValue = pPosition.Feld18;
		cbFeldPos19.EditValue = pPosition.Feld19;
		cbFeldPos20.EditValue = pPosition.Feld20;

		// Number fields are filled only while visible, so a hidden field keeps whatever value it
		// already had.
		if (tbZahlPos1.IsVisible) tbZahlPos1.EditValue = pPosition.Zahl1;
		if (tbZahlPos2.IsVisible) tbZahlPos2.EditValue = pPosition.Zahl2;
		if (tbZahlPos3.IsVisible) tbZahlPos3.EditValue = pPosition.Zahl3;
		if (tbZahlPos4.IsVisible) tbZahlPos4.EditValue = pPosition.Zahl4;
		if (tbZahlPos5.IsVisible) tbZahlPos5.EditValue = pPosition.Zahl5;
		if (tbZahlPos6.IsVisible) tbZahlPos6.EditValue = pPosition.Zahl6;
		if (tbZahlPos7.IsVisible) tbZahlPos7.EditValue = pPosition.Zahl7;
		if (tbZahlPos8.IsVisible) tbZahlPos8.EditValue = pPosition.Zahl8;
		if (tbZahlPos9.IsVisible) tbZahlPos9.EditValue = pPosition.Zahl9;
		if (tbZahlPos10.IsVisible) tbZahlPos10.EditValue = pPosition.Zahl10;

		tbPosDatum1.EditValue = pPosition.Datum1;
		tbPosDatum2.EditValue = pPosition.Datum2;
		tbPosDatum3.EditValue = pPosition.Datum3;
		tbPosDatum4.EditValue = pPosition.Datum4;
		tbPosDatum5.EditValue = pPosition.Datum5;
		tbPosDatum6.EditValue = pPosition.Datum6;

		tbHauptgruppe.Text = pPosition.Kategorie;
		tbPositionName.Text = pPosition.Name;
		tbEinheit.Text = pPosition.Einheit;
		teLicenseKey.Text = pPosition.LicenseKey;

		// The handlers are detached while the value is set, so loading a line neither marks it
		// dirty nor starts the quantity recalculation; they are attached again afterwards.
		tbMenge.EditValueChanging -= MarkAsDirtyEditValueChanging;
		tbMenge.EditValueChanged -= TbMengeEditValueChanged;
		tbMenge.EditValue = pPosition.Menge;
		tbMenge.EditValueChanged += TbMengeEditValueChanged;
		tbMenge.EditValueChanging += MarkAsDirtyEditValueChanging;

		tbEinkaufspreis.EditValueChanging -= MarkAsDirtyEditValueChanging;
		tbEinkaufspreis.EditValueChanged -= TbAufschlagEditValueChanged;
		tbEinkaufspreis.EditValue = pPosition.Einkaufspreis;
		tbEinkaufspreis.EditValueChanged += TbAufschlagEditValueChanged;
		tbEinkaufspreis.EditValueChanging += MarkAsDirtyEditValueChanging;


		tbRabatt.EditValueChanged -= TbRabattEditValueChanged;
		tbRabatt.EditValueChanging -= MarkAsDirtyEditValueChanging;
		tbRabatt.EditValue = pPosition.Rabattprozent;
		tbRabatt.EditValueChanged += TbRabattEditValueChanged;
		tbRabatt.EditValueChanging += MarkAsDirtyEditValueChanging;


		// When the gross/net switch is shown, the price follows the radio button; otherwise it
		// follows the app-wide setting for whether prices are gross.
		if (AppSettings.ShowBruttoNettoOnDokument)
		{
			if (rbBrutto.IsChecked ?? false)
				tbPreis.EditValue = pPosition.Brutto;
			else
				tbPreis.EditValue = pPosition.Netto;
		}
		else
			tbPreis.EditValue = AppSettings.PreiseSindBrutto ? pPosition.Brutto : pPosition.Netto;

		rtfProdukt.Text = pPosition.Beschreibung;

		// FindIndex returns -1 when no tax entry has the line's rate, and a SelectedIndex of -1
		// clears the combo box.
		if (cbUst.ItemsSource != null)
			cbUst.SelectedIndex = cbUst.ItemsSource.Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == pPosition.Ustprozent);

		tbAufmasz.EditValueChanging -= MarkAsDirtyEditValueChanging;
		tbAufmasz.EditValueChanged -= TbAufmass_OnEditValueChanged;
		tbAufmasz.Text = pPosition.Aufmass;
		tbAufmasz.EditValueChanged += TbAufmass_OnEditValueChanged;
		tbAufmasz.EditValueChanging += MarkAsDirtyEditValueChanging;

		ckAlternativ.IsChecked = pPosition.IstAlternativ ?? false;
		ckIstLohn.IsChecked = pPosition.IstLohn;

		var vProdukt = ProduktLB.SelectedItem as Produkt;
		// The selection handler is detached while the product is set, so the position list does
		// not reload in the middle of mapping.
		positionenLb.SelectionChanged -= PositionenLbSelectionChanged;
		vProdukt = SetProdukt(pPosition?.ProduktID);
		positionenLb.SelectionChanged += PositionenLbSelectionChanged;


		tbPosGlobalID.EditValue = pPosition.GlobalID;
		cbPosGlobalIDSchema.EditValue = pPosition.GlobalIDSchema;

		// Tier prices are applied only when the caller asks for them and the product has a tier
		// definition; the tier is chosen by the line's quantity.
		if (vProdukt != null && pSetStaffelpreis)
		{
			var vStaffelProzent = vProdukt.Staffelpreise;
			if (!string.IsNullOrWhiteSpace(vStaffelProzent))
			{
				var vStaffelPreis = StaffelpreiseWindow.GetStaffelpreis(vStaffelProzent, pPosition.Menge);
				if (vStaffelPreis.HasValue)
				{
					tbPreis.EditValue = vStaffelPreis;
					if (AppSettings.PreiseSindBrutto)
						pPosition.Brutto = vStaffelPreis;
					else
						pPosition.Netto = vStaffelPreis;
				}
				else
				{
					// With no matching tier, the editor gets the product's Preis, while the line
					// gets the product's gross or net price, depending on the setting.
					tbPreis.EditValue = vProdukt.Preis;
					if (AppSettings.PreiseSindBrutto)
						pPosition.Brutto = vProdukt.Bruttopreis ?? vProdukt.Nettopreis;
					else
						pPosition.Netto = vProdukt.Nettopreis;
				}

				// RenewPreise runs after either branch has written a new price into the line.
				pPosition.RenewPreise();
			}
		}

		CalculateDeckungsbeitrag(pPosition);

		tbGesamtpreis.Text = Common.GetGesamtPreisText(_currentDokumentTyp, pPosition);

		Common.Dbg("MapPositionToControls End");
	}

	/// <summary>
	/// Brings the given line into view and maps it into the editors, or resets the product
	/// selection when the line is null or no longer in the list.
	/// </summary>
	private void SetPosition(Position pPosition)
	{
		// The match is by ID rather than by reference, so a position object from before a rebind
		// still finds its new row.
		var vPos = positionenLb.ItemsSource?.Cast<Position>()?.FirstOrDefault(pX => pPosition != null && pX.ID == pPosition.ID);
		if (vPos != null)
		{
			positionenLb.SelectionChanged -= PositionenLbSelectionChanged;
			positionenLb.SelectedItem = vPos;
			positionenLb.SelectionChanged += PositionenLbSelectionChanged;

			MapPositionToControls(vPos);
		}
		else
		{
			positionenLb.SelectionChanged -= PositionenLbSelectionChanged;
			SetProdukt(null);
			positionenLb.SelectionChanged += PositionenLbSelectionChanged;
		}

		if (positionenLb.SelectedItem != null)
			positionenLb.ScrollIntoView(positionenLb.SelectedItem);
	}

	/// <summary>
	/// Shows the margin as "percent/amount", or as the amount alone when there is no percentage,
	/// and writes the calculation as text into the info box.
	/// </summary>
	private void CalculateDeckungsbeitrag(Position pPosition)
	{
		const int vDB = 1;

		tbDeckungsbeitrag.Text = "";
		tbDeckungsbeitragInfo.Text = "";

		decimal? vDeckungsbeitrag;
		decimal? vDeckungsbeitragProzent = null;
		// Example: Netto 100, Rabatt 10, Einkaufspreis 60 gives 30 per unit. A missing Netto or
		// Rabatt counts as 0. A null Einkaufspreis makes the result null, and the margin box then
		// stays empty.
		var vDBGesamt = (pPosition.Netto ?? 0) - (pPosition.Rabatt ?? 0) - pPosition.Einkaufspreis;
		// The percentage is computed only when both Netto and Netto minus Rabatt are non-zero, so
		// the divisor is never zero; in the example it is 30 against 90.
		if ((pPosition.Netto ?? 0) != 0 &&
			(pPosition.Netto - (pPosition.Rabatt ?? 0) ?? 0) != 0)
			vDeckungsbeitragProzent =
				Konfig.Helpers.Divide(vDBGesamt, pPosition.Netto - (pPosition.Rabatt ?? 0), vDB);
		// A missing quantity counts as 1; in the example, a quantity of 3 gives a total margin of
		// 90.
		vDeckungsbeitrag = vDBGesamt * (pPosition.Menge ?? 1);

		if (vDBGesamt != null)
		{
			if (vDeckungsbeitragProzent != null)
				tbDeckungsbeitrag.Text = $"{vDeckungsbeitragProzent:p2}/{vDeckungsbeitrag:n2}";
			else
				tbDeckungsbeitrag.Text = $"{vDeckungsbeitrag:n2}";

			string vInfoText;
			var vLoc1 = UserControls.Localization.DokumentUserControlResource.Verkaufskosten;
			var vLoc2 = UserControls.Localization.DokumentUserControlResource.Kaufkosten;
			// The discount term appears in the explanation only when a non-zero discount exists.
			if (pPosition.Rabatt == null || pPosition.Rabatt == 0)
				vInfoText =
					$"{vLoc1} {pPosition.Netto:n2} - {vLoc2} {pPosition.Einkaufspreis:n2} = {vDBGesamt:c2} * {AppDataSettings.Localization.AppSettings.Amount} {pPosition.Menge:n2} = {vDeckungsbeitrag:c2}"
					;
			else
				vInfoText =
					$"{vLoc1} {pPosition.Netto:n2} - {SelteFen.Windows.Localization.RabattWindowRes.Rabatt} {pPosition.Rabatt:n2} - {vLoc2} {pPosition.Einkaufspreis:n2} = {vDBGesamt:c2} * {AppDataSettings.Localization.AppSettings.Amount} {pPosition.Menge:n2} = {vDeckungsbeitrag:c2}"
					;

			tbDeckungsbeitragInfo.Text = vInfoText;
		}
	}

	/// <summary>
	/// Loads the selected product into the editors and then adds it as a new line.
	/// </summary>
	private async void BtnProduktUebernahmeClick(object pSender, RoutedEventArgs pE)
	{
		try
		{
			// The panel is shown before the product check, so the early return still passes
			// through finally, which hides the panel again.
			ShowLoadingPanel();

			if (ProduktLB.SelectedItem is not Produkt vProdukt) return;

			Mouse.OverrideCursor = Cursors.Wait;

			// MapProdukt must run first, because DoPositionDazu builds the new line from the
			// editor controls.
			MapProdukt(vProdukt);
			await DoPositionDazu(vProdukt);

			_isDirty = false;
		}
		catch (Exception ex)
		{
			Common.HandleException(ex);
			Common.ShowExceptionMessageBox(ex);
		}
		finally
		{
			SetMouseNull();
			HideLoadingPanel();
		}
	}

	private static void SetMouseNull()
	{
		Mouse.OverrideCursor = null;
	}

	private async void BtnPositionNewClick(object pSender, RoutedEventArgs pE)
	{
		try
		{
			// The button stays disabled until the await finishes, so repeated clicks cannot start
			// overlapping creations.
			BtnPositionNew.IsEnabled = false;

			await DoPositionNew();
		}
		catch (Exception ex)
		{
			Common.HandleException(ex);
			Common.ShowExceptionMessageBox(ex);
		}
		finally
		{
			SetMouseNull();
			BtnPositionNew.IsEnabled = true;
		}
	}

	private async void BtnPositionDazuClick(object pSender, RoutedEventArgs pE)
	{
		try
		{
			ShowLoadingPanel();

			// A null product is allowed: the line is then created from the editors alone, with no
			// stock flag and no sub-lines.
			var vProdukt = ProduktLB.SelectedItem as Produkt;

			await DoPositionDazu(vProdukt);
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
	/// Has no catch of its own; exceptions go to the calling click handler, and finally always
	/// restores the cursor and the button.
	/// </summary>
	private async Task DoPositionDazu(Produkt? pProdukt = null)
	{
		try
		{
			Common.Dbg("Dal BtnPositionDazuClick");
			BtnPositionDazu.IsEnabled = false;

			var vCurrentItem = GetCurrentItem();
			if (vCurrentItem == null) return;

			var vPosition = GetCurrentPosition();

			Mouse.OverrideCursor = Cursors.Wait;

			// Example: with row 3 selected the new line gets index 5, leaving index 4 free. With
			// nothing selected it gets the item count plus one.
			var vCurrentPosIndex = positionenLb.SelectedIndex;
			if (vCurrentPosIndex == -1)
				vCurrentPosIndex = positionenLb.Items.Count + 1;
			else
				vCurrentPosIndex += 2; //Platz für SubPos lassen

			Common.Dbg("CreatePositionAndCopy");
			var vNewPos = PositionDal.CreateDefault(vCurrentItem, vCurrentPosIndex);
			// Copies the editor values into the new line, passing the currently selected position
			// along.
			MapPositionFromControls(vNewPos, true, vPosition);
			// Stock is booked only for a product with Lager set, and only when it has no bill of
			// materials or stock is not taken from that list.
			var vSetLagerMenge = pProdukt != null &&
				(string.IsNullOrWhiteSpace(pProdukt.StueckListe) || !AppSettings.LagerFromStueckliste) &&
				pProdukt.Lager.GetValueOrDefault();
			var vPositionFromDb = await PositionDal.CreateAsync(vCurrentItem, vNewPos.Index, vNewPos.Ustprozent, vNewPos, vSetLagerMenge);

			var vNewPositions = new List<Position>();
			vNewPositions.Add(vPositionFromDb);

			//Stückliste
			if (pProdukt != null && pProdukt.IsStücklisteProdukt())
			{
				// SubPos
				vPositionFromDb.Kategorie = vPositionFromDb.Name;
				// The "#ST_" marker keeps the raw list on the parent, and each sub-line carries
				// "#STPARID_" plus the parent's ID to link back to it.
				vPositionFromDb.HiddenInfo = "#ST_" + pProdukt.StueckListe;
				// The list is read as "Nummer:Menge" pairs separated by semicolons, for example
				// "12:2;15:0.5"; entries whose number does not parse are skipped.
				var vElements = pProdukt.StueckListe.Split([';'], StringSplitOptions.RemoveEmptyEntries);
				for (var vIndex = 0; vIndex < vElements.Length; vIndex++)
				{
					var vItem = vElements[vIndex];
					var vClean = vItem.Replace(";", "");
					var vLine = vClean.Split([':'], 2);
					var vProduktNr = vLine[0].ToInteger();
					var vProduktMenge = vLine.Length > 1 ? vLine[1].ToDecimal() : (decimal?)null;
					if (vProduktNr != null)
					{
						var vProduktSub = ProduktDataAccess.Get(pX => pX.Nummer == vProduktNr, false);
						// The component is loaded into the editors so that the
						// MapPositionFromControls call below picks up its values; the editors then
						// show the last component until the refresh reselects the parent.
						MapProdukt(vProduktSub);

						// Sub-lines follow the parent's index: with a parent at 5, the first
						// component gets 7 and the second gets 8.
						var vPosSubStueck = PositionDal.CreateDefault(vCurrentItem, vCurrentPosIndex + 1 + vIndex + 1); //SubPos
						MapPositionFromControls(vPosSubStueck);
						// Example: a component quantity of 2 on a parent line of quantity 3 gives
						// 6. A parent without a quantity counts as 1.
						vPosSubStueck.Menge = vProduktMenge * (vNewPos.Menge ?? 1);
						vPosSubStueck.Kategorie = vPositionFromDb.Name;
						vPosSubStueck.HiddenInfo = "#STPARID_" + vPositionFromDb.ID;
						vPosSubStueck.Ustprozent = AppSettings.StandardUst;
						vPosSubStueck.Netto = null;
						vPosSubStueck.Brutto = null;
						vPosSubStueck.RenewPreise();

						// Sub-lines are always created with stock booking, whatever flag the
						// parent had.
						await PositionDal.CreateAsync(vCurrentItem, vPosSubStueck.Index, vPosSubStueck.Ustprozent, vPosSubStueck, true);

						vNewPositions.Add(vPosSubStueck);
					}

					// Writes the parent's new Kategorie and HiddenInfo; this runs once for every
					// list entry.
					await PositionDal.UpdateAsync(vPositionFromDb, vCurrentItem.DokumentTyp, true);
				}
			}

			//Lagerbewegung

			List<int>? vProduktIdsToBeReloaded = null;
			// Collects the product IDs of the parent and all sub-lines, so the stock shown for
			// each of them is reloaded.
			if (vNewPositions.Any())
				vProduktIdsToBeReloaded = new List<int>(vNewPositions.Where(pX => pX.ProduktID != null).Select(pX => pX.ProduktID.Value));

			await RefreshPositionAndDokument(vCurrentItem, vPositionFromDb, vProduktIdsToBeReloaded);

			Common.Dbg("BtnPositionDazuClick End");
		}
		finally
		{
			SetMouseNull();
			BtnPositionDazu.IsEnabled = true;
		}
	}

	private async void BtnPositionSaveClick(object pSender, RoutedEventArgs pE)
	{
		try
		{
			await DoPositionSave();
		}
		catch (Exception ex)
		{
			Common.HandleException(ex);
			Common.ShowExceptionMessageBox(ex);
		}
	}

	private async Task DoPositionSave()
	{
		try
		{
			Common.Dbg("BtnPositionSaveClick Start");
			BtnPositionSave.IsEnabled = false;

			var vCurrentItem = GetCurrentItem();
			if (vCurrentItem == null) return;

			// Without a selected line nothing is saved, but finally still re-enables the button
			// and hides the panel.
			if (positionenLb.SelectedItem is not Position vPosition) return;

			Mouse.OverrideCursor = Cursors.Wait;
			ShowLoadingPanel();

			await SavePosition(vPosition);

			List<int>? vProduktIdsToBeReloaded = null;
			// Only the saved line's product needs its stock reloaded.
			if (vPosition.ProduktID != null)
				vProduktIdsToBeReloaded = new List<int>() {
					vPosition.ProduktID.Value
				};

			await RefreshPositionAndDokument(vCurrentItem, vPosition, vProduktIdsToBeReloaded);
		}
		finally
		{
			SetMouseNull();
			BtnPositionSave.IsEnabled = true;
			HideLoadingPanel();
		}
	}

	/// <summary>
	/// Shared ending for adding and saving lines: it reloads caches, recalculates and saves the
	/// document, and reselects the given line.
	/// </summary>
	private async Task RefreshPositionAndDokument(Dokument pCurrentItem, Position pSetSelectedPosition, List<int>? pProduktIdsToBeReloaded)
	{
		// The position cache is reloaded first; product data is reloaded only when stock is in use
		// and there are products whose stock may have changed.
		await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

		if (AppSettings.UsesLager && pProduktIdsToBeReloaded != null)
		{
			await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);
			await RefreshProduktsInView(pProduktIdsToBeReloaded);
		}

		// Totals are recalculated before the save, so the stored document matches its lines.
		pCurrentItem.CalcAll();
		await SaveDokument(pCurrentItem, false);
		_isDirty = false;
		await DataBindAsync(true, pCurrentItem.ID, false, false);

		if (positionenLb.SelectedItem != null)
		{
			// The selection is cleared with the handler detached, so the row chosen by SetPosition
			// is the only one that loads into the editors.
			positionenLb.SelectionChanged -= PositionenLbSelectionChanged;
			positionenLb.SelectedItem = null;
			positionenLb.SelectionChanged += PositionenLbSelectionChanged;
		}

		SetPosition(pSetSelectedPosition);

		Keyboard.Focus(tbPositionName);
	}
}
