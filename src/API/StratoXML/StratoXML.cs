/*
 * Maps the shop export's XML order file onto classes for XmlSerializer. An Orders root holds the
 * shop identifier and a list of Order elements, and each order carries addresses, line items,
 * document numbers and a series of status timestamps. Every element value is kept as a raw string,
 * so numbers and dates arrive exactly as the export wrote them. Order adds read-only properties
 * that parse the timestamps, format both addresses, list the line items as text and reach into the
 * document tree for the invoice number. XmlSerializer ignores these get-only properties, so they
 * play no part in reading or writing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace SelteFen.API.StratoXML
{
    /// <summary>
    /// Element names in these attributes must match the export's tags exactly, including case such
    /// as EMail and Zipcode. XmlRoot on a nested class takes effect only when that class is itself
    /// the document root; as a member, its tag comes from the XmlElement on the owning property.
    /// </summary>
    [XmlRoot(ElementName = "Shop")]
    public class Shop
    {
        /// <summary>
        /// Kept as a string; nothing here checks its format.
        /// </summary>
        [XmlElement(ElementName = "GUID")]
        public string GUID { get; set; }
    }

    /// <summary>
    /// Matches ShippingAddress field for field, but the two are separate classes, so a tag change
    /// has to be made in both.
    /// </summary>
    [XmlRoot(ElementName = "BillingAddress")]
    public class BillingAddress
    {
        [XmlElement(ElementName = "Company")]
        public string Company { get; set; }
        [XmlElement(ElementName = "FirstName")]
        public string FirstName { get; set; }
        [XmlElement(ElementName = "LastName")]
        public string LastName { get; set; }
        /// <summary>
        /// Salutation, Birthday, State, Company, EMail and the phone fields are read, but Order's
        /// formatted address strings use none of them.
        /// </summary>
        [XmlElement(ElementName = "Salutation")]
        public string Salutation { get; set; }
        /// <summary>
        /// Stays text; no code here parses it into a date.
        /// </summary>
        [XmlElement(ElementName = "Birthday")]
        public string Birthday { get; set; }
        [XmlElement(ElementName = "Street")]
        public string Street { get; set; }
        [XmlElement(ElementName = "Zipcode")]
        public string Zipcode { get; set; }
        [XmlElement(ElementName = "State")]
        public string State { get; set; }
        [XmlElement(ElementName = "City")]
        public string City { get; set; }
        [XmlElement(ElementName = "EMail")]
        public string EMail { get; set; }
        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }
        [XmlElement(ElementName = "PhoneCell")]
        public string PhoneCell { get; set; }
        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    /// <summary>
    /// If the ShippingAddress element is absent, Addresses.ShippingAddress stays null, and
    /// Order.ShippingAddress turns that into an empty string.
    /// </summary>
    [XmlRoot(ElementName = "ShippingAddress")]
    public class ShippingAddress
    {
        [XmlElement(ElementName = "Company")]
        public string Company { get; set; }
        [XmlElement(ElementName = "FirstName")]
        public string FirstName { get; set; }
        [XmlElement(ElementName = "LastName")]
        public string LastName { get; set; }
        [XmlElement(ElementName = "Salutation")]
        public string Salutation { get; set; }
        [XmlElement(ElementName = "Birthday")]
        public string Birthday { get; set; }
        [XmlElement(ElementName = "Street")]
        public string Street { get; set; }
        [XmlElement(ElementName = "Zipcode")]
        public string Zipcode { get; set; }
        [XmlElement(ElementName = "State")]
        public string State { get; set; }
        [XmlElement(ElementName = "City")]
        public string City { get; set; }
        [XmlElement(ElementName = "EMail")]
        public string EMail { get; set; }
        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }
        [XmlElement(ElementName = "PhoneCell")]
        public string PhoneCell { get; set; }
        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    /// <summary>
    /// Holds at most one address of each kind; either may be missing, and Order's address getters
    /// check for that.
    /// </summary>
    [XmlRoot(ElementName = "Addresses")]
    public class Addresses
    {
        [XmlElement(ElementName = "BillingAddress")]
        public BillingAddress BillingAddress { get; set; }
        [XmlElement(ElementName = "ShippingAddress")]
        public ShippingAddress ShippingAddress { get; set; }
    }

    /// <summary>
    /// Quantity, prices, discount and rate are all strings in the export's own number format.
    /// Callers must parse them, and Order.LineItemsString prints them unchanged.
    /// </summary>
    [XmlRoot(ElementName = "LineItem")]
    public class LineItem
    {
        [XmlElement(ElementName = "Id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }
        [XmlElement(ElementName = "OrderUnit")]
        public string OrderUnit { get; set; }
        /// <summary>
        /// UnitPrice, Discount and TaxRate are read but left out of Order.LineItemsString, which
        /// shows only the TotalPrice amount.
        /// </summary>
        [XmlElement(ElementName = "UnitPrice")]
        public string UnitPrice { get; set; }
        [XmlElement(ElementName = "Discount")]
        public string Discount { get; set; }
        [XmlElement(ElementName = "TotalPrice")]
        public string TotalPrice { get; set; }
        [XmlElement(ElementName = "TaxRate")]
        public string TaxRate { get; set; }
    }

    /// <summary>
    /// IsShippingIncluded is a string rather than a bool, so the serializer accepts whatever text
    /// the export writes there.
    /// </summary>
    [XmlRoot(ElementName = "LineItemSalesDiscount")]
    public class LineItemSalesDiscount
    {
        [XmlElement(ElementName = "Id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "TotalPrice")]
        public string TotalPrice { get; set; }
        [XmlElement(ElementName = "IsShippingIncluded")]
        public string IsShippingIncluded { get; set; }
    }

    /// <summary>
    /// Shipping is a separate element next to the regular items, so it never appears in the list
    /// that LineItemsString walks.
    /// </summary>
    [XmlRoot(ElementName = "LineItemShipping")]
    public class LineItemShipping
    {
        [XmlElement(ElementName = "Id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "TotalPrice")]
        public string TotalPrice { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "TaxRate")]
        public string TaxRate { get; set; }
    }

    /// <summary>
    /// Bank, creditor and mandate fields stay raw text; no code here reads or checks them.
    /// </summary>
    [XmlRoot(ElementName = "LineItemPayment")]
    public class LineItemPayment
    {
        [XmlElement(ElementName = "Id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "TotalPrice")]
        public string TotalPrice { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "BankAccountHolder")]
        public string BankAccountHolder { get; set; }
        [XmlElement(ElementName = "BankAccountNo")]
        public string BankAccountNo { get; set; }
        [XmlElement(ElementName = "BankCode")]
        public string BankCode { get; set; }
        [XmlElement(ElementName = "BankName")]
        public string BankName { get; set; }
        [XmlElement(ElementName = "CreditorID")]
        public string CreditorID { get; set; }
        [XmlElement(ElementName = "MandateID")]
        public string MandateID { get; set; }
    }

    /// <summary>
    /// LineItem elements sit directly under LineItems with no wrapper element, and each becomes one
    /// list entry in document order. Shipping, payment and sales discount are single elements
    /// beside them.
    /// </summary>
    [XmlRoot(ElementName = "LineItems")]
    public class LineItems
    {
        [XmlElement(ElementName = "LineItem")]
        public List<LineItem> LineItem { get; set; }

        [XmlElement(ElementName = "LineItemShipping")]
        public LineItemShipping LineItemShipping { get; set; }

        [XmlElement(ElementName = "LineItemPayment")]
        public LineItemPayment LineItemPayment { get; set; }

        [XmlElement(ElementName = "LineItemSalesDiscount")]
        public LineItemSalesDiscount LineItemSalesDiscount { get; set; }

    }

    /// <summary>
    /// The invoice and packing slip classes each hold one child element, so one number per document
    /// type is read from an order.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "InvoiceNumber")]
        public string InvoiceNumber { get; set; }
    }

    [XmlRoot(ElementName = "Invoices")]
    public class Invoices
    {
        [XmlElement(ElementName = "Invoice")]
        public Invoice Invoice { get; set; }
    }

    [XmlRoot(ElementName = "PackingSlip")]
    public class PackingSlip
    {
        [XmlElement(ElementName = "PackingSlipNumber")]
        public string PackingSlipNumber { get; set; }
    }

    [XmlRoot(ElementName = "PackingSlips")]
    public class PackingSlips
    {
        [XmlElement(ElementName = "PackingSlip")]
        public PackingSlip PackingSlip { get; set; }
    }

    /// <summary>
    /// Order.InvoiceNumber reads the invoice path; packing slip numbers are reached only through
    /// these properties directly.
    /// </summary>
    [XmlRoot(ElementName = "OrderDocuments")]
    public class OrderDocuments
    {
        [XmlElement(ElementName = "Invoices")]
        public Invoices Invoices { get; set; }
        [XmlElement(ElementName = "PackingSlips")]
        public PackingSlips PackingSlips { get; set; }
    }

    /// <summary>
    /// One exported order. The serialized members are all strings or nested element classes, and
    /// the read-only members below derive values from them.
    /// </summary>
    [XmlRoot(ElementName = "Order")]
    public class Order
    {
        [XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber { get; set; }
        [XmlElement(ElementName = "CustomerNumber")]
        public string CustomerNumber { get; set; }
        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }
        [XmlElement(ElementName = "Language")]
        public string Language { get; set; }
        [XmlElement(ElementName = "Locale")]
        public string Locale { get; set; }
        [XmlElement(ElementName = "TaxArea")]
        public string TaxArea { get; set; }
        [XmlElement(ElementName = "TaxModel")]
        public string TaxModel { get; set; }
        /// <summary>
        /// Totals are strings, so GrandTotal, TotalBeforeTax and TotalTax are not checked against
        /// each other or against the line items.
        /// </summary>
        [XmlElement(ElementName = "GrandTotal")]
        public string GrandTotal { get; set; }
        [XmlElement(ElementName = "TotalBeforeTax")]
        public string TotalBeforeTax { get; set; }
        [XmlElement(ElementName = "TotalTax")]
        public string TotalTax { get; set; }
        [XmlElement(ElementName = "Addresses")]
        public Addresses Addresses { get; set; }
        [XmlElement(ElementName = "LineItems")]
        public LineItems LineItems { get; set; }
        /// <summary>
        /// Status timestamps in the export's text form; each has a parsed nullable counterpart
        /// below.
        /// </summary>
        [XmlElement(ElementName = "CreationDate")]
        public string CreationDate { get; set; }
        [XmlElement(ElementName = "ViewedOn")]
        public string ViewedOn { get; set; }
        [XmlElement(ElementName = "InProcessOn")]
        public string InProcessOn { get; set; }
        [XmlElement(ElementName = "PendingOn")]
        public string PendingOn { get; set; }
        [XmlElement(ElementName = "DispatchedOn")]
        public string DispatchedOn { get; set; }
        [XmlElement(ElementName = "ShippedOn")]
        public string ShippedOn { get; set; }
        [XmlElement(ElementName = "InvoicedOn")]
        public string InvoicedOn { get; set; }
        [XmlElement(ElementName = "PaidOn")]
        public string PaidOn { get; set; }
        [XmlElement(ElementName = "ArchivedOn")]
        public string ArchivedOn { get; set; }
        [XmlElement(ElementName = "ClosedOn")]
        public string ClosedOn { get; set; }
        [XmlElement(ElementName = "CustomerComment")]
        public string CustomerComment { get; set; }
        [XmlElement(ElementName = "OrderDocuments")]
        public OrderDocuments OrderDocuments { get; set; }

        /// <summary>
        /// Each getter parses again on every access with DateTime.TryParse, which uses the current
        /// culture. A missing element leaves the string null, TryParse fails on null, and the
        /// result is null, as it is for any text that cannot be parsed.
        /// </summary>
        public DateTime? CreationDateD => DateTime.TryParse(CreationDate, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? ViewedOnD => DateTime.TryParse(ViewedOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? InProcessOnD => DateTime.TryParse(InProcessOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? PendingOnD => DateTime.TryParse(PendingOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? DispatchedOnD => DateTime.TryParse(DispatchedOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? ShippedOnD => DateTime.TryParse(ShippedOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? InvoicedOnD => DateTime.TryParse(InvoicedOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? PaidOnD => DateTime.TryParse(PaidOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? ArchivedOnD => DateTime.TryParse(ArchivedOn, out var vDate) ? vDate : (DateTime?)null;

        public DateTime? ClosedOnD => DateTime.TryParse(ClosedOn, out var vDate) ? vDate : (DateTime?)null;

        /// <summary>
        /// Formats the billing address from first and last name, street, zip code, city and
        /// country, passes null as the sixth argument, then runs CleanUp on the result. A missing
        /// Addresses or BillingAddress gives an empty string, never null.
        /// </summary>
        public string BillingAddress
        {
            get
            {
                var vBillingAdresse = Addresses?.BillingAddress;
                if (vBillingAdresse != null)
                {
                    return Konfig.Helpers.FormatAdresse(vBillingAdresse.FirstName, vBillingAdresse.LastName,
                        vBillingAdresse.Street, vBillingAdresse.Zipcode, vBillingAdresse.City, null, vBillingAdresse.Country).CleanUp();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Works like BillingAddress but reads the shipping address, and likewise gives an empty
        /// string when it is absent.
        /// </summary>
        public string ShippingAddress
        {
            get
            {
                var vShippingAdresse = Addresses?.ShippingAddress;
                if (vShippingAdresse != null)
                {
                    return Konfig.Helpers.FormatAdresse(vShippingAdresse.FirstName, vShippingAdresse.LastName,
                        vShippingAdresse.Street, vShippingAdresse.Zipcode, vShippingAdresse.City, null, vShippingAdresse.Country).CleanUp();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Builds one line per non-null item, each ending in AppendLine's newline. For Id 7, Name
        /// Tee, Quantity 2, OrderUnit Stk and TotalPrice 19.90 the line reads "7, Tee, 2
        /// Stk,total:19.90". A null LineItems or list gives an empty string.
        /// </summary>
        public string LineItemsString
        {
            get
            {
                var vStringBuilder = new StringBuilder();
                var vLineItems = LineItems?.LineItem;

                if (vLineItems != null)
                {
                    foreach (var vLineItem in vLineItems)
                    {
                        if (vLineItem != null)
                        {
                            var vLine = $"{vLineItem.Id}, {vLineItem.Name}, {vLineItem.Quantity} {vLineItem.OrderUnit},total:{vLineItem.TotalPrice}";
                            vStringBuilder.AppendLine(vLine);
                        }
                    }
                }

                return vStringBuilder.ToString();
            }
        }

        /// <summary>
        /// Walks OrderDocuments, Invoices and Invoice with null-conditional access, so a missing
        /// level at any depth yields null instead of throwing.
        /// </summary>
        public string InvoiceNumber => OrderDocuments?.Invoices?.Invoice?.InvoiceNumber;
    }

    /// <summary>
    /// Document root: a single Shop element followed by Order elements placed directly under it,
    /// which fill the list in document order.
    /// </summary>
    [XmlRoot(ElementName = "Orders")]
    public class Orders
    {
        [XmlElement(ElementName = "Shop")]
        public Shop Shop { get; set; }
        [XmlElement(ElementName = "Order")]
        public List<Order> Order { get; set; }
    }
}
