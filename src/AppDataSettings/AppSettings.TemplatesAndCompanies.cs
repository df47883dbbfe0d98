/*
 * Reads and writes the application's persisted settings as static properties: document template
 * file names, service-date and VAT-exemption texts, register receipt texts, price and rounding
 * switches, master data for a first, second and third company, and display names for numbered
 * revenue groups. Every getter passes a default value and a string key to GetValue, and every
 * setter passes the new value and the same key to SetValue. The setter then calls
 * NotifyStaticPropertyChanged with the property name, so WPF bindings on these static members
 * re-read them. The two VAT exemption lists are computed on each read from the stored texts. Most
 * second- and third-company values fall back to the first company's properties.
 */
using SelteFen.Konfig;
using SelteFen.Zugferd.StaticLists;
using System.Collections.Generic;
using System.Linq;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {

        #region Vorlage-Pfade

        /// <summary>
        /// Rechnung4VorlagePfad
        /// </summary>
        public static string Rechnung4VorlagePfad
        {
            // The first argument is the default that goes with the key "Rechnung4VorlagePfad". It
            // is a bare file name with no directory. The key literal is the storage identity of
            // this setting, so renaming it would stop reads from finding a value saved under the
            // old key.
            get
            {
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung4VorlagePfad");
            }
            // SetValue runs before NotifyStaticPropertyChanged, so a binding that reacts to the
            // notification re-reads the property and gets the new value. In reverse order it would
            // still get the old one. The notification string must equal the property name exactly
            // or the binding is not refreshed.
            set
            {
                SetValue(value, "Rechnung4VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung4VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung5VorlagePfad
        /// </summary>
        public static string Rechnung5VorlagePfad
        {
            get
            {
                // Rechnung4 through Rechnung10, Auftrag, Gutschrift and OffenerAuftrag all share
                // the same grouped template as their default. Each has its own key, so a path
                // saved for one document type never changes what another returns.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung5VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung5VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung5VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung6VorlagePfad
        /// </summary>
        public static string Rechnung6VorlagePfad
        {
            get
            {
                // Until a value is saved under "Rechnung6VorlagePfad", this returns the same
                // default as Rechnung4 and Rechnung5. Two document types can therefore print
                // through one template file without that being configured anywhere.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung6VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung6VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung6VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung7VorlagePfad
        /// </summary>
        public static string Rechnung7VorlagePfad
        {
            get
            {
                // Same pattern as the other invoice templates. Only the key and the notification
                // name differ, and both must be changed together if the property is renamed.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung7VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung7VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung7VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung8VorlagePfad
        /// </summary>
        public static string Rechnung8VorlagePfad
        {
            get
            {
                // The default file name is identical to the neighbouring invoice templates. The
                // key "Rechnung8VorlagePfad" is the only thing that keeps this setting apart from
                // them.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung8VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung8VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung8VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung9VorlagePfad
        /// </summary>
        public static string Rechnung9VorlagePfad
        {
            get
            {
                // Reads the template file name saved for the ninth invoice group, or the shared
                // grouped template when none has been saved.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung9VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung9VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung9VorlagePfad");
            }
        }

        /// <summary>
        /// Rechnung10VorlagePfad
        /// </summary>
        public static string Rechnung10VorlagePfad
        {
            get
            {
                // Rechnung10 is the last numbered invoice template. It matches the Rk10
                // revenue-group settings further down only in numbering, and nothing in this code
                // links the two.
                return GetValue("Vorlage-Gruppiert.repx", "Rechnung10VorlagePfad");
            }
            set
            {
                SetValue(value, "Rechnung10VorlagePfad");
                NotifyStaticPropertyChanged("Rechnung10VorlagePfad");
            }
        }

        /// <summary>
        /// AuftragVorlagePfad
        /// </summary>
        public static string AuftragVorlagePfad
        {
            get
            {
                // The order template also defaults to the grouped layout, so orders and invoices
                // print the same way until a separate file is chosen.
                return GetValue("Vorlage-Gruppiert.repx", "AuftragVorlagePfad");
            }
            set
            {
                SetValue(value, "AuftragVorlagePfad");
                NotifyStaticPropertyChanged("AuftragVorlagePfad");
            }
        }

        /// <summary>
        /// LieferscheinVorlagePfad
        /// </summary>
        public static string LieferscheinVorlagePfad
        {
            get
            {
                // Unlike the invoice and order templates, the delivery note has its own dedicated
                // default file.
                return GetValue("Vorlage-Lieferschein.repx", "LieferscheinVorlagePfad");
            }
            set
            {
                SetValue(value, "LieferscheinVorlagePfad");
                NotifyStaticPropertyChanged("LieferscheinVorlagePfad");
            }
        }

        /// <summary>
        /// GutschriftVorlagePfad
        /// </summary>
        public static string GutschriftVorlagePfad
        {
            get
            {
                // The credit note shares the grouped default with invoices and orders.
                return GetValue("Vorlage-Gruppiert.repx", "GutschriftVorlagePfad");
            }
            set
            {
                SetValue(value, "GutschriftVorlagePfad");
                NotifyStaticPropertyChanged("GutschriftVorlagePfad");
            }
        }

        /// <summary>
        /// BestellungVorlagePfad
        /// </summary>
        public static string BestellungVorlagePfad
        {
            get
            {
                // The purchase order has its own default template file rather than the grouped
                // one.
                return GetValue("Vorlage-Bestellung.repx", "BestellungVorlagePfad");
            }
            set
            {
                SetValue(value, "BestellungVorlagePfad");
                NotifyStaticPropertyChanged("BestellungVorlagePfad");
            }
        }

        /// <summary>
        /// MahnungVorlagePfad
        /// </summary>
        public static string MahnungVorlagePfad
        {
            get
            {
                // The dunning letter has a dedicated default file.
                return GetValue("Vorlage-Mahnung.repx", "MahnungVorlagePfad");
            }
            set
            {
                SetValue(value, "MahnungVorlagePfad");
                NotifyStaticPropertyChanged("MahnungVorlagePfad");
            }
        }

        /// <summary>
        /// BriefVorlagePfad
        /// </summary>
        public static string BriefVorlagePfad
        {
            get
            {
                // The plain letter has its own default template.
                return GetValue("Vorlage-Brief.repx", "BriefVorlagePfad");
            }
            set
            {
                SetValue(value, "BriefVorlagePfad");
                NotifyStaticPropertyChanged("BriefVorlagePfad");
            }
        }

        /// <summary>
        /// WareneingangVorlagePfad
        /// </summary>
        public static string WareneingangVorlagePfad
        {
            get
            {
                // Goods receipt documents use their own default template.
                return GetValue("Vorlage-Wareneingang.repx", "WareneingangVorlagePfad");
            }
            set
            {
                SetValue(value, "WareneingangVorlagePfad");
                NotifyStaticPropertyChanged("WareneingangVorlagePfad");
            }
        }

        /// <summary>
        /// OffenerAuftragVorlagePfad
        /// </summary>
        public static string OffenerAuftragVorlagePfad
        {
            get
            {
                // The open-order document falls back to the grouped template, like orders and
                // invoices.
                return GetValue("Vorlage-Gruppiert.repx", "OffenerAuftragVorlagePfad");
            }
            set
            {
                SetValue(value, "OffenerAuftragVorlagePfad");
                NotifyStaticPropertyChanged("OffenerAuftragVorlagePfad");
            }
        }

        /// <summary>
        /// RegistrierkasseVorlagePfad
        /// </summary>
        public static string RegistrierkasseVorlagePfad
        {
            get
            {
                // The cash register document defaults to an A4 layout file. The receipt header and
                // footer texts are separate settings further down.
                return GetValue("Vorlage-Registrierkasse-A4.repx", "RegistrierkasseVorlagePfad");
            }
            set
            {
                SetValue(value, "RegistrierkasseVorlagePfad");
                NotifyStaticPropertyChanged("RegistrierkasseVorlagePfad");
            }
        }
        #endregion

        /// <summary>
        /// LeistungsdatumText
        /// </summary>
        public static string LeistungsdatumText
        {
            get
            {
                // The default comes from Localization.AppSettings and not from a fixed literal, so
                // the text returned before any save follows that resource class.
                return GetValue(Localization.AppSettings.LeistungsdatumDatumDesDokuments, "LeistungsdatumText");
            }
            set
            {
                SetValue(value, "LeistungsdatumText");
                NotifyStaticPropertyChanged("LeistungsdatumText");
            }
        }

        /// <summary>
        /// RichtigeAdresse
        /// </summary>
        public static string LandRichtAdr
        {
            get
            {
                // The summary says RichtigeAdresse, but the key and name are LandRichtAdr. The
                // default is an empty string, not null, so callers can compare it without a null
                // check.
                return GetValue(string.Empty, "LandRichtAdr");
            }
            set
            {
                SetValue(value, "LandRichtAdr");
                NotifyStaticPropertyChanged("LandRichtAdr");
            }
        }



        /// <summary>
        /// StandardLand
        /// </summary>
        public static string StandardLand
        {
            get
            {
                // StandardLand also defaults to an empty string. Code that reads it must treat
                // empty as "no country configured".
                return GetValue(string.Empty, "StandardLand");
            }
            set
            {
                SetValue(value, "StandardLand");
                NotifyStaticPropertyChanged("StandardLand");
            }
        }

        /// <summary>
        /// Preise sind Brutto
        /// </summary>
        public static bool PreiseSindBrutto
        {
            get
            {
                // The default is true, so prices count as gross until the user saves false.
                return GetValue(true, "PreiseSindBrutto");
            }
            set
            {
                SetValue(value, "PreiseSindBrutto");
                NotifyStaticPropertyChanged("PreiseSindBrutto");
                // BruttoNettoText is declared in another part of this partial class. It is
                // notified here so that its bindings re-read it whenever the gross flag changes.
                // Any other property derived from PreiseSindBrutto would need the same extra
                // notification.
                NotifyStaticPropertyChanged(nameof(BruttoNettoText));
            }
        }

        /// <summary>
        /// VerrechneUst
        /// </summary>
        public static bool VerrechneUst
        {
            get
            {
                // Defaults to true: VAT is charged unless turned off. This setting is separate
                // from PreiseSindBrutto, and the setter raises no extra notifications.
                return GetValue(true, "VerrechneUst");
            }
            set
            {
                SetValue(value, "VerrechneUst");
                NotifyStaticPropertyChanged("VerrechneUst");
            }
        }


        /// <summary>
        /// UStBefreiungText
        /// </summary>
        public static string UStBefreiungText
        {
            get
            {
                // The primary exemption text defaults to a localized resource string. It is the
                // only exemption text with a non-empty default, so on a fresh install
                // UStBefreiungTexteList contains the blank entry, this text and the category
                // entries.
                return GetValue(Localization.AppSettings.UmsatzsteuerbefreiungGem7UStG, "UStBefreiungText");
            }
            set
            {
                SetValue(value, "UStBefreiungText");
                NotifyStaticPropertyChanged("UStBefreiungText");
                // Besides its own name, this setter raises the notification for
                // UStBefreiungTexteList. That list is computed from this text, so bindings showing
                // it must re-read. It also raises UStBefreiungTexteList2, which contains this text too.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }

        /// <summary>
        /// UStBefreiungText1
        /// </summary>
        public static string UStBefreiungText1
        {
            get
            {
                // Texts 1 to 10 default to an empty string. The list getters drop empty and
                // whitespace-only entries through Helpers.RemoveNullAndWhitespace, so unused slots
                // never appear as choices.
                return GetValue("", "UStBefreiungText1");
            }
            set
            {
                SetValue(value, "UStBefreiungText1");
                NotifyStaticPropertyChanged("UStBefreiungText1");
                // Texts 1 to 5 belong to the first list, so each of them notifies
                // UStBefreiungTexteList after saving.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
            }
        }

        /// <summary>
        /// UStBefreiungText2
        /// </summary>
        public static string UStBefreiungText2
        {
            get
            {
                return GetValue("", "UStBefreiungText2");
            }
            set
            {
                SetValue(value, "UStBefreiungText2");
                NotifyStaticPropertyChanged("UStBefreiungText2");
                // As with text 1, the second notification refreshes every binding that shows the
                // first computed list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
            }
        }

        /// <summary>
        /// UStBefreiungText3
        /// </summary>
        public static string UStBefreiungText3
        {
            get
            {
                return GetValue("", "UStBefreiungText3");
            }
            set
            {
                SetValue(value, "UStBefreiungText3");
                NotifyStaticPropertyChanged("UStBefreiungText3");
                // Text 3 feeds only the first list and notifies only that list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
            }
        }
        /// <summary>
        /// UStBefreiungText4
        /// </summary>
        public static string UStBefreiungText4
        {
            get
            {
                return GetValue("", "UStBefreiungText4");
            }
            set
            {
                SetValue(value, "UStBefreiungText4");
                NotifyStaticPropertyChanged("UStBefreiungText4");
                // Text 4 also belongs to the first list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
            }
        }

        /// <summary>
        /// UStBefreiungText5
        /// </summary>
        public static string UStBefreiungText5
        {
            get
            {
                return GetValue("", "UStBefreiungText5");
            }
            set
            {
                SetValue(value, "UStBefreiungText5");
                NotifyStaticPropertyChanged("UStBefreiungText5");
                // Text 5 is the last text that feeds UStBefreiungTexteList.
                NotifyStaticPropertyChanged("UStBefreiungTexteList");
            }
        }

        /// <summary>
        /// UStBefreiungText6
        /// </summary>
        public static string UStBefreiungText6
        {
            get
            {
                return GetValue("", "UStBefreiungText6");
            }
            set
            {
                SetValue(value, "UStBefreiungText6");
                NotifyStaticPropertyChanged("UStBefreiungText6");
                // From text 6 on, the texts feed UStBefreiungTexteList2, so this setter notifies
                // the second list and not the first.
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }

        /// <summary>
        /// UStBefreiungText7
        /// </summary>
        public static string UStBefreiungText7
        {
            get
            {
                return GetValue("", "UStBefreiungText7");
            }
            set
            {
                SetValue(value, "UStBefreiungText7");
                NotifyStaticPropertyChanged("UStBefreiungText7");
                // Text 7 notifies UStBefreiungTexteList2, the list it is part of.
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }

        /// <summary>
        /// UStBefreiungText8
        /// </summary>
        public static string UStBefreiungText8
        {
            get
            {
                return GetValue("", "UStBefreiungText8");
            }
            set
            {
                SetValue(value, "UStBefreiungText8");
                NotifyStaticPropertyChanged("UStBefreiungText8");
                // Text 8 belongs to the second list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }
        /// <summary>
        /// UStBefreiungText9
        /// </summary>
        public static string UStBefreiungText9
        {
            get
            {
                return GetValue("", "UStBefreiungText9");
            }
            set
            {
                SetValue(value, "UStBefreiungText9");
                NotifyStaticPropertyChanged("UStBefreiungText9");
                // Text 9 belongs to the second list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }
        /// <summary>
        /// UStBefreiungText10
        /// </summary>
        public static string UStBefreiungText10
        {
            get
            {
                return GetValue("", "UStBefreiungText10");
            }
            set
            {
                SetValue(value, "UStBefreiungText10");
                NotifyStaticPropertyChanged("UStBefreiungText10");
                // Text 10 is the last text in the second list.
                NotifyStaticPropertyChanged("UStBefreiungTexteList2");
            }
        }

        /// <summary>
        ///  UStBefreiungText in einer Textliste
        /// </summary>
        public static List<string> UStBefreiungTexteList
        {
            get
            {
                // Reads the primary exemption text and texts 1 to 5 on every access, in this fixed
                // order, then filters out null and whitespace entries. Example: if the primary
                // text is "A", text 2 is "B" and the rest are empty, the filtered list is ["A",
                // "B"]. After the blank entry is inserted it becomes ["", "A", "B"].
                var ustBefreiungTexte = Helpers.RemoveNullAndWhitespace(new List<string>
                {
                    UStBefreiungText,
                    UStBefreiungText1,
                    UStBefreiungText2,
                    UStBefreiungText3,
                    UStBefreiungText4,
                    UStBefreiungText5
                });


                //Es soll eine Leere auswahl möglich sein
                ustBefreiungTexte.Insert(0, string.Empty);

                // A new DutyOrTaxOrFeeCategoryGerman is created on every read of this property. No
                // instance is kept between calls.
                var dutyOrTaxOrFeeCategoryGerman = new DutyOrTaxOrFeeCategoryGerman();

                // Each code/name pair of CodeToName is turned into the text "(code) name", and
                // Skip(1) drops the first pair in enumeration order. Example: pairs (K1, N1), (K2,
                // N2) produce only "(K2) N2". The result depends on the order in which CodeToName
                // enumerates its entries.
                var textListe = dutyOrTaxOrFeeCategoryGerman.CodeToName.Select(x => "(" + x.Key + ") " + x.Value).Skip(1);

                // The category entries are appended after the blank entry and the user's own
                // texts. The user texts therefore always come first and the category texts last.
                ustBefreiungTexte.AddRange(textListe);

                // A newly built list is returned on every read. Changes a caller makes to it are
                // not stored and do not appear on the next read.
                return ustBefreiungTexte;
            }
        }

        /// <summary>
        /// UStBefreiungText2 in einer Textliste
        /// </summary>
        public static List<string> UStBefreiungTexteList2
        {
            get
            {
                // Builds the second selection list the same way, from the primary exemption text
                // and texts 6 to 10. The primary text appears in both lists.
                var list = Helpers.RemoveNullAndWhitespace(new List<string>
                {
                    UStBefreiungText,
                    UStBefreiungText6,
                    UStBefreiungText7,
                    UStBefreiungText8,
                    UStBefreiungText9,
                    UStBefreiungText10
                });

                //Es soll eine Leere auswahl möglich sein
                list.Insert(0, string.Empty);
                // Unlike UStBefreiungTexteList, no category entries are appended. This list
                // contains only the blank choice and the non-empty user texts.
                return list;
            }
        }

        /// <summary>
        /// Registrierkasse Kopftext
        /// </summary>
        public static string RegistrierkasseKopftext
        {
            get
            {
                // The register header text defaults to an empty string, so a receipt has no header
                // until one is saved.
                return GetValue(string.Empty, "RegistrierkasseKopftext");
            }
            set
            {
                SetValue(value, "RegistrierkasseKopftext");
                NotifyStaticPropertyChanged("RegistrierkasseKopftext");
            }
        }

        /// <summary>
        /// Registrierkasse Fusstext
        /// </summary>
        public static string RegistrierkasseFusstext
        {
            get
            {
                // The footer is also empty by default, with its own key separate from the header.
                return GetValue(string.Empty, "RegistrierkasseFusstext");
            }
            set
            {
                SetValue(value, "RegistrierkasseFusstext");
                NotifyStaticPropertyChanged("RegistrierkasseFusstext");
            }
        }

        /// <summary>
        /// AlternativText
        /// </summary>
        public static string AlternativText
        {
            get
            {
                // The default is a fixed literal rather than a localized resource, so it is the
                // same text regardless of any Localization setup.
                return GetValue("Alternativ", "AlternativText");
            }
            set
            {
                SetValue(value, "AlternativText");
                NotifyStaticPropertyChanged("AlternativText");
            }
        }

        /// <summary>
        /// RappenRundung
        /// </summary>
        public static bool RappenRundung
        {
            get
            {
                // RappenRundung is off by default. This property only stores the flag; any
                // rounding based on it happens elsewhere.
                return GetValue(false, "RappenRundung");
            }
            set
            {
                SetValue(value, "RappenRundung");
                NotifyStaticPropertyChanged("RappenRundung");
            }
        }

        #region Mandant

        /// <summary>
        /// MandantUid
        /// </summary>
        public static string MandantUid
        {
            get
            {
                // The first company's identifier defaults to a localized resource string. The
                // second and third companies' MandantUid2 and MandantUid3 fall back to this
                // property.
                return GetValue(Localization.AppSettings.MandantUid, "MandantUid");
            }
            set
            {
                SetValue(value, "MandantUid");
                NotifyStaticPropertyChanged("MandantUid");
            }
        }

        /// <summary>
        /// MandantSteuernummer
        /// </summary>
        public static string MandantSteuernummer
        {
            get
            {
                // The tax number defaults to an empty string, and the other companies inherit that
                // empty value until they save their own.
                return GetValue(string.Empty, "MandantSteuernummer");
            }
            set
            {
                SetValue(value, "MandantSteuernummer");
                NotifyStaticPropertyChanged("MandantSteuernummer");
            }
        }

        /// <summary>
        /// MandantName
        /// </summary>
        public static string MandantName
        {
            get
            {
                // The company name defaults to a localized resource text. MandantName2 and
                // MandantName3 fall back to it.
                return GetValue(Localization.AppSettings.MandantName, "MandantName");
            }
            set
            {
                SetValue(value, "MandantName");
                NotifyStaticPropertyChanged("MandantName");
            }
        }

        /// <summary>
        /// MandantAnschrift
        /// </summary>
        public static string MandantAnschrift
        {
            get
            {
                // The address line default also comes from Localization.AppSettings.
                return GetValue(Localization.AppSettings.MandantAnschrift, "MandantAnschrift");
            }
            set
            {
                SetValue(value, "MandantAnschrift");
                NotifyStaticPropertyChanged("MandantAnschrift");
            }
        }
        /// <summary>
        /// MandantPostfach
        /// </summary>
        public static string MandantPostfach
        {
            get
            {
                // The post box is empty by default, so it is blank for all three companies unless
                // saved.
                return GetValue(string.Empty, "MandantPostfach");
            }
            set
            {
                SetValue(value, "MandantPostfach");
                NotifyStaticPropertyChanged("MandantPostfach");
            }
        }
        /// <summary>
        /// MandantOrt
        /// </summary>
        public static string MandantOrt
        {
            get
            {
                // The town default is a fixed literal and not a localized one. MandantOrt2 and
                // MandantOrt3 return it until they have their own values.
                return GetValue("Berlin", "MandantOrt");
            }
            set
            {
                SetValue(value, "MandantOrt");
                NotifyStaticPropertyChanged("MandantOrt");
            }
        }

        /// <summary>
        /// MandantPlz
        /// </summary>
        public static string MandantPlz
        {
            get
            {
                // The postal code is kept as a string, so leading zeros and non-numeric foreign
                // formats survive unchanged.
                return GetValue("10115", "MandantPlz");
            }
            set
            {
                SetValue(value, "MandantPlz");
                NotifyStaticPropertyChanged("MandantPlz");
            }
        }

        /// <summary>
        /// MandantLand
        /// </summary>
        public static string MandantLand
        {
            get
            {
                // The country default is a localized resource, unlike the fixed town and
                // postal-code defaults.
                return GetValue(Localization.AppSettings.MandantLand, "MandantLand");
            }
            set
            {
                SetValue(value, "MandantLand");
                NotifyStaticPropertyChanged("MandantLand");
            }
        }

        /// <summary>
        /// MandantTelefon
        /// </summary>
        public static string MandantTelefon
        {
            get
            {
                // The phone default is a placeholder literal.
                return GetValue("+49 1234 456789", "MandantTelefon");
            }
            set
            {
                SetValue(value, "MandantTelefon");
                NotifyStaticPropertyChanged("MandantTelefon");
            }
        }

        /// <summary>
        /// MandantEmail
        /// </summary>
        public static string MandantEmail
        {
            get
            {
                // The e-mail default is a placeholder literal. It also becomes the default of
                // MandantElectronicAddress below.
                return GetValue("office@mustermann.example", "MandantEmail");
            }
            set
            {
                SetValue(value, "MandantEmail");
                NotifyStaticPropertyChanged("MandantEmail");
            }
        }

        /// <summary>
        /// MandantElectronicAddress
        /// </summary>
        public static string MandantElectronicAddress
        {
            get
            {
                // The default is the current MandantEmail, read at call time, so the electronic
                // address follows the e-mail setting until a value is saved under its own key. C#
                // evaluates the argument before the call, so MandantEmail is read on every access,
                // even when an electronic address is stored.
                return GetValue(MandantEmail, "MandantElectronicAddress");
            }
            set
            {
                SetValue(value, "MandantElectronicAddress");
                NotifyStaticPropertyChanged("MandantElectronicAddress");
            }
        }


        /// <summary>
        /// MandantGlobalID
        /// </summary>
        public static string MandantGlobalID
        {
            get
            {
                // default(string) is null, so this returns null until a value is saved. Callers
                // must handle null here, unlike the empty-string defaults elsewhere.
                return GetValue(default(string), "MandantGlobalID");
            }
            set
            {
                SetValue(value, "MandantGlobalID");
                NotifyStaticPropertyChanged("MandantGlobalID");
            }
        }

        /// <summary>
        /// MandantGlobalIDSchema
        /// </summary>
        public static string MandantGlobalIDSchema
        {
            get
            {
                // The scheme for the global ID also defaults to null. It is stored independently
                // from the ID, so one can be set without the other.
                return GetValue(default(string), "MandantGlobalIDSchema");
            }
            set
            {
                SetValue(value, "MandantGlobalIDSchema");
                NotifyStaticPropertyChanged("MandantGlobalIDSchema");
            }
        }

        /// <summary>
        /// MandantKontakt
        /// </summary>
        public static string MandantKontakt
        {
            get
            {
                // The contact default is a placeholder literal.
                return GetValue("Max Mustermann", "MandantKontakt");
            }
            set
            {
                SetValue(value, "MandantKontakt");
                NotifyStaticPropertyChanged("MandantKontakt");
            }
        }

        /// <summary>
        /// MandantKontoInhaber
        /// </summary>
        public static string MandantKontoInhaber
        {
            get
            {
                // The account holder default is a separate placeholder literal with its own key.
                return GetValue("Mustermann", "MandantKontoInhaber");
            }
            set
            {
                SetValue(value, "MandantKontoInhaber");
                NotifyStaticPropertyChanged("MandantKontoInhaber");
            }
        }

        /// <summary>
        /// MandantKuerzel
        /// </summary>
        public static string MandantKuerzel
        {
            get
            {
                // The abbreviation uses the same literal default as the contact name, so the two
                // are identical until either one is saved.
                return GetValue("Max Mustermann", "MandantKuerzel");
            }
            set
            {
                SetValue(value, "MandantKuerzel");
                NotifyStaticPropertyChanged("MandantKuerzel");
            }
        }

        /// <summary>
        /// MandantIban
        /// </summary>
        public static string MandantIban
        {
            get
            {
                // The IBAN default is a placeholder string. It is returned as stored, and this
                // getter does no checksum or format check.
                return GetValue("DE789012345678901234", "MandantIban");
            }
            set
            {
                SetValue(value, "MandantIban");
                NotifyStaticPropertyChanged("MandantIban");
            }
        }

        /// <summary>
        /// MandantBankName
        /// </summary>
        public static string MandantBankName
        {
            get
            {
                // The bank name defaults to an empty string.
                return GetValue(string.Empty, "MandantBankName");
            }
            set
            {
                SetValue(value, "MandantBankName");
                NotifyStaticPropertyChanged("MandantBankName");
            }
        }

        /// <summary>
        /// MandantBic
        /// </summary>
        public static string MandantBic
        {
            get
            {
                // The BIC default is a fixed placeholder literal, read the same way as the IBAN.
                return GetValue("BFKKDE2K", "MandantBic");
            }
            set
            {
                SetValue(value, "MandantBic");
                NotifyStaticPropertyChanged("MandantBic");
            }
        }

        /// <summary>
        /// MandantLieferantennummer
        /// </summary>
        public static string MandantLieferantennummer
        {
            get
            {
                // The supplier number is empty by default.
                return GetValue(string.Empty, "MandantLieferantennummer");
            }
            set
            {
                SetValue(value, "MandantLieferantennummer");
                NotifyStaticPropertyChanged("MandantLieferantennummer");
            }
        }

        /// <summary>
        /// MandantZahlungTyp2
        /// </summary>
        public static string MandantZahlungTyp2
        {
            get
            {
                // The default is the literal string "58", not a number. It is stored and returned
                // as text, so comparisons must use the string form.
                return GetValue("58", "MandantZahlungTyp2");
            }
            set
            {
                SetValue(value, "MandantZahlungTyp2");
                NotifyStaticPropertyChanged("MandantZahlungTyp2");
            }
        }


        #endregion

        #region RK 2

        /// <summary>
        /// Rk2Name
        /// </summary>
        public static string Rk2Name
        {
            get
            {
                // Revenue group 2's display name defaults to a localized resource. Each group from
                // 2 to 10 has its own resource entry and key.
                return GetValue(Localization.AppSettings.Invoices2, "Rk2Name");
            }
            set
            {
                SetValue(value, "Rk2Name");
                NotifyStaticPropertyChanged("Rk2Name");
            }
        }

        /// <summary>
        /// Rk2ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk2ShowInUmsatzübersicht
        {
            get
            {
                // Groups 2 and 3 default to true for showing in the revenue overview. Groups 4 to
                // 10 default to false.
                return GetValue(true, "Rk2ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk2ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk2ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK3

        /// <summary>
        /// Rk3Name
        /// </summary>
        public static string Rk3Name
        {
            get
            {
                // Group 3's name comes from its own resource entry, Invoices3.
                return GetValue(Localization.AppSettings.Invoices3, "Rk3Name");
            }
            set
            {
                SetValue(value, "Rk3Name");
                NotifyStaticPropertyChanged("Rk3Name");
            }
        }

        /// <summary>
        /// Rk3ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk3ShowInUmsatzübersicht
        {
            get
            {
                // Shown in the revenue overview by default, like group 2.
                return GetValue(true, "Rk3ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk3ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk3ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK4

        /// <summary>
        /// Rk4Name
        /// </summary>
        public static string Rk4Name
        {
            get
            {
                // The name default is Localization.AppSettings.Invoices4.
                return GetValue(Localization.AppSettings.Invoices4, "Rk4Name");
            }
            set
            {
                SetValue(value, "Rk4Name");
                NotifyStaticPropertyChanged("Rk4Name");
            }
        }

        /// <summary>
        /// Rk4ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk4ShowInUmsatzübersicht
        {
            get
            {
                // From group 4 onward the default is false, so these groups stay out of the
                // overview until switched on.
                return GetValue(false, "Rk4ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk4ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk4ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK5

        /// <summary>
        /// Rk5Name
        /// </summary>
        public static string Rk5Name
        {
            get
            {
                // Group 5's name follows the same pattern, using the Invoices5 resource.
                return GetValue(Localization.AppSettings.Invoices5, "Rk5Name");
            }
            set
            {
                SetValue(value, "Rk5Name");
                NotifyStaticPropertyChanged("Rk5Name");
            }
        }

        /// <summary>
        /// Rk5ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk5ShowInUmsatzübersicht
        {
            get
            {
                // Hidden from the overview by default.
                return GetValue(false, "Rk5ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk5ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk5ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK6

        /// <summary>
        /// Rk6Name
        /// </summary>
        public static string Rk6Name
        {
            get
            {
                // Group 6's name default comes from Invoices6.
                return GetValue(Localization.AppSettings.Invoices6, "Rk6Name");
            }
            set
            {
                SetValue(value, "Rk6Name");
                NotifyStaticPropertyChanged("Rk6Name");
            }
        }

        /// <summary>
        /// Rk6ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk6ShowInUmsatzübersicht
        {
            get
            {
                // Hidden by default, like groups 4 to 10.
                return GetValue(false, "Rk6ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk6ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk6ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK7

        /// <summary>
        /// Rk7Name
        /// </summary>
        public static string Rk7Name
        {
            get
            {
                // Group 7's name default comes from Invoices7.
                return GetValue(Localization.AppSettings.Invoices7, "Rk7Name");
            }
            set
            {
                SetValue(value, "Rk7Name");
                NotifyStaticPropertyChanged("Rk7Name");
            }
        }

        /// <summary>
        /// Rk7ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk7ShowInUmsatzübersicht
        {
            get
            {
                // Hidden by default.
                return GetValue(false, "Rk7ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk7ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk7ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK8

        /// <summary>
        /// Rk8Name
        /// </summary>
        public static string Rk8Name
        {
            get
            {
                // Group 8's name default comes from Invoices8.
                return GetValue(Localization.AppSettings.Invoices8, "Rk8Name");
            }
            set
            {
                SetValue(value, "Rk8Name");
                NotifyStaticPropertyChanged("Rk8Name");
            }
        }

        /// <summary>
        /// Rk8ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk8ShowInUmsatzübersicht
        {
            get
            {
                // Hidden by default.
                return GetValue(false, "Rk8ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk8ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk8ShowInUmsatzübersicht");
            }
        }
        #endregion

        #region RK9

        /// <summary>
        /// Rk9Name
        /// </summary>
        public static string Rk9Name
        {
            get
            {
                // Group 9's name default comes from Invoices9.
                return GetValue(Localization.AppSettings.Invoices9, "Rk9Name");
            }
            set
            {
                SetValue(value, "Rk9Name");
                NotifyStaticPropertyChanged("Rk9Name");
            }
        }

        /// <summary>
        /// Rk9ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk9ShowInUmsatzübersicht
        {
            get
            {
                // Hidden by default.
                return GetValue(false, "Rk9ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk9ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk9ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region RK10
  
        /// <summary>
        /// Rk10Name
        /// </summary>
        public static string Rk10Name
        {
            get
            {
                // Group 10 is the last numbered revenue group, with Invoices10 as its name
                // default.
                return GetValue(Localization.AppSettings.Invoices10, "Rk10Name");
            }
            set
            {
                SetValue(value, "Rk10Name");
                NotifyStaticPropertyChanged("Rk10Name");
            }
        }

        /// <summary>
        /// Rk10ShowInUmsatzübersicht
        /// </summary>
        public static bool Rk10ShowInUmsatzübersicht
        {
            get
            {
                // Hidden by default, like the other groups after 3.
                return GetValue(false, "Rk10ShowInUmsatzübersicht");
            }
            set
            {
                SetValue(value, "Rk10ShowInUmsatzübersicht");
                NotifyStaticPropertyChanged("Rk10ShowInUmsatzübersicht");
            }
        }

        #endregion

        #region Mandant 2

        /// <summary>
        /// MandantUid2
        /// </summary>
        public static string MandantUid2
        {
            get
            {
                // The second company's values default to the first company's properties, read at
                // call time. Example: with nothing saved under "MandantUid2", this returns
                // whatever MandantUid returns at that moment, which is either the first company's
                // saved ID or the localized default. Saving a value here ends the inheritance for
                // this field only.
                return GetValue(MandantUid, "MandantUid2");
            }
            set
            {
                SetValue(value, "MandantUid2");
                NotifyStaticPropertyChanged("MandantUid2");
            }
        }

        /// <summary>
        /// MandantSteuernummer2
        /// </summary>
        public static string MandantSteuernummer2
        {
            get
            {
                // Inherits the first company's tax number until this company saves its own.
                return GetValue(MandantSteuernummer, "MandantSteuernummer2");
            }
            set
            {
                SetValue(value, "MandantSteuernummer2");
                NotifyStaticPropertyChanged("MandantSteuernummer2");
            }
        }

        /// <summary>
        /// MandantDatevBerater2
        /// </summary>
        public static string MandantDatevBerater2
        {
            get
            {
                // DatevBerater and DatevMandant are declared in another part of this partial
                // class. The second company inherits them, so it uses the same values as the main
                // setting until it saves its own.
                return GetValue(DatevBerater, "MandantDatevBerater2");
            }
            set
            {
                SetValue(value, "MandantDatevBerater2");
                NotifyStaticPropertyChanged("MandantDatevBerater2");
            }
        }

        /// <summary>
        /// MandantDatevMandant2
        /// </summary>
        public static string MandantDatevMandant2
        {
            get
            {
                // Falls back to DatevMandant in the same way as the Berater value above.
                return GetValue(DatevMandant, "MandantDatevMandant2");
            }
            set
            {
                SetValue(value, "MandantDatevMandant2");
                NotifyStaticPropertyChanged("MandantDatevMandant2");
            }
        }
        /// <summary>
        /// MandantName2
        /// </summary>
        public static string MandantName2
        {
            get
            {
                // Inherits MandantName. Renaming the first company therefore also changes what the
                // second company shows, until MandantName2 is saved. No MandantName2 notification
                // is raised in that case.
                return GetValue(MandantName, "MandantName2");
            }
            set
            {
                SetValue(value, "MandantName2");
                NotifyStaticPropertyChanged("MandantName2");
            }
        }

        /// <summary>
        /// MandantAnschrift2
        /// </summary>
        public static string MandantAnschrift2
        {
            get
            {
                // Inherits the first company's address line.
                return GetValue(MandantAnschrift, "MandantAnschrift2");
            }
            set
            {
                SetValue(value, "MandantAnschrift2");
                NotifyStaticPropertyChanged("MandantAnschrift2");
            }
        }
        /// <summary>
        /// MandantPostfach2
        /// </summary>
        public static string MandantPostfach2
        {
            get
            {
                // Inherits the post box, which is empty unless the first company saved one.
                return GetValue(MandantPostfach, "MandantPostfach2");
            }
            set
            {
                SetValue(value, "MandantPostfach2");
                NotifyStaticPropertyChanged("MandantPostfach2");
            }
        }
        /// <summary>
        /// MandantOrt2
        /// </summary>
        public static string MandantOrt2
        {
            get
            {
                // Example: with MandantOrt saved as "X" and nothing saved under "MandantOrt2",
                // this returns "X". If neither is saved, both return the fixed town literal.
                return GetValue(MandantOrt, "MandantOrt2");
            }
            set
            {
                SetValue(value, "MandantOrt2");
                NotifyStaticPropertyChanged("MandantOrt2");
            }
        }

        /// <summary>
        /// MandantPlz2
        /// </summary>
        public static string MandantPlz2
        {
            get
            {
                // Inherits the postal code as a string, so leading zeros are kept.
                return GetValue(MandantPlz, "MandantPlz2");
            }
            set
            {
                SetValue(value, "MandantPlz2");
                NotifyStaticPropertyChanged("MandantPlz2");
            }
        }

        /// <summary>
        /// MandantLand2
        /// </summary>
        public static string MandantLand2
        {
            get
            {
                // Inherits the country, which ends in a localized resource when neither company
                // has saved one.
                return GetValue(MandantLand, "MandantLand2");
            }
            set
            {
                SetValue(value, "MandantLand2");
                NotifyStaticPropertyChanged("MandantLand2");
            }
        }

        /// <summary>
        /// MandantTelefon2
        /// </summary>
        public static string MandantTelefon2
        {
            get
            {
                // Inherits the first company's phone number.
                return GetValue(MandantTelefon, "MandantTelefon2");
            }
            set
            {
                SetValue(value, "MandantTelefon2");
                NotifyStaticPropertyChanged("MandantTelefon2");
            }
        }

        /// <summary>
        /// MandantEmail2
        /// </summary>
        public static string MandantEmail2
        {
            get
            {
                // Inherits the first company's e-mail.
                return GetValue(MandantEmail, "MandantEmail2");
            }
            set
            {
                SetValue(value, "MandantEmail2");
                NotifyStaticPropertyChanged("MandantEmail2");
            }
        }

        /// <summary>
        /// MandantElectronicAddress2
        /// </summary>
        public static string MandantElectronicAddress2
        {
            get
            {
                // Falls back along a chain: MandantElectronicAddress2 to MandantElectronicAddress
                // to MandantEmail to the literal. All three getters run on every read, because
                // each default argument is evaluated before GetValue is called. Note that
                // MandantEmail2 is not in this chain.
                return GetValue(MandantElectronicAddress, "MandantElectronicAddress2");
            }
            set
            {
                SetValue(value, "MandantElectronicAddress2");
                NotifyStaticPropertyChanged("MandantElectronicAddress2");
            }
        }


        /// <summary>
        /// MandantGlobalID2
        /// </summary>
        public static string MandantGlobalID2
        {
            get
            {
                // Unlike its neighbours, this does not inherit MandantGlobalID. It defaults to
                // null, so the second company has no global ID unless one is saved for it.
                return GetValue(default(string), "MandantGlobalID2");
            }
            set
            {
                SetValue(value, "MandantGlobalID2");
                NotifyStaticPropertyChanged("MandantGlobalID2");
            }
        }

        /// <summary>
        /// MandantGlobalIDSchema2
        /// </summary>
        public static string MandantGlobalIDSchema2
        {
            get
            {
                // The scheme also defaults to null and does not inherit MandantGlobalIDSchema.
                return GetValue(default(string), "MandantGlobalIDSchema2");
            }
            set
            {
                SetValue(value, "MandantGlobalIDSchema2");
                NotifyStaticPropertyChanged("MandantGlobalIDSchema2");
            }
        }

        /// <summary>
        /// MandantKontakt2
        /// </summary>
        public static string MandantKontakt2
        {
            get
            {
                // Inherits the first company's contact name.
                return GetValue(MandantKontakt, "MandantKontakt2");
            }
            set
            {
                SetValue(value, "MandantKontakt2");
                NotifyStaticPropertyChanged("MandantKontakt2");
            }
        }

        /// <summary>
        /// MandantKontoInhaber2
        /// </summary>
        public static string MandantKontoInhaber2
        {
            get
            {
                // Inherits the first company's account holder.
                return GetValue(MandantKontoInhaber, "MandantKontoInhaber2");
            }
            set
            {
                SetValue(value, "MandantKontoInhaber2");
                NotifyStaticPropertyChanged("MandantKontoInhaber2");
            }
        }

        /// <summary>
        /// MandantKuerzel2
        /// </summary>
        public static string MandantKuerzel2
        {
            get
            {
                // Inherits the first company's abbreviation.
                return GetValue(MandantKuerzel, "MandantKuerzel2");
            }
            set
            {
                SetValue(value, "MandantKuerzel2");
                NotifyStaticPropertyChanged("MandantKuerzel2");
            }
        }

        /// <summary>
        /// MandantIban2
        /// </summary>
        public static string MandantIban2
        {
            get
            {
                // Inherits the first company's IBAN, so until a separate one is saved both
                // companies show the same bank account.
                return GetValue(MandantIban, "MandantIban2");
            }
            set
            {
                SetValue(value, "MandantIban2");
                NotifyStaticPropertyChanged("MandantIban2");
            }
        }

        /// <summary>
        /// MandantBankName2
        /// </summary>
        public static string MandantBankName2
        {
            get
            {
                // Inherits the first company's bank name.
                return GetValue(MandantBankName, "MandantBankName2");
            }
            set
            {
                SetValue(value, "MandantBankName2");
                NotifyStaticPropertyChanged("MandantBankName2");
            }
        }


        /// <summary>
        /// MandantBic2
        /// </summary>
        public static string MandantBic2
        {
            get
            {
                // Inherits the first company's BIC. It should be kept in step with MandantIban2.
                return GetValue(MandantBic, "MandantBic2");
            }
            set
            {
                SetValue(value, "MandantBic2");
                NotifyStaticPropertyChanged("MandantBic2");
            }
        }

        /// <summary>
        /// MandantLieferantennummer2
        /// </summary>
        public static string MandantLieferantennummer2
        {
            get
            {
                // Inherits the first company's supplier number.
                return GetValue(MandantLieferantennummer, "MandantLieferantennummer2");
            }
            set
            {
                SetValue(value, "MandantLieferantennummer2");
                NotifyStaticPropertyChanged("MandantLieferantennummer2");
            }
        }

        /// <summary>
        /// MandantIncludeNote2
        /// </summary>
        public static string MandantIncludeNote2
        {
            get
            {
                // This field and the two after it have no first-company counterpart in this class
                // and default to an empty string.
                return GetValue(string.Empty, "MandantIncludeNote2");
            }
            set
            {
                SetValue(value, "MandantIncludeNote2");
                NotifyStaticPropertyChanged("MandantIncludeNote2");
            }
        }

        /// <summary>
        /// MandantBBGPartnernummer2
        /// </summary>
        public static string MandantBBGPartnernummer2
        {
            get
            {
                // Defaults to an empty string, with no inheritance.
                return GetValue(string.Empty, "MandantBBGPartnernummer2");
            }
            set
            {
                SetValue(value, "MandantBBGPartnernummer2");
                NotifyStaticPropertyChanged("MandantBBGPartnernummer2");
            }
        }

        /// <summary>
        /// MandantFiliale2
        /// </summary>
        public static string MandantFiliale2
        {
            get
            {
                // Defaults to an empty string, with no inheritance.
                return GetValue(string.Empty, "MandantFiliale2");
            }
            set
            {
                SetValue(value, "MandantFiliale2");
                NotifyStaticPropertyChanged("MandantFiliale2");
            }
        }


        /// <summary>
        /// MandantZahlungTyp3
        /// </summary>
        public static string MandantZahlungTyp3
        {
            get
            {
                // Although it sits in the second company's region, its key and name end in 3. It
                // uses the same "58" literal default as MandantZahlungTyp2 but does not read that
                // property, so saving one never changes what the other returns.
                return GetValue("58", "MandantZahlungTyp3");
            }
            set
            {
                SetValue(value, "MandantZahlungTyp3");
                NotifyStaticPropertyChanged("MandantZahlungTyp3");
            }
        }

        #endregion

        #region Order3

        /// <summary>
        /// MandantUid3
        /// </summary>
        public static string MandantUid3
        {
            get
            {
                // The third company falls back to the first company, not the second. Example: with
                // MandantUid2 saved as "B" and nothing saved under "MandantUid3", this returns
                // MandantUid, not "B".
                return GetValue(MandantUid, "MandantUid3");
            }
            set
            {
                SetValue(value, "MandantUid3");
                NotifyStaticPropertyChanged("MandantUid3");
            }
        }

        /// <summary>
        /// MandantSteuernummer3
        /// </summary>
        public static string MandantSteuernummer3
        {
            get
            {
                // Inherits the first company's tax number, skipping MandantSteuernummer2.
                return GetValue(MandantSteuernummer, "MandantSteuernummer3");
            }
            set
            {
                SetValue(value, "MandantSteuernummer3");
                NotifyStaticPropertyChanged("MandantSteuernummer3");
            }
        }

        /// <summary>
        /// MandantDatevBerater3
        /// </summary>
        public static string MandantDatevBerater3
        {
            get
            {
                // Falls back to the shared DatevBerater value, as the second company does.
                return GetValue(DatevBerater, "MandantDatevBerater3");
            }
            set
            {
                SetValue(value, "MandantDatevBerater3");
                NotifyStaticPropertyChanged("MandantDatevBerater3");
            }
        }

        /// <summary>
        /// MandantDatevMandant3
        /// </summary>
        public static string MandantDatevMandant3
        {
            get
            {
                // Falls back to the shared DatevMandant value.
                return GetValue(DatevMandant, "MandantDatevMandant3");
            }
            set
            {
                SetValue(value, "MandantDatevMandant3");
                NotifyStaticPropertyChanged("MandantDatevMandant3");
            }
        }
        /// <summary>
        /// MandantName3
        /// </summary>
        public static string MandantName3
        {
            get
            {
                // Inherits MandantName, so an unsaved third company shows the first company's name
                // even when the second has its own.
                return GetValue(MandantName, "MandantName3");
            }
            set
            {
                SetValue(value, "MandantName3");
                NotifyStaticPropertyChanged("MandantName3");
            }
        }

        /// <summary>
        /// MandantAnschrift3
        /// </summary>
        public static string MandantAnschrift3
        {
            get
            {
                // Inherits the first company's address line.
                return GetValue(MandantAnschrift, "MandantAnschrift3");
            }
            set
            {
                SetValue(value, "MandantAnschrift3");
                NotifyStaticPropertyChanged("MandantAnschrift3");
            }
        }
        /// <summary>
        /// MandantPostfach3
        /// </summary>
        public static string MandantPostfach3
        {
            get
            {
                // Inherits the first company's post box.
                return GetValue(MandantPostfach, "MandantPostfach3");
            }
            set
            {
                SetValue(value, "MandantPostfach3");
                NotifyStaticPropertyChanged("MandantPostfach3");
            }
        }
        /// <summary>
        /// MandantOrt3
        /// </summary>
        public static string MandantOrt3
        {
            get
            {
                // Example: MandantOrt "X", MandantOrt2 "Y", nothing saved for company 3. This
                // returns "X", because the fallback is MandantOrt.
                return GetValue(MandantOrt, "MandantOrt3");
            }
            set
            {
                SetValue(value, "MandantOrt3");
                NotifyStaticPropertyChanged("MandantOrt3");
            }
        }

        /// <summary>
        /// MandantPlz3
        /// </summary>
        public static string MandantPlz3
        {
            get
            {
                // Inherits the first company's postal code, kept as a string. No further
                // third-company fields are defined here.
                return GetValue(MandantPlz, "MandantPlz3");
            }
            set
            {
                SetValue(value, "MandantPlz3");
                NotifyStaticPropertyChanged("MandantPlz3");
            }
        }
        #endregion
    }
}
