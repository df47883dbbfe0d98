/*
 * A D dimension text record of an article: one text line, or a reference to a T or E text block
 * that is inserted at that place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormDimensionsSatz : DataNormSatz
    {
        public string ArtikelNummer { get; set; }
        public string Dimensionstextnummer { get; set; }
        public string Zeilennummer { get; set; }
        public string Unterkennzeichen { get; set; }
        public string Textzeile { get; set; }
        public string Einfügetextbausteinnummer { get; set; }

        /// <summary>
        /// Builds the dimension text of an article in record order: each record gives its text
        /// line, followed by the lines of the text block it inserts, taken from pTexte by
        /// Langtextnummer. No records give an empty string.
        /// </summary>
        public static string MakeDimensionTextFromDimensionAndDimText(List<DataNormDimensionsSatz> pDimensionen, Dictionary<string, List<DataNormTextSatz>> pTexte)
        {
            var vZeilen = new List<string>();
            if (pDimensionen == null)
            {
                return string.Empty;
            }

            foreach (var vDimension in pDimensionen)
            {
                if (!string.IsNullOrWhiteSpace(vDimension.Textzeile))
                {
                    vZeilen.Add(vDimension.Textzeile.TrimEnd());
                }

                if (!string.IsNullOrWhiteSpace(vDimension.Einfügetextbausteinnummer) && pTexte != null
                    && pTexte.TryGetValue(vDimension.Einfügetextbausteinnummer, out var vTextSaetze))
                {
                    var vTextZeilen = vTextSaetze.SelectMany(DataNormTextSatz.MakeTextSatzHelperObject)
                        .OrderBy(pX => pX.Zeilennummer).ToList();
                    vZeilen.Add(DataNormTextSatz.MakeDataNormMergeTexte(vTextZeilen));
                }
            }

            return string.Join(Environment.NewLine, vZeilen);
        }
    }
}
