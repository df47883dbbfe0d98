using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Screens
{
    /// <summary>
    /// The cash register's receipt codes. The signing of the DEP line (RKHelper.InitRK/WriteDokToDEP)
    /// needs ECDsa and CertificateRequest, which Mono does not implement, so the DEP line is not
    /// written here; its receipt codes go into the document through RKHelper.SetFields, as the
    /// start receipt's do (KassaMainDataControl).
    /// </summary>
    public class KassaScreenTests
    {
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

        [Fact]
        public void ReceiptFromTextLines_HasOnePositionPerLine()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();

            PositionDal.CreatePositionsFromArray(new[] { "Brot;2;3", "Milch;1;1.5" });

            using (var vCtx = new DbDal("DbDal"))
            {
                var vBonId = vCtx.Dokumente.Where(pX => pX.Typ == (int)DokumentTyp.Registrierkasse).Max(pX => pX.ID);
                Assert.Equal(new[] { "Brot", "Milch" }, vCtx.Positionen.Where(pX => pX.DokumentID == vBonId).OrderBy(pX => pX.Index).Select(pX => pX.Name).ToArray());
            }
        }
    }
}
