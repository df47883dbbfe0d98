/*
 * NeuePosition builds an unsaved position. Zahlung saves a booking linked to a document and
 * refreshes the Buchung cache, so the document sees the new payment. The tests follow a fixed
 * order: create the document, create its position, refresh the Position cache, add payments, then
 * call CalcAll or CalcZahlungen. Offen and OffenerBetrag are computed by these calls and are not
 * read from the database. The stock test changes the global flags LagerRechnung and
 * LagerWareneingang and restores and saves them in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// Documents through DokumentDal, PositionDal and BuchungDal as the document screen and the
    /// payment dialog join them: a payment moved to the recycle bin, Skonto, a credit note's payment,
    /// position order and stock.
    /// </summary>
    public class DokumentDalTests
    {
        /// <summary>
        /// The position starts from CreateDefault for the document and index. RenewPreise is called
        /// last, after quantity, net price and the 19 % rate are set. For example, 2 units at 100
        /// net come to 238 gross.
        /// </summary>
        private static Position NeuePosition(Dokument pDok, int pIdx, string pName, decimal pMenge, decimal pNetto, int? pProduktId = null)
        {
            var vPos = PositionDal.CreateDefault(pDok, pIdx);
            vPos.Name = pName;
            vPos.Menge = pMenge;
            vPos.Netto = pNetto;
            vPos.Ustprozent = 0.19m;
            vPos.ProduktID = pProduktId;
            vPos.RenewPreise();
            return vPos;
        }

        /// <summary>
        /// Each payment goes to the bank account with zero VAT, carries the document name as
        /// counter account and is tied to the document by DokumentID.
        /// </summary>
        private static async Task Zahlung(Dokument pDok, decimal pBetrag, BuchungTyp pTyp = BuchungTyp.Zahlung)
        {
            var vBuchung = BuchungDal.CreateDefault(pTyp);
            vBuchung.Konto = "Bank";
            vBuchung.GKonto = pDok.Name;
            vBuchung.Netto = pBetrag;
            vBuchung.Ust = 0.00m;
            vBuchung.DokumentID = pDok.ID;
            await BuchungDal.AddOrUpdateAsync(vBuchung);
            // Without this refresh, GetBuchungen on the document would not include the new
            // booking.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);
        }

        [Fact]
        public async Task Zahlung_DeletedInThePaymentDialog_NoLongerCountsAlsoAfterTheNextLoad()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vDok = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Rechnung);
            await PositionDal.CreateAsync(vDok, 1, 0.19m, NeuePosition(vDok, 1, "Beratung", 2, 100m), false);
            // The document reads its positions from the cache, so the cache is refreshed before
            // any calculation.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

            await Zahlung(vDok, 100m);
            await Zahlung(vDok, 138m);
            vDok.CalcAll();
            // Payments of 100 and 138 cover the gross 238, so nothing is open.
            Assert.Equal(0m, vDok.OffenerBetrag);

            // ZahlungWindow.BtnDeleteClick: into the recycle bin, out of the cache, recalculated.
            var vErste = vDok.GetBuchungen().Single(pX => pX.Netto == 100m);
            // These three steps follow the dialog's delete. DeleteAsync moves the booking to the
            // recycle bin, the cache entry is removed separately, and the payments are
            // recalculated.
            await BuchungDal.DeleteAsync(new[] { vErste });
            AppData.BuchungList.Remove(vErste);
            vDok.CalcZahlungen();
            // Offen is the sum of the remaining payments, 138. OffenerBetrag is what is still due,
            // 238 − 138 = 100.
            Assert.Equal(138m, vDok.Offen);
            Assert.Equal(100m, vDok.OffenerBetrag);

            // After a full reload from the database, the booking in the recycle bin is still not
            // counted.
            AppData.LoadAllDataAndNotify();
            vDok.CalcZahlungen();
            Assert.Equal(138m, vDok.Offen);
        }

        [Fact]
        public async Task Zahlung_WithSkontoAndBankFee_SkontoSettlesTheRestAndTheFeeDoesNotCount()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vDok = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Rechnung);
            await PositionDal.CreateAsync(vDok, 1, 0.19m, NeuePosition(vDok, 1, "Beratung", 1, 100m), false);
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

            // 110.00 arrive for 119.00: payment 115.00 less a 5.00 bank fee, the 4.00 rest as Skonto.
            await Zahlung(vDok, 115m);
            // The bank fee is booked as a negative amount of type Gebühr, and the Skonto as a
            // positive amount.
            await Zahlung(vDok, -5m, BuchungTyp.Gebühr);
            await Zahlung(vDok, 4m, BuchungTyp.Skonto);
            vDok.CalcAll();

            // 115 paid plus 4 Skonto make 119, equal to the 100 net at 19 %. The fee is not
            // counted, so nothing is open and a payment date is set.
            Assert.Equal(119m, vDok.Offen);
            Assert.Equal(0m, vDok.OffenerBetrag);
            Assert.NotNull(vDok.Zahldatum);
        }

        [Fact]
        public async Task Gutschrift_PaidInFullByTheDialogsCreditNotePayment_HasNoOpenAmount()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vDok = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Gutschrift);
            await PositionDal.CreateAsync(vDok, 1, 0.19m, NeuePosition(vDok, 1, "Rückvergütung", 1, 100m), false);
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

            // ZahlungWindow.MakeBuchung books a credit note's payment as ZahlungGutschrift.
            await Zahlung(vDok, 119m, BuchungTyp.ZahlungGutschrift);
            vDok.CalcAll();

            Assert.Equal(0m, vDok.OffenerBetrag);
        }

        [Fact]
        public async Task Positionen_InsertedBeforeAnother_MoveItDown_AndAStockProductIsBookedOnCreateChangeAndDelete()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vAlt = AppSettings.LagerRechnung;
            // Both flags are saved first, because LagerWareneingang is also changed further down.
            var vAltWareneingang = AppSettings.LagerWareneingang;
            AppSettings.LagerRechnung = true;
            try
            {
                var vProdukt = ProduktDal.CreatePhysical();
                vProdukt.Lager = true;
                vProdukt.Bestand = 10;
                ProduktDal.Update(vProdukt);
                var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);

                // Creating a position for a stock product books the quantity at once: 10 − 3 = 7.
                var vPos = PositionDal.Create(vDok, 1, 0.19m, NeuePosition(vDok, 1, vProdukt.Name, 3, 10m, vProdukt.ID));
                Assert.Equal(7, Bestand(vProdukt));

                // A position inserted before it moves it down.
                await AppData.RefreshAsync(AppData.CacheToRefresh.Position);
                PositionDal.Create(vDok, 1, 0.19m, NeuePosition(vDok, 1, "Anfahrt", 1, 50m));
                await AppData.RefreshAsync(AppData.CacheToRefresh.Position);
                Assert.Equal(new[] { "Anfahrt", vProdukt.Name }, vDok.PositionList.Select(pX => pX.Name));
                Assert.Equal(new[] { 1, 2 }, vDok.PositionList.Select(pX => pX.Index));
                // The instance is taken from the document's refreshed list, so the edit goes to
                // the object that list holds.
                vPos = vDok.PositionList.Single(pX => pX.ID == vPos.ID);

                vPos.Menge = 5;
                PositionDal.UpdateWithLager(vPos, DokumentTyp.Rechnung);
                // Raising the quantity from 3 to 5 books only the difference of 2: 7 − 2 = 5.
                Assert.Equal(5, Bestand(vProdukt));

                await AppData.RefreshAsync(AppData.CacheToRefresh.Position);
                PositionDal.DeletePhysical(vDok.PositionList, vDok);
                // Deleting the positions returns all 5 units: 5 + 5 = 10.
                Assert.Equal(10, Bestand(vProdukt));
                using (var vCtx = new DbDal("DbDal"))
                    Assert.False(vCtx.Positionen.Any(pX => pX.DokumentID == vDok.ID));

                // A goods receipt adds to the stock.
                var vEingang = DokumentDal.CreatePhysical(DokumentTyp.Wareneingang);
                AppSettings.LagerWareneingang = true;
                PositionDal.Create(vEingang, 1, 0.19m, NeuePosition(vEingang, 1, vProdukt.Name, 4, 10m, vProdukt.ID));
                // A goods receipt of 4 adds to the stock: 10 + 4 = 14.
                Assert.Equal(14, Bestand(vProdukt));
            }
            finally
            {
                AppSettings.LagerRechnung = vAlt;
                AppSettings.LagerWareneingang = vAltWareneingang;
                // The restored flags are written back, so later tests that load the settings see
                // the original values.
                AppSettings.Save();
            }
        }

        /// <summary>
        /// Reads the stock from the database with a fresh context, not from the cached product.
        /// </summary>
        private static decimal? Bestand(Produkt pProdukt)
        {
            using (var vCtx = new DbDal("DbDal"))
                return vCtx.Produkte.Single(pX => pX.ID == pProdukt.ID).Bestand;
        }
    }
}
