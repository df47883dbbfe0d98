/*
 * Mutable two-property data holder with no logic or validation.
 */
namespace SelteFen.AppDataSettings
{
    public class Ust
    {
        #region Eigenschaften

        public string Name { get; set; }

        /// <summary>
        /// Accepts any decimal, including negatives or zero.
        /// </summary>
        public decimal Prozent { get; set; }

        #endregion
    }
}
