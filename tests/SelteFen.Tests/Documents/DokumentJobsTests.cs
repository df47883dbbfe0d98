/*
 * Runs the document screen's jobs through DokumentDal, PositionDal and the AppData caches, builds
 * documents with the Belege helpers and reads the stored rows back with Belege.Laden to check what
 * a save wrote. Members of the "TestDatabase" collection do not run in parallel with each other,
 * which matters because they share the database and the static AppData caches. The last four tests
 * need no database: NettoBeleg builds a net invoice in memory and Calc or CalcUStItemList is
 * checked directly; two of them switch AppSettings.PreiseSindBrutto and restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Documents
{
    /// <summary>
    /// The jobs of the document screen (DokumentUserControl) through the data-layer calls it makes,
    /// in its order: new invoice, copy along the document flow, cancellation, the placeholders of a
    /// dunning text for print and mail, GoB lock.
    /// </summary>
    [Collection("TestDatabase")]
    public class DokumentJobsTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the database check and the cache load run
        /// before every test.
        /// </summary>
        public DokumentJobsTests()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
        }

        [Fact]
        public async Task NewInvoice_PositionsVatPerRateAndTotals_AreSavedWithNextNumber()
        {
            var vKunde = await Belege.NeuerKundeAsync();

            // 2 × 100.00 at 19 % gives 200.00 net and 38.00 VAT, 3 × 10.00 at 7 % gives 30.00 and
            // 2.10, so the totals are 230.00 net, 40.10 VAT and 270.10 gross.
            var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde,
                ("Beratung", 2m, 100m, 0.19m), ("Buch", 3m, 10m, 0.07m));
            // Created after the invoice, so its number must be exactly one higher.
            var vNaechste = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Rechnung);

            // the details preview recalculates the current (cached) document; a later save stores it
            var vAktuell = AppData.DokumentList.GetById(vRechnung.ID);
            // The three calculations run on the cached instance, which the save then stores; the
            // VAT lines asserted at the end are read from this object, not from the database.
            vAktuell.Calc();
            vAktuell.CalcZahlungen();
            vAktuell.CalcUStItemList();
            await DokumentDal.UpdateAsync(new List<Dokument> { vAktuell });

            var (vDok, _) = Belege.Laden(vRechnung.ID);
            Assert.Equal((int)DokumentStatus.Offen, vDok.Status);
            Assert.Equal(230m, vDok.Netto);
            Assert.Equal(40.10m, vDok.Ust);
            Assert.Equal(270.10m, vDok.Brutto);
            // No payment is booked, so the open amount equals the gross total.
            Assert.Equal(270.10m, vDok.OffenerBetrag);
            Assert.Contains(vDok.Nummer.ToString(), vDok.Name);
            Assert.Equal(vDok.Nummer + 1, vNaechste.Nummer);

            // The VAT lines come in ascending order of rate, one per rate used by the positions.
            Assert.Equal(new[] { 0.07m, 0.19m }, vAktuell.UStItemList.Select(pX => pX.Prozent));
            Assert.Equal(new[] { 30m, 200m }, vAktuell.UStItemList.Select(pX => Math.Round(pX.Netto, 2)));
            Assert.Equal(new[] { 2.10m, 38m }, vAktuell.UStItemList.Select(pX => Math.Round(pX.Betrag, 2)));
        }
            /// <summary>
        /// Copy to another type (CopyClick -> HandleSammelrechnung -> SammelrechnungWindow "1:1",
        /// texts ticked), then the screen's rebind.
        /// </summary>
        private static async Task<Dokument> KopierenAsync(Dokument pQuelle, DokumentTyp pZiel)
        {
            var vNeu = await DokumentDal.CreatePhysicalAsync(pZiel);
            // Only the two flags after the target type are set; every later flag stays false.
            await DokumentDal.CopyDokPlain(pQuelle, vNeu, pZiel, true, true, false, false, false, false, false, false, false, false);
            vNeu.Calc();
            await DokumentDal.UpdateAsync(vNeu);
            await DokumentDal.UpdateAsync(pQuelle);
            await PositionDal.UpdateBulkAsync(pQuelle.PositionList);
            // RefreshAll reloads every cache, so the caller can fetch the copied document through
            // AppData.DokumentList.GetById for the next copy.
            await AppData.RefreshAll();
            return vNeu;
        }

        [Fact]
        public async Task OfferToOrderToInvoice_KeepsPositionsAndTotals_WithEachTypesNumber()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            // 4 × 80.00 at 19 % and 10 × 2.50 at 7 % give 320.00 and 25.00 net; both copies must
            // end with the same totals.
            var vAngebot = await Belege.NeuesDokumentAsync(DokumentTyp.Angebot, vKunde,
                ("Planung", 4m, 80m, 0.19m), ("Material", 10m, 2.5m, 0.07m));

            var vAuftrag = await KopierenAsync(vAngebot, DokumentTyp.Auftragsbestätigung);
            // The cached order is passed rather than vAuftrag, so the second copy starts from the
            // instance the cache holds after the refresh.
            var vRechnung = await KopierenAsync(AppData.DokumentList.GetById(vAuftrag.ID), DokumentTyp.Rechnung);

            var (vA, vAPos) = Belege.Laden(vAngebot.ID);
            var (vB, vBPos) = Belege.Laden(vAuftrag.ID);
            var (vR, vRPos) = Belege.Laden(vRechnung.ID);

            Assert.Equal((int)DokumentTyp.Auftragsbestätigung, vB.Typ);
            Assert.Equal((int)DokumentTyp.Rechnung, vR.Typ);
            foreach (var vDok in new[] { vB, vR })
            {
                Assert.Equal(vKunde.ID, vDok.KundeID);
                Assert.Equal(vA.Brutto, vDok.Brutto);
                Assert.Equal(vA.Netto, vDok.Netto);
                Assert.Contains(vDok.Nummer.ToString(), vDok.Name);
            }
            // Equal totals but different names, since each name carries the number drawn for its
            // own type.
            Assert.NotEqual(vA.Name, vB.Name);
            Assert.NotEqual(vB.Name, vR.Name);

            foreach (var vPositionen in new[] { vBPos, vRPos })
            {
                Assert.Equal(vAPos.Select(pX => (pX.Name, pX.Menge, pX.Netto, pX.Ustprozent)), vPositionen.Select(pX => (pX.Name, pX.Menge, pX.Netto, pX.Ustprozent)));
                // Copied positions keep their order and are indexed 1 and 2 again.
                Assert.Equal(new[] { 1, 2 }, vPositionen.Select(pX => pX.Index));
            }
        }

        [Fact]
        public async Task CancelInvoice_CopiesNegatedLinesAndDiscount_AndLeavesTheNegativeAmountOpen()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            // 2 × 50.00 at 19 % is 119.00 gross; less the fixed 10.00 the invoice stands at 109.00
            // gross.
            var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("Montage", 2m, 50m, 0.19m));
            vRechnung.ZuAbSchlagBetrag2 = -10m;
            vRechnung.CalcAll();
            await DokumentDal.UpdateAsync(vRechnung);

            // BtnStornoAsNewClick
            var vStorno = await DokumentDal.CreatePhysicalAsync(vRechnung.DokumentTyp);
            // With pDokumentIsStorno the test expects negated quantities and fixed amounts; stock
            // handling follows AppSettings.ChangeStock.
            await DokumentDal.CopyDokPlain(vRechnung, vStorno, vStorno.DokumentTyp, true, true, true, false, pNeedStockHandling: AppSettings.ChangeStock, pDokumentIsStorno: true);
            vStorno.SetStatus(DokumentStatus.Storniert);
            vRechnung.SetStatus(DokumentStatus.Storniert);
            vStorno.Calc(true);
            // Both documents, each marked Storniert, are saved in one call.
            await DokumentDal.UpdateAsync(new List<Dokument> { vStorno, vRechnung });

            var (vR, _) = Belege.Laden(vRechnung.ID);
            var (vS, vSPos) = Belege.Laden(vStorno.ID);
            Assert.Equal(109m, vR.Brutto);
            Assert.Equal(-109m, vS.Brutto);
            Assert.Equal(-vR.Netto, vS.Netto);
            Assert.Equal(-vR.Ust, vS.Ust);
            // The quantity -2 and the discount +10 are the original's values negated, giving
            // -109.00 gross; with no payment booked, all of -109.00 stays open.
            Assert.Equal(new decimal?[] { -2m }, vSPos.Select(pX => pX.Menge));
            Assert.Equal(10m, vS.ZuAbSchlagBetrag2);
            Assert.Equal(-109m, vS.OffenerBetrag);
        }

        [Fact]
        public async Task DunningTexts_FillTheirPlaceholders_ForPrintAndMail()
        {
            const string vVorlage = "Mahnung zu [Mahnung.Rechnung] an [Kunde.Firma]";
            var vMahnung = await Belege.NeuesDokumentAsync(DokumentTyp.ErsteMahnung, await Belege.NeuerKundeAsync(), ("RE-1", 1m, 119m, 0m));
            // An umlaut and braces are put in the name because both need escaping in RTF.
            vMahnung.Firma = "Müller {Bau}";
            vMahnung.Referenz = "RE-1";
            // The header text is stored as RTF and linked to the dunning document by its ID.
            vMahnung.KopftextID = TexteDal.Create(RtfHelpers.RtfText(vVorlage, ParagraphAlignment.Left, "Arial", 10)).ID;

            // Print: the report data fills the document's texts, the values escaped for RTF.
            var vReport = vMahnung.GenerateReportDokument();
            Assert.Contains(@"Mahnung zu RE-1 an M\u252?ller \{Bau\}", vReport.Kopftext);

            // Mail: the mail dialog's text.
            Assert.Equal("Mahnung zu RE-1 an Müller {Bau}", Helpers.ReplaceText(vVorlage, vReport, vReport.Dokument, vReport.Kunde));
        }

        [Fact]
        public async Task LockDocument_StaysLockedThroughLaterStatusChanges_WithLockDateInHistory()
        {
            var vKultur = Thread.CurrentThread.CurrentCulture;
            // The thread culture is set to Constants.DefCul and put back in finally, so the
            // outcome does not hang on the runner's culture and later tests on the thread keep
            // theirs.
            Thread.CurrentThread.CurrentCulture = Constants.DefCul;
            try
            {
                var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, await Belege.NeuerKundeAsync(), ("Wartung", 1m, 100m, 0.19m));

                // BtnGobLockClick
                vRechnung.SetGesperrt();
                await DokumentDal.UpdateAsync(new List<Dokument> { vRechnung });

                var (vDok, _) = Belege.Laden(vRechnung.ID);
                Assert.True(vDok.IstGesperrt);
                Assert.Equal((int)DokumentStatus.OffenGesperrt, vDok.Status);
                // The stored lock date is today's date.
                Assert.Equal(DateTime.Now.Date, vDok.GoBGeperrt?.Date);

                // a locked document keeps its lock when it is paid, due, cancelled or reopened
                foreach (var (vNeu, vGesperrt) in new[] {
                             (DokumentStatus.Bezahlt, DokumentStatus.BezahltGesperrt), (DokumentStatus.Fällig, DokumentStatus.FälligGesperrt),
                             (DokumentStatus.Storniert, DokumentStatus.StorniertGesperrt), (DokumentStatus.Offen, DokumentStatus.OffenGesperrt) })
                {
                    // Each new status becomes its locked counterpart and the lock stays set, for
                    // example Bezahlt becomes BezahltGesperrt.
                    vDok.SetStatus(vNeu);
                    Assert.Equal((int)vGesperrt, vDok.Status);
                    Assert.True(vDok.IstGesperrt);
                }

                // Locking a document that is already locked keeps OffenGesperrt, the state the
                // loop ended on; it does not unlock.
                vDok.SetGesperrt();
                Assert.Equal((int)DokumentStatus.OffenGesperrt, vDok.Status);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = vKultur;
            }
        }

        /// <summary>
        /// A net document (IstBrutto false) built from plain objects, as the screen holds it
        /// before a save; each line has its own ID so the position set keeps them all.
        /// </summary>
        private static Dokument NettoBeleg(params (string Kategorie, string Subkategorie, decimal Netto)[] pPositionen)
        {
            var vDok = new Dokument { Typ = (int)DokumentTyp.Rechnung, IstBrutto = false };
            var vIndex = 1;
            foreach (var (vKategorie, vSubkategorie, vNetto) in pPositionen)
            {
                // ID and Index both take the counter before ++ applies, so the lines get ID and
                // Index 1, then 2, and so on.
                vDok.Position.Add(new Position { ID = vIndex, Index = vIndex++, Kategorie = vKategorie, Subkategorie = vSubkategorie,
                                                 Menge = 1m, Netto = vNetto, Ustprozent = 0.19m, IstPreisBrutto = false });
            }
            return vDok;
        }

        [Fact]
        public void Calc_FirstPositionWithSubkategorieOnly_IsNumberedFromOne()
        {
            // Neither line has a Kategorie, yet Calc must still number them from 1 under the
            // subcategory: 1.1.1 and 1.1.2.
            var vDok = NettoBeleg((null, "Montage", 10m), (null, "Montage", 20m));

            vDok.Calc();

            Assert.Equal(new[] { "1.1.1", "1.1.2" }, vDok.Position.OrderBy(pX => pX.Index).Select(pX => pX.PositionIndex));
        }

        [Fact]
        public void Calc_AfterFixedDiscountsAreCleared_GivesTheUndiscountedTotals()
        {
            var vDok = NettoBeleg((null, null, 100m));
            vDok.ZuAbSchlagBetrag2 = -10m;
            vDok.ZuAbSchlagBetrag4 = -5m;
            vDok.Calc();

            // the discount dialog clears both amounts, then the document is calculated again
            vDok.ZuAbSchlagBetrag2 = null;
            vDok.ZuAbSchlagBetrag4 = null;
            vDok.Calc();

            Assert.Equal(100m, vDok.Netto);
            Assert.Equal(19m, vDok.Ust);
            Assert.Equal(119m, vDok.Brutto);
        }

        [Fact]
        public void Calc_NetPricesWithoutIstBrutto_SplitsTheSecondFixedAmountAsGross()
        {
            // The static setting is saved here and restored in finally so other tests see its
            // earlier value.
            var vPreiseSindBrutto = AppSettings.PreiseSindBrutto;
            AppSettings.PreiseSindBrutto = false;
            try
            {
                // a shop coupon is imported as a gross second fixed amount, with IstBrutto unset
                var vDok = NettoBeleg((null, null, 100m));
                vDok.IstBrutto = null;
                vDok.ZuAbSchlagBetrag4 = -11.90m;
                // -11.90 gross at 19 % splits into -10.00 net and -1.90 VAT: 100 - 10 = 90.00 net,
                // 19.00 - 1.90 = 17.10 VAT, 107.10 gross.
                vDok.Calc();

                Assert.Equal(90m, vDok.Netto);
                Assert.Equal(17.10m, vDok.Ust);
                Assert.Equal(107.10m, vDok.Brutto);
            }
            finally
            {
                AppSettings.PreiseSindBrutto = vPreiseSindBrutto;
            }
        }

        [Fact]
        public void CalcUStItemList_NetPricesWithoutIstBrutto_SplitsTheFixedAmountsAsGross()
        {
            var vPreiseSindBrutto = AppSettings.PreiseSindBrutto;
            AppSettings.PreiseSindBrutto = false;
            try
            {
                // a shop voucher and coupon are imported as gross fixed amounts, with IstBrutto unset
                var vDok = NettoBeleg((null, null, 100m));
                vDok.IstBrutto = null;
                vDok.ZuAbSchlagBetrag2 = -11.90m;
                vDok.ZuAbSchlagBetrag4 = -10.71m;
                vDok.Calc();
                // -11.90 / 1.19 = -10.00 and -10.71 / 1.19 = -9.00, so 100 - 10 - 9 = 81.00 net on
                // the single 19 % line.
                vDok.CalcUStItemList(true);

                // the VAT rate's net parts of the two amounts add up with the document's net total
                var vItem = Assert.Single(vDok.UStItemList);
                Assert.Equal(-10m, vItem.ZuAbSchlagBetrag2);
                Assert.Equal(-9m, vItem.ZuAbSchlagBetrag4);
                Assert.Equal(81m, vItem.NettoOriginal);
                Assert.Equal(81m, vDok.Netto);
            }
            finally
            {
                AppSettings.PreiseSindBrutto = vPreiseSindBrutto;
            }
        }
    }
}
