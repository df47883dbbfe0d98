/*
 * A T or E long-text record with up to two numbered lines. The import page splits the records of
 * an article into their lines, sorts them by line number and merges them into the description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormTextSatz : DataNormSatz
    {
        /// <summary>
        /// The record letter, T or E.
        /// </summary>
        public string TOrERecord { get; set; }
        public string Langtextnummer { get; set; }
        public decimal Zeilennummer1 { get; set; }
        public string Langtextzeile1 { get; set; }
        public decimal Zeilennummer2 { get; set; }
        public string Langtextzeile2 { get; set; }

        /// <summary>
        /// The record's lines with their numbers; a line the record does not hold is left out.
        /// </summary>
        public static IEnumerable<TextSatzHelper> MakeTextSatzHelperObject(DataNormTextSatz pTextSatz)
        {
            if (pTextSatz.Langtextzeile1 != null)
            {
                yield return new TextSatzHelper { Zeilennummer = pTextSatz.Zeilennummer1, Text = pTextSatz.Langtextzeile1 };
            }

            if (pTextSatz.Langtextzeile2 != null)
            {
                yield return new TextSatzHelper { Zeilennummer = pTextSatz.Zeilennummer2, Text = pTextSatz.Langtextzeile2 };
            }
        }

        /// <summary>
        /// Joins the lines in the given order, one per text line, without the blanks that pad
        /// them to their fixed width.
        /// </summary>
        public static string MakeDataNormMergeTexte(List<TextSatzHelper> pTexte)
        {
            return string.Join(Environment.NewLine, pTexte.Select(pX => pX.Text.TrimEnd()));
        }
    }
}
