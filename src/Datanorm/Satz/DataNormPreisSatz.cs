/*
 * One price of a P record (a P line with several prices is split into one line each first). The
 * processing flag is kept as it stands in the file.
 */
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormPreisSatz : DataNormSatz
    {
        public string Verarbeitungskennzeichen { get; set; }
        public string ArtikelNummer { get; set; }
        public PreisKennzeichen Preiskennzeichen { get; set; }
        public decimal Preis { get; set; }
    }
}
