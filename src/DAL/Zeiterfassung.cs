/*
 * Entity for a time-tracking entry: start and end times, recurrence and reminder data, spare text,
 * number and date fields, and an optional link to a document position. Hour derives worked hours
 * from Von and Bis through a static method of the customer-and-product selection window. Equality
 * and hashing use ID alone, as for recurrence rules.
 */
using SelteFen.Konfig;
using SelteFen.Windows;
using System;
using System.Diagnostics;

namespace SelteFen.DAL
{
    [DebuggerDisplay("{Type} {Betreff} {Von} {Bis}")]
    public class Zeiterfassung : IEquatable<Zeiterfassung>
    {
        /// <summary>
        /// Only Type 1 counts as recurring; a null or any other value gives false.
        /// </summary>
        public bool IsReccurring => this.Type == 1;

        /// <summary>
        /// Recomputed on every read and never stored. It is null unless both Von and Bis are set,
        /// so an entry with only a start time has no hours. Zahl5 is passed as the third argument,
        /// or 0 when it is unset.
        /// </summary>
        public decimal? Hour =>
          this.Von.HasValue && this.Bis.HasValue
              ? ZeiterfassungSelectCustomerAndProduktWindow.DeterminePreciseHours(this.Von.Value, this.Bis.Value, this.Zahl5 ?? 0)
              : default(decimal?);

        public bool Equals(Zeiterfassung other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
                return true;

            return this.ID.Equals(other.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Runtime types must match, so a derived proxy instance and a plain instance with the
            // same ID are not equal through this overload. Equals(Zeiterfassung), by contrast,
            // compares IDs only.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Zeiterfassung)obj);
      
        }

        /// <summary>
        /// The hash follows ID, so ID must stay fixed while the entry is in a set or used as a
        /// dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
            public int ID { get; set; } // LV_ID (Primary key)
            public DateTime? Datum { get; set; } // LV_Datum
            public DateTime LastDateChanged { get; set; } // LastDateChanged
            public string Beschreibung { get; set; } // LV_Beschreibung
            public string Prio { get; set; } // LV_Prio (length: 1)
            public string Kategorie { get; set; } // LV_Kategorie (length: 100)
            public string Betreff { get; set; } // LV_Betreff (length: 1000)
            public string Ort_Location { get; set; } // LV_Ort_Location (length: 100)
            public int? Status { get; set; } // LV_Status
            public string Referenz { get; set; } // LV_Referenz (length: 8000)
            public string Projekt { get; set; } // LV_Projekt (length: 8000)
            public DateTime? Von { get; set; } // LV_Von
            public DateTime? Bis { get; set; } // LV_Bis
            public string RecurrenceInfo { get; set; } // LV_RecurrenceInfo
            public string ReminderInfo { get; set; } // LV_ReminderInfo
            public string Feld1 { get; set; } // LV_Feld1 (length: 255)
            public string Feld2 { get; set; } // LV_Feld2 (length: 255)
            public string Feld3 { get; set; } // LV_Feld3 (length: 255)
            public string Feld4 { get; set; } // LV_Feld4 (length: 255)
            public string Feld5 { get; set; } // LV_Feld5 (length: 255)
            public decimal? Zahl1 { get; set; } // LV_Zahl1
            public decimal? Zahl2 { get; set; } // LV_Zahl2
            public decimal? Zahl3 { get; set; } // LV_Zahl3
            public decimal? Zahl4 { get; set; } // LV_Zahl4
            /// <summary>
            /// Supplies the third argument of the Hour calculation.
            /// </summary>
            public decimal? Zahl5 { get; set; } // LV_Zahl5
            public DateTime? Datum1 { get; set; } // LV_Datum1
            public DateTime? Datum2 { get; set; } // LV_Datum2
            public DateTime? Datum3 { get; set; } // LV_Datum3
            public int? StatusId { get; set; } // LV_StatusId
            public int? Type { get; set; } // LV_Type
            public bool? AllDay { get; set; } // LV_AllDay
            public int? PositionID { get; set; } // PositionID
            public virtual Position Position { get; set; }

            /// <summary>
            /// Not stored: the scheduler's resources of the appointment. The scheduler maps no
            /// resources, so a change of them is not written through.
            /// </summary>
            public object ResourceIds { get; set; }
    }
}
