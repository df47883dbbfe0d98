using System.IO;
using System.Linq;
using System.Xml.Linq;
using SelteFen.Konfig.Export.OSS;
using Xunit;

namespace SelteFen.Tests.Exports
{
    public class OssXmlTests
    {
        [Fact]
        public void WriteOSSXml_WritesPeriodAndOneEntryPerCountryAndRate()
        {
            var vOss = new OSS { Uid = "ATU12345678", Steuernummer = "12 345/6789", ZeitraumVon = "2024-01", ZeitraumBis = "2024-03", SummeSteuerbetrag = 24.90m };
            vOss.Umsaetze.Add(new OSSUmsatz { Land = "DE", Steuersatz = 19.00m, Bemessungsgrundlage = 100.00m, Steuerbetrag = 19.00m });
            vOss.Umsaetze.Add(new OSSUmsatz { Land = "DE", Steuersatz = 7.00m, Bemessungsgrundlage = 50.00m, Steuerbetrag = 3.50m });
            vOss.Umsaetze.Add(new OSSUmsatz { Land = "IT", Steuersatz = 22.00m, Bemessungsgrundlage = 10.91m, Steuerbetrag = 2.40m });
            var vPath = Path.GetTempFileName();

            OSSMapper.WriteOSSXml(vOss, vPath);
            var vXml = XDocument.Load(vPath);

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", File.ReadAllText(vPath));
            var vRoot = vXml.Root;
            Assert.Equal("OSS", vRoot.Name.LocalName);
            Assert.Equal("ATU12345678", vRoot.Element("Uid").Value);
            Assert.Equal("12 345/6789", vRoot.Element("Steuernummer").Value);
            Assert.Equal("2024-01", vRoot.Element("ZeitraumVon").Value);
            Assert.Equal("2024-03", vRoot.Element("ZeitraumBis").Value);
            Assert.Equal("24.90", vRoot.Element("SummeSteuerbetrag").Value);
            var vUmsaetze = vRoot.Elements("Umsatz").Select(x => string.Join("|", x.Attribute("Land").Value, x.Element("Steuersatz").Value,
                x.Element("Bemessungsgrundlage").Value, x.Element("Steuerbetrag").Value)).ToArray();
            Assert.Equal(new[] { "DE|19.00|100.00|19.00", "DE|7.00|50.00|3.50", "IT|22.00|10.91|2.40" }, vUmsaetze);
        }
    }
}
