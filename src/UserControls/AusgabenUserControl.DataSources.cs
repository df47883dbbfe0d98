/*
 * Supplies the expense view's data. GetBuchungen filters AppData.BuchungList to expense-type
 * bookings within the range of the two date editors, fills missing DatevDokID values and
 * recomputes UstBetrag on the shared booking objects. GetBilanzBuchungen turns fixed assets and
 * those bookings into SollHabenViewItem rows with depreciation values and group codes, and
 * GetPlanBuchungen plans yearly depreciation bookings per asset. The chart methods sum amounts per
 * account, the nested lists wrap bookings as report data sources with resource-based field names,
 * and BuchungSorter orders bookings newest first. Every consumer enumerates GetBuchungen again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

using SelteFen.Konfig;
using SelteFen.Reports;
using DevExpress.Xpf.Editors;
using System.Data;
using System.Windows.Input;
using SelteFen.UserControls.Localization;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using System.Diagnostics;
using System.Resources;
using System.Reflection.Emit;
using DevExpress.Data;
using SelteFen.Reports.DataSources;
using System.Threading.Tasks;
using System.Web.UI.WebControls;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using DevExpress.Xpf.Docking;
using System.Net.Http.Headers;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl : UserControl
    {
        /// <summary>
        /// Comparer that sorts bookings in descending order by Datum, then Konto, then GKonto, then
        /// Brutto, reversing the natural comparison at each step. A null item or a non-Buchung
        /// object sorts before a real booking, and two such objects compare equal.
        /// </summary>
        public class BuchungSorter : IComparer
        {
            public int Compare(object pX, object pY)
            {
                var x = pX as Buchung;
                var y = pY as Buchung;
                if ((x == null && y == null))
                    return 0;

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                int result;
                // A missing Datum counts as today's date, so an undated booking sorts among
                // today's. Example: a booking dated yesterday against one dated today gives
                // DateTime.Compare -1, which is turned into 1, so today's booking comes first.
                result = DateTime.Compare(x.Datum ?? DateTime.Now.Date, y.Datum ?? DateTime.Now.Date);
                if (result > 0)
                    return -1;
                if (result < 0)
                    return 1;
                
                // Accounts are compared ordinally, by character code, not by culture. A null
                // string is smaller than any other value, so after the reversal it ends up behind
                // them.
                result = string.CompareOrdinal(x.Konto, y.Konto);
                if (result > 0)
                    return -1;
                if (result < 0)
                    return 1;
                
                result = string.CompareOrdinal(x.GKonto, y.GKonto);
                if (result > 0)
                    return -1;
                if (result < 0)
                    return 1;
                
                // A null Brutto counts as 0. Bookings that are equal on all four keys compare as
                // 0.
                result = decimal.Compare(x.Brutto ?? 0, y.Brutto ?? 0);
                if (result > 0)
                    return -1;
                if (result < 0)
                    return 1;

                return 0;
            }
        }

        /// <summary>
        /// Report data source that holds, for each given booking, the result of
        /// CopyValuesInNewBuchung. The sign changes below are applied to those results.
        /// </summary>
        public class ReportEaDataSource : SolmeRelList<Buchung>, IDisplayNameProvider
        {
            public ReportEaDataSource(IEnumerable<Buchung> pSource, bool pFlipBetrag = false)
            {

                foreach (var lBuchung in pSource)
                {
                    var newBuchung = lBuchung.CopyValuesInNewBuchung();

                    // With pFlipBetrag, bookings of Typ 1, 2, 3, 6, 12 or 16 get Netto and
                    // UstBetrag negated and UstCode set to "Ausgabe"; Brutto is not touched.
                    // Example: Netto 100.00 and UstBetrag 19.00 become -100.00 and -19.00. Null
                    // amounts stay null.
                    if (pFlipBetrag)
                    {
                        if ((newBuchung.Typ == (int)BuchungTyp.Ausgabe) ||
                            (newBuchung.Typ == (int)BuchungTyp.AusgabeNeu) ||
                            (newBuchung.Typ == (int)BuchungTyp.AusgabeRegKasse) ||
                            (newBuchung.Typ == (int)BuchungTyp.ZahlungGutschrift) ||
                            (newBuchung.Typ == (int)BuchungTyp.Skonto) ||
                            (newBuchung.Typ == (int)BuchungTyp.Gebühr)
                           )
                        {
                            int nFlipMultiplier = -1;
                            newBuchung.Netto = newBuchung.Netto * nFlipMultiplier;
                            newBuchung.UstBetrag = newBuchung.UstBetrag * nFlipMultiplier;
                            newBuchung.UstCode = "Ausgabe";
                        }
                    }

                    Add(newBuchung);
                }
            }

            /// <summary>
            /// Gives report designer field names. The last accessor in the path is looked up in the
            /// ReportData resources, and the raw field name is shown when no entry exists. An empty
            /// path gives null.
            /// </summary>
            public new string GetFieldDisplayName(string[] pFieldAccessors)
            {
                if (pFieldAccessors.Length == 0)
                    return null;

                var displayName = new ResourceManager(typeof(ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]);
                return displayName ?? pFieldAccessors[pFieldAccessors.Length - 1];
            }

            /// <summary>
            /// Caption the report designer shows for this data source.
            /// </summary>
            public string GetDataSourceDisplayName()
            {
                return AusgabenUserControlResource.EinnahmenAusgaben;
            }

        }

        /// <summary>
        /// Applies the same display-name lookup as ReportEaDataSource to SollHabenViewItem rows; it
        /// has no constructor that fills it.
        /// </summary>
        private class ReportSollHabenDataSource : SolmeRelList<SollHabenViewItem>, IDisplayNameProvider
        {
            public new string GetFieldDisplayName(string[] pFieldAccessors)
            {
                if (pFieldAccessors.Length == 0)
                    return null;

                var displayName = new ResourceManager(typeof(ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]);
                return displayName ?? pFieldAccessors[pFieldAccessors.Length - 1];
            }

            public string GetDataSourceDisplayName()
            {
                return AusgabenUserControlResource.SollHaben;
            }
        }

        /// <summary>
        /// Bubbling routed event registered under the name LoadControlAusgabenUserControl with a
        /// ShowEventHandler signature.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent(
            "LoadControlAusgabenUserControl",
            RoutingStrategy.Bubble,
            typeof(ShowEventHandler),
            typeof(AusgabenUserControl));

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and each enumeration reads
        /// the date editors and AppData.BuchungList again. It keeps bookings whose Status is
        /// StatusEnum.Nothing (in the recycle bin the deleted ones), whose Typ is 3, 4, 6, 7, 8, 9,
        /// 11, 18 or 19 and whose Datum lies in the chosen range. A missing editor value leaves
        /// that side of the range open.
        /// </summary>
        private IEnumerable<Buchung> GetBuchungen(bool pIsShowJustDeleted = false)
        {
            var vDatumVon = cbDatumVonBuchung.EditValue as DateTime?;
            var vDatumBis = cbDatumBisBuchung.EditValue as DateTime?;
            // The end is moved one day ahead, so bookings on the last chosen day pass even when
            // Datum carries a time of day. Example: an end value of day D at midnight becomes D+1
            // at midnight, which is excluded.
            vDatumBis = vDatumBis?.AddDays(1);

            var query = AppData.BuchungList
                .Where(pX =>
                    (
                     (!pIsShowJustDeleted && (pX.Status == (int)BaseObservableList.StatusEnum.Nothing)) ||
                     (pIsShowJustDeleted && (pX.Status == (int)BaseObservableList.StatusEnum.Deleted))
                     ) &&
                     ((pX.Typ == (int)BuchungTyp.Ausgabe) ||
                      (pX.Typ == (int)BuchungTyp.AusgabeNeu) ||
                      (pX.Typ == (int)BuchungTyp.Buchung) ||
                      (pX.Typ == (int)BuchungTyp.Einlage) ||
                      (pX.Typ == (int)BuchungTyp.Entnahme) ||
                      (pX.Typ == (int)BuchungTyp.Eröffnung) ||
                      (pX.Typ == (int)BuchungTyp.SonstigeEinnahme) ||
                      (pX.Typ == (int)BuchungTyp.ErechnungEinnahme) ||
                      (pX.Typ == (int)BuchungTyp.ErechnungAusgabe)) && (
                         ((vDatumVon == null) || (pX.Datum >= vDatumVon)) &&
                         ((vDatumBis == null) || (pX.Datum < vDatumBis)))).ToList();

            // ToList fixes the matching set before the loop writes to the bookings. These are the
            // shared AppData objects, and they keep the written values.
            foreach (var lBuchung in query)
            {
                // A blank DatevDokID is filled from the linked document found by DokumentID.
                // Bookings without a DokumentID keep it blank.
                if (string.IsNullOrWhiteSpace(lBuchung.DatevDokID))
                {
                    if (lBuchung.DokumentID != null)
                    {
                        var dokument = AppData.DokumentList.GetById(lBuchung.DokumentID);
                        lBuchung.DatevDokID = dokument.DatevDokID;
                    }
                }

                // UstBetrag is the rounded gross amount minus Netto, not Netto times Ust, so Netto
                // plus UstBetrag equals the rounded gross. Example: Netto 10.00 and Ust 0.19 give
                // 11.90 - 10.00 = 1.90. Netto 0.05 gives 0.0595, which rounds to 0.06, so
                // UstBetrag is 0.01.
                lBuchung.UstBetrag = (lBuchung.Netto * (1 + lBuchung.Ust)).RoundTo2Decimal() - lBuchung.Netto;

                yield return lBuchung;
            }
        }

        /// <summary>
        /// Refreshes the asset cache and builds planned depreciation bookings for the assets in
        /// AppData.AnlagenBuchaltungListFilterd. Both dates are read through Value, so pDatumBis
        /// must not be null, and pDatumVon must not be null once an asset reaches the range test.
        /// Assets without Inbetriebnahme or NutzungsdauerJahr are skipped.
        /// </summary>
        private async Task<List<Buchung>> GetPlanBuchungen(DateTime? pDatumVon, DateTime? pDatumBis)
        {
            var retVal = new List<Buchung>();

            // December 31 of the end date's year, taken before the end is moved forward one day.
            DateTime vJahrUltimo = new DateTime(pDatumBis.Value.Year, 12, 31);

            pDatumBis = pDatumBis?.AddDays(1);

            await AppData.RefreshAsync(AppData.CacheToRefresh.AnlagenBuchaltung);

            foreach (var anlage in AppData.AnlagenBuchaltungListFilterd)
            {
                if (anlage.Inbetriebnahme == null || anlage.NutzungsdauerJahr == null)
                {
                    continue;
                }

                // Produces one candidate per year of useful life, on the same day and month as
                // Inbetriebnahme. Example: NutzungsdauerJahr 3 gives the commissioning day itself
                // plus its first and second anniversaries.
                for (var i = 0; i < anlage.NutzungsdauerJahr; i++)
                {
                    var buchungsDatum = anlage.Inbetriebnahme.Value.AddYears(i);
                    // Only the first year is flagged, and only when Inbetriebnahme falls on or
                    // after July 1 of its own year. The flag is handed to AnlagenBuchen together
                    // with retVal.
                    var alreadyBooked = i == 0 && anlage.Inbetriebnahme.Value >= new DateTime(anlage.Inbetriebnahme.Value.Year, 7, 1);

                    if (pDatumVon.Value <= buchungsDatum && pDatumBis.Value > buchungsDatum)
                    {
                        // A candidate inside the range is booked when the range ends exactly on
                        // December 31 or when the candidate lies in an earlier year than the range
                        // end. Example: with a range ending on June 30, anniversaries in that
                        // final year are skipped, while those in earlier years of the range are
                        // booked. The comparison is exact, so an end value with a time of day
                        // never counts as December 31.
                        if ((pDatumBis.Value.AddDays(-1) == vJahrUltimo) || (buchungsDatum.Year != pDatumBis.Value.Year))
                        {
                            AnlagenBuchen(anlage, retVal, buchungsDatum, alreadyBooked);
                        }
                    }
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Report source of BuchungReportViewModel objects, each wrapping the result of
        /// CopyValuesInNewBuchung for one booking.
        /// </summary>
        private class ReportAusgaben : SolmeRelList<BuchungReportViewModel>
        {
            public ReportAusgaben(IEnumerable<Buchung> pSource)
            {
                foreach (var buchung in pSource)
                {
                    Add(new BuchungReportViewModel(buchung.CopyValuesInNewBuchung()));
                }
            }
        }

        /// <summary>
        /// Refreshes the asset cache and returns a deferred query over
        /// AppData.AnlagenBuchaltungList. It keeps assets with Status Nothing (in the recycle bin the
        /// deleted ones) whose Inbetriebnahme lies from pDatumVon up to, not including, one day
        /// past pDatumBis, and a null bound leaves that side open. The query runs only when enumerated, against the
        /// list as it is then. An asset without Inbetriebnahme fails any bound that is set.
        /// </summary>
        private async Task<IEnumerable<Anlagenbuchhaltung>> GetPlanBuchungenReport(DateTime? pDatumVon, DateTime? pDatumBis, bool pIsShowJustDeleted = false)
        {
            var vAnzeigeBis = pDatumBis?.AddDays(1);

            await AppData.RefreshAsync(AppData.CacheToRefresh.AnlagenBuchaltung);

            var query = AppData.AnlagenBuchaltungList
                .Where(pX =>
                    ((!pIsShowJustDeleted && (pX.Status == (int)BaseObservableList.StatusEnum.Nothing)) ||
                    (pIsShowJustDeleted && (pX.Status == (int)BaseObservableList.StatusEnum.Deleted))) &&
                    (((pDatumVon == null) || (pX.Inbetriebnahme >= pDatumVon)) &&
                    ((vAnzeigeBis == null) || (pX.Inbetriebnahme < vAnzeigeBis))));
            return query;
        }

        /// <summary>
        /// Builds the debit/credit rows for the report. It first adds one AFA row per active fixed
        /// asset commissioned up to the end date, then one GKONTO row per dated booking from
        /// GetBuchungen. The result is empty when the end editor has no date.
        /// </summary>
        private List<SollHabenViewItem> GetBilanzBuchungen()
        {
            var vSollHabenViews = new List<SollHabenViewItem>();

            var vDatumBis = cbDatumBisBuchung.EditValue as DateTime?;
            if (vDatumBis == null)
                return vSollHabenViews;
            // The end is moved one day ahead, as in GetBuchungen. The year tests below use this
            // moved date, so an end of December 31 counts as the following year.
            vDatumBis = vDatumBis?.AddDays(1);


            foreach (var lAnlagenbuchhaltung in AppData.AnlagenBuchaltungList)
            {
                if (lAnlagenbuchhaltung.Status != (int)BaseObservableList.StatusEnum.Nothing)
                    continue;

                if (lAnlagenbuchhaltung.Inbetriebnahme == null)
                    continue;
                if (lAnlagenbuchhaltung.Inbetriebnahme >= vDatumBis)
                    continue;

                var vSollHabenViewItem = new SollHabenViewItem();

                // Anschaffungswert is only filled for assets commissioned in the year before the
                // end date's year; other rows leave it unset.
                if (lAnlagenbuchhaltung.Inbetriebnahme.Value.Year == vDatumBis.Value.Year - 1)
                    vSollHabenViewItem.Anschaffungswert = lAnlagenbuchhaltung.Anschaffungswert;

                // AfaBisher is Afa times the number of years between Inbetriebnahme and the end
                // year, and AfaAktuell is one year's Afa; both are rounded to two places. Example:
                // Afa 250.00 for an asset three years older than the end year gives AfaBisher
                // 750.00 and AfaAktuell 250.00.
                var vAfaBDiff = vDatumBis.Value.Year - lAnlagenbuchhaltung.Inbetriebnahme.Value.Year;

                decimal? vAfaAkt = 0;

                var vAfaAlt = lAnlagenbuchhaltung.JahresAfA * vAfaBDiff;

                vAfaAkt = lAnlagenbuchhaltung.JahresAfA;
                vSollHabenViewItem.AfaAktuell = vAfaAkt.RoundTo2Decimal();

                if (vAfaAlt != null)
                    vSollHabenViewItem.AfaBisher = vAfaAlt.RoundTo2Decimal();

                vSollHabenViewItem.AnlageId = lAnlagenbuchhaltung.ID;

                // Text starts as "-". A positive KontoNr replaces it with the number and a space,
                // and a non-blank Bezeichnung is appended to whatever is there.
                vSollHabenViewItem.Text = "-";

                if (lAnlagenbuchhaltung.KontoNr > 0)
                {
                    vSollHabenViewItem.Text = lAnlagenbuchhaltung.KontoNr + " ";
                }

                if (!string.IsNullOrWhiteSpace(lAnlagenbuchhaltung.Name))
                {
                    vSollHabenViewItem.Text += lAnlagenbuchhaltung.Name;
                }

                // Konto always joins KontoNr and Bezeichnung with a space, even when the number is
                // zero or the name is empty.
                vSollHabenViewItem.Konto = lAnlagenbuchhaltung.KontoNr + " " + lAnlagenbuchhaltung.Name;

                vSollHabenViewItem.GkontoAfa = lAnlagenbuchhaltung.PAfA;
                vSollHabenViewItem.Buchungsdatum = lAnlagenbuchhaltung.Inbetriebnahme;

                // The remaining book value is only computed when the end year is the current year.
                // In that case an asset without NutzungsdauerJahr leaves through continue and gets
                // no row at all.
                if (vDatumBis.Value.Year == DateTime.Now.Year)
                {
                    var diff = vDatumBis.Value.Year - lAnlagenbuchhaltung.Inbetriebnahme.Value.Year;

                    decimal? wert = 0;

                    decimal div;
                    if (lAnlagenbuchhaltung.NutzungsdauerJahr != null)
                        div = (decimal)lAnlagenbuchhaltung.NutzungsdauerJahr;
                    else continue;

                    // In the year of commissioning, the remaining value is Anschaffungswert minus
                    // one year's share. Example: 1200.00 over 3 years gives 1200.00 - 400.00 =
                    // 800.00.
                    if (diff == 0)
                    {
                        var d = (lAnlagenbuchhaltung.Anschaffungswert / div);
                        var rest = lAnlagenbuchhaltung.Anschaffungswert - d;
                        vSollHabenViewItem.AbschreibungRestBuchwert = rest;

                    }
                    else
                    {
                        for (int i = 0; i < diff; i++)
                        {
                            var d = (lAnlagenbuchhaltung.Anschaffungswert / div);
                            wert = lAnlagenbuchhaltung.Anschaffungswert - d * (i + 2);
                        }
                        vSollHabenViewItem.AbschreibungRestBuchwert = wert;
                    }

                }

                vSollHabenViewItem.BuchungType = "AFA";
                vSollHabenViewItem.Hinweis = "";

                //- GROUPING ATTRIBUTES ------------------------------------------------------------------------

                vSollHabenViewItem.Gruppe = lAnlagenbuchhaltung.UnterkontoAfa ?? "";
                // Asset rows are grouped by UnterkontoAfa and subgrouped by the asset's Konto,
                // with null turned into an empty string.
                vSollHabenViewItem.Subgruppe = lAnlagenbuchhaltung.Konto ?? "";

                vSollHabenViews.Add(vSollHabenViewItem);
            }

            // Enumerating GetBuchungen here recomputes UstBetrag on the shared bookings once more.
            // Only bookings with a Datum produce a row.
            var vBuchungen = GetBuchungen();

            foreach (var vBuchung in vBuchungen)
            {
                var vSollHabenViewItem = new SollHabenViewItem();

                if (vBuchung.Datum != null)
                {
                    var vDatum = (DateTime)vBuchung.Datum;

                    // Anschaffungswert is only carried for asset additions (Art Anlagevermögen,
                    // Typ Anlagenzugang) dated in the year before the end year.
                    if ((vDatum.Year == vDatumBis.Value.Year - 1) &&
                        (vBuchung.Art == (int)Buchung.BuchungsArtEnum.Anlagevermögen) &&
                        (vBuchung.Typ == (int)Buchung.BuchungsTypenEnum.Anlagenzugang))
                        vSollHabenViewItem.Anschaffungswert = vBuchung.Netto;

                    // For booking rows, AfaBisher carries the UstBetrag computed in GetBuchungen,
                    // while AfaAktuell and AbschreibungRestBuchwert are 0.
                    vSollHabenViewItem.AfaBisher = vBuchung.UstBetrag;
                    vSollHabenViewItem.AfaAktuell = 0;
                    vSollHabenViewItem.GkontoAfa = vBuchung.GKonto;
                    vSollHabenViewItem.AnlageId = vBuchung.ID;
                    vSollHabenViewItem.Text = vBuchung.Text;
                    vSollHabenViewItem.BuchungType = "GKONTO";
                    vSollHabenViewItem.Buchungsdatum = vBuchung.Datum;
                    vSollHabenViewItem.Konto = vBuchung.Konto;

                    // UstCode is "Ausgabe" for Typ 1, 2, 3, 6, 12 and 16, the same set that
                    // ReportEaDataSource flips. The Privateinlage and BuchungLrw checks run
                    // afterwards and win when they match. Other types leave UstCode unset.
                    switch (vBuchung.Typ)
                    {
                        case 1:
                        case 2:
                        case 12:
                        case 16:
                        case 6:
                        case 3:
                            vSollHabenViewItem.UstCode = "Ausgabe"; break;
                    }

                    if (vBuchung.Typ == (int)Buchung.BuchungsTypenEnum.Privateinlage)
                    {
                        vSollHabenViewItem.UstCode = "Einnahme";
                    }

                    if (vBuchung.Typ == (int)Buchung.BuchungsTypenEnum.BuchungLrw)
                    {
                        vSollHabenViewItem.UstCode = "";
                    }

                    vSollHabenViewItem.AbschreibungRestBuchwert = 0;

                    //- GROUPING ATTRIBUTES ------------------------------------------------------------------------

                    vSollHabenViewItem.Gruppe = " ";
                    // Booking rows are subgrouped by GKonto (empty for null) and start in group "
                    // " (one space), which stays for any GKonto the switch does not list.
                    vSollHabenViewItem.Subgruppe = vBuchung.GKonto ?? "";

                    // Maps known counter-account constants to fixed group codes. Several constants
                    // share a code; for example, BuchungGKonto4400 and BuchungGKonto6021 both give
                    // "801". A null GKonto matches no case.
                    switch (vBuchung.GKonto)
                    {
                        case MagicStrings.BuchungGKonto4001:
                            vSollHabenViewItem.Gruppe = "800";
                            break;
                        case MagicStrings.BuchungGKonto4190:
                            vSollHabenViewItem.Gruppe = "840";
                            break;
                        case MagicStrings.BuchungGKonto4400:
                            vSollHabenViewItem.Gruppe = "801";
                            break;
                        case MagicStrings.BuchungGKonto4500:
                            vSollHabenViewItem.Gruppe = "802";
                            break;
                        case MagicStrings.BuchungGKonto4510:
                            vSollHabenViewItem.Gruppe = "830";
                            break;
                        case MagicStrings.BuchungGKonto4520:
                            vSollHabenViewItem.Gruppe = "835";
                            break;
                        case MagicStrings.BuchungGKonto4600:
                            vSollHabenViewItem.Gruppe = "803";
                            break;
                        case MagicStrings.BuchungGKonto4670:
                            vSollHabenViewItem.Gruppe = "943";
                            break;
                        case MagicStrings.BuchungGKonto6000:
                            vSollHabenViewItem.Gruppe = "900";
                            break;
                        case MagicStrings.BuchungGKonto6020:
                            vSollHabenViewItem.Gruppe = "841";
                            break;
                        case MagicStrings.BuchungGKonto6021:
                            vSollHabenViewItem.Gruppe = "801";
                            break;
                        case MagicStrings.BuchungGKonto6022:
                            vSollHabenViewItem.Gruppe = "804";
                            break;
                        case MagicStrings.BuchungGKonto6023:
                            vSollHabenViewItem.Gruppe = "805";
                            break;
                        case MagicStrings.BuchungGKonto6024:
                            vSollHabenViewItem.Gruppe = "802";
                            break;
                        case MagicStrings.BuchungGKonto6025:
                            vSollHabenViewItem.Gruppe = "806";
                            break;
                        case MagicStrings.BuchungGKonto6026:
                            vSollHabenViewItem.Gruppe = "807";
                            break;
                        case MagicStrings.BuchungGKonto6027:
                            vSollHabenViewItem.Gruppe = "808";
                            break;
                        case MagicStrings.BuchungGKonto6030:
                            vSollHabenViewItem.Gruppe = "809";
                            break;
                        case MagicStrings.BuchungGKonto6031:
                            vSollHabenViewItem.Gruppe = "810";
                            break;
                        case MagicStrings.BuchungGKonto6040:
                            vSollHabenViewItem.Gruppe = "811";
                            break;
                        case MagicStrings.BuchungGKonto6046:
                            vSollHabenViewItem.Gruppe = "810";
                            break;
                        case MagicStrings.BuchungGKonto6050:
                            vSollHabenViewItem.Gruppe = "815";
                            break;
                        case MagicStrings.BuchungGKonto6200:
                            vSollHabenViewItem.Gruppe = "948";
                            break;
                        case MagicStrings.BuchungGKonto6202:
                            vSollHabenViewItem.Gruppe = "910";
                            break;
                        case MagicStrings.BuchungGKonto6205:
                            vSollHabenViewItem.Gruppe = "812";
                            break;
                        case MagicStrings.BuchungGKonto6210:
                            vSollHabenViewItem.Gruppe = "910";
                            break;
                        case MagicStrings.BuchungGKonto6220:
                            vSollHabenViewItem.Gruppe = "930";
                            break;
                        case MagicStrings.BuchungGKonto6224:
                            vSollHabenViewItem.Gruppe = "850";
                            break;
                        case MagicStrings.BuchungGKonto6240:
                            vSollHabenViewItem.Gruppe = "948";
                            break;
                        case MagicStrings.BuchungGKonto6244:
                            vSollHabenViewItem.Gruppe = "914";
                            break;
                        case MagicStrings.BuchungGKonto6301:
                            vSollHabenViewItem.Gruppe = "920";
                            break;
                        case MagicStrings.BuchungGKonto6303:
                            vSollHabenViewItem.Gruppe = "923";
                            break;
                        case MagicStrings.BuchungGKonto6305:
                            vSollHabenViewItem.Gruppe = "922";
                            break;
                        case MagicStrings.BuchungGKonto6306:
                            vSollHabenViewItem.Gruppe = "944";
                            break;
                        case MagicStrings.BuchungGKonto6310:
                            vSollHabenViewItem.Gruppe = "921";
                            break;
                        case MagicStrings.BuchungGKonto6315:
                            vSollHabenViewItem.Gruppe = "918";
                            break;
                        case MagicStrings.BuchungGKonto6319:
                            vSollHabenViewItem.Gruppe = "916";
                            break;
                        case MagicStrings.BuchungGKonto6320:
                            vSollHabenViewItem.Gruppe = "911";
                            break;
                        case MagicStrings.BuchungGKonto6336:
                            vSollHabenViewItem.Gruppe = "940";
                            break;
                        case MagicStrings.BuchungGKonto6390:
                            vSollHabenViewItem.Gruppe = "945";
                            break;
                        case MagicStrings.BuchungGKonto6400:
                            vSollHabenViewItem.Gruppe = "930";
                            break;
                        case MagicStrings.BuchungGKonto6420:
                            vSollHabenViewItem.Gruppe = "930";
                            break;
                        case MagicStrings.BuchungGKonto6430:
                            vSollHabenViewItem.Gruppe = "947";
                            break;
                        case MagicStrings.BuchungGKonto6435:
                            vSollHabenViewItem.Gruppe = "953";
                            break;
                        case MagicStrings.BuchungGKonto6440:
                            vSollHabenViewItem.Gruppe = "912";
                            break;
                        case MagicStrings.BuchungGKonto6450:
                            vSollHabenViewItem.Gruppe = "913";
                            break;
                        case MagicStrings.BuchungGKonto6468:
                            vSollHabenViewItem.Gruppe = "957";
                            break;
                        case MagicStrings.BuchungGKonto6470:
                            vSollHabenViewItem.Gruppe = "924";
                            break;
                        case MagicStrings.BuchungGKonto6530:
                            vSollHabenViewItem.Gruppe = "941";
                            break;
                        case MagicStrings.BuchungGKonto6535:
                            vSollHabenViewItem.Gruppe = "949";
                            break;
                        case MagicStrings.BuchungGKonto6640:
                            vSollHabenViewItem.Gruppe = "836";
                            break;
                        case MagicStrings.BuchungGKonto6750:
                            vSollHabenViewItem.Gruppe = "926";
                            break;
                        case MagicStrings.BuchungGKonto6780:
                            vSollHabenViewItem.Gruppe = "947";
                            break;
                        case MagicStrings.BuchungGKonto6831:
                            vSollHabenViewItem.Gruppe = "951";
                            break;
                        case MagicStrings.BuchungGKonto6832:
                            vSollHabenViewItem.Gruppe = "909";
                            break;
                        case MagicStrings.BuchungGKonto6842:
                            vSollHabenViewItem.Gruppe = "914";
                            break;
                        case MagicStrings.BuchungGKonto6845:
                            vSollHabenViewItem.Gruppe = "950";
                            break;
                        case MagicStrings.BuchungGKonto6849:
                            vSollHabenViewItem.Gruppe = "956";
                            break;
                        case MagicStrings.BuchungGKonto6850:
                            vSollHabenViewItem.Gruppe = "951";
                            break;
                        case MagicStrings.BuchungGKonto6854:
                            vSollHabenViewItem.Gruppe = "939";
                            break;
                        case MagicStrings.BuchungGKonto6930:
                            vSollHabenViewItem.Gruppe = "927";
                            break;
                        case MagicStrings.BuchungGKonto6994:
                            vSollHabenViewItem.Gruppe = "950";
                            break;
                        case MagicStrings.BuchungGKonto6998:
                            vSollHabenViewItem.Gruppe = "920";
                            break;
                        case MagicStrings.BuchungGKonto7510:
                            vSollHabenViewItem.Gruppe = "932";
                            break;
                        case MagicStrings.BuchungGKonto8400:
                            vSollHabenViewItem.Gruppe = "961";
                            break;
                    }

                    vSollHabenViews.Add(vSollHabenViewItem);
                }
            }

            return vSollHabenViews;
        }

        /// <summary>
        /// Filter an den vorgegebenen Rubriken NUR für die Charts
        /// </summary>
        private List<AusgabenChartViewItem> BilanzBuchungenRubrikViewItems()
        {
            // Builds chart totals per Konto. Bookings of type Entnahme, KreditkarteAusgabe,
            // Anlagenzugang or Anlagenabgang are dropped, and Netto is summed. Sum over nullable
            // values skips nulls, so a group whose Netto values are all null totals 0. Example:
            // Netto 40.00, null and 60.00 under one Konto give 100.00.
            var vBuchungen = GetBuchungen();

            var result = vBuchungen.Where(pX => !(
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Entnahme) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.KreditkarteAusgabe) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Anlagenzugang) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Anlagenabgang)
                     ));

            var items = result.GroupBy(pB => pB.Konto).Select(pGrp => new AusgabenChartViewItem()
            {
                Konto = pGrp.Key,
                Betrag = pGrp.Sum(pX => pX.Netto)
            });

            // The result is sorted by Konto with the default string comparison, so a null Konto
            // comes first.
            return items
                .GroupBy(pG => pG.Konto)
                .Select(pGrp => new AusgabenChartViewItem()
                {
                    Konto = pGrp.Key,
                    Betrag = pGrp.Sum(pBi => pBi.Betrag)
                })

                .OrderBy(pAw => pAw.Konto)
                .ToList();

        }

        /// <summary>
        /// Filter an den vorgegebenen Rubriken NUR für die Charts
        /// </summary>
        private List<AusgabenChartViewItem> BilanzBuchungenKategorieViewItems()
        {
            // Works like BilanzBuchungenRubrikViewItems but is keyed by GKonto instead of Konto.
            var vBuchungen = GetBuchungen();

            var result = vBuchungen.Where(pX => !(
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Entnahme) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.KreditkarteAusgabe) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Anlagenzugang) ||
                     (pX.Typ == (int)Buchung.BuchungsTypenEnum.Anlagenabgang)
                     ));

            var items = result.GroupBy(pB => pB.GKonto).Select(pGrp => new AusgabenChartViewItem()
            {
                Konto = pGrp.Key,
                Betrag = pGrp.Sum(pX => pX.Netto)
            });

            return items
                .GroupBy(pG => pG.Konto)
                .Select(pGrp => new AusgabenChartViewItem()
                {
                    Konto = pGrp.Key,
                    Betrag = pGrp.Sum(pBi => pBi.Betrag)
                })

                .OrderBy(pAw => pAw.Konto)
                .ToList();

        }

        /// <summary>
        /// Filter an den vorgegebenen Rubriken NUR für die Charts
        /// </summary>
        private List<AusgabenChartViewItem> BilanzBuchungenLrwRubrikViewItems()
        {
            // Keeps only Ausgabe and Obliegenheitsverletzung bookings and sums per Konto the
            // UstBetrag recomputed by GetBuchungen instead of Netto.
            var vBuchungen = GetBuchungen();

            var result = vBuchungen.Where(
                pX => (
                    (pX.Typ == (int)Buchung.BuchungsTypenEnum.Ausgabe) ||
                    (pX.Typ == (int)Buchung.BuchungsTypenEnum.Obliegenheitsverletzung)
                )
            );

            var items = result.GroupBy(pB => pB.Konto).Select(pGrp => new AusgabenChartViewItem()
            {
                Konto = pGrp.Key,
                Betrag = pGrp.Sum(pX => pX.UstBetrag)
            });

            return items
                .GroupBy(pG => pG.Konto)
                .Select(pGrp => new AusgabenChartViewItem()
                {
                    Konto = pGrp.Key,
                    Betrag = pGrp.Sum(pBi => pBi.Betrag)
                })

                .OrderBy(pAw => pAw.Konto)
                .ToList();

        }
    }

    /// <summary>
    /// Chart point for one account and its total.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{Konto} {Betrag}")]
    internal class AusgabenChartViewItem
    {
        private decimal? _betrag;
        public string Konto { get; set; }

        public decimal? Betrag
        {
            // Betrag is rounded on read with Math.Round's default to-even rule, while the stored
            // value keeps full precision. Example: 2.345 reads as 2.34 and 2.355 as 2.36. Null
            // stays null.
            get { return _betrag.HasValue ? Math.Round(_betrag.Value, 2) : _betrag; }
            set { _betrag = value; }
        }
    }
}
