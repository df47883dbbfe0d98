using System;
using System.Text;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dialogs
{
    public class RKWrapperTests
    {
        private const string Payload = "_R1-AT1_K1_7_2024-01-02T10:00:00_1,00_0,00_0,00_0,00_0,00_Zm9vYmFy_ABC_Zm8=";

        private static string DepLine()
        {
            return RKWrapper.Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"ES256\"}")) + "."
                   + RKWrapper.Base64Url(Encoding.UTF8.GetBytes(Payload)) + "."
                   + RKWrapper.Base64Url(Encoding.ASCII.GetBytes("foobar"));
        }

        [Fact]
        public void ReceiptCodes_AppendSignatureToPayload_Base64ForQrAndBase32ForOcr()
        {
            Assert.Equal(Payload + "_Zm9vYmFy", RKWrapper.DecodeDEPLineForQR(DepLine(), null));

            // turnover and chain value fields and the signature in Base32 (RFC 4648 vectors)
            Assert.Equal("_R1-AT1_K1_7_2024-01-02T10:00:00_1,00_0,00_0,00_0,00_0,00_MZXW6YTBOI======_ABC_MZXQ====_MZXW6YTBOI======",
                RKWrapper.DecodeDEPLineForOCR(DepLine() + Environment.NewLine, null));
        }
    }
}
