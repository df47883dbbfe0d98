/*
 * Holds one tax rate's net, tax and gross amounts, both as first figured and as adjusted, plus
 * four surcharge or discount amounts; both gross values are always derived and never stored.
 */
namespace SelteFen.Reports
{
    public class UStItem
    {
        public decimal NettoOriginal { get; set; }
        public decimal UstBetragOriginal { get; set; }
        public decimal BruttoOriginal => NettoOriginal + UstBetragOriginal;
        public decimal Netto { get; set; }
        public decimal Prozent { get; set; }
        public decimal Betrag { get; set; }
        public decimal Brutto => Netto + Betrag;

        public decimal ZuAbSchlagBetrag1 { get; set; }
        public decimal ZuAbSchlagBetrag2 { get; set; }
        public decimal ZuAbSchlagBetrag3 { get; set; }
        public decimal ZuAbSchlagBetrag4 { get; set; }
    }
}
