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
    /// The customer screen's jobs through the data layer it calls: New (CreateNewAsync), Save,
    /// search (SearchKundeInContext), delete into the recycle bin (DeleteItemsAsync). Restore (KundeDal.RestoreAsync)
    /// saves through DbContext.SaveChangesAsync, which the tests' EntityFramework net40 build lacks.
    /// </summary>
    public class KundenScreenTests
    {
        [Fact]
        public async Task CustomerIsCreatedSearchedAndMovedToTheRecycleBin()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Kd" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await AppData.ReadChangedKundeAsync();
            // Numbers above those other tests give their customers directly (ImportWizardTests).
            await AppData.ReloadEinstellungenAsync();
            AppSettings.Kundennummer = 900001;
            await AppSettings.SaveAsync(null);

            // New: an older customer, then the one the test follows
            Kunde vAelter = await KundeDal.CreatePhysicalAsync();
            Kunde vKunde = await KundeDal.CreatePhysicalAsync();
            Assert.NotNull(vKunde);
            Assert.Contains(await AppData.ReadChangedKundeAsync(), pX => pX.ID == vKunde.ID);
            Assert.Equal(vKunde.Nummer + 1, KundeDal.GetLatestKundeNumberAndIncreaseInDb(false));

            // Save with the edited fields
            vKunde.Firma = "Firma " + vTag;
            vKunde.AdrOrt = "Graz";
            await KundeDal.UpdateAsync(vKunde);
            await AppData.ReadChangedKundeAsync();

            // Search
            var vFound = Helpers.SearchInKunde(vTag.ToLower(), AppData.KundeList, false, false);
            Assert.Equal(vKunde.ID, Assert.Single(vFound).ID);
            Assert.Empty(Helpers.SearchInKunde(vTag, AppData.KundeList, false, true));

            // Delete: into the recycle bin
            await KundeDal.DeleteAsync(new[] { vKunde });
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);
            var vChanged = await AppData.ReadChangedKundeAsync();
            Assert.Equal(200, vChanged.Single(pX => pX.ID == vKunde.ID).Status);
            Assert.Empty(Helpers.SearchInKunde(vTag, AppData.KundeList, false, false));
            Assert.Single(Helpers.SearchInKunde(vTag, AppData.KundeList, false, true));
            // The next number follows the older customer, now the highest active one.
            Assert.Equal(vAelter.Nummer + 1, AppSettings.Kundennummer);
        }
    }
}
