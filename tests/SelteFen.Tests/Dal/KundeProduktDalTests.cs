using System;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// Customers and products through KundeDal and ProduktDal on the test database: numbered
    /// creation from the counters in Einstellungen, edit and read back, copy, supplier links.
    /// (KundeDal.GetItemAsync and CopyAsync use EF's async queries, which the net40 EntityFramework
    /// build of the test project lacks.)
    /// </summary>
    public class KundeProduktDalTests
    {
        [Fact]
        public void Kunde_CreatedWithNextNumber_EditedAndLinkedToProducts()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);

            var vNummer = KundeDal.GetLatestKundeNumberAndIncreaseInDb(false);
            var vKunde = KundeDal.CreatePhysical();

            Assert.True(vKunde.ID > 0);
            Assert.Equal(vNummer, vKunde.Nummer);
            Assert.Equal(vNummer + 1, KundeDal.GetLatestKundeNumberAndIncreaseInDb(false));
            Assert.Equal(DalHelpers.MakeName(AppSettings.Kundetext, vNummer, DateTime.Now), vKunde.Name);

            var vSeit = DateTime.Now;
            vKunde.Firma = "Firma " + vTag;
            KundeDal.Update(vKunde);
            Assert.Equal("Firma " + vTag, Assert.Single(KundeDal.Read(vSeit), pX => pX.ID == vKunde.ID).Firma);

            var vProdukt = ProduktDal.CreatePhysical();
            KundeDal.AddProduktToLieferant(vKunde, vProdukt);
            KundeDal.AddProduktToLieferant(vKunde, vProdukt);
            Assert.Single(KundeDal.LoadKundeProdukt(vKunde), pX => pX.ID == vProdukt.ID);
            Assert.Single(ProduktDal.LoadProduktKunden(vProdukt), pX => pX.ID == vKunde.ID);
            KundeDal.RemoveProduktFromLieferant(vKunde, vProdukt);
            Assert.Empty(KundeDal.LoadKundeProdukt(vKunde));
        }

        [Fact]
        public void Produkt_CreatedWithNextNumber_EditedFoundAndCopied()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);

            var vNummer = ProduktDal.GetLatestProdNumberAndIncreaseInDb(false);
            var vProdukt = ProduktDal.CreatePhysical();

            Assert.True(vProdukt.ID > 0);
            Assert.Equal(vNummer, vProdukt.Nummer);
            Assert.Equal(vNummer + 1, ProduktDal.GetLatestProdNumberAndIncreaseInDb(false));
            Assert.Equal(AppSettings.StandardUst, vProdukt.Ust);

            vProdukt.Artikelnummer = "A-" + vTag;
            vProdukt.Nettopreis = 12.5m;
            ProduktDal.Update(vProdukt);
            Assert.Equal(12.5m, ProduktDal.Get(pX => pX.Artikelnummer == "A-" + vTag).Nettopreis);
            Assert.Single(ProduktDal.GetAll(10, pX => pX.Artikelnummer == "A-" + vTag));

            var vKopie = ProduktDal.Copy(vProdukt);
            Assert.NotEqual(vProdukt.ID, vKopie.ID);
            Assert.Equal(vNummer + 1, vKopie.Nummer);
            Assert.Equal(2, ProduktDal.GetCount(pX => pX.Artikelnummer == "A-" + vTag));
        }
    }
}
