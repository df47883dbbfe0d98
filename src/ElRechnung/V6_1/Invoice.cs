/*
 * XmlSerializer classes for the Austrian ebInterface 6.1 invoice (namespace
 * http://www.ebinterface.at/schema/6p1/), beside the enums in SelteFen.cs. Only the elements and
 * attributes the program reads or writes are declared, with the element names, the element order
 * and the namespace of the published schema; unknown elements of a received file are skipped.
 */
using System;
using System.Xml.Serialization;

namespace SelteFen.ElRechnung.V6_1
{
    /// <summary>
    /// Every XmlType and the XmlRoot below take their namespace from this constant. Deserializing a
    /// document whose root Invoice element is in another namespace therefore throws
    /// InvalidOperationException.
    /// </summary>
    internal static class EbInterfaceNamespace
    {
        public const string V6p1 = "http://www.ebinterface.at/schema/6p1/";
    }

    /// <summary>
    /// XmlRoot names the document element Invoice instead of taking the class name.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    [XmlRoot("Invoice", Namespace = EbInterfaceNamespace.V6p1, IsNullable = false)]
    public class InvoiceType
    {
        /// <summary>
        /// XmlSerializer writes the elements in the order the properties are declared, so that
        /// order follows the schema's sequence, and moving a property moves its element. A null
        /// string or object property is left out of the output.
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// DataType date keeps only the day: 2024-05-06 15:30 is written as 2024-05-06, and a value
        /// that is read back has the time 00:00.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime InvoiceDate { get; set; }
        public CancelledOriginalDocumentType CancelledOriginalDocument { get; set; }
        public DeliveryType Delivery { get; set; }
        public BillerType Biller { get; set; }
        public InvoiceRecipientType InvoiceRecipient { get; set; }
        public DetailsType Details { get; set; }
        public ReductionAndSurchargeDetailsType ReductionAndSurchargeDetails { get; set; }
        public TaxType Tax { get; set; }
        /// <summary>
        /// These decimals have no Specified flag, so they are always written, 0 included.
        /// </summary>
        public decimal TotalGrossAmount { get; set; }
        public decimal PrepaidAmount { get; set; }
        public decimal PayableAmount { get; set; }
        public PaymentMethodType PaymentMethod { get; set; }
        public PaymentConditionsType PaymentConditions { get; set; }

