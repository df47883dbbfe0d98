/*
 * Builds shop orders in the JSON or XML shape each service delivers and runs them through the
 * DokumentDal import for WooCommerce, Gambio, Amazon or Strato. It then reads back the stored
 * document, its positions and its customer. Each test marks names, e-mails and order numbers with
 * fresh random values because the tests share one database, and Load finds the single document
 * carrying that value. The dictionaries of known customers and products are passed in empty, so no
 * import can match a cached customer or product.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gambio;
using Newtonsoft.Json;
using SellingPartnerAPI.OrderAPI.Model;
using SelteFen.API.AmazonAPI;
using SelteFen.API.AmazonAPI.SP_API;
using SelteFen.API.GambioAPI;
using SelteFen.API.StratoXML;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.ApiData
{
    /// <summary>
    /// Shop orders in each service's own JSON or XML shape, mapped into documents and customers by
    /// the import code the import windows call, on the test database. The imports read and fill
    /// the static AppData cache, so the class runs in the collection of the other tests that use it.
    /// </summary>
    [Collection("TestDatabase")]
    public class ShopImportTests
    {
        /// <summary>
        /// xUnit runs the constructor before every test. It makes sure the test database exists and
        /// fills the static AppData cache that the imports read.
        /// </summary>
        public ShopImportTests()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
        }

        /// <summary>
        /// Eight lower-case hex characters of a new GUID. They never contain the text ID, which the
        /// Gambio test replaces.
        /// </summary>
        private static string NewTag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// A random non-negative number used as the WooCommerce and Gambio order id. The import
        /// stores it in Feld8, where Load finds it.
        /// </summary>
        private static long NewNumber()
        {
            return Math.Abs(Guid.NewGuid().GetHashCode());
        }

        /// <summary>
        /// Loads all documents and filters them in memory with the delegate, then loads the
        /// positions in Index order and the customer by KundeID. Single fails the test when the
        /// import stored no matching document or more than one. The customer is null when the
        /// document points to none.
        /// </summary>
        private static (Dokument Dokument, List<Position> Positionen, Kunde Kunde) Load(Func<Dokument, bool> pFind)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                var vDokument = vCtx.Dokumente.ToList().Single(pFind);
                var vPositionen = vCtx.Positionen.Where(pX => pX.DokumentID == vDokument.ID).OrderBy(pX => pX.Index).ToList();
                var vKunde = vCtx.Kunden.SingleOrDefault(pX => pX.ID == vDokument.KundeID);
                return (vDokument, vPositionen, vKunde);
            }
        }

        [Fact]
        public void WooCommerceOrder_BecomesDocumentWithNewCustomer()
        {
            var vTag = NewTag();
            var vId = NewNumber();
            // Billing and shipping addresses differ only in the tag on the billing last name, so
            // the customer assertions show which address the customer is built from.
            var vJson = @"{
  ""id"": " + vId + @", ""number"": """ + vId + @""", ""status"": ""completed"", ""currency"": ""EUR"",
  ""date_created"": ""2024-03-01T10:00:00"", ""total"": ""35.70"", ""total_tax"": ""5.70"",
  ""payment_method"": ""bacs"", ""payment_method_title"": ""Überweisung"",
  ""billing"": { ""first_name"": ""Anna"", ""last_name"": ""Schmidt" + vTag + @""", ""company"": """", ""address_1"": ""Hauptstr. 1"", ""address_2"": """",
                ""city"": ""Berlin"", ""postcode"": ""10115"", ""country"": ""DE"", ""email"": ""anna" + vTag + @"@example.org"", ""phone"": ""030 123"" },
  ""shipping"": { ""first_name"": ""Anna"", ""last_name"": ""Schmidt"", ""company"": """", ""address_1"": ""Hauptstr. 1"", ""address_2"": """",
                 ""city"": ""Berlin"", ""postcode"": ""10115"", ""country"": ""DE"" },
  ""meta_data"": [ { ""id"": 1, ""key"": ""_billing_title"", ""value"": ""2"" } ],
  ""line_items"": [ { ""id"": 11, ""name"": ""Tasse"", ""product_id"": 42, ""variation_id"": 0, ""quantity"": 2, ""sku"": ""T-42"",
                     ""price"": 10.0, ""total"": ""20.00"", ""total_tax"": ""3.80"", ""taxes"": [ { ""id"": 1, ""total"": ""3.80"", ""subtotal"": ""3.80"" } ], ""meta_data"": [] } ],
  ""fee_lines"": [],
  ""shipping_lines"": [ { ""id"": 12, ""method_title"": ""Versand &amp; Verpackung"", ""total"": ""10.00"", ""taxes"": [ { ""id"": 1, ""total"": ""1.90"" } ], ""meta_data"": [] } ]
}";
            var vOrder = JsonConvert.DeserializeObject<WooCommerceNET.WooCommerce.v3.Order>(vJson);

            DokumentDal.ImportOrdersFromWooCommerce(vOrder, false, new Dictionary<string, Kunde>(), new Dictionary<string, Produkt>(), true, DokumentTyp.Rechnung);

            var (vDokument, vPositionen, vKunde) = Load(pX => pX.Feld8 == vId.ToString());
            // Feld1 takes payment_method_title, not the payment method code.
            Assert.Equal("Überweisung", vDokument.Feld1);
            // The billing title value 2 from meta_data becomes Frau on both the document and the
            // customer.
            Assert.Equal("Frau", vDokument.Anrede);
            Assert.Equal("Schmidt" + vTag, vKunde.Nachname);
            Assert.Equal("anna" + vTag + "@example.org", vKunde.Email);
            Assert.Equal("Frau", vKunde.Anrede);
            // The HTML entity in the shipping title is decoded to a plain ampersand.
            Assert.Equal(new[] { "Tasse", "Versand & Verpackung" }, vPositionen.Select(pX => pX.Name));
            // Net per piece: the item total 20.00 over quantity 2 gives 10. The shipping total
            // 10.00 is taken as it is.
            Assert.Equal(new decimal?[] { 10m, 10m }, vPositionen.Select(pX => pX.Netto));
            // The rates follow from tax over net: 3.80 / 20.00 and 1.90 / 10.00 both give 0.19.
            Assert.Equal(new decimal?[] { 0.19m, 0.19m }, vPositionen.Select(pX => pX.Ustprozent));
            Assert.Equal(2m, vPositionen[0].Menge);
        }

        [Fact]
        public async System.Threading.Tasks.Task GambioOrder_BecomesInvoiceWithCustomerProductAndPayment()
        {
            var vTag = NewTag();
            var vId = NewNumber();
            // Replace is case-sensitive, so ID only hits the id placeholder and not the Id inside
            // key names such as statusId or countryId.
            var vOrder = JsonConvert.DeserializeObject<GXOrder>((@"{
  ""id"": ID, ""statusId"": 1, ""purchaseDate"": ""2024-05-06 07:08:09"", ""currencyCode"": ""CHF"", ""totalWeight"": 1.5,
  ""customer"": { ""id"": 12, ""email"": ""max-TAG@example.org"" },
  ""addresses"": { ""billing"": { ""company"": """", ""firstname"": ""Max"", ""lastname"": ""Muster"", ""street"": ""Ring 2"",
                                ""additionalAddressInfo"": ""Hinterhaus"", ""postcode"": ""8000"", ""city"": ""Zürich"", ""countryId"": 204 } },
  ""paymentType"": { ""title"": ""PayPal"", ""module"": ""paypal"" },
  ""items"": [ { ""id"": 1, ""name"": ""Kerze TAG"", ""quantity"": 3, ""price"": 5.0, ""finalPrice"": 15.0, ""tax"": 7.7,
                ""attributes"": [ { ""name"": ""Farbe"", ""value"": ""Rot"" } ], ""addonValues"": { ""productId"": ""55"" } } ],
  ""totals"": [ { ""class"": ""ot_subtotal"", ""title"": ""Zwischensumme:"", ""value"": 15.0 },
               { ""class"": ""ot_shipping"", ""title"": ""Versand:"", ""value"": 7.0 },
               { ""class"": ""ot_total"", ""title"": ""Summe:"", ""value"": 22.0 } ]
}").Replace("TAG", vTag).Replace("ID", vId.ToString()));
            // Gender and phone are not in the order but in this separate customer object. It is
            // handed to the import in a dictionary keyed by the same e-mail the order carries.
            var vCustomer = JsonConvert.DeserializeObject<GXCustomer>(@"{ ""id"": 12, ""gender"": ""m"", ""firstname"": ""Max"", ""lastname"": ""Muster"",
  ""email"": ""max-TAG@example.org"", ""telephone"": ""044 1"", ""fax"": """" }".Replace("TAG", vTag));
            var vProduct = JsonConvert.DeserializeObject<GXProduct>(@"{ ""id"": 55, ""name"": ""Kerze TAG"", ""ean"": ""EAN-TAG"", ""price"": 4.64, ""dateAdded"": ""2023-01-01 00:00:00"" }".Replace("TAG", vTag));
            // Country ids are resolved through this dictionary: countryId 204 of the billing
            // address gives AdrLand Schweiz.
            var vCountries = new Dictionary<long, GXCountry> { [204] = JsonConvert.DeserializeObject<GXCountry>(@"{ ""id"": 204, ""name"": ""Schweiz"" }") };

            // The GambioDAL points at a host in the reserved .invalid domain, which never
            // resolves. The customer, product and country data the import needs are passed in the
            // dictionaries instead.
            await DokumentDal.ImportRechnungFromGambioAPI(vOrder, null, null, null, null, new GambioDAL("api", "geheim", "http://shop.invalid"), vCountries,
                new Dictionary<string, Kunde>(), new Dictionary<string, GXCustomer> { [vCustomer.Email] = vCustomer },
                new Dictionary<string, Produkt>(), new Dictionary<long, GXProduct> { [55] = vProduct }, new HashSet<string>(), new HashSet<string>());

            var (vDokument, vPositionen, vKunde) = Load(pX => pX.Feld8 == vId.ToString());
            Assert.Equal("CHF", vDokument.Waehrung);
            // Gender m becomes Herr.
            Assert.Equal("Herr", vKunde.Anrede);
            Assert.Equal("Muster", vKunde.Nachname);
            // Street and additional address info are joined with a line break.
            Assert.Equal("Ring 2" + Environment.NewLine + "Hinterhaus", vKunde.AdrStrasse);
            Assert.Equal("Schweiz", vKunde.AdrLand);
            // Of the order totals, only the ot_shipping entry becomes a position, under its title.
            // Subtotal and total do not.
            Assert.Equal(new[] { "Kerze " + vTag, "Versand:" }, vPositionen.Select(pX => pX.Name));
            Assert.Equal("Farbe: Rot", vPositionen[0].Beschreibung);
            // Gross per piece: the item gets price 5.0 for its 3 pieces, not finalPrice 15.0. The
            // shipping position gets 7.
            Assert.Equal(new decimal?[] { 5m, 7m }, vPositionen.Select(pX => pX.Brutto));
            // The tax of 7.7 percent is stored as the fraction 0.077.
            Assert.Equal(0.077m, vPositionen[0].Ustprozent);
            using (var vCtx = new DbDal("DbDal"))
            {
                // The item's productId 55 finds the API product. The new product takes its EAN as
                // article number and its price as net price.
                var vProdukt = vCtx.Produkte.Single(pX => pX.Artikelnummer == "EAN-" + vTag);
                Assert.Equal(vProdukt.ID, vPositionen[0].ProduktID);
                Assert.Equal(4.64m, vProdukt.Nettopreis);
                // PayPal is booked as paid with the document's gross amount.
                var vBuchung = Assert.Single(vCtx.Buchungen.Where(pX => pX.DokumentID == vDokument.ID).ToList());
                Assert.Equal(vDokument.Brutto, vBuchung.Netto);
            }
        }

        [Fact]
        public void AmazonOrder_BecomesInvoiceWithCustomerProductPaymentAndFees()
        {
            var vTag = NewTag();
            var vOrders = JsonConvert.DeserializeObject<GetOrdersResponse>(@"{ ""payload"": { ""Orders"": [ {
  ""AmazonOrderId"": ""302-TAG"", ""PurchaseDate"": ""2024-02-03T10:00:00Z"", ""OrderStatus"": ""Shipped"", ""MarketplaceId"": ""A1PA6795UKMFR9"",
  ""OrderTotal"": { ""CurrencyCode"": ""EUR"", ""Amount"": ""23.80"" },
  ""BuyerInfo"": { ""BuyerEmail"": ""b-TAG@marketplace.amazon.de"", ""BuyerName"": ""Eva Weber-TAG"" },
  ""ShippingAddress"": { ""Name"": ""Eva Weber-TAG"", ""AddressLine1"": ""Weg 3"", ""City"": ""Köln"", ""PostalCode"": ""50667"", ""CountryCode"": ""DE"" } } ] } }".Replace("TAG", vTag));
            var vItems = JsonConvert.DeserializeObject<GetOrderItemsResponse>(@"{ ""payload"": { ""AmazonOrderId"": ""302-TAG"", ""OrderItems"": [ {
  ""ASIN"": ""B0TAG"", ""Title"": ""Buch"", ""QuantityOrdered"": 1,
  ""ItemPrice"": { ""CurrencyCode"": ""EUR"", ""Amount"": ""19.80"" }, ""ShippingPrice"": { ""CurrencyCode"": ""EUR"", ""Amount"": ""4.00"" } } ] } }".Replace("TAG", vTag));
            // The import takes one row that combines order, order items and fee. The fee amounts
            // come in as negative numbers.
            var vRow = new OrderAndShipmentFee
            {
                OrderWithOrderItems = new AmazonOrderMerged { Order = vOrders.Payload.Orders[0], OrderItems = vItems.Payload.OrderItems },
                Fee = new ShipmentOrderFee { AmazonOrderId = "302-" + vTag, CommissionAmount = -2.97m, FixedClosingFeeAmount = -0.5m }
            };

            DokumentDal.ImportRechnungFromAmazonMarketplaceAPI(vRow, new Dictionary<string, Kunde>(), new Dictionary<string, Produkt>(), true, DokumentTyp.Rechnung);

            var (vDokument, vPositionen, vKunde) = Load(pX => pX.Feld8 == "302-" + vTag);
            // PurchaseDate is UTC and the document stores it as local time, so the expected value
            // is converted the same way.
            Assert.Equal(new DateTime(2024, 2, 3, 10, 0, 0, DateTimeKind.Utc).ToLocalTime(), vDokument.Datum);
            Assert.Equal("b-" + vTag + "@marketplace.amazon.de", vDokument.Feld7);
            Assert.Equal("Eva", vKunde.Vorname);
            Assert.Equal("Amazon API", vKunde.Gruppe);
            Assert.Equal("Köln", vKunde.AdrOrt);
            // The item's ShippingPrice becomes a separate position named Versand.
            Assert.Equal(new[] { "Buch", "Versand" }, vPositionen.Select(pX => pX.Name));
            Assert.Equal(new decimal?[] { 19.80m, 4.00m }, vPositionen.Select(pX => pX.Brutto));
            using (var vCtx = new DbDal("DbDal"))
            {
                // The position links to a product created with the item's ASIN.
                Assert.Equal(vPositionen[0].ProduktID, vCtx.Produkte.Single(pX => pX.ASIN == "B0" + vTag).ID);
                // The payment and the summed fees, 2.97 + 0.50.
                var vBuchungen = vCtx.Buchungen.Where(pX => pX.DokumentID == vDokument.ID).OrderBy(pX => pX.Nummer).ToList();
                // Ordered by Nummer, the payment of the order total 23.80 comes before the fee
                // booking of -2.97 + -0.50.
                Assert.Equal(new decimal?[] { 23.80m, -3.47m }, vBuchungen.Select(pX => pX.Netto));
            }
        }

        [Fact]
        public void AmazonOrder_ItemOfTwoPieces_IsPricedPerPiece_AndTheBuyerNameIsSplitAtTheSpace()
        {
            var vTag = NewTag();
            var vOrders = JsonConvert.DeserializeObject<GetOrdersResponse>(@"{ ""payload"": { ""Orders"": [ {
  ""AmazonOrderId"": ""303-TAG"", ""PurchaseDate"": ""2024-02-03T10:00:00Z"", ""OrderStatus"": ""Shipped"", ""MarketplaceId"": ""A1PA6795UKMFR9"",
  ""OrderTotal"": { ""CurrencyCode"": ""EUR"", ""Amount"": ""39.60"" }, ""BuyerInfo"": { ""BuyerName"": ""Jan Roth-TAG"" } } ] } }".Replace("TAG", vTag));
            // ItemPrice is the price of all pieces of the item.
            var vItems = JsonConvert.DeserializeObject<GetOrderItemsResponse>(@"{ ""payload"": { ""AmazonOrderId"": ""303-TAG"", ""OrderItems"": [ {
  ""ASIN"": ""B1TAG"", ""Title"": ""Buch"", ""QuantityOrdered"": 2, ""ItemPrice"": { ""CurrencyCode"": ""EUR"", ""Amount"": ""39.60"" } } ] } }".Replace("TAG", vTag));
            // No Fee is set here, and the order has no shipping address or buyer e-mail, so the
            // customer comes from BuyerName alone.
            var vRow = new OrderAndShipmentFee { OrderWithOrderItems = new AmazonOrderMerged { Order = vOrders.Payload.Orders[0], OrderItems = vItems.Payload.OrderItems } };

            DokumentDal.ImportRechnungFromAmazonMarketplaceAPI(vRow, new Dictionary<string, Kunde>(), new Dictionary<string, Produkt>(), false, DokumentTyp.Rechnung);

            var (_, vPositionen, vKunde) = Load(pX => pX.Feld8 == "303-" + vTag);
            Assert.Equal("Jan", vKunde.Vorname);
            // The part after the space, hyphen included, becomes the last name.
            Assert.Equal("Roth-" + vTag, vKunde.Nachname);
            // 19.80 is the ItemPrice 39.60 divided by the 2 pieces.
            Assert.Equal(new decimal?[] { 19.80m }, vPositionen.Select(pX => pX.Brutto));
        }

        [Fact]
        public void StratoXmlOrder_BecomesDocumentWithCustomerAndProduct()
        {
            var vTag = NewTag();
            // The XML goes to a temporary file because StratoDAL.ReadXML takes file paths. The
            // finally block removes the file even when an assertion fails.
            var vFile = Path.Combine(Path.GetTempPath(), "strato-" + vTag + ".xml");
            File.WriteAllText(vFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Orders>
  <Shop><GUID>4f1c</GUID></Shop>
  <Order>
    <OrderNumber>S" + vTag + @"</OrderNumber>
    <Currency>EUR</Currency>
    <Language>DE</Language>
    <GrandTotal>29.70</GrandTotal>
    <Addresses>
      <BillingAddress>
        <Company>Kurz GmbH</Company><FirstName>Eva</FirstName><LastName>Kurz</LastName><Salutation>Frau</Salutation>
        <Street>Weg 1</Street><Zipcode>10115</Zipcode><City>Berlin</City><EMail>eva" + vTag + @"@example.org</EMail><Phone>030 1</Phone><Country>DE</Country>
      </BillingAddress>
    </Addresses>
    <LineItems>
      <LineItem><Id>TEE-" + vTag + @"</Id><Name>Tee</Name><Quantity>2</Quantity><OrderUnit>Stk</OrderUnit><UnitPrice>11.90</UnitPrice><Discount>0</Discount><TotalPrice>23.80</TotalPrice><TaxRate>0.19</TaxRate></LineItem>
      <LineItemShipping><Id>V1</Id><TotalPrice>5.90</TotalPrice><Name>DHL</Name><TaxRate>0.19</TaxRate></LineItemShipping>
    </LineItems>
    <CreationDate>2024-03-01T10:00:00</CreationDate>
    <InvoicedOn>2024-03-02T10:00:00</InvoicedOn>
    <OrderDocuments><Invoices><Invoice><InvoiceNumber>R-55</InvoiceNumber></Invoice></Invoices></OrderDocuments>
  </Order>
</Orders>");
            try
            {
                var vOrders = StratoDAL.ReadXML(new[] { vFile }, null);
                var vProdukte = new Dictionary<string, Produkt>();

                // vProdukte is kept because the import adds the products it creates to it, keyed
                // by the line item Id, as the checks below read it.
                DokumentDal.ImportOrdersFromStrato(Assert.Single(vOrders), false, new Dictionary<string, Kunde>(), vProdukte, true, true, DokumentTyp.Rechnung);

                // Strato documents are found by Referenz, which holds the OrderNumber.
                var (vDokument, vPositionen, vKunde) = Load(pX => pX.Referenz == "S" + vTag);
                // The service date comes from InvoicedOn, not from CreationDate.
                Assert.Equal(new DateTime(2024, 3, 2, 10, 0, 0), vDokument.Leistungsdatum);
                Assert.Equal("Kurz", vKunde.Nachname);
                Assert.Equal("Strato Shop", vKunde.Gruppe);
                Assert.Equal("eva" + vTag + "@example.org", vDokument.Email);
                // The shipping position's name joins its Id and Name with a hyphen.
                Assert.Equal(new[] { "Tee", "V1-DHL" }, vPositionen.Select(pX => pX.Name));
                // UnitPrice is gross per piece, so Tee gets 11.90 with quantity 2 rather than the
                // TotalPrice 23.80.
                Assert.Equal(new decimal?[] { 11.90m, 5.90m }, vPositionen.Select(pX => pX.Brutto));
                Assert.Equal(2m, vPositionen[0].Menge);
                // The new product carries the net price of the gross unit price.
                Assert.Equal(10m, vProdukte["TEE-" + vTag].Nettopreis);
                Assert.Equal(vProdukte["TEE-" + vTag].ID, vPositionen[0].ProduktID);
            }
            finally
            {
                File.Delete(vFile);
            }
        }

        [Fact]
        public void StratoXmlOrder_WithAFreeItem_IsImportedWithAllPositions()
        {
            var vTag = NewTag();
            var vFile = Path.Combine(Path.GetTempPath(), "strato-" + vTag + ".xml");
            // Only the line items are given: the order has no addresses, dates or totals, and the
            // second item is free.
            File.WriteAllText(vFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Orders>
  <Order>
    <OrderNumber>F" + vTag + @"</OrderNumber>
    <Currency>EUR</Currency>
    <LineItems>
      <LineItem><Id>TEE-" + vTag + @"</Id><Name>Tee</Name><Quantity>1</Quantity><UnitPrice>11.90</UnitPrice><Discount>0</Discount><TaxRate>0.19</TaxRate></LineItem>
      <LineItem><Id>PROBE-" + vTag + @"</Id><Name>Probe</Name><Quantity>1</Quantity><UnitPrice>0.00</UnitPrice><Discount>0</Discount><TaxRate>0.19</TaxRate></LineItem>
      <LineItemShipping><Id>V1</Id><TotalPrice>5.90</TotalPrice><Name>DHL</Name><TaxRate>0.19</TaxRate></LineItemShipping>
    </LineItems>
  </Order>
</Orders>");
            try
            {
                var vOrders = StratoDAL.ReadXML(new[] { vFile }, null);

                DokumentDal.ImportOrdersFromStrato(Assert.Single(vOrders), false, new Dictionary<string, Kunde>(), new Dictionary<string, Produkt>(), false, false, DokumentTyp.Rechnung);

                var (vDokument, vPositionen, _) = Load(pX => pX.Referenz == "F" + vTag);
                Assert.Equal(new[] { "Tee", "Probe", "V1-DHL" }, vPositionen.Select(pX => pX.Name));
                // The zero-priced sample stays a position with gross 0.
                Assert.Equal(new decimal?[] { 11.90m, 0m, 5.90m }, vPositionen.Select(pX => pX.Brutto));
                // The document gross is 11.90 + 0.00 + 5.90 = 17.80.
                Assert.Equal(17.80m, vDokument.Brutto);
            }
            finally
            {
                File.Delete(vFile);
            }
        }

        [Fact]
        public void StratoXmlOrder_WithAnInvoice_GivesTheDocumentNoBuyerVatId()
        {
            var vTag = NewTag();
            var vFile = Path.Combine(Path.GetTempPath(), "strato-" + vTag + ".xml");
            File.WriteAllText(vFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Orders>
  <Order>
    <OrderNumber>U" + vTag + @"</OrderNumber>
    <Currency>EUR</Currency>
    <LineItems>
      <LineItem><Id>TEE-" + vTag + @"</Id><Name>Tee</Name><Quantity>1</Quantity><UnitPrice>11.90</UnitPrice><Discount>0</Discount><TaxRate>0.19</TaxRate></LineItem>
    </LineItems>
    <OrderDocuments><Invoices><Invoice><InvoiceNumber>R-56</InvoiceNumber></Invoice></Invoices></OrderDocuments>
  </Order>
</Orders>");
            try
            {
                var vOrders = StratoDAL.ReadXML(new[] { vFile }, null);

                DokumentDal.ImportOrdersFromStrato(Assert.Single(vOrders), false, new Dictionary<string, Kunde>(), new Dictionary<string, Produkt>(), false, false, DokumentTyp.Rechnung);

                var (vDokument, _, _) = Load(pX => pX.Referenz == "U" + vTag);
                // The export carries no VAT id; the shop's invoice number is none.
                Assert.Null(vDokument.Uid);
            }
            finally
            {
                File.Delete(vFile);
            }
        }
    }
}
