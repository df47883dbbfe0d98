/*
 * Holds mail recipients and turns them into a contiguous block of unmanaged MapiRecipDesc
 * structures for the mail interop layer. Recipient.GetInteropRepresentation fills one structure.
 * RecipientCollection.GetInteropRepresentation creates an InteropRecipientCollection, which
 * allocates one HGlobal block sized for all recipients and marshals each structure into it in
 * collection order. Callers pass Handle to the native call and must Dispose afterward. Dispose
 * destroys the marshalled fields and frees the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;

namespace SelteFen.Konfig
{
#region Utility classes

    /// <summary>Represents an email recipient</summary>
    public class Recipient
    {
        /// <summary>E-mail address of the recipient</summary>
        public string Address;
        /// <summary>Display name of the recipient (optional)</summary>
        public string DisplayName;
        /// <summary>Whether recipient is to, cc, bcc</summary>
        public RecipientType RecipientType = RecipientType.To;

        /// <summary>Constructor</summary>
        public Recipient(string address)
        {
            // RecipientType keeps its field default of To in this constructor and the next one.
            Address = address;
        }

        /// <summary>Constructor</summary>
        public Recipient(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        /// <summary>Constructor with recipient type</summary>
        public Recipient(string address, RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }

        /// <summary>Constructor</summary>
        public Recipient(string address, string displayName, RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        /// <summary>Convenience function which creates a MapiRecipDesc (for
        /// required for interop) representing this recipient</summary>
        /// <returns>The MapiRecipDesc representing this recipient</returns>
        internal MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
        {
            MAPIHelperInterop.MapiRecipDesc interop = new MAPIHelperInterop.MapiRecipDesc();
            if (DisplayName == null)
                interop.Name = Address;
            else
            {
                interop.Name = DisplayName;
                interop.Address = Address;
            }
            // The enum's numeric value is passed unchanged, so its members must carry the
            // recipient class codes the interop layer expects.
            interop.RecipientClass = (int)RecipientType;
            return interop;
        }
    }

    /// <summary>Collection of email recipients for attachment to an e-mail</summary>
    public class RecipientCollection : System.Collections.CollectionBase
    {
        /// <summary>Add a recipient to the collection</summary>
        public void Add(Recipient value)
        {
            // CollectionBase.List is non-generic, which is why the indexer below casts items back
            // to Recipient.
            List.Add(value);
        }

        /// <summary>Add an address to the collection</summary>
        public void Add(string address)
        {
            Add(new Recipient(address));
        }

        /// <summary>Add an address and display name to the collection</summary>
        public void Add(string address, string displayName)
        {
            Add(new Recipient(address, displayName));
        }

        /// <summary>Add an address and recipient type to the collection</summary>
        public void Add(string address, RecipientType recipientType)
        {
            Add(new Recipient(address, recipientType));
        }

        /// <summary>Add an address, display name and recipient type to the collection</summary>
        public void Add(string address, string displayName, RecipientType recipientType)
        {
            Add(new Recipient(address, displayName, recipientType));
        }

        /// <summary>Returns an item from the Recipient collection</summary>
        /// <param name="index">The item number</param>
        public Recipient this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
            // list.
            get { return (Recipient)List[index]; }
        }

        /// <summary>Convenience function which creates a FixedRecipientCollection 
        /// object (for interop) representing this recipient list.</summary>
        /// <returns>The InteropRecipientCollection representing this list of Recipients.</returns>
        internal InteropRecipientCollection GetInteropRepresentation()
        {
            // The struct is returned by value and the caller owns its unmanaged block. Dispose it
            // exactly once after the native call. Another copy of the struct still holds the old
            // pointer and count after one copy is disposed.
            return new InteropRecipientCollection(this);
        }

        /// <summary>
        /// The layout is one unmanaged array of MapiRecipDesc. Handle points to its first element,
        /// or is zero when the list is empty.
        /// </summary>
        internal struct InteropRecipientCollection : IDisposable
        {
            /// <summary>Pointer returned by Marshal's AllocHGlobal</summary>
            IntPtr _handle;
            int _count; // because _outer.Count may change later

            /// <summary>Convert a RecipientCollection object to an extern C ColeMailRecipient
            /// structure. (Internal function, not visible to package users).</summary>
            /// <param name="outer">RecipientCollection object to be converted</param>
            public InteropRecipientCollection(RecipientCollection outer)
            {
                _count = outer.Count;

                // Nothing is allocated for an empty list, so Handle is IntPtr.Zero and Dispose
                // does nothing.
                if (_count == 0)
                {
                    _handle = IntPtr.Zero;  // null list
                    return;
                }

                int structSize = Marshal.SizeOf(typeof(MAPIHelperInterop.MapiRecipDesc));
                // The block is a packed array. For example, three recipients with structure size S
                // take 3*S bytes, and recipient i starts at offset i*S.
                _handle = Marshal.AllocHGlobal(_count * structSize);

                IntPtr currentPtr = _handle;
                foreach (Recipient r in outer) // enumerate the collection
                {
                    // Passing false is required because the fresh memory holds no earlier
                    // structure to free. Any string fields are marshalled into separate unmanaged
                    // allocations that Dispose later releases.
                    Marshal.StructureToPtr(r.GetInteropRepresentation(), currentPtr, false);
                    // Advancing by the structure size keeps each element at the offset the native
                    // side reads as an array.
                    currentPtr += structSize;
                }
            }

            public IntPtr Handle { get { return _handle; } }

            /// <summary>Implementation of IDisposable, which knows how to free the HGlobal
            /// object. After deletion, the object is zeroed out.</summary>
            public void Dispose()
            {
                // Because _handle is reset below, a second Dispose on the same instance does
                // nothing.
                if (_handle != IntPtr.Zero)
                {
                    // clean up individual pointers

                    Type t = typeof(MAPIHelperInterop.MapiRecipDesc);
                    int structSize = Marshal.SizeOf(t);
                    IntPtr currentPtr = _handle;

                    // Dispose walks the same stride as the constructor, using the count captured
                    // at construction rather than the collection's current size.
                    for (int i = 0; i < _count; i++)
                    {
                        // delete all items in the structure, not the structure itself
                        Marshal.DestroyStructure(currentPtr, t);
                        currentPtr += structSize;
                    }

                    // clean up the collection
                    Marshal.FreeHGlobal(_handle);
                    // Zeroing the handle and count marks this copy as released.
                    _handle = IntPtr.Zero;
                    _count = 0;
                }
            }
        }
    }
#endregion
}