        /// <summary>
        /// A null string leaves its attribute out. ManualProcessing and DocumentType are value
        /// types, so they always appear, as false and the enum's zero value when unset.
        /// </summary>
        [XmlAttribute]
        public string GeneratingSystem { get; set; }
        [XmlAttribute]
        public DocumentTypeType DocumentType { get; set; }
        [XmlAttribute]
        public string InvoiceCurrency { get; set; }
        [XmlAttribute]
        public bool ManualProcessing { get; set; }
        [XmlAttribute]
        public string DocumentTitle { get; set; }
        [XmlAttribute]
        public string Language { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class CancelledOriginalDocumentType
    {
        public string InvoiceNumber { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class DeliveryType
    {
        /// <summary>
        /// Item may hold only a DateTime, which is written as a Date element; any other type makes
        /// serialization throw InvalidOperationException.
        /// </summary>
        [XmlElement("Date", typeof(DateTime), DataType = "date")]
        public object Item { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class BillerType
    {
        public string VATIdentificationNumber { get; set; }
        /// <summary>
        /// XmlElement on an array writes one FurtherIdentification element per entry directly
        /// inside Biller, with no wrapping element; a null array writes none.
        /// </summary>
        [XmlElement("FurtherIdentification")]
        public FurtherIdentificationType[] FurtherIdentification { get; set; }
        public AddressType Address { get; set; }
        public string InvoiceRecipientsBillerID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class InvoiceRecipientType
    {
        public string VATIdentificationNumber { get; set; }
        [XmlElement("FurtherIdentification")]
        public FurtherIdentificationType[] FurtherIdentification { get; set; }
        public OrderReferenceType OrderReference { get; set; }
        public AddressType Address { get; set; }
        public ContactType Contact { get; set; }
        public string BillersInvoiceRecipientID { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class FurtherIdentificationType
    {
        /// <summary>
        /// The attribute is written on the element and Value as its text, e.g.
        /// &lt;FurtherIdentification IdentificationType="X"&gt;123&lt;/FurtherIdentification&gt;.
        /// </summary>
        [XmlAttribute]
        public string IdentificationType { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class OrderReferenceType
    {
        public string OrderID { get; set; }
        [XmlElement(DataType = "date")]
        public DateTime ReferenceDate { get; set; }
        /// <summary>
        /// XmlSerializer writes ReferenceDate only when this flag is true, and sets the flag when
        /// it reads the element. Code that builds an OrderReference must set it along with the
        /// date.
        /// </summary>
        [XmlIgnore]
        public bool ReferenceDateSpecified { get; set; }
        public string Description { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class AddressType
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string POBox { get; set; }
        public string Town { get; set; }
        public string ZIP { get; set; }
        public CountryType Country { get; set; }
        [XmlElement("Phone")]
        public string[] Phone { get; set; }
        [XmlElement("Email")]
        public string[] Email { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class CountryType
    {
        /// <summary>
        /// There is no Specified flag, so this attribute is always present.
        /// </summary>
        [XmlAttribute]
        public CountryCodeType CountryCode { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ContactType
    {
        public string Salutation { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class DetailsType
    {
        public string HeaderDescription { get; set; }
        [XmlElement("ItemList")]
        public ItemListType[] ItemList { get; set; }
        public string FooterDescription { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ItemListType
    {
        [XmlElement("ListLineItem")]
        public ListLineItemType[] ListLineItem { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ListLineItemType
    {
        public string PositionNumber { get; set; }
        /// <summary>
        /// Each string becomes its own Description element, in array order.
        /// </summary>
        [XmlElement("Description")]
        public string[] Description { get; set; }
        [XmlElement("ArticleNumber")]
        public ArticleNumberType[] ArticleNumber { get; set; }
        public UnitType Quantity { get; set; }
        public UnitPriceType UnitPrice { get; set; }
        public OrderReferenceDetailType InvoiceRecipientsOrderReference { get; set; }
        public TaxItemType TaxItem { get; set; }
        public decimal LineItemAmount { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ArticleNumberType
    {
        /// <summary>
        /// A member cannot be named ArticleNumberType inside a class of that name, so the attribute
        /// name is given here. The attribute is written only when ArticleNumberType1Specified is
        /// true.
        /// </summary>
        [XmlAttribute("ArticleNumberType")]
        public ArticleNumberTypeType ArticleNumberType1 { get; set; }
        [XmlIgnore]
        public bool ArticleNumberType1Specified { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// The member names are the exact text written into the attribute.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public enum ArticleNumberTypeType
    {
        PZN,
        GTIN,
        InvoiceRecipientsArticleNumber,
        BillersArticleNumber,
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class UnitType
    {
        [XmlAttribute]
        public string Unit { get; set; }
        /// <summary>
        /// The quantity is the element's text and Unit its attribute, e.g. &lt;Quantity
        /// Unit="STK"&gt;2.5&lt;/Quantity&gt;. XmlSerializer writes decimals with a dot whatever
        /// the culture.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class UnitPriceType
    {
        [XmlAttribute]
        public decimal BaseQuantity { get; set; }
        /// <summary>
        /// BaseQuantity is written only when this flag is true.
        /// </summary>
        [XmlIgnore]
        public bool BaseQuantitySpecified { get; set; }
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class OrderReferenceDetailType
    {
        public string OrderID { get; set; }
        public string OrderPositionNumber { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class TaxType
    {
        [XmlElement("TaxItem")]
        public TaxItemType[] TaxItem { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class TaxItemType
    {
        public decimal TaxableAmount { get; set; }
        public TaxPercentType TaxPercent { get; set; }
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// TaxAmount is written only when this flag is true. The same type serves line items, the
        /// Tax summary and each reduction or surcharge.
        /// </summary>
        [XmlIgnore]
        public bool TaxAmountSpecified { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class TaxPercentType
    {
        /// <summary>
        /// The percent is the element's text and the category code its attribute: &lt;TaxPercent
        /// TaxCategoryCode="X"&gt;20&lt;/TaxPercent&gt;.
        /// </summary>
        [XmlAttribute]
        public string TaxCategoryCode { get; set; }
        [XmlText]
        public decimal Value { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ReductionAndSurchargeDetailsType
    {
        /// <summary>
        /// Items and ItemsElementName run in parallel: ItemsElementName[i] decides whether Items[i]
        /// is written as a Reduction or a Surcharge, and on reading it records which of the two was
        /// found. Both names share one type, so every Items entry needs an ItemsElementName entry
        /// at the same index.
        /// </summary>
        [XmlElement("Reduction", typeof(ReductionAndSurchargeType))]
        [XmlElement("Surcharge", typeof(ReductionAndSurchargeType))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public ReductionAndSurchargeType[] Items { get; set; }
        /// <summary>
        /// XmlIgnore keeps this array out of the XML; it serves only as the choice identifier named
        /// above.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class ReductionAndSurchargeType
    {
        /// <summary>
        /// BaseAmount is always written. Percentage and Amount are written only when their
        /// Specified flags are true, so an entry can carry either of them or both.
        /// </summary>
        public decimal BaseAmount { get; set; }
        public decimal Percentage { get; set; }
        [XmlIgnore]
        public bool PercentageSpecified { get; set; }
        public decimal Amount { get; set; }
        [XmlIgnore]
        public bool AmountSpecified { get; set; }
        public TaxItemType TaxItem { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class PaymentMethodType
    {
        /// <summary>
        /// Only a UniversalBankTransactionType is accepted, and it is written as
        /// UniversalBankTransaction; any other type throws during serialization.
        /// </summary>
        [XmlElement("UniversalBankTransaction", typeof(UniversalBankTransactionType))]
        public object Item { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class UniversalBankTransactionType
    {
        /// <summary>
        /// One BeneficiaryAccount element is written per array entry.
        /// </summary>
        [XmlElement("BeneficiaryAccount")]
        public AccountType[] BeneficiaryAccount { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class AccountType
    {
        public string BankName { get; set; }
        public string BIC { get; set; }
        public string IBAN { get; set; }
        public string BankAccountOwner { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = EbInterfaceNamespace.V6p1)]
    public class PaymentConditionsType
    {
        [XmlElement(DataType = "date")]
        public DateTime DueDate { get; set; }
        /// <summary>
        /// DueDate is written only when this flag is true, and then as a day without a time.
        /// </summary>
        [XmlIgnore]
        public bool DueDateSpecified { get; set; }
    }
}
