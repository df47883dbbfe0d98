/*
 * The rest of the program's Gambio GX REST API v3 models, beside their enums in SelteFen.cs:
 * orders with their addresses, items and totals, customers, products and countries, with the
 * fields the Gambio import reads. Property names match the API's JSON fields (Newtonsoft.Json
 * reads them without regard to case); the gender fields are the API's "m"/"f" strings.
 */
namespace Gambio {
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class GXOrder
    {
        public long Id { get; set; }
        public long StatusId { get; set; }
        /// <summary>Date and time as the API sends it, e.g. "2024-05-06 07:08:09".</summary>
        public string PurchaseDate { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? TotalWeight { get; set; }
        public GXOrderCustomer Customer { get; set; }
        public GXOrderAddresses Addresses { get; set; }
        public GXOrderPaymentType PaymentType { get; set; }
        public GXOrderShippingType ShippingType { get; set; }
        public List<GXOrderItem> Items { get; set; }
        public List<GXOrderTotal> Totals { get; set; }
    }

    public class GXOrderCustomer
    {
        public long? Id { get; set; }
        public string Email { get; set; }
    }

    public class GXOrderAddresses
    {
        public GXOrderAddress Billing { get; set; }
        public GXOrderAddress Delivery { get; set; }
    }

    public class GXOrderAddress
    {
        public string Company { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Street { get; set; }
        public string AdditionalAddressInfo { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public long CountryId { get; set; }
    }

    public class GXOrderPaymentType
    {
        public string Title { get; set; }
    }

    public class GXOrderShippingType
    {
        public string Title { get; set; }
    }

    public class GXOrderItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? FinalPrice { get; set; }
        /// <summary>Tax rate in percent, e.g. 19.</summary>
        public decimal? Tax { get; set; }
        public string QuantityUnitName { get; set; }
        public string ShippingTimeInformation { get; set; }
        public string CheckoutInformation { get; set; }
        public List<GXOrderItemAttributes> Attributes { get; set; }
        public GXOrderItemAddonValues AddonValues { get; set; }
    }

    public class GXOrderItemAttributes
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class GXOrderItemAddonValues
    {
        public string ProductId { get; set; }
    }

    /// <summary>One line of the order totals; Class names it, e.g. ot_shipping, ot_gv, ot_coupon, ot_total.</summary>
    public class GXOrderTotal
    {
        public string Class { get; set; }
        public string Title { get; set; }
        public decimal? Value { get; set; }
    }

    public class GXCustomer
    {
        public long? Id { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public GXCustomerGender? Gender { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
    }

    public class GXProduct
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public string Ean { get; set; }
        public decimal? Price { get; set; }
        public string DateAdded { get; set; }
    }

    public class GXCountry
    {
        public string Name { get; set; }
    }
}
