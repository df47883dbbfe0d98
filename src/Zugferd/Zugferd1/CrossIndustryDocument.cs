/*
 * XmlSerializer classes for the ZUGFeRD 1.0 Cross Industry Document. Only the elements the
 * program reads or writes are declared; each class keeps the element names, the element order
 * and the namespaces of the published ZUGFeRD 1.0 schema, so unknown elements of a received file
 * are skipped on reading. Every class ZugferdHelperV1 names is declared here, so none of them
 * binds to the 2.3.2 class of the same name that the helper also imports.
 * rsm = urn:ferd:CrossIndustryDocument:invoice:1p0, ram = ReusableAggregateBusinessInformationEntity:12,
 * udt = UnqualifiedDataType:15, qdt = QualifiedDataType:12.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace SelteFen.Zugferd.Zugferd1
{
    /// <summary>
    /// These are constants, not static fields, because attribute arguments such as
    /// XmlType(Namespace = ...) accept only compile-time constants.
    /// </summary>
    internal static class CidNamespaces
    {
        /// <summary>
        /// Used for the root element and its three direct children. The elements inside them come
        /// from the Ram, Udt and Qdt classes.
        /// </summary>
        public const string Rsm = "urn:ferd:CrossIndustryDocument:invoice:1p0";
        public const string Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:12";
        public const string Udt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:15";
        /// <summary>
        /// Qdt holds the qualified code types. Their elements still take the namespace of the class
        /// that declares the property holding them.
        /// </summary>
        public const string Qdt = "urn:un:unece:uncefact:data:standard:QualifiedDataType:12";
    }

    #region rsm

    /// <summary>
    /// XmlRoot gives the document element when XmlSerializer is built for this type. A member
    /// without its own namespace is written in the namespace of the type that declares it, so these
    /// three children come out as rsm elements while their content uses ram.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Rsm)]
    [XmlRoot("CrossIndustryDocument", Namespace = CidNamespaces.Rsm, IsNullable = false)]
    public class CrossIndustryDocumentType
    {
        /// <summary>
        /// A null property is left out on writing and stays null when the element is missing on
        /// reading. The same holds for every reference property in this file.
        /// </summary>
        public ExchangedDocumentContextType SpecifiedExchangedDocumentContext { get; set; }
        public ExchangedDocumentType HeaderExchangedDocument { get; set; }
        public SupplyChainTradeTransactionType SpecifiedSupplyChainTradeTransaction { get; set; }
    }

    #endregion

    #region ram

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class ExchangedDocumentContextType
    {
        /// <summary>
        /// A null TestIndicator writes no TestIndicator element at all.
        /// </summary>
        public IndicatorType TestIndicator { get; set; }
        /// <summary>
        /// XmlElement on an array writes each item as its own sibling element with no wrapper.
        /// Without it, XmlSerializer would nest the items in an extra container element named after
        /// the property.
        /// </summary>
        [XmlElement("GuidelineSpecifiedDocumentContextParameter")]
        public DocumentContextParameterType[] GuidelineSpecifiedDocumentContextParameter { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class DocumentContextParameterType
    {
        /// <summary>
        /// Each guideline parameter holds only an ID, the identifier of the ZUGFeRD profile the
        /// file claims.
        /// </summary>
        public IDType ID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class ExchangedDocumentType
    {
        public IDType ID { get; set; }
        [XmlElement("Name")]
        public TextType[] Name { get; set; }
        public DocumentCodeType TypeCode { get; set; }
        /// <summary>
        /// IssueDateTime is the udt DateTimeType with a nested DateTimeString, not an xs:dateTime,
        /// so the date stays as text.
        /// </summary>
        public MakeDateTime IssueDateTime { get; set; }
        [XmlElement("LanguageID")]
        public IDType[] LanguageID { get; set; }
        [XmlElement("IncludedNote")]
        public NoteType[] IncludedNote { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class NoteType
    {
        [XmlElement("Content")]
        public TextType[] Content { get; set; }
        public CodeType SubjectCode { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainTradeTransactionType
    {
        /// <summary>
        /// Declared as an array, so repeated agreement elements are all read, in file order.
        /// </summary>
        [XmlElement("ApplicableSupplyChainTradeAgreement")]
        public SupplyChainTradeAgreementType[] ApplicableSupplyChainTradeAgreement { get; set; }
        public SupplyChainTradeDeliveryType ApplicableSupplyChainTradeDelivery { get; set; }
        public SupplyChainTradeSettlementType ApplicableSupplyChainTradeSettlement { get; set; }
        [XmlElement("IncludedSupplyChainTradeLineItem")]
        public SupplyChainTradeLineItemType[] IncludedSupplyChainTradeLineItem { get; set; }
    }

    /// <summary>
    /// Header agreement, and on a line item the line's price agreement.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainTradeAgreementType
    {
        [XmlElement("BuyerReference")]
        public TextType[] BuyerReference { get; set; }
        public TradePartyType SellerTradeParty { get; set; }
        public TradePartyType BuyerTradeParty { get; set; }
        [XmlElement("BuyerOrderReferencedDocument")]
        public ReferencedDocumentType[] BuyerOrderReferencedDocument { get; set; }
        [XmlElement("GrossPriceProductTradePrice")]
        public TradePriceType[] GrossPriceProductTradePrice { get; set; }
        [XmlElement("NetPriceProductTradePrice")]
        public TradePriceType[] NetPriceProductTradePrice { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class ReferencedDocumentType
    {
        [XmlElement("ID")]
        public IDType[] ID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradePartyType
    {
        /// <summary>
        /// ID and GlobalID are both IDType. A GlobalID's scheme goes into its schemeID attribute,
        /// while an ID may leave that attribute null.
        /// </summary>
        [XmlElement("ID")]
        public IDType[] ID { get; set; }
        [XmlElement("GlobalID")]
        public IDType[] GlobalID { get; set; }
        /// <summary>
        /// Name is a single TextType, unlike the repeated names of ExchangedDocumentType and
        /// TradeProductType, so one Name element is read here.
        /// </summary>
        public TextType Name { get; set; }
        [XmlElement("DefinedTradeContact")]
        public TradeContactType[] DefinedTradeContact { get; set; }
        public TradeAddressType PostalTradeAddress { get; set; }
        [XmlElement("SpecifiedTaxRegistration")]
        public TaxRegistrationType[] SpecifiedTaxRegistration { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeContactType
    {
        public TextType PersonName { get; set; }
        public TextType DepartmentName { get; set; }
        [XmlElement("TelephoneUniversalCommunication")]
        public UniversalCommunicationType[] TelephoneUniversalCommunication { get; set; }
        public UniversalCommunicationType EmailURIUniversalCommunication { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class UniversalCommunicationType
    {
        public IDType URIID { get; set; }
        public TextType CompleteNumber { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeAddressType
    {
        [XmlElement("PostcodeCode")]
        public CodeType[] PostcodeCode { get; set; }
        public TextType LineOne { get; set; }
        public TextType LineTwo { get; set; }
        public TextType CityName { get; set; }
        public CountryIDType CountryID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TaxRegistrationType
    {
        public IDType ID { get; set; }
    }

    /// <summary>
    /// Header delivery, and on a line item the billed quantity. The program handles an actual
    /// delivery event as its date alone; the schema's event element with its OccurrenceDateTime
    /// is written and read through SupplyChainEventType.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainTradeDeliveryType
    {
        public QuantityType BilledQuantity { get; set; }
        public TradePartyType ShipToTradeParty { get; set; }

        /// <summary>
        /// Hidden from XmlSerializer. The dates reach the XML only through
        /// ActualDeliverySupplyChainEventElement below, so the rest of the code works with plain
        /// dates.
        /// </summary>
        [XmlIgnore]
        public MakeDateTime[] ActualDeliverySupplyChainEvent { get; set; }

        /// <summary>
        /// On writing, each date is wrapped in a new SupplyChainEventType built on every get, so
        /// changing a returned event does not alter the stored dates. On reading, XmlSerializer
        /// collects all event elements and sets the array once, and an event without
        /// OccurrenceDateTime becomes a null date. Example: two events give a two-item date array;
        /// no event leaves null.
        /// </summary>
        [XmlElement("ActualDeliverySupplyChainEvent")]
        public SupplyChainEventType[] ActualDeliverySupplyChainEventElement
        {
            get => ActualDeliverySupplyChainEvent?.Select(pX => new SupplyChainEventType { OccurrenceDateTime = pX }).ToArray();
            set => ActualDeliverySupplyChainEvent = value?.Select(pX => pX?.OccurrenceDateTime).ToArray();
        }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainEventType
    {
        public MakeDateTime OccurrenceDateTime { get; set; }
    }

    /// <summary>
    /// Header settlement, and on a line item the line's tax and total.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainTradeSettlementType
    {
        [XmlElement("PaymentReference")]
        public TextType[] PaymentReference { get; set; }
        public CodeType InvoiceCurrencyCode { get; set; }
        [XmlElement("SpecifiedTradeSettlementPaymentMeans")]
        public TradeSettlementPaymentMeansType[] SpecifiedTradeSettlementPaymentMeans { get; set; }
        [XmlElement("ApplicableTradeTax")]
        public TradeTaxType[] ApplicableTradeTax { get; set; }
        [XmlElement("SpecifiedTradeAllowanceCharge")]
        public TradeAllowanceChargeType[] SpecifiedTradeAllowanceCharge { get; set; }
        [XmlElement("SpecifiedTradePaymentTerms")]
        public TradePaymentTermsType[] SpecifiedTradePaymentTerms { get; set; }
        public TradeSettlementMonetarySummationType SpecifiedTradeSettlementMonetarySummation { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeSettlementPaymentMeansType
    {
        public PaymentMeansCodeType TypeCode { get; set; }
        public CreditorFinancialAccountType PayeePartyCreditorFinancialAccount { get; set; }
        public CreditorFinancialInstitutionType PayeeSpecifiedCreditorFinancialInstitution { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class CreditorFinancialAccountType
    {
        public IDType IBANID { get; set; }
        public TextType AccountName { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class CreditorFinancialInstitutionType
    {
        public IDType BICID { get; set; }
        public TextType Name { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeTaxType
    {
        /// <summary>
        /// Amounts are arrays, so every repeated amount element is kept. The codes, the exemption
        /// reason and the percent are single elements.
        /// </summary>
        [XmlElement("CalculatedAmount")]
        public AmountType[] CalculatedAmount { get; set; }
        public TaxTypeCodeType TypeCode { get; set; }
        public TextType ExemptionReason { get; set; }
        [XmlElement("BasisAmount")]
        public AmountType[] BasisAmount { get; set; }
        [XmlElement("LineTotalBasisAmount")]
        public AmountType[] LineTotalBasisAmount { get; set; }
        public TaxCategoryCodeType CategoryCode { get; set; }
        public PercentType ApplicablePercent { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeAllowanceChargeType
    {
        /// <summary>
        /// ChargeIndicator true marks a surcharge and false an allowance, written as a nested udt
        /// Indicator element.
        /// </summary>
        public IndicatorType ChargeIndicator { get; set; }
        public PercentType CalculationPercent { get; set; }
        public AmountType BasisAmount { get; set; }
        [XmlElement("ActualAmount")]
        public AmountType[] ActualAmount { get; set; }
        public AllowanceChargeReasonCodeType ReasonCode { get; set; }
        public TextType Reason { get; set; }
        [XmlElement("CategoryTradeTax")]
        public TradeTaxType[] CategoryTradeTax { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradePaymentTermsType
    {
        [XmlElement("Description")]
        public TextType[] Description { get; set; }
        /// <summary>
        /// The element name comes from the attribute, so the property name does not reach the XML.
        /// Unlike most members here, it holds a single date, not an array.
        /// </summary>
        [XmlElement("DueDateDateTime")]
        public MakeDateTime DueMakeDateMakeDateTime { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeSettlementMonetarySummationType
    {
        /// <summary>
        /// Each total is an array, so every element of that name is kept, each with its own
        /// currencyID attribute.
        /// </summary>
        [XmlElement("LineTotalAmount")]
        public AmountType[] LineTotalAmount { get; set; }
        [XmlElement("ChargeTotalAmount")]
        public AmountType[] ChargeTotalAmount { get; set; }
        [XmlElement("AllowanceTotalAmount")]
        public AmountType[] AllowanceTotalAmount { get; set; }
        [XmlElement("TaxBasisTotalAmount")]
        public AmountType[] TaxBasisTotalAmount { get; set; }
        [XmlElement("TaxTotalAmount")]
        public AmountType[] TaxTotalAmount { get; set; }
        [XmlElement("GrandTotalAmount")]
        public AmountType[] GrandTotalAmount { get; set; }
        [XmlElement("TotalPrepaidAmount")]
        public AmountType[] TotalPrepaidAmount { get; set; }
        [XmlElement("DuePayableAmount")]
        public AmountType[] DuePayableAmount { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class SupplyChainTradeLineItemType
    {
        /// <summary>
        /// A line item reuses the header's agreement, delivery and settlement classes for its
        /// price, quantity and tax.
        /// </summary>
        public DocumentLineDocumentType AssociatedDocumentLineDocument { get; set; }
        public SupplyChainTradeAgreementType SpecifiedSupplyChainTradeAgreement { get; set; }
        public SupplyChainTradeDeliveryType SpecifiedSupplyChainTradeDelivery { get; set; }
        public SupplyChainTradeSettlementType SpecifiedSupplyChainTradeSettlement { get; set; }
        public TradeProductType SpecifiedTradeProduct { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class DocumentLineDocumentType
    {
        public IDType LineID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradePriceType
    {
        /// <summary>
        /// Unit prices use AmountType4 rather than AmountType. Both write the same XML: a decimal
        /// text with an optional currencyID.
        /// </summary>
        [XmlElement("ChargeAmount")]
        public AmountType4[] ChargeAmount { get; set; }
        public QuantityType BasisQuantity { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class TradeProductType
    {
        [XmlElement("GlobalID")]
        public IDType[] GlobalID { get; set; }
        [XmlElement("Name")]
        public TextType[] Name { get; set; }
        [XmlElement("Description")]
        public TextType[] Description { get; set; }
        /// <summary>
        /// Referenced products repeat, and each can carry its own GlobalIDs and a repeated
        /// UnitQuantity.
        /// </summary>
        [XmlElement("IncludedReferencedProduct")]
        public ReferencedProductType[] IncludedReferencedProduct { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Ram)]
    public class ReferencedProductType
    {
        [XmlElement("GlobalID")]
        public IDType[] GlobalID { get; set; }
        [XmlElement("UnitQuantity")]
        public QuantityType[] UnitQuantity { get; set; }
    }

    #endregion

    #region udt

    /// <summary>
    /// Shared by every identifier in this file, from document and line IDs to party IDs, IBANID and
    /// BICID.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class IDType
    {
        /// <summary>
        /// The lower-case name is the XML attribute name. A null schemeID writes no attribute at
        /// all.
        /// </summary>
        [XmlAttribute]
        public string schemeID { get; set; }
        /// <summary>
        /// The identifier itself is the element text, kept as a string so leading zeros survive.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class TextType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class CodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class AmountType
    {
        [XmlAttribute]
        public string currencyID { get; set; }
        /// <summary>
        /// XmlSerializer writes the decimal through XmlConvert, always with a dot, without
        /// thousands separators and keeping the scale: 19.50 stays "19.50". An empty or non-numeric
        /// text makes deserialization throw.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
        /// <summary>The amount as written in the XML, invariant culture.</summary>
        [XmlIgnore]
        public string ValueStr => Value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The amount of a unit price (up to four decimals in the schema).
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class AmountType4
    {
        [XmlAttribute]
        public string currencyID { get; set; }
        /// <summary>
        /// Same shape as AmountType but without ValueStr, so callers format its decimal themselves.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class PercentType
    {
        /// <summary>
        /// Holds the rate as written, with no currencyID or unit attribute.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class QuantityType
    {
        /// <summary>
        /// unitCode is the quantity's unit attribute; a null value omits it.
        /// </summary>
        [XmlAttribute]
        public string unitCode { get; set; }
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Udt)]
    public class IndicatorType
    {
        /// <summary>
        /// Written as a child element Indicator with "true" or "false"; on reading, XmlConvert also
        /// accepts "1" and "0". A missing Indicator child leaves Item false.
        /// </summary>
        [XmlElement("Indicator")]
        public bool Item { get; set; }
    }

    /// <summary>
    /// The schema's DateTimeType.
    /// </summary>
    [Serializable]
    [XmlType("DateTimeType", Namespace = CidNamespaces.Udt)]
    public class MakeDateTime
    {
        /// <summary>
        /// The date is kept as raw text together with its format attribute. Nothing here parses it
        /// or checks it against that format.
        /// </summary>
        [XmlElement("DateTimeString")]
        public DateTimeTypeDateTimeString Item { get; set; }
    }

    /// <summary>
    /// Its XML is just the format attribute and the date text.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = CidNamespaces.Udt)]
    public class DateTimeTypeDateTimeString
    {
        [XmlAttribute]
        public string format { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    #endregion

    #region qdt

    /// <summary>
    /// The qdt code classes differ from udt CodeType only in their XmlType namespace. Each carries
    /// only element text, and the element's own name and namespace come from the property that
    /// holds it.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class DocumentCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Country codes are plain text; nothing here checks them against a code list.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class CountryIDType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class PaymentMeansCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class TaxTypeCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds the tax category code as text, such as the codes DutyOrTaxOrFeeCategoryGerman lists.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class TaxCategoryCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = CidNamespaces.Qdt)]
    public class AllowanceChargeReasonCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    #endregion

    internal static class TextTypeExtensions
    {
        /// <summary>
        /// Joins the values of a repeated text element with line breaks.
        /// </summary>
        public static string GetString(this TextType[] pTexts)
        {
            // Throws ArgumentNullException when the array itself is null, since Select needs a
            // source. Null items, or items with a null Value, become empty lines. Example: texts
            // "A", null, "B" give A, an empty line and B on three lines.
            return string.Join(Environment.NewLine, pTexts.Select(pX => pX?.Value));
        }
    }
}
