/*
 * Display record for a contract with its dates, billing settings, reference fields, text blocks
 * and position list. The billing-type and status texts are localized on every read rather than
 * stored.
 */
using System;
using SelteFen.Konfig;
using System.Collections.Generic;
using SelteFen.AppDataSettings.Localization;

namespace SelteFen.DAL.ViewItems
{
    using System.Diagnostics;

    [DebuggerDisplay("{Nummer} {Kunde}")]
    public class VertragViewItem
    {
        /// <summary>
        /// The position list starts empty, so callers can add to it without a null check unless the
        /// list is replaced.
        /// </summary>
        public VertragViewItem()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            VertragsPosition = new List<VertragsPositionViewItem>();
        }

        public int ID { get; set; }
        public int? Nummer { get; set; }

        public VertragStatus Status { get; set; }
        public int? StatusWert { get; set; }
        public DateTime? Datum { get; set; }
        public string Name { get; set; }
        public string Kunde { get; set; }
        public int? KundeId { get; set; }
        public DateTime? VonDatum { get; set; }
        public DateTime? BisDatum { get; set; }
        public bool? AutoWiederholung { get; set; }
        public DateTime? VerrechnetBis { get; set; }
        
        public VertragAbbrechnungStatus VerrechnungsTyp { get; set; }

        public string VerrechnungsTypText
        {
            get
            {
                // Individuell shows the interval count followed by the localized interval type
                // name, so Interval 3 gives "3 " plus that name. IndividuellEnde appends
                // AppSettings.EndeShort, and every other type shows its own localized name.
                // IntervalTyp must then hold a WiederholungIntervalTyp member name, because
                // Enum.Parse throws on null or unknown text.
                switch (VerrechnungsTyp)
                {
                    case VertragAbbrechnungStatus.Individuell:
                        return $"{Interval} {VertragHelper.GetResxStringByEnum((WiederholungIntervalTyp) Enum.Parse(typeof(WiederholungIntervalTyp),IntervalTyp))}";
                    case VertragAbbrechnungStatus.IndividuellEnde: // Ende
                        var z = AppSettings.EndeShort;
                        return $"{Interval} {VertragHelper.GetResxStringByEnum((WiederholungIntervalTyp) Enum.Parse(typeof(WiederholungIntervalTyp), IntervalTyp))} {z}";
                    default:
                        return VertragHelper.GetResxStringByEnum(VerrechnungsTyp);
                }

            } 
        }

        public string StatusText => VertragHelper.GetResxStringByEnum(Status);
        public int? Interval { get; set; }
        /// <summary>
        /// Holds the interval type as enum member text, which VerrechnungsTypText parses back into
        /// WiederholungIntervalTyp.
        /// </summary>
        public string IntervalTyp { get; set; }
        public string Kundenreferenz { get; set; }
        public string Referenz { get; set; }
        public string Objekt { get; set; }
        public string Zahlungsbedingungen { get; set; }
        public string LeitwegId { get; set; }
        public string IncludeNote { get; set; }
        public string Projektnummer { get; set; }
        public string Auftragsnummer { get; set; }
        public string Vertragsnummer { get; set; }
        public string Vergabenummer { get; set; }
        public string Kopftext { get; set; }
        public string Haupttext { get; set; }
        public string Extratext { get; set; }
        public string Schlusstext { get; set; }
        public int? KopftextID { get; set; }
        public int? HaupttextID { get; set; }
        public int? ExtratextID { get; set; }
        public int? SchlusstextID { get; set; }
        public IList<VertragsPositionViewItem> VertragsPosition { get; set; }
    }
}
