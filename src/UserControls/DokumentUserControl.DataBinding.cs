/*
 * Moves document data between the document screen's controls and the database and keeps the list
 * and print preview in step with it. SaveDokument uses MapDok to copy the controls into a Dokument
 * and writes it. SetDokumentStatus changes the status of the selected documents, asking first when
 * there is more than one, and then calls DataBindAsync. DataBindAsync reloads the AppData caches
 * and either searches the list again or updates it in place. RefreshReport and
 * RefreshReportControl recalculate the current document and feed it into _currentReport through
 * _reportDataSource. InitReport must have set _currentReport before a preview is rendered.
 */
using SelteFen.DAL;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.SubControls;
using SelteFen.Windows;

using LogicNP.CryptoLicensing;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using SelteFen.UserControls.Localization;

namespace SelteFen.UserControls;

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Saves only the line item selected in positionenLb. The grid's SelectedItemChanged handler is
    /// detached while the save runs so that DgStepsSelectedItemChanged does not fire during it, and
    /// it is attached again afterwards.
    /// </summary>
    async Task SavePosition()
    {
        this.dgSteps.SelectedItemChanged -= this.DgStepsSelectedItemChanged;

        var selectedPos = (Position) this.positionenLb.SelectedItem;

        // When no line item is selected nothing is saved, but the handler is still attached again.
        if (selectedPos != null)
        {
            await SavePosition(selectedPos);
        }

        this.dgSteps.SelectedItemChanged += this.DgStepsSelectedItemChanged;
    }

    /// <summary>
    /// Copies the screen into pDokument with MapDok and writes it as a one-item list. A null
    /// document does nothing, not even the list box refresh. When pNeedListBoxRefresh is true,
    /// which is the default, the shared list boxes are reloaded after the write.
    /// </summary>
    async Task SaveDokument(Dokument pDokument, bool pNeedListBoxRefresh = true)
    {
        if (pDokument == null)
            return;

        // All three flags are true, so the subject, the four texts and the number, name and date
        // fields are copied. The shown MapDok always returns true, so the update always runs.
        if (MapDok(pDokument, true, true, true))
        {
            await DokumentDal.UpdateAsync(new List<Dokument>() { pDokument });
        }

        if (pNeedListBoxRefresh)
            await AppSettingsListBoxes.RefreshAsync();
    }

    private Dokument GetCurrentItem()
    {
        // Returns null while _view is not yet set, or when the current item is not a Dokument.
        return this._view?.CurrentItem as Dokument;
    }

    private Kunde GetCurrentKunde()
    {
        return this.KundeListBox.SelectedItem as Kunde;
    }

    /// <summary>
    /// Builds a new list on each call, so a caller can change it without touching the ItemsSource
    /// collection. Returns an empty list when no source is bound.
    /// </summary>
    private List<Position> GetCurrentPositions()
    {
        if (positionenLb.ItemsSource != null)
        {
            return this.positionenLb.ItemsSource.Cast<Position>().ToList();
        }

        return new List<Position>();
    }

    /// <summary>
    /// Applies pStatus to every selected document. The current document is remembered first so that
    /// it can be selected again after the rebind.
    /// </summary>
    async Task SetDokumentStatus(DokumentStatus pStatus)
    {
        ShowLoadingPanel();

        var selectedDokument = this.GetSelectedItems().ToArray();
        var currentDokument = this.GetCurrentItem();

        // With exactly one selected document (or only the current one) the status is changed
        // without asking.
        if (selectedDokument.Length > 1)
        {
            var message = DokumentUserControlResource.AreYouSure;
            // The message is capped so it does not grow with the selection. Example: with
            // MaxDokumentInQuestionBox 5 and 8 selected, documents 0 to 3 are listed, then "...",
            // then document 7, and finally Overall with 8. That makes five names in all.
            if (selectedDokument.Length > AppSettings.MaxDokumentInQuestionBox)
            {
                for (int i = 0; i < AppSettings.MaxDokumentInQuestionBox-1; ++i)
                {
                    var doku = selectedDokument[i];
                    message += doku.Name + "\n";
                }
                message += "...\n";
                message += selectedDokument[selectedDokument.Length-1].Name + "\n\n";
                message += $"{DokumentUserControlResource.Overall}" + selectedDokument.Length;
            }
            else
            {
                // Below or at the cap, every selected name gets its own line.
                foreach (var dok in selectedDokument)
                {
                    message += dok.Name + "\n";
                }
            }

            message += Environment.NewLine + DokumentUserControlResource.ToChange;

            // Any answer other than Yes leaves all statuses unchanged.
            if (Windows.MessageBox.ShowQuestion(message, DokumentUserControlResource.ChangeStatus) != MessageBoxResult.Yes)
            {
                HideLoadingPanel();
                return;
            }
        }

        // Changes the status of the whole selection, which may be the one current document when
        // the grid has no multi-selection.
        DokumentDal.SetDokumentStatus(pStatus, selectedDokument);

        // Rebinds without rendering the report, without the full cache reload and without a new
        // search. The list is updated in place and the previous current document is selected again
        // by its ID, which is null when there was none.
        await this.DataBindAsync(false, currentDokument?.ID, true, false);

        HideLoadingPanel();
    }

    /// <summary>
    /// Prefers the DevExpress grid's multi-selection. When that is empty, or when
    /// pNeedJustCurrentItem is true, the view's current item is used instead. The result is empty
    /// when there is no current item either.
    /// </summary>
    private List<Dokument> GetSelectedItems(bool pNeedJustCurrentItem = false)
    {
        var list = new List<Dokument>();

        //von devexpress das multiselection
        if (!pNeedJustCurrentItem && mainDataGrid != null)
        {
            list = this.mainDataGrid.SelectedItems.Cast<Dokument>().ToList();
        }

        //sonst das normale markieren
        if (list.Count == 0)
        {
            var selectedDokumentList = new List<Dokument>();
            var doc = this.GetCurrentItem();
            if (doc != null) selectedDokumentList.Add(doc);

            return selectedDokumentList;
        }

        return list;
    }

    /// <summary>
    /// Three steps in order: reload caches, rebuild or patch the list, refresh the product and
    /// report list boxes. pIdToSet chooses which document becomes current, and pRefreshReport is
    /// passed on to decide whether the preview is rendered.
    /// </summary>
    public async Task DataBindAsync(bool pRefreshReport = true, int? pIdToSet = null, bool pHasToRefreshAllCache = true, bool pNeedSearch = true, params AppData.CacheToRefresh[] pAdditionalCachesToRefresh)
    {
        Common.Dbg("DataBindAsync 1");

        // The full set covers settings, products, customers, line items, repetitions, bookings,
        // licence keys, time entries and texts. pAdditionalCachesToRefresh is ignored in this
        // branch.
        if (pHasToRefreshAllCache)
        {
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Produkt, AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Wiederholung, AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.LicenceKeys, AppData.CacheToRefresh.ZeiterFassung, AppData.CacheToRefresh.Text);
        }
        else
        {
            // Only the caches the caller passed are reloaded.
            await AppData.RefreshAsync(pAdditionalCachesToRefresh);
        }

        // Read on every call, but used only when no search runs.
        var changedDokument = await AppData.ReadChangedDokumentAsync();

        Common.Dbg("DataBindAsync 2");

        if (pNeedSearch)
        {
            // Loads the documents of the current type, from the recycle bin or not according to
            // IsRecycleBinActive. The search box text is then applied to them.
            IEnumerable<Dokument> dokumentListFiltered = await AppData.GetDokument(_currentDokumentTyp, IsRecycleBinActive, false, true);

            await this.SearchDokumentInContext(this.tbSearch.Text, pIdToSet, dokumentListFiltered, this.IsRecycleBinActive, pRefreshReport);
        }
        else
        {
            // Without a search the shown list is kept and only the changed documents are refreshed
            // in it before the current one is set.
            this.RefreshItems(changedDokument);

            await this.SetCurrentDokument(pIdToSet, pRefreshReport);
        }

        Common.Dbg("DataBindAsync 3");

        // Items.Refresh makes both list boxes read their sources again. It runs through the
        // Dispatcher and is awaited, so DataBindAsync finishes only after it.
        if (this.Dispatcher != null)
            await this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ProduktLB.Items.Refresh();
                reportDokumentListBox.Items.Refresh();
            }));

        Common.Dbg("DataBindAsync 4");
    }

    /// <summary>
    /// Fills each of the four text combo boxes from the cached AppData.DokTextList, as it stands at
    /// call time. Each box gets the current document type and its own text kind: head, main, extra
    /// or closing text.
    /// </summary>
    private void DataBindTexte()
    {
        SettingsUserControl.DataBindTexte(
            null, this.cbKopftext, this._currentDokumentTyp, DokumentTextTyp.Kopftext, AppData.DokTextList, false, true
        );
        SettingsUserControl.DataBindTexte(
            null, this.cbHaupttext, this._currentDokumentTyp, DokumentTextTyp.Haupttext, AppData.DokTextList, false, true
        );
        SettingsUserControl.DataBindTexte(
            null, this.cbExtratext, this._currentDokumentTyp, DokumentTextTyp.Extratext, AppData.DokTextList, false, true
        );
        SettingsUserControl.DataBindTexte(
            null, this.cbSchlusstext, this._currentDokumentTyp, DokumentTextTyp.Schlusstext, AppData.DokTextList, false, true
        );
    }

    /// <summary>
    /// Loads the layout for the current document type into _currentReport. The options dialog
    /// before export is turned off. detailsVorschau gets the report even when loading returned
    /// null.
    /// </summary>
    private void InitReport()
    {
        this._currentReport =
            ReportHelper.ReadReport(this._currentDokumentTyp, true);

        if (_currentReport != null)
        {
            this._currentReport.ExportOptions.PrintPreview.ShowOptionsBeforeExport = false;
        }

        this.detailsVorschau.InitReport(this._currentReport);
    }

    /// <summary>
    /// Renders nothing until _isInit is true. Rendering happens only when tab 2 (details preview)
    /// or tab 3 (large preview) is selected, so other tabs cost no report work.
    /// </summary>
    async Task RefreshReport(Dokument pCurrentDok)
    {
        if (_isInit == false)
            return;

        if (this.panelsDocumentGroup.SelectedTabIndex != 2 && this.panelsDocumentGroup.SelectedTabIndex != 3)
            return;

        Common.Dbg("RefreshReport Start");

        //die Details Vorschau
        if (this.panelsDocumentGroup.SelectedTabIndex == 2)
        {
            await RefreshReportControl(this.detailsVorschau, pCurrentDok);
        }

        //die große Vorschau
        if (this.panelsDocumentGroup.SelectedTabIndex == 3)
        {
            await ShowVorschauReport();
        }

        Common.Dbg("RefreshReport End");
    }

    /// <summary>
    /// Returns false when nothing may be rendered, true when the preview was cleared for a missing
    /// document, and false again after a normal render.
    /// </summary>
    private async Task<bool> RefreshReportControl(DokumentVorschauToolBar pDokumentVorschau, Dokument pCurrentDok)
    {
        Common.Dbg("RefreshReportControl Start");

        // Without a DataContext, or while _allowReportRefresh is false, the preview is left as it
        // is.
        if (DataContext == null || _allowReportRefresh == false)
        {
            return false;
        }

        //ohne Dok brauchen wir auch kein Report
        if (pCurrentDok == null)
        {
            pDokumentVorschau.documentPreviewControl.DocumentSource = null;
            return true;
        }

        ReportDokument repDok = null;

        // Totals, payments and the tax breakdown are recalculated before GenerateReportDokument,
        // so the report shows amounts that match the current line items.
        pCurrentDok.Calc();
        pCurrentDok.CalcZahlungen();
        pCurrentDok.CalcUStItemList();

        repDok = pCurrentDok.GenerateReportDokument();


        //zum init, bzw. einmalig
        if (pDokumentVorschau.documentPreviewControl.DocumentSource == null)
        {
            pDokumentVorschau.InitReport(this._currentReport);
        }
        else
        {
            pDokumentVorschau.RefreshEmail((DokumentTyp) pCurrentDok.Typ.Value);
        }

        // _reportDataSource is emptied and then holds exactly one ReportDokument, so the report
        // always prints the single current document.
        this._reportDataSource.Clear();

        Common.Dbg("RefreshReportControl Start 2");

        ReportHelper.SetReportData(pCurrentDok, _currentReport);
        this._currentReport.DataSource = _reportDataSource;
        this._reportDataSource.Add(repDok);

        Common.Dbg("RefreshReportControl Start 3");

        await pDokumentVorschau.CreateReport(_currentReport);

        Common.Dbg("RefreshReportControl End");

        return false;
    }

    /// <summary>
    /// Writes control values into pDokument. pCopyBetreff, pCopyTexte and pAllRest each switch one
    /// group on; every field after that group is always copied. Always returns true.
    /// </summary>
    private bool MapDok(Dokument pDokument, bool pCopyBetreff, bool pCopyTexte, bool pAllRest)
    {
        if (pCopyBetreff)
        {
            pDokument.Betreff = this.tbBetreff.Text;
        }

        // A text is stored only when its Changed flag is set. The helper gets the new RTF text and
        // the current memo and returns a text record. Its ID, or null when none is returned,
        // becomes the document's link. The flag is then cleared so the next save does not create
        // the text again.
        if (pCopyTexte)
        {
            //die anpassungen in den rtfs muss man auch sichern, aber nur wenn sich was in diesen texten verändert hat
            if (this.KopftextChanged)
            {
                //geändert?
                var t = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(this.rtfKopftext.Text, pDokument.KopftextMem, pDokument, DokumentTextTyp.Kopftext);

                pDokument.KopftextID = t?.ID;

                this.KopftextChanged = false;
            }

            if (this.HaupttextChanged)
            {
                //geändert?
                var t = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(this.rtfHaupttext.Text, pDokument.HaupttextMem, pDokument, DokumentTextTyp.Haupttext);

                pDokument.HaupttextID = t?.ID;

                this.HaupttextChanged = false;
            }

            if (this.ExtratextChanged)
            {
                //geändert?
                var t = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(this.rtfExtratext.Text, pDokument.ExtratextMem, pDokument, DokumentTextTyp.Extratext);

                pDokument.ExtratextID = t?.ID;

                this.ExtratextChanged = false;
            }

            if (this.SchlusstextChanged)
            {
                //geändert?
                var t = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(this.rtfSchlusstext.Text, pDokument.SchlusstextMem, pDokument, DokumentTextTyp.Schlusstext);

                pDokument.SchlusstextID = t?.ID;

                this.SchlusstextChanged = false;
            }
        }

        if (pAllRest)
        {
            // ToInteger and ToDateTime convert the editor values, so the number and dates are
            // taken from EditValue and not from the shown text.
            pDokument.Nummer = this.tbNummer.EditValue.ToInteger();
            pDokument.Name = this.tbName.Text;

            pDokument.Datum = this.tbDatum.EditValue.ToDateTime();
            pDokument.Nextmahnung = this.tbNextmahnung.EditValue.ToDateTime();
            pDokument.Leistungsdatum = this.tbLeistungsdatum.EditValue.ToDateTime();
            pDokument.LeistungsdatumBis = this.tbLeistungsdatumBis.EditValue.ToDateTime();
            pDokument.Zahldatum = this.tbZahldatum.EditValue.ToDateTime();
        }

        // CleanUp is applied only to some fields, such as Sachbearbeiter, Uid, the name parts,
        // postal codes and countries. Fields such as Firma, the streets and towns are stored
        // exactly as typed.
        pDokument.Sachbearbeiter = this.tbSachbearbeiter.Text.CleanUp();
        pDokument.Referenz = this.tbReferenz.Text;
        pDokument.Uid = this.tbUid.Text.CleanUp();
        // An unchecked or indeterminate box is stored as false.
        pDokument.KeineUSt = this.tbKeineUSt.IsChecked.GetValueOrDefault(false);
        pDokument.UstBefreiungText = this.cbKeineUStReason.Text;

        pDokument.Kundenreferenz = this.tbKundenreferenz.Text;
        pDokument.Anrede = this.tbAnrede.Text.CleanUp();
        pDokument.Titel = this.tbTitel.Text.CleanUp();
        pDokument.Vorname = this.tbVorname.Text.CleanUp();
        pDokument.Nachname = this.tbNachname.Text.CleanUp();
        pDokument.Firma = this.tbFirma.Text;
        pDokument.Abteilung = this.tbAbteilung.Text;
        pDokument.Email = this.tbZfBuyerEmail.Text;
        pDokument.ElectronicAddress = this.tbZfBuyerElectronicAddress.Text;
        pDokument.Telefon = this.tbZfBuyerTelefon.Text;
        pDokument.GlobalID = this.tbZfBuyerGlobalID.Text;
        // The schema editors store null when their EditValue is not a string.
        pDokument.GlobalIDSchema = this.tbZfBuyerGlobalIDSchema.EditValue as string;
        pDokument.KundeZfID = this.tbZfBuyerID.Text;
        pDokument.LiefGlobalIDSchema = this.tbZfBuyerLiefGlobalIDSchema.EditValue as string;
        pDokument.ZfGlobalIDSchema = this.tbZfGlobalIDSchema.EditValue as string;

        // LiefIstAdr is only a flag. The delivery address fields below are still copied whatever
        // its value.
        pDokument.LiefIstAdr = this.tbLiefIstAdr.IsChecked.GetValueOrDefault(false);
        pDokument.AdrStrasse = this.tbAdrStrasse.Text;
        pDokument.AdrPlz = this.tbAdrPlz.Text.CleanUp();
        pDokument.AdrOrt = this.tbAdrOrt.Text;
        pDokument.AdrLand = this.tbAdrLand.Text.CleanUp();
        pDokument.AdrPostfach = this.tbAdrPostfach.Text;

        pDokument.LiefStrasse = this.tbLiefStrasse.Text;
        pDokument.LiefPlz = this.tbLiefPlz.Text.CleanUp();
        pDokument.LiefOrt = this.tbLiefOrt.Text;
        pDokument.LiefLand = this.tbLiefLand.Text.CleanUp();
        pDokument.LiefPostfach = this.tbLiefPostfach.Text;
        pDokument.LiefName = this.tbLiefName.Text;

        pDokument.LiefID = this.tbZfBuyerLiefID.Text;
        pDokument.LiefGlobalID = this.tbZfBuyerLiefGlobalID.Text;

        pDokument.Feld1 = this.tbFeld1.Text;
        pDokument.Feld2 = this.tbFeld2.Text;
        pDokument.Feld3 = this.tbFeld3.Text;
        pDokument.Feld4 = this.tbFeld4.Text;
        pDokument.Feld5 = this.tbFeld5.Text;
        pDokument.Feld6 = this.tbFeld6.Text;
        pDokument.Feld7 = this.tbFeld7.Text;
        pDokument.Feld8 = this.tbFeld8.Text;
        pDokument.Feld9 = this.tbFeld9.Text;
        pDokument.Feld10 = this.tbFeld10.Text;
        pDokument.Feld11 = this.tbFeld11.Text;
        pDokument.Feld12 = this.tbFeld12.Text;
        pDokument.Feld13 = this.tbFeld13.Text;
        pDokument.Feld14 = this.tbFeld14.Text;
        pDokument.Feld15 = this.tbFeld15.Text;
        pDokument.Feld16 = this.tbFeld16.Text;
        pDokument.Feld17 = this.tbFeld17.Text;
        pDokument.Feld18 = this.tbFeld18.Text;
        pDokument.Feld19 = this.tbFeld19.Text;
        pDokument.Feld20 = this.tbFeld20.Text;

        // The six free date fields and the ten free number fields are converted from EditValue in
        // the same way as the main dates.
        pDokument.Datum1 = this.tbDate1.EditValue.ToDateTime();
        pDokument.Datum2 = this.tbDate2.EditValue.ToDateTime();
        pDokument.Datum3 = this.tbDate3.EditValue.ToDateTime();
        pDokument.Datum4 = this.tbDate4.EditValue.ToDateTime();
        pDokument.Datum5 = this.tbDate5.EditValue.ToDateTime();
        pDokument.Datum6 = this.tbDate6.EditValue.ToDateTime();

        pDokument.Zahl1 = this.tbZahl1.EditValue.ToDecimal();
        pDokument.Zahl2 = this.tbZahl2.EditValue.ToDecimal();
        pDokument.Zahl3 = this.tbZahl3.EditValue.ToDecimal();
        pDokument.Zahl4 = this.tbZahl4.EditValue.ToDecimal();
        pDokument.Zahl5 = this.tbZahl5.EditValue.ToDecimal();
        pDokument.Zahl6 = this.tbZahl6.EditValue.ToDecimal();
        pDokument.Zahl7 = this.tbZahl7.EditValue.ToDecimal();
        pDokument.Zahl8 = this.tbZahl8.EditValue.ToDecimal();
        pDokument.Zahl9 = this.tbZahl9.EditValue.ToDecimal();
        pDokument.Zahl10 = this.tbZahl10.EditValue.ToDecimal();

        // The twenty customer text fields come from combo boxes and are stored as their Text.
        pDokument.KundeFeld1 = this.cbKundeFeld1.Text;
        pDokument.KundeFeld2 = this.cbKundeFeld2.Text;
        pDokument.KundeFeld3 = this.cbKundeFeld3.Text;
        pDokument.KundeFeld4 = this.cbKundeFeld4.Text;
        pDokument.KundeFeld5 = this.cbKundeFeld5.Text;
        pDokument.KundeFeld6 = this.cbKundeFeld6.Text;
        pDokument.KundeFeld7 = this.cbKundeFeld7.Text;
        pDokument.KundeFeld8 = this.cbKundeFeld8.Text;
        pDokument.KundeFeld9 = this.cbKundeFeld9.Text;
        pDokument.KundeFeld10 = this.cbKundeFeld10.Text;
        pDokument.KundeFeld11 = this.cbKundeFeld11.Text;
        pDokument.KundeFeld12 = this.cbKundeFeld12.Text;
        pDokument.KundeFeld13 = this.cbKundeFeld13.Text;
        pDokument.KundeFeld14 = this.cbKundeFeld14.Text;
        pDokument.KundeFeld15 = this.cbKundeFeld15.Text;
        pDokument.KundeFeld16 = this.cbKundeFeld16.Text;
        pDokument.KundeFeld17 = this.cbKundeFeld17.Text;
        pDokument.KundeFeld18 = this.cbKundeFeld18.Text;
        pDokument.KundeFeld19 = this.cbKundeFeld19.Text;
        pDokument.KundeFeld20 = this.cbKundeFeld20.Text;

        pDokument.KundeZahl1 = this.tbKundeZahl1.EditValue.ToDecimal();
        pDokument.KundeZahl2 = this.tbKundeZahl2.EditValue.ToDecimal();
        pDokument.KundeZahl3 = this.tbKundeZahl3.EditValue.ToDecimal();
        pDokument.KundeZahl4 = this.tbKundeZahl4.EditValue.ToDecimal();
        pDokument.KundeZahl5 = this.tbKundeZahl5.EditValue.ToDecimal();
        pDokument.KundeZahl6 = this.tbKundeZahl6.EditValue.ToDecimal();
        pDokument.KundeZahl7 = this.tbKundeZahl7.EditValue.ToDecimal();
        pDokument.KundeZahl8 = this.tbKundeZahl8.EditValue.ToDecimal();
        pDokument.KundeZahl9 = this.tbKundeZahl9.EditValue.ToDecimal();
        pDokument.KundeZahl10 = this.tbKundeZahl10.EditValue.ToDecimal();

        pDokument.KundeDatum1 = this.tbKundeDatum1.EditValue.ToDateTime();
        pDokument.KundeDatum2 = this.tbKundeDatum2.EditValue.ToDateTime();
        pDokument.KundeDatum3 = this.tbKundeDatum3.EditValue.ToDateTime();
        pDokument.KundeDatum4 = this.tbKundeDatum4.EditValue.ToDateTime();
        pDokument.KundeDatum5 = this.tbKundeDatum5.EditValue.ToDateTime();
        pDokument.KundeDatum6 = this.tbKundeDatum6.EditValue.ToDateTime();

        pDokument.Kommentar = this.tbKommentar.Text;

        // IstBrutto is true only when rbBrutto is checked. A null IsChecked counts as false.
        pDokument.IstBrutto = this.rbBrutto.IsChecked.GetValueOrDefault(false);

        return true;
    }
}
