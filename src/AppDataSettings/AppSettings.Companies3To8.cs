/*
 * Exposes numbered alternative sets of company master data as static string properties, with the
 * same fields repeated under a trailing set digit from 3 to 8. Every getter passes GetValue a
 * fallback: the matching global property such as MandantIban, a typed null, an empty string, or
 * the literal "58". Because that fallback expression is evaluated on every read, an entry that was
 * never set follows the global value as it changes. Every setter stores through SetValue first and
 * only then calls NotifyStaticPropertyChanged, so anything reacting to the notification reads the
 * newly stored value.
 */
using System.Windows;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        #region Global Mandant Settings

        /// <summary>
        /// Each numbered property repeats one fixed shape: a getter that names its fallback and a
        /// setter that stores, then notifies. Copying a property into a new set means changing only
        /// the digit and keeping the fallback of the same field, or the new entry will fall back to
        /// the wrong company value.
        /// </summary>
        public static string MandantLand3
        {
            // MandantLand is read anew each time this getter runs, not captured once. For example,
            // if the global country is "DE" and MandantLand3 was never assigned, a read gives
            // "DE"; after the global value becomes "AT", the next read gives "AT". After
            // MandantLand3 is assigned, the stored value wins regardless of later global changes.
            get { return GetValue(MandantLand); }
            set
            {
                // The value is handed on unchanged: no trimming, upper-casing or format check
                // happens in this setter, so null and empty strings reach SetValue as given.
                SetValue(value);
                // Runs after SetValue so that a listener re-reading MandantLand3 sees the new
                // value rather than the old one. It fires on every assignment, even when the same
                // text is written again, so bound controls refresh each time. If SetValue throws,
                // this line is skipped and no change is announced.
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global MandantTelefon. Set 3 keeps its own telephone number only once
        /// something is assigned here.
        /// </summary>
        public static string MandantTelefon3
        {
            get { return GetValue(MandantTelefon); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The e-mail entry of set 3 falls back to the global MandantEmail. Nothing in this setter
        /// checks the address format.
        /// </summary>
        public static string MandantEmail3
        {
            get { return GetValue(MandantEmail); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The electronic address of set 3 falls back to the global MandantElectronicAddress. It is
        /// stored as text just like the other fields.
        /// </summary>
        public static string MandantElectronicAddress3
        {
            get { return GetValue(MandantElectronicAddress); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalID3
        {
            // The cast gives the null literal the type string, so overload resolution treats it as
            // a string-typed default that matches the property type. Unlike most fields, this one
            // has no global counterpart: an unset MandantGlobalID3 yields null rather than a
            // company value, so callers must handle null before using it.
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalIDSchema3
        {
            // Paired with MandantGlobalID3 and defaulting the same way, to a typed null. The two
            // are set independently, so one can hold a value while the other is still null; code
            // that uses the identifier should check both.
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The contact entry falls back to the global MandantKontakt, following the same
        /// read-then-fallback pattern as the address fields.
        /// </summary>
        public static string MandantKontakt3
        {
            get { return GetValue(MandantKontakt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The account holder falls back to the global MandantKontoInhaber. It is independent of
        /// MandantIban3, so assigning an IBAN here leaves the holder following the global value
        /// until it is set as well.
        /// </summary>
        public static string MandantKontoInhaber3
        {
            get { return GetValue(MandantKontoInhaber); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKuerzel3
        {
            get { return GetValue(MandantKuerzel); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The IBAN falls back to the global MandantIban. This setter does not validate checksum or
        /// length, so any text, including an empty string, is stored as entered.
        /// </summary>
        public static string MandantIban3
        {
            get { return GetValue(MandantIban); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The bank name and BIC of set 3 each fall back to their own global property. Changing the
        /// IBAN does not update either of them.
        /// </summary>
        public static string MandantBankName3
        {
            get { return GetValue(MandantBankName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBic3
        {
            get { return GetValue(MandantBic); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The supplier number of set 3 falls back to the global MandantLieferantennummer.
        /// </summary>
        public static string MandantLieferantennummer3
        {
            get { return GetValue(MandantLieferantennummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantIncludeNote3
        {
            // This entry has no global counterpart, so string.Empty is the fallback. An unset
            // entry therefore reads as an empty string, never null, and callers can compare or
            // call string methods on it directly. The flag-like name is still held as text; no
            // bool conversion happens here.
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBBGPartnernummer3
        {
            // Defaults to an empty string, like MandantIncludeNote3 and MandantFiliale3. These
            // three are the only fields in a set whose fallback is empty text rather than a global
            // value or null.
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantFiliale3
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The fallback here is the fixed literal "58" rather than a global property, so an unset
        /// payment type in set 4 reads as "58" even if the user changed something globally. The
        /// same literal appears in every set, so changing the default means editing each of them.
        /// </summary>
        public static string MandantZahlungTyp4
        {
            get { return GetValue("58"); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The tax identifiers of set 4 (MandantUid4 and MandantSteuernummer4) fall back to the
        /// global MandantUid and MandantSteuernummer respectively. Each one switches to its own
        /// stored value independently of the other.
        /// </summary>
        public static string MandantUid4
        {
            get { return GetValue(MandantUid); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantSteuernummer4
        {
            get { return GetValue(MandantSteuernummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The fallback property is DatevBerater, without the Mandant prefix that this property
        /// carries. A search for MandantDatevBerater will not find the global value that this entry
        /// defaults to.
        /// </summary>
        public static string MandantDatevBerater4
        {
            get { return GetValue(DatevBerater); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global DatevMandant, again without the Mandant prefix. Advisor and
        /// client numbers are stored separately, so one may be set for this set while the other
        /// still follows the global value.
        /// </summary>
        public static string MandantDatevMandant4
        {
            get { return GetValue(DatevMandant); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The company name of set 4 falls back to the global MandantName. Until it is assigned,
        /// renaming the company globally renames it here too on the next read.
        /// </summary>
        public static string MandantName4
        {
            get { return GetValue(MandantName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The address lines of set 4 (street address, PO box, city and postal code) each fall back
        /// to their own global property. Assigning one of them does not freeze the others.
        /// </summary>
        public static string MandantAnschrift4
        {
            get { return GetValue(MandantAnschrift); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPostfach4
        {
            get { return GetValue(MandantPostfach); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantOrt4
        {
            get { return GetValue(MandantOrt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The postal code is held as a string, so leading zeros survive. For example, a global
        /// MandantPlz of "01067" reads back here as "01067" while the entry is unset, which a
        /// numeric type would turn into 1067.
        /// </summary>
        public static string MandantPlz4
        {
            get { return GetValue(MandantPlz); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLand4
        {
            get { return GetValue(MandantLand); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantTelefon4
        {
            get { return GetValue(MandantTelefon); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantEmail4
        {
            get { return GetValue(MandantEmail); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantElectronicAddress4
        {
            get { return GetValue(MandantElectronicAddress); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Same typed-null default as in set 3: an unset global ID in set 4 reads as null, not as
        /// any company value.
        /// </summary>
        public static string MandantGlobalID4
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalIDSchema4
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontakt4
        {
            get { return GetValue(MandantKontakt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontoInhaber4
        {
            get { return GetValue(MandantKontoInhaber); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKuerzel4
        {
            get { return GetValue(MandantKuerzel); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global MandantIban with no validation on assignment; the other bank
        /// fields of set 4 keep following their own globals.
        /// </summary>
        public static string MandantIban4
        {
            get { return GetValue(MandantIban); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBankName4
        {
            get { return GetValue(MandantBankName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBic4
        {
            get { return GetValue(MandantBic); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLieferantennummer4
        {
            get { return GetValue(MandantLieferantennummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Unset reads as an empty string. Any interpretation of the text as yes or no is left to
        /// the code that reads it.
        /// </summary>
        public static string MandantIncludeNote4
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBBGPartnernummer4
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantFiliale4
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Set 5 starts again with the payment type, defaulting to the same literal "58" as set 4.
        /// </summary>
        public static string MandantZahlungTyp5
        {
            get { return GetValue("58"); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantUid5
        {
            get { return GetValue(MandantUid); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantSteuernummer5
        {
            get { return GetValue(MandantSteuernummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global DatevBerater, the same property that sets 4 and 6 to 8 use.
        /// </summary>
        public static string MandantDatevBerater5
        {
            get { return GetValue(DatevBerater); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantDatevMandant5
        {
            get { return GetValue(DatevMandant); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// The name and address block of set 5 repeats the fallbacks of set 4 field for field.
        /// </summary>
        public static string MandantName5
        {
            get { return GetValue(MandantName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantAnschrift5
        {
            get { return GetValue(MandantAnschrift); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPostfach5
        {
            get { return GetValue(MandantPostfach); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantOrt5
        {
            get { return GetValue(MandantOrt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPlz5
        {
            get { return GetValue(MandantPlz); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLand5
        {
            get { return GetValue(MandantLand); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantTelefon5
        {
            get { return GetValue(MandantTelefon); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantEmail5
        {
            get { return GetValue(MandantEmail); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantElectronicAddress5
        {
            get { return GetValue(MandantElectronicAddress); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Typed-null default, so consumers of set 5 also need a null check before using the global
        /// ID or its schema.
        /// </summary>
        public static string MandantGlobalID5
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalIDSchema5
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontakt5
        {
            get { return GetValue(MandantKontakt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontoInhaber5
        {
            get { return GetValue(MandantKontoInhaber); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKuerzel5
        {
            get { return GetValue(MandantKuerzel); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global MandantIban; the setter stores the text as given and then
        /// notifies.
        /// </summary>
        public static string MandantIban5
        {
            get { return GetValue(MandantIban); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBankName5
        {
            get { return GetValue(MandantBankName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBic5
        {
            get { return GetValue(MandantBic); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLieferantennummer5
        {
            get { return GetValue(MandantLieferantennummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Empty-string defaults again for the note, partner number and branch fields of set 5.
        /// </summary>
        public static string MandantIncludeNote5
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBBGPartnernummer5
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantFiliale5
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Set 6 begins with the payment type defaulting to "58"; the default is repeated here
        /// rather than shared, so editing it in one set leaves the other sets unchanged.
        /// </summary>
        public static string MandantZahlungTyp6
        {
            get { return GetValue("58"); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantUid6
        {
            get { return GetValue(MandantUid); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantSteuernummer6
        {
            get { return GetValue(MandantSteuernummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to DatevBerater; the advisor and client numbers of set 6 follow their global
        /// values until assigned.
        /// </summary>
        public static string MandantDatevBerater6
        {
            get { return GetValue(DatevBerater); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantDatevMandant6
        {
            get { return GetValue(DatevMandant); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantName6
        {
            get { return GetValue(MandantName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantAnschrift6
        {
            get { return GetValue(MandantAnschrift); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPostfach6
        {
            get { return GetValue(MandantPostfach); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantOrt6
        {
            get { return GetValue(MandantOrt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Postal code kept as text with the global MandantPlz as fallback, which preserves leading
        /// zeros the same way as in set 4.
        /// </summary>
        public static string MandantPlz6
        {
            get { return GetValue(MandantPlz); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLand6
        {
            get { return GetValue(MandantLand); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantTelefon6
        {
            get { return GetValue(MandantTelefon); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantEmail6
        {
            get { return GetValue(MandantEmail); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantElectronicAddress6
        {
            get { return GetValue(MandantElectronicAddress); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Typed-null default; an unset entry yields null and must be checked before it is used.
        /// </summary>
        public static string MandantGlobalID6
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalIDSchema6
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontakt6
        {
            get { return GetValue(MandantKontakt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontoInhaber6
        {
            get { return GetValue(MandantKontoInhaber); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKuerzel6
        {
            get { return GetValue(MandantKuerzel); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Bank details of set 6 fall back to their global counterparts independently; storing an
        /// IBAN does not touch the holder, bank name or BIC.
        /// </summary>
        public static string MandantIban6
        {
            get { return GetValue(MandantIban); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBankName6
        {
            get { return GetValue(MandantBankName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBic6
        {
            get { return GetValue(MandantBic); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLieferantennummer6
        {
            get { return GetValue(MandantLieferantennummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Empty-string fallback; the value is kept as text whatever it represents.
        /// </summary>
        public static string MandantIncludeNote6
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBBGPartnernummer6
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantFiliale6
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Set 7 starts with the payment type and the same "58" fallback.
        /// </summary>
        public static string MandantZahlungTyp7
        {
            get { return GetValue("58"); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantUid7
        {
            get { return GetValue(MandantUid); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantSteuernummer7
        {
            get { return GetValue(MandantSteuernummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global DatevBerater, like the advisor numbers of the other sets.
        /// </summary>
        public static string MandantDatevBerater7
        {
            get { return GetValue(DatevBerater); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantDatevMandant7
        {
            get { return GetValue(DatevMandant); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantName7
        {
            get { return GetValue(MandantName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantAnschrift7
        {
            get { return GetValue(MandantAnschrift); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPostfach7
        {
            get { return GetValue(MandantPostfach); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantOrt7
        {
            get { return GetValue(MandantOrt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantPlz7
        {
            get { return GetValue(MandantPlz); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLand7
        {
            get { return GetValue(MandantLand); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantTelefon7
        {
            get { return GetValue(MandantTelefon); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantEmail7
        {
            get { return GetValue(MandantEmail); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantElectronicAddress7
        {
            get { return GetValue(MandantElectronicAddress); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Typed-null default as in the other sets; only an explicit assignment gives set 7 a
        /// global ID.
        /// </summary>
        public static string MandantGlobalID7
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantGlobalIDSchema7
        {
            get { return GetValue((string)null); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontakt7
        {
            get { return GetValue(MandantKontakt); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKontoInhaber7
        {
            get { return GetValue(MandantKontoInhaber); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantKuerzel7
        {
            get { return GetValue(MandantKuerzel); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global MandantIban. As with every setter here, the notification
        /// follows the store so listeners see the new IBAN.
        /// </summary>
        public static string MandantIban7
        {
            get { return GetValue(MandantIban); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBankName7
        {
            get { return GetValue(MandantBankName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBic7
        {
            get { return GetValue(MandantBic); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantLieferantennummer7
        {
            get { return GetValue(MandantLieferantennummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Empty-string fallback for the note, partner number and branch entries of set 7.
        /// </summary>
        public static string MandantIncludeNote7
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantBBGPartnernummer7
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantFiliale7
        {
            get { return GetValue(string.Empty); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Set 8 begins with the same "58" default for its payment type.
        /// </summary>
        public static string MandantZahlungTyp8
        {
            get { return GetValue("58"); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantUid8
        {
            get { return GetValue(MandantUid); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantSteuernummer8
        {
            get { return GetValue(MandantSteuernummer); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global DatevBerater; the client number that follows falls back to
        /// DatevMandant.
        /// </summary>
        public static string MandantDatevBerater8
        {
            get { return GetValue(DatevBerater); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        public static string MandantDatevMandant8
        {
            get { return GetValue(DatevMandant); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to the global MandantName and, like every setter in this file, stores the
        /// value before raising the change notification.
        /// </summary>
        public static string MandantName8
        {
            get { return GetValue(MandantName); }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        #endregion
    }
}
