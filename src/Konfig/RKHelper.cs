/*
 * The Austrian cash register security (RKSV) of the register documents. Each receipt is written as
 * one line of the data capture protocol (DEP): a compact JWS whose payload is the machine-readable
 * code "_R1-AT1_KassenID_Belegnr_Datum_Normal_Ermäßigt1_Ermäßigt2_Null_Besonders_Umsatz_Serie_
 * SigVorher", signed with ES256. The turnover counter is kept in cents and written encrypted with
 * the register's AES-256 key (counter mode, IV = SHA-256 of KassenID and Belegnr); SigVorher
 * chains each receipt to the previous line (for the opening receipt, to the KassenID). The line's
 * QR and OCR forms (RKWrapper) go into the document's Feld4 and Feld2.
 * A software key pair with a self-signed certificate stands in for the signature creation device
 * (smart card) that is not rebuilt. The register's keys, counter and last line are kept in
 * RK.json, the protocol in DEP.txt, both in the register folder (RK beside the program).
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using SelteFen.AppDataSettings;
using SelteFen.DAL;

namespace SelteFen.Konfig
{
    public static class RKHelper
    {
        private class RKState
        {
            public string RegKassenId { get; set; }
            public string RegKassenAes { get; set; }
            public string RegSigCert { get; set; }
            public string RegKassenSerial { get; set; }
            public string SigKey { get; set; }
            public long Umsatz { get; set; }
            public string DEPLastLine { get; set; }
        }

        private static readonly object Lock = new object();

        private static RKState _state = new RKState();

        public static string RegKassenId => _state.RegKassenId;

        /// <summary>The register's AES-256 key, Base64.</summary>
        public static string RegKassenAes => _state.RegKassenAes;

        /// <summary>The signing certificate, Base64 DER.</summary>
        public static string RegSigCert => _state.RegSigCert;

        /// <summary>The certificate's serial number (hex), named in every receipt.</summary>
        public static string RegKassenSerial => _state.RegKassenSerial;

        public static string DEPLastLine => _state.DEPLastLine;

        public static string DEPPath => "DEP.txt".GetRegKassenPath();

        private static string StatePath => "RK.json".GetRegKassenPath();

        /// <summary>Reads the register state; without a stored state the register stays uninitialised.</summary>
        public static void Load()
        {
            lock (Lock)
            {
                if (File.Exists(StatePath))
                    _state = JsonConvert.DeserializeObject<RKState>(File.ReadAllText(StatePath)) ?? new RKState();
            }
        }

        /// <summary>
        /// Starts the register under AppSettings.RegKassennummer: new AES key, new signing key and
        /// certificate, turnover 0, and the signed opening receipt as the first DEP line.
        /// </summary>
        public static void InitRK()
        {
            lock (Lock)
            {
                var vState = new RKState { RegKassenId = AppSettings.RegKassennummer };

                using (var vAes = Aes.Create())
                {
                    vAes.KeySize = 256;
                    vAes.GenerateKey();
                    vState.RegKassenAes = Convert.ToBase64String(vAes.Key);
                }

                using (var vEcdsa = ECDsa.Create(ECCurve.NamedCurves.nistP256))
                {
                    var vRequest = new CertificateRequest("CN=" + vState.RegKassenId, vEcdsa, HashAlgorithmName.SHA256);
                    using (var vCert = vRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10)))
                    {
                        vState.RegSigCert = Convert.ToBase64String(vCert.RawData);
                        vState.RegKassenSerial = vCert.SerialNumber;
                    }

                    var vKey = vEcdsa.ExportParameters(true);
                    vState.SigKey = Convert.ToBase64String(vKey.D.Concat(vKey.Q.X).Concat(vKey.Q.Y).ToArray());
                }

                _state = vState;
                AppendLine("Startbeleg", DateTime.Now, new decimal[5]);
            }
        }

        /// <summary>Signs the register document as the next receipt, appends it to the DEP and fills its QR and OCR fields.</summary>
        public static void WriteDokToDEP(Dokument pDok)
        {
            lock (Lock)
            {
                if (string.IsNullOrWhiteSpace(_state.SigKey))
                    throw new InvalidOperationException("Registrierkasse ist nicht initialisiert.");

                var vBetraege = new decimal[5];
                pDok.CalcUStItemList();
                foreach (var vUst in pDok.UStItemList)
                    vBetraege[GetSatzIndex(vUst.Prozent)] += vUst.Brutto;

                SetFields(pDok, AppendLine((pDok.Nummer ?? pDok.ID).ToString(), pDok.Datum ?? DateTime.Now, vBetraege));
            }
        }

        /// <summary>Puts the QR code of the DEP line into Feld4 and its OCR code into Feld2.</summary>
        public static void SetFields(Dokument pDok, string pDepLine)
        {
            if (string.IsNullOrWhiteSpace(pDepLine))
                return;

            pDok.Feld4 = RKWrapper.DecodeDEPLineForQR(pDepLine, RegKassenAes);
            pDok.Feld2 = RKWrapper.DecodeDEPLineForOCR(pDepLine, RegKassenAes);
        }

        /// <summary>The amount fields of a VAT rate (given as 0.2 or 20): 20 %, 10 %, 13 %, 0 %, any other.</summary>
        private static int GetSatzIndex(decimal pProzent)
        {
            var vProzent = pProzent > 1 ? pProzent : pProzent * 100;
            return vProzent == 20 ? 0 : vProzent == 10 ? 1 : vProzent == 13 ? 2 : vProzent == 0 ? 3 : 4;
        }

        /// <summary>
        /// The turnover counter in cents, encrypted in AES counter mode with the register key, Base64.
        /// </summary>
        private static string EncryptUmsatz(long pUmsatzCent, string pKassenId, string pBelegNr, string pAesKey)
        {
            byte[] vIv;
            using (var vSha = SHA256.Create())
                vIv = vSha.ComputeHash(Encoding.UTF8.GetBytes(pKassenId + pBelegNr)).Take(16).ToArray();

            byte[] vStream;
            using (var vAes = Aes.Create())
            {
                vAes.Mode = CipherMode.ECB;
                vAes.Padding = PaddingMode.None;
                vAes.Key = Convert.FromBase64String(pAesKey);
                using (var vEnc = vAes.CreateEncryptor())
                    vStream = vEnc.TransformFinalBlock(vIv, 0, 16);
            }

            var vCounter = BitConverter.GetBytes(pUmsatzCent);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(vCounter);

            return Convert.ToBase64String(vCounter.Select((pB, pI) => (byte)(pB ^ vStream[pI])).ToArray());
        }

        /// <summary>The first 8 bytes of SHA-256 of the text, Base64 (the chain value SigVorher).</summary>
        private static string ChainValue(string pText)
        {
            using (var vSha = SHA256.Create())
                return Convert.ToBase64String(vSha.ComputeHash(Encoding.UTF8.GetBytes(pText)).Take(8).ToArray());
        }

        private static string FormatBetrag(decimal pBetrag)
        {
            return Math.Round(pBetrag, 2).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ',');
        }

        private static string AppendLine(string pBelegNr, DateTime pDatum, decimal[] pBetraege)
        {
            _state.Umsatz += (long)Math.Round(pBetraege.Sum() * 100);

            var vPayload = string.Join("_",
                "", "R1-AT1", _state.RegKassenId, pBelegNr, pDatum.ToString("yyyy-MM-dd'T'HH:mm:ss"),
                string.Join("_", pBetraege.Select(FormatBetrag)),
                EncryptUmsatz(_state.Umsatz, _state.RegKassenId, pBelegNr, _state.RegKassenAes),
                _state.RegKassenSerial,
                ChainValue(_state.DEPLastLine ?? _state.RegKassenId));

            var vSigned = RKWrapper.Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"ES256\"}")) + "." + RKWrapper.Base64Url(Encoding.UTF8.GetBytes(vPayload));
            var vKey = Convert.FromBase64String(_state.SigKey);
            var vParameters = new ECParameters
            {
                Curve = ECCurve.NamedCurves.nistP256,
                D = vKey.Take(32).ToArray(),
                Q = new ECPoint { X = vKey.Skip(32).Take(32).ToArray(), Y = vKey.Skip(64).Take(32).ToArray() }
            };
            using (var vEcdsa = ECDsa.Create(vParameters))
                vSigned += "." + RKWrapper.Base64Url(vEcdsa.SignData(Encoding.ASCII.GetBytes(vSigned), HashAlgorithmName.SHA256));

            File.AppendAllText(DEPPath, vSigned + Environment.NewLine);
            _state.DEPLastLine = vSigned;
            File.WriteAllText(StatePath, JsonConvert.SerializeObject(_state));

            return vSigned;
        }
    }
}
