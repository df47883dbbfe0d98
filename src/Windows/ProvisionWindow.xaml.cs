/*
 * Turns a set of documents into commission credit notes, one per chosen recipient. DataBind must
 * run before the window is shown: it stores the documents, fills the main grid with one row per
 * document or per line item, selects every row and loads the stored percentage. From then on,
 * every change to the selection or the percentage goes through RefreshRestsumme, which recomputes
 * the selected total and rescales each recipient's amount. OK writes one credit note per entry in
 * _provisionList through WriteGutschrift, refreshes the caches and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Localization;

namespace SelteFen.Windows;

public partial class ProvisionWindow : DXWindow, IComponentConnector
{
  /// <summary>
  /// Keeps the documents passed to DataBind so the grid can be rebuilt when the mode radio buttons
  /// switch; DataBind appends, so a second call would list each document twice.
  /// </summary>
  private IList<Dokument> _dokumentsList = new List<Dokument>();
  /// <summary>
  /// Bound as the main grid's ItemsSource and replaced by a new list on every BindListRechnungen
  /// call.
  /// </summary>
  private IList<DokumentOrPositionViewItem> _viewItemsList = new List<DokumentOrPositionViewItem>();
  /// <summary>
  /// One entry per added recipient; nothing stops the same customer being added twice, which yields
  /// two credit notes.
  /// </summary>
  private readonly List<ProvisionViewItem> _provisionList = new();

  /// <summary>
  /// Overwritten after each credit note is written, so after OK it holds the ID of the last one
  /// created and stays null if none was written.
  /// </summary>
  public int? NewDokId { get; set; }

  public ProvisionWindow()
  {
    InitializeComponent();
  }

  private void WindowLoaded(object pSender, RoutedEventArgs pE)
  {
    Keyboard.Focus(cbEmpfänger);
  }

  public void DataBind(IList<Dokument> pObjectList
    , bool pFillPosition = false)
  {
    tbBetreff.Text = DokumentDal.GetNewDokBetreff(DokumentTyp.Gutschrift);

    foreach (var vPObject in pObjectList)
    {
      tbReferenz.Text += vPObject.Name + "; ";
      _dokumentsList.Add(vPObject);
    }

    // Strips the trailing "; " separator: names "R1" and "R2" give "R1; R2; " (length 8), index 6,
    // result "R1; R2"; with no documents the index is -2 and the text stays unchanged.
    var vRemoveIndex = tbReferenz.Text.Length - 2;
    if (vRemoveIndex < tbReferenz.Text.Length && vRemoveIndex > 0)
    {
      tbReferenz.Text = tbReferenz.Text.Remove(vRemoveIndex);
    }

    BindListRechnungen(_dokumentsList, pFillPosition);

    SelectAll();

    cbEmpfänger.ItemsSource = AppData.KundeListFilterd.OrderByDescending(pX => pX.Nummer);

    tbProvison.EditValue = AppSettings.ProvisonProzentDecimal;
    RefreshRestsumme(tbProvison.DisplayText.GetDecimalFromPercent());

  }

  private void AddDokumentToViewItemList(Dokument pDokument)
  {
    // The grid amount follows the gross/net setting, so the commission base uses the same kind of
    // price as the new position.
    var vPBetrag = AppSettings.PreiseSindBrutto ? pDokument.GesamtPreisBrutto : pDokument.GesamtPreisNetto;

    var vDokumentOrPositionViewItem = new DokumentOrPositionViewItem
    {
      Betrag = vPBetrag,
      Betreff = pDokument.Betreff,
      Datum = pDokument.Datum,
      Name = pDokument.Name,
      Nummer = pDokument.Nummer ?? -1,
      Kunde = pDokument.KundenBezeichnung
    };

    _viewItemsList.Add(vDokumentOrPositionViewItem);
  }

  private void AddPositionenToViewItemList(Dokument pDokument)
  {
    // Each position's prices are renewed before its total is read; Nummer is a running row index
    // across all documents (3 positions, then the next document starts at 4), not the position
    // number.
    foreach (var vPosition in pDokument.PositionList)
    {
      vPosition.RenewPreise();
      var vPBetrag = AppSettings.PreiseSindBrutto ? vPosition.BruttoGesamt : vPosition.NettoGesamt;

      var vDokumentOrPositionViewItem = new DokumentOrPositionViewItem
      {
        Betrag = vPBetrag,
        Betreff = $"{vPosition.Menge:n2} {vPosition.Einheit} {vPosition.Name}",
        UStProzent = vPosition.Ustprozent,
        Datum = pDokument.Datum,
        Name = pDokument.Name,
        Nummer = _viewItemsList.Count + 1,
        PosId = vPosition.ID,
        Kunde = pDokument.KundenBezeichnung
      };

      _viewItemsList.Add(vDokumentOrPositionViewItem);
    }

    // Surcharges and discounts become extra rows without PosId or VAT rate, so selecting them adds
    // them to the commission base.
    if (pDokument.ZuAbSchlagBetrag1 != null)
    {
      var vDokumentOrPositionViewItem = new DokumentOrPositionViewItem
      {
        Betrag = pDokument.ZuAbSchlagBetrag1,
        Betreff = pDokument.ZuAbSchlagText1,
        Datum = pDokument.Datum,
        Name = pDokument.Name,
        Nummer = _viewItemsList.Count + 1,
        Kunde = pDokument.KundenBezeichnung
      };

      _viewItemsList.Add(vDokumentOrPositionViewItem);
    }

    if (pDokument.ZuAbSchlagBetrag2 != null)
    {
      var vDokumentOrPositionViewItem = new DokumentOrPositionViewItem
      {
        Betrag = pDokument.ZuAbSchlagBetrag2,
        Betreff = pDokument.ZuAbSchlagText2,
        Datum = pDokument.Datum,
        Name = pDokument.Name,
        Nummer = _viewItemsList.Count + 1,
        Kunde = pDokument.KundenBezeichnung
      };

      _viewItemsList.Add(vDokumentOrPositionViewItem);
    }
  }


  private List<DokumentOrPositionViewItem> GetSelectedProvisionItems()
  {
      // Every row in the grid is a DokumentOrPositionViewItem, so the cast holds.
      return mainDataGrid.SelectedItems.Cast<DokumentOrPositionViewItem>().ToList();
  }

  private void MainDataGrid_OnSelectionChanged(object pSender,
    GridSelectionChangedEventArgs pE)
  {
    RefreshRestsumme(tbProvison.DisplayText.GetDecimalFromPercent());
  }

  /// <summary>
  ///   MainDatagrid füllen
  /// </summary>
  /// <param name="pObjectList"></param>
  /// <param name="pFillPosition"></param>
  private void BindListRechnungen(IEnumerable<Dokument> pObjectList
    , bool pFillPosition)
  {
    // A fresh list drops the previous selection, which is why both radio handlers call SelectAll
    // afterwards.
    _viewItemsList = new List<DokumentOrPositionViewItem>();

    foreach (var vObject in pObjectList)
      if (pFillPosition)
        AddPositionenToViewItemList(vObject);
      else
        AddDokumentToViewItemList(vObject);

    mainDataGrid.ItemsSource = _viewItemsList;
  }


  /// <summary>
  /// Evaluated anew on each read from the current grid selection; Sum over nullable decimals skips
  /// null amounts and gives 0 when nothing is selected.
  /// </summary>
  private decimal? Summe => GetSelectedProvisionItems().Sum(pX => pX.Betrag);


  private void RefreshRestsumme(decimal? pProzent)
  {
    // A null percentage counts as factor 1, showing the full total; 1000 selected at 0.05 shows
    // 50.00.
    decimal? vSetRestsumme = Summe * (pProzent ?? 1);

    tbRestsumme.Text = $"{vSetRestsumme:n2}";

    // Every recipient is rescaled with its own rate against the current selection, so the listed
    // amounts always follow the grid selection.
    foreach (var vProvisionViewItem in _provisionList)
    {
      vProvisionViewItem.Betrag = Summe * vProvisionViewItem.Provision;
    }
    RefreshProvisionsList();
  }

  private void RefreshProvisionsList()
  {
    // List<T> raises no change notifications, so the source is reassigned and the data refreshed
    // to show added, removed or rescaled entries.
    empfängerGrid.ItemsSource = _provisionList;
    empfängerGrid.RefreshData();
  }

  private void SelectAll()
  {
    mainDataGrid.SelectAll();
    RefreshRestsumme(tbProvison.DisplayText.GetDecimalFromPercent());
  }

  private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      // Cancel still saves the settings but does not store the typed percentage.
      AppSettings.Save(null, true);
      DialogResult = false;
    }
    catch (Exception pException)
    {
      pException.HandleException();
    }
  }

  private async void BtnExitClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      if ( ! _provisionList.Any())
      {
          MessageBox.ShowWarning(ProvisionWindowRes.BitteEmpfängerWählen);
          return;
      }

      Mouse.OverrideCursor = Cursors.Wait;
      // Only the OK path stores the percentage as the default for the next call.
      AppSettings.ProvisonProzentDecimal = tbProvison.EditValue.ToDecimal();
      AppSettings.Save(null, true);

      var vKunden = (cbEmpfänger.ItemsSource as IEnumerable<Kunde>).ToList();

      foreach (var vProvisionViewItem in _provisionList)
      {
        var vKunde =
          vKunden.FirstOrDefault(pX => pX.ID == vProvisionViewItem.KundenId);

        // The same selection is used for every recipient, so all credit notes list the same items
        // and differ only in rate and amount.
        var vSelectedItems = GetSelectedProvisionItems();

        string vBetreff = tbBetreff.Text;
        string vReferenz = tbReferenz.Text;
        await WriteGutschrift(vKunde
          , vProvisionViewItem.Betrag
          , vProvisionViewItem.Provision.ToNullString("p2")
          , vSelectedItems
          , vBetreff
          , vReferenz);
      }

      // Caches are refreshed once, after all credit notes; an exception partway leaves the notes
      // already written in place and the dialog open.
      await AppData.RefreshAsync(AppData.CacheToRefresh.Position
        , AppData.CacheToRefresh.Dokument);

      this.DialogResult = true;
    }
    catch (Exception pException)
    {
      pException.HandleException();
    }
    finally
    {
      Mouse.OverrideCursor = null;
    }
  }

  /// <summary>
  /// Creates the credit-note document, copies the customer into it, builds one summary position,
  /// saves it, and only then calculates and updates the document so its stored values include that
  /// position.
  /// </summary>
  private async Task WriteGutschrift(Kunde pKunde
    , decimal? pProvision
    , string pDisplayText
    , List<DokumentOrPositionViewItem> pSelectedItems
    , string pBetreff
    , string pReferenz)
  {
    //-----------
    // Dokument
    var vDokument = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Gutschrift);
    DokumentDal.InsertKundeValuesToDokument(pKunde, vDokument);

    //-----------
    // Position
    var vStr = string.Empty;
    var vName = string.Empty;

    for (var vIndex = 0; vIndex < pSelectedItems.Count; vIndex++)
    {
      var vSelectedItem = pSelectedItems[vIndex];
      if (vSelectedItem == null)
        continue;

      // A header line with date, document name and customer is written whenever the name differs
      // from the previous row, so consecutive rows of one document share a header; for rows A, A,
      // B that gives header A, two item lines, header B.
      if (vName != vSelectedItem.Name)
      {
        if (vIndex == 0)
          vStr += $"{vSelectedItem.Datum:d} {vSelectedItem.Name} {vSelectedItem.Kunde}".CleanUp(1);
        else
          vStr += Environment.NewLine +
                  $"{vSelectedItem.Datum:d} {vSelectedItem.Name} {vSelectedItem.Kunde}".CleanUp(1);

        vName = vSelectedItem.Name;
        vStr += $"{vSelectedItem.Betreff} {vSelectedItem.Betrag:c2}".CleanUp(1);
      }
      else
      {
        vStr += $"{vSelectedItem.Betreff} {vSelectedItem.Betrag:c2}".CleanUp(1);
      }
    }

    var vGutschrift = ProvisionWindowRes.Gutschrift;
    var vVon = ProvisionWindowRes.Von;
    // This is the commission base (total of the selected rows), not the commission; the position
    // name combines the resource texts, the percentage text and this base.
    var vBetrag = pSelectedItems.Sum(pX => pX.Betrag);

    var vPosition = new Position
    {
      Name = $"{vGutschrift} {pDisplayText} {vVon} {vBetrag:c2}".CleanUp(),
      Ustprozent = AppSettings.StandardUst,
      IstPreisBrutto = AppSettings.PreiseSindBrutto,
      Beschreibung = vStr,
      DokumentID = vDokument.ID,
      Index = 1,
    };

    // The commission amount goes into the same price field the settings treat as primary, and
    // RenewPreise is called before the position is saved.
    if (AppSettings.PreiseSindBrutto)
    {
      vPosition.Brutto = pProvision;
    }
    else
    {
      vPosition.Netto = pProvision;
    }

    vPosition.RenewPreise();

    await PositionDal.UpdateAsync(vPosition, DokumentTyp.Gutschrift, true);
    vDokument.Position.Add(vPosition);

    vDokument.Calc();
    vDokument.Betreff = pBetreff;
    vDokument.Referenz = pReferenz;

    DokumentDal.Update(vDokument);
    NewDokId = vDokument.ID;
  }

  private void RbEinsZuEinsClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      // Handles only the button becoming checked; it switches the column header, rebuilds the rows
      // per document and reselects everything.
      if ( ! (rbEinsZuEins.IsChecked ?? false))
        return;

      colBetreff.Header = DokumentUserControlResource.Topic;
      BindListRechnungen(_dokumentsList, false);
      SelectAll();
    }
    catch (Exception pException)
    {
      pException.HandleException();
    }
  }

  private void RbPositionenClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      if ( ! (rbPositionen.IsChecked ?? false))
        return;

      colBetreff.Header = DokumentUserControlResource.Position;
      BindListRechnungen(_dokumentsList, true);
      SelectAll();
    }
    catch (Exception pException)
    {
      pException.HandleException();
    }
  }

  private void TbProvisonEditValueChanged(object pSender
    , EditValueChangedEventArgs pE)
  {
    // Only typed changes are handled here; DataBind and the recipient combo set EditValue
    // themselves and call RefreshRestsumme directly.
    if ( ! tbProvison.IsKeyboardFocusWithin)
      return;

    try
    {
      var vProzent = pE.NewValue.ToDecimal();
      RefreshRestsumme(vProzent);
    }
    catch (Exception pException)
    {
      pException.HandleException();
    }
  }

  private void BtnNewClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      var vKunde = cbEmpfänger.SelectedItem as Kunde;
      if (vKunde != null)
      {
        // The amount is parsed from the displayed n2 text and the rate from the current
        // percentage; later RefreshRestsumme calls overwrite the amount. Without a selected
        // customer nothing is added.
        var vNew = new ProvisionViewItem
        {
          Betrag = tbRestsumme.Text.ToDecimal(),
          Name = cbEmpfänger.Text,
          Provision = tbProvison.DisplayText.GetDecimalFromPercent(),
          KundenId = vKunde.ID
        };

        _provisionList.Add(vNew);
      }

      RefreshProvisionsList();
    }
    catch (Exception pException)
    {
      pException.HandleException();
      pException.ShowExceptionMessageBox();
    }
  }

  private void CbEmpfängerSelectedIndexChanged(object pSender, RoutedEventArgs pE)
  {
    // Customer field Zahl1 holds a whole percentage, so 7.5 becomes 0.075.
    const int vDivisor = 100;

    try
    {
      // The focus check skips the selection change caused by filling the combo in DataBind, so
      // only a user's choice applies the customer's rate.
      if ( ! cbEmpfänger.IsKeyboardFocusWithin)
        return;

      // Provision
      if (AppSettings.KundeZahl1 == "Provision")
      {
        var vKunde = cbEmpfänger.SelectedItem as Kunde;
        if (vKunde != null)
          if (vKunde.Zahl1 != null)
          {
            var vProvision = vKunde.Zahl1 / vDivisor;
            tbProvison.EditValue = vProvision;
            RefreshRestsumme(vProvision);
          }
      }
    }
    catch (Exception pException)
    {
      pException.HandleException();
      pException.ShowExceptionMessageBox();
    }
  }

  /// <summary>
  ///   Eintrag aus der EmpfängerListe entfernen.
  /// </summary>
  /// <param name="pSender"></param>
  /// <param name="pE"></param>
  private void BtnRemoveEmpfängerClick(object pSender, RoutedEventArgs pE)
  {
    try
    {
      // Removes the focused recipient row; with no focused row only the refresh happens.
      if (empfängerGrid.GetFocusedRow() is ProvisionViewItem vSelectedProvisionViewItem)
        _provisionList.Remove(vSelectedProvisionViewItem);

      RefreshProvisionsList();
    }
    catch (Exception pException)
    {
      pException.HandleException();
      pException.ShowExceptionMessageBox();
    }
  }
}


/// <summary>
/// Provision is a fraction (0.05 for 5%), and Betrag is the selected total times that fraction.
/// </summary>
internal class ProvisionViewItem
{
  public int? KundenId { get; set; }
  public string Name { get; set; }
  public decimal? Provision { get; set; }
  public decimal? Betrag { get; set; }
}
