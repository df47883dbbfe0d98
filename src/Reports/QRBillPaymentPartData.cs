/*
 * The payment part of a Swiss QR-bill as ReportDokument.GenerateQrBillPaymentPartData fills it:
 * the text encoded in the QR code (QRCodeData) and the display texts that a layout prints beside
 * it. An instance built with no values is the empty payment part.
 */
using System;

namespace SelteFen.Reports
{
    [Serializable]
    public class QRBillPaymentPartData
    {
        /// <summary>IBAN in groups of four, as printed.</summary>
        public string Account { get; set; }
        public string AdditionalInformation { get; set; }
        public string ReferenceNumber { get; set; }
        public string UltimateCreditor { get; set; }
        public string Creditor { get; set; }
        public string Debtor { get; set; }
        public DateTime? DueDate { get; set; }
        /// <summary>The text the QR code encodes, one field a line.</summary>
        public string QRCodeData { get; set; }
        public string Currency { get; set; }
        public decimal Amount { get; set; }
        public string BetragString { get; set; }
        public string Support { get; set; }
    }
}
