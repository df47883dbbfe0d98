/*
 * Exposes the stored accounting, document, currency, backup, cash register and stock settings as
 * static properties of the partial AppSettings class. Each stored property reads through GetValue,
 * handing it a default that is a localized resource text, a literal or a constant, and writes
 * through SetValue followed by NotifyStaticPropertyChanged. Many account groups are kept as one
 * semicolon-separated text. Their companion Str and List properties have no setter and re-parse
 * that text through Konfig.Helpers on every read. KontenplanAlleList and ZahlungDefaultKonto are
 * built from those parsed lists, so they depend on the group texts holding usable entries.
 */
using SelteFen.AppDataSettings.Localization;
using SelteFen.Windows.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        /// <summary>
        /// Setters store first and notify second, so a handler that re-reads the property sees the
        /// new value. The same get/set shape repeats for every stored setting below.
        /// </summary>
        public static string KontenplanUmsatzsteuer { get { return GetValue(Localization.AppSettings.KontenplanUmsatzsteuer); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanPrivat { get { return GetValue(Localization.AppSettings.KontenplanPrivat); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// The list is rebuilt from the stored text on every read, and ToList returns a new list
        /// each time, so callers may change it without touching the setting. OrderBy sorts with the
        /// default string comparer, not by stored order.
        /// </summary>
        public static List<String> KontenplanPrivatList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanPrivat).OrderBy(pX => pX).ToList()); } }
        /// <summary>
        /// Derived views like this one have no setter and raise no change notification themselves;
        /// they change only when the underlying text property is set.
        /// </summary>
        public static string KontenplanPrivatStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanPrivat); } }
        public static string KontenplanGebühr { get { return GetValue(Localization.AppSettings.KontenplanGebühr); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanVorsteuer { get { return GetValue(Localization.AppSettings.KontenplanVorsteuer); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Abschreibung { get { return GetValue(Localization.AppSettings.Abschreibung); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Anlagenkonten { get { return GetValue(Localization.AppSettings.Anlagenkonten); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        public static string AnlagenkontenStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(Anlagenkonten); } }
        public static List<String> AnlagenkontenList { get { return (Konfig.Helpers.FillWithValuesFromText(Anlagenkonten).OrderBy(pX => pX).ToList()); } }

        public static List<String> KontenplanUmsatzsteuerList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanUmsatzsteuer).OrderBy(pX => pX).ToList()); } }
        public static string KontenplanUmsatzsteuerStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanUmsatzsteuer); } }


        public static string KontenplanAnzahlungenBestellungen { get { return GetValue(Localization.AppSettings.KontenplanAnzahlungenBestellungen); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanGutschrift { get { return GetValue(Localization.AppSettings.KontenplanGutschrift); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanGutschriftStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanGutschrift); } }
        public static List<String> KontenplanGutschriftkontoList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanGutschrift).OrderBy(pX => pX).ToList()); } }
        /// <summary>
        /// Unlike most groups, the defaults here are literal German texts rather than resource
        /// entries, so they stay the same whatever the UI language.
        /// </summary>
        public static string KontenplanGutschriftontoAusland0Prozent { get { return GetValue("Gutschriften 0% Ausland"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanGutschriftkontoEu0Prozent { get { return GetValue("Gutschriften 0% EU innergem."); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        public static string KontenplanVerbindlichkeitGutschrift { get { return GetValue(Localization.AppSettings.KontenplanVerbindlichkeitGutschrift); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanErtragskontoAusland0Prozent { get { return GetValue(Localization.AppSettings.KontenplanErtragskontoAusland0Prozent); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanErtragskontoAusland0ProzentStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanErtragskontoAusland0Prozent); } }
        /// <summary>
        /// The two 0% lists keep the order produced by FillWithValuesFromText, with no sort
        /// applied, unlike the combined list below.
        /// </summary>
        public static List<String> KontenplanErtragskontoAusland0ProzentList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanErtragskontoAusland0Prozent).ToList()); } }
        public static string KontenplanErtragskontoEu0Prozent { get { return GetValue(Localization.AppSettings.KontenplanErtragskontoEu0Prozent); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanErtragskontoEu0ProzentStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanErtragskontoEu0Prozent); } }
        public static List<String> KontenplanErtragskontoEu0ProzentList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanErtragskontoEu0Prozent).ToList()); } }
        public static string KontenplanErtragskonto { get { return GetValue(Localization.AppSettings.KontenplanErtragskont); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanErtragskontoStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanErtragskonto); } }
        /// <summary>
        /// The three revenue groups are joined with ";" before parsing, the same separator the
        /// stored texts use, so they come back as one flat sorted list. For example, texts "B;A",
        /// "C" and "D" give "B;A;C;D", which becomes A, B, C, D. The inland list below parses only
        /// the first group.
        /// </summary>
        public static List<String> KontenplanErtragskontoList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanErtragskonto + ";" + KontenplanErtragskontoAusland0Prozent + ";" + KontenplanErtragskontoEu0Prozent).OrderBy(pX => pX).ToList()); } }
        public static List<String> KontenplanErtragskontoInlandList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanErtragskonto).OrderBy(pX => pX).ToList()); } }
        public static string KontenplanSonstigeErtragskonto { get { return GetValue(Localization.AppSettings.KontenplanSonstigeErtragskonto); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static List<String> KontenplanSonstigeErtragskontoList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanSonstigeErtragskonto).OrderBy(pX => pX).ToList()); } }
        public static string KontenplanSonstigeErtragskontoStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanSonstigeErtragskonto); } }
        /// <summary>
        /// Defaults for the discount, open receivable and payment-means groups feed
        /// ZahlungDefaultKonto and KontenplanAlleList. The number in parentheses is part of the
        /// stored text as given.
        /// </summary>
        public static string KontenplanOffeneSkonto { get { return GetValue("Skonto (5880)"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanOffeneForderung { get { return GetValue(Localization.AppSettings.KontenplanOffeneForderung); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanZahlungsmittel { get { return GetValue(Localization.AppSettings.KontenplanZahlungsmittel); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static List<String> KontenplanZahlungsmittelList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanZahlungsmittel).OrderBy(pX => pX).ToList()); } }

        /// <summary>
        /// Defaults for these four single-account settings are literal texts and get no parsed List
        /// or Str views.
        /// </summary>
        public static string KontenplanAmazon { get { return GetValue("Amazon (2809)"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanGambio { get { return GetValue("Gambio (2810)"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanWooCommerce { get { return GetValue("WooCommerce (2811)"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanStrato { get { return GetValue("Strato (2812)"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// Copy defaults: texts and subject start off, reference and payments start on.
        /// </summary>
        public static bool CopyTexte { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool CopyBetreff { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool CopyReferenz { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool CopyZahlungen { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// Grouping of documents starts off, while the combined-invoice flag starts on.
        /// </summary>
        public static bool DokumenteGruppieren { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool SammelRechnungAufErledigt { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// The default argument is evaluated before GetValue runs, on every read, even when a value
        /// is already stored. If the payment-means group parses to no entries, the default is
        /// null. Because the list is sorted, the default
        /// is its alphabetically first entry, not the first one typed.
        /// </summary>
        public static string ZahlungDefaultKonto { get { return GetValue(KontenplanZahlungsmittelList.FirstOrDefault()); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string ZahlungDefaultBetreff { get { return GetValue(Localization.AppSettings.Eingang); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// DateTime.Now.Date is evaluated on each read, so the default moves to the current day at
        /// midnight rather than being fixed once.
        /// </summary>
        public static DateTime? ZahlungDefaultDatum { get { return GetValue((DateTime?)DateTime.Now.Date); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string EinnahmeBetreff { get { return GetValue(Localization.AppSettings.ZahlungEingang); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// Ten currency symbol settings all start as "€"; CurrSymbolLeft starts false.
        /// </summary>
        public static bool CurrSymbolLeft { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung2 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung3 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung4 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung5 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung6 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung7 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung8 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung9 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string Waehrung10 { get { return GetValue("€"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// Both of these start as null rather than as an empty value, so readers must handle null.
        /// </summary>
        public static decimal? ProvisonProzentDecimal { get { return GetValue((decimal?)null); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string SchlussrechnungName { get { return GetValue((string)null); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// Dunning labels take their defaults from window and user control resources, so the
        /// default text follows those resources' language.
        /// </summary>
        public static string MahnungMahnkostenBezeichnung { get { return GetValue(MahnungWindowRes.Mahnkosten); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string MahnungVerzugszinsenBezeichnung { get { return GetValue(UserControls.Localization.SettingsUserControlResource.Verzugszinsen); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// The backup folder path defaults to an empty string; the file-name flag and account-plan
        /// switches start as shown.
        /// </summary>
        public static string SicherungVerzeichnisPfad { get { return GetValue(string.Empty); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool UseMandantNameInSaveFileName { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool UseKontenplan { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool ShowOffeneForderung { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool AusgabenPreiseSindNetto { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanAusgaben { get { return GetValue(Localization.AppSettings.KontenplanAusgaben); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// Merges every group that FillWithValuesFromText parses here except credit notes, assets,
        /// input tax, fees and depreciation. Revenue includes its 0% groups through
        /// KontenplanErtragskontoList.
        /// </summary>
        public static List<String> KontenplanAlleList
        {
            get
            {
                // Union drops duplicates, so an account listed in several groups appears once. The
                // final OrderBy sorts the merged result regardless of each source list's own
                // order.
                return (KontenplanAusgabenList.Union(KontenplanAnfangBuchungenList).Union(KontenplanErtragskontoList).Union(KontenplanAusgabenList).Union(KontenplanPrivatList).Union(KontenplanSonstigeErtragskontoList).Union(KontenplanUmsatzsteuerList).Union(KontenplanZahlungsmittelList).Distinct().OrderBy(pX => pX).ToList());
            }
        }
        /// <summary>
        /// Sorted and rebuilt per read like the other group lists. KontenplanAlleList reads it, so
        /// changes to the expenses text show up there on its next read.
        /// </summary>
        public static List<String> KontenplanAusgabenList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanAusgaben).OrderBy(pX => pX).ToList()); } }
        public static string KontenplanAusgabenStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanAusgaben); } }
        /// <summary>
        /// The payment types default to a resource text, and the last-selected type is a separate
        /// stored value that is not checked against this list.
        /// </summary>
        public static string RegKassenBezahlarten { get { return GetValue(Localization.AppSettings.BarBankomatKreditkarte); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        public static string RegKassenLastSelectedBezahlart { get { return GetValue(Localization.AppSettings.RegKassenLastSelectedBezahlart); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string RegKassenBezahlartenStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(RegKassenBezahlarten); } }
        /// <summary>
        /// Returned as produced by FillWithValuesFromText, with no sort, so the order typed in the
        /// setting is kept for display.
        /// </summary>
        public static List<String> RegKassenBezahlartenStrList { get { return (Konfig.Helpers.FillWithValuesFromText(RegKassenBezahlarten)); } }
        /// <summary>
        /// This default is a literal semicolon-separated list of five payment reasons, and shows
        /// the format every group text in this class is parsed from.
        /// </summary>
        public static string RegKassenBezahlGrund { get { return GetValue("Wechselgeld;Bank;Privat;Einlage;Entnahme"); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string RegKassenZahlGrundStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(RegKassenBezahlGrund); } }
        public static List<String> RegKassenZahlGrundStrList { get { return (Konfig.Helpers.FillWithValuesFromText(RegKassenBezahlGrund)); } }
        public static bool AusgabenAlsoAuftrage { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool RegKassenInProduction { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string RegKassenKontonummer { get { return GetValue(Localization.AppSettings.RegKassenKontonummer); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanZahlungsmittelStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanZahlungsmittel); } }
        public static string KontenplanAnfangBuchungen { get { return GetValue(Localization.AppSettings.KontenplanAnfangBuchungen); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static string KontenplanAnfangBuchungenStr { get { return Konfig.Helpers.FillWithValuesFromTextStr(KontenplanAnfangBuchungen); } }
        /// <summary>
        /// Kept in stored order, unlike most account lists; KontenplanAlleList still sorts it when
        /// merging.
        /// </summary>
        public static List<String> KontenplanAnfangBuchungenList { get { return (Konfig.Helpers.FillWithValuesFromText(KontenplanAnfangBuchungen)); } }

        /// <summary>
        /// A single account used for imported expenses; its default comes from the resource text.
        /// </summary>
        public static string AusgabenImportGKonto { get { return GetValue(Localization.AppSettings.AusgabenImportGKonto); } set { SetValue(value); NotifyStaticPropertyChanged(); } }

        /// <summary>
        /// Stock booking per document type: offers, orders, credit notes and purchase orders start
        /// false.
        /// </summary>
        public static bool LagerAngebot { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// Invoice variants 1 to 10 start true, so each one books stock unless it is turned off.
        /// </summary>
        public static bool LagerRechnung { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung2 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung3 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung4 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung5 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung6 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung7 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung8 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung9 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerRechnung10 { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerAuftrag { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerGutschrift { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        /// <summary>
        /// Delivery notes and goods received start true, like invoices.
        /// </summary>
        public static bool LagerLieferschein { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerBestellung { get { return GetValue(false); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
        public static bool LagerWareneingang { get { return GetValue(true); } set { SetValue(value); NotifyStaticPropertyChanged(); } }
    }
}
