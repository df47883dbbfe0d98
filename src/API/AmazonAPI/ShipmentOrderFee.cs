/*
 * The fees Amazon charged for the shipment of one order, taken from the financial events' fee
 * list by fee type. The import books their sum as one fee.
 */
namespace SelteFen.API.AmazonAPI
{
    public class ShipmentOrderFee
    {
        public string AmazonOrderId { get; set; }
        public decimal? FBAPerUnitFulfillmentFeeAmount { get; set; }
        public decimal? CommissionAmount { get; set; }
        public decimal? FixedClosingFeeAmount { get; set; }
        public decimal? GiftwrapChargebackAmount { get; set; }
        public decimal? ShippingChargebackAmount { get; set; }
        public decimal? VariableClosingFeeAmount { get; set; }
    }
}
