using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SelteFen.BMFZusammenfassende012020;
using Xunit;

namespace SelteFen.Tests.EInvoice
{
    /// <summary>
    /// The summary declaration (ZM) as the export window builds it: one declaration, one ZM line
    /// per customer VAT ID in another EU country, written with XmlSerializer.
    /// </summary>
    public class ZmDeclarationTests
    {
        [Fact]
        public void Declaration_ForTwoEuCustomers_IsWrittenInTheSchemaForm()
        {
            var vDeclaration = new ERKLAERUNGS_UEBERMITTLUNG
            {
                INFO_DATEN = new INFO_DATEN
                {
                    ART_IDENTIFIKATIONSBEGRIFF = ART_IDENTIFIKATIONSBEGRIFF.FASTNR,
                    IDENTIFIKATIONSBEGRIFF = "123456789",
                    PAKET_NR = "1",
                    DATUM_ERSTELLUNG = new DATUM_ERSTELLUNG { type = datumtype.datum, Value = new DateTime(2026, 4, 10) },
                    UHRZEIT_ERSTELLUNG = new UHRZEIT_ERSTELLUNG { type = uhrzeittype.uhrzeit, Value = new DateTime(2026, 4, 10, 9, 30, 5) },
                    ANZAHL_ERKLAERUNGEN = "1"
                },
                ERKLAERUNG = new[]
                {
                    new ERKLAERUNG
                    {
                        ALLGEMEINE_DATEN = new ALLGEMEINE_DATEN
                        {
                            ANBRINGEN = ANBRINGEN.U13,
                            ZRVON = new ZRVON { type = jahrmonattype.jahrmonat, Value = "2026-01" },
                            ZRBIS = new ZRBIS { type = jahrmonattype.jahrmonat, Value = "2026-03" },
                            FASTNR = "123456789"
                        },
                        ZM = new[]
                        {
                            new ZM { UID_MS = "DE123456789", SUM_BGL = new SUM_BGL { type = kztype.kz, Value = "1500" } },
                            new ZM { UID_MS = "IT12345678901", SUM_BGL = new SUM_BGL { type = kztype.kz, Value = "820" }, DREIECK = DREIECK.Item1, DREIECKSpecified = true }
                        }
                    }
                }
            };

            var vSerializer = new XmlSerializer(typeof(ERKLAERUNGS_UEBERMITTLUNG));
            var vPath = Path.GetTempFileName();
            using (var vWriter = new StreamWriter(vPath))
                vSerializer.Serialize(vWriter, vDeclaration);

            var vXml = XDocument.Load(vPath).Root;
            Assert.Equal("ERKLAERUNGS_UEBERMITTLUNG", vXml.Name.LocalName);
            Assert.Equal("", vXml.Name.NamespaceName);
            Assert.Equal(new[] { "INFO_DATEN", "ERKLAERUNG" }, vXml.Elements().Select(pX => pX.Name.LocalName));
            var vInfo = vXml.Element("INFO_DATEN");
            Assert.Equal("FASTNR", vInfo.Element("ART_IDENTIFIKATIONSBEGRIFF").Value);
            Assert.Equal("datum", vInfo.Element("DATUM_ERSTELLUNG").Attribute("type").Value);
            Assert.Equal("2026-04-10", vInfo.Element("DATUM_ERSTELLUNG").Value);
            Assert.Equal("uhrzeit", vInfo.Element("UHRZEIT_ERSTELLUNG").Attribute("type").Value);
            Assert.StartsWith("09:30:05", vInfo.Element("UHRZEIT_ERSTELLUNG").Value);
            var vErklaerung = vXml.Element("ERKLAERUNG");
            Assert.Equal("U13", vErklaerung.Element("ALLGEMEINE_DATEN").Element("ANBRINGEN").Value);
            Assert.Equal("jahrmonat", vErklaerung.Element("ALLGEMEINE_DATEN").Element("ZRVON").Attribute("type").Value);
            var vZm = vErklaerung.Elements("ZM").ToList();
            Assert.Equal(new[] { "DE123456789", "IT12345678901" }, vZm.Select(pX => pX.Element("UID_MS").Value));
            Assert.Equal(new[] { "1500", "820" }, vZm.Select(pX => pX.Element("SUM_BGL").Value));
            Assert.Null(vZm[0].Element("DREIECK"));
            Assert.Equal("1", vZm[1].Element("DREIECK").Value);
            File.Delete(vPath);
        }
    }
}
