/*
 * These types only carry values. They have no constructors, validation or calculation, so every
 * amount, code and date is stored exactly as the caller sets it. Seller and Buyer describe the two
 * parties, and TradeTax holds one tax summary entry. LineItem holds one invoice position with its
 * own list of LineAllowanceCharge entries, while DokAllowanceCharge holds adjustments for the
 * whole document. Code that reads these objects must supply its own defaults, because strings and
 * nullable values start as null and TradeTax decimals start at zero.
 */
using System;
using System.Collections.Generic;


namespace SelteFen.Zugferd
{
    /// <summary>
    /// The country property is named CountryCode here but Country on Buyer, so code that copies
    /// addresses between the two types must map the names by hand. Seller keeps only one address,
    /// since it has no Lief-prefixed set.
    /// </summary>
    public class Seller
    {
        /// <summary>
        /// Each identifier with a companion Schema or Scheme property is paired by name only, so
        /// setting an ID without its schema leaves the schema null.
        /// </summary>
        public string SellerID { get; set; }
        public string GlobalSellerID { get; set; }
        public string GlobalSellerIDSchema { get; set; }
        public string SellerName { get; set; }
        public string PostalCode { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string ElectronicAddress { get; set; }
        public string ElectronicAddressScheme { get; set; }
        public string ContactEmail { get; set; }
        public string TaxRegistrationNumber { get; set; }
        public string TaxRegistrationNumberSchema { get; set; }
        public string VATID { get; set; }
        public string VATIDSchema { get; set; }
        public string ContactPerson { get; set; }
        public string Mailbox { get; set; }
    }

