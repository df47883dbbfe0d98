/*
 * Turns bookings into a DATEV booking batch (DatevExtf.cs). Konto is the debit account and GKonto
 * the credit account; the amount is the gross amount, and a negative one swaps the side to "H".
 * Account numbers are the digits in brackets of the account names ("Miete (4500)" gives 4500). The
 * voucher date is the booking date, the voucher number the booking's Beleg, and an uploaded
 * receipt's ID becomes the voucher link. Consultant, client, account length and fiscal year start
 * come from the settings; the period is the one given, else the first and last booking date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;

namespace SelteFen.Konfig.Export
{
    public static class DatevExtfMapper
    {
        public static DatevExtfBuchung MapBuchung(Buchung pBuchung)
        {
            var vBrutto = pBuchung.Brutto ?? 0;
            return new DatevExtfBuchung
            {
                Umsatz = Math.Abs(vBrutto),
                SollHaben = vBrutto < 0 ? "H" : "S",
                Konto = Helpers.GetKontoNummer(pBuchung.Konto),
                Gegenkonto = Helpers.GetKontoNummer(pBuchung.GKonto),
                Belegdatum = pBuchung.Datum,
                Belegfeld1 = pBuchung.Beleg,
                Buchungstext = pBuchung.Text,
                BelegId = pBuchung.DatevDokID
            };
        }

        public static DatevExtfFile MakeFile(IList<Buchung> pBuchungen, DateTime? pVon, DateTime? pBis)
        {
            var vDaten = pBuchungen.Where(x => x.Datum.HasValue).Select(x => x.Datum.Value).ToList();
            var vVon = (pVon ?? (vDaten.Any() ? vDaten.Min() : DateTime.Today)).Date;
            var vBis = (pBis ?? (vDaten.Any() ? vDaten.Max() : vVon)).Date;
            int.TryParse(AppSettings.DatevSachkontennummernlänge, out var vLaenge);

            return new DatevExtfFile
            {
                Berater = AppSettings.DatevBerater,
                Mandant = AppSettings.DatevMandant,
                WjBeginn = DatevExtfFile.GetWjBeginn(AppSettings.DatevWjBeginn, vVon),
                Sachkontenlaenge = vLaenge > 0 ? vLaenge : 4,
                DatumVon = vVon,
                DatumBis = vBis,
                Buchungen = pBuchungen.OrderBy(x => x.Datum).Select(MapBuchung).ToList()
            };
        }
    }
}
