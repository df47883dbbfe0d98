/*
 * Flat display record for one contract position. It carries the name and ID of its contract and
 * customer, its pricing and service period, and a link back to the contract's view item.
 */
using System;
using System.Diagnostics;

namespace SelteFen.DAL.ViewItems
{
    /// <summary>
    /// Wird verwendet um in der Vertragsliste die Rechnungspositionen zu löschen bzw. zu bearbeiten
    /// </summary>
    [DebuggerDisplay("{Name} {ID} {Leistungszeitraum}")]
    public class VertragsPositionViewItem
    {
        public int? ID { get; set; }
        public int SortId { get; set; }
        public int? VertragID { get; set; }
        public string Vertrag { get; set; }
        public string Kunde { get; set; }
        public int? KundeID { get; set; }
        public string Name { get; set; }
        public decimal? Menge { get; set; }
        public decimal? Preis { get; set; }
        /// <summary>
        /// A null quantity counts as 1, so Menge null at Preis 50 gives 50. A null price gives
        /// null.
        /// </summary>
        public decimal? Umsatz => (Menge ?? 1)*Preis;
        public string Beschreibung { get; set; }
        public int? ProduktID { get; set; }
        public decimal? Ustprozent { get; set; }
        public string Leistungszeitraum { get; set; }
        public DateTime? LeistungszeitraumDate { get; set; }
        public VertragViewItem VertragItem { get; set; }
    }
}
