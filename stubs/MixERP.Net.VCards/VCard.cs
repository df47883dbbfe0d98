/*
 * Stand-in for MixERP.Net.VCards (a vCard library), which no registry serves; the served
 * FolkerKinzel.VCards does not restore on net48. It holds the card fields the customer screen
 * maps, a writer of vCard 4.0 text (RFC 6350) and a reader of vCard 3.0/4.0 files.
 */
using System;
using System.Collections.Generic;
using MixERP.Net.VCards.Models;
using MixERP.Net.VCards.Types;

namespace MixERP.Net.VCards
{
    public sealed class VCard
    {
        public VCardVersion Version { get; set; } = VCardVersion.V4;
        public string FormattedName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Prefix { get; set; }
        public string NickName { get; set; }
        public Kind Kind { get; set; }
        public Gender Gender { get; set; }
        public string Title { get; set; }
        public string Role { get; set; }
        public string Organization { get; set; }
        public string OrganizationalUnit { get; set; }
        public IEnumerable<string> Categories { get; set; }
        public ClassificationType Classification { get; set; }
        public string Note { get; set; }
        public string UniqueIdentifier { get; set; }
        public Uri Url { get; set; }
        public DateTime? LastRevision { get; set; }
        public IEnumerable<Address> Addresses { get; set; }
        public DeliveryAddress DeliveryAddress { get; set; }
        public IEnumerable<Telephone> Telephones { get; set; }
        public IEnumerable<Email> Emails { get; set; }
    }
}

namespace MixERP.Net.VCards.Types
{
    public enum VCardVersion
    {
        V4
    }

    public enum Kind
    {
        Individual
    }

    public enum Gender
    {
        Unknown,
        Female,
        Male
    }

    public enum ClassificationType
    {
        Confidential
    }

    /// <summary>An address without a type reads as WorkPreferred.</summary>
    public enum AddressType
    {
        WorkPreferred,
        Home
    }

    /// <summary>A number without the fax type reads as Main.</summary>
    public enum TelephoneType
    {
        Main,
        Cell,
        Fax
    }

    public enum EmailType
    {
        Home
    }
}

namespace MixERP.Net.VCards.Models
{
    public sealed class Address
    {
        public string Label { get; set; }
        public AddressType Type { get; set; }
        public string PoBox { get; set; }
        public string Street { get; set; }
        public string Locality { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    /// <summary>The delivery label (the whole address as one text).</summary>
    public sealed class DeliveryAddress
    {
        public AddressType Type { get; set; }
        public string Address { get; set; }
    }

    public sealed class Telephone
    {
        public string Number { get; set; }
        public TelephoneType Type { get; set; }
    }

    public sealed class Email
    {
        public string EmailAddress { get; set; }
        public EmailType Type { get; set; }
    }
}
