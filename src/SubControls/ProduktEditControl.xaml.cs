/*
 * Drives the product editor, whose editors bind to a Produkt held as DataContext; MapProdukt later
 * writes the editor values back into that same object, converting a gross price to net when prices
 * are entered gross. User edits reach the host through EditValueChanged, filtered to focused
 * editors, while image, history, free-field and navigation actions are raised as events for the
 * host. Supplier and attachment lists load lazily, only while their tab is selected. Every
 * database write is followed by an AppData cache refresh and a re-read of the grid bindings, so
 * the grids always show cache state. The layout persists to two XML files.
 */
namespace SelteFen.SubControls
{
  using DevExpress.Data;
  using DevExpress.Data.Filtering;
  using DevExpress.Xpf.Bars;
  using DevExpress.Xpf.Editors;
  using DevExpress.Xpf.Grid;
  using SelteFen.AppDataSettings;
  using SelteFen.DAL;
  using SelteFen.DAL.ViewItems;
  using SelteFen.Konfig;
  using SelteFen.Reports.EventArgsHelpers;
  using SelteFen.UserControls;
  using SelteFen.UserControls.Localization;
  using SelteFen.Windows;
  using SelteFen.Windows.Localization;
  using Microsoft.Win32;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media.Imaging;
  using DevExpress.Xpf.Docking.Base;
  using MessageBox = SelteFen.Windows.MessageBox;

  public partial class ProduktEditControl
  {
    #region Constants

    /// <summary>
    /// File name of the saved dock layout; GetSettingsPath turns it into a full path before each
    /// save or restore.
    /// </summary>
    public const string ProduktUserControlSettingsK = "ProduktUserControlSettingsK.xml";

    /// <summary>
    /// File name of the saved history grid layout, resolved to a full path the same way.
    /// </summary>
    public const string ProduktHistoryGridSettingsK = "ProduktHistoryGridSettingsK.xml";

    #endregion Constants

    #region Fields

    /// <summary>
    /// Running count of used license keys for the custom total summary; grid_CustomSummary resets
    /// it at Start and raises it per used row, so it only holds a meaningful value during one
    /// summary pass.
    /// </summary>
    int usedAlready;

    #endregion Fields

    #region Constructors

    public ProduktEditControl()
    {
      InitializeComponent();

      // The designer has no data or cache, so the Loaded hook that pulls grid data is skipped
      // there.
      if (DesignerProperties.GetIsInDesignMode(this))
        return;

      // Loaded can fire again each time the control re-enters the visual tree, and both grids
      // re-read their bindings every time.
      Loaded += ProduktEditControl_Loaded;
    }

    void ProduktEditControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Forces both grids to re-evaluate their ItemsSource bindings against the current
      // DataContext.
      UpdateHistoryGridBinding();
      UpdateLicenceGridBinding();
    }

    #endregion Constructors

    #region Events

    /// <summary>
    /// Raised from the free-fields link; the control does nothing else with the click.
    /// </summary>
    public event EventHandler<RoutedEventArgs> FreieFelderClicked;

    /// <summary>
    /// Raised after the image is added or removed, because image changes do not pass through
    /// EditValueChanged.
    /// </summary>
    public event EventHandler<RoutedEventArgs> ProduktChanged;

    /// <summary>
    /// All editors are to register their EditValueChanged event
    /// </summary>
    public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

    /// <summary>
    /// Carries the selected history row so the host can open its document; this control never opens
    /// documents itself.
    /// </summary>
    public event EventHandler<KundePositionHistorieRoutedEventArgs> OpenDokumentClicked;

    public event EventHandler<KundePositionHistorieRoutedEventArgs> OpenKundeClicked;

    /// <summary>
    /// Static, so subscribers receive requests from every instance of this control; raised after
    /// documents are generated from license keys.
    /// </summary>
    public static event EventHandler<ShowEventsArgs> ShowControl;

    #endregion Events

    #region CustomMethods

    /// <summary>
    /// EditValueChangedInside Procedure
    /// </summary>
    void EditValueChangedInside(object pSender, EditValueChangedEventArgs pE)
    {
      // TextEdit also covers the numeric, date and combo editors, since ComboBoxEdit derives from
      // TextEdit.
      TextEdit vTextEdit = pSender as TextEdit;
      if (vTextEdit != null)
      {
        if (vTextEdit.IsKeyboardFocusWithin) // Do not handle messages when a wrong intialisation happens
        {
          // A change is forwarded when both values exist and their text differs (10 to 12), or
          // when a value appears (null to "A"). A value that is cleared (to null) is not
          // forwarded, and a change whose text stays the same is ignored.
          if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
          {
            EditValueChanged?.Invoke(pSender, pE);
          }

          if (pE.OldValue == null && pE.NewValue != null)
          {
            EditValueChanged?.Invoke(pSender, pE);
          }
        }
      }

      // Check boxes forward every change made while focused, including changes to or from null,
      // without comparing values.
      CheckEdit vCheckEdit = pSender as CheckEdit;
      if (vCheckEdit != null)
      {
        if (vCheckEdit.IsKeyboardFocusWithin)
        {
          EditValueChanged?.Invoke(pSender, pE);
        }
      }
    }

