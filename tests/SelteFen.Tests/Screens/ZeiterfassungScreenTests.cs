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
    /// range as the grid filter does (Helpers.SearchInZeiterfassung with the end day plus one).
    /// Their billing (ZeiterfassungSelectCustomerAndProduktWindow.GenerateInvoice) and
    /// Zeiterfassung.Hour, which calls a static of that window, do not load without WPF.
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
        public async Task TimeEntriesOfAPeriodAreFoundByTextAndDateRange()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Ze" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Eintrag("Support " + vTag, new DateTime(2024, 5, 6, 8, 0, 0), new DateTime(2024, 5, 6, 9, 30, 0));
            Eintrag("Support " + vTag, new DateTime(2024, 5, 7, 10, 0, 0), new DateTime(2024, 5, 7, 12, 15, 0));
            Eintrag("Support " + vTag, new DateTime(2024, 6, 3, 8, 0, 0), new DateTime(2024, 6, 3, 9, 0, 0));
            await AppData.RefreshAsync(AppData.CacheToRefresh.ZeiterFassung);

            // Grid filter: search text, from 6 May to 7 May (the screen passes the end day plus one)
            Assert.Equal(2, AppData.ZeiterFassungList.Count(pX => Helpers.SearchInZeiterfassung(vTag.ToUpper(), pX, new DateTime(2024, 5, 6), new DateTime(2024, 5, 7).AddDays(1))));
            // without the extra day the end bound is midnight and the entry of 7 May falls out
            Assert.Single(AppData.ZeiterFassungList, pX => Helpers.SearchInZeiterfassung(vTag, pX, new DateTime(2024, 5, 6), new DateTime(2024, 5, 7)));
        }
    }
}
