/*
 * The VAT category codes of an e-invoice (UNTDID 5305, as restricted by EN 16931) with German
 * names. The standard rate "S" comes first, so a caller that lists only exemption categories can
 * skip the first pair; CheckIfMatch in the CII export reads the code back from a text "(code) name".
 */
using System.Collections.Generic;

namespace SelteFen.Zugferd.StaticLists
{
    public class DutyOrTaxOrFeeCategoryGerman
    {
        /// <summary>
        /// Code to German name, in the order written.
        /// </summary>
        public Dictionary<string, string> CodeToName { get; set; }

        public DutyOrTaxOrFeeCategoryGerman()
        {
            CodeToName = new Dictionary<string, string>
            {
                { "S", "Umsatzsteuer mit Normalsatz" },
                { "Z", "Umsatzsteuer mit Nullsatz" },
                { "E", "Von der Umsatzsteuer befreit" },
                { "AE", "Umkehrung der Steuerschuldnerschaft (Reverse Charge)" },
                { "K", "Steuerfreie innergemeinschaftliche Lieferung" },
                { "G", "Steuerfreie Ausfuhrlieferung außerhalb der EU" },
                { "O", "Nicht steuerbarer Umsatz" },
                { "L", "Kanarische Inseln (IGIC)" },
                { "M", "Ceuta und Melilla (IPSI)" },
            };
        }
    }
}
