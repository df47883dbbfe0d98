/*
 * Builds the one-stop-shop return from bookings: only bookings whose VAT country (UstLand) is set
 * and is not the company's own country take part. They are grouped by the country's ISO code and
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
            var vBuchungen = pBuchungen
                .Where(x => !string.IsNullOrWhiteSpace(x.UstLand))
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
