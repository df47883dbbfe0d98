/*
 * XmlSerializer classes for the UN/CEFACT Cross Industry Invoice (CII D16B) as used by
 * ZUGFeRD 2.3.2 / Factur-X and XRechnung CII. Only the elements the program reads or writes are
 * declared; each class keeps the element names, the element order and the namespaces of the
 * published schema, so unknown elements of a received file are skipped on reading.
 * rsm = CrossIndustryInvoice:100, ram = ReusableAggregateBusinessInformationEntity:100,
 * udt = UnqualifiedDataType:100, qdt = QualifiedDataType:100.
 */
using System;
using System.Xml.Serialization;

namespace SelteFen.Zugferd.Zugferd232
{
    /// <summary>
    /// Holds the four namespace URIs that the XmlType and XmlRoot attributes below refer to. A
    /// changed string makes the serializer stop matching the elements of that prefix: the root then
    /// fails to deserialize, and other elements are passed over, leaving their properties null.
    /// </summary>
    internal static class CiiNamespaces
    {
        public const string Rsm = "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100";
        public const string Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";
        public const string Udt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100";
        public const string Qdt = "urn:un:unece:uncefact:data:standard:QualifiedDataType:100";
    }

    #region rsm

    /// <summary>
    /// Each property is written as a child element in its declaring type's namespace and in
    /// declaration order. These three therefore come out as rsm elements, while properties inside
    /// ram classes become ram elements. A null property writes no element at all.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Rsm)]
    [XmlRoot("CrossIndustryInvoice", Namespace = CiiNamespaces.Rsm, IsNullable = false)]
    public class CrossIndustryInvoiceType
    {
        public ExchangedDocumentContextType ExchangedDocumentContext { get; set; }
        public ExchangedDocumentType ExchangedDocument { get; set; }
        public SupplyChainTradeTransactionType SupplyChainTradeTransaction { get; set; }
    }

    #endregion

    #region ram

