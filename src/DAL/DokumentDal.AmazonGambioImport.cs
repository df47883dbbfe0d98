/*
 * Turns one marketplace or web-shop order into a saved invoice document. The Amazon path creates
 * the document and picks its texts by configured names. It resolves the buyer and each ASIN
 * through per-run dictionaries, then existing data, then new records, saving positions one at a
 * time. It books the payment and the summed fees before saving the invoice. The Gambio path hands
 * the order, its texts and the caller's caches to AddDokumentAsync (DokumentDal.Gambio.cs), which
 * builds, inserts and books the invoice; AddPositions here adds its item positions. The passed
 * dictionaries and sets are changed there, so later orders in the same run reuse customers and
 * products created by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SelteFen.API;
using SelteFen.API.AmazonAPI;
using SelteFen.API.AmazonAPI.SP_API;
using SelteFen.API.GambioAPI;
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using Newtonsoft.Json;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        /// <summary>
        /// Builds one invoice from an Amazon order and its fee data. pNewKundes and pNewProdukts
        /// are meant to live across all orders of one import, so a buyer or ASIN met before is
        /// reused instead of being created twice. pZahlung only chooses status 4 over 1; the
        /// payment booking below is written in both cases.
        /// </summary>
        public static void ImportRechnungFromAmazonMarketplaceAPI(OrderAndShipmentFee pOrderAndShipmentFee, Dictionary<string, Kunde> pNewKundes, Dictionary<string, Produkt> pNewProdukts, bool pZahlung, DokumentTyp pDokumentTyp)
        {
            // Dokument anlegen
            var vRechnung = CreatePhysical(pDokumentTyp);


            vRechnung.Status = pZahlung ? 4 : 1;

            // PurchaseDate arrives as ISO 8601 text; the parsed value also serves as the service
            // date.
            vRechnung.Datum = pOrderAndShipmentFee.OrderWithOrderItems.Order.PurchaseDate.ParseISO8601String();

            vRechnung.Leistungsdatum = vRechnung.Datum;
            // Feld8 keeps the Amazon order id and Feld7 the buyer email, as searchable reference
            // fields on the invoice.
            vRechnung.Feld8 = pOrderAndShipmentFee.OrderWithOrderItems?.Order?.AmazonOrderId;
            vRechnung.Feld7 = pOrderAndShipmentFee.OrderWithOrderItems?.Order.BuyerInfo?.BuyerEmail;

            // The amount is parsed with the invariant culture, so "12.50" means 12.50 on any
            // machine locale; IstBrutto marks the total as gross.
            vRechnung.Brutto = pOrderAndShipmentFee.OrderWithOrderItems?.Order?.OrderTotal?.Amount?.ToDecimalInvariantCulture();
            vRechnung.IstBrutto = true;

            // Each of the four texts is found by invoice type, text type and the name set in
            // AppSettings; with no match the ID stays null and the invoice has no such text, and
            // with several matches the first one wins.
            vRechnung.KopftextID = AppData.DokTextList
                .Where(vX =>
                    vX.DokumentTyp == (int)DokumentTyp.Rechnung
                    && vX.TextTyp == (int)DokTextTyp.Kopftext
                    && vX.Name == AppSettings.AmazonKopftextValue)
                .FirstOrDefault()
                ?.RtfTextID;

            vRechnung.SchlusstextID = AppData.DokTextList
                .Where(vX =>
                    vX.DokumentTyp == (int)DokumentTyp.Rechnung
                    && vX.TextTyp == (int)DokTextTyp.Schlusstext
                    && vX.Name == AppSettings.AmazonSchlusstextValue)
                .FirstOrDefault()
                ?.RtfTextID;

            vRechnung.ExtratextID = AppData.DokTextList
                .Where(vX =>
                    vX.DokumentTyp == (int)DokumentTyp.Rechnung
                    && vX.TextTyp == (int)DokTextTyp.Extratext
                    && vX.Name == AppSettings.AmazonExtratextValue)
                .FirstOrDefault()
                ?.RtfTextID;

            vRechnung.HaupttextID = AppData.DokTextList
                .Where(vX =>
                    vX.DokumentTyp == (int)DokumentTyp.Rechnung
                    && vX.TextTyp == (int)DokTextTyp.Haupttext
                    && vX.Name == AppSettings.AmazonHaupttextValue)
                .FirstOrDefault()
                ?.RtfTextID;

            //Kunde
            string? tNameString = pOrderAndShipmentFee.OrderWithOrderItems.Order?.BuyerInfo?.BuyerName?.ToNullString();
            string? vorName = null;
            string? vNachname = null;
            // The buyer name is split at its first space: the first word becomes the first name,
            // and a name without a space gives only a first name with the last name left null,
            // e.g. "Anna" gives Vorname "Anna".
            if (!string.IsNullOrWhiteSpace(tNameString))
            {
                var vKundeStr = tNameString;
                int posOfFirstSpace = vKundeStr.IndexOf(" ", StringComparison.Ordinal); //Die Länge vom ersten Wort ist der Vorname
                if (posOfFirstSpace == -1)
                {
                    vorName = vKundeStr;
                }
                else
                {
                    vorName = vKundeStr.Substring(0, posOfFirstSpace);

                    // The last name is the full name after the first space.
                    vNachname = vKundeStr.Substring(posOfFirstSpace + 1);
                }
            }

            // The run dictionary is keyed by buyer name, or by email when the name is blank; the
            // same key is used when a new customer is stored further down, so a repeat buyer in
            // the run is found here.
            Kunde? vKunde = null;
            if (!string.IsNullOrWhiteSpace(tNameString))
                pNewKundes.TryGetValue(tNameString, out vKunde);
            else if (!string.IsNullOrWhiteSpace(pOrderAndShipmentFee.OrderWithOrderItems?.Order?.BuyerInfo?.BuyerEmail))
                pNewKundes.TryGetValue(pOrderAndShipmentFee.OrderWithOrderItems?.Order?.BuyerInfo?.BuyerEmail, out vKunde);

            if (vKunde == null)
            {
                // Falls back to an exact first and last name match among the loaded customers; a
                // customer found this way is neither changed nor added to pNewKundes.
                var vKundeVorhanden = vNachname == null || vorName == null ? null : AppData.KundeListFilterd.FirstOrDefault(x => x.Nachname == vNachname && x.Vorname == vorName);

                if (vKundeVorhanden != null)
                {
                    vKunde = vKundeVorhanden;
                }
                else
                {
                    // The next customer number comes from the AppSettings counter, which is
                    // advanced before the customer is created so the following new customer gets
                    // the next number.
                    int vNeueKundennummer = AppSettings.Kundennummer;
                    AppSettings.Kundennummer = vNeueKundennummer + 1;
                    vKunde = KundeDal.CreateDefault(vNeueKundennummer);
                    vKunde.Nachname = vNachname;
                    vKunde.Vorname = vorName;
                    vKunde.Gruppe = "Amazon API";
                    //Anrede
                    var vAnredeList = AppData.KundeListFilterd.Where(pX => pX.Vorname == vorName).Select(pX => pX.Anrede).Distinct().ToList();
                    // A salutation is copied only when all known customers with this first name
                    // share exactly one; none or several leave it unset.
                    if (vAnredeList.Count == 1)
                    {
                        vKunde.Anrede = vAnredeList[0];
                    }

                    //Adresse
                    SellingPartnerAPI.OrderAPI.Model.Address? vAdresse = pOrderAndShipmentFee.OrderWithOrderItems?.Order?.ShippingAddress;
                    vKunde.AdrStrasse = vAdresse?.AddressLine1.ToNullString();
                    if (!string.IsNullOrWhiteSpace(vAdresse?.AddressLine2.ToNullString()))
                    {
                        vKunde.Firma = vAdresse?.AddressLine1;
                        vKunde.AdrStrasse = vAdresse?.AddressLine2.ToNullString();
                    }

                    if (!string.IsNullOrWhiteSpace(vAdresse?.AddressLine3.ToNullString()))
                    {
                        vKunde.AdrStrasse += Environment.NewLine + vAdresse?.AddressLine3.ToNullString();
                    }

                    vKunde.AdrOrt = vAdresse?.City.ToNullString();
                    vKunde.AdrPlz = vAdresse?.PostalCode.ToNullString();
                    var vLaenderCode = vAdresse?.CountryCode.ToNullString();
                    // A missing country code leaves the country null instead of calling the
                    // mapping.
                    vKunde.AdrLand = vLaenderCode != null ? Common.GetLandNameFromAmazonString(vLaenderCode) : null;
                    // When the shipping name differs from the buyer name, for example a recipient
                    // other than the buyer, that name is kept in AdrPostfach.
                    if (tNameString != vAdresse?.Name)
                    {
                        vKunde.AdrPostfach = vAdresse?.Name;
                    }

                    // The customer is saved before being cached, so the cached object is the
                    // stored one.
                    KundeDal.Update(vKunde);

                    // Customers with neither a name nor an email are not cached, so each such
                    // order goes through the name match again.
                    var vKey = !string.IsNullOrWhiteSpace(tNameString) ? tNameString : pOrderAndShipmentFee.OrderWithOrderItems?.Order?.BuyerInfo?.BuyerEmail;
                    if (!string.IsNullOrWhiteSpace(vKey))
                    {
                        pNewKundes.Add(vKey, vKunde);
                    }

                }


            }
            // Every branch above assigns vKunde, so the invoice always receives customer data
            // here.
            InsertKundeValuesToDokument(vKunde, vRechnung);



            ////Position
            var vItems = pOrderAndShipmentFee.OrderWithOrderItems.OrderItems;
            if (vItems != null)
            {

                // Positions are numbered from 1 in list order; the shipping line later takes
                // number Count + 1 so it comes last.
                for (int i = 1;i <= vItems.Count; i++)
                {
                    SellingPartnerAPI.OrderAPI.Model.OrderItem vOrderItem = vItems[i - 1];
                    Position vPosition = PositionDal.CreateDefault(vRechnung, i);


                    vPosition.Name = vOrderItem.Title.ToNullString();

                    vPosition.Brutto = vOrderItem.ItemPrice.Amount.ToDecimalInvariantCulture();
                    if (vOrderItem.QuantityOrdered > 0)
                        vPosition.Brutto /= vOrderItem.QuantityOrdered;

                    // The tax rate is fixed at 19 percent for every Amazon item; RenewPreise runs
                    // after gross price, rate and quantity are all set.
                    vPosition.Ustprozent = 0.19M;
                    vPosition.IstPreisBrutto = true;
                    vPosition.Menge = vOrderItem.QuantityOrdered;

                    vPosition.RenewPreise();

                    vPosition.DokumentID = vRechnung.ID;

                    //Produkt erstellen
                    Produkt? vProdukt;
                    // A product is resolved by ASIN from the run dictionary, then from the
                    // database where the stored ASIN text contains this ASIN, so a field holding
                    // several ASINs also matches, and only then created from the position's name
                    // and net price.
                    pNewProdukts.TryGetValue(vOrderItem.ASIN, out vProdukt);
                    if (vProdukt == null)
                    {
                        var vProduktTemp = ProduktDataAccess.Get(pX => pX.ASIN != null && pX.ASIN.Contains(vOrderItem.ASIN));

                        if (vProduktTemp != null)
                        {
                            // Produkt exisitert in der Datenbank
                            vProdukt = vProduktTemp;

                        }
                        else
                        {
                            vProdukt = ProduktDal.CreatePhysical();
                            vProdukt.Name = vPosition.Name;
                            vProdukt.Nettopreis = vPosition.Netto;
                            vProdukt.ASIN = vOrderItem.ASIN;

                            ProduktDal.Update(vProdukt);
                            // Called right after the product is saved, as in the Gambio path; only
                            // newly created products go into the run dictionary.
                            AppData.ReadChangedProdukt(null, true);
                            pNewProdukts.Add(vOrderItem.ASIN, vProdukt);
                        }
                    }
                    vPosition.ProduktID = vProdukt.ID;

                    // Each Amazon position is saved on its own with UpdateWithLager for the
                    // requested type, unlike the Gambio positions, which are added to the document's
                    // collection.
                    PositionDal.UpdateWithLager(vPosition, pDokumentTyp);
                }

                // Shipping is read only from the first item's ShippingPrice, so an order yields at
                // most one shipping line, and no tax rate is set on it here.
                if (vItems.Any())
                {
                    var vItem = vItems[0];
                    if (vItem.ShippingPrice != null)
                    {
                        var vPosShipping = PositionDal.CreateDefault(vRechnung, vItems.Count + 1);

                        vPosShipping.Name = "Versand";
                        vPosShipping.Brutto = vItem.ShippingPrice.Amount.ToDecimalInvariantCulture();
                        vPosShipping.IstPreisBrutto = true;
                        vPosShipping.RenewPreise();
                        vPosShipping.DokumentID = vRechnung.ID;
                        PositionDal.UpdateWithLager(vPosShipping, pDokumentTyp); 
                    }

                }
            }

            //Buchungen
            var vGebuehr = (pOrderAndShipmentFee.Fee?.CommissionAmount ?? 0) + (pOrderAndShipmentFee.Fee?.FBAPerUnitFulfillmentFeeAmount ?? 0)
                + (pOrderAndShipmentFee.Fee?.FixedClosingFeeAmount ?? 0) + (pOrderAndShipmentFee.Fee?.GiftwrapChargebackAmount ?? 0) + (pOrderAndShipmentFee.Fee?.VariableClosingFeeAmount ?? 0) + (pOrderAndShipmentFee.Fee?.ShippingChargebackAmount ?? 0);

            // The fee is the sum of six fee fields, each missing one counted as 0, e.g. commission
            // 1.50 plus FBA fee 3.20 gives 4.70. The payment is booked as number 1 on the Amazon
            // account and the fee as number 2 on the fee account.
            GenerateBuchung(vRechnung, vRechnung.Brutto, "Eingang", 1, BuchungTyp.Zahlung, AppSettings.KontenplanAmazon);
            if(vGebuehr != 0)
            {
                GenerateBuchung(vRechnung, vGebuehr, "Amazon Fees", 2, BuchungTyp.Gebühr, AppSettings.KontenplanGebühr);
            }

            // Saves the invoice last, after customer data, positions and bookings are in place.
            Update(vRechnung);

        }

        /// <summary>
        /// Builds one invoice from a Gambio order through AddDokumentAsync, which does the whole
        /// import for the order shape the import window fetches. The texts and all dictionaries
        /// and sets are supplied by the caller and shared across a batch, and customers and
        /// products created there are written back into them.
        /// </summary>
        public static async Task ImportRechnungFromGambioAPI(Gambio.GXOrder pOrder, DokText? pKopftext, DokText? pSchlusstext, DokText? pExtratext, DokText? pHaupttext, GambioDAL pGambioDal, Dictionary<long, Gambio.GXCountry> pCountriesCache, Dictionary<string, Kunde> pKundenByEmail, Dictionary<string, Gambio.GXCustomer> pApiKundenByEmailCache, Dictionary<string, Produkt> pProduktsByNameCache, Dictionary<long, Gambio.GXProduct> pApiProduktsByIdCache, HashSet<string> pProductsAddedOrUpdated, HashSet<string> pKundenAddedOrUpdated)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                await vCtx.AddDokumentAsync(pOrder, pKopftext, pHaupttext, pExtratext, pSchlusstext, pKundenByEmail,
                    pApiKundenByEmailCache, pKundenAddedOrUpdated, pCountriesCache, pGambioDal, pProduktsByNameCache,
                    pApiProduktsByIdCache, pProductsAddedOrUpdated);
            }
        }

        /// <summary>
        /// Adds one position per Gambio order item, numbered from 1. Tax and price are rounded to
        /// two decimals, and tax is divided by 100, e.g. 19 becomes 0.19. Positions go into
        /// vRechnung.Position and are saved only when the caller updates the document.
        /// </summary>
        private static void AddPositions(Dictionary<string, Produkt> pProduktsByNameCache, Dictionary<long, Gambio.GXProduct> pApiProduktsByIdCache, List<Gambio.GXOrderItem> vItems, Dokument vRechnung, HashSet<string> pProductsAddedOrUpdated)
        {
            var UstFactor = 100;
            for (int i = 1; i <= vItems.Count; i++)
            {
                Gambio.GXOrderItem vItem = vItems[i-1];

                var vPosition = PositionDal.CreateDefault(vRechnung, i);
                vPosition.Name = vItem.Name.ToNullString();
                vPosition.Ustprozent = Konfig.Helpers.RoundTo2Decimal(vItem.Tax) / UstFactor;
                vPosition.Brutto = Konfig.Helpers.RoundTo2Decimal(vItem.Price);
                vPosition.IstPreisBrutto = true;
                
                vPosition.Menge = vItem.Quantity;
                if (vItem.Attributes != null && vItem.Attributes.Any())
                {
                    // Attributes become one "Name: Value" line each, e.g. Farbe Rot and Größe M
                    // give "Farbe: Rot" and "Größe: M" on two lines; the trailing line break is
                    // trimmed.
                    foreach (Gambio.GXOrderItemAttributes vAttribute in vItem.Attributes)
                    {
                        var vString = vAttribute.Name + ": " + vAttribute.Value;

                        vPosition.Beschreibung += vString + Environment.NewLine;
                    }

                    if (!string.IsNullOrWhiteSpace(vPosition.Beschreibung))
                    {
                        vPosition.Beschreibung = vPosition.Beschreibung.TrimEnd('\r', '\n');
                    }
                }

                if (!string.IsNullOrWhiteSpace(vItem.CheckoutInformation))
                {
                    // Checkout information is appended right after the attributes with no
                    // separator, and its "<br>" tags become line breaks.
                    vPosition.Beschreibung += vItem.CheckoutInformation.Replace("<br>", Environment.NewLine);
                }

                // A null product leaves ProduktID unset, so the position has no product link.
                var vProdukt = AddOrUpdateProduct(pProduktsByNameCache, pApiProduktsByIdCache, vItem, vPosition, pProductsAddedOrUpdated);
                if (vProdukt != null)
                    vPosition.ProduktID = vProdukt?.ID;

                
                // RenewPreise runs after quantity, tax and gross price are set, just before the
                // position is added.
                vPosition.RenewPreise();
                vRechnung.Position.Add(vPosition);
            }
        }

        /// <summary>
        /// Finds the local product by item name and, only for items whose ProductId is found in the
        /// API product cache, creates or refreshes it from the API data; otherwise it returns the
        /// cached product or null. Convert.ToInt64 throws on a non-numeric ProductId.
        /// </summary>
        private static Produkt? AddOrUpdateProduct(Dictionary<string, Produkt> pProduktsByNameCache, Dictionary<long, Gambio.GXProduct> pApiProduktsByIdCache, Gambio.GXOrderItem vOrderItem, Position vPosition, HashSet<string> pProductsAddedOrUpdated)
        {
            var UstFactor = 100;

            Produkt? vProdukt;
            pProduktsByNameCache.TryGetValue(vOrderItem.Name, out vProdukt);

            //Produkt erstellen
            //Gambio hat "Products_Id": somit kommt das Produkt aus Gambio.

            if (vOrderItem.AddonValues?.ProductId != null)
            {
                Gambio.GXProduct? vApiProdukt_Original = null;
                if (!string.IsNullOrEmpty(vOrderItem.AddonValues.ProductId)) 
                    pApiProduktsByIdCache.TryGetValue(Convert.ToInt64(vOrderItem.AddonValues.ProductId), out vApiProdukt_Original);

                if (vApiProdukt_Original != null)
                {
                    if (vProdukt == null)
                    {
                        // New product numbers come from the AppSettings counter, which is advanced
                        // right away.
                        int vNeueProduktnummer = AppSettings.Produktnummer;
                        AppSettings.Produktnummer = vNeueProduktnummer + 1;
                        vProdukt = ProduktDal.CreateDefault(vNeueProduktnummer);
                    }

                    //Produkt updaten, wenn es noch nicht geupdated wurde.
                    if (!pProductsAddedOrUpdated.Contains(vOrderItem.Name))
                    {
                        //Produkt updaten, wenn etwas geändert wurde.
                        if (vProdukt.Name != vApiProdukt_Original.Name || vProdukt.Nettopreis !=
                            vApiProdukt_Original.Price.ToDecimal().RoundTo2Decimal() ||
                            vProdukt.Artikelnummer != vApiProdukt_Original.Ean)
                        {
                            // Fields are overwritten only when name, net price rounded to two
                            // decimals or EAN differ from the API product; a newly created product
                            // always differs, so it is filled, saved and cached here.
                            vProdukt.Name = vApiProdukt_Original.Name;
                            vProdukt.Nettopreis = vApiProdukt_Original.Price.ToDecimal().RoundTo2Decimal();
                            vProdukt.Ust = Konfig.Helpers.RoundTo2Decimal(vOrderItem.Tax) / UstFactor;
                            vProdukt.Datum1 = vApiProdukt_Original.DateAdded.ToDateTime();
                            vProdukt.Einheit = vOrderItem.QuantityUnitName;
                            vProdukt.Feld1 = vOrderItem.ShippingTimeInformation;
                            vProdukt.Artikelnummer = vApiProdukt_Original.Ean;

                            ProduktDal.Update(vProdukt);
                            AppData.ReadChangedProdukt(null, true);
                            pProductsAddedOrUpdated.Add(vProdukt.Name);

                            if (!pProduktsByNameCache.ContainsKey(vOrderItem.Name))
                            {
                                pProduktsByNameCache.Add(vOrderItem.Name, vProdukt);
                            }
                        }
                    }
                }
            }

            return vProdukt;
        }

        /// <summary>
        /// Writes one booking for an invoice. A null or zero amount returns without booking
        /// anything.
        /// </summary>
        private static void GenerateBuchung(Dokument pRechnung, decimal? pAmount, string pText, int pBuchungNummer, BuchungTyp pBuchungTyp, string pKonto)
        {

            if (pAmount.GetValueOrDefault(0) == 0) {
                return;
            }

            // The booking takes the invoice date, uses the invoice name as contra account and
            // stores the amount as net with 0 tax.
            var vBuchung = BuchungDal.CreateDefault(pBuchungTyp, true);
            vBuchung.Nummer = pBuchungNummer;
            vBuchung.Datum = pRechnung.Datum;
            vBuchung.Konto = pKonto;
            vBuchung.GKonto = pRechnung.Name;
            vBuchung.Text = pText;
            vBuchung.Netto = pAmount;
            vBuchung.Ust = 0;
            vBuchung.DokumentID = pRechnung?.ID;


            BuchungDal.Create(vBuchung, false);
        }



    }
    
    
 }
