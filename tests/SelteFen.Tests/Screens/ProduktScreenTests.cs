/*
 * Checks, through the data layer, how products are created and copied and how the invoice lines of
 * a bill-of-materials product book stock under the two stock settings. NewProdukt makes a stocked
 * product with a start stock, and Bestand rereads the product cache to give its current stock.
 * Each test books lines with PositionDal.Create and then compares each product's stock with its
 * start value. The static AppSettings stock switches are shared between tests, so they are
 * captured when an instance is built and written back in Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Screens
{
    /// <summary>
    /// The product screen's jobs through the data layer it calls (New, Save, Copy), and the
    /// document screen's adding of a bill-of-materials product (BtnPositionDazuClick): the parent
    /// line books no stock, its component lines book theirs.
    /// </summary>
    public class ProduktScreenTests : IDisposable
    {
        // The tests switch the stock settings; xunit disposes the class after each test, which puts them back.
        private readonly bool _lagerRechnung = AppSettings.LagerRechnung;
        private readonly bool _lagerFromStueckliste = AppSettings.LagerFromStueckliste;

        public void Dispose()
        {
            AppSettings.LagerRechnung = _lagerRechnung;
            AppSettings.LagerFromStueckliste = _lagerFromStueckliste;
            AppSettings.Save();
        }

        /// <summary>
        /// Creates the row first to get its ID and number, then sets name, stock flag, start stock
        /// and a net price of 10, and stores them with UpdateAsync.
        /// </summary>
        private static async Task<Produkt> NewProdukt(string pName, decimal pBestand)
        {
            var vProdukt = await ProduktDal.CreatePhysicalAsync();
            vProdukt.Name = pName;
            vProdukt.Lager = true;
            vProdukt.Bestand = pBestand;
            vProdukt.Nettopreis = 10m;
            await ProduktDal.UpdateAsync(vProdukt);
            return vProdukt;
        }

        /// <summary>
        /// Rereads changed products first, so bookings made since the last read show in the cache;
        /// the stock is nullable and compares equal to a decimal only when set.
        /// </summary>
        private static decimal? Bestand(int pId)
        {
            AppData.ReadChangedProdukt();
            return AppData.ProduktList.Single(pX => pX.ID == pId).Bestand;
        }

        [Fact]
        public async Task ProductWithTierPricesAndBillOfMaterialsIsCopiedAndBooksComponentStock()
        {
            TestDatabase.EnsureCreated();
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);
            AppSettings.LagerRechnung = true;
            AppSettings.LagerFromStueckliste = true;
            AppData.ReadChangedProdukt();
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

            var vTeilA = await NewProdukt("Teil A " + vTag, 10m);
            var vTeilB = await NewProdukt("Teil B " + vTag, 10m);
            var vSet = await NewProdukt("Set " + vTag, 5m);
            vSet.Staffelpreise = "10:9.5;50:8.9";
            // The list holds "number:quantity;" pairs: each set uses 2 of part A and 0.5 of part
            // B.
            vSet.StueckListe = vTeilA.Nummer + ":2;" + vTeilB.Nummer + ":0.5;";
            await ProduktDal.UpdateAsync(vSet);

            // Copy
            var vKopie = await ProduktDal.CopyAsync(vSet);
            AppData.ReadChangedProdukt();
            var vKopieGelesen = AppData.ProduktList.Single(pX => pX.ID == vKopie.ID);
            Assert.Equal(AppDataSettings.Localization.AppSettings.KopieVon + vSet.Name, vKopieGelesen.Name);
            // The copy gets a number of its own, while its tier prices and bill of materials are
            // taken over unchanged.
            Assert.NotEqual(vSet.Nummer, vKopieGelesen.Nummer);
            Assert.Equal("10:9.5;50:8.9", vKopieGelesen.Staffelpreise);
            Assert.Equal(vSet.StueckListe, vKopieGelesen.StueckListe);

            // The set added to an invoice, 3 pieces (BtnPositionDazuClick): the parent line marked "#ST_" books
            // no stock, its component lines ("#STPARID_", the list's quantities times 3) book theirs
            var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            // Three sets give component quantities 3 × 2 = 6 for A and 3 × 0.5 = 1.5 for B, passed
            // here as the screen would compute them.
            var vParent = PositionDal.Create(vDok, 1, 0.2m, new Position { ProduktID = vSet.ID, Menge = 3, HiddenInfo = "#ST_" + vSet.StueckListe });
            PositionDal.Create(vDok, 2, 0.2m, new Position { ProduktID = vTeilA.ID, Menge = 6, HiddenInfo = "#STPARID_" + vParent.ID });
            PositionDal.Create(vDok, 3, 0.2m, new Position { ProduktID = vTeilB.ID, Menge = 1.5m, HiddenInfo = "#STPARID_" + vParent.ID });

            // With LagerFromStueckliste on, A drops 10 − 6 = 4, B drops 10 − 1.5 = 8.5, and the
            // set keeps its 5.
            Assert.Equal(4m, Bestand(vTeilA.ID));
            Assert.Equal(8.5m, Bestand(vTeilB.ID));
            Assert.Equal(5m, Bestand(vSet.ID));
        }

        [Fact]
        public async Task WithStockFromTheSetItself_ParentLineBooksAndComponentLinesDoNot()
        {
            TestDatabase.EnsureCreated();
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);
            AppSettings.LagerRechnung = true;
            // With this switch off, the set's own stock is booked instead of its components'.
            AppSettings.LagerFromStueckliste = false;
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);
            var vTeil = await NewProdukt("Teil " + vTag, 10m);
            var vSet = await NewProdukt("Set " + vTag, 5m);
            var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            var vParent = PositionDal.Create(vDok, 1, 0.2m, new Position { ProduktID = vSet.ID, Menge = 2, HiddenInfo = "#ST_" + vTeil.Nummer + ":1;" });
            PositionDal.Create(vDok, 2, 0.2m, new Position { ProduktID = vTeil.ID, Menge = 2, HiddenInfo = "#STPARID_" + vParent.ID });

            // The parent line books 5 − 2 = 3, while the component line leaves the part at its
            // start stock of 10.
            Assert.Equal(3m, Bestand(vSet.ID));
            Assert.Equal(10m, Bestand(vTeil.ID));
        }
    }
}
