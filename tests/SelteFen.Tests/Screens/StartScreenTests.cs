using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Screens
{
    /// <summary>
    /// The start page's tiles: the caches filled (the reload runs AppData.FillAllData), then one
    /// count per document type from AppData.GetDokument (DataBindUi). The month statistics are
    /// computed inside the MonatsStatistik control (WPF) and are not reached here.
    /// </summary>
    public class StartScreenTests
    {
        private static async Task<int[]> Zaehlen(params DokumentTyp[] pTypen)
        {
            var vCounts = new int[pTypen.Length];
            for (var i = 0; i < pTypen.Length; i++)
                vCounts[i] = (await AppData.GetDokument(pTypen[i])).Count();
            return vCounts;
        }

        [Fact]
        public async Task TilesCountTheDocumentsOfEachTypeOutsideTheRecycleBin()
        {
            TestDatabase.EnsureCreated();
            var vTypen = new[] { DokumentTyp.Angebot, DokumentTyp.Rechnung, DokumentTyp.Lieferschein, DokumentTyp.ErsteMahnung };
            AppData.FillAllData();
            var vVorher = await Zaehlen(vTypen);

            DokumentDal.CreatePhysical(DokumentTyp.Angebot);
            DokumentDal.CreatePhysical(DokumentTyp.Angebot);
            DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            var vGeloescht = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            vGeloescht.Status = (int)DokumentStatus.Deleted;
            DokumentDal.Update(vGeloescht);
            DokumentDal.CreatePhysical(DokumentTyp.ErsteMahnung);

            AppData.FillAllData();
            var vNachher = await Zaehlen(vTypen);

            Assert.Equal(new[] { 2, 1, 0, 1 }, vNachher.Zip(vVorher, (pN, pV) => pN - pV).ToArray());
        }
    }
}
