/*
 * The one-stop-shop return as XML: the company's identification, the period and one entry per
 * member state of consumption and VAT rate with the summed net amount and VAT. OSSMapper builds it
 * from bookings (OSSMapper.cs) and writes it with XmlSerializer in UTF-8; amounts carry two
 * decimals with a point, rates are percentages (20.00), countries ISO two-letter codes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SelteFen.Konfig.Export.OSS
{
    [XmlRoot("OSS")]
    public class OSS
    {
        public string Uid { get; set; }
        public string Steuernummer { get; set; }
        /// <summary>First and last month of the period, as yyyy-MM.</summary>
        public string ZeitraumVon { get; set; }
        public string ZeitraumBis { get; set; }

        [XmlElement("Umsatz")]
        public List<OSSUmsatz> Umsaetze { get; set; } = new List<OSSUmsatz>();

        public decimal SummeSteuerbetrag { get; set; }
    }

    public class OSSUmsatz
    {
        [XmlAttribute]
        public string Land { get; set; }
        public decimal Steuersatz { get; set; }
        public decimal Bemessungsgrundlage { get; set; }
        public decimal Steuerbetrag { get; set; }
    }

    public static partial class OSSMapper
    {
        /// <summary>
        /// Overwrites pPath with the document, indented, with an XML declaration.
        /// </summary>
        public static void WriteOSSXml(OSS pOss, string pPath)
        {
            var vSettings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var vWriter = XmlWriter.Create(pPath, vSettings))
            {
                var vNamespaces = new XmlSerializerNamespaces();
                vNamespaces.Add("", "");
                new XmlSerializer(typeof(OSS)).Serialize(vWriter, pOss, vNamespaces);
            }
        }
    }
}
