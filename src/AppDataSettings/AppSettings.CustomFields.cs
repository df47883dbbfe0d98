/*
 * Exposes each preference as a static property of the partial AppSettings class, so code and
 * bindings read it without creating an instance. A getter passes GetValue two things: a fallback
 * value and a key made from the property's own name. A setter passes the new value and the same
 * key to SetValue, and only after that calls NotifyStaticPropertyChanged with one or more property
 * names. The six Ust rates also announce UstListe and StandardUstIndex. The class keeps no fields
 * of its own here, so all state goes through GetValue and SetValue.
 */
using SelteFen.Windows.Localization;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        /// <summary>
        /// The fallback given to GetValue is default(decimal?), which is null. A decimal? can keep
        /// "no rate" apart from a rate of 0m.
        /// </summary>
        public static decimal? Ust38
        {
            // nameof(Ust38) compiles to the string "Ust38", so the key always matches the property
            // name. Renaming the property changes the key used by both GetValue and SetValue.
            get => GetValue(default(decimal?), nameof(Ust38));
            // The setter does no range or null check. A null, negative or repeated rate goes to
            // SetValue unchanged, and all three notifications fire even when the new value equals
            // the stored one.
            set
            {
                // SetValue runs before any notification, so the value has been handed on before
                // any listener is told of the change.
                SetValue(value, nameof(Ust38));
                // The names in these notification calls are plain string literals, unlike the
                // nameof key above. A rename must update them by hand, or the change is announced
                // under the old name.
                NotifyStaticPropertyChanged("Ust38");
                // UstListe is announced on every rate change, so anything bound to it re-reads
                // after any one of Ust38 to Ust43 is set.
                NotifyStaticPropertyChanged("UstListe");
                // StandardUstIndex is also announced here, so a binding on it re-reads whenever
                // any of the six rates changes, not only when the index itself is set.
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Ust39 repeats the Ust38 pattern: a null fallback, a key equal to its name, and the same
        /// three notifications in the same order.
        /// </summary>
        public static decimal? Ust39
        {
            get => GetValue(default(decimal?), nameof(Ust39));
            set
            {
                // Every rate setter has to keep raising both UstListe and StandardUstIndex. If one
                // setter drops them, bindings on those two names stay unrefreshed only when that
                // particular rate changes.
                SetValue(value, nameof(Ust39));
                NotifyStaticPropertyChanged("Ust39");
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Because the type is decimal?, assigning null clears this rate. The null reaches SetValue
        /// exactly as given.
        /// </summary>
        public static decimal? Ust40
        {
            get => GetValue(default(decimal?), nameof(Ust40));
            set
            {
                // The write comes first and the three announcements follow. Moving a notification
                // above SetValue would let listeners react before the value was handed on.
                SetValue(value, nameof(Ust40));
                NotifyStaticPropertyChanged("Ust40");
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Ust41 has the same null fallback and the same three notifications as the other rates.
        /// </summary>
        public static decimal? Ust41
        {
            get => GetValue(default(decimal?), nameof(Ust41));
            set
            {
                SetValue(value, nameof(Ust41));
                NotifyStaticPropertyChanged("Ust41");
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// Ust42 is the fifth rate slot. Its key "Ust42" is independent of the other rates, so each
        /// slot is written separately.
        /// </summary>
        public static decimal? Ust42
        {
            get => GetValue(default(decimal?), nameof(Ust42));
            set
            {
                SetValue(value, nameof(Ust42));
                NotifyStaticPropertyChanged("Ust42");
                NotifyStaticPropertyChanged("UstListe");
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }


        /// <summary>
        /// Ust43 is the last of the six rate slots. Nothing here loops over the rates, so a seventh
        /// slot would need a new property that raises the same three names.
        /// </summary>
        public static decimal? Ust43
        {
            get => GetValue(default(decimal?), nameof(Ust43));
            set
            {
                SetValue(value, nameof(Ust43));
                NotifyStaticPropertyChanged("Ust43");
                NotifyStaticPropertyChanged("UstListe");
                // The notification order is the same in all six rate setters: first the rate
                // itself, then UstListe, then StandardUstIndex.
                NotifyStaticPropertyChanged("StandardUstIndex");
            }
        }

        /// <summary>
        /// All twenty DokumentFeld captions pass string.Empty as the fallback, not null, so the
        /// getter's fallback never leaves a caption null.
        /// </summary>
        public static string DokumentFeld1
        {
            get => GetValue(string.Empty, nameof(DokumentFeld1));
            // The key "DokumentFeld1" differs from every other key in this class, so each caption
            // slot is read and written on its own.
            set
            {
                // Null, blank and whitespace strings pass straight to SetValue. The setter neither
                // trims the caption nor checks for the same caption in another slot.
                SetValue(value, nameof(DokumentFeld1));
                NotifyStaticPropertyChanged("DokumentFeld1");
            }
        }

        public static string DokumentFeld2
        {
            get => GetValue(string.Empty, nameof(DokumentFeld2));
            set
            {
                SetValue(value, nameof(DokumentFeld2));
                NotifyStaticPropertyChanged("DokumentFeld2");
            }
        }

        public static string DokumentFeld3
        {
            get => GetValue(string.Empty, nameof(DokumentFeld3));
            set
            {
                SetValue(value, nameof(DokumentFeld3));
                NotifyStaticPropertyChanged("DokumentFeld3");
            }
        }

        public static string DokumentFeld4
        {
            get => GetValue(string.Empty, nameof(DokumentFeld4));
            set
            {
                SetValue(value, nameof(DokumentFeld4));
                NotifyStaticPropertyChanged("DokumentFeld4");
            }
        }

        public static string DokumentFeld5
        {
            get => GetValue(string.Empty, nameof(DokumentFeld5));
            set
            {
                SetValue(value, nameof(DokumentFeld5));
                NotifyStaticPropertyChanged("DokumentFeld5");
            }
        }

        public static string DokumentFeld6
        {
            get => GetValue(string.Empty, nameof(DokumentFeld6));
            set
            {
                SetValue(value, nameof(DokumentFeld6));
                NotifyStaticPropertyChanged("DokumentFeld6");
            }
        }

        /// <summary>
        /// DokumentFeld7 behaves like the other caption slots: string.Empty fallback, nameof key,
        /// and one notification under its own literal name.
        /// </summary>
        public static string DokumentFeld7
        {
            get => GetValue(string.Empty, nameof(DokumentFeld7));
            set
            {
                SetValue(value, nameof(DokumentFeld7));
                NotifyStaticPropertyChanged("DokumentFeld7");
            }
        }

        public static string DokumentFeld8
        {
            get => GetValue(string.Empty, nameof(DokumentFeld8));
            set
            {
                SetValue(value, nameof(DokumentFeld8));
                NotifyStaticPropertyChanged("DokumentFeld8");
            }
        }

        public static string DokumentFeld9
        {
            get => GetValue(string.Empty, nameof(DokumentFeld9));
            set
            {
                SetValue(value, nameof(DokumentFeld9));
                NotifyStaticPropertyChanged("DokumentFeld9");
            }
        }

        public static string DokumentFeld10
        {
            get => GetValue(string.Empty, nameof(DokumentFeld10));
            set
            {
                SetValue(value, nameof(DokumentFeld10));
                NotifyStaticPropertyChanged("DokumentFeld10");
            }
        }

        public static string DokumentFeld11
        {
            get => GetValue(string.Empty, nameof(DokumentFeld11));
            set
            {
                SetValue(value, nameof(DokumentFeld11));
                NotifyStaticPropertyChanged("DokumentFeld11");
            }
        }

        public static string DokumentFeld12
        {
            get => GetValue(string.Empty, nameof(DokumentFeld12));
            set
            {
                SetValue(value, nameof(DokumentFeld12));
                NotifyStaticPropertyChanged("DokumentFeld12");
            }
        }

        public static string DokumentFeld13
        {
            get => GetValue(string.Empty, nameof(DokumentFeld13));
            set
            {
                SetValue(value, nameof(DokumentFeld13));
                NotifyStaticPropertyChanged("DokumentFeld13");
            }
        }

        public static string DokumentFeld14
        {
            get => GetValue(string.Empty, nameof(DokumentFeld14));
            set
            {
                SetValue(value, nameof(DokumentFeld14));
                NotifyStaticPropertyChanged("DokumentFeld14");
            }
        }

        /// <summary>
        /// The blank line inside this setter changes nothing. The setter still stores the value
        /// first and then raises one notification.
        /// </summary>
        public static string DokumentFeld15
        {
            get => GetValue(string.Empty, nameof(DokumentFeld15));
            set
            {
                SetValue(value, nameof(DokumentFeld15));
                NotifyStaticPropertyChanged("DokumentFeld15");

            }
        }

        public static string DokumentFeld16
        {
            get => GetValue(string.Empty, nameof(DokumentFeld16));
            set
            {
                SetValue(value, nameof(DokumentFeld16));
                NotifyStaticPropertyChanged("DokumentFeld16");
            }
        }

        public static string DokumentFeld17
        {
            get => GetValue(string.Empty, nameof(DokumentFeld17));
            set
            {
                SetValue(value, nameof(DokumentFeld17));
                NotifyStaticPropertyChanged("DokumentFeld17");
            }
        }

        public static string DokumentFeld18
        {
            get => GetValue(string.Empty, nameof(DokumentFeld18));
            set
            {
                SetValue(value, nameof(DokumentFeld18));
                NotifyStaticPropertyChanged("DokumentFeld18");
            }
        }

        public static string DokumentFeld19
        {
            get => GetValue(string.Empty, nameof(DokumentFeld19));
            set
            {
                SetValue(value, nameof(DokumentFeld19));
                NotifyStaticPropertyChanged("DokumentFeld19");
            }
        }

        /// <summary>
        /// DokumentFeld20 is the last text caption for documents. Documents get twenty Feld slots,
        /// ten Zahl slots and six Datum slots, each a separate property with its own key.
        /// </summary>
        public static string DokumentFeld20
        {
            get => GetValue(string.Empty, nameof(DokumentFeld20));
            set
            {
                SetValue(value, nameof(DokumentFeld20));
                NotifyStaticPropertyChanged("DokumentFeld20");
            }
        }

        /// <summary>
        /// Although named for numbers, the DokumentZahl slots are typed string and fall back to
        /// string.Empty. They hold text, and nothing here parses that text as a number.
        /// </summary>
        public static string DokumentZahl1
        {
            get => GetValue(string.Empty, nameof(DokumentZahl1));
            set
            {
                // Any string is accepted, including one that does not look like a number, because
                // no conversion happens on the way to SetValue.
                SetValue(value, nameof(DokumentZahl1));
                NotifyStaticPropertyChanged("DokumentZahl1");
            }
        }

        public static string DokumentZahl2
        {
            get => GetValue(string.Empty, nameof(DokumentZahl2));
            set
            {
                SetValue(value, nameof(DokumentZahl2));
                NotifyStaticPropertyChanged("DokumentZahl2");
            }
        }

        public static string DokumentZahl3
        {
            get => GetValue(string.Empty, nameof(DokumentZahl3));
            set
            {
                SetValue(value, nameof(DokumentZahl3));
                NotifyStaticPropertyChanged("DokumentZahl3");
            }
        }

        public static string DokumentZahl4
        {
            get => GetValue(string.Empty, nameof(DokumentZahl4));
            set
            {
                SetValue(value, nameof(DokumentZahl4));
                NotifyStaticPropertyChanged("DokumentZahl4");
            }
        }

        public static string DokumentZahl5
        {
            get => GetValue(string.Empty, nameof(DokumentZahl5));
            set
            {
                SetValue(value, nameof(DokumentZahl5));
                NotifyStaticPropertyChanged("DokumentZahl5");
            }
        }

        public static string DokumentZahl6
        {
            get => GetValue(string.Empty, nameof(DokumentZahl6));
            set
            {
                SetValue(value, nameof(DokumentZahl6));
                NotifyStaticPropertyChanged("DokumentZahl6");
            }
        }

        public static string DokumentZahl7
        {
            get => GetValue(string.Empty, nameof(DokumentZahl7));
            set
            {
                SetValue(value, nameof(DokumentZahl7));
                NotifyStaticPropertyChanged("DokumentZahl7");
            }
        }

        public static string DokumentZahl8
        {
            get => GetValue(string.Empty, nameof(DokumentZahl8));
            set
            {
                SetValue(value, nameof(DokumentZahl8));
                NotifyStaticPropertyChanged("DokumentZahl8");
            }
        }

        public static string DokumentZahl9
        {
            get => GetValue(string.Empty, nameof(DokumentZahl9));
            set
            {
                SetValue(value, nameof(DokumentZahl9));
                NotifyStaticPropertyChanged("DokumentZahl9");
            }
        }

        /// <summary>
        /// DokumentZahl10 closes the ten number slots for documents. A DokumentZahl11 would need a
        /// new property, since the count is fixed by the properties declared here.
        /// </summary>
        public static string DokumentZahl10
        {
            get => GetValue(string.Empty, nameof(DokumentZahl10));
            set
            {
                SetValue(value, nameof(DokumentZahl10));
                NotifyStaticPropertyChanged("DokumentZahl10");
            }
        }

        /// <summary>
        /// The DokumentDatum slots are also strings with a string.Empty fallback. No date parsing
        /// or formatting happens in these properties.
        /// </summary>
        public static string DokumentDatum1
        {
            get => GetValue(string.Empty, nameof(DokumentDatum1));
            set
            {
                SetValue(value, nameof(DokumentDatum1));
                NotifyStaticPropertyChanged("DokumentDatum1");
            }
        }

        public static string DokumentDatum2
        {
            get => GetValue(string.Empty, nameof(DokumentDatum2));
            set
            {
                SetValue(value, nameof(DokumentDatum2));
                NotifyStaticPropertyChanged("DokumentDatum2");
            }
        }

        public static string DokumentDatum3
        {
            get => GetValue(string.Empty, nameof(DokumentDatum3));
            set
            {
                SetValue(value, nameof(DokumentDatum3));
                NotifyStaticPropertyChanged("DokumentDatum3");
            }
        }

        public static string DokumentDatum4
        {
            get => GetValue(string.Empty, nameof(DokumentDatum4));
            set
            {
                SetValue(value, nameof(DokumentDatum4));
                NotifyStaticPropertyChanged("DokumentDatum4");
            }
        }

        public static string DokumentDatum5
        {
            get => GetValue(string.Empty, nameof(DokumentDatum5));
            set
            {
                SetValue(value, nameof(DokumentDatum5));
                NotifyStaticPropertyChanged("DokumentDatum5");
            }
        }

        /// <summary>
        /// DokumentDatum6 is the last document slot. Below, the same 20/10/6 split repeats for
        /// Kunde and then for Produkt.
        /// </summary>
        public static string DokumentDatum6
        {
            get => GetValue(string.Empty, nameof(DokumentDatum6));
            set
            {
                SetValue(value, nameof(DokumentDatum6));
                NotifyStaticPropertyChanged("DokumentDatum6");
            }
        }


        /// <summary>
        /// Kunde keys start with "Kunde", so they never collide with the Dokument keys even though
        /// the numbering restarts at 1. For example, "KundeFeld1" and "DokumentFeld1" are different
        /// strings.
        /// </summary>
        public static string KundeFeld1
        {
            get => GetValue(string.Empty, nameof(KundeFeld1));
            set
            {
                SetValue(value, nameof(KundeFeld1));
                // As with every caption, the literal here must match the property name exactly,
                // "KundeFeld1". A typo would announce a name that no binding listens to.
                NotifyStaticPropertyChanged("KundeFeld1");
            }
        }

        public static string KundeFeld2
        {
            get => GetValue(string.Empty, nameof(KundeFeld2));
            set
            {
                SetValue(value, nameof(KundeFeld2));
                NotifyStaticPropertyChanged("KundeFeld2");
            }
        }

        public static string KundeFeld3
        {
            get => GetValue(string.Empty, nameof(KundeFeld3));
            set
            {
                SetValue(value, nameof(KundeFeld3));
                NotifyStaticPropertyChanged("KundeFeld3");
            }
        }

        public static string KundeFeld4
        {
            get => GetValue(string.Empty, nameof(KundeFeld4));
            set
            {
                SetValue(value, nameof(KundeFeld4));
                NotifyStaticPropertyChanged("KundeFeld4");
            }
        }

        public static string KundeFeld5
        {
            get => GetValue(string.Empty, nameof(KundeFeld5));
            set
            {
                SetValue(value, nameof(KundeFeld5));
                NotifyStaticPropertyChanged("KundeFeld5");
            }
        }

        public static string KundeFeld6
        {
            get => GetValue(string.Empty, nameof(KundeFeld6));
            set
            {
                SetValue(value, nameof(KundeFeld6));
                NotifyStaticPropertyChanged("KundeFeld6");
            }
        }

        public static string KundeFeld7
        {
            get => GetValue(string.Empty, nameof(KundeFeld7));
            set
            {
                SetValue(value, nameof(KundeFeld7));
                NotifyStaticPropertyChanged("KundeFeld7");
            }
        }

        public static string KundeFeld8
        {
            get => GetValue(string.Empty, nameof(KundeFeld8));
            set
            {
                SetValue(value, nameof(KundeFeld8));
                NotifyStaticPropertyChanged("KundeFeld8");
            }
        }

        public static string KundeFeld9
        {
            get => GetValue(string.Empty, nameof(KundeFeld9));
            set
            {
                SetValue(value, nameof(KundeFeld9));
                NotifyStaticPropertyChanged("KundeFeld9");
            }
        }

        /// <summary>
        /// KundeFeld10 sits in the middle of the twenty customer text slots. Its key,
        /// "KundeFeld10", is distinct from "KundeFeld1" because the full string is compared, not a
        /// prefix.
        /// </summary>
        public static string KundeFeld10
        {
            get => GetValue(string.Empty, nameof(KundeFeld10));
            set
            {
                SetValue(value, nameof(KundeFeld10));
                NotifyStaticPropertyChanged("KundeFeld10");
            }
        }

        public static string KundeFeld11
        {
            get => GetValue(string.Empty, nameof(KundeFeld11));
            set
            {
                SetValue(value, nameof(KundeFeld11));
                NotifyStaticPropertyChanged("KundeFeld11");
            }
        }

        public static string KundeFeld12
        {
            get => GetValue(string.Empty, nameof(KundeFeld12));
            set
            {
                SetValue(value, nameof(KundeFeld12));
                NotifyStaticPropertyChanged("KundeFeld12");
            }
        }

        public static string KundeFeld13
        {
            get => GetValue(string.Empty, nameof(KundeFeld13));
            set
            {
                SetValue(value, nameof(KundeFeld13));
                NotifyStaticPropertyChanged("KundeFeld13");
            }
        }

        public static string KundeFeld14
        {
            get => GetValue(string.Empty, nameof(KundeFeld14));
            set
            {
                SetValue(value, nameof(KundeFeld14));
                NotifyStaticPropertyChanged("KundeFeld14");
            }
        }

        public static string KundeFeld15
        {
            get => GetValue(string.Empty, nameof(KundeFeld15));
            set
            {
                SetValue(value, nameof(KundeFeld15));
                NotifyStaticPropertyChanged("KundeFeld15");
            }
        }

        public static string KundeFeld16
        {
            get => GetValue(string.Empty, nameof(KundeFeld16));
            set
            {
                SetValue(value, nameof(KundeFeld16));
                NotifyStaticPropertyChanged("KundeFeld16");
            }
        }

        public static string KundeFeld17
        {
            get => GetValue(string.Empty, nameof(KundeFeld17));
            set
            {
                SetValue(value, nameof(KundeFeld17));
                NotifyStaticPropertyChanged("KundeFeld17");
            }
        }

        public static string KundeFeld18
        {
            get => GetValue(string.Empty, nameof(KundeFeld18));
            set
            {
                SetValue(value, nameof(KundeFeld18));
                NotifyStaticPropertyChanged("KundeFeld18");
            }
        }

        public static string KundeFeld19
        {
            get => GetValue(string.Empty, nameof(KundeFeld19));
            set
            {
                SetValue(value, nameof(KundeFeld19));
                NotifyStaticPropertyChanged("KundeFeld19");
            }
        }

        /// <summary>
        /// KundeFeld20 is the last customer text caption. Its setter raises no notification for the
        /// other nineteen slots.
        /// </summary>
        public static string KundeFeld20
        {
            get => GetValue(string.Empty, nameof(KundeFeld20));
            set
            {
                SetValue(value, nameof(KundeFeld20));
                NotifyStaticPropertyChanged("KundeFeld20");
            }
        }

        /// <summary>
        /// The KundeZahl slots are strings like their Dokument counterparts. The "Zahl" in the name
        /// says nothing about the stored type, which is string here.
        /// </summary>
        public static string KundeZahl1
        {
            get => GetValue(string.Empty, nameof(KundeZahl1));
            set
            {
                SetValue(value, nameof(KundeZahl1));
                NotifyStaticPropertyChanged("KundeZahl1");
            }
        }

        public static string KundeZahl2
        {
            get => GetValue(string.Empty, nameof(KundeZahl2));
            set
            {
                SetValue(value, nameof(KundeZahl2));
                NotifyStaticPropertyChanged("KundeZahl2");
            }
        }

        public static string KundeZahl3
        {
            get => GetValue(string.Empty, nameof(KundeZahl3));
            set
            {
                SetValue(value, nameof(KundeZahl3));
                NotifyStaticPropertyChanged("KundeZahl3");
            }
        }

        public static string KundeZahl4
        {
            get => GetValue(string.Empty, nameof(KundeZahl4));
            set
            {
                SetValue(value, nameof(KundeZahl4));
                NotifyStaticPropertyChanged("KundeZahl4");
            }
        }

        public static string KundeZahl5
        {
            get => GetValue(string.Empty, nameof(KundeZahl5));
            set
            {
                SetValue(value, nameof(KundeZahl5));
                NotifyStaticPropertyChanged("KundeZahl5");
            }
        }

        public static string KundeZahl6
        {
            get => GetValue(string.Empty, nameof(KundeZahl6));
            set
            {
                SetValue(value, nameof(KundeZahl6));
                NotifyStaticPropertyChanged("KundeZahl6");
            }
        }

        public static string KundeZahl7
        {
            get => GetValue(string.Empty, nameof(KundeZahl7));
            set
            {
                SetValue(value, nameof(KundeZahl7));
                NotifyStaticPropertyChanged("KundeZahl7");
            }
        }

        public static string KundeZahl8
        {
            get => GetValue(string.Empty, nameof(KundeZahl8));
            set
            {
                SetValue(value, nameof(KundeZahl8));
                NotifyStaticPropertyChanged("KundeZahl8");
            }
        }

        public static string KundeZahl9
        {
            get => GetValue(string.Empty, nameof(KundeZahl9));
            set
            {
                SetValue(value, nameof(KundeZahl9));
                NotifyStaticPropertyChanged("KundeZahl9");
            }
        }

        /// <summary>
        /// KundeZahl10 ends the ten customer number captions.
        /// </summary>
        public static string KundeZahl10
        {
            get => GetValue(string.Empty, nameof(KundeZahl10));
            set
            {
                SetValue(value, nameof(KundeZahl10));
                NotifyStaticPropertyChanged("KundeZahl10");
            }
        }

        /// <summary>
        /// KundeDatum captions fall back to string.Empty and are stored as text through SetValue,
        /// with no DateTime involved.
        /// </summary>
        public static string KundeDatum1
        {
            get => GetValue(string.Empty, nameof(KundeDatum1));
            set
            {
                SetValue(value, nameof(KundeDatum1));
                NotifyStaticPropertyChanged("KundeDatum1");
            }
        }

        public static string KundeDatum2
        {
            get => GetValue(string.Empty, nameof(KundeDatum2));
            set
            {
                SetValue(value, nameof(KundeDatum2));
                NotifyStaticPropertyChanged("KundeDatum2");
            }
        }

        public static string KundeDatum3
        {
            get => GetValue(string.Empty, nameof(KundeDatum3));
            set
            {
                SetValue(value, nameof(KundeDatum3));
                NotifyStaticPropertyChanged("KundeDatum3");
            }
        }

        public static string KundeDatum4
        {
            get => GetValue(string.Empty, nameof(KundeDatum4));
            set
            {
                SetValue(value, nameof(KundeDatum4));
                NotifyStaticPropertyChanged("KundeDatum4");
            }
        }

        public static string KundeDatum5
        {
            get => GetValue(string.Empty, nameof(KundeDatum5));
            set
            {
                SetValue(value, nameof(KundeDatum5));
                NotifyStaticPropertyChanged("KundeDatum5");
            }
        }

        /// <summary>
        /// KundeDatum6 is the last customer slot. Six date captions per entity is a fixed limit set
        /// by the properties declared here.
        /// </summary>
        public static string KundeDatum6
        {
            get => GetValue(string.Empty, nameof(KundeDatum6));
            set
            {
                SetValue(value, nameof(KundeDatum6));
                NotifyStaticPropertyChanged("KundeDatum6");
            }
        }

        /// <summary>
        /// Produkt keys use the prefix "Produkt", so "ProduktFeld1" stays apart from "KundeFeld1"
        /// and "DokumentFeld1" in the store that GetValue and SetValue share.
        /// </summary>
        public static string ProduktFeld1
        {
            get => GetValue(string.Empty, nameof(ProduktFeld1));
            set
            {
                // The value is passed as given. Setting the same caption twice calls SetValue and
                // NotifyStaticPropertyChanged twice.
                SetValue(value, nameof(ProduktFeld1));
                NotifyStaticPropertyChanged("ProduktFeld1");
            }
        }

        public static string ProduktFeld2
        {
            get => GetValue(string.Empty, nameof(ProduktFeld2));
            set
            {
                SetValue(value, nameof(ProduktFeld2));
                NotifyStaticPropertyChanged("ProduktFeld2");
            }
        }

        public static string ProduktFeld3
        {
            get => GetValue(string.Empty, nameof(ProduktFeld3));
            set
            {
                SetValue(value, nameof(ProduktFeld3));
                NotifyStaticPropertyChanged("ProduktFeld3");
            }
        }

        public static string ProduktFeld4
        {
            get => GetValue(string.Empty, nameof(ProduktFeld4));
            set
            {
                SetValue(value, nameof(ProduktFeld4));
                NotifyStaticPropertyChanged("ProduktFeld4");
            }
        }

        public static string ProduktFeld5
        {
            get => GetValue(string.Empty, nameof(ProduktFeld5));
            set
            {
                SetValue(value, nameof(ProduktFeld5));
                NotifyStaticPropertyChanged("ProduktFeld5");
            }
        }

        public static string ProduktFeld6
        {
            get => GetValue(string.Empty, nameof(ProduktFeld6));
            set
            {
                SetValue(value, nameof(ProduktFeld6));
                NotifyStaticPropertyChanged("ProduktFeld6");
            }
        }

        public static string ProduktFeld7
        {
            get => GetValue(string.Empty, nameof(ProduktFeld7));
            set
            {
                SetValue(value, nameof(ProduktFeld7));
                NotifyStaticPropertyChanged("ProduktFeld7");
            }
        }

        public static string ProduktFeld8
        {
            get => GetValue(string.Empty, nameof(ProduktFeld8));
            set
            {
                SetValue(value, nameof(ProduktFeld8));
                NotifyStaticPropertyChanged("ProduktFeld8");
            }
        }

        public static string ProduktFeld9
        {
            get => GetValue(string.Empty, nameof(ProduktFeld9));
            set
            {
                SetValue(value, nameof(ProduktFeld9));
                NotifyStaticPropertyChanged("ProduktFeld9");
            }
        }

        public static string ProduktFeld10
        {
            get => GetValue(string.Empty, nameof(ProduktFeld10));
            set
            {
                SetValue(value, nameof(ProduktFeld10));
                NotifyStaticPropertyChanged("ProduktFeld10");
            }
        }

        public static string ProduktFeld11
        {
            get => GetValue(string.Empty, nameof(ProduktFeld11));
            set
            {
                SetValue(value, nameof(ProduktFeld11));
                NotifyStaticPropertyChanged("ProduktFeld11");
            }
        }

        public static string ProduktFeld12
        {
            get => GetValue(string.Empty, nameof(ProduktFeld12));
            set
            {
                SetValue(value, nameof(ProduktFeld12));
                NotifyStaticPropertyChanged("ProduktFeld12");
            }
        }

        public static string ProduktFeld13
        {
            get => GetValue(string.Empty, nameof(ProduktFeld13));
            set
            {
                SetValue(value, nameof(ProduktFeld13));
                NotifyStaticPropertyChanged("ProduktFeld13");
            }
        }

        public static string ProduktFeld14
        {
            get => GetValue(string.Empty, nameof(ProduktFeld14));
            set
            {
                SetValue(value, nameof(ProduktFeld14));
                NotifyStaticPropertyChanged("ProduktFeld14");
            }
        }

        public static string ProduktFeld15
        {
            get => GetValue(string.Empty, nameof(ProduktFeld15));
            set
            {
                SetValue(value, nameof(ProduktFeld15));
                NotifyStaticPropertyChanged("ProduktFeld15");
            }
        }

        /// <summary>
        /// ProduktFeld16 still raises only its own name. The blank line after the call has no
        /// effect.
        /// </summary>
        public static string ProduktFeld16
        {
            get => GetValue(string.Empty, nameof(ProduktFeld16));
            set
            {
                SetValue(value, nameof(ProduktFeld16));
                NotifyStaticPropertyChanged("ProduktFeld16");

            }
        }

        public static string ProduktFeld17
        {
            get => GetValue(string.Empty, nameof(ProduktFeld17));
            set
            {
                SetValue(value, nameof(ProduktFeld17));
                NotifyStaticPropertyChanged("ProduktFeld17");
            }
        }

        public static string ProduktFeld18
        {
            get => GetValue(string.Empty, nameof(ProduktFeld18));
            set
            {
                SetValue(value, nameof(ProduktFeld18));
                NotifyStaticPropertyChanged("ProduktFeld18");
            }
        }

        public static string ProduktFeld19
        {
            get => GetValue(string.Empty, nameof(ProduktFeld19));
            set
            {
                SetValue(value, nameof(ProduktFeld19));
                NotifyStaticPropertyChanged("ProduktFeld19");
            }
        }

        /// <summary>
        /// ProduktFeld20 ends the product text captions, which mirror the twenty slots for
        /// documents and customers.
        /// </summary>
        public static string ProduktFeld20
        {
            get => GetValue(string.Empty, nameof(ProduktFeld20));
            set
            {
                SetValue(value, nameof(ProduktFeld20));
                NotifyStaticPropertyChanged("ProduktFeld20");
            }
        }

        /// <summary>
        /// ProduktZahl captions are strings with a string.Empty fallback, like those for documents
        /// and customers.
        /// </summary>
        public static string ProduktZahl1
        {
            get => GetValue(string.Empty, nameof(ProduktZahl1));
            set
            {
                SetValue(value, nameof(ProduktZahl1));
                NotifyStaticPropertyChanged("ProduktZahl1");
            }
        }

        public static string ProduktZahl2
        {
            get => GetValue(string.Empty, nameof(ProduktZahl2));
            set
            {
                SetValue(value, nameof(ProduktZahl2));
                NotifyStaticPropertyChanged("ProduktZahl2");
            }
        }

        public static string ProduktZahl3
        {
            get => GetValue(string.Empty, nameof(ProduktZahl3));
            set
            {
                SetValue(value, nameof(ProduktZahl3));
                NotifyStaticPropertyChanged("ProduktZahl3");
            }
        }

        public static string ProduktZahl4
        {
            get => GetValue(string.Empty, nameof(ProduktZahl4));
            set
            {
                SetValue(value, nameof(ProduktZahl4));
                NotifyStaticPropertyChanged("ProduktZahl4");
            }
        }

        public static string ProduktZahl5
        {
            get => GetValue(string.Empty, nameof(ProduktZahl5));
            set
            {
                SetValue(value, nameof(ProduktZahl5));
                NotifyStaticPropertyChanged("ProduktZahl5");
            }
        }

        public static string ProduktZahl6
        {
            get => GetValue(string.Empty, nameof(ProduktZahl6));
            set
            {
                SetValue(value, nameof(ProduktZahl6));
                NotifyStaticPropertyChanged("ProduktZahl6");
            }
        }

        public static string ProduktZahl7
        {
            get => GetValue(string.Empty, nameof(ProduktZahl7));
            set
            {
                SetValue(value, nameof(ProduktZahl7));
                NotifyStaticPropertyChanged("ProduktZahl7");
            }
        }

        public static string ProduktZahl8
        {
            get => GetValue(string.Empty, nameof(ProduktZahl8));
            set
            {
                SetValue(value, nameof(ProduktZahl8));
                NotifyStaticPropertyChanged("ProduktZahl8");
            }
        }

        public static string ProduktZahl9
        {
            get => GetValue(string.Empty, nameof(ProduktZahl9));
            set
            {
                SetValue(value, nameof(ProduktZahl9));
                NotifyStaticPropertyChanged("ProduktZahl9");
            }
        }

        /// <summary>
        /// ProduktZahl10 is the last product number caption.
        /// </summary>
        public static string ProduktZahl10
        {
            get => GetValue(string.Empty, nameof(ProduktZahl10));
            set
            {
                SetValue(value, nameof(ProduktZahl10));
                NotifyStaticPropertyChanged("ProduktZahl10");
            }
        }

        /// <summary>
        /// ProduktDatum captions are text labels typed as string. Nothing here converts them to or
        /// from a date.
        /// </summary>
        public static string ProduktDatum1
        {
            get => GetValue(string.Empty, nameof(ProduktDatum1));
            set
            {
                SetValue(value, nameof(ProduktDatum1));
                NotifyStaticPropertyChanged("ProduktDatum1");
            }
        }

        public static string ProduktDatum2
        {
            get => GetValue(string.Empty, nameof(ProduktDatum2));
            set
            {
                SetValue(value, nameof(ProduktDatum2));
                NotifyStaticPropertyChanged("ProduktDatum2");
            }
        }

        public static string ProduktDatum3
        {
            get => GetValue(string.Empty, nameof(ProduktDatum3));
            set
            {
                SetValue(value, nameof(ProduktDatum3));
                NotifyStaticPropertyChanged("ProduktDatum3");
            }
        }

        public static string ProduktDatum4
        {
            get => GetValue(string.Empty, nameof(ProduktDatum4));
            set
            {
                SetValue(value, nameof(ProduktDatum4));
                NotifyStaticPropertyChanged("ProduktDatum4");
            }
        }

        public static string ProduktDatum5
        {
            get => GetValue(string.Empty, nameof(ProduktDatum5));
            set
            {
                SetValue(value, nameof(ProduktDatum5));
                NotifyStaticPropertyChanged("ProduktDatum5");
            }
        }

        /// <summary>
        /// ProduktDatum6 is the last caption slot of all three entities. The properties that follow
        /// hold reminder and dunning defaults instead of captions.
        /// </summary>
        public static string ProduktDatum6
        {
            get => GetValue(string.Empty, nameof(ProduktDatum6));
            set
            {
                SetValue(value, nameof(ProduktDatum6));
                NotifyStaticPropertyChanged("ProduktDatum6");
            }
        }

        /// <summary>
        /// This title's fallback is MahnungWindowRes.Zahlungserinnerung, not string.Empty. That is
        /// why the file imports SelteFen.Windows.Localization.
        /// </summary>
        public static string MahnungZahlungserinnerungBez
        {
            // The resource value is only the fallback argument. Whatever the user stores under
            // "MahnungZahlungserinnerungBez" goes through the same GetValue call.
            get => GetValue(MahnungWindowRes.Zahlungserinnerung, nameof(MahnungZahlungserinnerungBez));
            set
            {
                // A user-entered title, including an empty string or null, is passed to SetValue
                // without checks.
                SetValue(value, nameof(MahnungZahlungserinnerungBez));
                NotifyStaticPropertyChanged("MahnungZahlungserinnerungBez");
            }
        }

        /// <summary>
        /// The fee for the first dunning letter is decimal? so it can also be null. The getter
        /// casts its fallback to that same nullable type.
        /// </summary>
        public static decimal? MahnungErsteMahnungGebühr
        {
            // The fallback is (decimal?)45m. The cast gives the fallback the property's own type,
            // decimal?, rather than plain decimal.
            get => GetValue((decimal?)45m, nameof(MahnungErsteMahnungGebühr));
            set
            {
                // Assigning null here passes null to SetValue, which is a different value from the
                // 45m fallback.
                SetValue(value, nameof(MahnungErsteMahnungGebühr));
                NotifyStaticPropertyChanged("MahnungErsteMahnungGebühr");
            }
        }

        /// <summary>
        /// The last dunning letter has its own fee property, separate from the first, so the two
        /// can be set independently.
        /// </summary>
        public static decimal? MahnungLetzteMahnungGebühr
        {
            // The fallback is (decimal?)85m, written with the same cast pattern as the 45m fee
            // above.
            get => GetValue((decimal?)85m, nameof(MahnungLetzteMahnungGebühr));
            set
            {
                SetValue(value, nameof(MahnungLetzteMahnungGebühr));
                NotifyStaticPropertyChanged("MahnungLetzteMahnungGebühr");
            }
        }

        /// <summary>
        /// The first dunning letter's title falls back to MahnungWindowRes.ErsteMahnung. Each
        /// letter has its own resource entry and its own key.
        /// </summary>
        public static string MahnungErsteMahnungBez
        {
            get => GetValue(MahnungWindowRes.ErsteMahnung, nameof(MahnungErsteMahnungBez));
            set
            {
                // The title is stored under "MahnungErsteMahnungBez", which is distinct from the
                // reminder title key even though both come from the same resource class.
                SetValue(value, nameof(MahnungErsteMahnungBez));
                NotifyStaticPropertyChanged("MahnungErsteMahnungBez");
            }
        }

        /// <summary>
        /// The last dunning letter's title falls back to MahnungWindowRes.LetzteMahnung, following
        /// the same pattern as the other two titles.
        /// </summary>
        public static string MahnungLetzteMahnungBez
        {
            get => GetValue(MahnungWindowRes.LetzteMahnung, nameof(MahnungLetzteMahnungBez));
            set
            {
                SetValue(value, nameof(MahnungLetzteMahnungBez));
                NotifyStaticPropertyChanged("MahnungLetzteMahnungBez");
            }
        }

        /// <summary>
        /// The interest value for the first dunning letter is a nullable decimal. Its fallback
        /// 0.06m is an exact decimal literal, so no binary floating-point rounding enters through
        /// it.
        /// </summary>
        public static decimal? MahnungErsteMahnungZinsen
        {
            get => GetValue((decimal?)0.06m, nameof(MahnungErsteMahnungZinsen));
            set
            {
                // No range check is made here, so negative or very large values reach SetValue
                // unchanged.
                SetValue(value, nameof(MahnungErsteMahnungZinsen));
                NotifyStaticPropertyChanged("MahnungErsteMahnungZinsen");
            }
        }

        /// <summary>
        /// The last letter's interest has its own key and a separate fallback of 0.08m, so changing
        /// one interest value never touches the other.
        /// </summary>
        public static decimal? MahnungLetzteMahnungZinsen
        {
            get => GetValue((decimal?)0.08m, nameof(MahnungLetzteMahnungZinsen));
            set
            {
                SetValue(value, nameof(MahnungLetzteMahnungZinsen));
                NotifyStaticPropertyChanged("MahnungLetzteMahnungZinsen");
            }
        }

        /// <summary>
        /// The reminder deadline is typed int? rather than decimal?. Its getter passes (int?)14 as
        /// the fallback.
        /// </summary>
        public static int? MahnungZahlungserinnerungFrist
        {
            // The cast to int? gives the fallback the property's type, just as the decimal? casts
            // do for the fees.
            get => GetValue((int?)14, nameof(MahnungZahlungserinnerungFrist));
            set
            {
                // Before storing, the setter converts the int? to decimal? with a lifted
                // conversion. For example, 14 becomes 14m and null stays null, so fractions never
                // occur on the way in.
                SetValue((decimal?)value, nameof(MahnungZahlungserinnerungFrist));
                // The deadline announces only its own name. The fees, titles and interest values
                // above are not re-announced when it changes.
                NotifyStaticPropertyChanged("MahnungZahlungserinnerungFrist");
            }
        }

        /// <summary>
        /// The reminder fee's fallback is default(decimal?), which is null. This differs from the
        /// 45m and 85m fallbacks of the two dunning fees.
        /// </summary>
        public static decimal? MahnungZahlungserinnerungGebühr
        {
            // The key is "MahnungZahlungserinnerungGebühr", with the ü exactly as written in the
            // identifier, since nameof copies the name verbatim.
            get => GetValue(default(decimal?), nameof(MahnungZahlungserinnerungGebühr));
            set
            {
                SetValue(value, nameof(MahnungZahlungserinnerungGebühr));
                // Unlike the other setters, this one announces its change with nameof, so the
                // announced name follows a rename of the property automatically.
                NotifyStaticPropertyChanged(nameof(MahnungZahlungserinnerungGebühr));
            }
        }
    }
}
