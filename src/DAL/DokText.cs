/*
 * Holds a document text template whose equality and hash rely on ID alone. Its text content is
 * read and written through the cached Text entry in AppData.TexteList, not the mapped RtfText
 * navigation.
 */
namespace SelteFen.DAL
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using AppDataSettings;
    using Konfig;

    public class DokText : IEquatable<DokText>
    {
        /// <summary>
        /// Two unsaved items that both have ID 0 count as equal.
        /// </summary>
        public bool Equals(DokText other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return ID.Equals(other.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((DokText)obj);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public int ID { get; set; }

        public DateTime? LastDateChanged { get; set; }

        public int DokumentTyp { get; set; }

        public int TextTyp { get; set; }

        public string Name { get; set; }

        public bool? Standard { get; set; }

        public int? RtfTextID { get; set; }

        [NotMapped]
        public Text RtfTextMem => AppData.TexteList?.GetById(RtfTextID);

        public virtual Text RtfText { get; set; }

        /// <summary>
        /// The getter yields null and the setter does nothing when TexteList is null or has no
        /// entry for RtfTextID.
        /// </summary>
        [NotMapped]
        public string Text
        {
            get
            {
                return RtfTextMem?.TextVal;
            }
            set
            {
                if (RtfTextMem != null)
                {
                RtfTextMem.TextVal=value;
                }
            }
        }
    }
}
