using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Tests.Documents;
using Xunit;

namespace SelteFen.Tests.Dialogs
{
    /// <summary>
    /// The document dialogs (payment, dunning, discounts, collective and final invoice) through the
    /// data-layer calls their OK buttons make, in their order, on the cached documents the document
    /// screen hands them. (The commission credit note and the product price and VAT changes compute
    /// their amounts inside ProvisionWindow, ProductPriceChangeWindow and ProductUstChangeWindow.)
    /// </summary>
    [Collection("TestDatabase")]
    public class DokumentDialogeTests
    {
        public DokumentDialogeTests()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
        }

        private static Dokument Cached(Dokument pDok) => AppData.DokumentList.GetById(pDok.ID);

        #region ZahlungWindow

        /// <summary>
        /// MakeBuchung / MakeSkonto / MakeGebühr / MakeBuchungGebühren: one booking on the document.
        /// </summary>
        private static async Task BuchenAsync(Dokument pDok, BuchungTyp pTyp, string pKonto, decimal? pNetto)
        {
            var vBuchung = BuchungDal.CreateDefault(pTyp);
            vBuchung.Nummer = pDok.GetBuchungen().Count + 1;
            vBuchung.Konto = pKonto;
            vBuchung.GKonto = pDok.Name;
            vBuchung.Beleg = pDok.Name;
            vBuchung.Netto = pNetto;
            vBuchung.Ust = 0.00m;
            vBuchung.DokumentID = pDok.ID;
            await BuchungDal.AddOrUpdateAsync(vBuchung);
            await DokumentDal.WriteHistorieAsync(pDok, $"{pTyp} {vBuchung.Konto} {vBuchung.Netto:n2}");
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);
        }

        /// <summary>
        /// Window load / InternDataBind (CalcAll) and the rest shown for the entered amount (CalcRestsumme).
        /// </summary>
        private static decimal? Rest(Dokument pDok, decimal pBetrag)
        {
            pDok.CalcAll(null, false);
            return (pDok.OffeneSumme ?? pDok.GesamtPreisBrutto.GetValueOrDefault(0.0m)) - pBetrag;
        }

        /// <summary>
        /// OK with "Status setzen" ticked (SaveEinstellungen).
        /// </summary>
        private static void Schliessen(Dokument pDok)
        {
            pDok.CalcZahlungen();
            pDok.Zahldatum = pDok.GetZahlungen().Max(pX => pX.Datum);
            pDok.SetStatus(pDok.OffenerBetrag.GetValueOrDefault(0) > 0 ? DokumentStatus.Offen : DokumentStatus.Bezahlt);
            DokumentDal.MakeWriteHistorie(pDok, "Zahlung");
            DokumentDal.Update(pDok);
        }

        [Fact]
        public async Task Payment_PartThenSkonto_AndPaymentWithFee_LeaveNothingOpenAndMarkPaid()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            var vMitSkonto = Cached(await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("Leistung", 1m, 100m, 0.19m)));
            var vMitGebuehr = Cached(await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("Leistung", 2m, 100m, 0.19m)));

            // part payment of 50.00 (Buchen), closed: still open
            Rest(vMitSkonto, 50m);
            await BuchenAsync(vMitSkonto, BuchungTyp.Zahlung, "Bank", 50m);
            Schliessen(vMitSkonto);
            Assert.Equal(69m, Belege.Laden(vMitSkonto.ID).Dokument.OffenerBetrag);
            Assert.Equal((int)DokumentStatus.Offen, vMitSkonto.Status);

            // 65.00 paid, the 4.00 rest as Skonto (Skonto button)
            var vRestSkonto = Rest(vMitSkonto, 65m);
            await BuchenAsync(vMitSkonto, BuchungTyp.Zahlung, "Bank", 65m);
            await BuchenAsync(vMitSkonto, BuchungTyp.Skonto, AppSettings.KontenplanOffeneSkonto, vRestSkonto);
            Rest(vMitSkonto, 0m);
            Schliessen(vMitSkonto);

            // 233.00 arrive for 238.00: the payment covers the invoice, the 5.00 fee is booked against it
            var vRestGebuehr = Rest(vMitGebuehr, 233m);
            await BuchenAsync(vMitGebuehr, BuchungTyp.Zahlung, "Bank", 233m + vRestGebuehr);
            await BuchenAsync(vMitGebuehr, BuchungTyp.Gebühr, AppSettings.KontenplanGebühr, -vRestGebuehr);
            Rest(vMitGebuehr, 0m);
            Schliessen(vMitGebuehr);

            var (vSkonto, _) = Belege.Laden(vMitSkonto.ID);
            Assert.Equal(4m, vRestSkonto);
            Assert.Equal(119m, vSkonto.Offen);
            Assert.Equal(0m, vSkonto.OffenerBetrag);
            Assert.Equal((int)DokumentStatus.Bezahlt, vSkonto.Status);
            Assert.NotNull(vSkonto.Zahldatum);

            var (vGebuehr, _) = Belege.Laden(vMitGebuehr.ID);
            Assert.Equal(238m, vGebuehr.Offen);
            Assert.Equal(0m, vGebuehr.OffenerBetrag);
            Assert.Equal((int)DokumentStatus.Bezahlt, vGebuehr.Status);
            Assert.Equal(new decimal?[] { 238m, -5m }, vMitGebuehr.GetBuchungen().Select(pX => pX.Netto));
        }

        #endregion

        [Fact]
        public async Task DunningRun_ReminderListsFeeInvoicesAndInterest_AndMarksTheInvoices()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            var vA = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("A", 1m, 100m, 0.19m));
            var vB = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("B", 2m, 100m, 0.19m));
            vA.Nextmahnung = DateTime.Now.Date.AddDays(-36);
            vA.CalcAll();
            await DokumentDal.UpdateAsync(vA);
            var vDokumente = new List<Dokument> { vA, Cached(vB) };

            // BtnExitClick with "Erste Mahnung": fee 5.00, 9 % interest, 40 days unless the invoice has its own
            const decimal vGebuehr = 5m, vZinssatz = 0.09m;
            const int vTage = 40;
            var vMahnung = await DokumentDal.CreatePhysicalAsync(DokumentTyp.ErsteMahnung);
            DokumentDal.CopyKundenFields(vMahnung, vDokumente.First());
            vMahnung.Mahnstatus = (int)MahnStatus.ErsteMahnung;

            var vKosten = PositionDal.Create(vMahnung, 1);
            vMahnung.Position.Add(vKosten);
            vKosten.Name = "Mahnkosten";
            vKosten.Ustprozent = 0M;
            vKosten.Brutto = vGebuehr;
            vKosten.IstPreisBrutto = true;
            vKosten.RenewPreise();
            PositionDal.UpdateWithLager(vKosten, vMahnung.DokumentTyp);

            var vPosNr = 2;
            foreach (var vDokument in vDokumente)
            {
                var vPos = PositionDal.Create(vMahnung, vPosNr++);
                vMahnung.Position.Add(vPos);
                vPos.Name = vDokument.Name;
                vPos.Ustprozent = 0M;
                vPos.Brutto = vDokument.OffeneSumme;
                vPos.IstPreisBrutto = true;
                vPos.RenewPreise();
                PositionDal.UpdateWithLager(vPos, vMahnung.DokumentTyp);

                var vZins = PositionDal.Create(vMahnung, vPosNr++);
                vMahnung.Position.Add(vZins);
                vZins.Name = "Verzugszinsen " + vDokument.Name;
                vZins.Ustprozent = 0M;
                vZins.Brutto = Helpers.CalculateZinsen(vDokument.OffeneSumme, vZinssatz, vDokument.ZahlungsverzugTage ?? vTage);
                vZins.IstPreisBrutto = true;
                vZins.RenewPreise();
                PositionDal.UpdateWithLager(vZins, vMahnung.DokumentTyp);
            }

            vMahnung.CalcAll(null, true);
            foreach (var vDokument in vDokumente)
            {
                if (!string.IsNullOrEmpty(vMahnung.Referenz))
                    vMahnung.Referenz += ",";
                vMahnung.Referenz += vDokument.Name;
                DokumentDal.SetMahnstatus(vDokument, MahnStatus.ErsteMahnung);
            }
            DokumentDal.Update(vMahnung);

            var (vGespeichert, vPositionen) = Belege.Laden(vMahnung.ID);
            Assert.Equal((int)DokumentTyp.ErsteMahnung, vGespeichert.Typ);
            Assert.Equal(vKunde.ID, vGespeichert.KundeID);
            Assert.Equal(vA.Name + "," + vB.Name, vGespeichert.Referenz);
            Assert.Equal(new[] { "Mahnkosten", vA.Name, "Verzugszinsen " + vA.Name, vB.Name, "Verzugszinsen " + vB.Name }, vPositionen.Select(pX => pX.Name));
            // 119.00 * 9 % * 36/360 = 1.07; 238.00 * 9 % * 40/360 = 2.38
            Assert.Equal(new decimal?[] { 5m, 119m, 1.07m, 238m, 2.38m }, vPositionen.Select(pX => pX.Brutto.RoundTo2Decimal()));
            Assert.Equal(365.45m, vGespeichert.Brutto);
            Assert.Equal(0m, vGespeichert.Ust);
            foreach (var vDokument in vDokumente)
                Assert.Equal((int)MahnStatus.ErsteMahnung, Belege.Laden(vDokument.ID).Dokument.Mahnstatus);
        }

        [Fact]
        public async Task DiscountAndSurcharge_NetAmounts_GiveTotalsWithVatOfTheNetResult()
        {
            var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, await Belege.NeuerKundeAsync(), ("Anlage", 10m, 100m, 0.19m), ("Handbuch", 10m, 20m, 0.07m));
            var vDok = Cached(vRechnung);

            // RabattWindow OK in net mode: -10 %, -40.00, +5 %, +20.00 and a 2 % net surcharge
            vDok.ZuAbSchlagBetrag1 = -0.10m;
            vDok.ZuAbSchlagText1 = "Rabatt";
            vDok.ZuAbSchlagText2 = "Abschlag";
            vDok.ZuAbSchlagBetrag3 = 0.05m;
            vDok.ZuAbSchlagText3 = "Zuschlag";
            vDok.ZuAbSchlagText4 = "Zuschlag";
            vDok.NettoAbschlagBetrag = 0.02m;
            vDok.IstBrutto = false;
            vDok.ZuAbSchlagBetrag2 = -40m;
            vDok.ZuAbSchlagBetrag4 = 20m;
            vDok.Calc();
            await DokumentDal.UpdateAsync(vDok);

            var (vGespeichert, _) = Belege.Laden(vDok.ID);
            // 1200 - 120 - 40 + 52 + 20 = 1112.00 net; the lines' VAT (204.00 on 1200.00) shrinks
            // and grows with it: 189.04; the surcharge is 2 % of the net
            Assert.Equal(1112m, vGespeichert.Netto);
            Assert.Equal(189.04m, vGespeichert.Ust);
            Assert.Equal(1323.28m, vGespeichert.Brutto);
            Assert.Equal(22.24m, vDok.NettoAbschlagBetragCalc);
        }

        [Fact]
        public async Task CollectiveInvoice_FromDeliveryNotes_TakesTheirLinesCustomerAndReopensUnlockedSources()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            var vLs1 = await Belege.NeuesDokumentAsync(DokumentTyp.Lieferschein, vKunde, ("Schrauben", 2m, 10m, 0.19m), ("Buch", 1m, 20m, 0.07m));
            var vLs2 = await Belege.NeuesDokumentAsync(DokumentTyp.Lieferschein, vKunde, ("Dübel", 4m, 5m, 0.19m));
            vLs1.SetStatus(DokumentStatus.Fällig);
            vLs2.SetStatus(DokumentStatus.Fällig);
            vLs2.SetGesperrt();
            await DokumentDal.UpdateAsync(new List<Dokument> { vLs1, vLs2 });
            await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
            var vQuellen = new List<Dokument> { Cached(vLs1), Cached(vLs2) };

            // SammelrechnungWindow "Positionen zusammenfassen", all rows selected, stock unchanged, reset source status
            var vZeilen = vQuellen.SelectMany(pD => pD.PositionList.Select(pP => (Dok: pD, Pos: pP))).ToList();
            var vRechnung = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Rechnung);
            var vPosNr = 1;
            foreach (var (vQuelle, vQuellPos) in vZeilen)
            {
                var vPosition = PositionDal.CreateDefault(vRechnung, vPosNr++);
                var vFind = AppData.PositionDict.GetAll().FirstOrDefault(pX => pX.ID == vQuellPos.ID);
                DokumentDal.CopyPosition(vRechnung, vFind, vPosition, false);
                vPosition.Ustprozent = vQuellPos.Ustprozent;
                vPosition.Menge = vQuellPos.Menge;
                vPosition.IstPreisBrutto = AppSettings.PreiseSindBrutto;
                if (vPosition.IstPreisBrutto ?? false)
                    vPosition.Brutto = vQuellPos.Brutto;
                else
                    vPosition.Netto = vQuellPos.Netto;
                vPosition.RenewPreise();
                PositionDal.Add(vPosition, vRechnung.DokumentTyp, false);
                vRechnung.Position.Add(vPosition);
            }
            vRechnung.Calc();
            if (vQuellen.Select(pX => pX.KundeID).Distinct().Count() == 1)
                DokumentDal.CopyKundenFields(vRechnung, vQuellen[0]);
            foreach (var vQuelle in vQuellen)
                await DokumentDal.CopyZahlungenAndCalc(vRechnung, vQuelle);
            vRechnung.Referenz = vLs1.Name + "; " + vLs2.Name;
            await DokumentDal.UpdateAsync(vRechnung);
            foreach (var vQuelle in vQuellen)
                if (vQuelle.GoBGeperrt == null)
                    DokumentDal.SetStatus(vQuelle, DokumentStatus.Offen, (DokumentTyp)vQuelle.Typ);

            var (vGespeichert, vPositionen) = Belege.Laden(vRechnung.ID);
            Assert.Equal(new[] { "Schrauben", "Buch", "Dübel" }, vPositionen.Select(pX => pX.Name));
            Assert.Equal(new[] { 1, 2, 3 }, vPositionen.Select(pX => pX.Index));
            Assert.Equal(vKunde.ID, vGespeichert.KundeID);
            // 20.00 + 20.00 at 19 %, 20.00 at 7 %
            Assert.Equal(60m, vGespeichert.Netto);
            Assert.Equal(9m, vGespeichert.Ust);
            Assert.Equal(69m, vGespeichert.Brutto);
            Assert.Equal(69m, vGespeichert.OffenerBetrag);
            Assert.Equal((int)DokumentStatus.Offen, Belege.Laden(vLs1.ID).Dokument.Status);
            Assert.Equal((int)DokumentStatus.FälligGesperrt, Belege.Laden(vLs2.ID).Dokument.Status);
        }

        [Fact]
        public async Task FinalInvoice_DeductsEachPartialInvoicePerVatRate()
        {
            var vKunde = await Belege.NeuerKundeAsync();
            var vT1 = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("Abschlag 1", 1m, 1000m, 0.19m));
            var vT2 = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, vKunde, ("Abschlag 2", 1m, 500m, 0.19m), ("Material", 1m, 100m, 0.07m));
            var vTeilrechnungen = new List<Dokument> { Cached(vT1), Cached(vT2) };

            // SchlussrechnungWindow "Rechnungen", Endsumme 5000.00 gross
            var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            var vGesamt = PositionDal.Create(vDok, 1);
            vGesamt.Name = "Schlussrechnung";
            vGesamt.IstPreisBrutto = true;
            vGesamt.Brutto = 5000m;
            vGesamt.Ustprozent = AppSettings.StandardUst;
            vGesamt.RenewPreise();
            await PositionDal.UpdateAsync(vGesamt, vDok.DokumentTyp, true);
            vDok.Position.Add(vGesamt);

            foreach (var vTeil in vTeilrechnungen)
            {
                vTeil.CalcAll();
                foreach (var vUst in vTeil.UStItemList)
                {
                    // CreatePositionFromUSt
                    var vPosition = PositionDal.Create(vDok, vDok.Position.Count + 1);
                    vPosition.Name = vTeil.Name;
                    vPosition.IstPreisBrutto = AppSettings.PreiseSindBrutto;
                    vPosition.Brutto = -vUst.Brutto;
                    vPosition.Netto = -vUst.Netto;
                    vPosition.Ustprozent = vUst.Prozent;
                    vPosition.RenewPreise();
                    PositionDal.UpdateWithLager(vPosition, vDok.DokumentTyp, true);
                    vDok.Position.Add(vPosition);
                }
            }
            DokumentDal.CopyKundenFields(vDok, vTeilrechnungen[0]);
            vDok.Calc();
            await DokumentDal.UpdateAsync(vDok);

            var (vGespeichert, vPositionen) = Belege.Laden(vDok.ID);
            Assert.Equal(new[] { "Schlussrechnung", vT1.Name, vT2.Name, vT2.Name }, vPositionen.Select(pX => pX.Name));
            Assert.Equal(new decimal?[] { 0.19m, 0.19m, 0.07m, 0.19m }, vPositionen.Select(pX => pX.Ustprozent));
            Assert.Equal(new decimal?[] { 5000m, -1190m, -107m, -595m }, vPositionen.Select(pX => pX.Brutto.RoundTo2Decimal()));
            Assert.Equal(new decimal?[] { -1000m, -100m, -500m }, vPositionen.Skip(1).Select(pX => pX.Netto.RoundTo2Decimal()));
            // 5000 - 1190 - 702 = 3108.00 still to pay
            Assert.Equal(3108m, vGespeichert.Brutto);
            Assert.Equal(vKunde.ID, vGespeichert.KundeID);
        }
    }
}
