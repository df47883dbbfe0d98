using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Ausgaben
{
    /// <summary>
    /// The income and expenses screen through the data layer and the entity rules it calls. The
    /// ledger's own steps (ComputeBuchungen, PerformMultiUSt, GetSollHabenDataSource and the
    /// account balances of RefreshKontenPanel, AnlagenBuchen, CalcAnlagen) are members of the
    /// AusgabenUserControl (WPF) and are not reached here.
    /// </summary>
    public class AusgabenScreenTests
    {
        private static Buchung Buchen(BuchungTyp pTyp, string pText, DateTime pDatum, decimal pNetto, decimal pUst, string pKonto = "Miete (4500)", string pGKonto = "Bank (2800)")
        {
            return BuchungDal.Create(new Buchung
            {
                Typ = (int)pTyp, Text = pText, Datum = pDatum, Netto = pNetto, Ust = pUst,
                Konto = pKonto, GKonto = pGKonto, LastDateChanged = DateTime.Now
            });
        }

        [Fact]
        public void StatementOfAPeriodTotalsIncomeAndExpensesOfItsDays()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Ea" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Buchen(BuchungTyp.Einnahme, "Honorar " + vTag, new DateTime(2023, 3, 1), 100m, 0.2m, "Bank (2800)", "Erlöse (4000)");
            Buchen(BuchungTyp.Ausgabe, "Miete " + vTag, new DateTime(2023, 3, 20), 50m, 0.1m);
            Buchen(BuchungTyp.Gutschrift, "Gutschrift " + vTag, new DateTime(2023, 3, 31, 23, 0, 0), 10m, 0m);
            Buchen(BuchungTyp.Ausgabe, "April " + vTag, new DateTime(2023, 4, 1), 70m, 0m);
            var vGeloescht = Buchen(BuchungTyp.Ausgabe, "Storniert " + vTag, new DateTime(2023, 3, 15), 30m, 0m);
            BuchungDal.Delete(new[] { vGeloescht });

            var vPeriode = Helpers.SearchInAusgaben(vTag, BuchungDal.ReadBuchungenAll(new DateTime(2023, 3, 1), new DateTime(2023, 3, 31))).ToList();

            Assert.Equal(3, vPeriode.Count);
            Assert.Equal(100m, vPeriode.Where(pX => pX.TypTextEA == Buchung.EinnahmeK).Sum(pX => pX.Netto));
            Assert.Equal(60m, vPeriode.Where(pX => pX.TypTextEA == Buchung.AusgabeK).Sum(pX => pX.Netto));
        }

        [Fact]
        public async Task FixedAssetShowsItsYearlyDepreciationAndBookValue()
        {
            TestDatabase.EnsureCreated();
            var vAnlage = AnlangenBuchaltungDal.CreatePhysical();
            await AppData.RefreshAsync(AppData.CacheToRefresh.AnlagenBuchaltung);
            Assert.Contains(AppData.AnlagenBuchaltungListFilterd, pX => pX.ID == vAnlage.ID);

            vAnlage.Name = "Lieferwagen";
            vAnlage.Anschaffungswert = 10000m;
            vAnlage.NutzungsdauerJahr = 5;
            vAnlage.Inbetriebnahme = new DateTime(DateTime.Now.Year - 2, 7, 1);
            await AnlangenBuchaltungDal.UpdateAsync(vAnlage);
            await AppData.RefreshAsync(AppData.CacheToRefresh.AnlagenBuchaltung);

            var vGelesen = AnlangenBuchaltungDal.Read(null).Single(pX => pX.ID == vAnlage.ID);
            Assert.Equal(0.2m, vGelesen.AfASatz);
            Assert.Equal(2000m, vGelesen.JahresAfA);
            Assert.Equal(3m, vGelesen.Restjahre);
            Assert.Equal(6000m, vGelesen.Buchwert);
            Assert.Equal("Lieferwagen", AppData.AnlagenBuchaltungList.Single(pX => pX.ID == vAnlage.ID).Name);

            // a life of 3 years rounds the yearly amount to cents; without a start date no book value
            var vOhneStart = new Anlagenbuchhaltung { Anschaffungswert = 1000m, NutzungsdauerJahr = 3 };
            Assert.Equal(333.33m, vOhneStart.JahresAfA);
            Assert.Null(vOhneStart.Restjahre);
            Assert.Null(vOhneStart.Buchwert);
        }

        [Fact]
        public void AccountViewSortsAccountsByNumberAndSidesBookingsByKind()
        {
            // the account tabs are ordered by the number in brackets (the first one), accounts without one get 0000 and come first
            var vKonten = new[] { "Miete (4500)", "Kasse", "Bank (2800)", "Erlöse (4000) alt (9999)", "Privat (12)" };
            Assert.Equal(new[] { "4500", "0000", "2800", "4000", "0000" }, vKonten.Select(Helpers.GetKontoNummer).ToArray());

            // the kind decides the side: credit notes and depreciation count as expenses, claims as income
            Assert.Equal(Buchung.AusgabeK, new Buchung { Typ = (int)BuchungTyp.Gutschrift }.TypTextEA);
            Assert.Equal(Buchung.AusgabeK, new Buchung { Typ = (int)BuchungTyp.Abschreibung }.TypTextEA);
            Assert.Equal(Buchung.EinnahmeK, new Buchung { Typ = (int)BuchungTyp.Forderung }.TypTextEA);
            Assert.Equal(Buchung.BuchungK, new Buchung { Typ = null }.TypTextEA);
        }
    }
}
