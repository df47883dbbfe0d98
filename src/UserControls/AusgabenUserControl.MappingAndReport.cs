/*
 * Builds booking entries for the expense screen and turns the bookings view into report data.
 * PerformMultiUSt adds entries to a caller's list, either from a whole document or split by its
 * VAT items, while MapBuchung builds one entry from the form controls with help from
 * GetSortedDateTime and GetBuchungTyp. The collection views _viewAusgabenList, _viewBuchungenList
 * and _viewAnlagenList are shared state: the selection helpers move their current item by ID, and
 * GetReport reads _viewBuchungenList. GetReport loads a report template, reshapes the filtered
 * bookings by report kind and sets the report's date range and PDF metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using static SelteFen.Extensions;
using SelteFen.Konfig;
using SelteFen.Reports;
namespace SelteFen.UserControls;

/// <summary>
/// Interaktionslogik für AusgabenUserControl.xaml
/// </summary>
public partial class AusgabenUserControl : System.Windows.Controls.UserControl
{
    /// <summary>
    /// Appends zero, one or several entries to pBuchungenFinal. A null document adds nothing. A
    /// document without VAT items books pItem itself, changed in place, with zero tax. With accrual
    /// taxation it adds one entry against the open-receivables account. Otherwise it adds one entry
    /// per VAT item, each sized by the item's share of the document gross.
    /// </summary>
    private void PerformMultiUSt(Buchung pItem, List<Buchung> pBuchungenFinal, Dokument pDokument, bool pIsSollBesteuerung)
    {
        int mult = 1;
        int multAusgabe = -1;
        if (pDokument == null)
        {
            return;
        }
        if (pDokument.UStItemList.Count == 0)
        {
            pItem.GKonto = AppSettings.AusgabenImportGKonto;
            pItem.UstBetrag = 0;
            pItem.Ust = 0;
            pItem.Netto = pItem.Brutto.GetValueOrDefault(0) - pItem.UstBetrag.GetValueOrDefault(0);
            pBuchungenFinal.Add(pItem);

        }
        else
        {
            if (pIsSollBesteuerung)
            {
                Buchung vBu = new Buchung(pItem)
                {
                    Beleg = pDokument.Name,
                    BelegDatum = pDokument.Datum,
                    BelegDateiname = pDokument.Name,
                    Text = $"{pDokument.Name} {pDokument.KundenBezeichnung} - {pDokument.Betreff}".CleanUp(),
                    Uid = pDokument.Uid,
                    KundeBezeichnung = pDokument.KundenBezeichnung,
                    GKonto = AppSettings.KontenplanOffeneForderung
                };
                // A cancelled expense keeps its own counter account instead of the
                // open-receivables account.
                if (pItem.Typ == (int)BuchungTyp.AusgabeStorno)
                {
                    vBu.GKonto = pItem.GKonto;
                }
                pBuchungenFinal.Add(vBu);

            }
            else
            {
                for (int i = 0; i < pDokument.UStItemList.Count; i++)
                {
                    decimal? quote = 0;
                    // A zero document gross leaves quote at 0, so each rate's tax and net become
                    // zero rather than a division by zero.
                    if (pDokument.GesamtPreisBrutto != 0)
                    {
                        // If this share comes out as 0.5, every VAT item's tax and net amounts
                        // below are halved for this entry.
                        quote = Konfig.Helpers.Divide(pItem.Brutto, pDokument.GesamtPreisBrutto, mult);
                    }

                    decimal vUst = pDokument.UStItemList[i].Prozent;
                    Buchung vResult = new Buchung(pItem)
                    {
                        Beleg = pDokument.Name,
                        BelegDatum = pDokument.Datum,
                        BelegDateiname = pDokument.Name,
                        Text = $"{pDokument.Name} {pDokument.KundenBezeichnung} - {pDokument.Betreff}".CleanUp(),
                        Ust = vUst,
                        UstBetrag = pDokument.UStItemList[i].Betrag * quote,
                        Netto = pDokument.UStItemList[i].Netto * quote,
                        Uid = pDokument.Uid,
                        KundeBezeichnung = pDokument.KundenBezeichnung
                    };
                    string konto = null;
                    if (pDokument.DokumentTyp == Konfig.DokumentTyp.Gutschrift)
                    {
                        konto = FindKontoByUstGutschrift(vUst, AppSettings.KontenplanGutschriftkontoList, pDokument.AdrLand);
                        // Credit notes set Konto, not GKonto. The fallback chain tries the first
                        // configured credit account when it is not blank, then a localized label
                        // plus the rate in percent format, so a rate of 0.2 reads as about 20.00
                        // %.
                        vResult.Konto = konto ?? AppSettings.KontenplanGutschriftkontoList.FirstOrDefault().WhitespaceToNullString() ?? Localization.AusgabenUserControlResource.Umsatzerlös2 + vUst.ToString("p2");
                    }
                    else
                    {
                        // Domestic documents, where the address country equals the client country,
                        // search the domestic revenue list. All others search the general revenue
                        // list, which is also the fallback below.
                        if (pDokument.AdrLand == AppSettings.MandantLand)
                        {
                            konto = FindKontoByUst(vUst, AppSettings.KontenplanErtragskontoInlandList, pDokument.AdrLand);
                        }
                        else
                        {
                            konto = FindKontoByUst(vUst, AppSettings.KontenplanErtragskontoList, pDokument.AdrLand);
                        }
                        vResult.GKonto = konto ?? AppSettings.KontenplanErtragskontoList.FirstOrDefault().WhitespaceToNullString() ?? Localization.AusgabenUserControlResource.Umsatzerlös2 + vUst.ToString("p2");
                    }
                    vResult.UstCode = "Erlös Inland";
                    CheckUstCode(vResult, konto);

                    // Replaces the proportional net set above, so net plus tax always equals the
                    // entry's gross for this rate.
                    vResult.Netto = vResult.Brutto - vResult.UstBetrag;
                    vResult.Text = $"{pDokument.Name} {pDokument.KundenBezeichnung} - {pDokument.Betreff}";
                    // Purchase documents are booked from the item's account to the down-payment
                    // account, with net and tax sign-flipped by multAusgabe.
                    if (pDokument.Typ == (int)DokumentTyp.Eingangsrechnung || pDokument.Typ == (int)DokumentTyp.Bestellung)
                    {

                        vResult.UstCode = "Ausgabe";
                        vResult.GKonto = pItem.Konto;
                        vResult.Konto = AppSettings.KontenplanAnzahlungenBestellungen;
                        vResult.Netto *= multAusgabe;
                        vResult.UstBetrag *= multAusgabe;

                    }

                    // Runs after the purchase branch, so a non-blank customer account number
                    // overrides GKonto for every document type.
                    if (AppSettings.UseKundenKonto == true)
                    {
                        if (pDokument.KundeMem != null)
                        {
                            if (!string.IsNullOrWhiteSpace(pDokument.KundeMem.Kontonummer))
                            {
                                vResult.GKonto = pDokument.KundeMem.Kontonummer;
                            }
                        }
                    }

                    pBuchungenFinal.Add(vResult);
                }
            }
        }
    }

    /// <summary>
    /// Narrows the bookings view to the accounts chosen in cbKontoSelect, by the rules of
    /// FilteredBuchungen; bookings on the open-receivables account stay only while
    /// chkOffeneForderungen is checked.
    /// </summary>
    private void DataBindKontoFilter()
    {
        bool vMitOffenenForderungen = chkOffeneForderungen.IsChecked.GetValueOrDefault(false);
        _viewBuchungenList.Filter = pX => pX is Buchung vBuchung
                                          && (vMitOffenenForderungen || vBuchung.Konto != AppSettings.KontenplanOffeneForderung)
                                          && FilteredBuchungen(new List<Buchung> { vBuchung }).Count > 0;
    }

    private Buchung GetCurrentItem()
    {
        // Yields null when nothing is selected or the current row is not a Buchung.
        return _viewAusgabenList.CurrentItem as Buchung;
    }

    private Anlagenbuchhaltung GetCurrentAnlagenBuchItem()
    {
        return _viewAnlagenList.CurrentItem as Anlagenbuchhaltung;
    }

    private void SetCurrentItem(Buchung pCurrentItem)
    {
        // Both selections are cleared first, so a null or unknown item leaves neither list
        // selected. Rows are matched by ID, not by reference.
        _viewAusgabenList.MoveCurrentTo(null);
        _viewBuchungenList.MoveCurrentTo(null);
        Buchung vItem = _viewBuchungenList.Cast<Buchung>().FirstOrDefault(pX => pCurrentItem != null && pX.ID == pCurrentItem.ID);
        if (vItem != null)
        {
            _viewBuchungenList.MoveCurrentTo(vItem);
        }
        vItem = _viewAusgabenList.Cast<Buchung>().FirstOrDefault(pX => pCurrentItem != null && pX.ID == pCurrentItem.ID);
        if (vItem != null)
        {
            _viewAusgabenList.MoveCurrentTo(vItem);
        }
    }

    private void SetCurrentAnlagenItem(Anlagenbuchhaltung pCurrentItem)
    {
        _viewAnlagenList.MoveCurrentTo(null);
        Anlagenbuchhaltung vItem = _viewAnlagenList.Cast<Anlagenbuchhaltung>().FirstOrDefault(pX => pCurrentItem != null && pX.ID == pCurrentItem.ID);
        if (vItem != null)
        {
            _viewAnlagenList.MoveCurrentTo(vItem);
        }

    }

    /// <summary>
    /// Builds a new entry from the form controls. When editing, pOldItem supplies the file name,
    /// the type and the timestamp logic.
    /// </summary>
    private Buchung MapBuchung(Buchung pOldItem = null)
    {
        int mult = 1;
        DateTime vDateTime = GetSortedDateTime(pOldItem);

        Buchung vResult = new Buchung
        {
            Datum = vDateTime,
            Konto = cbKonto.Text,
            GKonto = cbGKonto.Text,
            Text = cbText.Text,
            Ust = cbUst.EditValue.ToDecimal(),
            UstCodeStatus = cbUst.EditValue.ToDecimal() == 0 ? cbKeineUStReason?.Text : null,
            Beleg = cbBeleg.Text,
            BelegDatum = tbBelegDatum.EditValue.ToDateTime(),
            Uid = tbUid.Text,
            UstLand = cbUstLand.Text,

            BelegDateiname = pOldItem?.BelegDateiname,
            Typ = pOldItem?.Typ ?? (int)GetBuchungTyp()
        };
        if (rbBrutto.IsChecked.GetValueOrDefault(false))
        {
            // Gross input is converted to net. With a gross of 120 at 0.2, the division by 1.2
            // gives net 100, and the line below gives tax 20.
            vResult.Netto = Konfig.Helpers.Divide(tbBetragBrutto.EditValue.ToDecimal(), mult + vResult.Ust, mult);
        }
        else
        {
            vResult.Netto = tbBetragNetto.EditValue.ToDecimal();
        }

        // Rates are fractions, so tax is net times rate; a missing rate gives zero tax.
        vResult.UstBetrag = vResult.Netto * (vResult.Ust ?? 0);
        return vResult;
    }

    private BuchungTyp GetBuchungTyp()
    {
        // Indexes 0 to 5 map to the listed types. Any other index, including -1 for no selection,
        // falls back to Buchung.
        BuchungTyp vResult = BuchungTyp.Buchung;

        if (cbBuchungTyp.SelectedIndex == 0)
        {
            vResult = BuchungTyp.AusgabeNeu;
        }
        else
        if (cbBuchungTyp.SelectedIndex == 1)
        {
            vResult = BuchungTyp.Buchung;
        }
        else
        if (cbBuchungTyp.SelectedIndex == 2)
        {
            vResult = BuchungTyp.Einlage;
        }
        else
        if (cbBuchungTyp.SelectedIndex == 3)
        {
            vResult = BuchungTyp.Entnahme;
        }
        else
        if (cbBuchungTyp.SelectedIndex == 4)
        {
            vResult = BuchungTyp.Eröffnung;
        }
        else
        if (cbBuchungTyp.SelectedIndex == 5)
        {
            vResult = BuchungTyp.SonstigeEinnahme;
        }
        return vResult;
    }

    /// <summary>
    /// New entries, and edits that change the day, get the chosen day plus the current time of day,
    /// so entries on the same day sort by entry time. Keeping the day keeps the old full timestamp,
    /// so an edit does not reorder the entry.
    /// </summary>
    private DateTime GetSortedDateTime(Buchung pOldItem)
    {
        DateTime vResult = tbDatum.DateTime.Date;
        if (pOldItem != null && pOldItem.Datum.HasValue)
        {
            if (vResult.Date != pOldItem.Datum.Value.Date)
            {
                vResult += DateTime.Now.TimeOfDay;
            }
            else
            {
                vResult = pOldItem.Datum.Value;
            }
        }
        else
        {
            vResult += DateTime.Now.TimeOfDay;
        }

        return vResult;
    }

    private void BindBuchungen()
    {
        DataBindComboBoxes(cbBuchungTyp.Text);

        // Default rates are set only when no row is selected, so editing a row keeps its rate.
        if (GetCurrentItem() == null)
        {
            if (cbBuchungTyp.SelectedIndex == 0)
            {
                cbUst.SelectedIndex = AppSettings.StandardUstIndex;
            }
            else
            {
                // Other types default to the first zero-percent rate. FindIndex returns -1 when
                // none exists, which clears the selection.
                cbUst.SelectedIndex = ((IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0);
            }
        }
    }

    private void InitReportCb()
    {
        var vOlditem = cbReportName.SelectedItem;
        var vData = AppSettings.FilterAusgaben;
        var vRechnungsvorlagenList = ReportHelper.GetDokumentReports(vData, true);
        cbReportName.ItemsSource = vRechnungsvorlagenList;
        // The previous choice is found again by its string form after the list is reloaded. If it
        // is gone, FirstOrDefault gives null and nothing stays selected.
        cbReportName.SelectedItem = vOlditem != null ? vRechnungsvorlagenList.FirstOrDefault(pX => pX.ToNullString() == vOlditem.ToNullString()) : vRechnungsvorlagenList.FirstOrDefault();
    }

    private DevExpress.XtraReports.UI.XtraReport GetReport(string pReportName, bool pFilterDatum = false)
    {
        var vReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(pReportName, true),
            pReportName, DokumentTyp.Rechnung);

        reportsVorschau?.InitReport(vReport);

        List<Buchung> vBuchungenFiltered = _viewBuchungenList.Cast<Buchung>().ToList();
        vBuchungenFiltered = FilteredBuchungen(vBuchungenFiltered);
        if (pFilterDatum)
        {
            DateTime? vDatumVon = cbDatumVon.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBis.EditValue as DateTime?;
            // Drafts are dropped only when date filtering is requested. Datum carries a time of
            // day, so the end bound is the day after the chosen end date: an entry at 14:00 on
            // that date still passes.
            vBuchungenFiltered = vBuchungenFiltered.Where(pX =>
                pX.Status != (int)BuchungsStatus.Entwurf
                &&
                (vDatumVon == null || vDatumVon <= pX.Datum)
                &&
                (vDatumBis == null || vDatumBis.Value.AddDays(1) > pX.Datum)).ToList();
        }
        if (pReportName.ToUpper().Contains("Gewinn".ToUpper()))
        {

            // For the profit report, entries whose counter account is a revenue account get Konto
            // and GKonto swapped, so the revenue account sits in Konto.
            vBuchungenFiltered = vBuchungenFiltered.Select(pX => pX.CopyValuesInNewBuchung()).ToList();
            foreach (Buchung vBu in vBuchungenFiltered)
            {
                if (AppSettings.KontenplanErtragskontoList.Contains(vBu.GKonto) ||
                    AppSettings.KontenplanErtragskontoAusland0Prozent.Contains(vBu.GKonto) ||
                    AppSettings.KontenplanErtragskontoEu0Prozent.Contains(vBu.GKonto))
                {
                    var vKonto = vBu.Konto;
                    vBu.Konto = vBu.GKonto;
                    vBu.GKonto = vKonto;
                }
            }
            ReportEaDataSource vDataSource = new ReportEaDataSource(vBuchungenFiltered, true);
            vReport.DataSource = vDataSource;
        }
        else if (pReportName.ToUpper().Contains(Sollhaben.ToUpper()))
        {
            // The balance report's data source comes from GetSollHabenDataSource, which also
            // receives the user's SaldoWithUst setting.
            var vDataSource = GetSollHabenDataSource(vBuchungenFiltered, UserSettings.SaldoWithUst);

            vReport.DataSource = vDataSource;
        }
        else if (pReportName.ToUpper().Contains("Kontoauszug".ToUpper()))
        {
            // The statement adds a mirrored copy of every entry, with the accounts swapped and the
            // net and tax negated, so each entry appears on both its accounts with opposite signs.
            var vBu2List = new List<Buchung>();
            foreach (Buchung vBu in vBuchungenFiltered)
            {
                Buchung vBu2 = new Buchung(vBu);
                vBu2.Konto = vBu.GKonto;
                vBu2.GKonto = vBu.Konto;
                vBu2.Netto = -vBu.Netto;
                vBu2.UstBetrag = -vBu.UstBetrag;
                vBu2List.Add(vBu2);
            }

            ReportEaDataSource vDataSource = new ReportEaDataSource(vBuchungenFiltered.Concat(vBu2List).ToList(), false);
            vReport.DataSource = vDataSource;
        }
        else
        {
            ReportEaDataSource vDataSource = new ReportEaDataSource(vBuchungenFiltered, true);
            vReport.DataSource = vDataSource;
        }

        // The range comes from all loaded bookings, not the filtered ones. Min and Max over
        // nullable dates return null on an empty list, which skips the widening below.
        DateTime? vMinDatum = _buchungenList.Min(pX => pX.Datum);
        DateTime? vMaxDatum = _buchungenList.Max(pX => pX.Datum);
        DateTime? vFirstDatum = cbDatumVonBuchung.EditValue as DateTime?;
        DateTime? vLastDatum = cbDatumBisBuchung.EditValue as DateTime?;
        // The range only grows: a selected start before the earliest booking replaces the minimum,
        // and a selected end after the latest booking replaces the maximum. Bookings spanning days
        // 3 to 20 with a filter from day 1 give a range from day 1 to day 20.
        if (vFirstDatum != null && vMinDatum != null)
        {
            if (vFirstDatum < vMinDatum)
            {
                vMinDatum = cbDatumVonBuchung.EditValue as DateTime?;
            }
        }
        if (vLastDatum != null && vMaxDatum != null)
        {
            if (vLastDatum > vMaxDatum)
            {
                vMaxDatum = cbDatumBisBuchung.EditValue as DateTime?;
            }
        }
        ReportHelper.SetParameters(vReport, vMinDatum, vMaxDatum);

        // The PDF subject and title use the report name without its .repx extension.
        vReport.ExportOptions.Pdf.DocumentOptions.Subject = vReport.Name.Replace(".repx", "");
        vReport.ExportOptions.Pdf.DocumentOptions.Title = vReport.Name.Replace(".repx", "");
        vReport.ExportOptions.Pdf.DocumentOptions.Application = "EasyFirma 3";



        return vReport;
    }
}
