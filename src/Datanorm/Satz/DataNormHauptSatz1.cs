/*
 * The A article record: number, two short text lines, unit, price with its flag and unit, discount
 * group, main goods group and the number of its long text. The import page moves a purchase price
 * into Einkaufspreis and sets the prices from the P records.
 */
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormHauptSatz1 : DataNormSatz
    {
        public string ArtikelNummer { get; set; }
        public string Kurztextzeile1 { get; set; }
        public string Kurztextzeile2 { get; set; }
        public PreisKennzeichen Preiskennzeichen { get; set; }
        public DataNormMengenEinheit Preiseinheit { get; set; }
        public string Mengeneinheit { get; set; }
        public decimal Preis { get; set; }
        public decimal Einkaufspreis { get; set; }
        public string Rabattgruppe { get; set; }
        public string Hauptwarengruppe { get; set; }
        public string LangtextbausteinNummer { get; set; }
    }
}
