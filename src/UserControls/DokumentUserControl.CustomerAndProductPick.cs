/*
 * Copies customer data between the form's editors and a Kunde entity in both directions, and turns
 * products picked from the product list into document positions. MapKundeToControl fills the
 * editors from the customer selected in KundeListBox. It also sets the next reminder date from the
 * customer's payment term and can pick a matching payment-terms text and reload the product list.
 * MapKunde reads the same editors back into a Kunde. Product list selection and double-click both
 * go through MapProdukt, and they share the _isDirty flag, the wait cursor and the loading panel.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using Mouse = System.Windows.Input.Mouse;

namespace SelteFen.UserControls;

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Writes the editor values into the given Kunde, overwriting every listed field, including
    /// with empty text.
    /// </summary>
    private void MapKunde(DAL.Kunde pKunde)
    {
        pKunde.Anrede = tbAnrede.Text;
        pKunde.Titel = tbTitel.Text;
        pKunde.Vorname = tbVorname.Text;
        pKunde.Nachname = tbNachname.Text;
        pKunde.Firma = tbFirma.Text;
        pKunde.Abteilung = tbAbteilung.Text;
        // An unchecked or indeterminate (null) checkbox is stored as false.
        pKunde.LiefIstAdr = tbLiefIstAdr.IsChecked.GetValueOrDefault(false);
        pKunde.KeineUSt = tbKeineUSt.IsChecked.GetValueOrDefault(false);
        pKunde.Uid = tbUid.Text;
        pKunde.UstBefreiungText = cbKeineUStReason.Text;
        pKunde.Kundenreferenz = tbKundenreferenz.Text;
        pKunde.AdrStrasse = tbAdrStrasse.Text;
        pKunde.AdrPlz = tbAdrPlz.Text;
        pKunde.AdrOrt = tbAdrOrt.Text;
        pKunde.AdrLand = tbAdrLand.Text;
        pKunde.AdrPostfach = tbAdrPostfach.Text;
        pKunde.LiefName = tbLiefName.Text;
        pKunde.LiefStrasse = tbLiefStrasse.Text;
        pKunde.LiefPlz = tbLiefPlz.Text;
        pKunde.LiefOrt = tbLiefOrt.Text;
        pKunde.LiefLand = tbLiefLand.Text;
        pKunde.LiefPostfach = tbLiefPostfach.Text;

        pKunde.Feld1 = cbKundeFeld1.Text;
        pKunde.Feld2 = cbKundeFeld2.Text;
        pKunde.Feld3 = cbKundeFeld3.Text;
        pKunde.Feld4 = cbKundeFeld4.Text;
        pKunde.Feld5 = cbKundeFeld5.Text;
        pKunde.Feld6 = cbKundeFeld6.Text;
        pKunde.Feld7 = cbKundeFeld7.Text;
        pKunde.Feld8 = cbKundeFeld8.Text;
        pKunde.Feld9 = cbKundeFeld9.Text;
        pKunde.Feld10 = cbKundeFeld10.Text;
        pKunde.Feld11 = cbKundeFeld11.Text;
        pKunde.Feld12 = cbKundeFeld12.Text;
        pKunde.Feld13 = cbKundeFeld13.Text;
        pKunde.Feld14 = cbKundeFeld14.Text;
        pKunde.Feld15 = cbKundeFeld15.Text;
        pKunde.Feld16 = cbKundeFeld16.Text;
        pKunde.Feld17 = cbKundeFeld17.Text;
        pKunde.Feld18 = cbKundeFeld18.Text;
        pKunde.Feld19 = cbKundeFeld19.Text;
        pKunde.Feld20 = cbKundeFeld20.Text;

        // Numbers are converted from the editor's shown text, while dates come from the edit
        // value.
        pKunde.Zahl1 = tbKundeZahl1.DisplayText.ToDecimal();
        pKunde.Zahl2 = tbKundeZahl2.DisplayText.ToDecimal();
        pKunde.Zahl3 = tbKundeZahl3.DisplayText.ToDecimal();
        pKunde.Zahl4 = tbKundeZahl4.DisplayText.ToDecimal();
        pKunde.Zahl5 = tbKundeZahl5.DisplayText.ToDecimal();
        pKunde.Zahl6 = tbKundeZahl6.DisplayText.ToDecimal();
        pKunde.Zahl7 = tbKundeZahl7.DisplayText.ToDecimal();
        pKunde.Zahl8 = tbKundeZahl8.DisplayText.ToDecimal();
        pKunde.Zahl9 = tbKundeZahl9.DisplayText.ToDecimal();
        pKunde.Zahl10 = tbKundeZahl10.DisplayText.ToDecimal();
        pKunde.Datum1 = tbKundeDatum1.EditValue.ToDateTime();
        pKunde.Datum2 = tbKundeDatum2.EditValue.ToDateTime();
        pKunde.Datum3 = tbKundeDatum3.EditValue.ToDateTime();
        pKunde.Datum4 = tbKundeDatum4.EditValue.ToDateTime();
        pKunde.Datum5 = tbKundeDatum5.EditValue.ToDateTime();
        pKunde.Datum6 = tbKundeDatum6.EditValue.ToDateTime();
    }

    /// <summary>
    /// Loads the selected product into the position editor so it can be adjusted before adding,
    /// unlike a double-click, which adds it at once.
    /// </summary>
    private void ProduktListBox_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // This return sits inside the try block, so the finally block still resets the wait
            // cursor.
            if (!(ProduktLB.SelectedItem is Produkt vProdukt)) return;
            // Only selection changes made while keyboard focus is within the list are mapped, so
            // other selection changes leave the position editor untouched.
            if (ProduktLB.IsKeyboardFocusWithin)
            {
                // Runs before MapProdukt, so it acts on the position values before they are
                // overwritten.
                QueuePositionUnDo();
                MapProdukt(vProdukt);
                RenewPositionDisplayText(true);
                // With a position selected, the product replaces that existing position's data,
                // which counts as an unsaved change.
                if (positionenLb.SelectedItem != null)
                {
                    _isDirty = true;
                }

                tbMenge.Focus();
            }
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
        finally
        {
            SetMouseNull();
        }
    }

    private async void ProduktListBox_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
    {
        try
        {
            // The wait cursor is set only for a focused sender, and the finally block applies the
            // same test before resetting it.
            if (pSender is UIElement { IsFocused: true })
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // An item in the list has the product as its DataContext, while the list itself has
            // another one. Clicks on the scrollbar or empty space therefore share the list's
            // DataContext and add nothing.
            if (pE.OriginalSource is FrameworkElement vOriginal
                && pE.Source is FrameworkElement vSource
                && vOriginal.DataContext != vSource.DataContext
                && ProduktLB.SelectedItem is Produkt vProdukt)
            {
                ShowLoadingPanel();
                await AddPositionFromProdukt(vProdukt);
            }
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
        finally
        {
            if (pSender is UIElement { IsFocused: true })
            {
                SetMouseNull();
            }
            // Runs even when adding fails, so the loading panel never stays visible after an
            // error.
            HideLoadingPanel();
        }
    }

    /// <summary>
    /// Maps the product into the position editor, then adds it as a position and clears _isDirty.
    /// Errors are reported here, so callers never see them.
    /// </summary>
    private async Task AddPositionFromProdukt(Produkt pProdukt)
    {
        try
        {
            MapProdukt(pProdukt);
            await DoPositionDazu(pProdukt);
            _isDirty = false;
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
    }

    /// <summary>
    /// Returns true when the caller may put pKunde on the document. A null customer, a document
    /// without a customer, or the same customer ID pass without asking. For a document with KundeID
    /// 7 and a pKunde with ID 9, the user is asked, and only Yes returns true.
    /// </summary>
    private bool CheckOverwriteKunde(Kunde pKunde)
    {
        if (pKunde == null) return true;
        var vDok = GetCurrentItem();
        if (vDok != null && vDok.KundeID != null && vDok.KundeID != pKunde.ID)
        {
            var vResult = Windows.MessageBox.ShowQuestion(DokumentUserControlResource.OverwriteExistingCustomer,
                DokumentUserControlResource.OverwriteCustomer);
            return vResult == MessageBoxResult.Yes;
        }

        return true;
    }

    private async Task MapKundeToControl()
    {
        // Does nothing when no Kunde is selected, leaving all editors unchanged.
        if (!(KundeListBox.SelectedItem is Kunde vKunde)) return;
        tbAnrede.EditValue = vKunde.Anrede;
        tbTitel.EditValue = vKunde.Titel;
        tbVorname.EditValue = vKunde.Vorname;
        tbNachname.EditValue = vKunde.Nachname;
        tbFirma.EditValue = vKunde.Firma;
        tbAbteilung.EditValue = vKunde.Abteilung;
        tbUid.EditValue = vKunde.Uid;
        tbKeineUSt.IsChecked = vKunde.KeineUSt.GetValueOrDefault(false);
        cbKeineUStReason.EditValue = vKunde.UstBefreiungText;
        tbAdrStrasse.EditValue = vKunde.AdrStrasse;
        tbAdrPlz.EditValue = vKunde.AdrPlz;
        tbAdrOrt.EditValue = vKunde.AdrOrt;
        tbAdrLand.EditValue = vKunde.AdrLand;
        tbAdrPostfach.EditValue = vKunde.AdrPostfach;
        tbLiefIstAdr.IsChecked = vKunde.LiefIstAdr.GetValueOrDefault(false);
        tbLiefName.EditValue = vKunde.LiefName;
        tbLiefStrasse.EditValue = vKunde.LiefStrasse;
        tbLiefPlz.EditValue = vKunde.LiefPlz;
        tbLiefOrt.EditValue = vKunde.LiefOrt;
        tbLiefLand.EditValue = vKunde.LiefLand;
        tbLiefPostfach.EditValue = vKunde.LiefPostfach;
        tbZfBuyerLiefID.EditValue = vKunde.LiefID;
        tbZfBuyerLiefGlobalID.EditValue = vKunde.LiefGlobalID;
        // When the delivery address is not the main address, the first tab is brought to the
        // front.
        if (tbLiefIstAdr.IsChecked.GetValueOrDefault(false) == false
            && KundeTabControl.SelectedTabIndex != 0)
        {
            KundeTabControl.SelectedTabIndex = 0;
        }
        tbKundenreferenz.EditValue = vKunde.Kundenreferenz;
        cbKundeFeld1.Text = vKunde.Feld1;
        cbKundeFeld2.Text = vKunde.Feld2;
        cbKundeFeld3.Text = vKunde.Feld3;
        cbKundeFeld4.Text = vKunde.Feld4;
        cbKundeFeld5.Text = vKunde.Feld5;
        cbKundeFeld6.Text = vKunde.Feld6;
        cbKundeFeld7.Text = vKunde.Feld7;
        cbKundeFeld8.Text = vKunde.Feld8;
        cbKundeFeld9.Text = vKunde.Feld9;
        cbKundeFeld10.Text = vKunde.Feld10;
        cbKundeFeld11.Text = vKunde.Feld11;
        cbKundeFeld12.Text = vKunde.Feld12;
        cbKundeFeld13.Text = vKunde.Feld13;
        cbKundeFeld14.Text = vKunde.Feld14;
        cbKundeFeld15.Text = vKunde.Feld15;
        cbKundeFeld16.Text = vKunde.Feld16;
        cbKundeFeld17.Text = vKunde.Feld17;
        cbKundeFeld18.Text = vKunde.Feld18;
        cbKundeFeld19.Text = vKunde.Feld19;
        cbKundeFeld20.Text = vKunde.Feld20;
        tbKundeZahl1.EditValue = vKunde.Zahl1;
        tbKundeZahl2.EditValue = vKunde.Zahl2;
        tbKundeZahl3.EditValue = vKunde.Zahl3;
        tbKundeZahl4.EditValue = vKunde.Zahl4;
        tbKundeZahl5.EditValue = vKunde.Zahl5;
        tbKundeZahl6.EditValue = vKunde.Zahl6;
        tbKundeZahl7.EditValue = vKunde.Zahl7;
        tbKundeZahl8.EditValue = vKunde.Zahl8;
        tbKundeZahl9.EditValue = vKunde.Zahl9;
        tbKundeZahl10.EditValue = vKunde.Zahl10;
        tbKundeDatum1.EditValue = vKunde.Datum1;
        tbKundeDatum2.EditValue = vKunde.Datum2;
        tbKundeDatum3.EditValue = vKunde.Datum3;
        tbKundeDatum4.EditValue = vKunde.Datum4;
        tbKundeDatum5.EditValue = vKunde.Datum5;
        tbKundeDatum6.EditValue = vKunde.Datum6;
        tbZfBuyerEmail.EditValue = vKunde.Email;
        tbZfBuyerElectronicAddress.EditValue = vKunde.Email2;
        tbZfBuyerTelefon.EditValue = vKunde.Telefon;
        tbZfBuyerGlobalID.EditValue = vKunde.GlobalID;
        // SetCurrentValue changes the value without replacing any binding on these editors.
        tbZfBuyerGlobalIDSchema.SetCurrentValue(BaseEdit.EditValueProperty, vKunde.GlobalIDSchema);
        tbZfBuyerLiefGlobalIDSchema.SetCurrentValue(BaseEdit.EditValueProperty, vKunde.LiefGlobalIDSchema);
        tbZfBuyerID.EditValue = vKunde.ZfID;
        // If the payment term yields a day count, the next reminder is the document date plus
        // those days. For example, 30 gives the document date plus 30 days. Without a count, the
        // reminder date is cleared.
        var vX = Common.GetTageFromRegEx(vKunde.Zahlungsziel);
        if (vX != null)
        {
            tbNextmahnung.SetCurrentValue(BaseEdit.EditValueProperty, tbDatum.DateTime.AddDays(vX.GetValueOrDefault(0)));
        }
        else
        {
            tbNextmahnung.SetCurrentValue(BaseEdit.EditValueProperty, null);
        }

        if (AppSettings.UseAutoZahlungsziel)
        {
            // Takes the first text whose name starts with the payment term, ignoring case, and
            // that matches the current document type and the payment-terms text type. A term "30"
            // matches a name "30 Tage netto". A null term matches nothing.
            var vDokText = AppData.DokTextList.Find(pX => 
                    vKunde.Zahlungsziel != null && 
                    (pX.Name.ToLower().StartsWith(vKunde.Zahlungsziel.ToLower())) 
                    && (pX.DokumentTyp == (int)_currentDokumentTyp)
                    && (pX.TextTyp == (int)Konfig.TextTyp.Zahlungsbedingungen));
            // With no match, the existing extra text is kept as it is.
            if (vDokText != null)
            {
                rtfExtratext.RtfText = vDokText.Text;
            }
        }

        if (AppSettings.UseOnlyProduktFromLieferant)
        {
            // Reloads the product list filtered by this customer's ID. This is awaited last, after
            // all editors are filled.
            await DataBindProdukt(null, vKunde.ID);
        }
    }

    /// <summary>
    /// Builds the preview report's file name from the filter prefix, the chosen report name and the
    /// ".repx" extension, for example prefix + "Rechnung" + ".repx".
    /// </summary>
    public string CurrentVorschauReportName => AppSettings.FilterDokumente + cbReportName.Text + ".repx";
}
