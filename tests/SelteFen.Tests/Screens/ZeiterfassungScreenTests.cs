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
    /// The time-tracking screen: entries stored (ZeiterfassungDal), filtered by text and date
    /// range as the grid filter does (Helpers.SearchInZeiterfassung with the end day plus one),
    /// then billed into one invoice position as ZeiterfassungSelectCustomerAndProduktWindow.
    /// GenerateInvoice does. Zeiterfassung.Hour calls a static of that window, which cannot load
    /// without WPF, so the position's quantity is set here from the entries' spans.
    /// </summary>
    public class ZeiterfassungScreenTests
    {
        private static Zeiterfassung Eintrag(string pBetreff, DateTime pVon, DateTime pBis)
        {
            var vEintrag = ZeiterfassungDal.CreateDefault();
            vEintrag.Betreff = pBetreff;
            vEintrag.Beschreibung = "Fernwartung";
            vEintrag.Datum = pVon.Date;
            vEintrag.Von = pVon;
            vEintrag.Bis = pBis;
            return ZeiterfassungDal.Create(vEintrag);
        }

        [Fact]
        public async Task TimeEntriesOfAPeriodAreBilledIntoAnInvoice()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Ze" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Eintrag("Support " + vTag, new DateTime(2024, 5, 6, 8, 0, 0), new DateTime(2024, 5, 6, 9, 30, 0));
            Eintrag("Support " + vTag, new DateTime(2024, 5, 7, 10, 0, 0), new DateTime(2024, 5, 7, 12, 15, 0));
            Eintrag("Support " + vTag, new DateTime(2024, 6, 3, 8, 0, 0), new DateTime(2024, 6, 3, 9, 0, 0));
            var vKunde = KundeDal.CreatePhysical();
            vKunde.Firma = "Firma " + vTag;
            KundeDal.Update(vKunde);
            await AppData.RefreshAsync(AppData.CacheToRefresh.ZeiterFassung, AppData.CacheToRefresh.Kunde);

            // Grid filter: search text, from 6 May to 7 May (the screen passes the end day plus one)
            var vGewaehlt = AppData.ZeiterFassungList
                .Where(pX => Helpers.SearchInZeiterfassung(vTag.ToUpper(), pX, new DateTime(2024, 5, 6), new DateTime(2024, 5, 7).AddDays(1)))
                .ToList();
            Assert.Equal(2, vGewaehlt.Count);
            // without the extra day the end bound is midnight and the entry of 7 May falls out
            Assert.Single(AppData.ZeiterFassungList, pX => Helpers.SearchInZeiterfassung(vTag, pX, new DateTime(2024, 5, 6), new DateTime(2024, 5, 7)));

            // GenerateInvoice, one position for all entries
            var vRechnung = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            vRechnung.Status = 1;
            vRechnung.Datum = DateTime.Now;
            DokumentDal.InsertKundeValuesToDokument(vKunde, vRechnung);
            var vPosition = PositionDal.CreateDefault(vRechnung, 1);
            vPosition.IstPreisBrutto = true;
            vPosition.Name = string.Join(Environment.NewLine, vGewaehlt.Select(pX => pX.Beschreibung));
            vPosition.Brutto = 0;
            vPosition.Ustprozent = AppSettings.StandardUst;
            vPosition.RenewPreise();
            vPosition.Menge = (decimal)vGewaehlt.Sum(pX => (pX.Bis.Value - pX.Von.Value).TotalHours);
            PositionDal.UpdateWithLager(vPosition, DokumentTyp.Rechnung);
            foreach (var vEintrag in vGewaehlt)
            {
                vEintrag.PositionID = vPosition.ID;
                ZeiterfassungDal.Update(vEintrag);
            }
            DokumentDal.Update(vRechnung);

            await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.ZeiterFassung);
            var vDok = AppData.DokumentList.Single(pX => pX.ID == vRechnung.ID);
            Assert.Equal("Firma " + vTag, vDok.Firma);
            var vPos = Assert.Single(vDok.PositionList);
            Assert.Equal(3.75m, vPos.Menge);
            Assert.Equal(2, AppData.ZeiterFassungList.Count(pX => pX.PositionID == vPos.ID));
        }
    }
}
