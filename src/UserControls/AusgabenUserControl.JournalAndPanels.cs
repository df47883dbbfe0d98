/*
 * Turns bookings into debit and credit journal lines with an optional VAT split, and opens a
 * booking's receipt file by generating, locating or downloading it. It also records payments on a
 * booking's document, filters expenses, bookings and fixed assets, and reloads whichever panel
 * becomes active. Most work runs in try/catch/finally blocks that report exceptions through Common
 * and always reset the wait cursor. Panel switches go through CheckPanelAndRefresh, which uses the
 * previously selected panel to pick the booking to reselect after the reload. Filtering and
 * reloading share the _ausgabenList, _buchungenList and _viewBuchungenList collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.SubControls;
using SelteFen.Windows;
using Common = SelteFen.Konfig.Common;
using MessageBox = SelteFen.Windows.MessageBox;
using AppSettingsResource = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl : UserControl, IComponentConnector, IStyleConnector
    {

        /// <summary>
        /// Each booking always yields a mirrored pair of lines, a Soll line and a Haben line with
        /// the same amount on swapped accounts. When pWithUst is true and the booking has VAT, two
        /// more lines carry the tax. For example, an expense with Brutto 119, Netto 100 and
        /// UstBetrag 19 gives Soll 100 on Konto, Haben 100 on GKonto, Soll 19 on the input-tax
        /// account and Haben 19 on GKonto. Without pWithUst both lines carry 119.
        /// </summary>
        private ReportSollHabenDataSource GetSollHabenDataSource(IEnumerable<Buchung> pReportEaDataSource, bool pWithUst)
        {
            var vReport = new ReportSollHabenDataSource();
            foreach (var vBuchung in pReportEaDataSource)
            {
                // The debit-side line; Konto is set here by default and reassigned per branch
                // below.
                var vNewItem = new SollHabenViewItem();
                vReport.Add(vNewItem);
                vNewItem.Typ = vBuchung.TypTextEA;
                vNewItem.Datum = vBuchung.Datum;
                vNewItem.Text = vBuchung.Text;
                vNewItem.Konto = vBuchung.Konto;
                vNewItem.Beleg = vBuchung.Beleg;
                vNewItem.BelegDatum = vBuchung.BelegDatum;
                vNewItem.Uid = vBuchung.Uid;
                vNewItem.Buchung = vBuchung;

                // The credit-side line shares the booking's date, text and receipt data, but its
                // accounts and amount depend on the branch below.
                var vNewItemHaben = new SollHabenViewItem();
                vReport.Add(vNewItemHaben);
                vNewItemHaben.Typ = vBuchung.TypTextEA;
                vNewItemHaben.Datum = vBuchung.Datum;
                vNewItemHaben.Text = vBuchung.Text;
                vNewItemHaben.Beleg = vBuchung.Beleg;
                vNewItemHaben.BelegDatum = vBuchung.BelegDatum;
                vNewItemHaben.Uid = vBuchung.Uid;
                vNewItemHaben.Buchung = vBuchung;

                // Label used as Typ for the tax lines, so they can be told apart from the booking
                // lines.
                var vUmsatzsteuer = "Umsatzsteuer";

                // Non-negative expense: debit on Konto, credit on GKonto. A Brutto of exactly zero
                // also lands here.
                if (vBuchung.Brutto >= 0 && vBuchung.TypTextEA == Buchung.AusgabeK)
                {
                    vNewItem.Konto = vBuchung.Konto;
                    vNewItem.GegenKonto = vBuchung.GKonto;
                    // Abs keeps both sides positive, so the side of a line is shown only by
                    // whether Soll or Haben is filled.
                    vNewItem.Soll = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    vNewItemHaben.Konto = vBuchung.GKonto;
                    vNewItemHaben.GegenKonto = vBuchung.Konto;
                    vNewItemHaben.Haben = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    // A zero tax amount adds no tax lines, even when pWithUst is true.
                    if (pWithUst && vBuchung.UstBetrag != 0)
                    {
                        // The input-tax debit goes to the configured input-tax account, with the
                        // booking's GKonto as the offsetting account.
                        var vNewItemUstSoll = new SollHabenViewItem();
                        vReport.Add(vNewItemUstSoll);
                        vNewItemUstSoll.Typ = vUmsatzsteuer;
                        vNewItemUstSoll.Datum = vBuchung.Datum;
                        vNewItemUstSoll.Text = vBuchung.Text;
                        vNewItemUstSoll.Soll = vBuchung.UstBetrag.Abs();
                        vNewItemUstSoll.Beleg = vBuchung.Beleg;
                        vNewItemUstSoll.BelegDatum = vBuchung.BelegDatum;

                        // Korrektur: Vorsteuer soll nicht wie die Einnahme gebucht werden.
                        vNewItemUstSoll.Konto = AppSettings.KontenplanVorsteuer;
                        vNewItemUstSoll.GegenKonto = vBuchung.GKonto;

                        var vNewItemUstHaben = new SollHabenViewItem();
                        vReport.Add(vNewItemUstHaben);
                        vNewItemUstHaben.Typ = vUmsatzsteuer;
                        vNewItemUstHaben.Datum = vBuchung.Datum;
                        vNewItemUstHaben.Text = vBuchung.Text;
                        vNewItemUstHaben.Haben = vBuchung.UstBetrag.Abs();
                        vNewItemUstHaben.Beleg = vBuchung.Beleg;
                        vNewItemUstHaben.BelegDatum = vBuchung.BelegDatum;

                        // Korrektur: Vorsteuer soll nicht wie die Einnahme gebucht werden.
                        vNewItemUstHaben.Konto = vBuchung.GKonto;
                        vNewItemUstHaben.GegenKonto = AppSettings.KontenplanVorsteuer;
                    }
                }
                else if (vBuchung.Brutto >= 0 && vBuchung.TypTextEA == Buchung.EinnahmeK)
                {
                    // Non-negative income: same account direction as an expense, but the tax goes
                    // to a VAT account chosen by rate.
                    vNewItem.Konto = vBuchung.Konto;
                    vNewItem.GegenKonto = vBuchung.GKonto;
                    vNewItem.Soll = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    vNewItemHaben.Konto = vBuchung.GKonto;
                    vNewItemHaben.GegenKonto = vBuchung.Konto;
                    vNewItemHaben.Haben = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    if (pWithUst && vBuchung.UstBetrag != 0)
                    {
                        var vNewItemUstSoll = new SollHabenViewItem();
                        vReport.Add(vNewItemUstSoll);
                        vNewItemUstSoll.Typ = vUmsatzsteuer;
                        vNewItemUstSoll.Datum = vBuchung.Datum;
                        vNewItemUstSoll.Text = vBuchung.Text;
                        vNewItemUstSoll.Soll = vBuchung.UstBetrag.Abs();
                        vNewItemUstSoll.Beleg = vBuchung.Beleg;
                        vNewItemUstSoll.BelegDatum = vBuchung.BelegDatum;
                        vNewItemUstSoll.Konto = vBuchung.Konto;
                        // pLand is null here, so FindKontoByUst skips its country branch and only
                        // matches the rate against the VAT account names, falling back to the
                        // first entry.
                        vNewItemUstSoll.GegenKonto = FindKontoByUst(vBuchung.Ust, AppSettings.KontenplanUmsatzsteuerList, null);

                        var vNewItemUstHaben = new SollHabenViewItem();
                        vReport.Add(vNewItemUstHaben);
                        vNewItemUstHaben.Typ = vUmsatzsteuer;
                        vNewItemUstHaben.Datum = vBuchung.Datum;
                        vNewItemUstHaben.Text = vBuchung.Text;
                        vNewItemUstHaben.Haben = vBuchung.UstBetrag.Abs();
                        vNewItemUstHaben.Beleg = vBuchung.Beleg;
                        vNewItemUstHaben.BelegDatum = vBuchung.BelegDatum;
                        // The tax credit line mirrors the tax debit line by swapping its two
                        // accounts.
                        vNewItemUstHaben.Konto = vNewItemUstSoll.GegenKonto;
                        vNewItemUstHaben.GegenKonto = vNewItemUstSoll.Konto;
                    }
                }
                else if (vBuchung.Brutto <= 0 && vBuchung.TypTextEA == Buchung.EinnahmeK)
                {
                    // Negative income, such as a refund: Konto and GKonto swap sides compared with
                    // positive income, and Abs turns the negative amounts into positive line
                    // values.
                    vNewItem.Konto = vBuchung.GKonto;
                    vNewItem.GegenKonto = vBuchung.Konto;
                    vNewItem.Soll = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    vNewItemHaben.Konto = vBuchung.Konto;
                    vNewItemHaben.GegenKonto = vBuchung.GKonto;
                    vNewItemHaben.Haben = (pWithUst ? vBuchung.Netto : vBuchung.Brutto).Abs();

                    if (pWithUst && vBuchung.UstBetrag != 0)
                    {
                        var vNewItemUstSoll = new SollHabenViewItem();
                        vReport.Add(vNewItemUstSoll);
                        vNewItemUstSoll.Typ = vUmsatzsteuer;
                        vNewItemUstSoll.Datum = vBuchung.Datum;
                        vNewItemUstSoll.Text = vBuchung.Text;
                        vNewItemUstSoll.Soll = vBuchung.UstBetrag.Abs();
                        vNewItemUstSoll.Beleg = vBuchung.Beleg;
                        vNewItemUstSoll.BelegDatum = vBuchung.BelegDatum;
                        // The VAT account now takes the debit side and Konto the credit side,
                        // reversing the positive-income tax pair.
                        vNewItemUstSoll.Konto = FindKontoByUst(vBuchung.Ust, AppSettings.KontenplanUmsatzsteuerList, null);
                        vNewItemUstSoll.GegenKonto = vBuchung.Konto;

                        var vNewItemUstHaben = new SollHabenViewItem();
                        vReport.Add(vNewItemUstHaben);
                        vNewItemUstHaben.Typ = vUmsatzsteuer;
                        vNewItemUstHaben.Datum = vBuchung.Datum;
                        vNewItemUstHaben.Text = vBuchung.Text;
                        vNewItemUstHaben.Haben = vBuchung.UstBetrag.Abs();
                        vNewItemUstHaben.Beleg = vBuchung.Beleg;
                        vNewItemUstHaben.BelegDatum = vBuchung.BelegDatum;
                        vNewItemUstHaben.Konto = vNewItemUstSoll.GegenKonto;
                        vNewItemUstHaben.GegenKonto = vNewItemUstSoll.Konto;
                    }
                }
                else
                {
                    // All other cases, such as a negative expense or any other Typ, always post
                    // the full Brutto without a tax split, whatever pWithUst is.
                    vNewItem.Konto = vBuchung.Konto;
                    vNewItem.GegenKonto = vBuchung.GKonto;
                    vNewItem.Soll = vBuchung.Brutto.Abs();

                    vNewItemHaben.Konto = vBuchung.GKonto;
                    vNewItemHaben.GegenKonto = vBuchung.Konto;
                    vNewItemHaben.Haben = vBuchung.Brutto.Abs();
                }
            }

            return vReport;
        }

        /// <summary>
        /// Resolves the receipt to a local file path, lets a stored attachment overwrite that file,
        /// and opens it with its associated program. Every failure is caught and reported, so
        /// callers never see an exception.
        /// </summary>
        internal void OpenBeleg(Buchung pItem)
        {
            string vFile = null;
            try
            {
                // A null booking returns silently; a booking without a receipt name shows an
                // information message instead.
                if (pItem == null)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(pItem.BelegDateiname))
                {
                    MessageBox.ShowInformation(
                        AusgabenUserControlResource.FürDieseBuchungWurdeKeinBelegGefunden,
                        AusgabenUserControlResource.KeinBeleg);
                    return;
                }

                // A receipt name without an extension is treated as an internal document: its
                // report layout is read and a PDF is rendered into the work path. If the document
                // is not found, the resulting exception ends up in the catch block.
                if (!Path.HasExtension(pItem.BelegDateiname))
                {
                    var vDokument = AppData.DokumentList.GetById(pItem.DokumentID);
                    var vReport = Reports.ReportHelper.ReadReport((DokumentTyp)vDokument.Typ);
                    vFile = Extensions.GetWorkPath(vDokument.Name.MakePathName() + ".pdf");
                    
                    Common.WriteToPdf(vDokument, vReport, vFile);
                }
                else
                {
                    vFile = pItem.BelegDateiname.GetBelegePath();
                }

                // For an e-invoice document the path is replaced by the e-invoice location, even
                // after a PDF has been generated above.
                if (pItem.DokumentID != default && AppData.DokumentList.GetById(pItem.DokumentID).DokumentTyp == DokumentTyp.ERechnung)
                {
                    vFile = pItem.BelegDateiname.GetERechnungPath();
                }

                // An attachment stored in the database is written to the resolved path before the
                // existence check, so a receipt missing on disk can still be opened.
                var vAnhang = DAL.AnhangDal.ReadBuchAnhang(pItem);

                if (vAnhang != null)
                {
                    AttachmentControl.TryDownloadAttachmentFromDb(vAnhang, vFile);
                }

                // Process.Start with a file path opens it in the program the shell associates with
                // its extension.
                if (File.Exists(vFile))
                {
                    Process.Start(vFile);
                }
                else
                {
                    MessageBox.ShowError(
                        "Die Datei " + pItem.BelegDateiname + " exisitiert nicht am Pfad " + vFile +
                        ". \r\nBitte kontrollieren Sie den Pfad.");
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Opens the payment dialog for the current booking's document, reloads the bookings and
        /// reselects the booking with the same DokumentID. If no booking is current, it switches to
        /// tab index 1 instead.
        /// </summary>
        private async Task PerformZahlung()
        {
            try
            {
                var vItem = _viewBuchungenList.CurrentItem as Buchung;

                if (vItem != null)
                {
                    var vOldOwner = Window.GetWindow(this);

                    if (vOldOwner == null)
                    {
                        return; //Schließen-Button wurde gedrückt
                    }

                    // Bookings without a document, or whose document is not found, skip the dialog
                    // but are still reloaded below.
                    if (vItem.DokumentID != null)
                    {
                        Dokument vPers = AppData.DokumentList.GetById(vItem.DokumentID);

                        if (vPers != null)
                        {
                            ZahlungWindow vBuchungWindow;
                            vBuchungWindow = new ZahlungWindow()
                            {
                                Owner = Window.GetWindow(this)
                            };
                            vBuchungWindow.DataBind(vPers);
                            vBuchungWindow.ShowDialog();

                            // Gives focus back to the window that owned the modal dialog.
                            vOldOwner.Activate();
                        }
                    }

                    //Loadingscreen
                    Mouse.OverrideCursor = Cursors.Wait;

                    // The reload replaces the list contents, so the previous selection must be
                    // found again by DokumentID rather than by reference.
                    await DataBindEa();

                    //Datenbindung auf letzte markierte Buchung wieder herstellen
                    _viewBuchungenList.MoveCurrentTo(
                        _viewBuchungenList.Cast<Buchung>().FirstOrDefault(pY => pY.DokumentID == vItem.DokumentID));
                }
                else
                {
                    panelsDocumentGroup.SelectedTabIndex = 1;
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                // Resetting in finally keeps the wait cursor from sticking after an exception.
                Mouse.OverrideCursor = null;
            }

        }

        /// <summary>
        /// The expense list is filtered by pSearch and the recycle-bin flag and reloaded from its
        /// own result. The computed bookings are always searched with the booking search box text,
        /// not with pSearch.
        /// </summary>
        private void SearchAusgabenInContext(string pSearch, bool pShowRecycleBin = false)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // ToList runs the search before Load replaces the contents of the list being
                // searched.
                var vResult = Helpers.SearchInAusgaben(pSearch, _ausgabenList, pShowRecycleBin).ToList();
                _ausgabenList.Load(vResult);

                var vResultEa = Helpers.SearchInAusgaben(tbSucheBuchung.Text, _buchungenComputedList).ToList();
                // The date range and status filter are applied only when
                // UserSettings.AusgabenFilterByDatum is false.
                if (!UserSettings.AusgabenFilterByDatum)
                {
                    var vDatumVon = cbDatumVonBuchung.EditValue as DateTime?;
                    var vDatumBis = cbDatumBisBuchung.EditValue as DateTime?;
                    if (vDatumBis != null)
                    {
                        // Moving the end date one day forward keeps any time on the chosen end
                        // day. An end of 31.03 becomes 01.04 00:00, so a booking at 31.03 18:00
                        // passes the check.
                        vDatumBis = vDatumBis.Value.AddDays(1);
                    }

                    // Bookings with Status 200 are dropped. A booking without Leistungsdatum
                    // passes both date bounds, and an empty bound imposes no limit.
                    vResultEa = vResultEa.Where(vBuchung =>
                            vBuchung.Status != (int)BaseObservableList.StatusEnum.Deleted &&
                            (vDatumVon == null || vBuchung.Leistungsdatum == null || vDatumVon <= vBuchung.Leistungsdatum) &&
                            (vDatumBis == null || vBuchung.Leistungsdatum == null || vDatumBis > vBuchung.Leistungsdatum))
                        .ToList();
                }

                _buchungenList.Load(vResultEa);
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
        /// Searches fixed assets by text and recycle-bin flag and reloads the list with the highest
        /// Nummer first.
        /// </summary>
        private void SearchAnlagenbuchhaltungInContext(string pSearch, bool pShowRecycleBin = false)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vResult = Helpers.SearchInAnlagenBuchs(pSearch, _anlagenbuchhaltungList, pShowRecycleBin).ToList();
       
                vResult = vResult.OrderByDescending(x => x.Nummer).ToList();
                _anlagenbuchhaltungList.Load(vResult);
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
        /// Picks the account for a VAT rate from pKontoList by matching the formatted rate inside
        /// the account names. When nothing matches, it returns the first entry, or null for an
        /// empty list.
        /// </summary>
        private string FindKontoByUst(decimal? pUstProzent, List<string> pKontoList, string pLand)
        {
            // A zero rate for a country other than the client's own uses the 0 % revenue account
            // lists instead. EU countries and other countries use separate lists, and the first
            // entry whose name contains the country, ignoring case, is preferred.
            if (pUstProzent == 0 && pLand != null && pLand != AppSettings.MandantLand && !string.IsNullOrWhiteSpace(pLand))
            {
                if (AppSettingsListBoxes.EuLand.Contains(pLand))
                {
                    return AppSettings.KontenplanErtragskontoEu0ProzentList.FirstOrDefault(x => x.ToLower().Contains(pLand.ToLower())) ?? AppSettings.KontenplanErtragskontoEu0ProzentList.FirstOrDefault();
                }
                
                return AppSettings.KontenplanErtragskontoAusland0ProzentList.FirstOrDefault(x => x.ToLower().Contains(pLand.ToLower())) ?? AppSettings.KontenplanErtragskontoAusland0ProzentList.FirstOrDefault();
            }

            // Tries the most precise text first: the rate with two, one and then zero decimals
            // with the percent sign kept, then the same three without it. The first account name
            // containing one of them wins.
            string vResult = pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p2")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p1")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p0")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p2")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p1")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p0"))));
            if (vResult == null)
            {
                vResult = pKontoList.FirstOrDefault();
            }

            return vResult;
        }

        /// <summary>
        /// Same rate matching as FindKontoByUst, but a zero rate for a foreign country returns a
        /// single configured account: the EU credit-note account or the foreign 0 % revenue
        /// account.
        /// </summary>
        private string FindKontoByUstGutschrift(decimal? pUstProzent, List<string> pKontoList, string pLand)
        {
            if (pUstProzent == 0 && pLand != null && pLand != AppSettings.MandantLand && !string.IsNullOrWhiteSpace(pLand))
            {
                return AppSettingsListBoxes.EuLand.Contains(pLand) ? AppSettings.KontenplanGutschriftkontoEu0Prozent : AppSettings.KontenplanErtragskontoAusland0Prozent;
            }

            string vResult = pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p2")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p1")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzentPro(pUstProzent.ToNullString("p0")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p2")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p1")))) ??
                             pKontoList.FirstOrDefault(pX => pX.Contains(FormatProzent(pUstProzent.ToNullString("p0"))));
            if (vResult == null)
            {
                vResult = pKontoList.FirstOrDefault();
            }

            return vResult;
        }

        /// <summary>
        /// Strips spaces and the percent sign, so "19,00 %" becomes "19,00".
        /// </summary>
        private string FormatProzent(string pProzentText)
        {
            return pProzentText.Replace(" ", "").Replace("%", "");
        }

        /// <summary>
        /// Strips only spaces, so "19,00 %" becomes "19,00%", which matches account names written
        /// with the sign attached.
        /// </summary>
        private string FormatProzentPro(string pProzentText)
        {
            return pProzentText.Replace(" ", "");
        }

        /// <summary>
        /// Falls back to the current row when no rows are selected, so single-row actions still
        /// work. Returns an empty list only when neither exists.
        /// </summary>
        private List<Buchung> GetSelectedItems()
        {
            var vResult = mainDataGrid.SelectedItems.Cast<Buchung>().ToList();
            if (vResult.Count == 0)
            {
                var vCurrentItem = GetCurrentItem();
                if (vCurrentItem != null)
                {
                    return new List<Buchung> { vCurrentItem };
                }
            }

            return vResult;
        }

        private List<Buchung> GetVisibleItemsEaBuchungen()
        {
            var vResult = mainDataGridEinnahmeAusgaben.VisibleItems.Cast<Buchung>().ToList();
            return vResult;
        }

        /// <summary>
        /// Same fallback as GetSelectedItems, applied to the fixed-asset grid.
        /// </summary>
        private List<Anlagenbuchhaltung> GetSelectedAnlagenBuchItems()
        {
            var vResult = AnlagenGrid.SelectedItems.Cast<Anlagenbuchhaltung>().ToList();
            if (vResult.Count == 0)
            {
                var vCurrentItem = GetCurrentAnlagenBuchItem();
                if (vCurrentItem != null)
                {
                    return new List<Anlagenbuchhaltung> { vCurrentItem };
                }
            }

            return vResult;
        }

        /// <summary>
        /// Does nothing when no report is chosen; otherwise it rebuilds the report document for the
        /// full report name, optionally filtered by date.
        /// </summary>
        private void RefreshReportPanel(bool pFilterDatum = false)
        {
            if (string.IsNullOrWhiteSpace(CurrentReportName))
            {
                return;
            }
            GetReport(CurrentReportFullName, pFilterDatum).CreateDocument(false);
        }

        /// <summary>
        /// An async void handler, so every exception has to be caught here. It also skips designer
        /// mode and the first selection change.
        /// </summary>
        private async void PanelsDocumentGroupSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            // The counter only grows, so only the very first change is skipped and every later
            // change triggers a refresh.
            _panelsCounter++;

            if (_panelsCounter <= 1)
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await CheckPanelAndRefresh(pE.OldItem);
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
        /// pSender is the panel that was left. It decides which booking to reselect and, on return
        /// to the home panel, which tab to go back to when leaving the recycle bin. Each target
        /// panel then reloads its own data.
        /// </summary>
        private async Task CheckPanelAndRefresh(object pSender)
        {
            if (panelsDocumentGroup.SelectedItem.Equals(homePanel))
            {
                // Settings are saved every time the home panel is entered.
                AppSettings.Save();

                // While the recycle bin is active, the home panel gets the main-menu caption and
                // selecting it closes the matching recycle bin and switches tabs instead of
                // navigating away.
                if (IsRecycleBinActive)
                {
                    homePanel.Caption = AppSettingsResource.Hauptmenü;

                    if (Equals(pSender, anlagenPanel))
                    {
                        BtnCloseAnlagenBuchRecycleBinClick(null, null);
                        panelsDocumentGroup.SelectedTabIndex = 7;
                    }
                    else
                    {
                        BtnCloseRecycleBinClick(null, null);
                        panelsDocumentGroup.SelectedTabIndex = 1;
                    }
                }
                else
                {
                    // Without an active recycle bin, selecting the home panel raises the event
                    // that loads the start control.
                    NavigateHome();
                }
            }

            // The current booking is remembered before any reload replaces the list.
            var vItemToSet = _viewBuchungenList.CurrentItem as Buchung;

            // Coming from the accounts panel, the booking selected in the active account detail
            // tab is reselected instead. This gives null when no tab or row is selected.
            if (pSender.Equals(kontenPanel))
            {
                var vKontoDetailControl = (kontenTabControl.SelectedItem as DXTabItem)?.Content as KontoDetailControl;
                vItemToSet = vKontoDetailControl?.SelectedItem?.Buchung;
            }

            // The loading panel is shown only while the bookings are rebound and the search filter
            // is applied again.
            if (panelsDocumentGroup.SelectedItem.Equals(buchungPanel))
            {
                mainDataGrid.ShowLoadingPanel = true;
                await DataBind(vItemToSet);

                // The search runs after the rebind so the restored lists are filtered by the
                // current search text and recycle-bin state.
                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
                mainDataGrid.ShowLoadingPanel = false;
            }

            if (panelsDocumentGroup.SelectedItem.Equals(einnahmenPanel))
            {
                mainDataGridEinnahmeAusgaben.ShowLoadingPanel = true;
                await DataBindEa();
                mainDataGridEinnahmeAusgaben.ShowLoadingPanel = false;
            }

            // The report, chart and pivot panels all rebind the bookings first, because their
            // refresh reads from the reloaded lists.
            if (panelsDocumentGroup.SelectedItem.Equals(kontenPanel))
            {
                await DataBindEa();
                RefreshKontenPanel();
            }

            if (panelsDocumentGroup.SelectedItem.Equals(reportsPanel))
            {
                await DataBindEa();
                RefreshReportPanel(true);

            }

            if (panelsDocumentGroup.SelectedItem.Equals(chartPanel))
            {
                await DataBindEa();
                RefreshChartsPanel();

            }

            if (panelsDocumentGroup.SelectedItem.Equals(pivotPanel))
            {
                pivotGridControl.ShowLoadingPanel = true;
                await DataBindEa();
                RefreshPivotPanel();
                pivotGridControl.ShowLoadingPanel = false;
            }

            // Fixed assets are reloaded without an item to reselect.
            if (panelsDocumentGroup.SelectedItem.Equals(anlagenPanel))
            {
                await DataBindAnlagenbuchhaltung(null);
            }

            // Runs after every branch and restores the remembered booking, which may be null, then
            // saves the layout.
            SetCurrentItem(vItemToSet);
            SaveLayout();
        }

        /// <summary>
        /// Bubbles a LoadControl routed event asking for the start control; the handling is up to
        /// the element that listens for it.
        /// </summary>
        private void NavigateHome()
        {
            var vEventArgs = new ShowEventsArgs()
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl
            };
            RaiseEvent(vEventArgs);
        }

        /// <summary>
        /// The pivot grid gets a snapshot list of the bookings as they appear in the current view.
        /// </summary>
        private void RefreshPivotPanel()
        {
            pivotGridControl.DataSource = _viewBuchungenList.Cast<Buchung>().ToList();
            // Starts with all pivot groups collapsed after each reload.
            pivotGridControl.CollapseAll();
        }
    }
}
