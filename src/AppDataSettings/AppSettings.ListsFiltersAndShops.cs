/*
 * Exposes persisted user defaults as static properties of the partial AppSettings class, and every
 * property follows one pattern. The getter hands a default value to GetValue and returns its
 * result. The setter passes the new value to SetValue and then calls NotifyStaticPropertyChanged,
 * and neither call is given a key or a property name. Most list settings come in pairs: a string
 * holding the user's own entries and a FillFromDb flag, and ZahlungszielList shows how such a flag
 * picks between database data and that string. ZahlungszielList and SqlCePath are computed on
 * every read, are not stored and have no setter.
 */
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        /// <summary>
        /// KundeFeld7 through KundeFeld20 each repeat one pair: a List string with an empty default
        /// and a ListFillFromDb flag that defaults to true. Every getter calls GetValue on each
        /// read, and no value is held in a field in this file. A new field needs both properties,
        /// with the same two defaults, to match the others.
        /// </summary>
        public static string KundeFeld7List
        {
            get { return GetValue(string.Empty); }
            // SetValue runs before the notification, so any handler that
            // NotifyStaticPropertyChanged triggers runs after the store call has returned, and it
            // reads the property back through GetValue.
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This flag defaults to true, as do all KundeFeld flags. The Zahlungsziel, Land,
        /// Lieferbedingungen and RabattPercentages flags further down default to false instead.
        /// </summary>
        public static bool KundeFeld7ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld8List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld8ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld9List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld9ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld10List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld10ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld11List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld11ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld12List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld12ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld13List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld13ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld14List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld14ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld15List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld15ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld16List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld16ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld17List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld17ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld18List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld18ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KundeFeld19List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld19ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// KundeFeld20 is the last pair and keeps the same shape and defaults as KundeFeld7.
        /// </summary>
        public static string KundeFeld20List
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KundeFeld20ListFillFromDb 
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The default comes from Localization.AppSettings.HerrFrau and is read again each time the
        /// getter runs. AnredeListFillFromDb further down is this setting's flag and defaults to
        /// true.
        /// </summary>
        public static string Anrede
        {
                            get { return GetValue(Localization.AppSettings.HerrFrau); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Like Anrede, the default comes from a Localization.AppSettings member, IngMagDrDI, and
        /// its flag TitelListFillFromDb defaults to true.
        /// </summary>
        public static string Titel
        {
                            get { return GetValue(Localization.AppSettings.IngMagDrDI); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// This value has an empty default, and its flag LieferbedingungenListFillFromDb defaults
        /// to false.
        /// </summary>
        public static string Lieferbedingungen
        {
            get { return GetValue(string.Empty); }
            set 
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// ZahlungszielList reads this string whenever ZahlungszielListFillFromDb is false, which
        /// is that flag's default, so the localized default passed to GetValue feeds that list out
        /// of the box.
        /// </summary>
        public static string Zahlungsziel
        {
                            get { return GetValue(Localization.AppSettings.Prompt5Tage7Tage14Tage30Tage); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// This list is rebuilt on every read and is not cached. When ZahlungszielListFillFromDb is
        /// true it takes values from AppData.GetZahlungziel over AppData.KundeList; otherwise it
        /// turns the Zahlungsziel string into a list with GetListValuesFromString. Both branches
        /// pass through RemoveNullAndInsertStringEmpty, so callers get the same post-processing
        /// whichever source is used. It has no setter, so nothing here raises a change notification
        /// for it, and a reader sees new entries only when it reads the property again.
        /// </summary>
        public static List<string> ZahlungszielList
        {
            get
            {
                // For example, with the flag at its default of false, editing Zahlungsziel changes
                // what the next read returns. Once the flag is set to true, this branch uses only
                // AppData and the Zahlungsziel string plays no part.
                if(ZahlungszielListFillFromDb)
                    return Konfig.Helpers.RemoveNullAndInsertStringEmpty(AppData.GetZahlungziel(AppData.KundeList));
                else
                    return Konfig.Helpers.RemoveNullAndInsertStringEmpty(Konfig.Helpers.GetListValuesFromString(Zahlungsziel));
            }
        }

        /// <summary>
        /// PLZ, Ort and Land each default to an empty string and each has a FillFromDb flag below.
        /// PLZListFillFromDb and OrtListFillFromDb default to true, while LandListFillFromDb
        /// defaults to false.
        /// </summary>
        public static string PLZ
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string Ort
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string Land
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Gruppe and Kategorie are plain string settings. Their flags, GruppeListFillFromDb and
        /// KategorieListFillFromDb, both default to true.
        /// </summary>
        public static string Gruppe
        {
            get { return GetValue(string.Empty); }
            set 
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string Kategorie
        {
            get { return GetValue(string.Empty); }
            set 
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The default comes from Localization.AppSettings.StückLiterMeterKgCm. Two flags below
        /// belong to this setting: EinheitListFillFromDb, which defaults to true, and
        /// EinheitListFillFromZugferd, which defaults to false.
        /// </summary>
        public static string Einheit
        {
                            get { return GetValue(Localization.AppSettings.StückLiterMeterKgCm); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// RabattFixbetragList and RabattPercentagesList are both stored as strings, but their
        /// flags differ. RabattFixbetragListFillFromDb defaults to true and
        /// RabattPercentagesListFillFromDb to false.
        /// </summary>
        public static string RabattFixbetragList
        {
            get { return GetValue(string.Empty); }
            set 
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string RabattPercentagesList
        {
            get { return GetValue(string.Empty); }
            set 
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Each flag in this block stores one bool for one list, and the defaults are not uniform.
        /// Anrede, Titel, PLZ, Ort, Gruppe, Kategorie, Kontonummer, Sachbearbeiter, Einheit and
        /// RabattFixbetrag start true, while Zahlungsziel, Land, Lieferbedingungen and
        /// RabattPercentages start false.
        /// </summary>
        public static bool AnredeListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool TitelListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// ZahlungszielList reads this flag on every access. Its false default selects the branch
        /// built from the Zahlungsziel string.
        /// </summary>
        public static bool ZahlungszielListFillFromDb
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool PLZListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool LandListFillFromDb
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool LieferbedingungenListFillFromDb
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool RabattPercentagesListFillFromDb
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool OrtListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool GruppeListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool KategorieListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The Kontonummer pair is declared flag first and list second, the reverse of the
        /// KundeFeld pairs. The order of declaration does not change what either property does.
        /// </summary>
        public static bool KontonummerListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string KontonummerList
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The single Sachbearbeiter value that goes with this list string is declared further
        /// down, after the display flags.
        /// </summary>
        public static string SachbearbeiterList
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool SachbearbeiterListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool EinheitListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This flag is separate from EinheitListFillFromDb and defaults to false, so by default
        /// only the database flag is on for Einheit.
        /// </summary>
        public static bool EinheitListFillFromZugferd
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool RabattFixbetragListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Although its name ends in List, this is a bool with a true default and no paired string.
        /// </summary>
        public static bool DsvgList
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// ShowAufmasz and ConvertRichTextToPlainText are plain switches that both default to
        /// false.
        /// </summary>
        public static bool ShowAufmasz
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ConvertRichTextToPlainText
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This value is never persisted and is read-only. Every read calls
        /// DbHelpers.GetAbsoluteConnectionStringPath with a null argument and returns its result,
        /// so no SetValue or notification is involved, and the path is whatever that helper
        /// resolves at read time.
        /// </summary>
        public static string SqlCePath
        {
            get { return DbHelpers.GetAbsoluteConnectionStringPath(null); }
        }
        /// <summary>
        /// The four Amazon text settings default to an empty string and store string values. The
        /// matching Gambio selections below store int? ids instead.
        /// </summary>
        public static string AmazonKopftextValue
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonHaupttextValue
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonExtratextValue
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonSchlusstextValue
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Each Zeiterfassung field comes as three settings: the current value with an empty
        /// default, a List string, and a ListFillFromDb flag that defaults to true.
        /// </summary>
        public static string ZeiterfassungBetreff
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string ZeiterfassungBetreffList
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ZeiterfassungBetreffListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string ZeiterfassungOrt
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string ZeiterfassungOrtList
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ZeiterfassungOrtListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string ZeiterfassungBeschreibung
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string ZeiterfassungBeschreibungList
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ZeiterfassungBeschreibungListFillFromDb
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The int? type argument is spelled out because a bare null argument gives the compiler
        /// nothing to infer the type from. The default handed to GetValue is therefore null, and
        /// callers must handle HasValue being false.
        /// </summary>
        public static int? ZeiterfassungLastSelectedProdukt
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This setting follows the same pattern as ZeiterfassungLastSelectedProdukt: int? type
        /// with a null default.
        /// </summary>
        public static int? ZeiterfassungLastSelectedKunde
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This value is stored as a string rather than a DateTime, so the localized KeineSicherung
        /// default fits the same property, and a caller that needs a date has to parse it.
        /// </summary>
        public static string LastSicherungSaveDateTime
        {
                            get { return GetValue(Localization.AppSettings.KeineSicherung); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The default filters are text prefixes. FilterReports's default is the leading part of
        /// FilterKasse's default, so a name that starts with the Kasse default, such as
        /// "Report-Kasse-1", also starts with the Reports default.
        /// </summary>
        public static string FilterDokumente
        {
                            get { return GetValue("Vorlage-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string FilterAusgaben
        {
                            get { return GetValue("EA-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string FilterKasse
        {
                            get { return GetValue("Report-Kasse-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string FilterReports
        {
                            get { return GetValue("Report-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string FilterProdukte
        {
                            get { return GetValue("Produkte-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string FilterKunden
        {
                            get { return GetValue("Kunden-"); }
                set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The four Gambio text selections store nullable int ids with a null default. As with
        /// ZeiterfassungLastSelectedProdukt, the type argument is written explicitly because the
        /// default is a bare null.
        /// </summary>
        public static int? GambioSelectedKopftextId
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static int? GambioSelectedSchlusstextId
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static int? GambioSelectedExtratexId
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static int? GambioSelectedHaupttextId
        {
            get { return GetValue<int?>(null); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The display switches from here to ChangeStock default to false, except ResetDateFilter
        /// and ChangeStock, which default to true.
        /// </summary>
        public static bool ShowBruttoNettoOnDokument
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool Preisanzeige
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ShowPreiseinheit
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ShowIstLohn
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the switches around it, this one defaults to true.
        /// </summary>
        public static bool ResetDateFilter
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static bool ShowNettoAbschlag
        {
            get { return GetValue(false); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This is the second switch in the group that defaults to true.
        /// </summary>
        public static bool ChangeStock
        {
            get { return GetValue(true); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This is the single Sachbearbeiter value, and its empty default goes with
        /// SachbearbeiterList and its flag further up.
        /// </summary>
        public static string Sachbearbeiter
        {
            get { return GetValue(string.Empty); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The default is computed from DateTime.Now.Date on every read, so until a value is stored
        /// the range moves with the clock. Read at any time on a given day, From is midnight 30
        /// days earlier and To below is midnight of that same day, a 30-day span. The explicit
        /// DateTime? type argument keeps the default nullable to match the property.
        /// </summary>
        public static DateTime? AmazonDateFrom
        {
            get { return GetValue<DateTime?>(DateTime.Now.Date.AddDays(-30)); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The default is today's date at midnight, not the current time. Used as an inclusive
        /// upper bound against full timestamps, it would leave out entries from later on the same
        /// day.
        /// </summary>
        public static DateTime? AmazonDateTo
        {
            get { return GetValue<DateTime?>(DateTime.Now.Date); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The LWA client id, client secret and refresh token all default to an empty string. They
        /// are stored through the same GetValue and SetValue calls as every other setting here.
        /// </summary>
        public static string AmazonLWAClientID
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonLWAClientSecret
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonLWARefreshToken
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the credentials around it, this setting has a fixed non-empty default, the token
        /// address passed to GetValue.
        /// </summary>
        public static string AmazonEndpoint
        {
            get { return GetValue("https://api.amazon.com/auth/o2/token"); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The AWS access key and secret key default to an empty string. AmazonAwsRegion below
        /// instead has a fixed region name as its default.
        /// </summary>
        public static string AmazonAwsAccessKey
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonAwsSecretKey
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string AmazonAwsRegion
        {
            get { return GetValue("eu-west-1"); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// AmazonMarketplaceID defaults to an empty string, like the other Amazon credentials.
        /// </summary>
        public static string AmazonMarketplaceID
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The Gambio username, password and website URL all default to an empty string and use the
        /// same store-then-notify setters.
        /// </summary>
        public static string GambioUsername
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string GambioPassword
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string GambioWebsiteUrl
        {
            get { return GetValue(""); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This has the same moving default as AmazonDateFrom but goes back 7 days. Read on any day
        /// before a value is stored, Start is midnight seven days earlier and End below is midnight
        /// of that same day. The default Gambio window is therefore one week, while the Amazon
        /// window is 30 days.
        /// </summary>
        public static DateTime? GambioDateStart
        {
            get { return GetValue<DateTime?>(DateTime.Now.Date.AddDays(-7)); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// This default matches AmazonDateTo: midnight of the day the getter runs, recomputed on
        /// every read until a value is stored.
        /// </summary>
        public static DateTime? GambioDateEnd
        {
            get { return GetValue<DateTime?>(DateTime.Now.Date); }
            set 
            { 
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
    }
}
