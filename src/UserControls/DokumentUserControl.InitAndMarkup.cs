/*
 * Runs the document screen for one document type at a time, keeping a line item's sale price and
 * markup in step and tracking unsaved edits. The edit handlers for tax, discount, markup and price
 * react mainly to user input and set _isDirty or queue undo steps, then rebuild the shown line
 * through RenewPositionDisplayText. Where one field is written from another, the target's handler
 * is detached during the write so the two calculations cannot trigger each other. Init maps the
 * control type to a document type, sets up the collection view once, creates any requested
 * document, loads data sources, picks panel and focus, and binds. Changing the current document
 * refreshes texts, attachments, totals and report, and AskSaveIfDirty reads _isDirty before work
 * is discarded.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.XPath;
using System.Xml.Xsl;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SelteFen.Konfig;
using AppDataSettings = SelteFen.AppDataSettings;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using Common = SelteFen.Konfig.Common;
using SelteFen.UserControls.Localization;
using Action = System.Action;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for DokumentUserControl.xaml
    /// </summary>
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {
        #region EditValueChanged

        /// <summary>
        /// Derives the markup as a fraction from the sale price and purchase price, for example 150
        /// / 100 - 1 = 0.5. It does nothing when the purchase price is null or zero, so the markup
        /// field keeps its old value instead of dividing by zero. A null sale price writes a null
        /// markup.
        /// </summary>
        private void SettbAufschlag(decimal? pPreis, decimal? pPositionEinkaufspreis)
        {
            decimal vFaktor = 1;
            if (pPositionEinkaufspreis != null && pPositionEinkaufspreis != 0)
            {
                decimal? vAufschlag = (pPreis
                                       / pPositionEinkaufspreis) - vFaktor;

                // The markup handler is detached while writing, because with ckKalkulation checked
                // it would recompute and round the price from this markup and overwrite the value
                // the user just entered.
                tbAufschlag.EditValueChanged -= TbAufschlagEditValueChanged;
                tbAufschlag.EditValue = vAufschlag;
                tbAufschlag.EditValueChanged += TbAufschlagEditValueChanged;
            }
        }

        /// <summary>
        /// Marks the document dirty only for changes made while the tax combo has keyboard focus,
        /// so values set in code by mapping or binding never count as user edits. The line display
        /// is rebuilt on every focused change, even when the dirty check is skipped.
        /// </summary>
        private void TbUstEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                // The wait cursor is cleared in finally by SetMouseNull, which also runs on the
                // early return in design mode.
                Mouse.OverrideCursor = Cursors.Wait;

                if (DesignerProperties.GetIsInDesignMode(this)) { return; }
                if (pSender is ComboBoxEdit vComBobEdit && vComBobEdit.IsKeyboardFocusWithin)
                {
                    // When CheckIfProduktTabAndNoSelectedPosition is true, the change is not
                    // counted as unsaved, but the display is still renewed below.
                    bool vCheckIfProduktTabAndNoSelectedPosition = CheckIfProduktTabAndNoSelectedPosition();

                    if (!vCheckIfProduktTabAndNoSelectedPosition)
                    {
                        // Values are compared as text, so a re-entry of the same value leaves the
                        // flag alone. The next check covers a first value after null. A change to
                        // null never marks the document dirty.
                        if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
                        {
                            _isDirty = true;
                        }
                        if (pE.OldValue == null && pE.NewValue != null)
                        {
                            _isDirty = true;
                        }

                    }

                    RenewPositionDisplayText();
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Same dirty rules as the tax handler, but the discount field is a TextEdit and the line
        /// display is rebuilt only when the second step tab is selected.
        /// </summary>
        private void TbRabattEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (DesignerProperties.GetIsInDesignMode(this)) { return; }
                if (pSender is TextEdit vTextEdit && vTextEdit.IsKeyboardFocusWithin)
                {
                    bool vCheckIfProduktTabAndNoSelectedPosition = CheckIfProduktTabAndNoSelectedPosition();

                    if (!vCheckIfProduktTabAndNoSelectedPosition)
                    {
                        if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
                        {
                            _isDirty = true;
                        }
                        if (pE.OldValue == null && pE.NewValue != null)
                        {
                            _isDirty = true;
                        }

                    }
                    // On other tabs the discount is stored without rebuilding the line display.
                    if (dgSteps.SelectedTabIndex == 1)
                    {
                        RenewPositionDisplayText();
                    }
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Unlike the tax and discount handlers there is no keyboard-focus check, so any change to
        /// the markup, including one made in code, recalculates the price. This is why
        /// SettbAufschlag detaches this handler while writing.
        /// </summary>
        private void TbAufschlagEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (DesignerProperties.GetIsInDesignMode(this)) { return; }
                // With automatic calculation switched off, the markup is kept as entered and the
                // price is left untouched.
                if (ckKalkulation.IsChecked != true)
                {
                    return;
                }
                CalcAufschlagPrice();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                SetMouseNull();
            }
        }
        /// <summary>
        /// Computes the sale price as purchase price × (1 + markup), then adds tax when prices are
        /// gross, and rounds to the configured price decimals. For example, purchase 80 and markup
        /// 0.25 give 100, and with a tax of 0.2 they give 120. A null markup counts as 0, and a
        /// null purchase price yields null, which is written as 0.
        /// </summary>
        private void CalcAufschlagPrice()
        {
            decimal vFaktor = 1;
            decimal? vPositionAufschlagProzent = tbAufschlag.EditValue.ToDecimal();

            //muss zuerst berechnet werden! sonst Probleme bei Rundungen bei ckKalkulation
            decimal? vPreisMitAufschlag = null;
            decimal? vPositionEinkaufspreis = tbEinkaufspreis.EditValue.ToDecimal();

            vPreisMitAufschlag = vPositionEinkaufspreis * (vFaktor + (vPositionAufschlagProzent ?? 0));

            if (AppDataSettings.AppSettings.PreiseSindBrutto)
            {
                Ust vSelectedUst = cbUst.SelectedItem as Ust;
                // The tax of the selected item is used as a fraction in 1 + rate, and 0 under the
                // no-VAT toggle. Without a selection the application's default rate applies.
                decimal? vUst = tbKeineUSt.IsChecked == true ? 0 : (vSelectedUst != null ? vSelectedUst.Prozent : AppSettings.StandardUst);

                vPreisMitAufschlag = vPreisMitAufschlag * (vFaktor + vUst);
            }

            // The price handler is detached so that writing the computed price does not run it in
            // turn.
            tbPreis.EditValueChanged -= TbPreisEditValueChanged;
            tbPreis.EditValue = Math.Round(vPreisMitAufschlag ?? 0, AppSettings.NachkommastellenPreis);
            tbPreis.EditValueChanged += TbPreisEditValueChanged;

            // Rebuilds the line display so that derived values match the new price.
            RenewPositionDisplayText();
        }

        /// <summary>
        /// Runs before a value is committed and records an undo step for the line. It does not set
        /// _isDirty itself. Only editors with keyboard focus count, so values set in code leave the
        /// undo history unchanged. Errors are logged but, unlike the other handlers, no message box
        /// is shown, and the cursor is not changed.
        /// </summary>
        private void MarkAsDirtyEditValueChanging(object pSender, EditValueChangingEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            try
            {
                TextEdit vTextEdit = pSender as TextEdit;
                if (vTextEdit != null)
                {
                    // A text editor queues a step only when the text really changes or goes from
                    // null to a value.
                    if (vTextEdit.IsKeyboardFocusWithin)
                    {
                        if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
                        {
                            QueuePositionUnDo();
                        }
                        if (pE.OldValue == null && pE.NewValue != null)
                        {
                            QueuePositionUnDo();
                        }
                    }
                }

                CheckEdit vCheckEdit = pSender as CheckEdit;
                if (vCheckEdit != null)
                {
                    // A checkbox queues a step on any focused toggle, without comparing values.
                    if (vCheckEdit.IsKeyboardFocusWithin)
                    {
                        QueuePositionUnDo();
                    }

                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
        }

        #endregion

        #region Action Logic

        /// <summary>
        /// Renews and displays the position details based on the controls. </summary>
        /// <param name="pSetStaffelpreis"> set all staffel preis. </param>
        private Position RenewPositionDisplayText(bool pSetStaffelpreis = false)
        {
            // A fresh Position is filled from the current control values and mapped straight back,
            // so derived fields are recalculated and shown consistently. The returned Position is
            // new and not attached to the current document. pSetStaffelpreis is passed on to the
            // mapping back.
            Position vPosition = new Position();
            MapPositionFromControls(vPosition, true);
            MapPositionToControls(vPosition, pSetStaffelpreis);

            return vPosition;
        }

        /// <summary>
        /// Returns true only when the user chose Yes and position and document were saved. It
        /// returns false when there is no current document, no unsaved change, on No, on Cancel, or
        /// after a logged exception. No clears _isDirty, so the edits no longer cause a prompt,
        /// while Cancel keeps the flag set. pShowCancel decides whether Cancel is offered.
        /// </summary>
        private async Task<bool> AskSaveIfDirty(bool pShowCancel = false, bool pDataBind = true)
        {
            try
            {
                Dokument vDok = GetCurrentItem();
                if (vDok == null)
                {
                    return false;
                }

                if (_isDirty)
                {
                    // The question dialog helper is run through Task.Run and awaited before
                    // anything is saved.
                    var vResult = await Task.Run(() => Konfig.Helpers.GetQuestionSaveResult(pShowCancel));
                    if (vResult == MessageBoxResult.Yes)
                    {
                        ShowLoadingPanel();
                        // The position is saved before the document, so the document is stored
                        // with its current line item.
                        await SavePosition();
                        await SaveDokument(GetCurrentItem());
                        if (pDataBind)
                        {
                            // The flag is cleared before rebinding the same document and product
                            // by ID, and again afterwards, which also covers the case where
                            // pDataBind is false.
                            _isDirty = false;
                            await DataBindAsync(true, vDok.ID, true, false);
                            await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
                        }
                        _isDirty = false;
                        HideLoadingPanel();

                        return true;

                    }
                    if (vResult == MessageBoxResult.No)
                    {
                        _isDirty = false;
                        return false;
                    }
                    if (vResult == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }

            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                HideLoadingPanel();
                Common.ShowExceptionMessageBox(exception);
            }

            return false;
        }

        #endregion

        #region public/lifecycle

        public bool IsRecycleBinActive
        {
            // Read from the recycle panel's visibility. No separate flag is kept.
            get { return wpRecyclePanel.Visibility == Visibility.Visible; }
        }

        public bool CanPositionUnDo
        {
            // Delegates to the line-item command manager, whose history is filled through
            // QueuePositionUnDo.
            get { return _positionCommandManager.CanUnDo; }
        }

        public bool CanPositionReDo
        {
            get { return _positionCommandManager.CanReDo; }
        }

        /// <summary>
        /// Entry point each time the screen is shown. A null argument keeps the previous control
        /// type and document ID and only reloads. The order matters: the document type is set
        /// before sorting, layout and reports; new documents are created before data sources and
        /// binding, so their ID can be selected at the end.
        /// </summary>
        public async Task Init(ShowEventsArgs pShowEventsArgs)
        {
            ShowLoadingPanel();
            int? vOpenId = null;

            if (pShowEventsArgs != null)
            {
                _controlType = pShowEventsArgs.ControlType;
                var vAction = pShowEventsArgs.Action;
                vOpenId = pShowEventsArgs.OpenId;
                Common.Dbg($"Init: {_controlType} Action={vAction}");
            }

            if (!_isInit)
            {
                // The view over _dokumenteList and its change handlers are created only on the
                // first call, so later calls reuse them and do not attach the handlers twice.
                this.DataContext = _view = new ListCollectionView(_dokumenteList) { };
                _view.CurrentChanging += ViewCurrentChanging;
                _view.CurrentChanged += ViewCurrentChanged;

                _isInit = true;
            }
            Common.Dbg("Init Start");

            Common.Dbg("Spellchecker Start");
            //Spellchecker initialize //hier nur aufrufen wenn es nicht bereits aufgerufen wurde
            if (!rtfKopftext.IsSpellCheckerSet())
            {
                // Reading RechtschreibChecker.Spellchecker on a pool thread loads the checker
                // without blocking Init. The continuation attaches it to the four editors on the
                // UI thread through the current synchronization context. The task is not awaited,
                // and only the header editor's state is checked before starting.
                _ = Task.Run(() =>
                {
                    var vSpellchecker = RechtschreibChecker.Spellchecker;
                }).ContinueWith((t) =>
                {
                    rtfKopftext.SetSpellChecker();
                    rtfHaupttext.SetSpellChecker();
                    rtfExtratext.SetSpellChecker();
                    rtfSchlusstext.SetSpellChecker();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            Common.Dbg("Spellchecker Ende");

            SetCurrentDokTyp(_controlType);

            // E-invoices are ordered by their own sorter, and every other type uses
            // DokumentSorter.
            if (_currentDokumentTyp == DokumentTyp.ERechnung)
            {
                _view.CustomSort = new ERechnungUserControl.DokumentERechnungSorter();
            }
            else
            { 
                _view.CustomSort = new DokumentSorter();
            }

            SetAttachmentControlPath();

            if (prevDokumentTyp != null && prevDokumentTyp == _currentDokumentTyp)
            {
                //btnÖffnen geklickt => nichts machen, da vist nimmer übergeben wird
            }
            else
            {
                // Control names and the saved layout are applied only on the first call or when
                // the document type changes. prevDokumentTyp records the type they were applied
                // for.
                InitControlNames(_controlType);
                prevDokumentTyp = _currentDokumentTyp;
                Common.Dbg("InitControlNames");

                RestoreLayout(_controlType);
                Common.Dbg("RestoreLayout ");
            }

            Common.Dbg("CheckVisibility 1");
            CheckVisibility();
            Common.Dbg("CheckVisibility 2");

            // Search filters and grid selection are reset before the caller's dates and status
            // filters are applied below.
            await ResetSearchFilters(false);
            mainDataGrid.UnselectAll();
            Common.Dbg("ResetSearchFilters");

            NotifyPositionChanged();
            Common.Dbg("NotifyPositionChanged");

            #region suche felder

            ResetSelectedDates();

            if (pShowEventsArgs != null)
            {
                // Caller dates replace the reset range only when at least one of them is given.
                if (pShowEventsArgs.SelectedStartDate != null || pShowEventsArgs.SelectedEndDate != null)
                {
                    SetDatum(pShowEventsArgs.SelectedStartDate, pShowEventsArgs.SelectedEndDate, 0);
                }
            }
            #endregion
            
            Common.Dbg("InitReport 1");
            InitReport();
            Common.Dbg("InitReport 2");

            detailsVorschau.Init(_currentDokumentTyp);
            reportVorschau.Init(_currentDokumentTyp);

            int? vIdToSet = null;

            // Creation actions run before the data sources load, so the new record is part of the
            // later binding. With a selected customer, OpenId holds the customer's ID, whose
            // values are copied into the new document and saved at once; the document's own ID
            // goes to vIdToSet.
            if (pShowEventsArgs != null)
            {
                switch (pShowEventsArgs.Action)
                {
                    case ControlAction.ActionNeu:
                        Dokument newDokument = await DokumentDal.CreatePhysicalAsync(_currentDokumentTyp);
                        vIdToSet = newDokument.ID;
                        break;
                    case ControlAction.ActionNeuWithSelectedKunde:
                        Dokument newDokumentWS = await DokumentDal.CreatePhysicalAsync(_currentDokumentTyp);
                        DokumentDal.InsertKundeValuesToDokument(AppDataSettings.AppData.KundeList.GetById(vOpenId), newDokumentWS);
                        await DokumentDal.UpdateAsync(newDokumentWS);
                        vIdToSet = newDokumentWS.ID;
                        break;
                    default:
                        break;
                }

            }

            await InitDatasources();
            Common.Dbg("Init DataSource End ");

            // Chooses the panel and the initial focus flag for each action. An action that sets no
            // ID binds without a preselected document.
            if (pShowEventsArgs != null)
            {
                switch (pShowEventsArgs.Action)
                {
                    case ControlAction.ActionKundeId:
                        break;
                    case ControlAction.ActionNeu:
                        SetPanel(2, 0);
                        SetKundeSearchFocus = true;
                        break;

                    case ControlAction.ActionAlle:
                        // The status filter is rebuilt from the requested statuses: one InOperator
                        // per status, all combined with OR and merged into the grid's column
                        // filters.
                        mainDataGrid.ClearColumnFilter(colStatusIcon);
                        if (pShowEventsArgs.DokumentStatuses != null)
                        {
                            List<InOperator> vInOperators = new List<InOperator>();
                            foreach (DokumentStatus vDokumentStatus in pShowEventsArgs.DokumentStatuses)
                            {
                                string vStatus = LanguageHelper.GetDokumentStatusName(vDokumentStatus);
                                // Asking for open documents also adds the due status, unless due
                                // is already requested. For example, [Open] gives Due OR Open, and
                                // [Open, Due] gives Open OR Due without a duplicate.
                                if (vStatus == DokumentUserControlResource.Open)
                                {
                                    string vVorStatus = DokumentUserControlResource.Due;
                                    //each status is made individually, otherwise InOperator filtering doesn't work
                                    if (!pShowEventsArgs.DokumentStatuses.Contains(DokumentStatus.Fällig))
                                    {
                                        vInOperators.Add(new InOperator(colStatusIcon.FieldName, new CriteriaOperator[] { vVorStatus }));
                                    }
                                }

                                vInOperators.Add(new InOperator(colStatusIcon.FieldName, new CriteriaOperator[] { vStatus }));

                            }
                            CriteriaOperator vCriteria = null;
                            foreach (InOperator vInOperator in vInOperators)
                            {
                                vCriteria |= vInOperator;
                            }

                            mainDataGrid.MergeColumnFilters(vCriteria);
                        }


                        // In the list view an ID is optional and only preselects a row.
                        if (pShowEventsArgs.OpenId != null)
                        {
                            vIdToSet = pShowEventsArgs.OpenId;
                        }

                        SetPanel(1, 0);
                        SetSearchFieldFocus = true;
                        break;
                    case ControlAction.ActionOpen:
                        vIdToSet = pShowEventsArgs.OpenId;
                        SetPanel(2, 1);
                        SetProduktFieldFocus = true;
                        break;
                    case ControlAction.ActionOpenWithSelectedKunde:
                        vIdToSet = pShowEventsArgs.OpenId;
                        // Here SelectId names the customer and OpenId names the document. The
                        // customer is mapped into the controls before the panel is switched.
                        SetSelectedKunde(pShowEventsArgs.SelectId);
                        await MapKundeToControl();
                        SetPanel(2, 1);
                        SetProduktFieldFocus = true;
                        break;
                    case ControlAction.ActionLetzte:
                        SetPanel(2, 1);
                        SetProduktFieldFocus = true;
                        break;
                    case ControlAction.ActionNeuWithSelectedKunde:
                        SetPanel(2, 0);
                        SetKundeSearchFocus = true;
                        // In this case vOpenId is the customer ID captured at the start, not a
                        // document ID.
                        SetSelectedKunde(vOpenId);
                        await MapKundeToControl();
                        break;
                    case ControlAction.ActionLetzteKunde:
                        SetPanel(2, 0);
                        SetProduktFieldFocus = true;
                        break;
                    default:
                        SetPanel(1, 0);
                        SetSearchFieldFocus = true;
                        break;
                }
            }


            InitReportCb(false);
            // Binding comes last, after data sources and filters, so that vIdToSet can be found
            // and selected in the loaded list.
            await DataBindAsync(true, vIdToSet, true, true);

            _isInit = true;
            // Cleared last, so that values set while loading and binding never trigger a save
            // prompt.
            _isDirty = false;

            // Removing the handler before adding it keeps one subscription across repeated Init
            // calls.
            ProduktLB.SelectionChanged -= ProduktListBox_OnSelectionChanged;
            ProduktLB.SelectionChanged += ProduktListBox_OnSelectionChanged;

            HideLoadingPanel();

            Common.Dbg("Init End");
        }

        private void SetAttachmentControlPath()
        {
            // The attachment control switches to e-invoice mode only for the e-invoice document
            // type.
            AttachmentCtrl.IsERechnung = _currentDokumentTyp == DokumentTyp.ERechnung;
        }

        private async Task InitDatasources()
        {
            // Customers, then products with no selection, then texts are loaded in turn. Only the
            // product load is awaited.
            Common.Dbg("Init DataSource Start");
            Common.DbgTimerStart("DataBindKunde start");
            DataBindKunde();
            Common.DbgTimerEnd("DataBindKunde end");

            await DataBindProdukt(null);

            Common.DbgTimerStart("DataBindTexte start");
            DataBindTexte();
            Common.DbgTimerEnd("DataBindTexte end");
        }

        /// <summary>
        /// Maps the control type to a document type. The ten invoice controls map to Rechnung
        /// through Rechnung10, and the plain invoice control keeps the Rechnung default. A control
        /// type not listed here leaves _currentDokumentTyp unchanged.
        /// </summary>
        private void SetCurrentDokTyp(ControlType pControlName)
        {
            if (pControlName == ControlType.AngeboteControl)
            {
                _currentDokumentTyp = DokumentTyp.Angebot;
            }
            else if (pControlName == ControlType.RechnungenControl || pControlName == ControlType.Rechnungen2Control || pControlName == ControlType.Rechnungen3Control
                 || pControlName == ControlType.Rechnungen4Control || pControlName == ControlType.Rechnungen5Control
                 || pControlName == ControlType.Rechnungen6Control || pControlName == ControlType.Rechnungen7Control
                 || pControlName == ControlType.Rechnungen8Control || pControlName == ControlType.Rechnungen9Control || pControlName == ControlType.Rechnungen10Control)
            {
                DokumentTyp vTyp = DokumentTyp.Rechnung;
                switch (pControlName)
                {
                    case ControlType.Rechnungen2Control:
                        vTyp = DokumentTyp.Rechnung2;
                        break;
                    case ControlType.Rechnungen3Control:
                        vTyp = DokumentTyp.Rechnung3;
                        break;
                    case ControlType.Rechnungen4Control:
                        vTyp = DokumentTyp.Rechnung4;
                        break;
                    case ControlType.Rechnungen5Control:
                        vTyp = DokumentTyp.Rechnung5;
                        break;
                    case ControlType.Rechnungen6Control:
                        vTyp = DokumentTyp.Rechnung6;
                        break;
                    case ControlType.Rechnungen7Control:
                        vTyp = DokumentTyp.Rechnung7;
                        break;
                    case ControlType.Rechnungen8Control:
                        vTyp = DokumentTyp.Rechnung8;
                        break;
                    case ControlType.Rechnungen9Control:
                        vTyp = DokumentTyp.Rechnung9;
                        break;
                    case ControlType.Rechnungen10Control:
                        vTyp = DokumentTyp.Rechnung10;
                        break;

                }
                _currentDokumentTyp = vTyp;
            }
            else if (pControlName == ControlType.AufträgeControl)
            {
                _currentDokumentTyp = DokumentTyp.Auftragsbestätigung;
            }
            else if (pControlName == ControlType.LieferscheineControl)
            {
                _currentDokumentTyp = DokumentTyp.Lieferschein;
            }
            else if (pControlName == ControlType.GutschriftenControl)
            {
                _currentDokumentTyp = DokumentTyp.Gutschrift;
            }
            else if (pControlName == ControlType.MahnungenControl)
            {
                _currentDokumentTyp = DokumentTyp.Zahlungserinnerung;
            }
            else if (pControlName == ControlType.BestellungControl)
            {
                _currentDokumentTyp = DokumentTyp.Bestellung;
            }
            else if (pControlName == ControlType.WareneingangControl)
            {
                _currentDokumentTyp = DokumentTyp.Wareneingang;
            }
            else if (pControlName == ControlType.OffenerAuftragControl)
            {
                _currentDokumentTyp = DokumentTyp.OffenerAuftrag;
            }
            else if (pControlName == ControlType.BriefControl)
            {
                _currentDokumentTyp = DokumentTyp.Brief;
            }
            else if (pControlName == ControlType.ERechnungDokControl)
            {
                _currentDokumentTyp = DokumentTyp.ERechnung;
            }
        }

        private void SetWaehrung(DokumentTyp pCurrentDokumentTyp)
        {}

        #endregion

        #region navigation logic

        /// <summary>
        /// Exceptions are caught here because an async void event handler cannot be awaited by the
        /// view that raises it. They are logged without a message box.
        /// </summary>
        private async void ViewCurrentChanged(object sender, EventArgs e)
        {
            try
            {
                Dokument vCurrentItem = _view.CurrentItem as Dokument;
                Common.Dbg("ViewCurrentChanged Start");
                await RefreshDokumentDataOnUI(vCurrentItem);
                Common.Dbg("ViewCurrentChanged End");
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
        }

        /// <summary>
        /// Loads texts, pass data and attachments for the current document, which may be null.
        /// Totals are then computed over every document in the view as currently filtered, not just
        /// the current one. The report refresh can be skipped by passing false.
        /// </summary>
        private async Task RefreshDokumentDataOnUI(Dokument vCurrentItem, bool refreshReport = true)
        {
            SetRtfTexte(vCurrentItem);
            ReloadUserPassData(vCurrentItem);
            await ReloadAttachmentList(vCurrentItem);

            await umsatzStatusUc.CalculateAndDisplaySummen(_view.Cast<Dokument>()); 
            

            if (refreshReport)
            { 
                await RefreshReport(vCurrentItem); 
            }
        }

        private void SetRtfTexte(Dokument pDokument)
        {
            
            if (pDokument != null)
            {
                Common.Dbg("SetRtfTexte 1");

                // A document with no stored gross/net choice follows the application setting.
                // Otherwise its own value sets both radio buttons, so exactly one stays checked.
                if (pDokument.IstBrutto == null)
                {
                    rbBrutto.IsChecked = AppSettings.PreiseSindBrutto;
                    rbNetto.IsChecked = !AppSettings.PreiseSindBrutto;
                }
                else if ((bool)pDokument.IstBrutto)
                {
                    rbBrutto.IsChecked = true;
                    rbNetto.IsChecked = false;
                }
                else
                {
                    rbNetto.IsChecked = true;
                    rbBrutto.IsChecked = false;
                }


                // Each text is looked up by its ID. An unknown or missing ID gives null, and the
                // editor is then loaded empty.
                Text vKopftext = AppData.TexteList.GetById(pDokument.KopftextID   );
                rtfKopftext.SetRtfText(vKopftext?.TextVal);
                // The template combo is cleared with its handler detached, so that clearing it
                // does not run the selection handler and change the text just loaded.
                cbKopftext.SelectionChanged -= CbKopftext_OnSelectionChanged;
                cbKopftext.SelectedItem = null;
                cbKopftext.SelectionChanged += CbKopftext_OnSelectionChanged;

                Text vHaupttext = AppData.TexteList.GetById(pDokument.HaupttextID  );
                rtfHaupttext.SetRtfText(vHaupttext?.TextVal);
                cbHaupttext.SelectionChanged -= CbHaupttext_OnSelectionChanged;
                cbHaupttext.SelectedItem = null;
                cbHaupttext.SelectionChanged += CbHaupttext_OnSelectionChanged;

                Text vExtratext = AppData.TexteList.GetById(pDokument.ExtratextID  );
                rtfExtratext.SetRtfText(vExtratext?.TextVal);
                cbExtratext.SelectionChanged -= CbExtratext_OnSelectionChanged;
                cbExtratext.SelectedItem = null;
                cbExtratext.SelectionChanged += CbExtratext_OnSelectionChanged;

                Text vSchlusstext = AppData.TexteList.GetById(pDokument.SchlusstextID  );
                rtfSchlusstext.SetRtfText(vSchlusstext?.TextVal);
                cbSchlusstext.SelectionChanged -= CbSchlusstext_OnSelectionChanged;
                cbSchlusstext.SelectedItem = null;
                cbSchlusstext.SelectionChanged += CbSchlusstext_OnSelectionChanged;
                Common.Dbg("SetRtfTexte 2");
            }
            else
            {
                // Without a current document all four editors are emptied and their template
                // combos cleared, again with the handlers detached.
                rtfKopftext.SetRtfText(null);
                cbKopftext.SelectionChanged -= CbKopftext_OnSelectionChanged;
                cbKopftext.SelectedItem = null;
                cbKopftext.SelectionChanged += CbKopftext_OnSelectionChanged;

                rtfHaupttext.SetRtfText(null);
                cbHaupttext.SelectionChanged -= CbHaupttext_OnSelectionChanged;
                cbHaupttext.SelectedItem = null;
                cbHaupttext.SelectionChanged += CbHaupttext_OnSelectionChanged;

                rtfExtratext.SetRtfText(null);
                cbExtratext.SelectionChanged -= CbExtratext_OnSelectionChanged;
                cbExtratext.SelectedItem = null;
                cbExtratext.SelectionChanged += CbExtratext_OnSelectionChanged;

                rtfSchlusstext.SetRtfText(null);
                cbSchlusstext.SelectionChanged -= CbSchlusstext_OnSelectionChanged;
                cbSchlusstext.SelectedItem = null;
                cbSchlusstext.SelectionChanged += CbSchlusstext_OnSelectionChanged;
            }
        }
        #endregion
    }
}
