/*
 * The B record with further article data: match code, alternative number, catalogue page, EAN,
 * goods group, cost type, packing quantity and the maker's reference.
 */
namespace SelteFen.Datanorm.Satz
{
    public class DataNormHauptSatz2 : DataNormSatz
    {
        public string ArtikelNummer { get; set; }
        public string Matchcode { get; set; }
        public string AlternativArtikelnummer { get; set; }
        public string Katalogseite { get; set; }
        public string EAN { get; set; }
        public string AnbindungsNummer { get; set; }
        public string Warengruppe { get; set; }
        public int Kostenart { get; set; }
        public string VerpackungsMenge { get; set; }
        public string ReferenznummerErstellerKürzel { get; set; }
        public string Referenznummer { get; set; }
    }
}
