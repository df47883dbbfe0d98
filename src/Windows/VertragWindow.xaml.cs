/*
 * Code-behind for a modal dialog that edits one contract object held in `_vertrag`, which every
 * handler reads and changes. `MapControlToVertrag` copies the editors into that object in place.
 * `MapVertragToControl` writes it back to the editors and rebinds the position grid to its
 * position list. Callers must call `GenerateNew` or `Edit` first: these fill the combo sources and
 * then load the contract, and until then `_vertrag` is null. Position buttons change the list,
 * remap and reselect a row. Choosing a stock text stores it at once through
 * `VertragsDal.UpdateTexte`. Saving warns about gaps, then calls `VertragsDal.Update` with four
 * text-changed flags and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;
using PopupBaseEdit = DevExpress.Xpf.Editors.PopupBaseEdit;
namespace SelteFen.Windows
{
  public partial class VertragWindow
  {
    /// <summary>
    /// The contract being edited, shared by all handlers. Only `GenerateNew` and `Edit` assign it;
    /// `MapControlToVertrag` changes it in place and returns this same instance, so the grid rows
    /// and the saved object are the same objects.
    /// </summary>
    private VertragViewItem _vertrag;

    /// <summary>
    /// Per-text flags passed to `VertragsDal.Update` on save. The content-changed handlers set them
    /// true; choosing a stock text or a successful save sets them back to false.
    /// </summary>
    bool _haupttextChanged;
    bool _kopftextChanged;
    bool _schlusstextChanged;
    bool _extratextChanged;

    #region Dialog Loaded/Closed

    /// <summary>
    /// The text combos are bound here because they do not depend on the contract; customer,
    /// product, status and interval sources are filled later by `InitDataSources`.
    /// </summary>
    public VertragWindow()
    {
      InitializeComponent();

      DataBindTexte();
    }

    /// <summary>
    /// Fills the four text combos from `AppData.DokTextList`, one per `DokumentTextTyp`, all for
    /// the `Rechnung` document type.
    /// </summary>
    private void DataBindTexte()
    {
      UserControls.SettingsUserControl.DataBindTexte(null, cbKopftext, Konfig.DokumentTyp.Rechnung, DokumentTextTyp.Kopftext, AppData.DokTextList, false, true);
      UserControls.SettingsUserControl.DataBindTexte(null, cbHaupttext, Konfig.DokumentTyp.Rechnung, DokumentTextTyp.Haupttext, AppData.DokTextList, false, true);
      UserControls.SettingsUserControl.DataBindTexte(null, cbExtratext, Konfig.DokumentTyp.Rechnung, DokumentTextTyp.Extratext, AppData.DokTextList, false, true);
      UserControls.SettingsUserControl.DataBindTexte(null, cbSchlusstext, Konfig.DokumentTyp.Rechnung, DokumentTextTyp.Schlusstext, AppData.DokTextList, false, true);
    }

    #endregion

    #region Events

    /// <summary>
    /// One selected row is removed by reference after a confirmation naming it; several rows get
    /// one general confirmation, and each is then found in the contract list by reference before
    /// removal.
    /// </summary>
    private void BtnDeleteClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vItems = GetSelectedItems();

        if (vItems.Count == 1)
        {
          var vSelectedValue = vItems.FirstOrDefault();

          if (vSelectedValue != null)
          {
            if (MessageBox.ShowQuestion(
              string.Format(VertragWindowRes.SindSieSicher0ZuLöschen, vSelectedValue.Name),
              VertragWindowRes.PositionLöschen
            ) == MessageBoxResult.Yes)
            {
              _vertrag.VertragsPosition.Remove(vSelectedValue);
            }
          }
        }
        else
        {
          if (MessageBox.ShowQuestion(VertragWindowRes.SindSieSicherDieGewähltenPositionZuLöschen,
                VertragWindowRes.PositionLöschen) == MessageBoxResult.Yes)
          {
            foreach (var vSelectedValue in vItems)
            {
              var vPos = _vertrag.VertragsPosition.FirstOrDefault(pX => ReferenceEquals(pX, vSelectedValue));
              if (vPos != null)
              {
                _vertrag.VertragsPosition.Remove(vPos);
              }
            }
          }
        }

        // Remapping rebinds and refreshes the grid so removed rows disappear; selection then moves
        // to the last remaining position, or to null when the list is empty.
        MapVertragToControl(_vertrag);
        SetSelectedItem(_vertrag.VertragsPosition.LastOrDefault());
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }
    
    /// <summary>
    /// Adds a position built from the position editors; exceptions here are only logged, with no
    /// message box.
    /// </summary>
    private void BtnAddClick(object pSender, RoutedEventArgs pE)
    {
      VertragsPositionViewItem vPosition = null;
      try
      {
        var vProduktId = (cbProdukt.SelectedItem as Produkt)?.ID;

        // The header editors must be copied into `_vertrag` first, because `MapVertragToControl`
        // below rewrites every editor from `_vertrag` and would otherwise replace unsaved header
        // input with the old values.
        _vertrag = MapControlToVertrag();

        vPosition = new VertragsPositionViewItem()
        {
          ProduktID = vProduktId,
        Name = tbPosition.DisplayText,
          Menge = tbMenge.DisplayText.ToDecimal(),
          Preis = tbPreis.DisplayText.ToDecimal(),
        };
        // When the VAT combo holds no decimal (for example null), the position gets
        // `AppSettings.StandardUst`.
        vPosition.Ustprozent = cbUst.EditValue as decimal? ?? AppSettings.StandardUst;
        // Places the new position after the existing ones: with 3 positions it gets `SortId` 4.
        vPosition.SortId = _vertrag.VertragsPosition.Count + 1;
        vPosition.Beschreibung = tbBeschreibung.DisplayText;

        _vertrag.VertragsPosition.Add(vPosition);

        MapVertragToControl(_vertrag);
        SetSelectedItem(vPosition);
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
      }
    }

    /// <summary>
    /// The previous override cursor is kept and restored in `finally`, so a cursor set by an outer
    /// operation survives.
    /// </summary>
    private void BtnGenerateNameClick(object pSender, RoutedEventArgs pE)
    {
      var vOldCursor = Mouse.OverrideCursor;
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        FormatVertragName();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
      finally
      {
        Mouse.OverrideCursor = vOldCursor;
      }
    }

    /// <summary>
    /// Reorders within the grid's `ItemsSource`, which `MapVertragToControl` set to
    /// `_vertrag.VertragsPosition`, so the contract's own list changes. Only a concrete
    /// `List&lt;&gt;` source is handled.
    /// </summary>
    private void BtnPositionHinunterClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (mainDataGridVertrag.SelectedItem is VertragsPositionViewItem vSelectedPos)
        {
          if (mainDataGridVertrag.ItemsSource is List<VertragsPositionViewItem> vList)
          {
            var vIndex = vList.IndexOf(vSelectedPos);
            // The last row (index `Count - 1`) cannot move down.
            if (vIndex < vList.Count - 1)
            {
              vList.Remove(vSelectedPos);
              // After removal the list is one shorter, and `Math.Min` keeps the target inside it:
              // with 4 rows and index 2, removal leaves 3 and the insert goes to `min(3, 3) = 3`,
              // the end.
              vList.Insert(Math.Min(vList.Count, vIndex + 1), vSelectedPos);
              mainDataGridVertrag.RefreshData();
              SetSelectedItem(vSelectedPos);
            }
          }
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
      finally
      {
        // Unlike the name button, this resets the cursor to null rather than to a saved value.
        Mouse.OverrideCursor = null;
      }
    }

    private void BtnPositionHinaufClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (mainDataGridVertrag.SelectedItem is VertragsPositionViewItem vSelectedPos)
        {
          if (mainDataGridVertrag.ItemsSource is IList<VertragsPositionViewItem> vList)
          {
            var vIndex = vList.IndexOf(vSelectedPos);
            // Row 0 cannot move up; for index 2 the item is reinserted at 1.
            if (vIndex > 0)
            {
              vList.Remove(vSelectedPos);
              vList.Insert(Math.Max(vIndex - 1, 0), vSelectedPos);
              mainDataGridVertrag.RefreshData();
              SetSelectedItem(vSelectedPos);
            }
          }
        }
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

    /// <summary>
    /// Clearing both properties first turns the following assignment into a real change even when
    /// `pItem` was already selected, so the grid moves its focus to it after a refresh.
    /// </summary>
    private void SetSelectedItem(
      VertragsPositionViewItem pItem
    )
    {
      mainDataGridVertrag.SelectedItem = null;
      mainDataGridVertrag.CurrentItem = null;

      mainDataGridVertrag.SelectedItem = pItem;
      mainDataGridVertrag.CurrentItem = pItem;
    }

    /// <summary>
    /// Writes the editors into the selected row object itself; that object belongs to
    /// `_vertrag.VertragsPosition`, so the contract sees the change and `RefreshData` only redraws
    /// it. Unlike adding, the VAT rate here becomes null when the combo holds no decimal.
    /// </summary>
    private void BtnSavePosClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (mainDataGridVertrag.SelectedItem is VertragsPositionViewItem vPos)
        {
          vPos.Name = tbPosition.DisplayText;
          vPos.Menge = tbMenge.DisplayText.ToDecimal();
          vPos.Preis = tbPreis.DisplayText.ToDecimal();
          vPos.Beschreibung = tbBeschreibung.DisplayText;
          vPos.Ustprozent = cbUst.EditValue as decimal?;
        }

        mainDataGridVertrag.RefreshData();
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

    /// <summary>
    /// Collects the warnings for a missing customer and for an existing but empty position list,
    /// each followed by a blank line. With both, the message holds both texts and then the closing
    /// question. Saving happens when there is no warning or the user answers Yes; otherwise the
    /// dialog stays open.
    /// </summary>
    private void BtnExitClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vVertrag = MapControlToVertrag();
        if (vVertrag == null)
        {
          return;
        }

        var vMessageText = string.Empty;
        var vCheck = false;
        if (!vVertrag.KundeId.HasValue)
        {
          vMessageText += VertragWindowRes.SieHabenDemVertragKeinenKundeZugeordnet + Environment.NewLine + Environment.NewLine;
        }

        // A null position list produces no warning; only a non-null empty list does.
        if (vVertrag.VertragsPosition != null && vVertrag.VertragsPosition.Any() == false)
        {
          vMessageText += VertragWindowRes.SieHabenDemVertragKeinProduktZugeordnet + Environment.NewLine + Environment.NewLine;
        }

        if (vMessageText != string.Empty)
        {
          vMessageText += VertragWindowRes.WollenSieDenVertragTrotzdemSpeichern;
          if (MessageBox.ShowQuestion(vMessageText, VertragWindowRes.VertragUnvollständig) == MessageBoxResult.Yes)
          {
            vCheck = true;
          }
        }
        else
        {
          vCheck = true;
        }

        if (vCheck)
        {
          // The flags tell the data layer which of the four texts were edited by hand.
          VertragsDal.Update(
            vVertrag,
            _kopftextChanged,
            _haupttextChanged,
            _extratextChanged,
            _schlusstextChanged
          );


          SaveEinstellung();

          _kopftextChanged = false;
          _extratextChanged = false;
          _haupttextChanged = false;
          _schlusstextChanged = false;

          // Setting `DialogResult` closes the modal dialog with a positive result; on an exception
          // it is not set, and the dialog stays open.
          DialogResult = true;
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }
    
    /// <summary>
    /// Opens the customer editor modally for the selected customer. After a save it refreshes the
    /// customer cache, then rebuilds the list in every case. The customer is selected again by `ID`
    /// instead of by reference, so it is found even if the refresh replaced the customer objects.
    /// Exceptions, including those after the await, are caught here.
    /// </summary>
    private async void BtnOpenKunde_OnClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vKundeViewItem = cbKunde.SelectedItem as Kunde;
        if (vKundeViewItem != null)
        {
          var vKundendetailsWindow = new KundeEditWindow()
          {
            Owner = Window.GetWindow(this)
          };
          vKundendetailsWindow.SetDataContext(vKundeViewItem);
          vKundendetailsWindow.ShowDialog();

          if (vKundendetailsWindow.IsSaved)
          {
            await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);
          }

          ReloadKundenList();
          cbKunde.SelectedItem = ((System.Collections.IEnumerable)cbKunde.ItemsSource).Cast<Kunde>()
            .FirstOrDefault(pX => pX.ID == vKundeViewItem.ID);
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    #endregion

    #region CbProduktSelectedIndexChanged

    /// <summary>
    /// Reacts only while keyboard focus is inside the product combo, so selection changes caused by
    /// code, such as replacing `ItemsSource` in `ReloadProdukteList`, do not overwrite the position
    /// editors.
    /// </summary>
    void CbProduktSelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
      if (cbProdukt.IsKeyboardFocusWithin == false)
      {
        return;
      }

      if (cbProdukt.SelectedItem is Produkt vProdukt)
      {
        // `SetCurrentValue` changes the value without removing any binding on the editor; the
        // price is gross or net according to `AppSettings.PreiseSindBrutto`.
        tbPreis.SetCurrentValue(BaseEdit.EditValueProperty, AppSettings.PreiseSindBrutto ? vProdukt.Bruttopreis ?? vProdukt.Nettopreis : vProdukt.Nettopreis);
        tbBeschreibung.SetCurrentValue(BaseEdit.EditValueProperty, vProdukt.Beschreibung);
        tbPosition.SetCurrentValue(BaseEdit.EditValueProperty, vProdukt.Name);
        var vKunde = cbKunde.SelectedItem as Kunde;
        // Matches only a non-null customer whose `KeineUSt` is true; such customers get 0 % VAT,
        // and all others get the product's rate.
        if (vKunde is {KeineUSt: true})
        {
          cbUst.SetCurrentValue(BaseEdit.EditValueProperty, 0m);
        }
        else
        {
          cbUst.SetCurrentValue(BaseEdit.EditValueProperty, vProdukt.Ust);
        }
      }
    }

    #endregion

    #region cbUst_EditValueChanged

    /// <summary>
    /// An emptied VAT combo is reset to the standard rate; the new value is not null, so the event
    /// raised again by that assignment ends here.
    /// </summary>
    void cbUst_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
      if (pE.NewValue == null)
      {
        cbUst.SetCurrentValue(BaseEdit.EditValueProperty, AppSettings.StandardUst);
      }
    }

    #endregion

    #region Common

    /// <summary>
    /// The cast throws if the grid holds any other item type; callers catch it.
    /// </summary>
    private List<VertragsPositionViewItem> GetSelectedItems()
    {
      return mainDataGridVertrag.SelectedItems.Cast<VertragsPositionViewItem>().ToList();
    }

    private void SaveEinstellung()
    {
      AppSettings.Save();
    }
    #endregion

    #region Data Methods

    /// <summary>
    /// Does nothing for null. Status and customer are selected by `ID` and only when their sources
    /// are set, which is why `InitDataSources` must run first. The grid is bound to
    /// `_vertrag.VertragsPosition`; every call here passes `_vertrag`.
    /// </summary>
    private void MapVertragToControl(VertragViewItem pVertrag)
    {
      if (pVertrag == null)
      {
        return;
      }

      tbNummer.Text = pVertrag.Nummer.ToNullString();
      var vStatusList = tbStatus.ItemsSource as IEnumerable<SelectableItem>;
      if (vStatusList != null)
      {
        // Status items are matched by their `ID` against the integer value of the contract's
        // `VertragStatus`.
        tbStatus.SelectedItem = vStatusList.FirstOrDefault(pX => pX.ID == ((int)pVertrag.Status));
      }

      tbName.Text = pVertrag.Name;
      tbDatum.EditValue = pVertrag.Datum;

      var vKundeList = cbKunde.ItemsSource as IEnumerable<Kunde>;
      if (vKundeList != null)
      {
        cbKunde.SelectedItem = vKundeList.FirstOrDefault(pX => pX.ID == pVertrag.KundeId);
      }

      tbVon.EditValue = pVertrag.VonDatum;
      tbBis.EditValue = pVertrag.BisDatum;
      ckAutoWiederholung.IsChecked = pVertrag.AutoWiederholung;
      tbKundenreferenz.EditValue = pVertrag.Kundenreferenz;
      tbReferenz.EditValue = pVertrag.Referenz;
      tbObjekt.EditValue = pVertrag.Objekt;
      tbLeitwegId.EditValue = pVertrag.LeitwegId;
      tbIncludeNote.EditValue = pVertrag.IncludeNote;
      tbProjektnummer.EditValue = pVertrag.Projektnummer;
      tbAuftragsnummer.EditValue = pVertrag.Auftragsnummer;
      tbVertragsnummer.EditValue = pVertrag.Vertragsnummer;
      tbVergabenummer.EditValue = pVertrag.Vergabenummer;
      rtfKopftext.RtfText = pVertrag.Kopftext;
      rtfExtratext.RtfText = pVertrag.Extratext;
      rtfHaupttext.RtfText = pVertrag.Haupttext;
      rtfSchlusstext.RtfText = pVertrag.Schlusstext;
      cbZahlungsbedingungen.EditValue = pVertrag.Zahlungsbedingungen;
      tbVerrechnetBis.EditValue = pVertrag.VerrechnetBis;
      // Both interval combos go back to their first entry first, so the non-individual billing
      // types always show that default.
      cbInterval.SelectedIndex = 0;
      cbIntervalTyp.SelectedIndex = 0;
      // Each billing type selects one radio button, and `ckEndfaellig` picks the end or the start
      // variant: `Jahresende` gives Jahr with Endfällig checked. Any unlisted value is shown as
      // Monat without Endfällig.
      switch (pVertrag.VerrechnungsTyp)
      {
        case VertragAbbrechnungStatus.Jahresende:
          rbJahr.IsChecked = true;
          ckEndfaellig.IsChecked = true;
          break;
        case VertragAbbrechnungStatus.Jahresbeginn:
          rbJahr.IsChecked = true;
          ckEndfaellig.IsChecked = false;
          break;
        case VertragAbbrechnungStatus.Monatsende:
          rbMonat.IsChecked = true;
          ckEndfaellig.IsChecked = true;
          break;
        case VertragAbbrechnungStatus.Monatsbeginn:
          rbMonat.IsChecked = true;
          ckEndfaellig.IsChecked = false;
          break;
        case VertragAbbrechnungStatus.Vertragsende:
          rbVertrag.IsChecked = true;
          ckEndfaellig.IsChecked = true;
          break;
        case VertragAbbrechnungStatus.Vertragbeginn:
          rbVertrag.IsChecked = true;
          ckEndfaellig.IsChecked = false;
          break;
        case VertragAbbrechnungStatus.IndividuellEnde:
          rbIndividuell.IsChecked = true;
          cbInterval.SelectedItem = pVertrag.Interval;
          // `IntervalTyp` is stored as an enum member name; `Enum.Parse` turns it back into the
          // integer used as the item `ID`, and throws for a null or unknown name.
          var vEnumInt1 = (int)Enum.Parse(typeof(WiederholungIntervalTyp), pVertrag.IntervalTyp);
          cbIntervalTyp.SelectedItem = (cbIntervalTyp.ItemsSource as IEnumerable<SelectableItem>)
            ?.FirstOrDefault(pX => pX.ID == vEnumInt1);
          ckEndfaellig.IsChecked = true;
          break;
        case VertragAbbrechnungStatus.Individuell:
          rbIndividuell.IsChecked = true;
          cbInterval.SelectedItem = pVertrag.Interval;
          var vEnumInt = (int)Enum.Parse(typeof(WiederholungIntervalTyp), pVertrag.IntervalTyp);
          cbIntervalTyp.SelectedItem = (cbIntervalTyp.ItemsSource as IEnumerable<SelectableItem>)
            ?.FirstOrDefault(pX => pX.ID == vEnumInt);
          ckEndfaellig.IsChecked = false;
          break;
        default:
          rbMonat.IsChecked = true;
          ckEndfaellig.IsChecked = false;
          break;
      }

      mainDataGridVertrag.ItemsSource = _vertrag.VertragsPosition;
      mainDataGridVertrag.RefreshData();
    }

    /// <summary>
    /// Throws when no contract is loaded. Text values are parsed from each editor's `DisplayText`
    /// with the `ToInteger` and `ToDateTime` extensions.
    /// </summary>
    private VertragViewItem MapControlToVertrag()
    {
      if (_vertrag == null)
      {
        throw new Exception("_vertrag is null");
      }

      _vertrag.Nummer = tbNummer.DisplayText.ToInteger();
      _vertrag.Name = tbName.DisplayText;
      _vertrag.Datum = tbDatum.DisplayText.ToDateTime();
      _vertrag.Kundenreferenz = tbKundenreferenz.DisplayText;
      _vertrag.Referenz = tbReferenz.DisplayText;
      _vertrag.Objekt = tbObjekt.DisplayText;
      _vertrag.LeitwegId = tbLeitwegId.DisplayText;
      _vertrag.IncludeNote = tbIncludeNote.DisplayText;
      _vertrag.Projektnummer = tbProjektnummer.DisplayText;
      _vertrag.Auftragsnummer = tbAuftragsnummer.DisplayText;
      _vertrag.Vertragsnummer = tbVertragsnummer.DisplayText;
      _vertrag.Vergabenummer = tbVergabenummer.DisplayText;
      _vertrag.Kopftext = rtfKopftext.Text;
      _vertrag.Extratext = rtfExtratext.Text;
      _vertrag.Haupttext = rtfHaupttext.Text;
      _vertrag.Schlusstext = rtfSchlusstext.Text;
      _vertrag.Zahlungsbedingungen = cbZahlungsbedingungen.DisplayText;

      // With no status chosen, the contract gets `VertragStatus.Beendet`.
      if (tbStatus.SelectedItem != null)
      {
        int vStatusInt = (((SelectableItem)tbStatus.SelectedItem).ID);
        _vertrag.Status = (VertragStatus)vStatusInt;
      }
      else
      {
        _vertrag.Status = VertragStatus.Beendet;
      }

      // With no customer chosen, `KundeId` and `Kunde` keep their previous values, so the save
      // check still sees an earlier customer.
      var vKunde = cbKunde.SelectedItem as Kunde;
      if (vKunde != null)
      {
        _vertrag.KundeId = vKunde.ID;
        _vertrag.Kunde = vKunde.KundenBezeichnung;
      }

      _vertrag.VonDatum = tbVon.DisplayText.ToDateTime();
      _vertrag.BisDatum = tbBis.DisplayText.ToDateTime();
      _vertrag.AutoWiederholung = ckAutoWiederholung.IsChecked;
      _vertrag.VerrechnetBis = tbVerrechnetBis.DisplayText.ToDateTime();

      // The radio buttons share one group, so at most one of these blocks applies. If none is
      // checked, `VerrechnungsTyp` keeps its previous value. Example: Vertrag without Endfällig
      // gives `Vertragbeginn`.
      if (rbMonat.IsChecked == true)
      {
        _vertrag.VerrechnungsTyp = ckEndfaellig.IsChecked == true
          ? VertragAbbrechnungStatus.Monatsende
          : VertragAbbrechnungStatus.Monatsbeginn;
      }

      if (rbJahr.IsChecked == true)
      {
        _vertrag.VerrechnungsTyp = ckEndfaellig.IsChecked == true
          ? VertragAbbrechnungStatus.Jahresende
          : VertragAbbrechnungStatus.Jahresbeginn;
      }

      if (rbVertrag.IsChecked == true)
      {
        _vertrag.VerrechnungsTyp = ckEndfaellig.IsChecked == true
          ? VertragAbbrechnungStatus.Vertragsende
          : VertragAbbrechnungStatus.Vertragbeginn;
      }

      if (rbIndividuell.IsChecked == true)
      {
        _vertrag.VerrechnungsTyp = VertragAbbrechnungStatus.Individuell;
        if (ckEndfaellig.IsChecked == true)
        {
          _vertrag.VerrechnungsTyp = VertragAbbrechnungStatus.IndividuellEnde;
        }
      }

      if (cbIntervalTyp.SelectedItem != null)
      {
        // Stores the enum member name for the chosen item's `ID`, the inverse of the `Enum.Parse`
        // in `MapVertragToControl`.
        _vertrag.IntervalTyp = Enum.GetName(typeof(WiederholungIntervalTyp), ((SelectableItem)cbIntervalTyp.SelectedItem).ID);
      }

      _vertrag.Interval = Common.GetInteger(cbInterval.DisplayText.ToNullString());

      return _vertrag;
    }

    /// <summary>
    /// Builds the contract name from the template in `AppSettings.VertragsNameVorlage`. Argument 0
    /// is the number, 1 is the customer's `Bezeichnung` (empty when none is chosen), 2 is the
    /// billing type text, and 3 to 5 are null. The controls are mapped first so the number and
    /// billing type match the editors.
    /// </summary>
    private void FormatVertragName()
    {

      var vKunde = cbKunde.SelectedItem as Kunde;
      string vKundenBez = string.Empty;
      if (vKunde != null)
      {
        vKundenBez = vKunde.Bezeichnung;
      }

      var vVertrag = MapControlToVertrag();
      tbName.Text = string.Format(AppSettings.VertragsNameVorlage, vVertrag.Nummer, vKundenBez, vVertrag.VerrechnungsTypText, null, null, null).CleanUp();
    }


    #endregion

    #region Public Methods

    /// <summary>
    /// Data sources are filled before the new contract is mapped, so that status and customer can
    /// be selected in the combos.
    /// </summary>
    public async Task<VertragViewItem> GenerateNew()
    {
      InitDataSources();

      _vertrag = await VertragsDal.Create();
      MapVertragToControl(_vertrag);

      return _vertrag;
    }

    /// <summary>
    /// Edits the caller's instance directly: changes made in the dialog reach `pVertrag` even
    /// before saving.
    /// </summary>
    public void Edit(VertragViewItem pVertrag)
    {
      InitDataSources();

      _vertrag = pVertrag;
      MapVertragToControl(_vertrag);
    }

    /// <summary>
    /// Fills all combo sources; status items come from an enum list whose `ID`s match
    /// `VertragStatus` values.
    /// </summary>
    public void InitDataSources()
    {
      cbIntervalTyp.ItemsSource = VertragHelper.GetWiederholungIntervalTypen();
      cbInterval.ItemsSource = Common.GetIntervalFrom1To31();

      ReloadKundenList();
      ReloadProdukteList();

      tbStatus.ItemsSource = VertragHelper.GetListFromEnum();
    }
    #endregion

    // Events
    #region SearchAllCustomer
    private void BtnSearchAllCustomerClick(object sender, RoutedEventArgs e)
    {
      // The handler is detached while the search text is cleared, so clearing it does not reload
      // the list and pop the combo open; the full list is then loaded once.
      try
      {
        // Event detached
        tbSearchCustomer.EditValueChanged -= TbSearchCustomerEditValueChanged;
        tbSearchCustomer.Text = string.Empty;
        tbSearchCustomer.EditValueChanged += TbSearchCustomerEditValueChanged;

        ReloadKundenList();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    /// <summary>
    /// Every keystroke filters the customer list and opens the popup so the matches are visible at
    /// once.
    /// </summary>
    private void TbSearchCustomerEditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      try
      {
        ReloadKundenList();
        cbKunde.IsPopupOpen = true;
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    /// <summary>
    /// The final order is `BezeichnungNummer` ascending, then `Nummer` descending. Because LINQ
    /// `OrderBy` is stable, the helper's own order survives only among customers equal in both
    /// keys.
    /// </summary>
    private void ReloadKundenList()
    {
      var vKundeList = Helpers.SearchInKunde(tbSearchCustomer.Text, AppData.KundeListFilterd, AppSettings.SortKundenAbsteigend, false);
      vKundeList = vKundeList.OrderBy(pX => pX.BezeichnungNummer)
                             .ThenByDescending(pY => pY.Nummer)
                             .ToList();
      cbKunde.ItemsSource = vKundeList;
    }
    #endregion

    #region SearchAllProd
    /// <summary>
    /// Same filter-and-open behaviour as the customer search, for products.
    /// </summary>
    private void TbSearchProduktEditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      try
      {
        ReloadProdukteList();
        cbProdukt.IsPopupOpen = true;
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    /// <summary>
    /// Detaching the handler keeps the clearing from opening the product popup; then the unfiltered
    /// list is loaded.
    /// </summary>
    private void BtnSearchAllProdClick(object sender, RoutedEventArgs e)
    {
      try
      {
        // Event detached
        tbSearchProdukt.EditValueChanged -= TbSearchProduktEditValueChanged;
        tbSearchProdukt.Text = string.Empty;
        tbSearchProdukt.EditValueChanged += TbSearchProduktEditValueChanged;

        ReloadProdukteList();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    /// <summary>
    /// Sorted by `Name` ascending, then `Nummer` descending, whatever order the helper returned.
    /// </summary>
    private void ReloadProdukteList()
    {
      var vProduktList = Helpers.SearchInProdukte(tbSearchProdukt.Text, AppSettings.SortProduktAbsteigend, false, false, false, null);
      vProduktList = vProduktList.OrderBy(pX => pX.Name)
                                 .ThenByDescending(pY => pY.Nummer)
                                 .ToList();
      cbProdukt.ItemsSource = vProduktList;
    }
    #endregion

    /// <summary>
    /// Payment terms follow the chosen customer's `Zahlungsziel`; with no customer they are
    /// cleared. Any exception is ignored.
    /// </summary>
    private void CbKunde_OnSelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vKunde = cbKunde.SelectedItem as Kunde;
        cbZahlungsbedingungen.EditValue = vKunde?.Zahlungsziel;
      }
      catch (Exception)
      {
      }
    }
    #region Text Controlls

    /// <summary>
    /// Choosing a stock closing text loads it into the editor and stores its `RtfTextID` and text
    /// on the contract. It is also written at once through `UpdateTexte`, whether or not the dialog
    /// is later saved. The flag is cleared after the editor is loaded, so the next save does not
    /// report this text as edited by hand.
    /// </summary>
    private void CbSchlusstext_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (cbSchlusstext.SelectedItem is DokText vDokText)
        {
          rtfSchlusstext.SetRtfText(vDokText.Text);
          _vertrag.SchlusstextID = vDokText.RtfTextID;
          _vertrag.Schlusstext = vDokText.Text;

          VertragsDal.UpdateTexte(
            _vertrag,
            DokumentTextTyp.Schlusstext
          );

          _schlusstextChanged = false;
        }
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
    /// Same flow as the closing text: load the extra text, store its ID and text, persist it at
    /// once, and clear its flag.
    /// </summary>
    private void CbExtratext_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (cbExtratext.SelectedItem is DokText vDokText)
        {
          rtfExtratext.SetRtfText(vDokText.Text);
          _vertrag.ExtratextID = vDokText.RtfTextID;
          _vertrag.Extratext = vDokText.Text;

          VertragsDal.UpdateTexte(
            _vertrag,
            DokumentTextTyp.Extratext
          );

          _extratextChanged = false;
        }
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
    /// Same flow for the main text; exceptions, such as those raised while no contract is loaded,
    /// are only logged.
    /// </summary>
    private void CbHaupttext_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (cbHaupttext.SelectedItem is DokText vDokText)
        {
          rtfHaupttext.SetRtfText(vDokText.Text);
          _vertrag.HaupttextID = vDokText.RtfTextID;
          _vertrag.Haupttext = vDokText.Text;

          VertragsDal.UpdateTexte(
            _vertrag,
            DokumentTextTyp.Haupttext
          );

          _haupttextChanged = false;
        }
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
    /// Same flow for the header text; the cursor is reset in `finally` even when the update fails.
    /// </summary>
    private void CbKopftext_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        if (cbKopftext.SelectedItem is DokText vDokText)
        {
          rtfKopftext.SetRtfText(vDokText.Text);
          _vertrag.KopftextID = vDokText.RtfTextID;
          _vertrag.Kopftext = vDokText.Text;

          VertragsDal.UpdateTexte(
            _vertrag,
            DokumentTextTyp.Kopftext
          );

          _kopftextChanged = false;
        }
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
    /// Marks the header text as edited by hand so the next `VertragsDal.Update` receives true for
    /// it.
    /// </summary>
    private void RtfKopftext_OnContentChanged(object pSender, RoutedEventArgs pE)
    {
      _kopftextChanged = true;
    }

    /// <summary>
    /// Marks the main text as edited by hand for the next save.
    /// </summary>
    private void RtfHaupttext_OnContentChanged(object pSender, RoutedEventArgs pE)
    {
      _haupttextChanged = true;
    }
    /// <summary>
    /// Marks the extra text as edited by hand for the next save.
    /// </summary>
    private void RtfExtratext_OnContentChanged(object pSender, RoutedEventArgs pE)
    {
      _extratextChanged = true;
    }

    /// <summary>
    /// Marks the closing text as edited by hand for the next save.
    /// </summary>
    private void RtfSchlusstext_OnContentChanged(object pSender, RoutedEventArgs pE)
    {
      _schlusstextChanged = true;
    }

    #endregion
  }
}
