/*
 * Plain data row of the closing invoice grid: one earlier invoice, or one of its line items with
 * the line's tax rate.
 */
using System;

namespace SelteFen.Windows {
    public class SchlussrechnungViewItem {

        public int Nummer { get; set; }

        public string Name { get; set; }

        public string Betreff { get; set; }

        public DateTime? Datum { get; set; }

        public decimal? Netto { get; set; }

        public decimal? Brutto { get; set; }

        public decimal? Ust { get; set; }

        public decimal? UStProzent { get; set; }

    }
}