    /// <summary>
    /// Both parameters share one type that wraps only an ID. The guideline parameter's ID names the
    /// specification profile the invoice claims to follow.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class ExchangedDocumentContextType
    {
        public DocumentContextParameterType BusinessProcessSpecifiedDocumentContextParameter { get; set; }
        public DocumentContextParameterType GuidelineSpecifiedDocumentContextParameter { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class DocumentContextParameterType
    {
        public IDType ID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class ExchangedDocumentType
    {
        /// <summary>
        /// ID is the invoice number. TypeCode takes a code from UNTDID 1001, such as 380 for a
        /// commercial invoice or 381 for a credit note.
        /// </summary>
        public IDType ID { get; set; }
        public TextType Name { get; set; }
        public DocumentCodeType TypeCode { get; set; }
        public DateTimeType IssueDateTime { get; set; }
        /// <summary>
        /// XmlElement on an array makes each item a repeated sibling element named IncludedNote,
        /// with no wrapper. Without it, the serializer would nest the items inside one IncludedNote
        /// container, which the schema does not allow. The other arrays marked this way below
        /// behave the same.
        /// </summary>
        [XmlElement("IncludedNote")]
        public NoteType[] IncludedNote { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class NoteType
    {
        /// <summary>
        /// Content holds the free text. SubjectCode, when set, qualifies the note with a code from
        /// UNTDID 4451.
        /// </summary>
        public TextType Content { get; set; }
        public CodeType SubjectCode { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class SupplyChainTradeTransactionType
    {
        /// <summary>
        /// Line items come before the three header blocks because the schema places them first.
        /// Moving this property would move the elements, and the file would no longer validate.
        /// </summary>
        [XmlElement("IncludedSupplyChainTradeLineItem")]
        public SupplyChainTradeLineItemType[] IncludedSupplyChainTradeLineItem { get; set; }
        public HeaderTradeAgreementType ApplicableHeaderTradeAgreement { get; set; }
        public HeaderTradeDeliveryType ApplicableHeaderTradeDelivery { get; set; }
        public HeaderTradeSettlementType ApplicableHeaderTradeSettlement { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class SupplyChainTradeLineItemType
    {
        /// <summary>
        /// AssociatedDocumentLineDocument carries the line number and line notes. The other four
        /// blocks repeat the header's split into product, agreement, delivery and settlement, at
        /// line level.
        /// </summary>
        public DocumentLineDocumentType AssociatedDocumentLineDocument { get; set; }
        public TradeProductType SpecifiedTradeProduct { get; set; }
        public LineTradeAgreementType SpecifiedLineTradeAgreement { get; set; }
        public LineTradeDeliveryType SpecifiedLineTradeDelivery { get; set; }
        public LineTradeSettlementType SpecifiedLineTradeSettlement { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class DocumentLineDocumentType
    {
        public IDType LineID { get; set; }
        [XmlElement("IncludedNote")]
        public NoteType[] IncludedNote { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeProductType
    {
        public IDType GlobalID { get; set; }
        public IDType SellerAssignedID { get; set; }
        public IDType BuyerAssignedID { get; set; }
        public TextType Name { get; set; }
        public TextType Description { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class LineTradeAgreementType
    {
        public ReferencedDocumentType BuyerOrderReferencedDocument { get; set; }
        /// <summary>
        /// One price type serves both gross and net price. A discount on the unit price sits in the
        /// gross price's AppliedTradeAllowanceCharge, and the net price is the gross price minus
        /// it: a gross of 10.00 with a 1.50 allowance gives a net of 8.50.
        /// </summary>
        public TradePriceType GrossPriceProductTradePrice { get; set; }
        public TradePriceType NetPriceProductTradePrice { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradePriceType
    {
        public AmountType ChargeAmount { get; set; }
        /// <summary>
        /// BasisQuantity makes ChargeAmount a price for that many units. A line's net amount is
        /// then BilledQuantity × ChargeAmount ÷ BasisQuantity: 30 units at 12.00 per 10 units give
        /// 36.00. Without BasisQuantity the price is per single unit.
        /// </summary>
        public QuantityType BasisQuantity { get; set; }
        [XmlElement("AppliedTradeAllowanceCharge")]
        public TradeAllowanceChargeType[] AppliedTradeAllowanceCharge { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class LineTradeDeliveryType
    {
        /// <summary>
        /// unitCode holds a UN/ECE Recommendation 20 code, such as H87 for a piece or HUR for an
        /// hour.
        /// </summary>
        public QuantityType BilledQuantity { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class LineTradeSettlementType
    {
        /// <summary>
        /// At line level a tax entry carries only the category code and rate. Amounts are totalled
        /// per category and rate in the header's ApplicableTradeTax.
        /// </summary>
        [XmlElement("ApplicableTradeTax")]
        public TradeTaxType[] ApplicableTradeTax { get; set; }
        public SpecifiedPeriodType BillingSpecifiedPeriod { get; set; }
        [XmlElement("SpecifiedTradeAllowanceCharge")]
        public TradeAllowanceChargeType[] SpecifiedTradeAllowanceCharge { get; set; }
        /// <summary>
        /// LineTotalAmount is the line's net amount after its own allowances and charges. The
        /// header's LineTotalAmount is the sum of these.
        /// </summary>
        public TradeSettlementLineMonetarySummationType SpecifiedTradeSettlementLineMonetarySummation { get; set; }
        [XmlElement("AdditionalReferencedDocument")]
        public ReferencedDocumentType[] AdditionalReferencedDocument { get; set; }
        public TradeAccountingAccountType ReceivableSpecifiedTradeAccountingAccount { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeSettlementLineMonetarySummationType
    {
        public AmountType LineTotalAmount { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeAccountingAccountType
    {
        public IDType ID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class HeaderTradeAgreementType
    {
        /// <summary>
        /// BuyerReference is plain text. Under XRechnung it carries the buyer's routing identifier.
        /// </summary>
        public TextType BuyerReference { get; set; }
        public TradePartyType SellerTradeParty { get; set; }
        public TradePartyType BuyerTradeParty { get; set; }
        public ReferencedDocumentType SellerOrderReferencedDocument { get; set; }
        public ReferencedDocumentType BuyerOrderReferencedDocument { get; set; }
        public ReferencedDocumentType ContractReferencedDocument { get; set; }
        [XmlElement("AdditionalReferencedDocument")]
        public ReferencedDocumentType[] AdditionalReferencedDocument { get; set; }
        public ProcuringProjectType SpecifiedProcuringProject { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradePartyType
    {
        /// <summary>
        /// Both identifier lists may repeat. GlobalID entries need a schemeID from ISO 6523, for
        /// example 0088 for a GLN.
        /// </summary>
        [XmlElement("ID")]
        public IDType[] ID { get; set; }
        [XmlElement("GlobalID")]
        public IDType[] GlobalID { get; set; }
        public TextType Name { get; set; }
        [XmlElement("DefinedTradeContact")]
        public TradeContactType[] DefinedTradeContact { get; set; }
        public TradeAddressType PostalTradeAddress { get; set; }
        /// <summary>
        /// This is the party's electronic address, filled through URIID with a schemeID from the
        /// EAS code list, e.g. EM for an e-mail address.
        /// </summary>
        public UniversalCommunicationType URIUniversalCommunication { get; set; }
        /// <summary>
        /// Registrations repeat per kind and are told apart by the ID's schemeID: VA for a VAT
        /// identifier, FC for a national tax number.
        /// </summary>
        [XmlElement("SpecifiedTaxRegistration")]
        public TaxRegistrationType[] SpecifiedTaxRegistration { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeContactType
    {
        public TextType PersonName { get; set; }
        public TextType DepartmentName { get; set; }
        public UniversalCommunicationType TelephoneUniversalCommunication { get; set; }
        public UniversalCommunicationType EmailURIUniversalCommunication { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class UniversalCommunicationType
    {
        /// <summary>
        /// One type covers two uses: URIID holds an e-mail or electronic address, and
        /// CompleteNumber holds a dialable telephone number. A member left null is not written.
        /// </summary>
        public IDType URIID { get; set; }
        public TextType CompleteNumber { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeAddressType
    {
        /// <summary>
        /// CountryID holds an ISO 3166-1 alpha-2 code such as DE.
        /// </summary>
        public CodeType PostcodeCode { get; set; }
        public TextType LineOne { get; set; }
        public TextType LineTwo { get; set; }
        public TextType CityName { get; set; }
        public CountryIDType CountryID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TaxRegistrationType
    {
        public IDType ID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class ReferencedDocumentType
    {
        /// <summary>
        /// One type serves orders, contracts and attachments, and which members count depends on
        /// the use. An attachment sets IssuerAssignedID, TypeCode 916, Name, and either URIID or
        /// AttachmentBinaryObject.
        /// </summary>
        public IDType IssuerAssignedID { get; set; }
        public IDType URIID { get; set; }
        public IDType LineID { get; set; }
        public DocumentCodeType TypeCode { get; set; }
        public TextType Name { get; set; }
        public BinaryObjectType AttachmentBinaryObject { get; set; }
        public ReferenceCodeType ReferenceTypeCode { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class ProcuringProjectType
    {
        public IDType ID { get; set; }
        public TextType Name { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class HeaderTradeDeliveryType
    {
        /// <summary>
        /// The delivery recipient reuses the full party type. ActualDeliverySupplyChainEvent
        /// carries the delivery date.
        /// </summary>
        public TradePartyType ShipToTradeParty { get; set; }
        public SupplyChainEventType ActualDeliverySupplyChainEvent { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class SupplyChainEventType
    {
        public DateTimeType OccurrenceDateTime { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class HeaderTradeSettlementType
    {
        public TextType PaymentReference { get; set; }
        /// <summary>
        /// The schema puts TaxCurrencyCode before InvoiceCurrencyCode, so the two properties keep
        /// that order.
        /// </summary>
        public CurrencyCodeType TaxCurrencyCode { get; set; }
        public CurrencyCodeType InvoiceCurrencyCode { get; set; }
        [XmlElement("SpecifiedTradeSettlementPaymentMeans")]
        public TradeSettlementPaymentMeansType[] SpecifiedTradeSettlementPaymentMeans { get; set; }
        /// <summary>
        /// Holds one entry per VAT category and rate. CalculatedAmount is BasisAmount × rate ÷ 100,
        /// rounded to two decimals: 105.00 at 19 gives 19.95.
        /// </summary>
        [XmlElement("ApplicableTradeTax")]
        public TradeTaxType[] ApplicableTradeTax { get; set; }
        public SpecifiedPeriodType BillingSpecifiedPeriod { get; set; }
        [XmlElement("SpecifiedTradeAllowanceCharge")]
        public TradeAllowanceChargeType[] SpecifiedTradeAllowanceCharge { get; set; }
        [XmlElement("SpecifiedLogisticsServiceCharge")]
        public LogisticsServiceChargeType[] SpecifiedLogisticsServiceCharge { get; set; }
        [XmlElement("SpecifiedTradePaymentTerms")]
        public TradePaymentTermsType[] SpecifiedTradePaymentTerms { get; set; }
        public TradeSettlementHeaderMonetarySummationType SpecifiedTradeSettlementHeaderMonetarySummation { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeSettlementPaymentMeansType
    {
        /// <summary>
        /// TypeCode comes from UNTDID 4461, for example 58 for a SEPA credit transfer or 59 for a
        /// SEPA direct debit.
        /// </summary>
        public PaymentMeansCodeType TypeCode { get; set; }
        public TextType Information { get; set; }
        public CreditorFinancialAccountType PayeePartyCreditorFinancialAccount { get; set; }
        public CreditorFinancialInstitutionType PayeeSpecifiedCreditorFinancialInstitution { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class CreditorFinancialAccountType
    {
        public IDType IBANID { get; set; }
        public TextType AccountName { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class CreditorFinancialInstitutionType
    {
        public IDType BICID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeTaxType
    {
        /// <summary>
        /// In schema order, CalculatedAmount precedes TypeCode and the rate comes last.
        /// CategoryCode comes from UNCL 5305 (S standard, Z zero, E exempt, AE reverse charge). An
        /// exempt category expects ExemptionReason or ExemptionReasonCode.
        /// </summary>
        public AmountType CalculatedAmount { get; set; }
        public TaxTypeCodeType TypeCode { get; set; }
        public TextType ExemptionReason { get; set; }
        public AmountType BasisAmount { get; set; }
        public TaxCategoryCodeType CategoryCode { get; set; }
        public CodeType ExemptionReasonCode { get; set; }
        public TimeReferenceCodeType DueDateTypeCode { get; set; }
        public PercentType RateApplicablePercent { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class SpecifiedPeriodType
    {
        public DateTimeType StartDateTime { get; set; }
        public DateTimeType EndDateTime { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeAllowanceChargeType
    {
        /// <summary>
        /// ChargeIndicator true marks a charge and false an allowance. With CalculationPercent and
        /// BasisAmount set, ActualAmount is their product over 100: 5 percent of 200.00 gives
        /// 10.00.
        /// </summary>
        public IndicatorType ChargeIndicator { get; set; }
        public PercentType CalculationPercent { get; set; }
        public AmountType BasisAmount { get; set; }
        public AmountType ActualAmount { get; set; }
        public AllowanceChargeReasonCodeType ReasonCode { get; set; }
        public TextType Reason { get; set; }
        public TradeTaxType CategoryTradeTax { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class LogisticsServiceChargeType
    {
        public TextType Description { get; set; }
        public AmountType AppliedAmount { get; set; }
        [XmlElement("AppliedTradeTax")]
        public TradeTaxType[] AppliedTradeTax { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradePaymentTermsType
    {
        public TextType Description { get; set; }
        public DateTimeType DueDateDateTime { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Ram)]
    public class TradeSettlementHeaderMonetarySummationType
    {
        /// <summary>
        /// The totals chain as EN 16931 requires: TaxBasisTotal = LineTotal + ChargeTotal −
        /// AllowanceTotal, GrandTotal = TaxBasisTotal + tax, DuePayable = GrandTotal −
        /// TotalPrepaid. For example, 100.00 + 10.00 − 5.00 = 105.00; plus 19.95 tax gives 124.95;
        /// less 20.00 prepaid leaves 104.95.
        /// </summary>
        public AmountType LineTotalAmount { get; set; }
        public AmountType ChargeTotalAmount { get; set; }
        public AmountType AllowanceTotalAmount { get; set; }
        public AmountType TaxBasisTotalAmount { get; set; }
        /// <summary>
        /// TaxTotalAmount repeats when TaxCurrencyCode differs from the invoice currency. There is
        /// then one amount per currency, told apart by the currencyID attribute.
        /// </summary>
        [XmlElement("TaxTotalAmount")]
        public AmountType[] TaxTotalAmount { get; set; }
        public AmountType GrandTotalAmount { get; set; }
        public AmountType TotalPrepaidAmount { get; set; }
        public AmountType DuePayableAmount { get; set; }
    }

    #endregion

    #region udt

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class IDType
    {
        /// <summary>
        /// The attribute is unqualified, and a null value writes no attribute, so an ID without a
        /// scheme comes out as bare text.
        /// </summary>
        [XmlAttribute]
        public string schemeID { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class TextType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class CodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class AmountType
    {
        [XmlAttribute]
        public string currencyID { get; set; }
        /// <summary>
        /// The decimal goes through XmlConvert in invariant form, with a dot and no grouping, and
        /// keeps its scale: 10.00m writes "10.00" and 10m writes "10". Text that is not a decimal
        /// makes the whole Deserialize call throw.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class PercentType
    {
        /// <summary>
        /// The rate is a percentage figure, 19 for nineteen percent, not 0.19.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class QuantityType
    {
        [XmlAttribute]
        public string unitCode { get; set; }
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class IndicatorType
    {
        /// <summary>
        /// The bool is written as "true" or "false", and "1" and "0" are also accepted on reading.
        /// The element is udt:Indicator because the member's namespace comes from this udt type,
        /// not from the ram class that holds it.
        /// </summary>
        [XmlElement("Indicator")]
        public bool Item { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class DateTimeType
    {
        /// <summary>
        /// The date stays as text. Its format attribute says how to read it: 102 means eight digits
        /// in year, month, day order. These classes do no conversion to DateTime.
        /// </summary>
        [XmlElement("DateTimeString")]
        public DateTimeTypeDateTimeString Item { get; set; }
    }

    /// <summary>
    /// AnonymousType gives this helper no type name of its own in the schema. Its element name
    /// comes from the XmlElement attribute on DateTimeType.Item.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = CiiNamespaces.Udt)]
    public class DateTimeTypeDateTimeString
    {
        [XmlAttribute]
        public string format { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Udt)]
    public class BinaryObjectType
    {
        /// <summary>
        /// EN 16931 requires both mimeCode and filename on an embedded attachment. They are written
        /// as unqualified attributes beside the content.
        /// </summary>
        [XmlAttribute]
        public string mimeCode { get; set; }
        [XmlAttribute]
        public string filename { get; set; }
        /// <summary>
        /// The byte array is written as base64 text and decoded on reading, so the embedded content
        /// grows by about a third.
        /// </summary>
        [XmlText]
        public byte[] Value { get; set; }
    }

    #endregion

    #region qdt

    /// <summary>
    /// The qdt classes differ from the udt text types only in the namespace of their type name.
    /// Their elements still take the namespace of the ram class that declares them, so this text is
    /// written as plain ram:TypeCode content.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class DocumentCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class CountryIDType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds an ISO 4217 currency code such as EUR.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class CurrencyCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class PaymentMeansCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class TaxTypeCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class TaxCategoryCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Allowances take reason codes from UNTDID 5189, and charges take codes from UNTDID 7161.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class AllowanceChargeReasonCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds a UNTDID 2005 code for the tax point date, such as 5, 29 or 72.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class TimeReferenceCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds a UNTDID 1153 code that qualifies an object identifier in IssuerAssignedID.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CiiNamespaces.Qdt)]
    public class ReferenceCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    #endregion
}
