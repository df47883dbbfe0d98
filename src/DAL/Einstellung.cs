/*
 * Holds one named setting value with the time it last changed, and equality and hash code depend
 * only on ID.
 */
using System;
using System.Diagnostics;

namespace SelteFen.DAL
{
    [DebuggerDisplay("{Name}: {Value}")]
    public class Einstellung : IEquatable<Einstellung>
    {
        public int ID { get; set; }
        public DateTime? LastDateChanged { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }


        /// <summary>
        /// Two settings with the same ID are equal even when Name or Value differ. EinstellungDal
        /// relies on this when it uses Except to choose duplicates to delete.
        /// </summary>
        public bool Equals(Einstellung other)
        {
            // http://stackoverflow.com/questions/20440109/whats-the-difference-between-overriding-equals-and-operator-or-just-using-the
            if ((object)other == null)
                return false;

            // If both are the same instance, they are the same
            if ((object)this == (object)other)
                return true;

            return ID.Equals(other.ID);
        }


        // You must override the default Equals
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if ((object)this == obj) return true;

            // The types must match exactly, so an instance of a derived type is never equal.
            if (obj.GetType() != this.GetType()) return false;

            return Equals((Einstellung)obj);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
