/*
 * Reads shop orders from an XML file in which every child of the root Orders element is one order
 * line, and turns the selected lines into invoices. WindowLoaded parses the file into
 * _mainDataList, one grid row per line, and each row keeps its source XmlNode. BtnImportClick
 * groups the selected rows by OrderID and finds or creates the customer from the group's first
 * line via CreateKunde. It then builds an invoice with one position per line and stores it. At the
 * end the advanced invoice number is saved and the application data is reloaded.
 */
using DevExpress.Xpf.Core;
using SelteFen.DAL;
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using SelteFen.AppDataSettings;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;
using SelteFen.DataAccessLogic;
using MessageBox = System.Windows.MessageBox;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für ImportXmlRechnungWindow.xaml
    /// </summary>
    public partial class ImportXmlRechnungWindow
    {
        private readonly string _importPath;

        /// <summary>
        /// Konstruktor mit Import Path
        /// </summary>
        /// <param name="pImportPath"></param>
        public ImportXmlRechnungWindow(string pImportPath)
        {
            _importPath = pImportPath;
            InitializeComponent();                       
        }

        #region Events

        private void WindowLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
              
                tbVorlagenPfad.Text = _importPath;
                // With no resolver, external resources referenced by the file are not fetched
                // while loading.
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(_importPath);
                // A file whose root element has another name yields no rows.
                var xmlNodeList= doc.SelectNodes("/Orders/*");
                if(xmlNodeList!=null)
                    foreach (XmlNode node in xmlNodeList.Cast<XmlNode>())
                    {
                        // Company and ProductName are HTML-decoded for display, and a missing
                        // element leaves its field null; the whole element is kept so the import
                        // can read the other fields.
                        _mainDataList.Add(new XmlOrderLineViewItem
                        {
                            OrderDetailsId = node["OrderDetailsID"]?.InnerText,
                            Name = WebUtility.HtmlDecode(node["Company"]?.InnerText),
                            Position = WebUtility.HtmlDecode(node["ProductName"]?.InnerText),
                            Betrag = (node["ExtendedAmount"]?.InnerText).ToDecimal(),
                            XmlNode = node
                        });
                    }
               
                mainDataGrid.ItemsSource = _mainDataList;
                mainDataGrid.SelectAll();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region Events Buttons

        private void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            // Turns the ShipTax percentage into a fraction, e.g. "20" becomes 0.20.
            const int teiler = 100;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppData.ReadChangedEinstellung();
               
                // Each OrderID group becomes one invoice, and lines without OrderID share one
                // group with a null key; groups are handled in OrderID text order.
                foreach (var orderGroup in mainDataGrid.SelectedItems.Cast<XmlOrderLineViewItem>()
                             .GroupBy((vX) => vX.XmlNode["OrderID"]?.InnerText).Select((vG) => {
                                 // RecordID is compared as text, so "10" sorts before "9"; this
                                 // order sets the position numbers and decides which line comes
                                 // first.
                                 var list = vG.OrderBy(pX => pX.XmlNode["RecordID"]?.InnerText).ToList();
                                 return new { Order = vG.Key, Nodes = list }; })
                             .OrderBy(pX => pX.Order).ToList())
                {
                    // Customer and payment data come from the first line only; the other lines
                    // contribute positions.
                    var firstNode = orderGroup.Nodes.FirstOrDefault()?.XmlNode;
                    
                    // The customer is recognised by this generated name, which embeds the shop
                    // CustomerID, and an existing customer with that name is reused.
                    var name = $@"XML-Import {AppSettings.Customer} {firstNode?["CustomerID"]?.InnerText}";

                    var vKunde =
                        AppData.KundeList.FirstOrDefault(pX => pX.Name == name);

                    if (vKunde == null)
                    {
                        vKunde = CreateKunde(name, firstNode);
                    }

                    // An order whose invoice already has this name in Feld3 is skipped, so a second
                    // import of the same file creates no duplicate; otherwise a new invoice is
                    // created and filled with the customer's data.
                    var dokname = $@"XML-Import {AppSettings.Order} {firstNode?["OrderID"]?.InnerText}";

                    var vDokument =
                        AppData.DokumentList.FirstOrDefault(pX => pX.Feld3 == dokname);

                    if (vDokument != null) continue;

                    if (vDokument == null)
                    {

                        // The post-increment gives the invoice the current number and advances the
                        // setting, which the Save after the loop stores.
                        vDokument = DokumentDal.CreateDefault(DokumentTyp.Rechnung, AppDataSettings.AppSettings.Rechnungnummer++);

                        vDokument.KundeID = vKunde.ID;
                        vDokument.Datum = DateTime.Now.Date;
                        vDokument.Anrede = vKunde.Anrede;
                        vDokument.Firma = vKunde.Firma;
                        vDokument.Vorname = vKunde.Vorname;
                        vDokument.Nachname = vKunde.Nachname;
                        vDokument.AdrStrasse = vKunde.AdrStrasse;
                        vDokument.AdrOrt = vKunde.AdrOrt;
                        vDokument.AdrPlz = vKunde.AdrPlz;
                        vDokument.AdrLand = vKunde.AdrLand;
                        vDokument.Uid = vKunde.Uid;
                        vDokument.KeineUSt = vKunde.KeineUSt;
                        vDokument.KundeFeld3 = vKunde.Feld3;
                        vDokument.Feld3 = dokname;

                        

                        var paymentType = firstNode?["PaymentType"]?.InnerText;
                        // The shop payment types "Vorkasse" and "CreditCard" get localized labels;
                        // any other value, null included, is copied unchanged.
                        if (paymentType == "Vorkasse") vDokument.Feld1 = AppSettings.Invoice;
                        else if (paymentType == "CreditCard") vDokument.Feld1 = AppSettings.Kreditkarte;
                        else vDokument.Feld1 = paymentType;
                    }

                    // Positions are rebuilt from the XML lines, so the document holds exactly this
                    // order's lines.
                    vDokument.Position = new List<Position>();
                    foreach (var item in orderGroup.Nodes)
                    {
                        var xmlnode = item.XmlNode;
                        // Passing Count + 1 numbers the positions 1, 2, 3 in RecordID order.
                        var pos = PositionDal.CreateDefault(vDokument, vDokument.Position.Count + 1);
                        pos.Name = xmlnode["ProductName"]?.InnerText;
                        // Shop prices are net; RenewPreise runs only after Netto, tax rate and
                        // quantity are set, e.g. UnitCost 10, ShipTax 20, Quantity 2.
                        pos.IstPreisBrutto = false;
                        pos.Netto = xmlnode["UnitCost"]?.InnerText.ToDecimal();
                        pos.Ustprozent = xmlnode["ShipTax"]?.InnerText.ToDecimal() / teiler;
                        pos.Menge = xmlnode["Quantity"]?.InnerText.ToDecimal();
                        pos.Feld3 = xmlnode["RecordID"]?.InnerText;
                        pos.RenewPreise();
                        var artikelNummer = xmlnode["ProductNumber"]?.InnerText;
                        // A line with a product number is linked to the product with that
                        // Artikelnummer and takes its description; without a match it keeps only
                        // the XML data.
                        if (!string.IsNullOrWhiteSpace(artikelNummer))
                        {
                            var produkt = ProduktDataAccess.Get(pX => pX.Artikelnummer == artikelNummer);
                            if (produkt !=null)
                            {
                                pos.ProduktID = produkt.ID;
                                pos.Beschreibung = produkt.Beschreibung;
                            }
                        }
                        else
                        {
                            // Lines without a product number go to the product "Coupon", described
                            // by Options with HTML line breaks turned into spaces.
                            var produkt = ProduktDataAccess.Get(pX => pX.Artikelnummer == "Coupon");
                            if (produkt != null)
                            {
                                pos.ProduktID = produkt.ID;
                                pos.Beschreibung = xmlnode["Options"]?.InnerText.Replace("<br />", " ");
                            }
                        }
                       
                        vDokument.Position.Add(pos);
                    }

                    // Totals are calculated from the positions before the document is stored.
                    vDokument.Calc(true);
                    DokumentDal.Add(vDokument);
                   
                    
                }
                MessageBox.Show(string.Format(AppSettings.DieGewähltenRechnungenWurdeErfolgreichImportiert), AppSettings.RechnungenImportiert, MessageBoxButton.OK, MessageBoxImage.Information);
                AppDataSettings.AppSettings.Save();
                AppData.LoadAllDataAndNotify();
                DialogResult = true; 
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

       

        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppDataSettings.AppSettings.Save();
                // Cancel saves the settings and closes with a false result, creating nothing.
                DialogResult = false;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds a customer from the billing fields of one order line and stores it with
        /// KundeDal.Update. Optional elements are copied, HTML-decoded, only when they are present.
        /// BillTo_Country, BillTo_Telephone and CustomerID are read directly, so a missing one
        /// throws and the import's handler catches it.
        /// </summary>
        private static Kunde CreateKunde(string pName,XmlNode pXmlrecord)
        {
            var kunde = KundeDal.CreatePhysical();
            kunde.Name = pName;
            var company = pXmlrecord["Company"];
            if (company != null) kunde.Firma = WebUtility.HtmlDecode(company.InnerText);
            var prefix = pXmlrecord["BillTo_Prefix"];
            if (prefix != null) kunde.Anrede = WebUtility.HtmlDecode(prefix.InnerText);
            var titel = pXmlrecord["BillTo_Titel"];
            if (titel != null) kunde.Titel = WebUtility.HtmlDecode(titel.InnerText);
            var firstName = pXmlrecord["BillTo_FirstName"];
            if (firstName != null) kunde.Vorname = WebUtility.HtmlDecode(firstName.InnerText);
            var lastName = pXmlrecord["BillTo_LastName"];
            if (lastName != null) kunde.Nachname = WebUtility.HtmlDecode(lastName.InnerText);
            var email = pXmlrecord["BillTo_Email"];
            if (email != null) kunde.Email = WebUtility.HtmlDecode(email.InnerText);
            var website = pXmlrecord["BillTo_Website"];
            if (website != null) kunde.Homepage = WebUtility.HtmlDecode(website.InnerText);
            var street = pXmlrecord["BillTo_Street"];
            if (street != null) kunde.AdrStrasse = WebUtility.HtmlDecode(street.InnerText);
            var city = pXmlrecord["BillTo_City"];
            if (city != null) kunde.AdrOrt = WebUtility.HtmlDecode(city.InnerText);
            var postalCode = pXmlrecord["BillTo_PostalCode"];
            if (postalCode != null) kunde.AdrPlz = WebUtility.HtmlDecode(postalCode.InnerText);
            var taxIdentNumber = pXmlrecord["TaxIdentNumber"];
            if (taxIdentNumber != null) kunde.Uid = taxIdentNumber.InnerText;
            // CustomerTax "0" marks the customer as exempt from VAT, and any other present value
            // clears the flag.
            if (pXmlrecord["CustomerTax"] != null) kunde.KeineUSt = pXmlrecord["CustomerTax"].InnerText == "0";
            var country = pXmlrecord["BillTo_Country"].InnerText;
            // Three numeric codes map to localized country names; any other value is stored as
            // given.
            if (country == "13") kunde.AdrLand = AppSettings.Österreich;
            else if (country == "53") kunde.AdrLand = AppSettings.Deutschland;
            else if (country == "40") kunde.AdrLand = AppSettings.Schweiz;
            else kunde.AdrLand = country;
            kunde.Telefon = pXmlrecord["BillTo_Telephone"].InnerText;
            // Feld3 keeps the shop customer ID and Gruppe tags the customer as coming from the
            // shop.
            kunde.Feld3 = pXmlrecord["CustomerID"].InnerText;
            kunde.Gruppe = "Shop";
            KundeDal.Update(kunde);
            return kunde;
        }
        #endregion

        #region Private Member
        /// <summary>
        /// Rows parsed by WindowLoaded and bound to the grid.
        /// </summary>
        private readonly List<XmlOrderLineViewItem> _mainDataList = new List<XmlOrderLineViewItem>();
        #endregion

        #region Hilfklasse
        /// <summary>
        /// One grid row per XML order line; XmlNode gives the import access to every field of the
        /// line.
        /// </summary>
        internal class XmlOrderLineViewItem
        {
            public string OrderDetailsId { get; set; }

            public string Name { get; set; }

            public string Position { get; set; }

            public decimal? Betrag { get; set; }

            public XmlNode XmlNode { get; set; }
        }

        #endregion


    }
}
