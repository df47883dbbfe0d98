/*
 * Records and edits payments against one document, showing them in a grid and keeping its open
 * amount, history and status up to date. DataBind must run first, since it sets the document, the
 * grid list and the view that the loading and button handlers use. Each booking button writes new
 * bookings, refreshes the shared AppData caches, then calls InternDataBind and CalcRestsumme so
 * the grid and remaining amount match the stored state. Edit and delete work on the grid's current
 * row. Closing with OK saves status and history, and the last account, subject and date become
 * defaults in AppSettings for the next open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;

namespace SelteFen.Windows
{
    /// <summary>
    ///     Interaction logic for ZahlungWindow.xaml
    /// </summary>
    public partial class ZahlungWindow
    {
        /// <summary>
        /// Document whose payments are shown; most methods use it without a null check, so it must
        /// be set via DataBind.
        /// </summary>
        private Dokument _dokument;
        /// <summary>
        /// Grid rows; its Count is used to number new bookings.
        /// </summary>
        private SolmeRelList<ZahlungViewItem> _zahlungen;
        /// <summary>
        /// View over _zahlungen; its CurrentItem is the selected row that save and delete act on.
        /// </summary>
        private ICollectionView _view;
        private static DateTime? oldDateTime;

        /// <summary>
        /// True when the dialog closed through "OK und Drucken", false through "OK".
        /// </summary>
        public bool UseDruck { get; set; }

        public ZahlungWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object pSender, RoutedEventArgs pE)
        {
            // Set once per process because the field is static.
            if (oldDateTime == null) oldDateTime = DateTime.Now.Date;
            deZahlungDatum.SetCurrentValue(BaseEdit.EditValueProperty, AppSettings.ZahlungDefaultDatum);
            InternDataBind();
            // Shows the remaining amount for whatever amount InternDataBind put in the field.
            CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());

            // With no open amount yet, the account and subject fall back to the saved defaults.
            if (null != _dokument)
                if (null == _dokument.OffenerBetrag)
                {
                    cbZahlungKonto.Text = AppSettings.ZahlungDefaultKonto;
                    cbZahlungBetreff.Text = AppSettings.ZahlungDefaultBetreff;
                }
        }


        private async void BtnBuchenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // A false result means the user declined a zero or negative amount, so nothing is
                // refreshed.
                if (!await MakeBuchung()) return;

                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);

                InternDataBind();

                CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        private async void BtnSkontoClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Books the entered amount as a payment first; MakeSkonto then books the rest
                // still shown in tbRestBetrag, which has not been recalculated yet.
                if (!await MakeBuchung()) return;

                await MakeSkonto();

                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);

                InternDataBind();
                CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        private async void BtnGebührenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Books entered amount plus rest as one payment; MakeGebühr then books the same
                // rest as a negative fee, so the two net to the entered amount.
                if (!await MakeBuchungGebühren()) return;

                await MakeGebühr();

                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);

                InternDataBind();

                CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }


        private async void BtnDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vItem = _view.CurrentItem as ZahlungViewItem;
                if (vItem == null) return;
                Mouse.OverrideCursor = Cursors.Wait;

                // Surviving bookings are renumbered from 1 in grid order; with three payments and
                // the second deleted, the third becomes number 2.
                int vIndex = 1;
                foreach (var pX in _zahlungen)
                    if (pX.BuchungId == vItem.BuchungId)
                    {
                        // Only the selected booking is deleted, from the database and from the
                        // cached list.
                        var vToDeleteItem = AppData.BuchungList.GetById(vItem.BuchungId);
                        if (null != vToDeleteItem)
                        {
                            await BuchungDal.DeleteAsync(new[] { vToDeleteItem });
                            AppData.BuchungList.Remove(vToDeleteItem);
                        }
                    }
                    else
                    {
                        var vChanged = AppData.BuchungList.GetById(pX.BuchungId);
                        if (vChanged != null) vChanged.Nummer = vIndex++;
                        await BuchungDal.AddOrUpdateAsync(vChanged);
                    }


                if (null != _dokument)
                {
                    await DokumentDal.WriteHistorieAsync(_dokument, ZahlungenWindowRes.LöschenZahlung);
                    // Open amount and status are recalculated from the remaining bookings before
                    // the document is stored.
                    _dokument.CalcZahlungen();

                    await DokumentDal.UpdateAsync(_dokument);
                }

                InternDataBind();
                CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());
                // Clears the selection and puts the date back to today after the delete.
                SetDefaultValues();
                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vItem = _view.CurrentItem as ZahlungViewItem;
                if (vItem == null) return;
                Mouse.OverrideCursor = Cursors.Wait;

                var vBetrag = tbZahlungBetrag.DisplayText.ToDecimal();
                // Zero, negative or unparseable amounts are allowed only after the user confirms.
                if (vBetrag == null || vBetrag <= 0.0m)
                    if (MessageBox.ShowQuestion(
                            ZahlungenWindowRes.EsSolltenNurBeträge0GebuchtWerdenNTrotzdemBuchen.ToStringWithNewLine(),
                            ZahlungenWindowRes.UngültigerBetrag) == MessageBoxResult.No)
                        return;

                // Only the selected booking changes; it takes over date, account, subject and
                // amount from the input fields.
                foreach (var pX in _zahlungen)
                    if (pX.BuchungId == vItem.BuchungId)
                    {
                        var vBuchung = AppData.BuchungList.GetById(vItem.BuchungId);
                        if (null != vBuchung)
                        {
                            vBuchung.Datum = deZahlungDatum.DateTime;
                            vBuchung.Konto = cbZahlungKonto.Text;
                            vBuchung.Text = cbZahlungBetreff.Text;
                            vBuchung.Netto = vBetrag;
                            await BuchungDal.AddOrUpdateAsync(vBuchung);
                        }
                    }

                if (null != _dokument)
                {
                    await DokumentDal.WriteHistorieAsync(_dokument, ZahlungenWindowRes.ÄnderungZahlung);
                    _dokument.CalcZahlungen();
                    await DokumentDal.UpdateAsync(_dokument);
                }

                InternDataBind();
                CalcRestsumme(tbZahlungBetrag.DisplayText.ToDecimal());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        private void BtnExitDruckClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Document status, history and defaults are written before the dialog closes; an
                // exception keeps it open.
                SaveEinstellungen();
                UseDruck = true;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                SaveEinstellungen();
                UseDruck = false;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        private void TbZahlungBetragEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                // Only recalculates while the user is typing in the field, so setting the value
                // from code does not trigger it.
                if (tbZahlungBetrag.IsKeyboardFocusWithin) CalcRestsumme(pE.NewValue.ToDecimal());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        private void SaveEinstellungen()
        {
            // Recalculates the payments so the open amount tested below is current.
            _dokument.CalcZahlungen();

            _dokument.Zahldatum = _dokument.GetZahlungen().Max(pX => pX.Datum);

            // Status is only changed when "Status setzen" is ticked: any open amount above zero
            // gives Offen, otherwise Bezahlt.
            if (cbOldStatus.IsChecked.GetValueOrDefault(false))
            {
                if (_dokument.OffenerBetrag.GetValueOrDefault(0) > 0)
                    _dokument.SetStatus(DokumentStatus.Offen);
                else
                    _dokument.SetStatus(DokumentStatus.Bezahlt);
            }

            DokumentDal.MakeWriteHistorie(_dokument,
                ZahlungenWindowRes.Zahlung + " " + LanguageHelper.GetDokumentStatusName(_dokument.Status));
            DokumentDal.Update(_dokument);

            // The values entered now become the defaults for the next time the dialog opens.
            AppSettings.ZahlungDefaultKonto = cbZahlungKonto.Text;
            AppSettings.ZahlungDefaultBetreff = cbZahlungBetreff.Text;
            AppSettings.ZahlungDefaultDatum = deZahlungDatum.EditValue as DateTime?;
            AppSettings.Save();
        }

        /// <summary>
        /// Books the entered amount as a payment against the document and writes a history entry;
        /// returns false only if the user rejects a non-positive amount.
        /// </summary>
        private async Task<bool> MakeBuchung()
        {
            var vBetrag = tbZahlungBetrag.DisplayText.ToDecimal();
            if (vBetrag == null || vBetrag <= 0.0m)
                if (MessageBox.ShowQuestion(
                        ZahlungenWindowRes.EsSolltenNurBeträge0GebuchtWerdenNTrotzdemBuchen.ToStringWithNewLine(),
                        ZahlungenWindowRes.UngültigerBetrag) == MessageBoxResult.No)
                    return false;

            var vBuchung = BuchungDal.CreateDefault(BuchungTyp.Zahlung);
            // The new booking comes after the rows already listed.
            vBuchung.Nummer = _zahlungen.Count + 1;
            vBuchung.Datum = deZahlungDatum.DateTime;
            vBuchung.Konto = cbZahlungKonto.Text;
            vBuchung.GKonto = _dokument.Name;
            vBuchung.Text = cbZahlungBetreff.Text;
            vBuchung.Beleg = _dokument.Name;
            vBuchung.Netto = vBetrag;
            vBuchung.Ust = 0.00m;
            // For a credit note the accounts swap: Konto becomes KontenplanGutschrift, the
            // chosen account moves to GKonto, and Typ becomes ZahlungGutschrift.
            if (_dokument.Typ == (int)DokumentTyp.Gutschrift)
            {
                var vTmp = vBuchung.Konto;
                vBuchung.Konto =
                    AppSettings.KontenplanGutschrift; // für gutschrift ist gegenkonto der einnahme das erlöskonto
                vBuchung.GKonto = vTmp;
                vBuchung.Typ = (int)BuchungTyp.ZahlungGutschrift;
            }

            vBuchung.DokumentID = _dokument?.ID;
            await BuchungDal.AddOrUpdateAsync(vBuchung);

            await MakeHistorieAsync(_dokument, vBuchung, ZahlungenWindowRes.Zahlung);

            return true;
        }

        /// <summary>
        /// Books the remaining amount as a negative fee on the fee account, only when the rest is
        /// above zero.
        /// </summary>
        private async Task MakeGebühr()
        {
            // Reads the rest from the text shown to the user, so it is the value last computed by
            // CalcRestsumme.
            var vRest = tbRestBetrag.Text.ToDecimal();
            if (vRest != null)
                if (vRest > 0.0m)
                {
                    var vBuchung = BuchungDal.CreateDefault(BuchungTyp.Gebühr);
                    // Plus 2 because the payment booked just before has taken Count + 1 and the
                    // list has not been reloaded.
                    vBuchung.Nummer = _zahlungen.Count + 2;
                    vBuchung.Datum = deZahlungDatum.EditValue as DateTime?;
                    vBuchung.Konto = AppSettings.KontenplanGebühr;
                    vBuchung.GKonto = _dokument.Name;
                    vBuchung.Text = AppSettings.KontenplanGebühr;
                    // Example: open 100, paid 95, rest 5; MakeBuchungGebühren booked 100, this
                    // books -5, so 95 arrives in total.
                    vBuchung.Netto = -vRest;
                    vBuchung.Ust = 0.00m;

                    vBuchung.DokumentID = _dokument?.ID;
                    await BuchungDal.AddOrUpdateAsync(vBuchung);

                    await MakeHistorieAsync(_dokument, vBuchung, ZahlungenWindowRes.ZahlungGebühr);
                }
        }

        /// <summary>
        /// Like MakeBuchung but adds the remaining amount to the payment, so the document is fully
        /// covered before the fee is booked; no account swap for credit notes here.
        /// </summary>
        private async Task<bool> MakeBuchungGebühren()
        {
            var vBetrag = tbZahlungBetrag.DisplayText.ToDecimal();
            var vRest = tbRestBetrag.Text.ToDecimal();
            if (vBetrag == null || vBetrag <= 0.0m)
            {
                if (MessageBox.ShowQuestion(
                        ZahlungenWindowRes.EsSolltenNurBeträge0GebuchtWerdenNTrotzdemBuchen.ToStringWithNewLine(),
                        ZahlungenWindowRes.UngültigerBetrag) == MessageBoxResult.No) return false;
            }


            var vBuchung = BuchungDal.CreateDefault(BuchungTyp.Zahlung);
            vBuchung.Nummer = _zahlungen.Count + 1;
            vBuchung.Datum = deZahlungDatum.EditValue as DateTime?;
            vBuchung.Konto = cbZahlungKonto.Text;
            vBuchung.GKonto = _dokument.Name;
            vBuchung.Text = cbZahlungBetreff.Text;
            // Entered 95 with rest 5 gives Netto 100; a rest that cannot be parsed counts as 0.
            vBuchung.Netto = vBetrag + vRest.GetValueOrDefault(0);
            vBuchung.Ust = 0.00m;
            vBuchung.DokumentID = _dokument?.ID;

            await BuchungDal.AddOrUpdateAsync(vBuchung);

            await MakeHistorieAsync(_dokument, vBuchung, ZahlungenWindowRes.ZahlungMitGebühr);
            return true;
        }

        /// <summary>
        /// Books the remaining amount as a cash discount on the open-discount account, only when
        /// the rest is above zero.
        /// </summary>
        private async Task MakeSkonto()
        {
            var vRest = tbRestBetrag.Text.ToDecimal();
            if (vRest != null)
                if (vRest > 0.0m)
                {
                    var vBuchung = BuchungDal.CreateDefault(BuchungTyp.Skonto);
                    vBuchung.Typ = (int)BuchungTyp.Skonto;
                    // Plus 2 because the payment booked just before has taken Count + 1.
                    vBuchung.Nummer = _zahlungen.Count + 2;
                    vBuchung.Datum = deZahlungDatum.EditValue as DateTime?;
                    vBuchung.Konto = AppSettings.KontenplanOffeneSkonto;
                    vBuchung.GKonto = _dokument.Name;
                    vBuchung.Text = ZahlungenWindowRes.Skonto;
                    vBuchung.Netto = vRest;
                    vBuchung.Ust = 0.00m;
                    vBuchung.DokumentID = _dokument?.ID;
                    await BuchungDal.AddOrUpdateAsync(vBuchung);

                    await MakeHistorieAsync(_dokument, vBuchung, ZahlungenWindowRes.Skonto);
                }
        }

        /// <summary>
        /// Adds a history line made of the given text, the booking account and the net amount with
        /// two decimals; does nothing without a document.
        /// </summary>
        private static async Task MakeHistorieAsync(Dokument pDaldokument, Buchung pBuchung, string pText)
        {
            if (null == pDaldokument) return;


            string vBetrag = $"{pBuchung.Konto} {pBuchung.Netto:n2}";
            await DokumentDal.WriteHistorieAsync(pDaldokument, string.Format(pText + " {0}", vBetrag));
        }

        /// <summary>
        /// Sets the document and builds the grid list and view; must run before the window is
        /// shown.
        /// </summary>
        public void DataBind(Dokument pDokument)
        {
            _dokument = pDokument;
            _zahlungen = new SolmeRelList<ZahlungViewItem>(new List<ZahlungViewItem>());
            DataContext = _view = new ListCollectionView(_zahlungen);
            _zahlungen.Load(GetZahlungViewItems(_dokument.GetBuchungen().ToArray()));
            // No row is selected at first, so save and delete do nothing until the user picks a
            // row.
            _view.MoveCurrentTo(null);
        }

        private void InternDataBind()
        {
            try
            {
                // Bookings of Typ Zahlung across all documents feed the account and subject suggestions.
                var vZahlungen = AppData.BuchungList.Where(pX => pX.Typ == (int)BuchungTyp.Zahlung).ToArray();

                // Accounts already used are merged with the configured payment accounts, without
                // duplicates, and sorted.
                var vKonten = vZahlungen.Select(vX => vX.Konto)
                    .Union(AppSettings.KontenplanZahlungsmittelList)
                    .OrderBy(pX => pX).ToList();
                vKonten.RemoveNullAndInsertStringEmpty();
                cbZahlungKonto.ItemsSource = vKonten;
                // The subject list is built the same way from used subjects and the
                // semicolon-separated setting EinnahmeBetreff.
                var vBetreffList = vZahlungen.Select(vX => vX.Text)
                    .Union(AppSettings.EinnahmeBetreff.Split(';'))
                    .OrderBy(pX => pX).ToList();
                vBetreffList.RemoveNullAndInsertStringEmpty();
                cbZahlungBetreff.ItemsSource = vBetreffList;

                if (!string.IsNullOrWhiteSpace(cbZahlungKonto.Text)) AppSettings.ZahlungDefaultKonto = cbZahlungKonto.Text;

                cbZahlungKonto.SelectedIndex = 1;
                // Same for the subject, done before its SelectedIndex changes.
                if (!string.IsNullOrWhiteSpace(cbZahlungBetreff.Text)) AppSettings.ZahlungDefaultBetreff = cbZahlungBetreff.Text;
                AppSettings.ZahlungDefaultDatum = deZahlungDatum.EditValue as DateTime?;
                cbZahlungBetreff.SelectedIndex = 1;
                if (_dokument != null)
                {
                    // Recalculates the document so open sum and totals are current before the rows
                    // and labels are filled.
                    _dokument.CalcAll(null, false);
                    var vZahlungen2 = GetZahlungViewItems(_dokument.GetBuchungen().ToArray());
                    _zahlungen.Load(vZahlungen2);
                    _view.MoveCurrentTo(null);

                    //Büchungsdatum behalten                    
                    deZahlungDatum.SetCurrentValue(BaseEdit.EditValueProperty, AppSettings.ZahlungDefaultDatum);
                    
                    cbZahlungKonto.Text = AppSettings.ZahlungDefaultKonto;
                    cbZahlungBetreff.Text = AppSettings.ZahlungDefaultBetreff;

                    tbDokumentName.Text = _dokument.Name;
                    tbDokumentBetreff.Text = _dokument.Betreff;

                    tbDokumentSumme.Text = $"{_dokument.GesamtPreisBrutto:n2}";
                    tbDokumentOffen.Text = $"{_dokument.OffeneSumme:n2}";

                    // Proposes the whole open sum as the next amount without firing the change
                    // handler.
                    SetZahlungsbetrag(_dokument.OffeneSumme);

                    // Focus lets typing in the amount field update the rest at once.
                    tbZahlungBetrag.Focus();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Turns bookings into grid rows numbered by position, with Betrag as gross of Netto and
        /// Ust.
        /// </summary>
        public static List<ZahlungViewItem> GetZahlungViewItems(Buchung[] pBuchungen, bool pRemoveKontoNummer = false)
        {
            var vList = new List<ZahlungViewItem>(pBuchungen.Length);
            for (var i = 0; i < pBuchungen.Length; i++)
            {
                var vItem = pBuchungen[i];
                string konto = vItem.Konto.ToNullString();
                if (pRemoveKontoNummer) konto = Helpers.GetKontoWithoutNummer(konto);

                // Example: Netto 100 and Ust 0.19 give Betrag 119; a missing Ust counts as 0 and a
                // missing Netto gives 0.
                vList.Add(new ZahlungViewItem
                {
                    Nummer = i + 1,
                    Datum = vItem.Datum,
                    Betrag = (vItem.Netto * (1.0m + vItem.Ust.GetValueOrDefault(0.0m))).GetValueOrDefault(0.0m),
                    Konto = konto,
                    Text = vItem.Text,
                    BuchungId = vItem.ID
                });
            }

            return vList;
        }

        /// <summary>
        /// Sets the amount from code with the change handler detached, so no rest recalculation
        /// runs.
        /// </summary>
        private void SetZahlungsbetrag(decimal? pValue)
        {
            tbZahlungBetrag.EditValueChanged -= TbZahlungBetragEditValueChanged;
            tbZahlungBetrag.EditValue = pValue;
            tbZahlungBetrag.EditValueChanged += TbZahlungBetragEditValueChanged;
        }


        /// <summary>
        /// Shows what stays open after the given amount: the open sum, or the gross total if there
        /// is no open sum, minus the amount, plus that rest as a share of the gross total.
        /// </summary>
        private void CalcRestsumme(decimal? pBetrag)
        {
            try
            {
                if (null != _dokument)
                {
                    //Restbetrag
                    decimal? vRest = (_dokument.OffeneSumme ??
                                      _dokument.GesamtPreisBrutto.GetValueOrDefault(0.0m)) -
                                     pBetrag.GetValueOrDefault(0.0m);
                    // Example: gross 200, open 200, amount 150 gives rest 50.00 and a share of
                    // 0.25, shown by p2 as 25.00 %.
                    tbRestBetrag.Text = $"{vRest:n2}";
                    decimal? vProzent = Helpers.Divide(
                        (_dokument.OffeneSumme ??
                         _dokument.GesamtPreisBrutto.GetValueOrDefault(0.0m)) - pBetrag.GetValueOrDefault(0.0m),
                        _dokument.GesamtPreisBrutto, 0.0m);
                    tbRestBetragProzent.Text = $"{vProzent:p2}";
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears the row selection and sets the payment date to today.
        /// </summary>
        private void SetDefaultValues()
        {
            _view.MoveCurrentTo(null);
            deZahlungDatum.SetCurrentValue(BaseEdit.EditValueProperty, DateTime.Now.Date);
        }
    }
}
