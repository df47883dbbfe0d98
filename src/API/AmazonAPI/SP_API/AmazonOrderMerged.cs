/*
 * An order from the Selling Partner API together with all its items, as AmazonSPApiDAL.GetOrderDetails
 * returns it and the import window shows and imports it.
 */
using System.Collections.Generic;
using SellingPartnerAPI.OrderAPI.Model;

namespace SelteFen.API.AmazonAPI.SP_API
{
    public class AmazonOrderMerged
    {
        public Order Order { get; set; }
        public List<OrderItem> OrderItems { get; set; }
    }
}
