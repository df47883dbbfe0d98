/*
 * Plain data row of an account's debit and credit lines (KontoDetailControl, the Soll/Haben and
 * balance reports): the booking's date, texts and accounts, one amount on the Soll or the Haben
 * side, the running Saldo the account tab computes, and the depreciation values of the balance
 * report's asset rows.
 */
using System;
using SelteFen.DAL;

namespace SelteFen.Konfig
{
    public class SollHabenViewItem
    {
        /// <summary>The booking the line comes from.</summary>
        public Buchung Buchung { get; set; }

        public string Typ { get; set; }

        public DateTime? Datum { get; set; }

        public string Text { get; set; }

        public string Konto { get; set; }

        public string GegenKonto { get; set; }

        public string Beleg { get; set; }

        public DateTime? BelegDatum { get; set; }

        public string Uid { get; set; }

        public decimal? Soll { get; set; }

        public decimal? Haben { get; set; }

        /// <summary>Soll less Haben of this line.</summary>
        public decimal? Bewegung => (Soll ?? 0) - (Haben ?? 0);

        public decimal? Saldo { get; set; }

        public decimal? Anschaffungswert { get; set; }

        public decimal? AfaBisher { get; set; }

        public decimal? AfaAktuell { get; set; }

        public decimal? AbschreibungRestBuchwert { get; set; }

        public int AnlageId { get; set; }

        public string GkontoAfa { get; set; }

        public DateTime? Buchungsdatum { get; set; }

        public string BuchungType { get; set; }

        public string UstCode { get; set; }

        public string Hinweis { get; set; }

        public string Gruppe { get; set; }

        public string Subgruppe { get; set; }
    }
}
