/*
 * One row of the Amazon import: an order with its items and the shipment fees charged for it. The
 * import window builds the rows and DokumentDal.ImportRechnungFromAmazonMarketplaceAPI turns each
 * into an invoice.
 */
using System.Diagnostics;
using SelteFen.API.AmazonAPI.SP_API;
using Order = SellingPartnerAPI.OrderAPI.Model.Order;

namespace SelteFen.API.AmazonAPI
{
    /// <summary>
    /// In the debugger a row shows as "order ID: purchase date".
    /// </summary>
    [DebuggerDisplay($"{{{nameof(OrderAndShipmentFee.OrderWithOrderItems)}.{nameof(AmazonOrderMerged.Order)}.{nameof(Order.AmazonOrderId)}}}: {{{nameof(OrderAndShipmentFee.OrderWithOrderItems)}.{nameof(AmazonOrderMerged.Order)}.{nameof(Order.PurchaseDate)}}}")]
    public class OrderAndShipmentFee
    {
        /// <summary>
        /// The grid columns bind to paths below these two properties. Rows whose Fee is null show
        /// empty fee cells.
        /// </summary>
        public AmazonOrderMerged OrderWithOrderItems {get;set;}
        public ShipmentOrderFee Fee {get;set;}
    }
}
