/*
 * Holds one month's document count with its net and gross sums as a plain data record.
 */
namespace SelteFen.SubControls
{
    internal class Monatswerte
    {
        #region Properties
        public int Monat { get; set; }
        public int Anzahl { get; set; }
        public decimal SummeNetto { get; set; }
        public decimal SummeBrutto { get; set; }

        #endregion
    }
}
