/*
 * Static settings properties for three numbered company profiles, suffixed 8, 9 and 10, and for
 * thirty-seven VAT rate slots. Each property is a thin wrapper that reads through GetValue and
 * writes through SetValue under a string key spelled like the property itself. Most profile
 * getters pass the matching base property as the default argument, which C# evaluates afresh on
 * every read, so an unsaved profile field follows later edits to the base. A few fields instead
 * default to null, an empty string or a fixed literal, and these never inherit. Every setter
 * stores first and then raises a static change notification, and rate setters also raise UstListe
 * and StandardUstIndex.
 */
using System.Runtime.CompilerServices;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        /// <summary>
        /// Profile 8's address fields start here. Each getter in this group hands GetValue the
        /// same-named base field as its default, so with MandantAnschrift holding a street and
        /// nothing saved under MandantAnschrift8, this property reads that street.
        /// </summary>
        public static string MandantAnschrift8
        {
            // MandantAnschrift is read before GetValue is entered, on every get. So each read of
            // this property also costs a full read of the base property, lookup included, even
            // when a profile value is already saved.
            get => GetValue(MandantAnschrift, "MandantAnschrift8");
            set
            {
                // Storing comes before notifying, so a handler that reacts to the change and reads
                // MandantAnschrift8 back gets the value just written. Swapping the two lines would
                // hand it the previous one.
                SetValue(value, "MandantAnschrift8");
                // Raised on every assignment, even one that writes back the value already held,
                // since the setter compares nothing before calling.
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The key is a string literal that only matches the property name, and nothing ties the
        /// two together. Renaming the property leaves the key untouched, and changing the literal
        /// leaves earlier saved values under the old key, where this property no longer reads them.
        /// </summary>
        public static string MandantPostfach8
        {
            get => GetValue(MandantPostfach, "MandantPostfach8");
            set
            {
                SetValue(value, "MandantPostfach8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Trace: with MandantOrt at 'Berlin' and nothing saved for profile 8, this reads 'Berlin'.
        /// After MandantOrt8 = 'Hamburg' it reads 'Hamburg', whatever MandantOrt later becomes.
        /// </summary>
        public static string MandantOrt8
        {
            get => GetValue(MandantOrt, "MandantOrt8");
            set
            {
                SetValue(value, "MandantOrt8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Postal codes stay strings here and in the base field, so a code such as '01234' keeps
        /// its leading zero both when inherited and when saved for the profile.
        /// </summary>
        public static string MandantPlz8
        {
            get => GetValue(MandantPlz, "MandantPlz8");
            set
            {
                SetValue(value, "MandantPlz8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantLand8
        {
            // The base value is passed on exactly as read; this getter makes no check of it for
            // null or empty before using it as the default.
            get => GetValue(MandantLand, "MandantLand8");
            set
            {
                SetValue(value, "MandantLand8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantTelefon8
        {
            get => GetValue(MandantTelefon, "MandantTelefon8");
            set
            {
                SetValue(value, "MandantTelefon8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Inherits only from MandantEmail. MandantElectronicAddress8 below draws on its own base
        /// field, so setting the base email fills this property and leaves that one alone.
        /// </summary>
        public static string MandantEmail8
        {
            get => GetValue(MandantEmail, "MandantEmail8");
            set
            {
                SetValue(value, "MandantEmail8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantElectronicAddress8
        {
            get => GetValue(MandantElectronicAddress, "MandantElectronicAddress8");
            set
            {
                SetValue(value, "MandantElectronicAddress8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Profile 8's global identifier has no base property behind it. With nothing saved it
        /// reads null, and no change to the base company data ever shows up here.
        /// </summary>
        public static string MandantGlobalID8
        {
            // A bare null literal carries no type, so the cast is what lets this call settle on
            // string as its value type. The same cast appears wherever a null default is used
            // below.
            get => GetValue((string)null, "MandantGlobalID8");
            set
            {
                SetValue(value, "MandantGlobalID8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Stored and notified apart from MandantGlobalID8, so one of the pair can hold a value
        /// while the other still reads null. Callers using both have to allow for that mix.
        /// </summary>
        public static string MandantGlobalIDSchema8
        {
            get => GetValue((string)null, "MandantGlobalIDSchema8");
            set
            {
                SetValue(value, "MandantGlobalIDSchema8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKontakt8
        {
            get => GetValue(MandantKontakt, "MandantKontakt8");
            set
            {
                SetValue(value, "MandantKontakt8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The account holder inherits separately from the bank fields below, so a profile can show
        /// its own holder name beside the base IBAN until those are written too.
        /// </summary>
        public static string MandantKontoInhaber8
        {
            get => GetValue(MandantKontoInhaber, "MandantKontoInhaber8");
            set
            {
                SetValue(value, "MandantKontoInhaber8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKuerzel8
        {
            get => GetValue(MandantKuerzel, "MandantKuerzel8");
            set
            {
                SetValue(value, "MandantKuerzel8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The bank fields inherit one at a time. Writing only MandantIban8 leaves MandantBankName8
        /// and MandantBic8 reading the base bank, so profile 8 can combine its own IBAN with the
        /// base BIC.
        /// </summary>
        public static string MandantIban8
        {
            get => GetValue(MandantIban, "MandantIban8");
            set
            {
                SetValue(value, "MandantIban8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBankName8
        {
            get => GetValue(MandantBankName, "MandantBankName8");
            set
            {
                SetValue(value, "MandantBankName8");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBic8
        {
            get => GetValue(MandantBic, "MandantBic8");
            set
            {
                SetValue(value, "MandantBic8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Inherits from MandantLieferantennummer. A profile that needs a different number must
        /// have it written here, since an unsaved one repeats the base value.
        /// </summary>
        public static string MandantLieferantennummer8
        {
            get => GetValue(MandantLieferantennummer, "MandantLieferantennummer8");
            set
            {
                SetValue(value, "MandantLieferantennummer8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// From here to the end of profile 8 the defaults are string.Empty, not null as for the
        /// global ID pair. On a fresh profile a check against null is false here but true there,
        /// while string.IsNullOrEmpty treats both alike.
        /// </summary>
        public static string MandantIncludeNote8
        {
            get => GetValue(string.Empty, "MandantIncludeNote8");
            set
            {
                SetValue(value, "MandantIncludeNote8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Nothing from the base company data reaches this field; the empty default holds until a
        /// value is saved under MandantBBGPartnernummer8.
        /// </summary>
        public static string MandantBBGPartnernummer8
        {
            get => GetValue(string.Empty, "MandantBBGPartnernummer8");
            set
            {
                SetValue(value, "MandantBBGPartnernummer8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Last field of profile 8. A field added to the profiles needs a property with its own key
        /// in each of 8, 9 and 10, as nothing here creates them.
        /// </summary>
        public static string MandantFiliale8
        {
            get => GetValue(string.Empty, "MandantFiliale8");
            set
            {
                SetValue(value, "MandantFiliale8");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Profile 9 begins with its payment type, whose default is the literal "58" rather than a
        /// base property. Edits to the base company data never reach it, and profiles 9 and 10 both
        /// read that same text until one is saved.
        /// </summary>
        public static string MandantZahlungTyp9
        {
            // The default is text, so a comparison with another string needs the exact characters:
            // '58' does not equal '058' or '58 '. Any numeric use means parsing on the caller's
            // side.
            get => GetValue("58", "MandantZahlungTyp9");
            set
            {
                SetValue(value, "MandantZahlungTyp9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Tax identifiers inherit field by field. Writing MandantUid9 leaves MandantSteuernummer9
        /// still reading MandantSteuernummer, so the two can come from different sources at once.
        /// </summary>
        public static string MandantUid9
        {
            get => GetValue(MandantUid, "MandantUid9");
            set
            {
                SetValue(value, "MandantUid9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantSteuernummer9
        {
            get => GetValue(MandantSteuernummer, "MandantSteuernummer9");
            set
            {
                SetValue(value, "MandantSteuernummer9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The source here is DatevBerater, which lacks the Mandant prefix the other sources carry.
        /// A search for MandantDatevBerater finds only the profile copies, never this base field.
        /// </summary>
        public static string MandantDatevBerater9
        {
            get => GetValue(DatevBerater, "MandantDatevBerater9");
            set
            {
                SetValue(value, "MandantDatevBerater9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// DatevMandant is the base here, and DatevBerater and DatevMandant each inherit and save
        /// independently of the other.
        /// </summary>
        public static string MandantDatevMandant9
        {
            get => GetValue(DatevMandant, "MandantDatevMandant9");
            set
            {
                SetValue(value, "MandantDatevMandant9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Until this is written, profile 9 and the base company show the same name, and both
        /// change together when MandantName changes.
        /// </summary>
        public static string MandantName9
        {
            // Trace: MandantName at 'Muster GmbH' with nothing saved makes this read 'Muster
            // GmbH'. Setting MandantName to 'Beispiel AG' later changes it too, since the default
            // is read anew.
            get => GetValue(MandantName, "MandantName9");
            set
            {
                SetValue(value, "MandantName9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Profile 9's address fields repeat profile 8's pattern field for field. Their keys end in
        /// 9, distinct from profile 8's keys ending in 8.
        /// </summary>
        public static string MandantAnschrift9
        {
            get => GetValue(MandantAnschrift, "MandantAnschrift9");
            set
            {
                SetValue(value, "MandantAnschrift9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantPostfach9
        {
            get => GetValue(MandantPostfach, "MandantPostfach9");
            set
            {
                SetValue(value, "MandantPostfach9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantOrt9
        {
            get => GetValue(MandantOrt, "MandantOrt9");
            set
            {
                SetValue(value, "MandantOrt9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantPlz9
        {
            get => GetValue(MandantPlz, "MandantPlz9");
            set
            {
                SetValue(value, "MandantPlz9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantLand9
        {
            get => GetValue(MandantLand, "MandantLand9");
            set
            {
                SetValue(value, "MandantLand9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantTelefon9
        {
            get => GetValue(MandantTelefon, "MandantTelefon9");
            set
            {
                SetValue(value, "MandantTelefon9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantEmail9
        {
            get => GetValue(MandantEmail, "MandantEmail9");
            set
            {
                SetValue(value, "MandantEmail9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantElectronicAddress9
        {
            get => GetValue(MandantElectronicAddress, "MandantElectronicAddress9");
            set
            {
                SetValue(value, "MandantElectronicAddress9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Null default again, with the cast fixing the value type. Profile 9's global identifier
        /// is independent of profile 8's and of any base field.
        /// </summary>
        public static string MandantGlobalID9
        {
            get => GetValue((string)null, "MandantGlobalID9");
            set
            {
                SetValue(value, "MandantGlobalID9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantGlobalIDSchema9
        {
            get => GetValue((string)null, "MandantGlobalIDSchema9");
            set
            {
                SetValue(value, "MandantGlobalIDSchema9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKontakt9
        {
            get => GetValue(MandantKontakt, "MandantKontakt9");
            set
            {
                SetValue(value, "MandantKontakt9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKontoInhaber9
        {
            get => GetValue(MandantKontoInhaber, "MandantKontoInhaber9");
            set
            {
                SetValue(value, "MandantKontoInhaber9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKuerzel9
        {
            get => GetValue(MandantKuerzel, "MandantKuerzel9");
            set
            {
                SetValue(value, "MandantKuerzel9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Writing MandantIban9 does not touch MandantIban8 or MandantIban10, as each uses its own
        /// key. A base IBAN change still reaches every profile that has not saved its own.
        /// </summary>
        public static string MandantIban9
        {
            get => GetValue(MandantIban, "MandantIban9");
            set
            {
                SetValue(value, "MandantIban9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBankName9
        {
            get => GetValue(MandantBankName, "MandantBankName9");
            set
            {
                SetValue(value, "MandantBankName9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBic9
        {
            get => GetValue(MandantBic, "MandantBic9");
            set
            {
                SetValue(value, "MandantBic9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantLieferantennummer9
        {
            get => GetValue(MandantLieferantennummer, "MandantLieferantennummer9");
            set
            {
                SetValue(value, "MandantLieferantennummer9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Empty-string default like profile 8's, so a caller testing this against null on a fresh
        /// profile gets false.
        /// </summary>
        public static string MandantIncludeNote9
        {
            get => GetValue(string.Empty, "MandantIncludeNote9");
            set
            {
                SetValue(value, "MandantIncludeNote9");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBBGPartnernummer9
        {
            get => GetValue(string.Empty, "MandantBBGPartnernummer9");
            set
            {
                SetValue(value, "MandantBBGPartnernummer9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Last field of profile 9. Profile 10 below repeats the same fields, defaults and key
        /// scheme with the suffix 10.
        /// </summary>
        public static string MandantFiliale9
        {
            get => GetValue(string.Empty, "MandantFiliale9");
            set
            {
                SetValue(value, "MandantFiliale9");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Profile 10 also starts from the literal "58", not from profile 9's saved value, so the
        /// payment types of the two profiles are set separately.
        /// </summary>
        public static string MandantZahlungTyp10
        {
            get => GetValue("58", "MandantZahlungTyp10");
            set
            {
                SetValue(value, "MandantZahlungTyp10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantUid10
        {
            get => GetValue(MandantUid, "MandantUid10");
            set
            {
                SetValue(value, "MandantUid10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantSteuernummer10
        {
            get => GetValue(MandantSteuernummer, "MandantSteuernummer10");
            set
            {
                SetValue(value, "MandantSteuernummer10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// As in profile 9, the Datev pair falls back to DatevBerater and DatevMandant, the
        /// unprefixed base fields.
        /// </summary>
        public static string MandantDatevBerater10
        {
            get => GetValue(DatevBerater, "MandantDatevBerater10");
            set
            {
                SetValue(value, "MandantDatevBerater10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantDatevMandant10
        {
            get => GetValue(DatevMandant, "MandantDatevMandant10");
            set
            {
                SetValue(value, "MandantDatevMandant10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantName10
        {
            get => GetValue(MandantName, "MandantName10");
            set
            {
                SetValue(value, "MandantName10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Trace: with nothing saved under MandantAnschrift10 but a value saved under
        /// MandantAnschrift9, this reads MandantAnschrift, not profile 9's address. Profiles
        /// inherit only from the base fields, never from each other.
        /// </summary>
        public static string MandantAnschrift10
        {
            get => GetValue(MandantAnschrift, "MandantAnschrift10");
            set
            {
                SetValue(value, "MandantAnschrift10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantPostfach10
        {
            get => GetValue(MandantPostfach, "MandantPostfach10");
            set
            {
                SetValue(value, "MandantPostfach10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantOrt10
        {
            get => GetValue(MandantOrt, "MandantOrt10");
            set
            {
                SetValue(value, "MandantOrt10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantPlz10
        {
            get => GetValue(MandantPlz, "MandantPlz10");
            set
            {
                SetValue(value, "MandantPlz10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Like every inherited string here, the country carries whatever format the base field
        /// holds; this getter applies no conversion on the way through.
        /// </summary>
        public static string MandantLand10
        {
            get => GetValue(MandantLand, "MandantLand10");
            set
            {
                SetValue(value, "MandantLand10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantTelefon10
        {
            get => GetValue(MandantTelefon, "MandantTelefon10");
            set
            {
                SetValue(value, "MandantTelefon10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantEmail10
        {
            get => GetValue(MandantEmail, "MandantEmail10");
            set
            {
                SetValue(value, "MandantEmail10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantElectronicAddress10
        {
            get => GetValue(MandantElectronicAddress, "MandantElectronicAddress10");
            set
            {
                SetValue(value, "MandantElectronicAddress10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Reads null on an unsaved profile, so string operations on the result need a null check
        /// first. For example, MandantGlobalID10.Length throws on a fresh profile.
        /// </summary>
        public static string MandantGlobalID10
        {
            get => GetValue((string)null, "MandantGlobalID10");
            set
            {
                SetValue(value, "MandantGlobalID10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantGlobalIDSchema10
        {
            get => GetValue((string)null, "MandantGlobalIDSchema10");
            set
            {
                SetValue(value, "MandantGlobalIDSchema10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKontakt10
        {
            get => GetValue(MandantKontakt, "MandantKontakt10");
            set
            {
                SetValue(value, "MandantKontakt10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKontoInhaber10
        {
            get => GetValue(MandantKontoInhaber, "MandantKontoInhaber10");
            set
            {
                SetValue(value, "MandantKontoInhaber10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantKuerzel10
        {
            get => GetValue(MandantKuerzel, "MandantKuerzel10");
            set
            {
                SetValue(value, "MandantKuerzel10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// IBAN, bank name and BIC of profile 10 are separate keys again, so a partial save mixes
        /// profile and base values.
        /// </summary>
        public static string MandantIban10
        {
            get => GetValue(MandantIban, "MandantIban10");
            set
            {
                SetValue(value, "MandantIban10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBankName10
        {
            get => GetValue(MandantBankName, "MandantBankName10");
            set
            {
                SetValue(value, "MandantBankName10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBic10
        {
            get => GetValue(MandantBic, "MandantBic10");
            set
            {
                SetValue(value, "MandantBic10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantLieferantennummer10
        {
            get => GetValue(MandantLieferantennummer, "MandantLieferantennummer10");
            set
            {
                SetValue(value, "MandantLieferantennummer10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantIncludeNote10
        {
            get => GetValue(string.Empty, "MandantIncludeNote10");
            set
            {
                SetValue(value, "MandantIncludeNote10");
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantBBGPartnernummer10
        {
            get => GetValue(string.Empty, "MandantBBGPartnernummer10");
            set
            {
                SetValue(value, "MandantBBGPartnernummer10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Final profile field in this group; the VAT rate slots begin after it.
        /// </summary>
        public static string MandantFiliale10
        {
            get => GetValue(string.Empty, "MandantFiliale10");
            set
            {
                SetValue(value, "MandantFiliale10");
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// First rate slot, with default 0m, so an unsaved Ust1 reads 0 rather than null. The
        /// property type is nullable, so null can still be assigned and handed to SetValue.
        /// </summary>
        public static decimal? Ust1
        {
            // Without the cast, 0m alone would make the default a plain decimal; casting keeps the
            // default in line with the property's decimal? type.
            get => GetValue((decimal?)0m, "Ust1");
            set
            {
                // Write first, then three notifications: the slot itself, then UstListe and
                // StandardUstIndex. Anything bound to those two names therefore re-reads after any
                // single rate changes.
                SetValue(value, "Ust1");
                NotifyStaticPropertyChanged();
                // Changing Ust1 from 0 to 0.05m raises three change events, one per name, in this
                // order.
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// The default 0.07m is a fraction, not a percentage: it reads as 0.07, so tax on 100.00
        /// comes out as 100.00 * 0.07 = 7.00 with no division by 100.
        /// </summary>
        public static decimal? Ust2
        {
            get => GetValue((decimal?)(0.07m), "Ust2");
            set
            {
                SetValue(value, "Ust2");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Default 0.19m, so on 250.00 the tax works out at 250.00 * 0.19 = 47.50. Of the first
        /// three slots, only Ust2 and Ust3 start above zero.
        /// </summary>
        public static decimal? Ust3
        {
            get => GetValue((decimal?)(0.19m), "Ust3");
            set
            {
                SetValue(value, "Ust3");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// From here on every slot defaults to null, not 0. A null slot and Ust1's zero differ to
        /// anything testing HasValue.
        /// </summary>
        public static decimal? Ust4
        {
            // The (decimal?)null cast gives the literal a type; without it the call could not
            // settle on decimal? as the value type.
            get => GetValue((decimal?)null, "Ust4");
            set
            {
                SetValue(value, "Ust4");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust5
        {
            get => GetValue((decimal?)null, "Ust5");
            set
            {
                SetValue(value, "Ust5");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust6
        {
            get => GetValue((decimal?)null, "Ust6");
            set
            {
                SetValue(value, "Ust6");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// The slot number exists only in the property name and the key literal. This code keeps no
        /// array or index over the slots, so Ust7 is reached only by its name.
        /// </summary>
        public static decimal? Ust7
        {
            get => GetValue((decimal?)null, "Ust7");
            set
            {
                SetValue(value, "Ust7");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust8
        {
            get => GetValue((decimal?)null, "Ust8");
            set
            {
                SetValue(value, "Ust8");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust9
        {
            get => GetValue((decimal?)null, "Ust9");
            set
            {
                SetValue(value, "Ust9");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Assigning the value a slot already holds still calls SetValue and raises all three
        /// notifications. As a result, bindings on UstListe and StandardUstIndex re-read even
        /// though nothing changed.
        /// </summary>
        public static decimal? Ust10
        {
            get => GetValue((decimal?)null, "Ust10");
            set
            {
                SetValue(value, "Ust10");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust11
        {
            get => GetValue((decimal?)null, "Ust11");
            set
            {
                SetValue(value, "Ust11");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust12
        {
            get => GetValue((decimal?)null, "Ust12");
            set
            {
                SetValue(value, "Ust12");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Slots are independent, so two slots may hold the same rate, for example Ust4 and Ust13
        /// both at 0.19m. Nothing here prevents or merges duplicates.
        /// </summary>
        public static decimal? Ust13
        {
            get => GetValue((decimal?)null, "Ust13");
            set
            {
                SetValue(value, "Ust13");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust14
        {
            get => GetValue((decimal?)null, "Ust14");
            set
            {
                SetValue(value, "Ust14");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust15
        {
            get => GetValue((decimal?)null, "Ust15");
            set
            {
                SetValue(value, "Ust15");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust16
        {
            get => GetValue((decimal?)null, "Ust16");
            set
            {
                SetValue(value, "Ust16");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust17
        {
            get => GetValue((decimal?)null, "Ust17");
            set
            {
                SetValue(value, "Ust17");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Values are not range-checked on the way in. A negative rate, or one above 1 such as 19m
        /// meant as 19 percent, passes straight to SetValue.
        /// </summary>
        public static decimal? Ust18
        {
            get => GetValue((decimal?)null, "Ust18");
            set
            {
                SetValue(value, "Ust18");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust19
        {
            get => GetValue((decimal?)null, "Ust19");
            set
            {
                SetValue(value, "Ust19");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust20
        {
            get => GetValue((decimal?)null, "Ust20");
            set
            {
                SetValue(value, "Ust20");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust21
        {
            get => GetValue((decimal?)null, "Ust21");
            set
            {
                SetValue(value, "Ust21");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust22
        {
            get => GetValue((decimal?)null, "Ust22");
            set
            {
                SetValue(value, "Ust22");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Every slot uses the same three-call setter. Leaving out either extra notification in a
        /// new or edited slot would let UstListe or StandardUstIndex show stale data after that
        /// slot changes.
        /// </summary>
        public static decimal? Ust23
        {
            get => GetValue((decimal?)null, "Ust23");
            set
            {
                SetValue(value, "Ust23");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust24
        {
            get => GetValue((decimal?)null, "Ust24");
            set
            {
                SetValue(value, "Ust24");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust25
        {
            get => GetValue((decimal?)null, "Ust25");
            set
            {
                SetValue(value, "Ust25");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust26
        {
            get => GetValue((decimal?)null, "Ust26");
            set
            {
                SetValue(value, "Ust26");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust27
        {
            get => GetValue((decimal?)null, "Ust27");
            set
            {
                SetValue(value, "Ust27");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// decimal keeps the rate exact: 0.07m stays 0.07, with none of the binary rounding a
        /// double would add.
        /// </summary>
        public static decimal? Ust28
        {
            get => GetValue((decimal?)null, "Ust28");
            set
            {
                SetValue(value, "Ust28");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust29
        {
            get => GetValue((decimal?)null, "Ust29");
            set
            {
                SetValue(value, "Ust29");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust30
        {
            get => GetValue((decimal?)null, "Ust30");
            set
            {
                SetValue(value, "Ust30");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust31
        {
            get => GetValue((decimal?)null, "Ust31");
            set
            {
                SetValue(value, "Ust31");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust32
        {
            get => GetValue((decimal?)null, "Ust32");
            set
            {
                SetValue(value, "Ust32");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust33
        {
            get => GetValue((decimal?)null, "Ust33");
            set
            {
                SetValue(value, "Ust33");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust34
        {
            get => GetValue((decimal?)null, "Ust34");
            set
            {
                SetValue(value, "Ust34");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust35
        {
            get => GetValue((decimal?)null, "Ust35");
            set
            {
                SetValue(value, "Ust35");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        public static decimal? Ust36
        {
            get => GetValue((decimal?)null, "Ust36");
            set
            {
                SetValue(value, "Ust36");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Last slot. A thirty-eighth rate needs a new property with its own key and the same three
        /// notification calls, since nothing here loops over the slots.
        /// </summary>
        public static decimal? Ust37
        {
            get => GetValue((decimal?)null, "Ust37");
            set
            {
                SetValue(value, "Ust37");
                NotifyStaticPropertyChanged();
                NotifyStaticPropertyChanged("UstListe");
                // StandardUstIndex is raised after UstListe on every rate write, so a handler for
                // the index runs after the list has already been notified.
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }
    }
}
