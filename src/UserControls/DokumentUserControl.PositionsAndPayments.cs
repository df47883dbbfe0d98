/*
 * Runs the document screen's commands for line items, payments, document status, cancellation
 * copies, print templates, print and PDF logging, and email. Each button handler is an async void
 * wrapper that shows a loading panel or wait cursor and awaits a Task method or data-layer call.
 * It passes exceptions to Common.HandleException and undoes its UI state in finally. Position
 * changes are written through PositionDal and shown again with RefreshPositionAndDokument, which
 * gets the affected product IDs so RefreshProduktsInView can reload their stock. Undo and redo
 * share _positionCommandManager and raise change notices for CanPositionUnDo and CanPositionReDo.
 * Document-level changes are saved and then reloaded with DataBindAsync.
 */
namespace SelteFen.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Editors.Settings;
    using DevExpress.XtraReports.UI;
    using AppDataSettings;
    using DAL;
    using DataAccessLogic;
    using Konfig;
    using Reports;
    using Reports.DataSources;
    using SubControls;
    using Windows;
    using MessageBox = Windows.MessageBox;

    public partial class DokumentUserControl
    {
        /// <summary>
        /// Reloads the given products from the data layer and swaps them into _produkteListe, so
        /// the product list shows stock as it is stored after a change. Does nothing when stock
        /// management is off or the ID list is null or empty. The reads run one after another on a
        /// thread-pool thread. The list is replaced only after the await, back on the calling
        /// thread, and only if at least one product was read.
        /// </summary>
        private async Task RefreshProduktsInView(List<int> pProdIds) 
        {
            if (AppSettings.UsesLager && pProdIds != null && pProdIds.Count > 0)
            {
                ProduktLB.IsWaitIndicatorVisible = true;

                List<Produkt> vProduktToBeUpdated = new();
                Produkt? vNewProdukt = null;

                await Task.Run(() =>
                {
                    foreach (int vProdId in pProdIds)
                    {
                        vNewProdukt = ProduktDataAccess.Get(vProdId);
                        vProduktToBeUpdated.Add(vNewProdukt);
                    }
                });

                if (vProduktToBeUpdated.Any())
                {
                    _produkteListe.ReplaceItems(vProduktToBeUpdated, true);
                }

                ProduktLB.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// Entry point for the delete button. The loading panel stays up for the whole delete and
        /// refresh, and any exception is shown in a message box. HideLoadingPanel and SetMouseNull
        /// always run afterwards, including after the early returns inside DoPositionDelete.
        /// </summary>
        private async void BtnPositionDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                await DoPositionDelete();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        /// <summary>
        /// Deletes the selected position, then selects a neighbouring position and refreshes the
        /// view. A Stückliste parent is deleted together with its children. Returns without doing
        /// anything when no document or position is selected.
        /// </summary>
        private async Task DoPositionDelete()
        {
            Common.Dbg("BtnPositionDeleteClick Start");
            BtnPositionDelete.SetCurrentValue(UIElement.IsEnabledProperty, false);

            Dokument? vCurrentItem = GetCurrentItem();
            if (vCurrentItem == null)
            {
                return;
            }

            Position? vPosition = positionenLb.SelectedItem as Position;
            if (vPosition == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;

            // Index is treated as 1-based throughout this file, so this is the Index of the
            // position that followed the deleted one. Example: deleting position 3 of 5 looks for
            // Index 4 afterwards.
            int vOldPosIndex = vPosition.Index + 1;

            var vPositionsToDelete = new List<Position>();
            vPositionsToDelete.Add(vPosition);

            //if position is a Stückliste Position we have to delete his children
            if (vPosition.IsStücklisteParent())
            {
                // Children are taken from the document's full PositionList and go into the same
                // delete call as the parent.
                List<Position> vChildrenForStücklistePos = vPosition.GetChildrenForStücklistePos(vCurrentItem.PositionList);
                vPositionsToDelete.AddRange(vChildrenForStücklistePos);
            }

            //nur damit man die Produkt in der tabelle update kann
            List<int>? vProduktIds = null;
            if (vPositionsToDelete.Any())
            {
                // Collects the product IDs of all positions being deleted, skipping positions
                // without a product, so the product list can show the stock change afterwards.
                IEnumerable<int> vIntResult = vPositionsToDelete
                    .Select(x => x.ProduktID)
                    .Where(x => x.HasValue)
                    .Select(x => x.Value);

                vProduktIds = new List<int>(vIntResult);
            }

            await Task.Delay(200);

            await PositionDal.DeletePhysicalAsync(vPositionsToDelete, vCurrentItem);

            List<Position>? vNewPositionsListe = vCurrentItem.PositionList;

            // Prefers the position with the old Index plus one. If none exists, for example when
            // the last position was deleted, it falls back to the highest Index. It falls back to
            // null when the document has no positions left.
            Position? vNewPositionAfterCopy = vNewPositionsListe.FirstOrDefault(pX => pX.Index == vOldPosIndex);
            if (vNewPositionAfterCopy == null)
            {
                vNewPositionAfterCopy = vNewPositionsListe.OrderBy(pX => pX.Index).LastOrDefault();
            }

            // The edit fields are cleared before the refresh, which then selects
            // vNewPositionAfterCopy, possibly null.
            ClearPositionControls();
            await RefreshPositionAndDokument(vCurrentItem, vNewPositionAfterCopy, vProduktIds);

            Common.Dbg("BtnPositionDeleteClick End");
        }

        /// <summary>
        /// Removes the customer link from the current document. The save and reload only happen
        /// when a customer is set, so a document without a customer is left untouched, though the
        /// loading panel still shows briefly.
        /// </summary>
        private async void BtnKundeZuordnungRemoveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument? vCurrentItem = GetCurrentItem();
                if (vCurrentItem == null)
                {
                    return;
                }

                ShowLoadingPanel();

                if (vCurrentItem.KundeID.HasValue)
                {
                    vCurrentItem.KundeID = null;
                    await DoSaveAndReload(false);
                }

            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);

            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Move-down button. Exceptions are shown in a message box, and SetMouseNull runs in every
        /// case because DoPositionHinunter sets the wait cursor.
        /// </summary>
        private async void BtnPositionHinunterClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DoPositionHinunter();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);

            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Swaps the selected position with the one below by exchanging their Index values and
        /// writing both in one bulk update. Because Index is 1-based,
        /// vPositionListe[vPosition.Index] is the next position. Example: with 5 positions and the
        /// third selected, the fourth gets Index 3 and the selected one gets Index 4. With the
        /// fifth selected, the condition fails and nothing changes.
        /// </summary>
        private async Task DoPositionHinunter()
        {
            Common.Dbg("BtnPositionHinunterClick Start");

            Dokument? vCurrentItem = GetCurrentItem();
            if (vCurrentItem == null)
            {
                return;
            }

            var vPositionListe = positionenLb.ItemsSource as List<Position>;
            if (vPositionListe == null)
            {
                return;
            }

            Position? vPosition = positionenLb.SelectedItem as Position;
            if (vPosition == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;

            //wenn nicht letzter
            if (vPosition.Index < vPositionListe.Count)
            {
                // Runs before the indices are changed and written, so unsaved edits are dealt with
                // ahead of the refresh that follows.
                await AskSaveIfDirty(false, false);

                Position vNextPosition = vPositionListe[vPosition.Index];
                vNextPosition.Index = vPosition.Index;
                vPosition.Index++;

                await PositionDal.UpdateBulkAsync(new[] { vNextPosition, vPosition });

                // Only the moved position's product is passed on for the stock refresh, not the
                // neighbour's.
                List<int>? vProduktIds = null;
                if (vPosition.ProduktID != null)
                {
                    vProduktIds = new List<int> { vPosition.ProduktID.Value };
                }

                await RefreshPositionAndDokument(vCurrentItem, vPosition, vProduktIds);
            }

            Common.Dbg("BtnPositionHinunterClick End");

        }

        private async void BtnPositionHinaufClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DoPositionHinauf();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);

            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Mirror of DoPositionHinunter: swaps the selected position with the one above.
        /// vPositionListe[vPosition.Index - 2] is the previous position because Index is 1-based.
        /// Example: with Index 3 selected, it takes Index 2 and the position in list slot 1 takes
        /// Index 3. The first position (Index 1) cannot move up. The wait cursor is set before the
        /// selection checks, so the early returns also rely on SetMouseNull in the caller.
        /// </summary>
        private async Task DoPositionHinauf()
        {
            Common.Dbg("BtnPositionHinaufClick Start");
            Mouse.OverrideCursor = Cursors.Wait;

            Dokument? vCurrentItem = GetCurrentItem();
            if (vCurrentItem == null)
            {
                return;
            }

            var vPositionListe = positionenLb.ItemsSource as List<Position>;
            if (vPositionListe == null)
            {
                return;
            }

            Position? vPosition = positionenLb.SelectedItem as Position;
            if (vPosition == null)
            {
                return;
            }

            //Mindestens 2. Position sonst ght nichts
            if (vPosition.Index > 1)
            {
                await AskSaveIfDirty(false, false);

                Position vPreviousPosition = vPositionListe[vPosition.Index - 2];
                vPreviousPosition.Index = vPosition.Index;
                vPosition.Index--;

                await PositionDal.UpdateBulkAsync(new[] { vPreviousPosition, vPosition });

                List<int>? vProduktIds = null;
                if (vPosition.ProduktID != null)
                {
                    vProduktIds = new List<int> { vPosition.ProduktID.Value };
                }

                await RefreshPositionAndDokument(vCurrentItem, vPosition, vProduktIds);
            }

            Common.Dbg("BtnPositionHinaufClick End");
        }

        /// <summary>
        /// Undoes the last position edit. When no redo entry exists yet, the current control values
        /// are first queued as a redo entry, so redo can return to them. This works because
        /// QueuePositionReDo reads the controls before MapPositionToControls shows the undone
        /// values. When the undo stack is empty afterwards, the form counts as unchanged and
        /// _isDirty is reset.
        /// </summary>
        private void BtnPositionUnDo(object pSender, RoutedEventArgs pE)
        {

            Position vCurrentPosition;

            if (CanPositionUnDo && !CanPositionReDo)
            {
                vCurrentPosition = _positionCommandManager.UndoWithoutReDo();
                QueuePositionReDo();
            }
            else
            {
                vCurrentPosition = _positionCommandManager.Undo();
            }

            if (vCurrentPosition != null)
            {
                MapPositionToControls(vCurrentPosition, false);
            }

            NotifyPositionChanged();

            if (!CanPositionUnDo)
            {
                _isDirty = false;
            }
        }
        /// <summary>
        /// Redoes a position edit. When no undo entry exists, the control values are queued as an
        /// undo entry after ReDoWithoutUnDo and before the redone values are shown, so a later undo
        /// can restore them. Unlike undo, this does not touch _isDirty.
        /// </summary>
        private void BtnPositionReDo(object pSender, RoutedEventArgs pE)
        {
            Position vCurrentPosition;

            if (!CanPositionUnDo && CanPositionReDo)
            {
                vCurrentPosition = _positionCommandManager.ReDoWithoutUnDo();
                QueuePositionUnDo();
            }
            else
            {
                vCurrentPosition = _positionCommandManager.Redo();
            }

            if (vCurrentPosition != null)
            {
                MapPositionToControls(vCurrentPosition, false);
            }
            NotifyPositionChanged();
        }

        /// <summary>
        /// Snapshots the position edit controls into a new Position and pushes it as an undo entry.
        /// It only acts when dgSteps has SelectedTabIndex 1. On any other tab nothing is queued.
        /// </summary>
        private void QueuePositionUnDo()
        {
            if (dgSteps.SelectedTabIndex == 1)
            {
                var vPosition = new Position();
                MapPositionFromControls(vPosition, true);

                _positionCommandManager.QueueUnDo(vPosition);
                NotifyPositionChanged();
            }
        }

        /// <summary>
        /// Same as QueuePositionUnDo but for the redo stack, with the same tab restriction.
        /// </summary>
        private void QueuePositionReDo()
        {
            if (dgSteps.SelectedTabIndex == 1)
            {
                var vPosition = new Position();
                MapPositionFromControls(vPosition, true);

                _positionCommandManager.QueueReDo(vPosition);
                NotifyPositionChanged();
            }
        }

        /// <summary>
        /// Raises change notices for both flags so anything bound to them reads them again after
        /// the stacks change.
        /// </summary>
        private void NotifyPositionChanged()
        {
            NotifyPropertyChanged("CanPositionUnDo");
            NotifyPropertyChanged("CanPositionReDo");
        }

        /// <summary>
        /// Records a payment. The document is saved first so the payment dialog works on stored
        /// data, then ZahlungWindow is shown modally. Only when the dialog returns true is the list
        /// reloaded with the Buchung cache refreshed, and a print entry and print dialog added on
        /// request. Exceptions here go only to Common.HandleException, with no message box.
        /// </summary>
        private async void BtnZahlungClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vWindow = Window.GetWindow(this);
                if (vWindow == null)
                {
                    return;
                }

                Dokument? vDokument = GetCurrentItem();
                if (vDokument == null)
                {
                    return;
                }

                await SaveDokument(vDokument, false);

                var vDialog = new ZahlungWindow { Owner = Window.GetWindow(this) };
                vDialog.DataBind(vDokument);
                var vDialogResult = vDialog.ShowDialog();

                // Brings the owner window back to the front after the modal dialog closes.
                vWindow.Activate();

                ShowLoadingPanel();

                if (vDialogResult == true)
                {
                    bool vUseDruck = vDialog.UseDruck;

                    if (vUseDruck)
                    {
                        // The print history entry is written before the reload, so the reloaded
                        // document already contains it.
                        await DokumentDal.WriteHistorieAsync(vDokument, Constants.Druck);
                    }

                    // The selected position is captured before DataBindAsync and restored
                    // afterwards by SetPosition.
                    Position? vPosition = GetCurrentPosition();

                    await DataBindAsync(true, vDokument.ID, false, false, AppData.CacheToRefresh.Buchung);

                    SetPosition(vPosition);

                    if (vUseDruck)
                    {
                        // The report uses the document type's template and a data source holding
                        // one report document generated from vDokument. It is rendered and filled
                        // through SetReportData, then offered in the print dialog. StartPrint1 is
                        // attached before the dialog opens.
                        XtraReport vReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                        ReportDokumentDataSource vReportDokumentDataSource = new ReportDokumentDataSource
                        {
                            vDokument.GenerateReportDokument(true, true)
                        };

                        vReport.DataSource = vReportDokumentDataSource;
                        vReport.CreateDocument();

                        ReportHelper.SetReportData(vDokument, vReport);

                        using var vTool = new ReportPrintTool(vReport, false);
                        vTool.PrintingSystem.StartPrint += StartPrint1;

                        vTool.PrintDialog();

                    }

                }

                Keyboard.Focus(tbSearch);

            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Marks the current document as paid. The next two status buttons differ only in the
        /// status passed to SetDokumentStatus. Exceptions are not shown in a message box.
        /// </summary>
        private async void BtnAlsBezahltClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SetDokumentStatus(DokumentStatus.Bezahlt);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                SetMouseNull();
            }
        }

        private async void BtnAlsUnbezahltClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SetDokumentStatus(DokumentStatus.Offen);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                SetMouseNull();
            }
        }

        private async void BtnAlsStorniertClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SetDokumentStatus(DokumentStatus.Storniert);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Creates a cancellation copy for each selected document. A yes/no question comes first
        /// and also offers a checkbox for changing stock.
        /// </summary>
        private async void BtnStornoAsNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument[] vSelectedDoks = GetSelectedItems(false).ToArray();
                if (vSelectedDoks.Any())
                {
                    string vQuestionText = Localization.DokumentUserControlResource.AreYouSure.ToStringWithNewLine();
                    // When more documents are selected than AppSettings.MaxDokumentInQuestionBox,
                    // the question lists the first Max minus 1 names, a line of dots, the last
                    // name and the total. Example: with Max 5 and 12 selected, it lists documents
                    // 1 to 4, dots, document 12, then Overall 12.
                    if (vSelectedDoks.Length > AppSettings.MaxDokumentInQuestionBox)
                    {
                        //add the less doks to the message
                        for (int i = 0; i < AppSettings.MaxDokumentInQuestionBox - 1; i++)
                        {
                            Dokument vDokument = vSelectedDoks[i];
                            vQuestionText += vDokument.Name + "\n";
                        }
                        //few dots
                        vQuestionText += "...\n";
                        //and the last Dokument
                        vQuestionText += vSelectedDoks[vSelectedDoks.Length - 1].Name + "\n\n";
                        //and the overall number
                        vQuestionText += Localization.DokumentUserControlResource.Overall + vSelectedDoks.Length;

                    }
                    else //add all doks in the query
                    {
                        //add name of each Dokument to the Message box
                        foreach (Dokument vSelectedDok in vSelectedDoks)
                        {
                            vQuestionText += vSelectedDok.Name + "\n";
                        }
                    }

                    vQuestionText += Environment.NewLine + Localization.DokumentUserControlResource.WantToStornieren;
                    var vMsgRes = new MessageBox(Window.GetWindow(this), vQuestionText, Localization.DokumentUserControlResource.CreateStornoDokuments, "", MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.Yes);
                    // The checkbox starts from AppSettings.ChangeStock. Its value is saved back
                    // only when it is not null, and the saved setting then controls both the copy
                    // and the stock refresh.
                    if (vMsgRes.ShowQuestionWithCheckBox(Localization.DokumentUserControlResource.LagerVerändern, AppSettings.ChangeStock, true, _currentDokumentTyp) == MessageBoxResult.Yes)
                    {
                        if (vMsgRes.CbxIsChecked != null)
                        {
                            AppSettings.ChangeStock = vMsgRes.CbxIsChecked.Value;
                            AppSettings.Save();
                        }

                        ShowLoadingPanel();
                        Mouse.OverrideCursor = Cursors.Wait;
                        //we want to copy all Items
                        foreach (var vSelectedDok in vSelectedDoks)
                        {
                            Dokument vNewDok = await DokumentDal.CreatePhysicalAsync(vSelectedDok.DokumentTyp);

                            await DokumentDal.CopyDokPlain(vSelectedDok, vNewDok, vNewDok.DokumentTyp, true, true, true, false, doPosPreisCopy: true, generateUID: true, changeSock: AppSettings.ChangeStock);

                            vNewDok.SetStatus(DokumentStatus.Storniert);
                            vSelectedDok.SetStatus(DokumentStatus.Storniert);

                            vNewDok.Referenz = vSelectedDok.Name;
                            vSelectedDok.Referenz = vNewDok.Name;

                            //turn position to minus, so that it gets recalculated
                            vNewDok.Calc(true);

                            await DokumentDal.UpdateAsync(new List<Dokument> { vNewDok, vSelectedDok });
                        }

                        // Reloads the list and selects the first of the selected documents, which
                        // is never empty here.
                        await DataBindAsync(true, vSelectedDoks?.First()?.ID, true);

                        if (AppSettings.ChangeStock)
                        {
                            // Product IDs come from the positions of the original documents.
                            // Positions without a product are skipped.
                            var vProdIds = vSelectedDoks.SelectMany(x => x.PositionList).Select(y => y.ProduktID).Where(x => x.HasValue).Select(z => z.Value).ToList();
                            await RefreshProduktsInView(vProdIds);
                        }
                    }
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);

            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Opens the report designer for the current document type with the current report's data
        /// source. It then reads the template again so edits saved in the designer show in the
        /// details preview. The combo box is rebuilt, and the report name shown before is selected
        /// again by its text.
        /// </summary>
        private async void BtnEditVorlageDetailsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
  
                string vReportName = cbReportName.DisplayText;

                ReportHelper.LoadReportDesigner(_currentDokumentTyp, _currentReport.DataSource);

                _currentReport = ReportHelper.ReadReport(_currentDokumentTyp, true);
                detailsVorschau.InitReport(_currentReport);
                
                await RefreshReport(GetCurrentItem());

                InitReportCb(false);
                cbReportName.SelectedItem = vReportName;

            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                SetMouseNull();
            }
        }


        /// <summary>
        /// When _previewDokument is false, this opens the designer for the template chosen in
        /// cbReportName and refreshes the preview report and combo box. Otherwise it edits the
        /// document type's template like BtnEditVorlageDetailsClick, but with no data source.
        /// </summary>
        private async void BtnEditVorlageVorschauClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (!_previewDokument)
                {
                    string vReportName = cbReportName.DisplayText;
                    string vReportPath = CurrentVorschauReportName;


                    // With no name in the combo box, path and name come from the current report's
                    // Tag. The file name becomes the path, and the name is that file name without
                    // ".repx" and without AppSettings.FilterDokumente. Example: a Tag ending in
                    // ABC.repx gives the path ABC.repx and, before the filter text is removed, the
                    // name ABC.
                    if (string.IsNullOrWhiteSpace(vReportName) || vReportName == String.Empty)
                    {
                        string? vOldName = Path.GetFileName(_currentReport?.Tag.ToNullString());
                        vReportPath = vOldName;

                        vReportName = vOldName.Replace(".repx", "").Replace(AppSettings.FilterDokumente, "");
                    }

                    XtraReport vReport = await GetReport(vReportPath, new[] { GetCurrentItem() });

                    ReportDokumentDataSource vReportDokumentDataSource = await GetReportDataSource(new[] { GetCurrentItem() });
                    ReportHelper.LoadReportDesigner(vReportPath.GetVorlagenPath(true), vReportName, vReportDokumentDataSource, vReport);

                    reportVorschau.InitReport(vReport);

                    await vReport.CreateDocumentAsync();

                    InitReportCb(true);
                    cbReportName.SelectedItem = vReportName;
                }
                else
                {
                    ReportHelper.LoadReportDesigner(_currentDokumentTyp, null);
                    _currentReport = ReportHelper.ReadReport(_currentDokumentTyp, true);

                    detailsVorschau.InitReport(_currentReport);
                    await RefreshReport(GetCurrentItem());

                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Runs after a PDF export from the details preview. It writes a "PDF" history entry
        /// synchronously and reloads the document so the entry appears. Does nothing without a
        /// current document.
        /// </summary>
        private async void DetailsVorschauNotifyPdf(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument? vDokument = GetCurrentItem();
                if (vDokument == null)
                {
                    return;
                }

                ShowLoadingPanel();

                DokumentDal.WriteHistorie(vDokument, "PDF");
                await DataBindAsync(true, vDokument.ID);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Same as the PDF handler, but logs a print with Constants.Druck.
        /// </summary>
        private async void DetailsVorschauNotifyPrint(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument? vDokument = GetCurrentItem();
                if (vDokument == null)
                {
                    return;
                }

                ShowLoadingPanel();

                DokumentDal.WriteHistorie(vDokument, Constants.Druck);
                await DataBindAsync(true, vDokument.ID);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);

            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Emails only the current document using the document type's template, and passes the
        /// event arguments on to GenerateAndSendEmail.
        /// </summary>
        private async void BtnSendMailClick(object pSender, SendMailRoutedEventArgs pE)
        {
            try
            {
                var vDokuments = new List<Dokument> { GetCurrentItem() };
                await GenerateAndSendEmail(ReportHelper.ReadReport(_currentDokumentTyp, true), vDokuments, pE);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);
            }
        }
        /// <summary>
        /// Emails all selected documents with the document type's template. A new
        /// SendMailRoutedEventArgs is passed because this handler receives plain RoutedEventArgs.
        /// </summary>
        private async void BtnSendMailAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await GenerateAndSendEmail(ReportHelper.ReadReport(_currentDokumentTyp, true), GetSelectedItems(false), new SendMailRoutedEventArgs());
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);

            }
        }
        /// <summary>
        /// Emails from the preview using the template named by CurrentVorschauReportName. With
        /// ceOnlySelected unchecked or null, only the current document is sent. When it is checked,
        /// all selected documents are sent.
        /// </summary>
        private async void BtnSendMailVorschauClick(object pSender, SendMailRoutedEventArgs pE)
        {
            try
            {
                var SelectedDoks = !ceOnlySelected.IsChecked.GetValueOrDefault(false) ? new List<Dokument> { GetCurrentItem() } : GetSelectedItems(false);

                var vReport = ReportHelper.ReadReport(CurrentVorschauReportName.GetVorlagenPath(true), CurrentVorschauReportName, _currentDokumentTyp);
                await GenerateAndSendEmail(vReport, SelectedDoks, pE);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException, true);
                Common.ShowExceptionMessageBox(vException);
            }
        }
    }
}
