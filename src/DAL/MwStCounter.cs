/*
 * Plain mutable pair of decimal values, Betrag and Summe, with no logic.
 */
namespace SelteFen.DAL
{
    internal class MwStCounter
    {
        public decimal Betrag { get; set; }
        public decimal Summe { get; set; }
    }
}
