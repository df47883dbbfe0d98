/*
 * Converts a DEP line of the register (a compact JWS, see RKHelper) into the codes printed on the
 * receipt: the QR code is the payload with the signature appended in Base64, the OCR code the same
 * with the encrypted turnover, the chain value and the signature in Base32.
 */
using System;
using System.Linq;
using System.Text;

namespace SelteFen.Konfig
{
    public static class RKWrapper
    {
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static string DecodeDEPLineForQR(string pDepLine, string pAesKey)
        {
            var vParts = pDepLine.Trim().Split('.');
            return Encoding.UTF8.GetString(FromBase64Url(vParts[1])) + "_" + Convert.ToBase64String(FromBase64Url(vParts[2]));
        }

        public static string DecodeDEPLineForOCR(string pDepLine, string pAesKey)
        {
            var vParts = pDepLine.Trim().Split('.');
            var vFields = Encoding.UTF8.GetString(FromBase64Url(vParts[1])).Split('_');
            // fields: "", R1-AT1, KassenID, Belegnr, Datum, 5 amounts, Umsatz (10), Serie, SigVorher (12)
            vFields[10] = ToBase32(Convert.FromBase64String(vFields[10]));
            vFields[12] = ToBase32(Convert.FromBase64String(vFields[12]));
            return string.Join("_", vFields) + "_" + ToBase32(FromBase64Url(vParts[2]));
        }

        public static string Base64Url(byte[] pBytes)
        {
            return Convert.ToBase64String(pBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] FromBase64Url(string pText)
        {
            var vText = pText.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(vText.PadRight(vText.Length + (4 - vText.Length % 4) % 4, '='));
        }

        /// <summary>RFC 4648 Base32 with padding.</summary>
        private static string ToBase32(byte[] pBytes)
        {
            var vResult = new StringBuilder();
            for (int i = 0; i < pBytes.Length * 8; i += 5)
            {
                int vValue = 0;
                for (int b = 0; b < 5; b++)
                {
                    int vBit = i + b;
                    vValue <<= 1;
                    if (vBit < pBytes.Length * 8 && (pBytes[vBit / 8] & (0x80 >> (vBit % 8))) != 0)
                        vValue |= 1;
                }
                vResult.Append(Base32Alphabet[vValue]);
            }

            while (vResult.Length % 8 != 0)
                vResult.Append('=');

            return vResult.ToString();
        }
    }
}
