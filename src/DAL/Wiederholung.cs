/*
 * Entity for a recurrence rule tied to one document: a start, an end given by date or by count, an
 * interval with its type, and the last end values reached. Equality and hashing use ID alone, so
 * separately loaded copies of one row are equal. Unsaved rules that still share ID 0 are also
 * equal to one another.
 */
using System;

namespace SelteFen.DAL
{
    [System.Diagnostics.DebuggerDisplay("{ID} {DokumentID}")]
    public class Wiederholung : IEquatable<Wiederholung>
    {
        /// <summary>
        /// ID must not change while an instance sits in a hash-based collection, or the instance
        /// will not be found again.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Instances of different runtime types, such as a derived proxy type and the plain
            // class, are never equal through this overload, even with the same ID.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Wiederholung)obj);
      
        }

        /// <summary>
        /// This overload skips the runtime-type check, so it compares IDs for any Wiederholung
        /// instance.
        /// </summary>
        public bool Equals(Wiederholung other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
                return true;

            return this.ID.Equals(other.ID);
        }

        public int ID { get; set; } // wiederholungID (Primary key)
        public DateTime? LastDateChanged { get; set; } // LastDateChanged
        public DateTime? Von { get; set; } // wdhVon
        public DateTime? BisDatum { get; set; } // wdhBisDatum
        public int? BisAnzahl { get; set; } // wdhBisAnzahl
        public int? Interval { get; set; } // wdhInterval
        public string IntervalTyp { get; set; } // IntervalTyp (length: 1)
        public DateTime? LetzteBisDatum { get; set; } // letzteBisDatum
        public int? LetzteBisAnzahl { get; set; } // letzteBisAnzahl
        public string KundenGruppe { get; set; } // wdhKundengruppe (length: 100)
        public bool IstAktiv { get; set; } // istAktiv
        public string Betreff { get; set; } // Betreff (length: 100)
        public int? Typ { get; set; } // Type
        public int DokumentID { get; set; } // DokumentID
        public int? Status { get; set; } // Status
        /// <summary>
        /// Navigation property
        /// </summary>
        public virtual Dokument Dokument { get; set; }
        
    }
}
