/*
 * Turns one shop order into a saved Dokument with its Positions. ImportOrdersFromWooCommerce
 * handles a WooCommerceNET v3 Order and ImportOrdersFromStrato handles a StratoXML.Order. Each
 * creates the document through CreatePhysical and copies header fields. It then takes the customer
 * either from the caller's e-mail-keyed dictionary or from the order's addresses, adds one
 * Position per line item, and finally adds fee, shipping or discount entries. The caller's
 * customer and product dictionaries are shared across calls, and the Strato path adds new records
 * to them, so later orders in one run reuse those records. Both imports end with Calc, Update and
 * AppSettings.Save, and DeleteTextRefForDokument clears text references on an existing document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Web;
using System.Windows;
using SelteFen.API.StratoXML;
using SelteFen.API.Wordpress_WoocommerceAPI;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Windows.Import;
using WooCommerceNET.WooCommerce.v2;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        #region Import from WooCommerce

        /// <summary>
        /// Builds and saves one document from a WooCommerce order. pExistingCustomers is keyed by
        /// e-mail and pExistingProducts by SKU or product key; either may be null. pZahlung allows
        /// a payment booking after the document is saved. pImportCustomers decides whether the
        /// document keeps a link to the customer or only its address values.
        /// </summary>
        public static void ImportOrdersFromWooCommerce(WooCommerceNET.WooCommerce.v3.Order pOrder, bool pZahlung, Dictionary<string, Kunde> pExistingCustomers, Dictionary<string, Produkt> pExistingProducts, bool pImportCustomers, DokumentTyp pDokumentTyp)
        {
            // The new document exists before any Position is created, because every Position is
            // built against it through PositionDal.CreateDefault.
            Dokument vDokument = CreatePhysical(pDokumentTyp);

            vDokument.Datum = DateTime.Now;
            // Feld8 always keeps the order id, whatever the Referenz setting below.
            vDokument.Feld8 = pOrder.id.ToString();
            vDokument.Waehrung = pOrder.currency;
            // Reads the buyer's VAT id from the order meta data by key; GetOrderMetaIfExists is
            // used so an order without that key still imports.
            vDokument.Uid = WooCommerceDAL.GetOrderMetaIfExists(pOrder.meta_data, "_billing_vat_id");

            string vAnrede;

            vAnrede = WooCommerceDAL.GetOrderMetaIfExists(pOrder.meta_data, "_billing_title");
            // The shop's title is translated by MapAnrede before it is compared with the stored
            // customer's Anrede further down.
            vDokument.Anrede = WooCommerceDAL.MapAnrede(vAnrede);

            if (AppDataSettings.UserSettings.WooCommerceImportReferenz)
            {
                vDokument.Referenz = pOrder.id?.ToString();
            }

            string vKundeEmail;

            vKundeEmail = pOrder.billing?.email;

            // A customer is reused only when a dictionary was given, the order has a billing
            // e-mail, and that e-mail is a key; otherwise the billing data is mapped instead.
            if (pExistingCustomers != null && !string.IsNullOrEmpty(vKundeEmail)
                                           && pExistingCustomers.ContainsKey(vKundeEmail))
            {
                Kunde vKunde = pExistingCustomers[vKundeEmail];

                // The stored customer is written back only when the order brings a non-empty
                // Anrede that differs from the stored one, so an order without a title never
                // blanks it.
                if (!string.IsNullOrEmpty(vDokument.Anrede)
                    && vKunde.Anrede != vDokument.Anrede)
                {
                    vKunde.Anrede = vDokument.Anrede;
                    KundeDal.Update(vKunde);
                }

                // Copies the customer's values into the document after the possible Anrede update,
                // so the document sees the new title.
                InsertKundeValuesToDokument(vKunde, vDokument);
            }
            else
            {
                // An order without billing data gets no customer values at all, and the document
                // is saved without an address.
                if (pOrder.billing != null)
                {
                    InsertKundeValuesToDokument(
                        KundeDal.MapCustomerFromWooCommerce2BillingData(pOrder, pImportCustomers), vDokument);

                    // With pImportCustomers off, the document keeps the mapped address values but
                    // loses its KundeID, so it is not tied to a customer record.
                    if (!pImportCustomers)
                        vDokument.KundeID = null; // Reset the ID if customers should not be imported
                }
            }

            // The list is replaced before any items are added, so positions come only from this
            // order.
            vDokument.Position = new List<Position>();
            var vLineItems = pOrder.line_items;

            if (vLineItems != null && vLineItems.Count > 0)
            {
                for (var vI = 0; vI < vLineItems.Count; vI++)
                {
                    var vOrderItem = vLineItems[vI];

                    // An item with several tax entries yields one Position per entry, all with the
                    // same position number (vI + 1), each carrying that entry's rate. An item
                    // without taxes yields a single Position with rate 0 unless total_tax is set.
                    if (vOrderItem.taxes.Any())
                    {
                        foreach (var vOrderItemTax in vOrderItem.taxes)
                        {
                            MakePosition(pExistingProducts, vDokument, vI, vOrderItem, pDokumentTyp, vOrderItemTax);
                        }
                    }
                    else
                    {
                        MakePosition(
                            pExistingProducts,
                            vDokument,
                            vI,
                            vOrderItem,
                            pDokumentTyp);
                    }
                }
            }

            // Fee lines are numbered after the line items: with 3 line items, the first fee gets
            // number 4.
            var pFeeCharges = pOrder.fee_lines;

            if (pFeeCharges != null && pFeeCharges.Count > 0)
            {
                for (var vI = 0; vI < pFeeCharges.Count; vI++)
                {
                    var vOrderItem = pFeeCharges[vI];
                    var vRechnungPosition = PositionDal.CreateDefault(vDokument,
                        vLineItems != null ? vLineItems.Count + vI + 1 : vI + 1);
                    vRechnungPosition.Name = vOrderItem.name.ToNullString();
                    // Fees are taken as net amounts, and IstPreisBrutto is set false below, so the
                    // stored total is treated as net.
                    vRechnungPosition.Netto = vOrderItem.total;
                    vRechnungPosition.Ustprozent = 0;

                    if (vOrderItem.taxes != null && vOrderItem.taxes.Count > 0)
                    {
                        // The tax amounts of all entries are summed and set against the fee's net
                        // total to give a fraction. Example: a fee of 5.00 with tax entries 0.50
                        // and 0.45 gives 0.95 / 5.00 = 0.19.
                        decimal? vTotalTax = 0;

                        foreach (var vOrderItemTax in vOrderItem.taxes)
                        {
                            vTotalTax += vOrderItemTax.total;
                        }

                        // A zero fee keeps Ustprozent at 0 instead of dividing by zero; negative
                        // fees, such as discounts entered as fees, still get a rate.
                        if (vRechnungPosition.Netto != 0)
                        {
                            vRechnungPosition.Ustprozent = (vTotalTax / vRechnungPosition.Netto).RoundTo2Decimal();
                        }
                    }

                    vRechnungPosition.IstPreisBrutto = false;

                    // Fügen Sie meta_data zur Beschreibung hinzu, wenn vorhanden
                    if (AppDataSettings.UserSettings.WooCommerceImportMetadata && vOrderItem.meta_data != null && vOrderItem.meta_data.Count > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(vRechnungPosition.Beschreibung))
                        {
                            vRechnungPosition.Beschreibung += Environment.NewLine;
                        }

                        foreach (var meta in vOrderItem.meta_data)
                        {
                            var vMetaText = meta.key + ": " + meta.value.ToString();
                            vRechnungPosition.Beschreibung += vMetaText + Environment.NewLine;
                        }

                        if (!string.IsNullOrWhiteSpace(vRechnungPosition.Beschreibung))
                        {
                            // Removes the newline left after the last meta line, so two entries
                            // size=L and color=red end as "size: L" and "color: red" on two lines
                            // with nothing trailing.
                            vRechnungPosition.Beschreibung = vRechnungPosition.Beschreibung.TrimEnd('\r', '\n');
                        }
                    }

                    // RenewPreise runs after Netto, Ustprozent and IstPreisBrutto are final, so
                    // derived prices use the finished values before the position is saved with
                    // UpdateWithLager.
                    vRechnungPosition.RenewPreise();
                    PositionDal.UpdateWithLager(vRechnungPosition, pDokumentTyp);
                    vDokument.Position.Add(vRechnungPosition);
                }
            }

            var vShippingLines = pOrder.shipping_lines;
            // Sums all shipping totals; shipping positions are created only when this sum is above
            // zero, so free shipping adds no position.
            var vShipping = vShippingLines?.Sum(x => x.total);

            if (vShippingLines != null && vShippingLines.Count > 0)
            {
                if (vShipping > 0)
                {
                    for (int i = 0; i < vShippingLines.Count; i++)
                    {
                        var vOrderItem = vShippingLines[i];

                        if (vOrderItem != null)
                        {
                            // Numbering starts from the number of positions already in the
                            // document, so shipping follows the line items and fees.
                            var vRechnungPosition = PositionDal.CreateDefault(vDokument,
                                (vDokument.Position?.Count ?? 0) + i + 1);
                            
                            // HtmlDecode turns entities in the method title back into characters;
                            // if decoding throws, the raw title is kept.
                            try
                            {
                                vRechnungPosition.Name = HttpUtility.HtmlDecode(vOrderItem.method_title);
                            }
                            catch (Exception e)
                            {
                                vRechnungPosition.Name = vOrderItem.method_title;
                            }

                            vRechnungPosition.Netto = vOrderItem.total;
                            vRechnungPosition.Ustprozent = 0;

                            if (vOrderItem.taxes != null && vOrderItem.taxes.Count > 0)
                            {
                                decimal? vTotalTax = 0;

                                foreach (var vOrderItemTax in vOrderItem.taxes)
                                {
                                    vTotalTax += vOrderItemTax.total;
                                }

                                // Unlike fees, only a positive shipping amount gets a computed
                                // rate; zero or negative shipping keeps Ustprozent at 0.
                                if (vRechnungPosition.Netto > 0)
                                {
                                    vRechnungPosition.Ustprozent = (vTotalTax / vRechnungPosition.Netto).RoundTo2Decimal();
                                }
                            }

                            vRechnungPosition.IstPreisBrutto = false;

                            // Shipping meta data is always written to the description, without the
                            // user setting that controls it for items and fees.
                            if (vOrderItem.meta_data != null && vOrderItem.meta_data.Any())
                            {
                                foreach (var vOrderItemMeta in vOrderItem.meta_data)
                                {
                                    var vMetaText = vOrderItemMeta.key + ": " + vOrderItemMeta.value.ToString();

                                    vRechnungPosition.Beschreibung += vMetaText + Environment.NewLine;
                                }

                                if (!string.IsNullOrWhiteSpace(vRechnungPosition.Beschreibung))
                                {
                                    vRechnungPosition.Beschreibung = vRechnungPosition.Beschreibung.TrimEnd('\r', '\n');
                                }
                            }

                            // Every shipping position gets the category text taken from the user
                            // settings.
                            vRechnungPosition.Kategorie = UserSettings.WooCommerceVersandText;
                            vRechnungPosition.RenewPreise();
                            vRechnungPosition.DokumentID = vDokument.ID;
                            PositionDal.UpdateWithLager(vRechnungPosition, pDokumentTyp);
                            vDokument.Position.Add(vRechnungPosition);
                        }
                    }
                }
            }

            // Feld1 keeps the payment method title shown to the buyer; an order without one leaves
            // Feld1 unchanged.
            if (pOrder.payment_method_title != null)
            {
                vDokument.Feld1 = pOrder.payment_method_title;
            }

            // Calc runs before Update, and both run before the booking below, because the booking
            // uses the computed vDokument.Brutto.
            vDokument.Calc();
            Update(vDokument);

            // A payment is booked only when the caller asks for it and the order's payment_method
            // matches one of the listed values, compared in lower case; other methods leave the
            // document without a booking.
            if (pZahlung && pOrder.payment_method != null)
            {
                if (pOrder.payment_method.ToLower().Contains("paypal") ||
                    pOrder.payment_method.ToLower().Contains("sofortgateway") || pOrder.payment_method?.ToLower() == "bacs")

                {
                    GenerateBuchung(vDokument, vDokument.Brutto, pOrder.payment_method_title, 1,
                        BuchungTyp.Zahlung,
                        AppSettings.KontenplanWooCommerce);
                }
            }

            // Saves the application settings last, after the document and any booking are stored.
            AppSettings.Save();
        }

        /// <summary>
        /// Creates one Position for a WooCommerce line item, with vI as the item's index, so the
        /// position number is vI + 1. When a TaxItem is passed, its total gives the rate; without
        /// one, the item's total_tax is used.
        /// </summary>
        private static void MakePosition(Dictionary<string, Produkt> pExistingProducts,
            Dokument vRechnung, int vI, OrderLineItem vOrderItem, DokumentTyp pDokumentTyp, TaxItem vOrderItemTax = null)
        {
            var vRechnungPosition = PositionDal.CreateDefault(vRechnung, vI + 1);
            vRechnungPosition.Name = vOrderItem.name.ToNullString();
            // The line item's unit price is stored as the net price, and quantity becomes Menge.
            vRechnungPosition.Netto = vOrderItem.price;
            vRechnungPosition.Ustprozent = 0;
            vRechnungPosition.IstPreisBrutto = false;
            vRechnungPosition.Menge = vOrderItem.quantity;

            if (vRechnungPosition.Netto > 0)
            {
                // The tax amount is divided by the net line total (price × quantity). Example:
                // price 10.00, quantity 2, tax 3.80 gives 3.80 / 20.00 = 0.19. A price of 0 or
                // less keeps the rate at 0.
                vRechnungPosition.Ustprozent = ((vOrderItemTax?.total ?? vOrderItem.total_tax) /
                                                (vRechnungPosition.Netto * vRechnungPosition.Menge))
                    .RoundTo2Decimal();
            }

            // Fügen Sie meta_data zur Beschreibung hinzu, wenn vorhanden
            if (AppDataSettings.UserSettings.WooCommerceImportMetadata && vOrderItem.meta_data != null && vOrderItem.meta_data.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(vRechnungPosition.Beschreibung))
                {
                    vRechnungPosition.Beschreibung += Environment.NewLine;
                }

                foreach (var meta in vOrderItem.meta_data)
                {
                    var vMetaText = meta.key + ": " + meta.value.ToString();
                    vRechnungPosition.Beschreibung += vMetaText + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(vRechnungPosition.Beschreibung))
                {
                    vRechnungPosition.Beschreibung = vRechnungPosition.Beschreibung.TrimEnd('\r', '\n');
                }
            }

            // The product lookup first tries the item's SKU, then a key built from product_id, and
            // adds " - " plus variation_id when that is not 0. Product 42, variation 7 gives the
            // key "42 - 7".
            if (pExistingProducts != null)
            {
                Produkt vProduct = null;

                var vSku = vOrderItem.sku;

                if (!string.IsNullOrEmpty(vSku))
                {
                    pExistingProducts.TryGetValue(vSku, out vProduct);
                }

                // Attempt to get by id
                if (vProduct == null)
                {
                    vSku = vOrderItem.product_id?.ToString();

                    if (vOrderItem.variation_id.HasValue)
                    {
                        if (vOrderItem.variation_id != 0)
                        {
                            vSku += " - " + vOrderItem.variation_id.Value;
                        }
                    }

                    pExistingProducts.TryGetValue(vSku, out vProduct);
                }

                // A matched product supplies ProduktID and Kategorie. A non-empty product
                // description replaces the position's description, including any meta text added
                // above.
                if (vProduct != null)
                {
                    vRechnungPosition.ProduktID = vProduct.ID;
                    vRechnungPosition.Kategorie = vProduct.Kategorie;

                    var vProductDescription = vProduct.Beschreibung;

                    if (!string.IsNullOrWhiteSpace(vProductDescription))
                    {
                        // The description is HTML-decoded and then turned into plain text; if
                        // either step throws, the stored description is used unchanged.
                        try
                        {
                            vRechnungPosition.Beschreibung = HttpUtility.HtmlDecode(vProductDescription);
                            vRechnungPosition.Beschreibung = vRechnungPosition.Beschreibung.HtmlToPlainText();
                        }
                        catch (Exception e)
                        {
                            vRechnungPosition.Beschreibung = vProductDescription;
                        }
                    }
                }
            }

            // Prices are renewed only after every field is set, then the position is saved with
            // stock handling and added to the document.
            vRechnungPosition.RenewPreise();
            PositionDal.UpdateWithLager(vRechnungPosition, pDokumentTyp);
            vRechnung.Position.Add(vRechnungPosition);
        }


        /// <summary>
        /// Builds and saves one document from a StratoXML order. Prices here are gross, and
        /// customers and products are created when missing if the matching flags are set.
        /// pExistingCustomers and pExistingProducts are read and added to when those flags are on,
        /// so they must not be null then.
        /// </summary>
        public static void ImportOrdersFromStrato(SelteFen.API.StratoXML.Order pOrder, bool pZahlung, Dictionary<string, Kunde> pExistingCustomers, Dictionary<string, Produkt> pExistingProducts, bool pImportCustomers, bool pImportProdukts, DokumentTyp pDokumentTyp)
        {
            Dokument vDokument = CreatePhysical(pDokumentTyp);

            vDokument.Datum = DateTime.Now;
            // The invoice date from the XML becomes the service date, while Datum is the import
            // time.
            vDokument.Leistungsdatum = pOrder.InvoicedOn.ToDateTime();
            vDokument.Referenz = pOrder.OrderNumber;
            vDokument.Waehrung = pOrder.Currency;
            // The document country is derived from the order's Language value through the ISO2
            // helper.
            vDokument.AdrLand = IsoCodeHelper.GetGermanCountryFromISO2(pOrder.Language);
            // The billing address is preferred, and the shipping address is the fallback for each
            // value taken here and for the e-mail below.
            vDokument.Anrede = pOrder.Addresses?.BillingAddress?.Salutation ?? pOrder.Addresses?.ShippingAddress?.Salutation;

            // The document is marked as gross, matching the gross unit prices set on the positions
            // below.
            vDokument.IstBrutto = true;

            string vKundeEmail;

            vKundeEmail = pOrder.Addresses?.BillingAddress?.EMail ?? pOrder.Addresses?.ShippingAddress?.EMail;

            // Without pImportCustomers or an e-mail, no customer values are copied, and the
            // document keeps only the header fields set above.
            if (pImportCustomers && vKundeEmail != null)
            {
                Kunde vKunde;

                if (pExistingCustomers.TryGetValue(vKundeEmail, out vKunde))
                {
                    InsertKundeValuesToDokument(vKunde, vDokument);
                }
                else
                {
                    var vShipping = pOrder.Addresses?.ShippingAddress;
                    var vBilling = pOrder.Addresses?.BillingAddress;

                    // Reserves the next customer number by reading it and storing it plus one; the
                    // raised counter is written by AppSettings.Save at the end of the import.
                    var vNummer = AppSettings.Kundennummer;
                    AppSettings.Kundennummer = vNummer + 1;
                    vKunde = KundeDal.CreateDefault(vNummer);
                    // Each contact field takes the billing value and falls back to the shipping
                    // value when the billing one is null.
                    vKunde.Anrede = vBilling?.Salutation ?? vShipping?.Salutation;
                    vKunde.Vorname = vBilling?.FirstName ?? vShipping?.FirstName;
                    vKunde.Nachname = vBilling?.LastName ?? vShipping?.LastName;
                    vKunde.Gruppe = "Strato Shop";
                    vKunde.Email = vBilling?.EMail ?? vShipping?.EMail;
                    vKunde.Telefon = vBilling?.Phone ?? vShipping?.Phone;
                    vKunde.Firma = vBilling?.Company ?? vShipping?.Company;
                    vKunde.Mobil = vBilling?.PhoneCell ?? vShipping?.PhoneCell;

                    if (vBilling != null)
                    {
                        vKunde.AdrPostfach = vBilling.Company;
                        vKunde.AdrStrasse = vBilling.Street;
                        vKunde.AdrPlz = vBilling.Zipcode;
                        vKunde.AdrOrt = vBilling.City;
                        vKunde.AdrLand = IsoCodeHelper.GetGermanCountryFromISO2(vBilling.Country);
                    }

                    if (vShipping != null)
                    {
                        // A shipping address also fills the delivery fields and sets LiefIstAdr;
                        // the name is first and last name joined with a space.
                        vKunde.LiefName = vShipping.FirstName + " " + vShipping.LastName;
                        vKunde.LiefStrasse = vShipping.Street;
                        vKunde.LiefPostfach = vShipping.Company;
                        vKunde.LiefOrt = vShipping.City;
                        vKunde.LiefPlz = vShipping.Zipcode;
                        vKunde.LiefLand = IsoCodeHelper.GetGermanCountryFromISO2(vShipping.Country);
                        vKunde.LiefIstAdr = true;
                    }

                    // The new customer is added to the shared dictionary under its e-mail, so a
                    // second order with the same e-mail in this run reuses the record instead of
                    // creating another.
                    if (vKunde.Email != null)
                    {
                        pExistingCustomers.Add(vKunde.Email, vKunde);
                    }

                    KundeDal.Update(vKunde);

                    InsertKundeValuesToDokument(vKunde, vDokument);
                }
            }

            vDokument.Position = new List<Position>();
            var vLineItems = pOrder.LineItems?.LineItem;

            if (vLineItems != null && vLineItems.Count > 0)
            {
                // The loop counts from 1, so vI is the position number itself, and vI - 1 indexes
                // the list.
                for (var vI = 1; vI <= vLineItems.Count; vI++)
                {
                    var vOrderItem = vLineItems[vI - 1];
                    var vRechnungPosition = PositionDal.CreateDefault(vDokument, vI);
                    vRechnungPosition.Name = vOrderItem.Name.ToNullString();
                    vRechnungPosition.Ustprozent = vOrderItem.TaxRate.ToDecimalInvariantCulture().RoundTo2Decimal();
                    // Brutto takes the unit price with IstPreisBrutto true, so RenewPreise below
                    // derives the other prices from the gross value and Ustprozent.
                    vRechnungPosition.Brutto = vOrderItem.UnitPrice.ToDecimalInvariantCulture().RoundTo2Decimal();
                    vRechnungPosition.IstPreisBrutto = true;
                    vRechnungPosition.Menge = vOrderItem.Quantity.ToDecimalInvariantCulture();
                    // The item Id is placed in the description and is also the key for the product
                    // lookup.
                    vRechnungPosition.Beschreibung = vOrderItem.Id;
                    // A unit price of 0 keeps Rabattprozent null instead of dividing by zero.
                    if (vRechnungPosition.Brutto != 0)
                    {
                        vRechnungPosition.Rabattprozent =
                            vOrderItem.Discount.ToDecimalInvariantCulture() / vRechnungPosition.Brutto;
                    }
                    vRechnungPosition.Einheit = vOrderItem.OrderUnit;
                    // Every item position gets a category naming the order, for example
                    // "Bestellung: 1001" for Referenz 1001.
                    vRechnungPosition.Kategorie = $"Bestellung: {vDokument.Referenz}";

                    var vSku = vOrderItem.Id;

                    // Products are looked up or created only when pImportProdukts is on and the
                    // item has an Id; otherwise the position has no ProduktID.
                    if (pImportProdukts && vSku != null)
                    {
                        Produkt vProdukt;

                        if (pExistingProducts.TryGetValue(vSku, out var vExistingProduct))
                        {
                            vProdukt = vExistingProduct;
                        }
                        else
                        {
                            // Reserves the next product number the same way as customer numbers;
                            // the counter is stored with AppSettings.Save at the end.
                            var vNummer = AppSettings.Produktnummer;
                            AppSettings.Produktnummer = vNummer + 1;
                            vProdukt = ProduktDal.CreateDefault(vNummer);
                            vProdukt.Name = vRechnungPosition.Name;
                            vProdukt.Einheit = vRechnungPosition.Einheit;
                            vProdukt.Ust = vOrderItem.TaxRate.ToDecimalInvariantCulture().RoundTo2Decimal();
                            vProdukt.Nettopreis = vOrderItem.UnitPrice.ToDecimalInvariantCulture().RoundTo2Decimal();

                            if (vProdukt.Ust != null && vProdukt.Ust.Value != 0)
                            {
                                vProdukt.Nettopreis = vProdukt.Nettopreis / (1 + vProdukt.Ust);
                            }

                            vProdukt.Artikelnummer = vOrderItem.Id;
                            ProduktDal.Update(vProdukt);
                            // After the new product is saved, AppData.ReadChangedProdukt is
                            // called, and the product is added to the shared dictionary under its
                            // Id so later items reuse it.
                            AppData.ReadChangedProdukt();
                            pExistingProducts.Add(vOrderItem.Id, vProdukt);
                        }

                        if (vProdukt != null)
                        {
                            vRechnungPosition.ProduktID = vProdukt?.ID;
                        }
                    }

                    vRechnungPosition.RenewPreise();
                    vDokument.Position.Add(vRechnungPosition);
                    PositionDal.UpdateWithLager(vRechnungPosition, pDokumentTyp);
                }
            }

            // At most one shipping position is added, numbered after all item positions and stored
            // as a gross price with its own tax rate and the category "Versand".
            var vLineItemShipping = pOrder.LineItems?.LineItemShipping;

            if (vLineItemShipping != null)
            {
                var vRechnungPosition = PositionDal.CreateDefault(vDokument, vDokument.Position.Count + 1);
                vRechnungPosition.Name = vLineItemShipping.Id + "-" + vLineItemShipping.Name;
                vRechnungPosition.Brutto = vLineItemShipping.TotalPrice.ToDecimalInvariantCulture();
                vRechnungPosition.Ustprozent = vLineItemShipping.TaxRate.ToDecimalInvariantCulture();
                vRechnungPosition.IstPreisBrutto = true;
                vRechnungPosition.Kategorie = "Versand";
                vRechnungPosition.RenewPreise();
                vRechnungPosition.DokumentID = vDokument.ID;
                PositionDal.UpdateWithLager(vRechnungPosition, pDokumentTyp);
                vDokument.Position.Add(vRechnungPosition);
            }

            // A sales discount is not added as a position; its total becomes the document's second
            // surcharge or discount amount, and its Id is used as the text.
            var vLineItemSalesDiscount = pOrder.LineItems?.LineItemSalesDiscount;

            if (vLineItemSalesDiscount != null)
            {
                vDokument.ZuAbSchlagBetrag2 = vLineItemSalesDiscount.TotalPrice.ToDecimalInvariantCulture();
                vDokument.ZuAbSchlagText2 = vLineItemSalesDiscount.Id;
            }

            // Calc runs after all positions and the discount are set, so the totals include them
            // before the document is saved.
            vDokument.Calc();

            Update(vDokument);
            AppSettings.Save();
        }

        #region Helper

        /// <summary>
        /// Clears a text reference on the document for the given text types and saves it. The
        /// checks run in the order Haupttext, Kopftext, Extratext, Schlusstext, and only the first
        /// type found in pDokTextTyp is cleared.
        /// </summary>
        public static void DeleteTextRefForDokument(Dokument pDokument, params DokumentTextTyp[] pDokTextTyp)
        {
            List<DokumentTextTyp> vDokTyp = pDokTextTyp.ToList();

            // A null document is ignored; any non-null document is saved even when none of the
            // given types matched.
            if (pDokument != null)
            {
                if (vDokTyp.Contains(DokumentTextTyp.Haupttext))
                {
                    pDokument.HaupttextID = null;
                }
                else if (vDokTyp.Contains(DokumentTextTyp.Kopftext))
                {
                    pDokument.KopftextID = null;
                }
                else if (vDokTyp.Contains(DokumentTextTyp.Extratext))
                {
                    pDokument.ExtratextID = null;
                }
                else if (vDokTyp.Contains(DokumentTextTyp.Schlusstext))
                {
                    pDokument.SchlusstextID = null;
                }

                Update(pDokument);
            }
        }

        #endregion

        #endregion
    }
}
