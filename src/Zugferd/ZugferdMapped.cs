/*
 * Converts the parsed XML object trees of two versions of the invoice format into the program's
 * own flat model objects: types from the Zugferd232 namespace, and types from the namespace
 * aliased as Zugferd1. Each mapping exists as a pair of static overloads with the same name, one
 * per version, and the compiler picks the version from the argument type. Each method reads one
 * subtree through null-conditional chains and returns a new object or list, sharing no state with
 * the others, so the calls need no order. The instance properties hold header data, and the static
 * results match the types of the Seller, Buyer, UStList, Positions and DokLevelAllowanceCharge
 * properties.
 */
namespace SelteFen.Zugferd
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SelteFen.Zugferd.Zugferd232;

    /// <summary>
    /// An instance is a plain data holder with no logic of its own; the mapping work is done only
    /// by the static methods below, which never read or write an instance's properties.
    /// </summary>
    public class ZugferdMapped
    {
        public string ID { get; set; }

        public string IDSchema { get; set; }

        public string TypCode { get; set; }

        public string CurrencyCode { get; set; }

        public string VatAccountingCurrencyCode { get; set; }

        /// <summary>
        /// Datum and the other dates are nullable, so an absent date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Datum { get; set; }

        public Seller Seller { get; set; }

        public Buyer Buyer { get; set; }

        public string IncludeNote { get; set; }

        public string Referenz { get; set; }

        public string LeitwegId { get; set; }

        public string Bestellnummer { get; set; }

        public string ZahlungTyp { get; set; }

        public string Projektnummer { get; set; }

        public string Vertragsnummer { get; set; }

        public string Auftragsnummer { get; set; }

        public string Vergabenummer { get; set; }

        public string Objektkennung { get; set; }

        public string Zahlungsbedingungen { get; set; }

        public string Iban { get; set; }

        public string KontoInhaber { get; set; }

        public string Bic { get; set; }

        public DateTime? Leistungsdatum { get; set; }

        public DateTime? LeistungsdatumBis { get; set; }

        public DateTime? Fälligkeitsdatum { get; set; }

        /// <summary>
        /// The totals are decimal?, so a total missing from the document remains null rather than
        /// reading as 0, unlike the TradeTax amounts filled below.
        /// </summary>
        public decimal? TotalPrepaidAmount { get; set; }

        public decimal? DuePayableAmount { get; set; }

        public decimal? LineTotalAmount { get; set; }

        public decimal? ChargeTotalAmount { get; set; }

        public decimal? AllowanceTotalAmount { get; set; }

        public decimal? TaxBasisTotalAmount { get; set; }

        public decimal? TaxTotalAmount { get; set; }

        public decimal? GrandTotalAmount { get; set; }

        // Steuersummen aufgeteilt nach MwSt-Prozentsatz
        public List<TradeTax> UStList { get; set; }

        // (optional) Einzelne Positionen
        public List<LineItem> Positions { get; set; }

        // Liste der Dokumentebenen Zu/Abschläge
        public List<DokAllowanceCharge> DokLevelAllowanceCharge { get; set; }

        /// <summary>
        /// Builds a Seller from a version-2.3.2 trade party. Every field is reached through a
        /// null-conditional chain, so a missing element at any level gives null for that field
        /// instead of an exception. From repeated elements (ID, GlobalID, DefinedTradeContact) only
        /// the first entry is read, and GlobalSellerID and its schema both come from that same
        /// first GlobalID.
        /// </summary>
        public static Seller MapToSeller(Zugferd232.TradePartyType pSellerTradeParty)
        {
            // A missing party gives null, not an empty Seller, so anything reading the result has
            // to check it for null first.
            if (pSellerTradeParty == null)
            {
                return null;
            }

            // ---------------------------------------------------------------------
            // Seller zuordnen: ApplicableHeaderTradeAgreement.SellerTradeParty
            // ---------------------------------------------------------------------

            var seller = new Seller
            {
                // ID
                SellerID = pSellerTradeParty.ID?.FirstOrDefault()?.Value,

                // GlobalID (BT-29) + (BT-29-1)
                GlobalSellerID = pSellerTradeParty.GlobalID?.FirstOrDefault()?.Value,
                GlobalSellerIDSchema = pSellerTradeParty.GlobalID?.FirstOrDefault()?.schemeID,

                // Name (BT-27)
                SellerName = pSellerTradeParty.Name?.Value,

                // Postanschrift (BT-35, BT-36, BT-37, BT-38, BT-39, BT-40)
                PostalCode = pSellerTradeParty.PostalTradeAddress?.PostcodeCode?.Value,
                StreetAddress = pSellerTradeParty.PostalTradeAddress?.LineOne?.Value,
                Mailbox = pSellerTradeParty.PostalTradeAddress?.LineTwo?.Value,
                City = pSellerTradeParty.PostalTradeAddress?.CityName?.Value,
                CountryCode = pSellerTradeParty.PostalTradeAddress?.CountryID?.Value,

                // Kontakt (BT-40 TelephoneUniversalCommunication, BT-43 EmailURIUniversalCommunication)
                PhoneNumber = pSellerTradeParty.DefinedTradeContact?
                     .FirstOrDefault()?.TelephoneUniversalCommunication?.CompleteNumber?.Value,
                ContactEmail = pSellerTradeParty.DefinedTradeContact?
                     .FirstOrDefault()?.EmailURIUniversalCommunication?.URIID?.Value,

                // URIUniversalCommunication (BT-34, BT-34-1)
                ElectronicAddress = pSellerTradeParty.URIUniversalCommunication?.URIID?.Value,
                ElectronicAddressScheme = pSellerTradeParty.URIUniversalCommunication?.URIID?.schemeID,

                // SpecifiedTaxRegistration (schemeID "VA" und "FC")
                TaxRegistrationNumber = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.Value,
                TaxRegistrationNumberSchema = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.schemeID,
                VATID = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.Value,
                VATIDSchema = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.schemeID,
                // Kontaktperson
                ContactPerson = pSellerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.PersonName?.Value
            };
            // Tax registrations are picked by schemeID. The first entry with "VA" fills
            // TaxRegistrationNumber and its schema, and the first with "FC" fills VATID and its
            // schema; entries with any other scheme are ignored, and a second "VA" or "FC" entry
            // is never read. Phone, e-mail and contact person all come from the first
            // DefinedTradeContact, so details of a second contact are lost.
            return seller;
        }

        /// <summary>
        /// Builds a Buyer from a version-2.3.2 buyer party and, when a ShipTo party is given,
        /// writes the delivery data into the Lief* fields of the same object, so one Buyer carries
        /// both the invoice address and the delivery address.
        /// </summary>
        public static Buyer MapToBuyer(Zugferd232.TradePartyType buyerTradeParty, Zugferd232.TradePartyType pShipToTradeParty)
        {
            // Without a buyer party the result is null and the ShipTo party is not read at all,
            // even if it is present.
            if (buyerTradeParty == null)
            {
                return null;
            }

            // ---------------------------------------------------------------------
            // Buyer zuordnen: ApplicableHeaderTradeAgreement.BuyerTradeParty
            // ---------------------------------------------------------------------

            var buyer = new Buyer
            {
                BuyerName = buyerTradeParty.Name?.Value,

                // ID (BT-44)
                BuyerID = buyerTradeParty.ID?.FirstOrDefault()?.Value,
                GlobalBuyerID = buyerTradeParty.GlobalID?.FirstOrDefault()?.Value,
                GlobalBuyerIDSchema = buyerTradeParty.GlobalID?.FirstOrDefault()?.schemeID,
                PostalCode = buyerTradeParty.PostalTradeAddress?.PostcodeCode?.Value,
                StreetAddress = buyerTradeParty.PostalTradeAddress?.LineOne?.Value,
                Mailbox = buyerTradeParty.PostalTradeAddress?.LineTwo?.Value,
                City = buyerTradeParty.PostalTradeAddress?.CityName?.Value,
                Country = buyerTradeParty.PostalTradeAddress?.CountryID?.Value,
                PhoneNumber = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.TelephoneUniversalCommunication?.CompleteNumber?.Value,
                ContactEmail = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.EmailURIUniversalCommunication?.URIID?.Value,

                // URIUniversalCommunication (BT-49)
                ElectronicAddress = buyerTradeParty.URIUniversalCommunication?.URIID?.Value,
                ElectronicAddressScheme = buyerTradeParty.URIUniversalCommunication?.URIID?.schemeID,
                TaxRegistrationNumber = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.Value,
                TaxRegistrationNumberSchema = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.schemeID,
                VATID = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.Value,
                VATIDSchema = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.schemeID,
                ContactPerson = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.PersonName?.Value
            };           

            // Optional: ShipTo
            if (pShipToTradeParty != null)
            {
                // The Lief* fields are assigned only inside this branch; without a ShipTo party
                // they keep the Buyer type's defaults. Name and IDs are taken even when the
                // delivery party has no postal address.
                buyer.LiefName = pShipToTradeParty.Name?.Value;
                buyer.LiefID = pShipToTradeParty.ID?.FirstOrDefault()?.Value;
                buyer.LiefGlobalID = pShipToTradeParty.GlobalID?.FirstOrDefault()?.Value;
                buyer.LiefGlobalIDSchema = pShipToTradeParty.GlobalID?.FirstOrDefault()?.schemeID;

                var shipAddr = pShipToTradeParty.PostalTradeAddress;

                // The delivery address fields are filled only when PostalTradeAddress exists;
                // otherwise only name and IDs are set.
                if (shipAddr != null)
                {
                    buyer.LiefOrt = shipAddr.CityName?.Value;
                    // Buyer.Country above keeps the raw CountryID value, but the delivery country
                    // is passed through ZugferdHelperV232.GetCountryFromIso2. A missing CountryID
                    // hands null to that helper.
                    buyer.LiefLand = ZugferdHelperV232.GetCountryFromIso2(shipAddr.CountryID?.Value);
                    buyer.LiefStrasse = shipAddr.LineOne?.Value;
                    buyer.LiefPostfach = shipAddr.LineTwo?.Value;
                    buyer.LiefPlz = shipAddr.PostcodeCode?.Value;
                }
            }
            return buyer;
        }

        /// <summary>
        /// Turns the per-rate tax breakdown into TradeTax objects, one for each input entry and in
        /// input order. Entries with the same rate or category are not merged. A null array gives
        /// an empty list, never null.
        /// </summary>
        public static List<TradeTax> MapToTradeTax(Zugferd232.TradeTaxType[]  tradeTaxTypes)
        {
            var tradeTaxes = new List<TradeTax>();

            if (tradeTaxTypes != null)
            {
                foreach (var tr in tradeTaxTypes)
                {
                    // BasisAmount, CalculatedAmount and RateApplicablePercent fall back to 0
                    // through ?? 0, so an absent amount cannot be told apart from a real zero,
                    // while the code and reason fields stay null when absent. Example: an entry
                    // carrying only CategoryCode yields 0, 0 and 0 for the three numbers. The rate
                    // stays in percent here, so 19 stays 19.
                    var tradeTax = new TradeTax
                    {
                        BasisAmount = tr.BasisAmount?.Value ?? 0,
                        CalculatedAmount = tr.CalculatedAmount?.Value ?? 0,
                        TypeCode = tr.TypeCode?.Value,
                        CategoryCode = tr.CategoryCode?.Value,
                        RateApplicablePercent = tr.RateApplicablePercent?.Value ?? 0,
                        ExemptionReason = tr.ExemptionReason?.Value,
                        ExemptionReasonCode = tr.ExemptionReasonCode?.Value,
                        DueDateTypeCode = tr.DueDateTypeCode?.Value
                    };
                    tradeTaxes.Add(tradeTax);
                }
            }

            return tradeTaxes;
        }

        /// <summary>
        /// Maps each version-2.3.2 invoice line to a LineItem, keeping input order, and attaches
        /// that line's own allowances and charges. A null array gives an empty list.
        /// </summary>
        public static List<LineItem> MapPositions(Zugferd232.SupplyChainTradeLineItemType[] vlineItems, ZugferdMapped pResult)
        {
            // VatRate divides the line's percent rate by this factor, giving a fraction: 19
            // becomes 0.19 and 7 becomes 0.07. Because the source value is decimal?, a missing
            // rate yields null instead of throwing.
            int factor = 100;           // Faktor, um MwSt. (VatRate) von Prozent in einen Dezimalwert umzurechnen

            var positionen = new List<LineItem>();

            if (vlineItems != null)
            {
                foreach (var lineItemType in vlineItems)
                {
                    // Only the first entry of each repeated sub-element is read. The first line
                    // tax entry supplies VatRate, VatCategoryCode and VatTypeCode together. The
                    // first gross-price allowance/charge supplies both gross allowance fields. The
                    // first additional referenced document supplies LineObjectID and
                    // LineObjectTypeCode. The period dates go through DateTime.TryParse, which
                    // uses the current culture; absent or unparseable text gives null rather than
                    // an error.
                    var pos = new LineItem
                    {
                        LineID = lineItemType.AssociatedDocumentLineDocument?.LineID?.Value,
                        GlobalID = lineItemType.SpecifiedTradeProduct?.GlobalID?.Value,
                        GlobalIDSchema = lineItemType.SpecifiedTradeProduct?.GlobalID?.schemeID,
                        ItemName = lineItemType.SpecifiedTradeProduct?.Name?.Value,
                        ItemDescription = lineItemType?.SpecifiedTradeProduct?.Description?.Value,
                        Quantity = lineItemType.SpecifiedLineTradeDelivery?.BilledQuantity?.Value,
                        QuantityUnitOfMeasure = lineItemType.SpecifiedLineTradeDelivery?.BilledQuantity?.unitCode,
                        UnitPrice = lineItemType?.SpecifiedLineTradeAgreement?.NetPriceProductTradePrice?.ChargeAmount?.Value,
                        GrossAllowanceChargeIndicator = lineItemType?.SpecifiedLineTradeAgreement?.GrossPriceProductTradePrice?.AppliedTradeAllowanceCharge?.FirstOrDefault().ChargeIndicator?.Item,
                        GrossAllowanceChargeAmount = lineItemType?.SpecifiedLineTradeAgreement?.GrossPriceProductTradePrice?.AppliedTradeAllowanceCharge?.FirstOrDefault()?.ActualAmount?.Value,
                        GrossPriceChargeAmount = lineItemType?.SpecifiedLineTradeAgreement?.GrossPriceProductTradePrice?.ChargeAmount?.Value,
                        GrossPriceBasisQuantity = lineItemType?.SpecifiedLineTradeAgreement?.GrossPriceProductTradePrice?.BasisQuantity?.Value,
                        GrossPriceBasisQuantityUnitCode = lineItemType?.SpecifiedLineTradeAgreement?.GrossPriceProductTradePrice?.BasisQuantity?.unitCode,
                        NetAmount = lineItemType.SpecifiedLineTradeSettlement?.SpecifiedTradeSettlementLineMonetarySummation?.LineTotalAmount?.Value,
                        VatRate = lineItemType?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.RateApplicablePercent?.Value / factor,
                        VatCategoryCode = lineItemType?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.CategoryCode?.Value,
                        VatTypeCode = lineItemType?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.TypeCode?.Value,
                        SellersIdentifier = lineItemType?.SpecifiedTradeProduct?.SellerAssignedID?.Value,
                        BuyersIdentifier = lineItemType?.SpecifiedTradeProduct?.BuyerAssignedID?.Value,
                        PurchaseOrderLineReference = lineItemType?.SpecifiedLineTradeAgreement?.BuyerOrderReferencedDocument?.LineID?.Value,
                        BuyerAccountingReference = lineItemType?.SpecifiedLineTradeSettlement?.ReceivableSpecifiedTradeAccountingAccount?.ID?.Value,
                        LineObjectID = lineItemType?.SpecifiedLineTradeSettlement?.AdditionalReferencedDocument?.FirstOrDefault()?.IssuerAssignedID?.Value,
                        LineObjectTypeCode = lineItemType?.SpecifiedLineTradeSettlement?.AdditionalReferencedDocument?.FirstOrDefault()?.ReferenceTypeCode?.Value,
                        PeriodStartDate = DateTime.TryParse(lineItemType?.SpecifiedLineTradeSettlement?.BillingSpecifiedPeriod?.StartDateTime?.Item.Value, out DateTime startLigne) ? startLigne : (DateTime?)null,
                        PeriodEndDate = DateTime.TryParse(lineItemType?.SpecifiedLineTradeSettlement?.BillingSpecifiedPeriod?.EndDateTime?.Item.Value, out DateTime endedLigne) ? endedLigne : (DateTime?)null
                    };

                    // Line-level allowances and charges sit under the line settlement, separate
                    // from the document-level ones handled by MapDokLevelAllowanceCharge.
                    var allowancesCharges = lineItemType?.SpecifiedLineTradeSettlement?.SpecifiedTradeAllowanceCharge;
                    // AllowanceCharges is created only when the element array exists. Without the
                    // element it keeps the LineItem default, and an empty array gives an empty
                    // list.
                    if (allowancesCharges != null)
                    {
                        pos.AllowanceCharges = new List<LineAllowanceCharge>();
                        // Liste der AllowCharge in Position
                        foreach (var ac in allowancesCharges)
                        {
                            // Each entry is copied field by field through ac?, so a null entry
                            // still yields a LineAllowanceCharge with every field null, and that
                            // object is added too.
                            var lineAllowanceCharge = new LineAllowanceCharge
                            {
                                ChargeIndicator = ac?.ChargeIndicator?.Item,
                                Amount = ac?.ActualAmount?.Value,
                                Reason = ac?.Reason?.Value,
                                ReasonCode = ac?.ReasonCode?.Value,
                                BaseAmount = ac?.BasisAmount?.Value,
                                Percentage = ac?.CalculationPercent?.Value
                            };
                            // Entries keep their document order within the line.
                            pos.AllowanceCharges.Add(lineAllowanceCharge);
                        }
                    }

                    // Position im Ergebnis speichern
                    positionen.Add(pos);
                }
            }

            // The list is never null, so callers can enumerate it directly.
            return positionen;
        }

        /// <summary>
        /// Maps document-level allowances and charges to one DokAllowanceCharge per array entry, in
        /// input order. A null array gives an empty list.
        /// </summary>
        public static List<DokAllowanceCharge> MapDokLevelAllowanceCharge(Zugferd232.TradeAllowanceChargeType[] vAllowancesCharges)
        {
            var dokLevelAllowanceCharge = new List<DokAllowanceCharge>();

            if (vAllowancesCharges != null)
            {
                foreach (var ac in vAllowancesCharges)
                {
                    // Erzeuge ein DokAllowanceCharge-Objekt
                    var dac = new DokAllowanceCharge();

                    // With ac being null, every field below becomes null and the empty object is
                    // still added, so the output count always equals the input count.
                    dac.ChargeIndicator = ac?.ChargeIndicator?.Item;
                    dac.Amount = ac?.ActualAmount?.Value;
                    dac.VatCategoryCode = ac?.CategoryTradeTax?.CategoryCode?.Value;
                    // The rate is copied as it stands in the document, so 19 stays 19.
                    dac.VatRate = ac?.CategoryTradeTax?.RateApplicablePercent?.Value;
                    dac.VatTypeCode = ac?.CategoryTradeTax?.TypeCode?.Value;
                    dac.Reason = ac?.Reason?.Value;
                    dac.ReasonCode = ac?.ReasonCode?.Value;
                    dac.BaseAmount = ac?.BasisAmount?.Value;
                    dac.Percentage = ac?.CalculationPercent?.Value;

                    dokLevelAllowanceCharge.Add(dac);
                }
            }

            return dokLevelAllowanceCharge;
        }

        /// <summary>
        /// Version-1 counterpart of MapToSeller with the same null rule and the same first-entry
        /// rule. This version does not read the GlobalID schema or an electronic address.
        /// PostcodeCode and TelephoneUniversalCommunication are arrays here, so their first entry
        /// is taken.
        /// </summary>
        public static Seller MapToSeller(Zugferd1.TradePartyType pSellerTradeParty)
        {
            if (pSellerTradeParty == null)
            {
                return null;
            }

            // ---------------------------------------------------------------------
            // Seller zuordnen: ApplicableHeaderTradeAgreement.SellerTradeParty
            // ---------------------------------------------------------------------

            var seller = new Seller
            {
                // ID
                SellerID = pSellerTradeParty.ID?.FirstOrDefault()?.Value,

                // GlobalID (BT-29) + (BT-29-1)
                GlobalSellerID = pSellerTradeParty.GlobalID?.FirstOrDefault()?.Value,

                // Name (BT-27)
                SellerName = pSellerTradeParty.Name?.Value,

                // Postanschrift (BT-35, BT-36, BT-37, BT-38, BT-39, BT-40)
                PostalCode = pSellerTradeParty.PostalTradeAddress?.PostcodeCode?.FirstOrDefault()?.Value,
                StreetAddress = pSellerTradeParty.PostalTradeAddress?.LineOne?.Value,
                Mailbox = pSellerTradeParty.PostalTradeAddress?.LineTwo?.Value,
                City = pSellerTradeParty.PostalTradeAddress?.CityName?.Value,
                CountryCode = pSellerTradeParty.PostalTradeAddress?.CountryID?.Value,

                // Kontakt (BT-40 TelephoneUniversalCommunication, BT-43 EmailURIUniversalCommunication)
                PhoneNumber = pSellerTradeParty.DefinedTradeContact?
                     .FirstOrDefault()?.TelephoneUniversalCommunication?.FirstOrDefault()?.CompleteNumber?.Value,
                ContactEmail = pSellerTradeParty.DefinedTradeContact?
                     .FirstOrDefault()?.EmailURIUniversalCommunication?.URIID?.Value,

                // SpecifiedTaxRegistration (schemeID "VA" und "FC")
                TaxRegistrationNumber = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.Value,
                TaxRegistrationNumberSchema = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.schemeID,
                VATID = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.Value,
                VATIDSchema = pSellerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.schemeID,
                // Kontaktperson
                ContactPerson = pSellerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.PersonName?.Value
            };
            // The "VA" and "FC" selection of tax registrations works exactly as in the
            // version-2.3.2 overload.
            return seller;
        }

        /// <summary>
        /// Version-1 counterpart of MapToBuyer. The buyer's GlobalID schema, its electronic address
        /// and the delivery party's GlobalID schema are not read, so those fields keep the Buyer
        /// defaults.
        /// </summary>
        public static Buyer MapToBuyer(Zugferd1.TradePartyType buyerTradeParty, Zugferd1.TradePartyType pShipToTradeParty)
        {
            if (buyerTradeParty == null)
            {
                return null;
            }

            // ---------------------------------------------------------------------
            // Buyer zuordnen: ApplicableHeaderTradeAgreement.BuyerTradeParty
            // ---------------------------------------------------------------------

            var buyer = new Buyer
            {
                BuyerName = buyerTradeParty.Name?.Value,

                // ID (BT-44)
                BuyerID = buyerTradeParty.ID?.FirstOrDefault()?.Value,

                // GlobalID
                GlobalBuyerID = buyerTradeParty.GlobalID?.FirstOrDefault()?.Value,

                // Adresse
                PostalCode = buyerTradeParty.PostalTradeAddress?.PostcodeCode?.FirstOrDefault()?.Value,
                StreetAddress = buyerTradeParty.PostalTradeAddress?.LineOne?.Value,
                Mailbox = buyerTradeParty.PostalTradeAddress?.LineTwo?.Value,
                City = buyerTradeParty.PostalTradeAddress?.CityName?.Value,
                Country = buyerTradeParty.PostalTradeAddress?.CountryID?.Value,

                // Kontakt
                PhoneNumber = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.TelephoneUniversalCommunication?.FirstOrDefault()?.CompleteNumber?.Value,
                ContactEmail = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.EmailURIUniversalCommunication?.URIID?.Value,

                // Tax Registrations
                TaxRegistrationNumber = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.Value,                
                TaxRegistrationNumberSchema = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.schemeID,                
                VATID = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.Value,
                VATIDSchema = buyerTradeParty.SpecifiedTaxRegistration?
                    .FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.schemeID,

                // Kontaktperson
                ContactPerson = buyerTradeParty.DefinedTradeContact?
                    .FirstOrDefault()?.PersonName?.Value
            };

            // Optional: ShipTo
            if (pShipToTradeParty != null)
            {
                // As in the 2.3.2 overload, the delivery data is written only when a ShipTo party
                // is given, and name and IDs are taken even without an address.
                buyer.LiefName = pShipToTradeParty.Name?.Value;
                buyer.LiefID = pShipToTradeParty.ID?.FirstOrDefault()?.Value;
                buyer.LiefGlobalID = pShipToTradeParty.GlobalID?.FirstOrDefault()?.Value;
                var shipAddr = pShipToTradeParty.PostalTradeAddress;
                if (shipAddr != null)
                {
                    buyer.LiefOrt = shipAddr.CityName?.Value;
                    // The same ZugferdHelperV232 country helper is used for version 1, while the
                    // buyer's own Country keeps the raw code.
                    buyer.LiefLand = ZugferdHelperV232.GetCountryFromIso2(shipAddr.CountryID?.Value);
                    buyer.LiefStrasse = shipAddr.LineOne?.Value;
                    buyer.LiefPostfach = shipAddr.LineTwo?.Value;
                    // PostcodeCode is an array in this version, and the delivery postcode comes
                    // from its first entry.
                    buyer.LiefPlz = shipAddr.PostcodeCode?.FirstOrDefault().Value;
                }
            }
            return buyer;
        }

        /// <summary>
        /// Version-1 tax breakdown. The rate comes from ApplicablePercent instead of
        /// RateApplicablePercent, and BasisAmount and CalculatedAmount are arrays whose first entry
        /// is used. ExemptionReasonCode and DueDateTypeCode are not read, so they keep the TradeTax
        /// defaults.
        /// </summary>
        public static List<TradeTax> MapToTradeTax(Zugferd1.TradeTaxType[] tradeTaxTypes)
        {
            var tradeTaxes = new List<TradeTax>();

            if (tradeTaxTypes != null)
            {
                foreach (var tr in tradeTaxTypes)
                {
                    // The ?? 0 fallback matches the 2.3.2 overload: a missing rate, basis or
                    // calculated amount reads as 0, and the rate stays in percent.
                    var tradeTax = new TradeTax
                    {
                        TypeCode = tr.TypeCode?.Value,
                        CategoryCode = tr.CategoryCode?.Value,
                        RateApplicablePercent = tr.ApplicablePercent?.Value ?? 0,
                        BasisAmount = tr.BasisAmount?.FirstOrDefault()?.Value ?? 0,
                        CalculatedAmount = tr.CalculatedAmount?.FirstOrDefault()?.Value ?? 0,
                        ExemptionReason = tr.ExemptionReason?.Value
                    };
                    tradeTaxes.Add(tradeTax);
                }
            }

            return tradeTaxes;
        }

        /// <summary>
        /// Version-1 lines: the line data sits under SpecifiedSupplyChainTradeAgreement,
        /// SpecifiedSupplyChainTradeDelivery and SpecifiedSupplyChainTradeSettlement.
        /// GlobalIDSchema, the gross allowance fields, the gross basis quantity, the identifiers,
        /// the references and the period dates are not read here. A null array gives an empty list.
        /// </summary>
        public static List<LineItem> MapPositions(Zugferd1.SupplyChainTradeLineItemType[] vlineItems)
        {
            // Same percent-to-fraction step as in the 2.3.2 overload: an ApplicablePercent of 19
            // becomes a VatRate of 0.19.
            int factor = 100;           // Faktor, um MwSt. (VatRate) von Prozent in einen Dezimalwert umzurechnen

            var positionen = new List<LineItem>();

            if (vlineItems != null)
            {
                foreach (var lineItemType in vlineItems)
                {
                    // In this version GlobalID, Name, Description and the price amounts are
                    // repeated elements, so each takes its first entry. UnitPrice is the first
                    // ChargeAmount of the first net price, GrossPriceChargeAmount the first
                    // ChargeAmount of the first gross price, and the first tax entry supplies all
                    // three VAT fields.
                    var pos = new LineItem
                    {
                        LineID = lineItemType.AssociatedDocumentLineDocument?.LineID?.Value,
                        GlobalID = lineItemType.SpecifiedTradeProduct?.GlobalID?.FirstOrDefault()?.Value,
                        ItemName = lineItemType.SpecifiedTradeProduct?.Name?.FirstOrDefault()?.Value,
                        ItemDescription = lineItemType?.SpecifiedTradeProduct?.Description?.FirstOrDefault()?.Value,
                        Quantity = lineItemType.SpecifiedSupplyChainTradeDelivery.BilledQuantity?.Value,
                        QuantityUnitOfMeasure = lineItemType.SpecifiedSupplyChainTradeDelivery?.BilledQuantity?.unitCode,
                        UnitPrice = lineItemType?.SpecifiedSupplyChainTradeAgreement?
                            .NetPriceProductTradePrice?.FirstOrDefault()?.
                            ChargeAmount?.FirstOrDefault()?.Value,
                        GrossPriceChargeAmount = lineItemType?.SpecifiedSupplyChainTradeAgreement?.
                            GrossPriceProductTradePrice?.
                            FirstOrDefault()?.ChargeAmount?.
                            FirstOrDefault()?.Value,
                        NetAmount = lineItemType.SpecifiedSupplyChainTradeSettlement?.SpecifiedTradeSettlementMonetarySummation?.LineTotalAmount?.FirstOrDefault().Value,

                        VatRate = lineItemType?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.ApplicablePercent?.Value / factor,
                        VatCategoryCode = lineItemType?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault().CategoryCode?.Value,
                        VatTypeCode = lineItemType?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.TypeCode?.Value
                    };

                    // Allowances/charges (BG-27 / BG-28)
                    var allowancesCharges = lineItemType?.SpecifiedSupplyChainTradeSettlement?.SpecifiedTradeAllowanceCharge;

                    // AllowanceCharges is created only when the element array exists, and an empty
                    // array gives an empty list.
                    if (allowancesCharges != null)
                    {
                        pos.AllowanceCharges = new List<LineAllowanceCharge>();
                        // Liste der AllowCharge in Position
                        foreach (var ac in allowancesCharges)
                        {
                            // Only the first ActualAmount of each entry is read.
                            var lineAllowanceCharge = new LineAllowanceCharge
                            {
                                ChargeIndicator = ac?.ChargeIndicator?.Item,
                                Amount = ac?.ActualAmount.FirstOrDefault()?.Value,
                                Reason = ac?.Reason?.Value,
                                ReasonCode = ac?.ReasonCode?.Value,
                                BaseAmount = ac?.BasisAmount?.Value,
                                Percentage = ac?.CalculationPercent?.Value
                            };

                            pos.AllowanceCharges.Add(lineAllowanceCharge);
                        }
                    }

                    // Position im Ergebnis speichern
                    positionen.Add(pos);
                }
            }

            return positionen;
        }

        /// <summary>
        /// Version-1 document-level allowances and charges, one output object per input entry and
        /// in order. CategoryTradeTax is an array here, and its first entry supplies
        /// VatCategoryCode, VatRate and VatTypeCode together. The rate is copied unchanged in
        /// percent, and ActualAmount comes from its first entry.
        /// </summary>
        public static List<DokAllowanceCharge> MapDokLevelAllowanceCharge(Zugferd1.TradeAllowanceChargeType[] vAllowancesCharges)
        {
            var dokLevelAllowanceCharge = new List<DokAllowanceCharge>();

            if (vAllowancesCharges != null)
            {
                foreach (var ac in vAllowancesCharges)
                {
                    // Erzeuge ein DokAllowanceCharge-Objekt
                    var dac = new DokAllowanceCharge
                    {
                        ChargeIndicator = ac?.ChargeIndicator?.Item,
                        Amount = ac?.ActualAmount?.FirstOrDefault()?.Value,
                        VatCategoryCode = ac?.CategoryTradeTax?.FirstOrDefault()?.CategoryCode?.Value,
                        VatRate = ac?.CategoryTradeTax?.FirstOrDefault()?.ApplicablePercent?.Value,
                        VatTypeCode = ac?.CategoryTradeTax?.FirstOrDefault()?.TypeCode?.Value,
                        Reason = ac?.Reason?.Value,
                        ReasonCode = ac?.ReasonCode?.Value,
                        BaseAmount = ac?.BasisAmount?.Value,
                        Percentage = ac?.CalculationPercent?.Value
                    };
                    dokLevelAllowanceCharge.Add(dac);
                }
            }

            return dokLevelAllowanceCharge;
        }
    }
}
