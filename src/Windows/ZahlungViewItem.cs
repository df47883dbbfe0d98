/*
 * Plain data row for a payment list: number, optional date, account, text, optional amount and
 * booking ID.
 */
using System;

namespace SelteFen.Windows {
    public class ZahlungViewItem {

        public int Nummer { get; set; }

        public DateTime? Datum { get; set; }

        public string Konto { get; set; }

        public string Text { get; set; }

        public decimal? Betrag { get; set; }

        public int BuchungId { get; set; }

    }
}
