/*
 * Booking rows for the tax accountant's BMD import, in the two layouts beside the BMD export window:
 * the ten-column layout of ExportBmdWindow2 (konto, gkto, belegnr, buchdat, belegdat, bucod,
 * steucod, betrag, mwst, steuer) and the NTCS layout (satzart, konto, gkonto, belegnr, belegdatum,
 * buchsymbol, buchcode, prozent, steuercode, betrag, steuer, text). Both follow the rules of the
 * BMD export window: an account in the expense accounts (with the credit-note and fee accounts)
 * gives symbol ER and booking code 2; a contra account in the revenue accounts (with the two
 * zero-rate accounts) gives symbol AR and, with tax, tax code 03 with the accounts swapped and net
 * and tax negated, else tax code 07; everything else is BU, code 1, tax code 00. The voucher number
 * is the 1-based position. The windows write the rows through Helpers.CsvExporter.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.UserControls;

namespace SelteFen.Konfig.Export
{
    public class ExportBmd2Item
    {
        public string Konto { get; set; }
        public string Gkto { get; set; }
        public int Belegnr { get; set; }
        public string Buchdat { get; set; }
        public string Belegdat { get; set; }
        public string Bucod { get; set; }
        public string Steucod { get; set; }
        public decimal Betrag { get; set; }
        public string Mwst { get; set; }
        public decimal Steuer { get; set; }
    }

    public class ExportBmdNtcsItem
    {
        public string Satzart { get; set; }
        public string Konto { get; set; }
        public string Gkonto { get; set; }
        public int Belegnr { get; set; }
        public string Belegdatum { get; set; }
        public string Buchsymbol { get; set; }
        public string Buchcode { get; set; }
        public string Prozent { get; set; }
        public string Steuercode { get; set; }
        public decimal Betrag { get; set; }
        public decimal Steuer { get; set; }
        public string Text { get; set; }
    }

    public static class BmdExport
    {
        private static readonly CultureInfo Kultur = CultureInfo.GetCultureInfo("de-AT");

        public static List<ExportBmd2Item> MakeBmd2Items(IList<Buchung> pBuchungen)
        {
            return MakeRows(pBuchungen, (pBuchung, pRow) => new ExportBmd2Item
            {
                Konto = pRow.Konto,
                Gkto = pRow.Gkto,
                Belegnr = pRow.Belegnr,
                Buchdat = pBuchung.Datum?.ToString("yyyyMMdd"),
                Belegdat = (pBuchung.BelegDatum ?? pBuchung.Datum)?.ToString("yyyyMMdd"),
                Bucod = pRow.Bucod,
                Steucod = pRow.Steucod,
                Betrag = pRow.Betrag,
                Mwst = string.Format("{0:n0}", pBuchung.Ust * 100),
                Steuer = pRow.Steuer
            });
        }

        public static List<ExportBmdNtcsItem> MakeNtcsItems(IList<Buchung> pBuchungen)
        {
            return MakeRows(pBuchungen, (pBuchung, pRow) => new ExportBmdNtcsItem
            {
                Satzart = "0",
                Konto = pRow.Konto,
                Gkonto = pRow.Gkto,
                Belegnr = pRow.Belegnr,
                Belegdatum = (pBuchung.BelegDatum ?? pBuchung.Datum)?.ToString("dd.MM.yyyy"),
                Buchsymbol = pRow.Symbol,
                Buchcode = pRow.Bucod,
                Prozent = ((pBuchung.Ust ?? 0) * 100).ToString("0.##", Kultur),
                Steuercode = pRow.Steucod,
                Betrag = pRow.Betrag,
                Steuer = pRow.Steuer,
                Text = pBuchung.Text + " / " + pBuchung.Beleg
            });
        }

        private class BmdRow
        {
            public string Konto, Gkto, Symbol, Bucod, Steucod;
            public int Belegnr;
            public decimal Betrag, Steuer;
        }

        private static List<T> MakeRows<T>(IList<Buchung> pBuchungen, System.Func<Buchung, BmdRow, T> pMake)
        {
            var vExpensesList = AppSettings.KontenplanAusgabenList.ToList();
            vExpensesList.Add(AppSettings.KontenplanGutschrift);
            vExpensesList.Add(AppSettings.KontenplanGebühr);

            var vEinnahmenAccountsList = AppSettings.KontenplanErtragskontoList.Union(AppSettings.KontenplanSonstigeErtragskontoList).ToList();
            vEinnahmenAccountsList.Add(AppSettings.KontenplanErtragskontoAusland0Prozent);
            vEinnahmenAccountsList.Add(AppSettings.KontenplanErtragskontoEu0Prozent);

            var vList = new List<T>();
            for (var i = 0; i < pBuchungen.Count; i++)
            {
                var vBuchung = pBuchungen[i];
                var vRow = new BmdRow
                {
                    Konto = Helpers.GetKontoNummer(vBuchung.Konto),
                    Gkto = Helpers.GetKontoNummer(vBuchung.GKonto),
                    Belegnr = i + 1,
                    Betrag = vBuchung.Netto.GetValueOrDefault(),
                    Steuer = vBuchung.UstBetrag.GetValueOrDefault(),
                    Symbol = "BU",
                    Bucod = "1",
                    Steucod = "00"
                };

                if (AusgabenUserControl.CheckKontoNummer(vBuchung.Konto, vExpensesList))
                {
                    vRow.Symbol = "ER";
                    vRow.Bucod = "2";
                }

                if (AusgabenUserControl.CheckKontoNummer(vBuchung.GKonto, vEinnahmenAccountsList))
                {
                    vRow.Symbol = "AR";
                    if (vBuchung.UstBetrag > 0)
                    {
                        vRow.Steucod = "03";
                        (vRow.Konto, vRow.Gkto) = (vRow.Gkto, vRow.Konto);
                        vRow.Steuer = -vRow.Steuer;
                        vRow.Betrag = -vRow.Betrag;
                    }
                    else
                    {
                        vRow.Steucod = "07";
                    }
                }

                vList.Add(pMake(vBuchung, vRow));
            }

            return vList;
        }
    }
}
