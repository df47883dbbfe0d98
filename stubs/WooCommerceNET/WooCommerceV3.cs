/*
 * Stand-in for WooCommerceNET (a WooCommerce REST client), which no registry serves; compiled
 * into the program (see RestAPI.cs). This file: the v3 endpoints (orders, customers, products
 * with their variations, tax rates, tax classes) and the fields the program reads, with the JSON
 * field names of the REST API.
 */
using System;
using System.Collections.Generic;
using WooCommerceNET.Base;
using WooCommerceNET.WooCommerce.v2;

namespace WooCommerceNET.WooCommerce.v3
{
    public class WCObject
    {
        /// <summary>
        /// Only these five endpoints are set up, and each offers only GetAll. The library's
        /// WCObject also has other endpoints, such as coupons and webhooks, and lets items be
        /// fetched one at a time, added, updated and deleted.
        /// </summary>
        public WCObject(RestAPI pApi)
        {
            Order = new WCItem<Order>(pApi, "orders");
            Customer = new WCItem<Customer>(pApi, "customers");
            Product = new ProductItem(pApi);
            TaxRate = new WCItem<TaxRate>(pApi, "taxes");
            TaxClass = new WCItem<TaxClass>(pApi, "taxes/classes");
        }

        public WCItem<Order> Order { get; }
        public WCItem<Customer> Customer { get; }
        public ProductItem Product { get; }
        public WCItem<TaxRate> TaxRate { get; }
        public WCItem<TaxClass> TaxClass { get; }

        public class ProductItem : WCItem<Product>
        {
            public ProductItem(RestAPI pApi) : base(pApi, "products")
            {
                Variations = new WCSubItem<Variation>(pApi, "products", "variations");
            }

            public WCSubItem<Variation> Variations { get; }
        }
    }

    /// <summary>
    /// Newtonsoft fills only the fields listed here and skips the rest of the JSON. The library's
    /// Order also carries fields such as customer_note, tax_lines and coupon_lines.
    /// </summary>
    public class Order
    {
        public long? id { get; set; }
        public string number { get; set; }
        public string status { get; set; }
        public string currency { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_completed { get; set; }
        public long? customer_id { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public decimal? shipping_total { get; set; }
        public decimal? shipping_tax { get; set; }
        public string payment_method { get; set; }
        public string payment_method_title { get; set; }
        public OrderBilling billing { get; set; }
        public OrderShipping shipping { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public List<OrderLineItem> line_items { get; set; }
        public List<OrderFeeLine> fee_lines { get; set; }
        public List<OrderShippingLine> shipping_lines { get; set; }
    }

    public class OrderShipping
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
    }

    public class OrderBilling : OrderShipping
    {
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class OrderFeeLine
    {
        public string name { get; set; }
        public decimal? total { get; set; }
        public List<TaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderShippingLine
    {
        public string method_title { get; set; }
        public decimal? total { get; set; }
        public List<TaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class Customer
    {
        public long? id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public DateTime? date_created { get; set; }
        public List<CustomerMeta> meta_data { get; set; }
        public OrderBilling billing { get; set; }
        public OrderShipping shipping { get; set; }
    }

    public class Product
    {
        public long? id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
        public string tax_status { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public List<long> variations { get; set; }
    }

    public class Variation
    {
        public long? id { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
        public string description { get; set; }
        public DateTime? date_modified { get; set; }
        public List<VariationAttribute> attributes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class VariationAttribute
    {
        public string name { get; set; }
        public string option { get; set; }
    }

    /// <summary>Only listed by the program; no field of it is read.</summary>
    public class TaxRate
    {
    }

    /// <summary>Only listed by the program; no field of it is read.</summary>
    public class TaxClass
    {
    }
}
