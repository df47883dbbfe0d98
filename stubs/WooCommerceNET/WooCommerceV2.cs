/*
 * Stand-in for WooCommerceNET (a WooCommerce REST client), which no registry serves; compiled
 * into the program (see RestAPI.cs). This file: the v2 types the program reads from v3 orders
 * and customers (line items, taxes, meta data), with the JSON field names of the REST API.
 */
using System.Collections.Generic;

namespace WooCommerceNET.WooCommerce.v2
{
    public class OrderLineItem
    {
        public string name { get; set; }
        public long? product_id { get; set; }
        public long? variation_id { get; set; }
        public string sku { get; set; }
        public decimal? quantity { get; set; }
        public decimal? price { get; set; }
        public decimal? total_tax { get; set; }
        public List<TaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class TaxItem
    {
        public decimal? total { get; set; }
    }

    public class OrderMeta
    {
        public string key { get; set; }
        public object value { get; set; }
    }

    public class CustomerMeta
    {
        public string key { get; set; }
        public object value { get; set; }
    }
}
