using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Screens
{
    /// <summary>
    /// The cash register: a new receipt (BtnNewClick) with two positions (PositionDazu,
    /// SaveDokument: CalcAll), closed (BtnAbschlussClick: Bezahlt, DokumentDal.Update). The
    /// amounts per VAT rate are what RKHelper.WriteDokToDEP signs into the DEP line; the signing
    /// itself (RKHelper.InitRK/WriteDokToDEP) needs ECDsa and CertificateRequest, which Mono does
    /// not implement, so the DEP line is not written here; its receipt codes go into the document
    /// through RKHelper.SetFields, as the start receipt's do (KassaMainDataControl).
    /// </summary>
    public class KassaScreenTests
    {
        private static void Pos(Dokument pDok, int pIndex, string pName, decimal pNetto, decimal pUst, decimal pMenge)
        {
            var vPos = PositionDal.CreateDefault(pDok, pIndex);
            vPos.Name = pName;
            vPos.IstPreisBrutto = false;
            vPos.Netto = pNetto;
            vPos.Menge = pMenge;
            vPos.Ustprozent = pUst;
            vPos.RenewPreise();
            PositionDal.Create(pDok, pIndex, pUst, vPos, false);
        }

        [Fact]
        public async Task ReceiptIsClosedWithItsGrossAmountsPerVatRate()
        {
            TestDatabase.EnsureCreated();
            var vBon = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Registrierkasse);
            await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
            Pos(vBon, 1, "Kaffee", 10m, 0.2m, 2);
            Pos(vBon, 2, "Buch", 5m, 0.1m, 1);
            await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);
            vBon.CalcAll();
            DokumentDal.Update(vBon);

            vBon.SetStatus(DokumentStatus.Bezahlt);
            vBon.CalcUStItemList();
            DokumentDal.Update(vBon);

            // rounded to cents as the DEP line writes them
            Assert.Equal(24m, decimal.Round(vBon.UStItemList.Single(pX => pX.Prozent == 0.2m).Brutto, 2));
            Assert.Equal(5.5m, decimal.Round(vBon.UStItemList.Single(pX => pX.Prozent == 0.1m).Brutto, 2));
            await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
            var vGespeichert = AppData.DokumentList.Single(pX => pX.ID == vBon.ID);
            Assert.Equal(29.5m, vGespeichert.Brutto);
        }

        [Fact]
        public void ReceiptCodesOfTheDepLineGoIntoFeld4ForTheQrAndFeld2ForTheOcr()
        {
            // A DEP line: header, payload and the signature "foobar", each Base64url.
            const string vDepZeile = "eyJhbGciOiJFUzI1NiJ9.X1IxLUFUMV9LMV83XzIwMjQtMDEtMDJUMTA6MDA6MDBfMSwwMF8wLDAwXzAsMDBfMCwwMF8wLDAwX1ptOXZZbUZ5X0FCQ19abTg9.Zm9vYmFy";
            var vBon = new Dokument();

            RKHelper.SetFields(vBon, vDepZeile);

            // QR: the payload with the signature in Base64; OCR: turnover, chain value and signature in Base32 (RFC 4648 vectors)
            Assert.Equal("_R1-AT1_K1_7_2024-01-02T10:00:00_1,00_0,00_0,00_0,00_0,00_Zm9vYmFy_ABC_Zm8=_Zm9vYmFy", vBon.Feld4);
            Assert.Equal("_R1-AT1_K1_7_2024-01-02T10:00:00_1,00_0,00_0,00_0,00_0,00_MZXW6YTBOI======_ABC_MZXQ====_MZXW6YTBOI======", vBon.Feld2);
        }
    }
}
