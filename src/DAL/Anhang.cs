/*
 * Entity for one attachment, tied by nullable keys and navigation properties to a document,
 * customer, product or booking, with the content in Value; IsLocal marks a local file reference.
 * Equality and hashing rest on Name, so attachments with the same name count as equal.
 */
namespace SelteFen.DAL
{
    using System;
    using AnhangTyp = SelteFen.Konfig.AnhangTyp;

    [System.Diagnostics.DebuggerDisplay("{ID} {Name} {Datum} {Datum} {Typ} DokId:{DokumentID}")]
    public class Anhang : IEquatable<Anhang>, ICloneable
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public byte[] Value { get; set; }

        public DateTime? Datum { get; set; }

        public short? Typ { get; set; }

        public int? DokumentID { get; set; }

        public bool AttachToEmail { get; set; }

        public int? KundeID { get; set; }

        public int? ProduktID { get; set; }

        public virtual Dokument Dokument { get; set; }

        public virtual Buchung Buchung { get; set; }

        public virtual Kunde Kunde { get; set; }

        public virtual Produkt Produkt { get; set; }

        /// <summary>
        /// Requires Typ to have a value: a null Typ throws InvalidOperationException, and a number
        /// with no AnhangTyp member prints as that number.
        /// </summary>
        public string TypText => ((AnhangTyp)Typ.Value).ToString();

        public int? BuchungID { get; set; }

        public bool IsDb => !IsLocal;

        public bool IsLocal { get; set; }

        /// <summary>
        /// Shallow copy: the clone shares the Value byte array and the navigation objects with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Two distinct instances are equal only when their names match exactly, so an instance
        /// with a null Name equals only itself.
        /// </summary>
        public bool Equals(Anhang other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Name != null && Name.Equals(other.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((Anhang)obj);
        }

        /// <summary>
        /// Falls back to ID only for a null Name, which keeps this consistent with Equals because
        /// equal instances always share a non-null name.
        /// </summary>
        public override int GetHashCode()
        {
            if (Name != null)
            {
                return Name.GetHashCode();
            }
            return ID.GetHashCode();
        }
    }
}
