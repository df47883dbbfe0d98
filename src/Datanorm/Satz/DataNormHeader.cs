/*
 * The V header record: file date, three information texts, version and currency.
 */
using System;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormHeader : DataNormSatz
    {
        public DateTime Datum { get; set; }
        public string InformationsText1 { get; set; }
        public string InformationsText2 { get; set; }
        public string InformationsText3 { get; set; }
        public int Version { get; set; }
        public string Währung { get; set; }
    }
}
