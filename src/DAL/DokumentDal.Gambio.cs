/*
 * Builds one invoice from a fetched shop order, inserts it, and books the payment for four payment
 * titles. The method first takes the next invoice number and attaches the optional text blocks. It
 * then copies order data onto the document and brings the buyer's customer record in line with the
 * API customer data. After that it adds item, shipping, voucher and coupon amounts, and finally
 * calls Calc, Insert and GenerateBuchung in that order. The dictionaries and sets are meant to be
 * shared across all calls of one import run. They are read and extended here, so each customer is
 * synced once and each country is fetched once.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Gambio;
using SelteFen.API.GambioAPI;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        /// <summary>
        /// pApiKundenByEmailCache must already hold the API customers keyed by email, because no
        /// customer is fetched here. pKundenByEmail, pKundenAddedOrUpdated and pCountriesCache are
        /// changed in place, and the product caches and set are handed on to AddPositions.
        /// </summary>
        public static async Task AddDokumentAsync(this DbDal pDbCtx, GXOrder pOrder, DokText pKopftext, DokText pHaupttext, DokText pExtratext, DokText pSchlusstext, Dictionary<string, Kunde> pKundenByEmail, Dictionary<string, GXCustomer> pApiKundenByEmailCache, HashSet<string> pKundenAddedOrUpdated, Dictionary<long, GXCountry> pCountriesCache, GambioDAL pGambioDal, Dictionary<string, Produkt> pProduktsByNameCache, Dictionary<long, GXProduct> pApiProduktsByIdCache, HashSet<string> pProductsAddedOrUpdated)
        {
            // The post-increment gives this invoice the current number and moves the setting on by
            // one, so 1000 is used and 1001 is stored. The number is used up even if a later step
            // throws.
            var newDoc = CreateDefault(DokumentTyp.Rechnung, AppSettings.Rechnungnummer++, null, null, null, null, null);
            
            // Each text block is optional, and a null block leaves the ID that CreateDefault set.
            if (pKopftext != null)
            {
                newDoc.KopftextID = pKopftext.RtfTextID;
            }

            if (pHaupttext != null)
            {
                newDoc.HaupttextID = pHaupttext.RtfTextID;
            }
            if (pExtratext != null)
            {
                newDoc.ExtratextID = pExtratext.RtfTextID;
            }
            if (pSchlusstext != null)
            {
                newDoc.SchlusstextID = pSchlusstext.RtfTextID;
            }
            
            newDoc.Leistungsdatum = pOrder.PurchaseDate.ToDateTime();
            // The order id is stored as text, so an id of 4711 becomes "4711".
            newDoc.Feld8 = pOrder.Id + "";
            newDoc.Waehrung = pOrder.CurrencyCode;
            newDoc.Zahl1 = pOrder.TotalWeight;
            
            // canceled
            if (pOrder.StatusId == 99)
            {
                // Only shop status 99 changes the document status, and every other status keeps
                // the default from CreateDefault.
                newDoc.Status = (int)DokumentStatus.Storniert;
            }
            
            var email = pOrder.Customer.Email;
            
            // kunde stays null when no customer record is known for this email.
            pKundenByEmail.TryGetValue(email, out var kunde);
            // The customer is synced only when the order has a customer id and the cache holds a
            // non-null API customer for the email. Otherwise kunde stays as looked up, which may
            // be null, and it is still used for the document below.
            if (pOrder.Customer?.Id != null && pApiKundenByEmailCache.TryGetValue(email, out var apiCustomer) && apiCustomer != null)
            {
                // kunde is new - set default values
                if (kunde == null)
                {
                    // A new customer uses up the next customer number by post-increment, in the
                    // same way as the invoice number.
                    var kundenNummer = AppSettings.Kundennummer++;
                    kunde = KundeDal.CreateDefault(kundenNummer);
                }
                
                // check if data were changed
                var kdChanged = false;
                // A second order from the same email in one run skips this block and reuses the
                // record already found in pKundenByEmail.
                if (!pKundenAddedOrUpdated.Contains(email)) // if customer was already updated in this run then don't process it again
                {
                    // Change detection compares the values before they are overwritten. Only name,
                    // email, phone, fax and, below, company, city and postcode set kdChanged. A
                    // change only in salutation, group or street is assigned to the object but
                    // does not by itself lead to KundeDal.Update.
                    if (kunde.Vorname != apiCustomer.Firstname ||
                    kunde.Nachname != apiCustomer.Lastname ||
                    kunde.Email != apiCustomer.Email ||
                    kunde.Telefon != apiCustomer.Telephone ||
                    kunde.Fax != apiCustomer.Fax)
                    {
                        kdChanged = true;
                    }

                    // A gender other than F or M leaves Anrede as it was.
                    if (apiCustomer.Gender == GXCustomerGender.F)
                    {
                        kunde.Anrede = SelteFen.AppDataSettings.Localization.AppSettings.Frau;
                    }
                    else if (apiCustomer.Gender == GXCustomerGender.M)
                    {
                        kunde.Anrede = SelteFen.AppDataSettings.Localization.AppSettings.Herr;
                    }
                    
                    kunde.Vorname = apiCustomer.Firstname;
                    kunde.Nachname = apiCustomer.Lastname;
                    kunde.Gruppe = "Gambio API";
                    kunde.Email = apiCustomer.Email;
                    kunde.Fax = apiCustomer.Fax;
                    kunde.Telefon = apiCustomer.Telephone;
                    kunde.Feld8 = apiCustomer.Id + "";
                    
                    // billing address
                    var adrBilling = pOrder.Addresses?.Billing;
                    if (adrBilling != null)
                    {
                        // check if data were changed
                        if (kunde.Firma != adrBilling.Company ||
                            kunde.AdrOrt != adrBilling.City ||
                            kunde.AdrPlz != adrBilling.Postcode)
                        {
                            kdChanged = true;
                        }
                        
                        // AdditionalAddressInfo is appended on a second line, so "Main St 1" and
                        // "Apt 2" become two lines in AdrStrasse.
                        kunde.AdrStrasse = adrBilling.Street;

                        if (!String.IsNullOrWhiteSpace(adrBilling.AdditionalAddressInfo))
                        {
                            kunde.AdrStrasse = kunde.AdrStrasse + Environment.NewLine + adrBilling.AdditionalAddressInfo;
                        }
                        
                        kunde.Firma = adrBilling.Company;
                        kunde.AdrOrt = adrBilling.City;
                        kunde.AdrPlz = adrBilling.Postcode;

                        // if country is already in cache then reuse it for better performance
                        if (pCountriesCache.ContainsKey(adrBilling.CountryId))
                        {
                            var adrLand = pCountriesCache[adrBilling.CountryId];
                            kunde.AdrLand = adrLand.Name;
                        }
                        else
                        {
                            var adrLand = await pGambioDal.GetCountryAsync(adrBilling.CountryId);
                            pCountriesCache.Add(adrBilling.CountryId, adrLand);
                            kunde.AdrLand = adrLand.Name;
                        }
                    }

                    // shipping address
                    var adrShipping = pOrder.Addresses?.Delivery;
                    if (adrShipping != null)
                    {
                        // check if data were changed
                        if (kunde.LiefPostfach != adrShipping.Company ||
                            kunde.LiefOrt != adrShipping.City ||
                            kunde.LiefPlz != adrShipping.Postcode)
                        {
                            kdChanged = true;
                        }
                        
                        kunde.LiefStrasse = adrShipping.Street;
                        
                        if (!String.IsNullOrWhiteSpace(adrShipping.AdditionalAddressInfo))
                        {
                            kunde.LiefStrasse = kunde.LiefStrasse + Environment.NewLine + adrShipping.AdditionalAddressInfo;
                        }

                        // The delivery name joins first and last name with a space.
                        kunde.LiefName = adrShipping.Firstname + " " + adrShipping.Lastname;
                        kunde.LiefPostfach = adrShipping.Company;
                        kunde.LiefOrt = adrShipping.City;
                        kunde.LiefPlz = adrShipping.Postcode;

                        // if country is already in cache then reuse it for better performance
                        if (pCountriesCache.ContainsKey(adrShipping.CountryId))
                        {
                            var liefLand = pCountriesCache[adrShipping.CountryId];
                            kunde.LiefLand = liefLand.Name;
                        }
                        else
                        {
                            var liefLand = await pGambioDal.GetCountryAsync(adrShipping.CountryId);
                            pCountriesCache.Add(adrShipping.CountryId, liefLand);
                            kunde.LiefLand = liefLand.Name;
                        }
                        
                        // LiefIstAdr is set only when the order has a delivery address and is
                        // never reset here.
                        kunde.LiefIstAdr = true;
                    }

                    // update customer if something changed
                    if (kdChanged)
                    {
                        KundeDal.Update(kunde);
                    }
                    
                    // mark this customer as already processed and updated in this run
                    pKundenAddedOrUpdated.Add(kunde.Email);
                    if (!pKundenByEmail.ContainsKey(kunde.Email))
                        pKundenByEmail.Add(kunde.Email, kunde);
                }
            }
            
            // This runs for every order, including when kunde is still null.
            InsertKundeValuesToDokument(kunde, newDoc);

            var positions = pOrder.Items.ToList();
            
            // The list is created before the item and shipping positions are added, so both can
            // append to it.
            newDoc.Position = new List<Position>();

            if (positions.Any())
            {
                AddPositions(pProduktsByNameCache, pApiProduktsByIdCache, positions, newDoc, pProductsAddedOrUpdated);
            }
            
            // if exists at least one shipping then the 1st one will be set as the position
            var shipping = pOrder.Totals.FirstOrDefault(x => x.Class == "ot_shipping");
            if (shipping != null)
            {
                // The position number follows the items, so an order with 3 items gets shipping as
                // position 4.
                var position = PositionDal.CreateDefault(newDoc, pOrder.Items.Count + 1);
                position.Name = shipping.Title;
                position.Brutto = Helpers.RoundTo2Decimal(shipping.Value);
                position.Ustprozent = 0.077M; // 7.7%
                position.IstPreisBrutto = true; // set the price that is in the DB that is shown in shop
                position.Kategorie = "Versand";
                position.RenewPreise(); // calc brutto and netto from that input Brutto and Ust from that

                position.DokumentID = newDoc.ID;
                newDoc.Position.Add(position);
            }
            
            // Gutschein
            var voucher = pOrder.Totals.FirstOrDefault(x => x.Class == "ot_gv");
            if (voucher != null)
            {
                // The voucher value is negated, so a value of 10.00 becomes a deduction of -10.00,
                // and "Gutschein:" becomes "Gutschein".
                newDoc.ZuAbSchlagBetrag2 = -1 * Helpers.RoundTo2Decimal(voucher.Value);
                newDoc.ZuAbSchlagText2 = voucher.Title?.Replace(":", ""); // Gutschein text for description
            }

            // discount
            var discount = pOrder.Totals.FirstOrDefault(x => x.Class == "ot_coupon");
            if (discount != null)
            {
                // Unlike the voucher, the coupon value keeps the sign it has in the order totals.
                newDoc.ZuAbSchlagBetrag4 = Helpers.RoundTo2Decimal(discount.Value);
                newDoc.ZuAbSchlagText4 = discount.Title?.Replace(":", ""); // discount text for description
            }
            
            // calculate brutto/netto etc.
            newDoc.Calc();

            // save dokument to DB
            Insert(newDoc);
            
            // create buchung only for these payment types
            if (pOrder.PaymentType.Title == "PayPal" || 
                pOrder.PaymentType.Title == "Kreditkarte" || 
                pOrder.PaymentType.Title == "SOFORT Überweisung" || 
                pOrder.PaymentType.Title == "Twint")
            {
                // The paid amount is the full document Brutto, and the payment title is passed as
                // the booking text argument.
                GenerateBuchung(newDoc, newDoc.Brutto, pOrder.PaymentType.Title, 1, 
                    BuchungTyp.Zahlung, AppSettings.KontenplanGambio);
            }
        }
    }
}