    private void BtnDeleteBildClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        // The cursor override applies to the whole application, so the finally block must clear it
        // even when the update throws.
        Mouse.OverrideCursor = Cursors.Wait;

        // SetCurrentValue clears the displayed image without removing the BildImage binding; the
        // product's Bild bytes change only when MapProdukt reads this image back.
        bildImage.SetCurrentValue(Image.SourceProperty, null);
        ProduktChanged?.Invoke(pSender, pE);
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

    private void BtnAddBildClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        System.Windows.Forms.OpenFileDialog vFileDialog = new System.Windows.Forms.OpenFileDialog()
        {
          Title = ProduktResource.PleaseSelectAnImage,
          Filter = "jpg/jpeg |*.jpg;*.jpeg;*.bmp;*.png;" + "| Alle Dateien|*.*"
        };

        // The wait cursor is set before the dialog opens; the early return below still reaches
        // finally, which resets it.
        Mouse.OverrideCursor = Cursors.Wait;

        if (GetCurrentItem() == null)
          return;

        // The chosen file only replaces the displayed image; if loading it throws, the bad-format
        // message is shown instead.
        if (vFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          bildImage.SetCurrentValue(Image.SourceProperty, Helpers.MakeImageFromUri(vFileDialog.FileName));
          ProduktChanged?.Invoke(pSender, pE);
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx, ProduktResource.BadFormatLong, ProduktResource.BadFormat);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    private void BtnStaffelpreiseClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Produkt vProdukt = GetCurrentItem();

        if (vProdukt == null)
          return;

        // Unsaved name and article number edits are copied into the product first, so the scale
        // price window works with what the user sees.
        vProdukt.Name = tbName.Text.CleanUp(0);
        vProdukt.Artikelnummer = tbArtikelnummer.Text.CleanUp(0);

        Window vStaffelpreiseWindow =
          new StaffelpreiseWindow(vProdukt)
          {
            Owner = Window.GetWindow(this)
          };

        vStaffelpreiseWindow.ShowDialog();

        // After the modal window closes, the read-only text is re-read from the product's
        // Staffelpreise.
        tbStaffelpreise?.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateTarget();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    private async void BtnAddLieferantClick(object pSender, RoutedEventArgs pE)
    {
      await AddLieferantToProdukt();
    }

    private async void BtnRemoveLieferantClick(object pSender, RoutedEventArgs pE)
    {
      await RemoveLieferant();
    }

