/*
 * Builds the one-stop-shop return from bookings: only revenue bookings (GKonto a revenue account,
 * as the BMD export tells them) with VAT above 0 whose VAT country (UstLand) is an EU country other
 * than the company's own take part. They are grouped by the country's ISO code and
 * the VAT rate; net amounts and VAT (UstBetrag, else net times rate) are summed and rounded to two
 * decimals. The period runs from the first to the last booking date of those bookings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;

namespace SelteFen.Konfig.Export.OSS
{
    public static partial class OSSMapper
    {
        public static OSS MakeOssXml(List<Buchung> pBuchungen)
        {
            var vHeimatLand = IsoCodeHelper.GetISO2FromCountryGermanLang(AppSettings.MandantLand);
            var vErtragskonten = AppSettings.KontenplanErtragskontoList.Union(AppSettings.KontenplanSonstigeErtragskontoList).ToList();
            var vBuchungen = pBuchungen
                .Where(x => vErtragskonten.Contains(x.GKonto) && x.Ust > 0 && AppSettingsListBoxes.EuLand.Contains(x.UstLand))
                .Select(x => new { Buchung = x, Land = IsoCodeHelper.GetISO2FromCountryGermanLang(x.UstLand) ?? x.UstLand })
                .Where(x => x.Land != vHeimatLand)
                .ToList();

            var vOss = new OSS
            {
                Uid = AppSettings.MandantUid,
                Steuernummer = AppSettings.MandantSteuernummer,
                ZeitraumVon = vBuchungen.Min(x => x.Buchung.Datum)?.ToString("yyyy-MM"),
                ZeitraumBis = vBuchungen.Max(x => x.Buchung.Datum)?.ToString("yyyy-MM")
            };

            foreach (var vGruppe in vBuchungen.GroupBy(x => new { x.Land, Ust = x.Buchung.Ust ?? 0 }).OrderBy(x => x.Key.Land).ThenBy(x => x.Key.Ust))
            {
                vOss.Umsaetze.Add(new OSSUmsatz
                {
                    Land = vGruppe.Key.Land,
                    Steuersatz = Math.Round(vGruppe.Key.Ust * 100, 2),
                    Bemessungsgrundlage = Math.Round(vGruppe.Sum(x => x.Buchung.Netto ?? 0), 2),
                    Steuerbetrag = Math.Round(vGruppe.Sum(x => x.Buchung.UstBetrag ?? (x.Buchung.Netto ?? 0) * vGruppe.Key.Ust), 2)
                });
            }

            vOss.SummeSteuerbetrag = vOss.Umsaetze.Sum(x => x.Steuerbetrag);
            return vOss;
        }
    }
}