    public class Buyer
    {
        public string BuyerID { get; set; }
        public string GlobalBuyerID { get; set; }
        public string GlobalBuyerIDSchema { get; set; }
        public string BuyerName { get; set; }
        public string PostalCode { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string TaxRegistrationNumber { get; set; }
        public string TaxRegistrationNumberSchema { get; set; }
        public string VATID { get; set; }
        public string VATIDSchema { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPerson { get; set; }
        public string ElectronicAddress { get; set; }
        public string ElectronicAddressScheme { get; set; }
        public string PhoneNumber { get; set; }
        public string Mailbox { get; set; }
        /// <summary>
        /// The Lief-prefixed properties form a second address and identifier set, separate from the
        /// buyer's own. An unused set is simply all nulls, and nothing copies the buyer's address
        /// into it.
        /// </summary>
        public string LiefName { get; set; }
        public string LiefID { get; set; }
        public string LiefGlobalID { get; set; }
        public string LiefGlobalIDSchema { get; set; }
        public string LiefOrt { get; set; }
        public string LiefLand { get; set; }
        public string LiefStrasse { get; set; }
        public string LiefPostfach { get; set; }
        public string LiefPlz { get; set; }
    }

    /// <summary>
    /// All amounts are non-nullable decimals, so an unset rate or basis reads as 0 and cannot be
    /// told apart from an explicit zero. CalculatedAmount is not derived: for BasisAmount 100 and
    /// rate 19, the caller must store 19 itself.
    /// </summary>
    public class TradeTax
    {
        public string TypeCode { get; set; }
        public string CategoryCode { get; set; } // BT-151
        public decimal RateApplicablePercent { get; set; } // BT-152
        public decimal BasisAmount { get; set; } // BT-116
        public decimal CalculatedAmount { get; set; } // BT-117
        public string ExemptionReason { get; set; } // BT-120
        public string ExemptionReasonCode { get; set; } // BT-121
        public string DueDateTypeCode { get; set; } // BG-23
    }

    public class LineItem
    {
        /// <summary>
        /// This list is not initialised, so it is null on a new LineItem. Create it before adding
        /// entries, and have readers allow for null as well as empty.
        /// </summary>
        public List<LineAllowanceCharge> AllowanceCharges { get; set; }

        public string LineID { get; set; }                 // BT-126
        public string GlobalID { get; set; }              // BT-157
        public string GlobalIDSchema { get; set; }        // BT-157-1
        public string LineNote { get; set; }              // BT-127
        public string LineObjectID { get; set; }          // BT-128
        public string LineObjectTypeCode { get; set; }    // BT-128-1
        public string ItemName { get; set; }             // BT-153
        public string ItemDescription { get; set; }       // BT-154
        /// <summary>
        /// Quantity, UnitPrice and NetAmount are independent of each other. Setting 3 and 10 leaves
        /// NetAmount null until the caller stores 30.
        /// </summary>
        public decimal? Quantity { get; set; }                   // BT-129
        public string QuantityUnitOfMeasure { get; set; }  // BT-130
        public decimal? UnitPrice { get; set; }           // BT-146
        public decimal? NetAmount { get; set; }           // BT-131
        public string PurchaseOrderLineReference { get; set; } // BT-132
        public string BuyerAccountingReference { get; set; }   // BT-133
        public DateTime? PeriodStartDate { get; set; }      // BT-134
        public DateTime? PeriodEndDate { get; set; }        // BT-135
        public decimal? VatRate { get; set; }             // BT-152
        public string VatTypeCode { get; set; }        // BT-151
        public string VatCategoryCode { get; set; }       // BT-151-1
        public decimal? GrossAllowanceChargeAmount { get; set; } // BT-136
        public string SellersIdentifier { get; set; } // BT-156
        public string BuyersIdentifier { get; set; }  // BT-155

        /// <summary>
        /// Null here means the indicator was not given, which differs from false. Nothing checks it
        /// against GrossAllowanceChargeAmount.
        /// </summary>
        public bool? GrossAllowanceChargeIndicator { get; set; } // BT-136-1
        public decimal? GrossPriceChargeAmount { get; set; } // BT-148
        public decimal? GrossPriceBasisQuantity { get; set; } // BT-149
        public string GrossPriceBasisQuantityUnitCode { get; set; } // BT-150

    }

    /// <summary>
    /// One type covers both allowances and charges, told apart only by ChargeIndicator, and null
    /// leaves the kind undecided. Percentage is never applied: BaseAmount 200 and Percentage 5
    /// leave Amount null unless the caller sets 10.
    /// </summary>
    public class DokAllowanceCharge
    {
        public decimal? Amount { get; set; }                // BT-92 oder BT-99
        public decimal? BaseAmount { get; set; }            // BT-93 oder BT-100
        public decimal? Percentage { get; set; }            // BT-94 oder BT-101
        /// <summary>
        /// VatTypeCode and VatCategoryCode are marked with the same references, but they are
        /// separate properties, so each must be set on its own.
        /// </summary>
        public string VatTypeCode { get; set; }             // BT-95 / BT-102
        public string VatCategoryCode { get; set; }             // BT-95 / BT-102
        public decimal? VatRate { get; set; }               // BT-96 / BT-103
        public string Reason { get; set; }                  // BT-97 / BT-104
        public string ReasonCode { get; set; }              // BT-98 / BT-105
        public bool? ChargeIndicator { get; set; }          // true = Charge (BT-99), false = Allowance (BT-92)
    }

    /// <summary>
    /// Unlike DokAllowanceCharge, this type has no VAT fields, so no tax treatment is stored per
    /// line adjustment. A null ChargeIndicator again leaves the kind unstated.
    /// </summary>
    public class LineAllowanceCharge
    {
        public decimal? Amount { get; set; }          // BT-136 / BT-141
        public decimal? BaseAmount { get; set; }      // BT-137 / BT-142
        public decimal? Percentage { get; set; }      // BT-138 / BT-143
        public string Reason { get; set; }           // BT-139 / BT-144
        public string ReasonCode { get; set; }       // BT-140 / BT-145
        public bool? ChargeIndicator { get; set; }   // true = BT-141, false = BT-136
    }



}