    private async void BtnOpenLieferant(object pSender, RoutedEventArgs pE)
    {
      try
      {

        // Opens the supplier selected in the search list on the right, not the one in the linked
        // list.
        Kunde vCurrentLieferant = GetCurrentLieferant();

        if (vCurrentLieferant == null)
          return;

        KundeEditWindow vKundenWindow = new KundeEditWindow
        {
          Owner = Window.GetWindow(this),
        };
        vKundenWindow.SetDataContext(vCurrentLieferant);
        vKundenWindow.ShowDialog();

        // The customer cache, the search results and the linked supplier list are reread only
        // after a save, so edited names then show in both lists.
        if (vKundenWindow.IsSaved)
        {
          await AppData.ReadChangedKundeAsync(null, true);
          await RefreshAllKundenList();

          if (GetCurrentItem() != null)
          {
            await ReloadLieferantenList();
          }
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    private void BtnOpenDokumentClick(object pSender, ItemClickEventArgs pE)
    {
      // Rows without a document, or whose document has no type, are ignored.
      var vKundePositionHistorieViewItem = historieGrid.SelectedItem as KundePositionHistorieViewItem;
      if (vKundePositionHistorieViewItem != null &&
          vKundePositionHistorieViewItem.Dokument?.Typ != null)
      {
        var vEventArgs = new KundePositionHistorieRoutedEventArgs()
        {
          KundePositionHistorieViewItem = vKundePositionHistorieViewItem
        };

        OpenDokumentClicked?.Invoke(pSender, vEventArgs);
      }
    }

    private void BtnOpenKundeClick(object pSender, ItemClickEventArgs pE)
    {
      // Rows without a customer are ignored; opening the customer is left to the host.
      var vKundePositionHistorieViewItem = historieGrid.SelectedItem as KundePositionHistorieViewItem;
      if (vKundePositionHistorieViewItem != null &&
          vKundePositionHistorieViewItem.Kunde != null)
      {
        var vEventArgs = new KundePositionHistorieRoutedEventArgs()
        {
          KundePositionHistorieViewItem = vKundePositionHistorieViewItem
        };

        OpenKundeClicked?.Invoke(pSender, vEventArgs);
      }
    }

    private async void LbKundenSearch_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
    {
      await AddLieferantToProdukt();
    }
    private async void KundeListBox_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
    {
      await RemoveLieferant();
    }

    private void BtnStueckListeClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Produkt vProdukt = GetCurrentItem();

        if (vProdukt == null)
          return;

        Window vStueckListeWindow =
          new StueckListeWindow(vProdukt)
          {
            Owner = Window.GetWindow(this)
          };
        vStueckListeWindow.ShowDialog();

        // The parts list window can change both the parts list text and the price, so both
        // bindings are re-read from the product.
        tbStueckListe?.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateTarget();
        tbPreis?.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateTarget();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    private Produkt GetCurrentItem()
    {
      return DataContext as Produkt;
    }

    private Kunde GetCurrentLieferant()
    {
      // Candidate suppliers come from the search list; suppliers already linked are shown in
      // LBLieferanten.
      return LBKundenSearch.SelectedItem as Kunde;
    }

    private async Task AddLieferantToProdukt()
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        Produkt vCurrentItem = GetCurrentItem();
        if (vCurrentItem == null)
          return;

        Kunde vCurrentLieferant = GetCurrentLieferant();
        if (vCurrentLieferant == null)
          return;

        // The link is written through KundeDal, and then both the customer and product caches are
        // refreshed so ProduktKundenList reflects it before the list reloads. Failures are logged
        // but not shown to the user.
        KundeDal.AddLieferantToProdukt(vCurrentLieferant, vCurrentItem);
        await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt);
        await ReloadLieferantenList();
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

    private async Task RemoveLieferant()
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        Kunde vCurrentLieferant = LBLieferanten.SelectedItem as Kunde;

        if (vCurrentLieferant == null)
          return;

        Produkt vDataContext = GetCurrentItem();
        if (vDataContext == null)
          return;

        // Removes the link for the supplier selected in the linked list, using the same refresh
        // order as adding.
        KundeDal.RemoveProduktFromLieferant(vCurrentLieferant, vDataContext);
        await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt);
        await ReloadLieferantenList();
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

    private void HlFreieFelderClick(object pSender, RoutedEventArgs pE)
    {
      FreieFelderClicked?.Invoke(pSender, pE);
    }

    /// <summary>
    /// used with fields or with save button
    /// </summary>
    public Produkt MapProdukt()
    {
      // Added to the VAT rate to form the gross factor, for example 1 + 0.19.
      int vFaktor = 1;

      Produkt vProdukt = GetCurrentItem();

      if (vProdukt == null)
        return null;

      // Writes into the DataContext product in place and returns the same instance, so callers
      // that hold the product see the changes even without using the return value.
      vProdukt.Nummer = Common.GetInteger(tbNummer.Text);
      vProdukt.Name = tbName.Text.CleanUp(0);
      vProdukt.Artikelnummer = tbArtikelnummer.Text.CleanUp(0);
      vProdukt.Kategorie = tbKategorie.Text.CleanUp(0);
      vProdukt.Einheit = tbEinheit.Text.CleanUp(0);
      vProdukt.Ust = tbUst.EditValue.ToDecimal();
      // Example with Ust 0.19 and gross entry: 119 divided by 1.19 gives a stored net price of
      // 100. Without gross entry the value is stored as typed.
      vProdukt.Nettopreis = ((AppSettings.PreiseSindBrutto)
                              // When we have a Brutto input for Database we have to convert it into netto
                              ? Helpers.Divide(tbPreis.EditValue.ToDecimal(), vProdukt.Ust + vFaktor)
                              : tbPreis.EditValue.ToDecimal());
      vProdukt.Maximalerrabatt = tbMaximalerrabatt.EditValue.ToDecimal();
      vProdukt.Einkaufspreis = tbEinkaufspreis.EditValue.ToDecimal();
      vProdukt.Minimalpreis = tbMinimalpreis.EditValue.ToDecimal();
      vProdukt.Maximalpreis = tbMaximalpreis.EditValue.ToDecimal();
      vProdukt.Barcode = tbBarcode.Text;
      vProdukt.Gesperrt = chkGesperrt.IsChecked.GetValueOrDefault(false);
      vProdukt.Lager = chkLager.IsChecked.GetValueOrDefault(false);
      vProdukt.Bestand = tbBestand.EditValue.ToDecimal();
      vProdukt.Maximalbestand = tbMaximalbestand.EditValue.ToDecimal();
      vProdukt.Minimalbestand = tbMinimalbestand.EditValue.ToDecimal();
      vProdukt.Feld1 = tbFeld1.Text;
      vProdukt.Feld2 = tbFeld2.Text;
      vProdukt.Feld3 = tbFeld3.Text;
      vProdukt.Feld4 = tbFeld4.Text;
      vProdukt.Feld5 = tbFeld5.Text;
      vProdukt.Feld6 = tbFeld6.Text;
      vProdukt.Feld7 = tbFeld7.Text;
      vProdukt.Feld8 = tbFeld8.Text;
      vProdukt.Feld9 = tbFeld9.Text;
      vProdukt.Feld10 = tbFeld10.Text;
      vProdukt.Feld11 = tbFeld11.Text;
      vProdukt.Feld12 = tbFeld12.Text;
      vProdukt.Feld13 = tbFeld13.Text;
      vProdukt.Feld14 = tbFeld14.Text;
      vProdukt.Feld15 = tbFeld15.Text;
      vProdukt.Feld16 = tbFeld16.Text;
      vProdukt.Feld17 = tbFeld17.Text;
      vProdukt.Feld18 = tbFeld18.Text;
      vProdukt.Feld19 = tbFeld19.Text;
      vProdukt.Feld20 = tbFeld20.Text;
      vProdukt.Zahl1 = tbZahl1.EditValue.ToDecimal();
      vProdukt.Zahl2 = tbZahl2.EditValue.ToDecimal();
      vProdukt.Zahl3 = tbZahl3.EditValue.ToDecimal();
      vProdukt.Zahl4 = tbZahl4.EditValue.ToDecimal();
      vProdukt.Zahl5 = tbZahl5.EditValue.ToDecimal();
      vProdukt.Zahl6 = tbZahl6.EditValue.ToDecimal();
      vProdukt.Zahl7 = tbZahl7.EditValue.ToDecimal();
      vProdukt.Zahl8 = tbZahl8.EditValue.ToDecimal();
      vProdukt.Zahl9 = tbZahl9.EditValue.ToDecimal();
      vProdukt.Zahl10 = tbZahl10.EditValue.ToDecimal();
      vProdukt.Datum1 = tbDate1.EditValue.ToDateTime();
      vProdukt.Datum2 = tbDate2.EditValue.ToDateTime();
      vProdukt.Datum3 = tbDate3.EditValue.ToDateTime();
      vProdukt.Datum4 = tbDate4.EditValue.ToDateTime();
      vProdukt.Datum5 = tbDate5.EditValue.ToDateTime();
      vProdukt.Datum6 = tbDate6.EditValue.ToDateTime();
      vProdukt.Beschreibung = tbBeschreibung.Text;
      vProdukt.Kommentar = tbKommentar.Text;
      vProdukt.Staffelpreise = tbStaffelpreise.Text;
      // The image is stored only when Source is a BitmapImage; any other source, or a cleared
      // image, reaches BufferFromImage as null.
      vProdukt.Bild = Common.BufferFromImage(bildImage.Source as BitmapImage);
      // Price unit is parsed from the displayed text, unlike the other numbers, which use
      // EditValue.
      vProdukt.Preiseinheit = tbPreiseinheit.Text.ToDecimal();
      vProdukt.IstLohn = chkIstLohn.IsChecked.GetValueOrDefault(false);
      vProdukt.ASIN = tbASIN.EditValue?.ToString();
      vProdukt.GlobalID = tbGlobalID.Text;
      vProdukt.GlobalIDSchema = tbGlobalIDSchema.EditValue as string;

      return vProdukt;
    }

    public async Task RefreshAllKundenList()
    {
      // Reruns the supplier search with the current search box text and keeps the current
      // selection where possible.
      await SearchKunde(tbKundeSearch.Text);
    }

    public void SetNameFocus()
    {
      tbName.Focus();
    }

    private void UpdateHistoryGridBinding()
    {
      historieGrid?.GetBindingExpression(DataControlBase.ItemsSourceProperty)?.UpdateTarget();
    }

    private async Task SearchKunde(string pSearch)
    {
      // The previous override cursor is restored at the end rather than cleared, so a wait cursor
      // set by a calling handler survives this nested call.
      Cursor vLastCursor = Mouse.OverrideCursor;
      LBKundenSearch.IsWaitIndicatorVisible = true;

      try
      {
        Mouse.OverrideCursor = Cursors.Wait;
        var vSelectedItem = LBKundenSearch.SelectedItem as Kunde;
        var vKunden = new List<Kunde>();

        await Task.Run(() =>
        {
          // Filtering and searching run on a worker thread over the AppData customer cache,
          // keeping only suppliers and excluding status 200.
          IEnumerable<Kunde> vKundenAll = AppData.KundeList
              .Where(pX => pX.IstLieferant && pX.Status != (int)DokumentStatus.Deleted);
          vKunden = Helpers.SearchInKunde(pSearch, vKundenAll, AppSettings.SortKundenAbsteigend, false, true).ToList();
        });

        await Task.Delay(100);
        LBKundenSearch.ItemsSource = vKunden;

        if (vSelectedItem != null)
        {
          // The old selection is found again by ID among the new results; if no entry matches,
          // nothing is selected.
          LBKundenSearch.SelectedItem = vKunden.FirstOrDefault(pX => pX.ID == vSelectedItem.ID);
        }
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
      }
      finally
      {
        Mouse.OverrideCursor = vLastCursor;
        LBKundenSearch.IsWaitIndicatorVisible = false;
      }
    }

    private async void TbKundeSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        // Every text change starts a new search.
        await RefreshAllKundenList();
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

    private void BtnKundeSearchClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        // Clearing the text raises the search box's EditValueChanged, which reruns the search with
        // an empty term.
        tbKundeSearch.Text = string.Empty;
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
      }
    }

    private async void BtnAddAttachmentClick(object sender, EventArgs pEventArgs)
    {
      try
      {
        var vDialog = new OpenFileDialog()
        {
          Title = DokumentUserControlResource.BitteWählenSieEineDatei,
          Filter = SelteFen.AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
        };

        // Without a product, the file dialog is never shown.
        Produkt vCurrentProd = GetCurrentItem();
        if (vCurrentProd != null)
        {
          if (vDialog.ShowDialog() == true)
          {
            Mouse.OverrideCursor = Cursors.Wait;

            await AddAttachment(vDialog.FileName, vCurrentProd);

            // The product cache is refreshed after the write, so the reloaded list includes the
            // new attachment.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);
            await ReloadAttachmentList();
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

    private static async Task AddAttachment(string vFileName, Produkt pCurrentProd)
    {
      // Attachments are stored in one of two ways: in the database, as Anhang rows with type code
      // 3 holding the file bytes, or in the product's Anhang property, which the product update
      // then saves.
      if (AppSettings.SaveAttachmentsToDb)
      {
        var vAnhang = new Anhang()
        {
          Datum = DateTime.Now,
          Name = Path.GetFileName(vFileName),
          Value = File.ReadAllBytes(vFileName),
          Typ = 3
        };

        AnhangDal.AddAnhang(pCurrentProd, vAnhang);
      }
      else
      {
        pCurrentProd.Anhang = AttachmentControl.AppendAttachmentAnhangProperty(vFileName, pCurrentProd.Anhang, false);
        await ProduktDal.UpdateAsync(pCurrentProd);
      }
    }

    private async void AttachmentControl_OnDropFiles(object pSender, DragAndDropFilesEventArgs pE)
    {
      try
      {
        Produkt vCurrentDok = GetCurrentItem();
        if (vCurrentDok != null)
        {
          Mouse.OverrideCursor = Cursors.Wait;
          // Files are added one by one, and the cache refresh and list reload run once after all
          // of them; a failure stops at that file, while earlier files stay saved.
          foreach (string vFile in pE.Files)
            await AddAttachment(vFile, vCurrentDok);

          await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);
          await ReloadAttachmentList();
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

    private void BtnOpenAttachmentClick(object pSender, EventArgs pEventArgs)
    {
      try
      {
        Anhang vSelectedAnhang = AttachmentControl.GetCurrentAttachmentItem();

        if (vSelectedAnhang != null)
          AttachmentControl.OpenAttachment(vSelectedAnhang);
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    private async void BtnRemoveAttachmentClick(object sender, EventArgs pEventArgs)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        Produkt vCurrentProd = GetCurrentItem();
        Anhang vSelectedAnhang = AttachmentControl.GetCurrentAttachmentItem();

        if (vCurrentProd != null && vSelectedAnhang != null)
        {
          // The product is saved only when RemoveAttachment reports a change, but the cache
          // refresh and reload run in both cases.
          if (AttachmentControl.RemoveAttachment(vCurrentProd, vSelectedAnhang))
          {
            await ProduktDal.UpdateAsync(vCurrentProd);
          }

          await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);
          await ReloadAttachmentList();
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
    /// Restores layout and other custom settings stored in the specified XML file.
    /// </summary>
    public void RestoreLayoutFromXml()
    {
      try
      {
        // Each layout is restored only if its file exists, so a first run keeps the XAML defaults;
        // read errors are logged and ignored.
        if (File.Exists(ProduktUserControlSettingsK.GetSettingsPath()))
          dockLayoutManager.RestoreLayoutFromXml(ProduktUserControlSettingsK.GetSettingsPath());

        if (File.Exists(ProduktHistoryGridSettingsK.GetSettingsPath()))
          historieGrid.RestoreLayoutFromXml(ProduktHistoryGridSettingsK.GetSettingsPath());
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
      }
    }

    /// <summary>
    /// Saves current layout and other custom settings to the specified XML file
    /// </summary>
    public void SaveLayoutToXml()
    {
      try
      {
        // Both files are overwritten; an error on the first one skips the second.
        dockLayoutManager.SaveLayoutToXml(ProduktUserControlSettingsK.GetSettingsPath());
        historieGrid.SaveLayoutToXml(ProduktHistoryGridSettingsK.GetSettingsPath());
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
      }
    }

    private void BtnSelectLicenseKeysClick(object sender, RoutedEventArgs e)
    {
      try
      {
        // The old selection is dropped first, so an invalid or too large count leaves nothing
        // selected.
        LicensesGrid.UnselectAll();

        Mouse.OverrideCursor = Cursors.Wait;

        // Works only when the grid's source is a List<LicenseKey>; with any other source the
        // button does nothing.
        var vData = LicensesGrid.ItemsSource as List<LicenseKey>;
        if (vData != null)
        {
          int? vCount = NoOfKeysToBeSelected.Text.ToInteger();

          var vSelection = new List<LicenseKey>();
          if (vCount != null)
          {
            // Takes the first N unused keys in list order. A count that does not parse leaves
            // vSelection empty, and because comparing with null is false, nothing is selected and
            // no message is shown.
            vSelection = vData.Where(pX => pX.AlreadyUsed == false).Take(vCount.Value).ToList();
          }

          // Example: 5 requested with only 3 unused keys gives 3 < 5, so the user is told to
          // import more and no key is selected.
          if (vSelection.Count < vCount)
          {
            MessageBox.ShowInformation(SelteFen.AppDataSettings.Localization.AppSettings.NichtGenugKostenloseSchlüsselBitteImportiereMehr);
            return;
          }
          
          LicensesGrid.SelectedItems.Clear();
          foreach (LicenseKey vE in vSelection)
          {
            LicensesGrid.SelectedItems.Add(vE);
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

    private async void BtnImportLicenseKeysClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vDialog = new System.Windows.Forms.OpenFileDialog
        {
          Title = SelteFen.AppDataSettings.Localization.AppSettings.PleaseSelectTheImportFile,
          Filter = "Text Files | *.txt"
        };

        if (vDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
          return;
        }

        Mouse.OverrideCursor = Cursors.Wait;

        var vLicenseKeys = new List<LicenseKey>();

        // UTF-8 is the default, with byte order mark detection for other Unicode encodings.
        using (var vFs = File.OpenRead(vDialog.FileName))
        using (var vReader = new StreamReader(vFs, Encoding.UTF8, true, 128))
        {
          string vTxtLine;
          while ((vTxtLine = vReader.ReadLine()) != null)
          {
            // Everything from the first // is treated as a comment, so "ABC-123 // spare" keeps
            // "ABC-123 " before RemoveWhitespace; lines left empty are skipped.
            if (vTxtLine.Contains("//"))
            {
              vTxtLine = vTxtLine.Substring(0, vTxtLine.IndexOf("//"));
            }

            string vCleanTxtLine = vTxtLine.RemoveWhitespace();
            if (string.IsNullOrEmpty(vCleanTxtLine))
              continue;

            var vLicenseKey = LicenseKeyDal.CreateDefault();
            vLicenseKey.Key = vCleanTxtLine;
            // A product must be the DataContext here; otherwise this throws and the import is
            // reported as an error.
            vLicenseKey.ProduktID = GetCurrentItem().ID;

            // Duplicate lines are not filtered here; each one becomes its own key.
            vLicenseKeys.Add(vLicenseKey);
          }
        }

        // Keys are saved in one bulk call, only after the whole file is read, so a read error
        // saves none of them.
        await LicenseKeyDal.AddBulkAsync(vLicenseKeys);
        await AppData.RefreshAsync(AppData.CacheToRefresh.LicenceKeys);
        UpdateLicenceGridBinding();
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

    private void UpdateLicenceGridBinding()
    {
      // After a cache refresh, the grid re-reads LicenseKeys from the DataContext.
      LicensesGrid?.GetBindingExpression(
          DataControlBase.ItemsSourceProperty)?.UpdateTarget();
    }

    private void grid_CustomSummary(object pSender, CustomSummaryEventArgs pE)
    {
      // Only the AlreadyUsed total is computed here.
      if (((GridSummaryItem)pE.Item).FieldName != "AlreadyUsed")
      {
        return;
      }

      if (pE.IsTotalSummary)
      {
        if (pE.SummaryProcess == CustomSummaryProcess.Start)
        {
          // Start begins each pass, so counting always starts from zero.
          usedAlready = 0;
        }

        if (pE.SummaryProcess == CustomSummaryProcess.Calculate)
        {
          // FieldValue is cast to bool, so the column must not hold null. With 10 keys of which 4
          // are used, the total ends at 4, because TotalValue is set after each row.
          if ((bool)pE.FieldValue)
          {
            usedAlready++;
          }

          pE.TotalValue = usedAlready;
        }
      }
    }

    private async void BtnDeleteLicenseKeysClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var vSelectedItems = GetSelectedItems();
        if (vSelectedItems.Any())
        {
          Mouse.OverrideCursor = Cursors.Wait;

          await LicenseKeyDal.RemoveBulkAsync(vSelectedItems);
          await AppData.RefreshAsync(AppData.CacheToRefresh.LicenceKeys);
          UpdateLicenceGridBinding();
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

    private List<LicenseKey> GetSelectedItems()
    {
      // Falls back to the focused row when no rows are selected, and to an empty list when there
      // is neither; the delete button and both generate buttons use this.
      var vList = LicensesGrid.SelectedItems.Cast<LicenseKey>().ToList();
      if (vList.Count == 0)
      {
        var vList2 = new List<LicenseKey>();
        LicenseKey vCurrentLicenseKey = GetCurrentLicenseKeyItem();

        if (vCurrentLicenseKey != null)
        {
          vList2.Add(vCurrentLicenseKey);
        }

        return vList2;
      }

      return vList;
    }

    private LicenseKey GetCurrentLicenseKeyItem()
    {
      return LicensesGrid.GetFocusedRow() as LicenseKey;
    }

    private async void BtnGenerateInvClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        // Each key produces one document with one position.
        var vFakingItems = GetSelectedItems();
        // Added to Eliminate Dubs
        Dokument vFirstInvoice = null;
        foreach (LicenseKey vE in vFakingItems)
        {
          // The check runs against the cached key list. On the first used key the loop stops:
          // documents for earlier keys are already saved, and later keys are skipped.
          if (AppData.LicenseKeyList.LicenseKeyUsedAlready(vE))
          {
            MessageBox.ShowInformation(ProduktResource.TheLicenseKeyIsAlreadyInUse + vE.Key + "!");
            break;
          }

          // vFirstInvoice ends up holding the last created document; it only signals that at least
          // one document was created.
          Dokument vInvoice =
            vFirstInvoice =
              DokumentDal.CreatePhysical(DokumentTyp.Rechnung);

          // Each document gets status 1 and the current time.
          vInvoice.Status = (int)DokumentStatus.Offen;
          vInvoice.Datum = DateTime.Now;

          Produkt vCurrentProdukt = GetCurrentItem();
          // The position copies the product's data and carries the key; the key is then linked
          // back to the position by ID and saved after the position.
          Position vInvoiceItem = PositionDal.CreateDefault(vInvoice, 1);
          PositionDal.CopyFromProdukt(vInvoiceItem, vCurrentProdukt);
          vInvoiceItem.DokumentID = vInvoice.ID;
          vInvoiceItem.LicenseKey = vE.Key;
          vE.PositionID = vInvoiceItem.ID;

          PositionDal.UpdateWithLager(vInvoiceItem, DokumentTyp.Rechnung);
          await LicenseKeyDal.UpdateAsync(vE);
        }

        // A single refresh after the loop makes positions, documents and key usage visible
        // together.
        await AppData.RefreshAsync(AppData.CacheToRefresh.Position, 
          AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.LicenceKeys);
        UpdateLicenceGridBinding();

        if (vFirstInvoice != null)
        {
          AskAndOpenDokument(ControlType.RechnungenControl);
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
    /// Follows the same steps as BtnGenerateInvClick, but creates delivery notes and offers the
    /// delivery note view.
    /// </summary>
    private async void BtnGenerateLiefClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;

        var vFakingItems = GetSelectedItems();

        // Added to Eliminate Dubs
        Dokument vFirstInvoice = null;
        foreach (LicenseKey vE in vFakingItems)
        {
          if (AppData.LicenseKeyList.LicenseKeyUsedAlready(vE))
          {
            MessageBox.ShowInformation(ProduktResource.TheLicenseKeyIsAlreadyInUse + vE.Key + "!");
            break;
          }

          Dokument vInvoice =
            vFirstInvoice =
              DokumentDal.CreatePhysical(DokumentTyp.Lieferschein);

          vInvoice.Status = (int)DokumentStatus.Offen;
          vInvoice.Datum = DateTime.Now;

          Produkt vCurrentProdukt = GetCurrentItem();
          Position vInvoiceItem = PositionDal.CreateDefault(vInvoice, 1);
          PositionDal.CopyFromProdukt(vInvoiceItem, vCurrentProdukt);
          vInvoiceItem.DokumentID = vInvoice.ID;
          vInvoiceItem.LicenseKey = vE.Key;
          vE.PositionID = vInvoiceItem.ID;

          PositionDal.UpdateWithLager(vInvoiceItem, DokumentTyp.Rechnung);
          await LicenseKeyDal.UpdateAsync(vE);
        }

        await AppData.RefreshAsync(AppData.CacheToRefresh.Position, 
          AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.LicenceKeys);
        UpdateLicenceGridBinding();

        if (vFirstInvoice != null)
        {
          AskAndOpenDokument(ControlType.LieferscheineControl);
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
    /// The question text depends on the control type; only a Yes answer raises ShowControl with
    /// that type and ControlAction.ActionAlle.
    /// </summary>
    private void AskAndOpenDokument(ControlType pControlType)
    {
      MessageBoxResult dr;
      if (pControlType == ControlType.RechnungenControl)
      {
        dr = MessageBox.ShowQuestion(VertragWindowRes.WollenSieZurRechnungEnÖffnen, VertragWindowRes.RechnungEnErstellt);
      }
      else
      {
        dr = MessageBox.ShowQuestion(SelteFen.AppDataSettings.Localization.AppSettings.WollenSieZurLieferscheinEÖffnen, SelteFen.AppDataSettings.Localization.AppSettings.LieferscheinEErstellt);
      }
      if (dr == MessageBoxResult.Yes)
      {
        var vSE = new ShowEventsArgs()
        {
          ControlType = pControlType,
          Action = ControlAction.ActionAlle
        };

        ShowControl?.Invoke(this, vSE);
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Set from outside; when true, the next supplier tab reload first reruns the supplier search
    /// and then clears the flag.
    /// </summary>
    public bool NeedKundeListReload { get; set; }

    #endregion

    /// <summary>
    /// Both reloads check which tab is selected, so only the newly shown tab loads its list.
    /// </summary>
    private async void DetailTab_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
    {
      try
      {
        await ReloadLieferantenList();
        await ReloadAttachmentList();
      }
      catch (Exception vEx)
      {
        Common.HandleException(vEx);
        Common.ShowExceptionMessageBox(vEx);
      }
    }

    public async Task ReloadLieferantenList()
    {
      // Nothing loads while another tab is showing; switching to this tab triggers the load.
      if (Equals(this.detailTab?.SelectedItem, this.tabItemLieferanten))
      {
        IEnumerable<Kunde> vKunden = null;
        LBLieferanten.IsWaitIndicatorVisible = true;
        if (NeedKundeListReload)
        {
          Common.Dbg("RefreshAllKundenList 1");
          await RefreshAllKundenList();
          Common.Dbg("RefreshAllKundenList 2");
          NeedKundeListReload = false;
        }
        Produkt vCurrentItem = GetCurrentItem();
        vKunden = new List<Kunde>();
        await Task.Run(() =>
        {
          // Read on a worker thread; the result is null when no product is loaded.
          vKunden = vCurrentItem?.ProduktKundenList?.ToList();
        });
        await Task.Delay(100);
        // Assigned as DataContext because the list's ItemsSource binds to its DataContext.
        LBLieferanten.DataContext = vKunden;
        LBLieferanten.IsWaitIndicatorVisible = false;
      }
    }

    public async Task ReloadAttachmentList()
    {
      // Uses the same lazy pattern as the supplier list and loads only while the attachments tab
      // is selected.
      if (Equals(this.detailTab?.SelectedItem, this.LgAttachments))
      {
        this.AttachmentControl.IsWaitIndicatorVisible = true;
        Produkt vCurrentItem = GetCurrentItem();
        List<Anhang> vAttachments = new List<Anhang>();
        await Task.Run(() =>
        {
          // AnhaengeBinded is read off the UI thread; without a product the result is null.
          vAttachments = vCurrentItem?.AnhaengeBinded;
        });
        this.AttachmentControl.Attachments = vAttachments;
        await Task.Delay(100);
        this.AttachmentControl.IsWaitIndicatorVisible = false;
      }
    }
  }
}
