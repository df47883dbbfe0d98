/*
 * An S goods group record: main group and group, each with its name. Records with the same four
 * values are equal, so the import page drops repeats with Distinct.
 */
using System.Linq;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormWarengruppeSatz : DataNormSatz
    {
        public string Hauptwarengruppe { get; set; }
        public string HauptwarengruppeBezeichnung { get; set; }
        public string Warengruppe { get; set; }
        public string WarengruppeBezeichnung { get; set; }

        /// <summary>
        /// The product category: main group name and group name, joined by " / ". A missing name
        /// is replaced by its number, and a part that is empty altogether is left out.
        /// </summary>
        public static string MakeKategorieTextFromWarengruppe(DataNormWarengruppeSatz pWarengruppe)
        {
            var vTeile = new[]
                {
                    string.IsNullOrWhiteSpace(pWarengruppe.HauptwarengruppeBezeichnung) ? pWarengruppe.Hauptwarengruppe : pWarengruppe.HauptwarengruppeBezeichnung,
                    string.IsNullOrWhiteSpace(pWarengruppe.WarengruppeBezeichnung) ? pWarengruppe.Warengruppe : pWarengruppe.WarengruppeBezeichnung
                }
                .Where(pX => !string.IsNullOrWhiteSpace(pX))
                .Select(pX => pX.Trim());

            return string.Join(" / ", vTeile);
        }

        public override bool Equals(object pObj)
        {
            return pObj is DataNormWarengruppeSatz vOther
                   && Hauptwarengruppe == vOther.Hauptwarengruppe
                   && HauptwarengruppeBezeichnung == vOther.HauptwarengruppeBezeichnung
                   && Warengruppe == vOther.Warengruppe
                   && WarengruppeBezeichnung == vOther.WarengruppeBezeichnung;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var vHash = Hauptwarengruppe?.GetHashCode() ?? 0;
                vHash = vHash * 397 ^ (HauptwarengruppeBezeichnung?.GetHashCode() ?? 0);
                vHash = vHash * 397 ^ (Warengruppe?.GetHashCode() ?? 0);
                vHash = vHash * 397 ^ (WarengruppeBezeichnung?.GetHashCode() ?? 0);
                return vHash;
            }
        }
    }
}
