/*
 * Display record for one payment: its number, date, account, text, amount and BuchungId.
 */
using System;

namespace SelteFen.DAL.ViewItems
{
    public class ZahlungViewItem
    {
       public int Nummer { get; set; }
       public DateTime? Datum { get; set; }
       public string Konto { get; set; }
       public string Text { get; set; }
       public decimal? Betrag { get; set; }
       public int BuchungId { get; set; }
    }
}
