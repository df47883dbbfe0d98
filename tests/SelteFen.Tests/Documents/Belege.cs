using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Tests.Documents
{
    /// <summary>
    /// Customers and documents made as the document screen makes them (new document, customer,
    /// new positions with quantity and net price, save), on the test database.
    /// </summary>
    internal static class Belege
    {
        public static string NewTag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static async Task<Kunde> NeuerKundeAsync()
        {
            var vKunde = await KundeDal.CreatePhysicalAsync();
            vKunde.Firma = "Firma " + NewTag();
            await KundeDal.UpdateAsync(vKunde);
            await AppData.ReadChangedKundeAsync();
            return AppData.KundeList.GetById(vKunde.ID);
        }

        /// <summary>
        /// DoNew, customer assignment, DoPositionNew + position save for each line, then
        /// RefreshPositionAndDokument (cache, CalcAll, save).
        /// </summary>
        public static async Task<Dokument> NeuesDokumentAsync(DokumentTyp pTyp, Kunde pKunde, params (string Name, decimal Menge, decimal Netto, decimal Ust)[] pPositionen)
        {
            var vDok = await DokumentDal.CreatePhysicalAsync(pTyp);
            vDok.KundeID = pKunde?.ID;
            vDok.Firma = pKunde?.Firma;

            var vIndex = 1;
            foreach (var (vName, vMenge, vNetto, vUst) in pPositionen)
            {
                var vPos = await PositionDal.CreateAsync(vDok, vIndex++, vUst);
                vPos.Name = vName;
                vPos.Menge = vMenge;
                vPos.Netto = vNetto;
                vPos.IstPreisBrutto = false;
                vPos.RenewPreise();
                await PositionDal.UpdateAsync(vPos, pTyp, true);
            }

            await AppData.RefreshAsync(AppData.CacheToRefresh.Position);
            vDok.CalcAll();
            await DokumentDal.UpdateAsync(new List<Dokument> { vDok });
            await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.Position);
            return vDok;
        }

        /// <summary>
        /// The stored document and its stored positions, read anew.
        /// </summary>
        public static (Dokument Dokument, List<Position> Positionen) Laden(int pId)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                var vDok = vCtx.Dokumente.Single(pX => pX.ID == pId);
                var vPos = vCtx.Positionen.Where(pX => pX.DokumentID == pId).OrderBy(pX => pX.Index).ToList();
                return (vDok, vPos);
            }
        }
    }
}
