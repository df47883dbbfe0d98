/*
 * Converts between CII invoice XML and the Dokument entity in both directions. On import, the
 * bytes are deserialized with XmlSerializer, and MakeDokument walks the header agreement, delivery
 * and settlement sections to fill an unsaved document. Line items become positions, document-level
 * allowances, charges and logistics charges are appended as extra positions, and a final Calc
 * recomputes the document. On export, MakeZugferd recalculates the document and builds the invoice
 * tree. WriteZugferdXml serializes that tree, and WriteZugferdPdf writes the XML to a temporary
 * file that the report export then embeds. MapCIIToZugferdMappedClassZf23 fills a flat
 * ZugferdMapped view instead of an entity.
 */
using MimeTypes;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Zugferd;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace SelteFen.Zugferd.Zugferd232
{
    /// <summary>
    /// A purely static helper with no fields, so calls share no in-memory state. The only things
    /// shared between calls are the temporary XML file used by WriteZugferdPdf and the attachment
    /// files that AddAttachments may write to disk.
    /// </summary>
    public class ZugferdHelperV232
    {
        #region Read
        /// <summary>
        /// Deserializes the bytes into the CII object tree without mapping them to a document.
        /// Through pXmlVersion it reports the guideline ID declared in the document context, so
        /// callers can see which profile the file claims. pXmlVersion is null when any link of that
        /// property chain is missing.
        /// </summary>
        internal static CrossIndustryInvoiceType ReadZugferdCIIFromStream(byte[] pStream, out string pXmlVersion)
        {
            pXmlVersion = null;
            CrossIndustryInvoiceType vXmlObj;
            try
            {
                using (Stream vXmlMemStream = new MemoryStream(pStream))
                {
                    // StreamReader defaults to UTF-8 and honours a byte-order mark, so the text
                    // decoding is decided here rather than by the serializer.
                    using (StreamReader vXmlReader = new StreamReader(vXmlMemStream))
                    {
                        // The XmlSerializer(Type) constructor caches its generated serialization
                        // code per type, so creating one on every call does not keep generating
                        // new assemblies.
                        XmlSerializer vSerializer = new XmlSerializer(typeof(CrossIndustryInvoiceType));
                        vXmlObj = (CrossIndustryInvoiceType)vSerializer.Deserialize(vXmlReader);
                        pXmlVersion = vXmlObj?.ExchangedDocumentContext?.GuidelineSpecifiedDocumentContextParameter?.ID?.Value;
                    }
                }
            }
            catch (Exception exc)
            {
                // Every failure in the block is rethrown as one wrapping exception, whether it
                // comes from malformed XML or from elements that do not fit the CII classes. The
                // original exception is kept as InnerException for diagnosis.
                throw new Exception(String.Format("Fehlerhaftes Xml: {0}\n\n", pStream), exc);
            }
            return vXmlObj;
        }

        /// <summary>
        /// Deserializes the bytes and maps them straight to an unsaved Dokument through
        /// MakeDokument. pSwitchBuyerAndSeller is passed through, so the same file can be imported
        /// from the other party's side, with the seller filling the customer fields and the buyer
        /// filling the Zf fields. The guideline ID is returned through pXmlVersion, as in
        /// ReadZugferdCIIFromStream.
        /// </summary>
        internal static SelteFen.DAL.Dokument ReadZugferdFromStream(byte[] pStream, out string pXmlVersion, bool pSwitchBuyerAndSeller)
        {
            pXmlVersion = null;
            SelteFen.DAL.Dokument vDokumentI;
            try
            {
                using (Stream vXmlMemStream = new MemoryStream(pStream))
                {
                    using (StreamReader vXmlReader = new StreamReader(vXmlMemStream))
                    {
                        XmlSerializer vSerializer = new XmlSerializer(typeof(CrossIndustryInvoiceType));
                        var vInvoice = (CrossIndustryInvoiceType)vSerializer.Deserialize(vXmlReader);
                        // Mapping runs before the version is read, so if MakeDokument throws,
                        // pXmlVersion keeps the null assigned at the start.
                        vDokumentI = MakeDokument(vInvoice, pSwitchBuyerAndSeller);
                        pXmlVersion = vInvoice?.ExchangedDocumentContext?.GuidelineSpecifiedDocumentContextParameter?.ID?.Value;
                    }
                }
            }
            catch (Exception exc)
            {
                // MakeDokument runs inside this try, so errors from the product lookup or from
                // mapping are also reported under the same XML error message, with the cause kept
                // in InnerException.
                throw new Exception(String.Format("Fehlerhaftes Xml: {0}\n\n", pStream), exc);
            }
            return vDokumentI;
        }

        /// <summary>
        /// Builds an unsaved Dokument from the invoice tree in a fixed order: header data, buyer,
        /// seller, references, delivery party, tax breakdown, payment data and totals, and then
        /// positions. With line items, each one becomes a Position. Without line items but with a
        /// positive stated net total, a single summary position is created instead. Document-level
        /// allowances, charges and logistics charges are then appended with indexes that continue
        /// from the last position. Calc(true) runs at the end. Positions are linked to products by
        /// an exact-name database lookup, so this method needs data access.
        /// </summary>
        public static SelteFen.DAL.Dokument MakeDokument(CrossIndustryInvoiceType pZugferd, bool pSwitchBuyerAndSeller = false)
        {
            // Tax rates in the XML are percentages, while the entity stores fractions. For
            // example, a RateApplicablePercent of 19 becomes 0.19 after dividing by cPercent.
            const Int32 cPercent = 100;
            // Used to turn the positive ActualAmount of an allowance into a negative position
            // amount.
            const Int32 cMinusOne = -1;

            // The document starts in the temporary status, and IstBrutto is false because the XML
            // carries net prices and net line totals.
            var vDokument = new SelteFen.DAL.Dokument
            {
                Status = (int)Konfig.DokumentStatus.TempAngelegt,
                IstBrutto = false,
            };

            bool vStornoInvoice = false;

            // ExchangedDocument is optional in the tree. If it is missing, Name, Typ and Datum
            // stay unset, and only the later sections fill the document.
            ExchangedDocumentType vExchangedDocument = pZugferd.ExchangedDocument;
            if (vExchangedDocument != null)
            {
                vDokument.Name = vExchangedDocument.ID.Value;
                vDokument.Betreff = GetString(vExchangedDocument?.Name);
                // A missing type code makes GetDokTypeFromDocumentCodeType return null, and the ??
                // falls back to Rechnung. An unknown code also ends as Rechnung, through the
                // helper's own default.
                vDokument.Typ = GetDokTypeFromDocumentCodeType(vExchangedDocument.TypeCode?.Value) ?? (int)Konfig.DokumentTyp.Rechnung;
                vDokument.Datum = MakeDateTimeFromZugferd(vExchangedDocument.IssueDateTime);

                if (vExchangedDocument.IncludedNote != null)
                {
                    // All header notes are flattened into one string of SubjectCode/Content lines,
                    // which MakeZugferd later writes back inside a single new note.
                    vDokument.ZfIncludeNote = GetIncludedNoteArrayInOneString(vExchangedDocument.IncludedNote);
                }
                // Type code "384" is not in GetDokTypeFromDocumentCodeType, so the Typ set above
                // is Rechnung. Such a document is only told apart by the Storniert status set
                // below.
                vStornoInvoice = vExchangedDocument.TypeCode != null && vExchangedDocument.TypeCode.Value == "384";
            }

            if (vStornoInvoice)
            {
                vDokument.Status = (int)Konfig.DokumentStatus.Storniert;
            }

            // Overwrites the Betreff taken from the XML name. DokumentDal.MakeBetreff receives the
            // partly filled document and the configured invoice subject setting.
            vDokument.Betreff = DokumentDal.MakeBetreff(vDokument, AppSettings.BetreffRechnung);

            var vHeaderTradeAgreement = pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeAgreement;

            // The buyer reference is stored as ZfLeitwegId. On export it is written back as
            // BuyerReference, with the document name as fallback.
            vDokument.ZfLeitwegId = GetString(vHeaderTradeAgreement?.BuyerReference);

            // With pSwitchBuyerAndSeller the two parties swap roles: the seller fills the customer
            // fields here, and the buyer fills the Zf fields further down.
            var vBuyer = vHeaderTradeAgreement?.BuyerTradeParty;
            if (pSwitchBuyerAndSeller)
            {
                vBuyer = vHeaderTradeAgreement?.SellerTradeParty;
            }

            if (vBuyer != null)
            {
                TradeContactType[] vContactBuyer = vBuyer.DefinedTradeContact;
                // When a contact exists, its DepartmentName becomes Firma and its PersonName is
                // read as up to four ';'-separated parts in the order Anrede, Titel, Vorname,
                // Nachname. For example, "A;B;C" fills Anrede, Titel and Vorname and leaves
                // Nachname unset, while a name without ';' goes entirely into Anrede.
                if (vContactBuyer != null && vContactBuyer.Any())
                {
                    var vCBuyerC = vContactBuyer.FirstOrDefault();
                    vDokument.Firma = vCBuyerC?.DepartmentName?.Value;
                    var personNameBuyer = vCBuyerC?.PersonName?.Value;
                    if (personNameBuyer != null)
                    {
                        var vNameBuyer = personNameBuyer.Split(';');
                        if (vNameBuyer.Length > 0)
                        {
                            vDokument.Anrede = vNameBuyer[0];
                        }
                        if (vNameBuyer.Length > 1)
                        {
                            vDokument.Titel = vNameBuyer[1];
                        }
                        if (vNameBuyer.Length > 2)
                        {
                            vDokument.Vorname = vNameBuyer[2];
                        }
                        if (vNameBuyer.Length > 3)
                        {
                            vDokument.Nachname = vNameBuyer[3];
                        }
                    }
                }
                else
                {
                    // Without a contact, only the party name is available, and it is sorted into
                    // company or person fields by the test below.
                    var nameBuyer = vBuyer.Name?.Value;
                    if (!string.IsNullOrWhiteSpace(nameBuyer))
                    {
                        // The name is lowercased and checked for these legal-form letter groups
                        // anywhere in the text, not as whole words. "Muster GmbH" contains "gmbh"
                        // and is stored whole as Firma.
                        if (new HashSet<string> { "gmbh", "ag", "og", "kg", "stges", "gesnbr" }.Any(nameBuyer.ToLower().Contains))
                        {
                            vDokument.Firma = nameBuyer;
                        }
                        else
                        {
                            // A name that splits on single spaces into exactly two parts is taken
                            // as first and last name, so "Anna Muster" gives Vorname Anna and
                            // Nachname Muster. Any other count, such as "Anna Maria Muster", is
                            // stored whole as Nachname.
                            var name = nameBuyer.Split(' ');
                            if (name.Length == 2)
                            {
                                if (name.Length > 0)
                                {
                                    vDokument.Vorname = name[0];
                                }
                                if (name.Length > 1)
                                {
                                    vDokument.Nachname = name[1];
                                }
                            }
                            else
                            {
                                vDokument.Nachname = nameBuyer;
                            }
                        }
                    }
                }
                // Address line two is stored as the Postfach field. The ISO country code is turned
                // back into a German country name, and a missing code yields the localized default
                // country.
                var vtAddrBuyer = vBuyer.PostalTradeAddress;
                if (vtAddrBuyer != null)
                {
                    vDokument.AdrOrt = vtAddrBuyer.CityName?.Value;
                    vDokument.AdrLand = GetCountryFromIso2(vtAddrBuyer.CountryID?.Value?.ToString());
                    vDokument.AdrStrasse = vtAddrBuyer.LineOne?.Value;
                    vDokument.AdrPostfach = vtAddrBuyer.LineTwo?.Value;
                    if (vtAddrBuyer.PostcodeCode != null)
                    {
                        vDokument.AdrPlz = vtAddrBuyer.PostcodeCode?.Value;
                    }
                }

                // Tax registrations are told apart by schemeID: "VA" fills Uid and "FC" fills
                // Steuernummer. When the list contains no such scheme, the field stays null.
                vDokument.Uid = vBuyer.SpecifiedTaxRegistration?.FirstOrDefault(pX => pX.ID.schemeID == "VA")?.ID.Value;
                vDokument.Steuernummer = vBuyer.SpecifiedTaxRegistration?.FirstOrDefault(pX => pX.ID.schemeID == "FC")?.ID.Value;

                // Only the first party ID is kept, as Kundenreferenz. MakeZugferd writes
                // Kundenreferenz back as the buyer ID when KundeZfID is empty.
                if (vBuyer.ID != null && vBuyer.ID.Length > 0)
                {
                    vDokument.Kundenreferenz = vBuyer.ID[0]?.Value;
                }
            }

            // The seller's data goes into the Zf-prefixed fields, which MakeZugferd reads as the
            // seller on export. An imported document therefore keeps its issuer's details.
            var vSeller = vHeaderTradeAgreement.SellerTradeParty;
            if (pSwitchBuyerAndSeller)
            {
                vSeller = vHeaderTradeAgreement.BuyerTradeParty;
            }

            if (vSeller != null)
            {
                vDokument.ZfName = vSeller.Name?.Value;
                var vtAddrSeller = vSeller.PostalTradeAddress;
                if (vtAddrSeller != null)
                {
                    vDokument.ZfOrt = vtAddrSeller.CityName?.Value;
                    vDokument.ZfLand = GetCountryFromIso2(vtAddrSeller.CountryID?.Value);
                    vDokument.ZfAnschrift = vtAddrSeller.LineOne?.Value;
                    vDokument.ZfPostfach = vtAddrSeller.LineTwo?.Value;
                    vDokument.ZfPlz = vtAddrSeller.PostcodeCode?.Value;
                }
                // The electronic address and its scheme are stored separately. On export, a
                // missing scheme is written as "EM" and a missing address falls back to ZfEmail.
                vDokument.ZfElectronicAddress = vSeller.URIUniversalCommunication?.URIID?.Value;
                vDokument.ZfElectronicAddressScheme = vSeller.URIUniversalCommunication?.URIID?.schemeID;
                var vContactSeller = vSeller.DefinedTradeContact;
                if (vContactSeller != null && vContactSeller.Any())
                {
                    var vCSellerC = vContactSeller.FirstOrDefault();
                    vDokument.ZfEmail = vCSellerC?.EmailURIUniversalCommunication?.URIID?.Value;
                    vDokument.ZfTelefon = vCSellerC?.TelephoneUniversalCommunication?.CompleteNumber?.Value;
                    vDokument.ZfKontakt = vCSellerC?.PersonName?.Value;
                }

                if (vSeller.SpecifiedTaxRegistration != null)
                {
                    // The same VA/FC scheme rule as for the buyer applies. On export, both seller
                    // registrations are written back.
                    vDokument.ZfUid = vSeller.SpecifiedTaxRegistration.FirstOrDefault(x => x.ID.schemeID == "VA")?.ID?.Value;
                    vDokument.ZfSteuernummer = vSeller.SpecifiedTaxRegistration.FirstOrDefault(x => x.ID.schemeID == "FC")?.ID?.Value;
                }

                // Only the first seller ID and the first GlobalID with its schemeID are kept.
                // MakeZugferd prefers the GlobalID and uses the ID only when no GlobalID and
                // scheme are set.
                vDokument.ZfLieferantennummer = vSeller.ID?.FirstOrDefault()?.Value;
                vDokument.ZfGlobalID = vSeller.GlobalID?.FirstOrDefault().Value;
                vDokument.ZfGlobalIDSchema = vSeller.GlobalID?.FirstOrDefault().schemeID;

            }

            vDokument.ZfProjektnummer = vHeaderTradeAgreement?.SpecifiedProcuringProject?.ID?.Value;

            vDokument.ZfVertragsnummer = vHeaderTradeAgreement?.ContractReferencedDocument?.IssuerAssignedID?.Value;

            vDokument.ZfBestellnummer = vHeaderTradeAgreement?.BuyerOrderReferencedDocument?.IssuerAssignedID?.Value;

            vDokument.ZfAuftragsnummer = vHeaderTradeAgreement?.SellerOrderReferencedDocument?.IssuerAssignedID?.Value;

            // Additional referenced documents are told apart by type code: "50" fills
            // ZfVergabenummer and "130" fills ZfObjektkennung. MakeZugferd writes them back with
            // the same codes, so both fields survive a round trip.
            vDokument.ZfVergabenummer = vHeaderTradeAgreement?.AdditionalReferencedDocument?.FirstOrDefault(x => x.TypeCode.Value == "50")?.IssuerAssignedID?.Value;

            vDokument.ZfObjektkennung = vHeaderTradeAgreement?.AdditionalReferencedDocument?.FirstOrDefault(x => x.TypeCode.Value == "130")?.IssuerAssignedID?.Value;

            // The delivery date is the first source for Leistungsdatum. A billing period read from
            // the settlement further down replaces it.
            vDokument.Leistungsdatum = MakeDateTimeFromZugferd(pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeDelivery?.ActualDeliverySupplyChainEvent?.OccurrenceDateTime);

            var vShipToTradeParty = pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeDelivery?.ShipToTradeParty;

            // LiefIstAdr is set only when the ship-to party carries a postal address. The export
            // emits a delivery address only when this flag is true.
            if (vShipToTradeParty != null)
            {
                vDokument.LiefName = vShipToTradeParty.Name?.Value;
                vDokument.LiefID = vShipToTradeParty.ID?.FirstOrDefault()?.Value;
                vDokument.LiefGlobalID = vShipToTradeParty.GlobalID?.FirstOrDefault()?.Value;
                vDokument.LiefGlobalIDSchema = vShipToTradeParty.GlobalID?.FirstOrDefault()?.schemeID;
                var vtAddrshipTo = vShipToTradeParty.PostalTradeAddress;
                if (vtAddrshipTo != null)
                {
                    vDokument.LiefIstAdr = true;
                    vDokument.LiefOrt = vtAddrshipTo.CityName?.Value;
                    vDokument.LiefLand = GetCountryFromIso2(vtAddrshipTo.CountryID?.Value?.ToString());
                    vDokument.LiefStrasse = vtAddrshipTo.LineOne?.Value;
                    vDokument.LiefPostfach = vtAddrshipTo.LineTwo?.Value;
                    vDokument.LiefPlz = vtAddrshipTo.PostcodeCode?.Value;
                }
            }

            // Each header tax entry becomes one UStItem. Missing amounts become 0, and the rate
            // becomes a fraction: BasisAmount 100, rate 19 and CalculatedAmount 19 give Netto 100,
            // Prozent 0.19 and Betrag 19.
            if (pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.ApplicableTradeTax != null)
            {
                vDokument.UStItemList = new List<UStItem>();
                foreach (var vTradeTax in pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.ApplicableTradeTax)
                {
                    var vUsI = new UStItem();
                    vUsI.Netto = vTradeTax?.BasisAmount?.Value ?? 0;
                    vUsI.Prozent = (vTradeTax?.RateApplicablePercent?.Value ?? 0) / cPercent;
                    vUsI.Betrag = vTradeTax.CalculatedAmount?.Value ?? 0;
                    vDokument.UStItemList.Add(vUsI);
                }
            }

            var vSettlement = pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement;
            if (vSettlement != null)
            {
                // The payment reference is kept in ZfFeld1, which MakeZugferd writes back as
                // PaymentReference.
                vDokument.ZfFeld1 = vSettlement.PaymentReference?.Value;
                // Only the first payment means is read. Its code, BIC, account holder and IBAN
                // fill the Zf payment fields that the export writes back.
                if (vSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault() != null)
                {
                    var vZahlTypeC = vSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                    if (vZahlTypeC != null)
                    {
                        vDokument.ZfZahlungTyp = vZahlTypeC.TypeCode?.Value;
                        vDokument.ZfBic = vZahlTypeC.PayeeSpecifiedCreditorFinancialInstitution?.BICID?.Value;
                        vDokument.ZfKontoInhaber = vZahlTypeC.PayeePartyCreditorFinancialAccount?.AccountName?.Value;
                        vDokument.ZfIban = vZahlTypeC.PayeePartyCreditorFinancialAccount?.IBANID?.Value;
                    }
                }

                // The stated totals are copied unchanged, with null when an amount is absent. Only
                // the first TaxTotalAmount entry is read, because the CII model allows one per
                // currency.
                var vMonetarySumm = vSettlement.SpecifiedTradeSettlementHeaderMonetarySummation;
                if (vMonetarySumm != null)
                {
                    vDokument.Netto = vMonetarySumm.LineTotalAmount?.Value;
                    vDokument.Brutto = vMonetarySumm.GrandTotalAmount?.Value;
                    vDokument.Ust = vMonetarySumm.TaxTotalAmount?.FirstOrDefault()?.Value;

                    vDokument.TotalPrepaidAmount = vMonetarySumm.TotalPrepaidAmount?.Value;
                    vDokument.DuePayableAmount = vMonetarySumm.DuePayableAmount?.Value;
                }

                // Only the first payment term is read. Its due date is stored as Nextmahnung,
                // which MakeZugferd writes back as the due date, falling back to Datum.
                if (vSettlement.SpecifiedTradePaymentTerms != null)
                {
                    vDokument.ZfZahlungsbedingungen = vSettlement.SpecifiedTradePaymentTerms.FirstOrDefault()?.Description?.Value;
                    vDokument.Nextmahnung = MakeDateTimeFromZugferd(vSettlement.SpecifiedTradePaymentTerms.FirstOrDefault()?.DueDateDateTime);
                }

                // When a billing period exists, its start replaces the delivery date read earlier
                // as Leistungsdatum, and its end fills LeistungsdatumBis. A period without a start
                // date sets Leistungsdatum to null.
                var vBillPer = vSettlement.BillingSpecifiedPeriod;
                if (vBillPer != null)
                {
                    vDokument.Leistungsdatum = MakeDateTimeFromZugferd(vBillPer.StartDateTime);
                    vDokument.LeistungsdatumBis = MakeDateTimeFromZugferd(vBillPer.EndDateTime);
                }
            }

            var vInvoicePositionsArr = pZugferd.SupplyChainTradeTransaction?.IncludedSupplyChainTradeLineItem;
            if (vInvoicePositionsArr != null)
            {
                // The positions are collected in an EntityCollection, the collection type Entity
                // Framework uses for navigation properties, and are assigned to the document only
                // after the loop.
                var vPositionList = new EntityCollection<Position>();

                foreach (var vInvoicePosition in vInvoicePositionsArr)
                {
                    // The tax rate defaults to 0 so that a line without tax data still has a rate
                    // for Calc.
                    var vPos = new Position
                    {
                        DokumentID = vDokument.ID,
                        Ustprozent = 0.0m //Default wenn nix angegeben
                    };

                    var vTradeProd = vInvoicePosition?.SpecifiedTradeProduct;
                    if (vTradeProd != null)
                    {
                        vPos.Name = vTradeProd?.Name?.Value;
                        vPos.Beschreibung = vTradeProd?.Description?.Value;
                        // The seller's article number is kept in ArtikelnummerMem and also
                        // appended to the description. For example, description "Schraube" and
                        // number "A-1" become "Schraube", a new line, and "Artikelnummer: A-1".
                        var artikelNrSeller = vInvoicePosition.SpecifiedTradeProduct?.SellerAssignedID?.Value; //Verkäufer
                        if (!string.IsNullOrWhiteSpace(artikelNrSeller))
                        {
                            vPos.ArtikelnummerMem = artikelNrSeller;
                            vPos.Beschreibung += Environment.NewLine + "Artikelnummer: " + artikelNrSeller;
                        }
                        vPos.GlobalID = vTradeProd?.GlobalID?.Value;
                        vPos.GlobalIDSchema = vTradeProd?.GlobalID?.schemeID;
                        // The product link uses an exact match on the position name. When no
                        // product has that name, ProduktID stays null and the position has no
                        // product link.
                        if (!string.IsNullOrWhiteSpace(vPos.Name))
                        {
                            var prod = ProduktDataAccess.Get(x => x.Name == vPos.Name, true);
                            vPos.ProduktID = prod?.ID;
                        }
                    }

                    var vAssDocLine = vInvoicePosition?.AssociatedDocumentLineDocument;
                    if (vAssDocLine != null)
                    {
                        // A LineID that does not parse as an Int32, such as "1.1", leaves Index
                        // unset on this position.
                        if (Int32.TryParse(vAssDocLine?.LineID?.Value, out Int32 vIndex))
                        {
                            vPos.Index = vIndex;
                        }
                        // Line notes are flattened like header notes and appended to the
                        // description, with a line break only when a description already exists.
                        if (vAssDocLine.IncludedNote != null)
                        {
                            var vNoteText = GetIncludedNoteArrayInOneString(vAssDocLine.IncludedNote);
                            if (!string.IsNullOrWhiteSpace(vNoteText))
                            {
                                if (!string.IsNullOrWhiteSpace(vPos.Beschreibung))
                                {
                                    vPos.Beschreibung += Environment.NewLine;
                                }
                                vPos.Beschreibung += vNoteText;
                            }
                        }
                    }

                    // The line total becomes NettoGesamt. The line tax rate is taken from the
                    // first tax entry only when it is present and not zero; a zero rate keeps the
                    // default of 0, which gives the same value.
                    var vtSumm = vInvoicePosition?.SpecifiedLineTradeSettlement?.SpecifiedTradeSettlementLineMonetarySummation;
                    if (vtSumm != null)
                    {
                        vPos.NettoGesamt = vtSumm.LineTotalAmount?.Value;
                        if (vInvoicePosition?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.RateApplicablePercent?.Value != null)
                        {
                            if (vInvoicePosition?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.RateApplicablePercent?.Value != 0)
                            {
                                vPos.Ustprozent = (vInvoicePosition?.SpecifiedLineTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.RateApplicablePercent?.Value ?? 0) / cPercent;
                            }
                        }
                    }

                    // The net price is preferred. The gross price is used only when no net price
                    // element exists at all.
                    if (vInvoicePosition?.SpecifiedLineTradeAgreement != null)
                    {
                        if (vInvoicePosition?.SpecifiedLineTradeAgreement.NetPriceProductTradePrice != null)
                        {
                            vPos.Netto = vInvoicePosition?.SpecifiedLineTradeAgreement.NetPriceProductTradePrice?.ChargeAmount?.Value;
                        }
                        else
                        {
                            vPos.Netto = vInvoicePosition?.SpecifiedLineTradeAgreement.GrossPriceProductTradePrice?.ChargeAmount?.Value;
                        }

                        // The gross price's basis quantity is preferred over the net one. A null
                        // or zero basis leaves Menge as billed; otherwise Menge and the basis go
                        // to Konfig.Helpers.Divide, with the billed quantity as third argument.
                        if (vInvoicePosition?.SpecifiedLineTradeDelivery?.BilledQuantity != null)
                        {
                            vPos.Menge = vInvoicePosition.SpecifiedLineTradeDelivery.BilledQuantity.Value;
                            Decimal? vBasisQuantity = vInvoicePosition?.SpecifiedLineTradeAgreement.GrossPriceProductTradePrice?.BasisQuantity?.Value;
                            if (vBasisQuantity == null)
                            {
                                vBasisQuantity = vInvoicePosition?.SpecifiedLineTradeAgreement.NetPriceProductTradePrice?.BasisQuantity?.Value;
                            }
                            if (vBasisQuantity != null && vBasisQuantity.Value != 0)
                            {
                                vPos.Menge = Konfig.Helpers.Divide(vPos.Menge, vBasisQuantity, vPos.Menge);
                            }
                            // The unit code is mapped to a unit name, and codes without a match
                            // become the localized Stück.
                            vPos.Einheit = MapUnitCodeToEinheit(vInvoicePosition.SpecifiedLineTradeDelivery.BilledQuantity.unitCode);
                        }
                    }

                    vPositionList.Add(vPos);
                }

                vDokument.Position = vPositionList;

                // Totals are recalculated from the imported lines here and again at the end, after
                // the allowance and charge positions have been added.
                vDokument.Calc(true);
            }
            else if (vDokument.Netto > 0)
            {
                var vPos = new Position
                {
                    DokumentID = vDokument.ID,
                    Netto = vDokument.Netto,
                    Ustprozent = 0.0m, //Default wenn nix angegeben
                    IstPreisBrutto = false,
                    Index = 1,
                    Name = "Rechnungsbetrag"
                };
                // The position takes the rate of the first header tax entry. With several rates in
                // the file, the rest are not reflected in this single position.
                var vFirstTax = vSettlement.ApplicableTradeTax?.FirstOrDefault();
                if (vFirstTax?.RateApplicablePercent?.Value != null)
                {
                    vPos.Ustprozent = (vFirstTax.RateApplicablePercent.Value / cPercent);
                }
                vDokument.Position = new List<Position> { vPos };
            }

            // Extra positions continue numbering after the existing ones. For example, with three
            // line items the first allowance or charge gets Index 4.
            var vLastPosition = vDokument.Position.Count + 1;

            // Each document-level allowance or charge becomes its own position, in the configured
            // category, named by its reason text and carrying its tax rate.
            if (pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.SpecifiedTradeAllowanceCharge != null)
            {
                var vAltCharge = pZugferd.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement.SpecifiedTradeAllowanceCharge.ToList();

                var vPositionList = new EntityCollection<Position>();

                for (int i = 0; i < vAltCharge.Count; i++)
                {
                    var vAC = vAltCharge[i];
                    var vPos = new Position
                    {
                        DokumentID = vDokument.ID,
                        Index = vLastPosition++,
                    };
                    vPos.Name = vAC.Reason?.Value;
                    vPos.Ustprozent = vAC.CategoryTradeTax?.RateApplicablePercent?.Value / cPercent;
                    vPos.Netto = vAC.ActualAmount?.Value;
                    // ChargeIndicator false marks an allowance, so its amount is negated. An
                    // ActualAmount of 10 becomes a position Netto of -10, which lowers the total.
                    if (!vAC.ChargeIndicator.Item)
                    {
                        vPos.Netto = vPos.Netto * cMinusOne;
                    }
                    vPos.Kategorie = AppSettings.ERechnungZuAbschlagKat;
                    // RenewPreise is called after Netto has been set, so the position's derived
                    // prices follow the signed amount.
                    vPos.RenewPreise();
                    vPositionList.Add(vPos);
                }
                // Concat keeps the line positions first and replaces the collection with a plain
                // List that holds both groups.
                vDokument.Position = vDokument.Position.Concat(vPositionList).ToList();
            }

            // Logistics service charges become positions like charges do, but their amount is
            // always added. They take the rate of their first applied tax entry.
            var serviceChargeList = pZugferd.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.SpecifiedLogisticsServiceCharge?.ToList();

            if (serviceChargeList != null)
            {
                var vPositionLgList = new EntityCollection<Position>();
                for (int i = 0; i < serviceChargeList.Count; i++)
                {
                    var vLgi = serviceChargeList[i];
                    var vPos = new Position
                    {
                        DokumentID = vDokument.ID,
                        Index = vLastPosition++,
                    };
                    vPos.Name = vLgi.Description?.Value;
                    vPos.Ustprozent = vLgi.AppliedTradeTax?[0]?.RateApplicablePercent?.Value / cPercent;
                    vPos.Netto = vLgi.AppliedAmount?.Value;
                    vPos.Kategorie = AppSettings.ERechnungZuAbschlagKat;
                    vPos.RenewPreise();
                    vPositionLgList.Add(vPos);
                }
                vDokument.Position = vDokument.Position.Concat(vPositionLgList).ToList();
            }

            // Recalculates the document totals after every position, including the appended
            // allowances and charges, is in place.
            vDokument.Calc(true);

            return vDokument;
        }

        /// <summary>
        /// Joins notes into one string. Each non-null note gives a "SubjectCode:" line, a
        /// "Content:" line and a blank line, using Environment.NewLine. A note with subject "AAI"
        /// and content "X" yields "SubjectCode:AAI", "Content:X" and an empty line. A null or empty
        /// array yields an empty string.
        /// </summary>
        private static string GetIncludedNoteArrayInOneString(NoteType[] pIncludedNotes)
        {
            var vSb = new StringBuilder();
            if (pIncludedNotes != null)
            {
                foreach (var vNl in pIncludedNotes)
                {
                    if (vNl != null)
                    {
                        vSb.AppendLine("SubjectCode:" + vNl.SubjectCode?.Value);
                        vSb.AppendLine("Content:" + GetString(vNl.Content));
                        vSb.AppendLine();
                    }
                }
            }
            return vSb.ToString();
        }
        #endregion Read
        #region Write
        /// <summary>
        /// Builds the invoice tree with MakeZugferd and serializes it to pFileName. The four
        /// prefixes are registered so that the output uses the standard rsm, qdt, ram and udt
        /// prefixes instead of generated ones. StreamWriter creates the file or overwrites an
        /// existing one, writing UTF-8. Any failure is rethrown with the document name and path.
        /// </summary>
        internal static void WriteZugferdXml(SelteFen.DAL.Dokument pItem, string pFileName, string pUrnKositStandardText = null)
        {
            try
            {
                var mz = MakeZugferd(pItem, pUrnKositStandardText);
                var ser = new XmlSerializer(typeof(CrossIndustryInvoiceType));
                var ns = new XmlSerializerNamespaces();
                ns.Add("rsm", "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100");
                ns.Add("qdt", "urn:un:unece:uncefact:data:standard:QualifiedDataType:100");
                ns.Add("ram", "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100");
                ns.Add("udt", "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100");
                using (TextWriter textW = new StreamWriter(pFileName))
                {
                    ser.Serialize(textW, mz, ns);
                    textW.Close();
                }
            }
            catch (Exception vExc)
            {
                throw new Exception(String.Format("Fehlerhaftes Dokument: {0}\nPfad: {1}\n\n", pItem.Name, pFileName), vExc);
            }
        }

        /// <summary>
        /// Exports the report as PDF/A-3a with the invoice XML embedded. The order matters. First
        /// the report's PDF options get the XMP metadata from an embedded resource and exactly one
        /// attachment pointing at the temporary XML path. Then the XML is written to that path, and
        /// only then is the PDF exported, which reads the attachment file. The method returns true
        /// or throws; it never returns false.
        /// </summary>
        internal static Boolean WriteZugferdPdf(SelteFen.DAL.Dokument pItem, string pFileName, DevExpress.XtraReports.UI.XtraReport pReport, Boolean pOpenDokument = false, string pUrnKositStandardText = null)
        {
            try
            {
                // The embedded file always has this fixed name, and the temporary path is derived
                // from it, so every export reuses the same temporary file.
                const String cFacturX = "factur-x.xml";
                var vItemPathTmp = Extensions.GetZugferdPath(cFacturX);
                var additionalMetadata = Extensions.ReadAllEmbeddedResource("Zugferd232_XMP_metadata.txt");
                var pdfOptions = pReport.ExportOptions.Pdf;
                pdfOptions.PdfACompatibility = DevExpress.XtraPrinting.PdfACompatibility.PdfA3a;
                pdfOptions.AdditionalMetadata = additionalMetadata;
                // The attachment list is cleared first, so a report object that is exported again
                // does not carry earlier attachments into the new PDF.
                pdfOptions.Attachments.Clear();
                pdfOptions.Attachments.Add(new DevExpress.XtraPrinting.PdfAttachment
                {
                    FilePath = vItemPathTmp,
                    Type = "text/xml",
                    Description = "Factur-X/ZUGFeRD-Rechnung"
                });

                // The XML must be written before ExportToPdf, because the attachment is read from
                // this file path during the export.
                WriteZugferdXml(pItem, vItemPathTmp, pUrnKositStandardText);
                pReport.ExportToPdf(pFileName, null);

                // When requested, the finished PDF is opened with the application the shell
                // associates with PDF files.
                if (pOpenDokument) Process.Start(pFileName);

                return true;
            }
            catch (Exception exc)
            {
                throw new Exception(String.Format("Fehler beim Erstellen von: {0}\nPfad: {1}\n\n", pItem.Name, pFileName), exc);
            }
        }

        /// <summary>
        /// Builds the CII tree from a document. It mutates pDok by calling Calc(false) and
        /// CalcUStItemList(false) before reading totals and tax items. It then fills, in order, the
        /// context, the exchanged document with notes from the text blocks, the parties and
        /// references, the delivery, the tax breakdown, payment and totals, the allowances and
        /// charges per tax rate for the four surcharge slots, and the line items.
        /// </summary>
        internal static CrossIndustryInvoiceType MakeZugferd(SelteFen.DAL.Dokument pDok, string pUrnKositStandardText)
        {
            const Int32 cMinusOne = -1;
            const Int32 cPercent = 100;
            // When an exemption text exists, zero-rate taxes, allowances and lines may take their
            // category code from that text through CheckIfMatch instead of the default "Z".
            Boolean vUstBefreiungNormalizedExists = !String.IsNullOrEmpty(pDok.UstBefreiungText);

            // Totals such as ArtikelNetto, Netto, Ust and Brutto are read later, so they are
            // recalculated first.
            pDok.Calc(false);

            //Basis       
            var vRechnung = new CrossIndustryInvoiceType
            {
                ExchangedDocumentContext = new ExchangedDocumentContextType(),
                ExchangedDocument = new ExchangedDocumentType(),
                SupplyChainTradeTransaction = new SupplyChainTradeTransactionType()
            };

            // A fixed guideline URN is set by default. A non-blank pUrnKositStandardText replaces
            // it, letting callers declare a different profile without other changes.
            vRechnung.ExchangedDocumentContext.GuidelineSpecifiedDocumentContextParameter = new DocumentContextParameterType { ID = new IDType { Value = "urn:cen.eu:en16931:2017#conformant#urn:factur-x.eu:1p0:extended" } };
            if (!string.IsNullOrWhiteSpace(pUrnKositStandardText))
            {
                vRechnung.ExchangedDocumentContext.GuidelineSpecifiedDocumentContextParameter.ID = new IDType { Value = pUrnKositStandardText };
            }

            vRechnung.ExchangedDocumentContext.BusinessProcessSpecifiedDocumentContextParameter = new DocumentContextParameterType { ID = new IDType { Value = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0" } };

            // Document types without a mapping give a null TypeCode, so the element is left out of
            // the XML.
            var vExDocTyp = GetDokumentMappedType(pDok.Typ);

            var vExDoc = vRechnung.ExchangedDocument;
            vExDoc.ID = new IDType { Value = pDok.Name };
            vExDoc.TypeCode = vExDocTyp;

            StringBuilder vSbAddedFields = new StringBuilder();

            // This report document is used only as the placeholder source when the RTF text blocks
            // below are expanded.
            var vReportD = pDok.GenerateReportDokument(true, true);

            // Note text is collected in this order: the imported ZfIncludeNote, then the head,
            // main, extra and closing text blocks. All of it is placed in one note. An imported
            // document exported again therefore carries its earlier flattened SubjectCode/Content
            // text inside the new note's content.
            if (!string.IsNullOrEmpty(pDok.ZfIncludeNote))
            {
                vSbAddedFields.AppendLine(pDok.ZfIncludeNote);
            }

            if (pDok.KopftextID != null)
            {
                // Each text block is looked up by ID, its placeholders are filled from the report
                // document, customer and dunning data, and the RTF is reduced to plain text before
                // it is appended.
                var vText = Konfig.RtfHelpers.ReplaceTextRtf(AppData.TexteList?.GetById(pDok.KopftextID)?.TextVal, vReportD, vReportD?.Kunde, vReportD?.Mahnung);
                var vPtext = Konfig.RtfHelpers.GetPlainTextFromRtf(vText);
                vSbAddedFields.AppendLine(vPtext);
            }
            if (pDok.HaupttextID != null)
            {
                var vText = Konfig.RtfHelpers.ReplaceTextRtf(AppData.TexteList?.GetById(pDok.HaupttextID)?.TextVal, vReportD, vReportD?.Kunde, vReportD?.Mahnung);
                var vPtext = Konfig.RtfHelpers.GetPlainTextFromRtf(vText);
                vSbAddedFields.AppendLine(vPtext);
            }
            if (pDok.ExtratextID != null)
            {
                var vText = Konfig.RtfHelpers.ReplaceTextRtf(AppData.TexteList?.GetById(pDok.ExtratextID)?.TextVal, vReportD, vReportD?.Kunde, vReportD?.Mahnung);
                var vPtext = Konfig.RtfHelpers.GetPlainTextFromRtf(vText);
                vSbAddedFields.AppendLine(vPtext);
            }
            if (pDok.SchlusstextID != null)
            {
                var vText = Konfig.RtfHelpers.ReplaceTextRtf(AppData.TexteList?.GetById(pDok.SchlusstextID)?.TextVal, vReportD, vReportD?.Kunde, vReportD?.Mahnung);
                var vPtext = Konfig.RtfHelpers.GetPlainTextFromRtf(vText);
                vSbAddedFields.AppendLine(vPtext);
            }

            // A note is emitted only when some text was collected, always with the single subject
            // code "AAI".
            if (vSbAddedFields.Length > 0)
            {
                vExDoc.IncludedNote = new[] { new NoteType { Content = MakeText(vSbAddedFields.ToString()), SubjectCode = new CodeType { Value = "AAI" } } };
            }

            // A null Datum gives a null IssueDateTime, so the element is left out.
            vExDoc.IssueDateTime = MakeZugferdDateTime(pDok.Datum);

            // The buyer comes from the customer fields, with fallbacks: the name uses
            // KundeZfNameBT44 before KundenBezeichnung, phone and email fall back to the customer
            // record, and the electronic address falls back to Email2 with scheme "EM". The seller
            // comes from the Zf fields. BuyerReference uses ZfLeitwegId, falling back to the
            // document name, so it is always set when the document has a name.
            var vAgreement = new HeaderTradeAgreementType
            {
                BuyerTradeParty = new TradePartyType
                {
                    Name = MakeText(pDok.KundeZfNameBT44 ?? pDok.KundenBezeichnung),
                    PostalTradeAddress = new TradeAddressType
                    {
                        CityName = MakeText(pDok.AdrOrt),
                        CountryID = GetIso2FromCountry(pDok.AdrLand),
                        LineOne = MakeText(pDok.AdrStrasse),
                        LineTwo = MakeText(pDok.AdrPostfach),
                        PostcodeCode = new CodeType { Value = pDok.AdrPlz }
                    },
                    DefinedTradeContact = new TradeContactType[]{
                    new TradeContactType{
                            // The buyer contact's name is the combined salutation, title and name.
                            // DepartmentName is added below when Firma is set.
                            PersonName = MakeText(pDok.AnredeTitleName),
                            TelephoneUniversalCommunication = new UniversalCommunicationType {
                                CompleteNumber = new TextType { Value = pDok.Telefon ?? pDok.KundeMem?.Telefon } //Telefonnummer vom Rechnungsempfänger
                                },
                            EmailURIUniversalCommunication = new UniversalCommunicationType
                            {
                                URIID = new IDType()
                                {
                                    Value = pDok.Email ?? pDok.KundeMem?.Email //Email vom Rechnungsempfänger
                                }
                            }
                        } },
                    URIUniversalCommunication = new UniversalCommunicationType { //BuyerElectronicAddress
                        URIID = new IDType
                        {
                            Value = pDok.ElectronicAddress ?? pDok.KundeMem?.Email2,
                            schemeID = pDok.ElectronicAddressScheme ?? "EM"
                        }
                    }
                },
                SellerTradeParty = new TradePartyType
                {
                    Name = MakeText(pDok.ZfName),
                    PostalTradeAddress = new TradeAddressType
                    {
                        CityName = MakeText(pDok.ZfOrt),
                        CountryID = GetIso2FromCountry(pDok.ZfLand),
                        LineOne = MakeText(pDok.ZfAnschrift),
                        LineTwo = MakeText(pDok.ZfPostfach),
                        PostcodeCode = new CodeType { Value = pDok.ZfPlz },
                    },
                    DefinedTradeContact = new[] {
                        new TradeContactType
                        {
                            PersonName = MakeText(pDok.ZfKontakt),
                            TelephoneUniversalCommunication = new UniversalCommunicationType
                            {
                                CompleteNumber = MakeText(pDok.ZfTelefon), //Telefonnummer vom Rechnungsaussteller
                            },
                            EmailURIUniversalCommunication = new UniversalCommunicationType
                            {
                                URIID=new IDType()
                                {
                                    Value= pDok.ZfEmail //Email vom Rechnungsaussteller
                                }
                            }
                    } },
                    URIUniversalCommunication = new UniversalCommunicationType()
                    {
                        URIID = new IDType()
                        {
                            Value = pDok.ZfElectronicAddress ?? pDok.ZfEmail,
                            schemeID = pDok.ZfElectronicAddressScheme ?? "EM"
                        }
                    }
                },
                BuyerReference = MakeText(pDok.ZfLeitwegId ?? pDok.Name),
            };
            // The buyer GlobalID is written only when both the value and the scheme are non-blank.
            // Otherwise a plain ID is written, taken from KundeZfID or else Kundenreferenz, and no
            // ID element appears when both are blank.
            if (!string.IsNullOrWhiteSpace(pDok.GlobalID) && !string.IsNullOrWhiteSpace(pDok.GlobalIDSchema))
            {
                vAgreement.BuyerTradeParty.GlobalID = new IDType[]{
                            new IDType
                            {
                                Value=pDok.GlobalID,
                                schemeID=pDok.GlobalIDSchema??"0017"
                            } };
            }
            else
            {
                var vId = !string.IsNullOrWhiteSpace(pDok.KundeZfID) ? pDok.KundeZfID : (!string.IsNullOrWhiteSpace(pDok.Kundenreferenz) ? pDok.Kundenreferenz : null);
                if (vId != null)
                {
                    vAgreement.BuyerTradeParty.ID = new IDType[] {
                            new IDType
                            {
                                Value=vId,
                            } };
                }
            }

            // The same rule holds for the seller, except that the plain ID falls back to the
            // seller's name when no supplier number exists. A seller with a name therefore always
            // gets some identifier.
            if (!string.IsNullOrWhiteSpace(pDok.ZfGlobalID) && !string.IsNullOrWhiteSpace(pDok.ZfGlobalIDSchema))
            {
                vAgreement.SellerTradeParty.GlobalID = new IDType[]{
                            new IDType
                            {
                                Value=pDok.ZfGlobalID,
                                schemeID=pDok.ZfGlobalIDSchema??"0017"
                            } };
            }
            else
            {
                var vIdSeller = !string.IsNullOrWhiteSpace(pDok.ZfLieferantennummer) ? pDok.ZfLieferantennummer : (!string.IsNullOrWhiteSpace(pDok.ZfName) ? pDok.ZfName : null);
                if (vIdSeller != null)
                {
                    vAgreement.SellerTradeParty.ID = new IDType[] {
                            new IDType
                            {
                                Value=vIdSeller,
                            } };
                }
            }

            // The buyer's registration list holds at most the "VA" entry built from Uid, and the
            // element is set only when that entry exists.
            var vTaxRegistrationListX = new List<TaxRegistrationType>();
            var uIdBuyer = pDok.Uid;
            if (!string.IsNullOrWhiteSpace(uIdBuyer))
            {
                vTaxRegistrationListX.Add(new TaxRegistrationType
                {
                    ID = new IDType
                    {
                        Value = uIdBuyer,
                        schemeID = "VA"
                    },
                });
            }

            if (vTaxRegistrationListX.Any())
            {
                vAgreement.BuyerTradeParty.SpecifiedTaxRegistration = vTaxRegistrationListX.ToArray();
            }

            // The seller may get both entries, "VA" from ZfUid and "FC" from ZfSteuernummer,
            // matching the schemes MakeDokument reads back.
            var vTaxRegistrationListXS = new List<TaxRegistrationType>();

            var uIdSeller = pDok.ZfUid;
            if (!string.IsNullOrWhiteSpace(uIdSeller))
            {
                vTaxRegistrationListXS.Add(new TaxRegistrationType
                {
                    ID = new IDType
                    {
                        Value = uIdSeller,
                        schemeID = "VA"
                    },
                });
            }

            var steuernummernS = pDok.ZfSteuernummer;
            if (!string.IsNullOrWhiteSpace(steuernummernS))
            {
                vTaxRegistrationListXS.Add(new TaxRegistrationType
                {
                    ID = new IDType
                    {
                        Value = steuernummernS,
                        schemeID = "FC"
                    },
                });
            }

            if (vTaxRegistrationListXS.Any())
            {
                vAgreement.SellerTradeParty.SpecifiedTaxRegistration = vTaxRegistrationListXS.ToArray();
            }


            // The buyer order reference uses ZfBestellnummer, or Referenz when that is blank. The
            // element is left out when both are blank.
            var vBestellNr = !string.IsNullOrWhiteSpace(pDok.ZfBestellnummer) ? pDok.ZfBestellnummer : (!string.IsNullOrWhiteSpace(pDok.Referenz) ? pDok.Referenz : null);
            if (vBestellNr != null)
            {
                vAgreement.BuyerOrderReferencedDocument = new ReferencedDocumentType
                {
                    IssuerAssignedID = new IDType
                    {
                        Value = vBestellNr
                    },
                };
            }

            // The buyer contact array always holds the one contact built above. Firma is written
            // as its DepartmentName, which is the field MakeDokument reads back into Firma.
            if (!string.IsNullOrWhiteSpace(pDok.Firma) && vAgreement.BuyerTradeParty.DefinedTradeContact[0] != null)
            {
                vAgreement.BuyerTradeParty.DefinedTradeContact[0].DepartmentName = MakeText(pDok.Firma);
            }

            // The project number fills both the ID and the name of the procuring project.
            if (!string.IsNullOrWhiteSpace(pDok.ZfProjektnummer))
            {
                vAgreement.SpecifiedProcuringProject = new ProcuringProjectType
                {
                    ID = new IDType { Value = pDok.ZfProjektnummer },
                    Name = MakeText(pDok.ZfProjektnummer)
                };
            }

            if (!string.IsNullOrWhiteSpace(pDok.ZfVertragsnummer))
            {
                vAgreement.ContractReferencedDocument = new ReferencedDocumentType { IssuerAssignedID = new IDType { Value = pDok.ZfVertragsnummer } };
            }

            if (!string.IsNullOrWhiteSpace(pDok.ZfAuftragsnummer))
            {
                vAgreement.SellerOrderReferencedDocument = new ReferencedDocumentType { IssuerAssignedID = new IDType { Value = pDok.ZfAuftragsnummer } };
            }

            // Additional references use type codes "50" and "130", which MakeDokument uses to tell
            // the two fields apart. File attachments are appended to the same list when the
            // setting allows it, and the array is set only when the list is not empty.
            var vAdditionalDocRefListArr = new List<ReferencedDocumentType>();

            if (!string.IsNullOrWhiteSpace(pDok.ZfVergabenummer))
            {
                vAdditionalDocRefListArr.Add(new ReferencedDocumentType
                {
                    IssuerAssignedID = new IDType { Value = pDok.ZfVergabenummer },
                    TypeCode = new DocumentCodeType { Value = "50" }
                });
            }

            if (!string.IsNullOrWhiteSpace(pDok.ZfObjektkennung))
            {
                vAdditionalDocRefListArr.Add(new ReferencedDocumentType
                {
                    IssuerAssignedID = new IDType { Value = pDok.ZfObjektkennung },
                    TypeCode = new DocumentCodeType { Value = "130" }
                });
            }
            if (AppSettings.ZugferdAddAttachments)
            {
                AddAttachments(pDok, vAdditionalDocRefListArr);
            }

            if (vAdditionalDocRefListArr.Any())
            {
                vAgreement.AdditionalReferencedDocument = vAdditionalDocRefListArr.ToArray();
            }

            vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeAgreement = vAgreement;

            var vDelivery = new HeaderTradeDeliveryType();

            // The delivery date falls back to the document date, so a dated document always gets
            // an actual delivery event.
            var vActDelDate = pDok.Leistungsdatum ?? pDok.Datum;
            if (vActDelDate != null)
            {
                vDelivery.ActualDeliverySupplyChainEvent = new SupplyChainEventType { OccurrenceDateTime = MakeZugferdDateTime(vActDelDate) };
            }

            var vShippedToTradeParty = new TradePartyType();

            // Without a delivery name, the buyer's company name is used for the ship-to party.
            var vShippedToTradeName = pDok.LiefName ?? pDok.Firma;

            if (!String.IsNullOrWhiteSpace(vShippedToTradeName))
            {
                vShippedToTradeParty.Name = MakeText(vShippedToTradeName);
            }

            // The ship-to GlobalID falls back to KundeFeld4, with scheme "0017" when
            // LiefGlobalIDSchema is null. Only without any GlobalID is a plain ID written, from
            // LiefID or KundeFeld6.
            var shippedGlobalId = pDok.LiefGlobalID ?? pDok.KundeFeld4;

            if (!string.IsNullOrWhiteSpace(shippedGlobalId))
            {
                vShippedToTradeParty.GlobalID = new IDType[]{
                        new IDType
                        {
                            Value=shippedGlobalId,
                            schemeID=pDok.LiefGlobalIDSchema??"0017"
                        }};
            }
            else
            {
                var vId = pDok.LiefID ?? pDok.KundeFeld6;
                if (!string.IsNullOrWhiteSpace(vId))
                {
                    vShippedToTradeParty.ID = new IDType[] {
                            new IDType
                            {
                                Value=vId
                            } };
                }
            }

            // An address is considered only when the delivery address flag is set, and it is
            // dropped again when all five of its values are blank.
            if (pDok.LiefIstAdr == true)
            {
                var vAddress = new TradeAddressType
                {
                    CityName = MakeText(pDok.LiefOrt),
                    CountryID = GetIso2FromCountry(pDok.LiefLand),
                    LineOne = MakeText(pDok.LiefStrasse),
                    LineTwo = MakeText(pDok.LiefPostfach),
                    PostcodeCode = new CodeType { Value = pDok.LiefPlz }
                };

                if (string.IsNullOrWhiteSpace(vAddress.CityName?.Value)
                    && string.IsNullOrWhiteSpace(vAddress.CountryID?.Value)
                    && string.IsNullOrWhiteSpace(vAddress.LineOne?.Value)
                    && string.IsNullOrWhiteSpace(vAddress.LineTwo?.Value)
                    && string.IsNullOrWhiteSpace(vAddress.PostcodeCode?.Value))
                {
                    vShippedToTradeParty.PostalTradeAddress = null;
                }
                else
                {
                    vShippedToTradeParty.PostalTradeAddress = vAddress;
                }
            }

            // A ship-to party with nothing set is removed, and the whole delivery block is removed
            // when it holds neither a party nor a date, so no empty elements are serialized.
            if (vShippedToTradeParty.Name == null && vShippedToTradeParty.GlobalID == null && vShippedToTradeParty.ID == null && vShippedToTradeParty.PostalTradeAddress == null)
            {
                vShippedToTradeParty = null;
            }

            vDelivery.ShipToTradeParty = vShippedToTradeParty;

            if (vShippedToTradeParty == null && vDelivery.ActualDeliverySupplyChainEvent == null)
            {
                vDelivery = null;
            }

            vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeDelivery = vDelivery;

            var vTradeTax = new List<TradeTaxType>();

            // The tax items are recalculated before the loop, because both this breakdown and the
            // per-rate allowance loops below read UStItemList.
            pDok.CalcUStItemList(false);
            foreach (var vTax in pDok.UStItemList)
            {
                string exReason = null;

                var vCatCode = new TaxCategoryCodeType
                {
                    Value = "S",
                };

                // A zero rate gets category "Z" unless the exemption text carries a code in
                // parentheses. For example, "(E) Steuerfrei" gives category "E" with the whole
                // text as ExemptionReason, while "(Z) ..." keeps "Z" and adds no reason.
                if (vTax.Prozent == 0)
                {
                    vCatCode.Value = "Z";

                    if (vUstBefreiungNormalizedExists)
                    {
                        var vUst = CheckIfMatch(pDok.UstBefreiungText);
                        if (!string.IsNullOrWhiteSpace(vUst))
                        {
                            vCatCode.Value = vUst;
                            if (vUst != "Z")
                            {
                                exReason = pDok.UstBefreiungText;
                            }
                        }
                    }
                }

                var vTaxTyp = new TradeTaxType
                {
                    BasisAmount = GetAmount2(vTax.Netto),
                    RateApplicablePercent = new PercentType() { Value = Konfig.Helpers.RoundTo2Decimal(vTax.Prozent * cPercent) ?? 0 },
                    TypeCode = new TaxTypeCodeType { Value = "VAT" },
                    CalculatedAmount = GetAmount2(vTax.Betrag),
                    CategoryCode = vCatCode,
                    ExemptionReason = String.IsNullOrWhiteSpace(exReason) ? null : MakeText(exReason)
                };

                vTradeTax.Add(vTaxTyp);
            }


            // The payment means code defaults to "58" when the document has none. Its Information
            // text is looked up from whichever code is used.
            var vPaymentCode = "58";

            if (!String.IsNullOrWhiteSpace(pDok.ZfZahlungTyp))
            {
                vPaymentCode = pDok.ZfZahlungTyp;
            }

            // The settlement totals map document fields as follows: LineTotalAmount from
            // ArtikelNetto, TaxBasisTotalAmount from Netto, TaxTotalAmount from Ust with the
            // normalized currency, and both GrandTotalAmount and DuePayableAmount from Brutto. The
            // allowance and charge array starts empty and is replaced once the per-rate entries
            // have been built.
            vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement =
                new HeaderTradeSettlementType
                {
                    ApplicableTradeTax = vTradeTax.ToArray(),
                    InvoiceCurrencyCode = GetCurrency(pDok.Waehrung),
                    PaymentReference = MakeText(pDok.ZfFeld1),
                    SpecifiedTradeSettlementPaymentMeans = new[] {
                        new TradeSettlementPaymentMeansType {
                            TypeCode = new PaymentMeansCodeType { Value = vPaymentCode },
                            Information = MakeText(ZugferdHelper.GetPaymentMeansTextFromTypeCode(vPaymentCode)),
                            PayeeSpecifiedCreditorFinancialInstitution = new CreditorFinancialInstitutionType { BICID = new IDType { Value = pDok.ZfBic }, },
                            PayeePartyCreditorFinancialAccount = new CreditorFinancialAccountType { AccountName = MakeText(pDok.ZfKontoInhaber), IBANID = new IDType { Value = pDok.ZfIban } }
                        } },
                    SpecifiedTradeSettlementHeaderMonetarySummation = new TradeSettlementHeaderMonetarySummationType
                    {
                        LineTotalAmount = GetAmount2(pDok.ArtikelNetto),
                        //Summe der Rechnungspositionen. Kann auch auf H004 auf der Belegebene verwendet werden falls keine Rechnungspositionen im Dokument sind.
                        GrandTotalAmount = GetAmountArr(pDok.Brutto),
                        TaxBasisTotalAmount = GetAmountArr(pDok.Netto),
                        TaxTotalAmount = GetAmountArrCurr(pDok.Ust, pDok.Waehrung),
                        DuePayableAmount = GetAmount2(pDok.Brutto)
                    },
                    SpecifiedTradeAllowanceCharge = new TradeAllowanceChargeType[] { }
                };

            // A billing period is written when either date exists. The missing side becomes a null
            // element and is left out.
            if (pDok.Leistungsdatum != null || pDok.LeistungsdatumBis != null)
            {
                vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement.BillingSpecifiedPeriod =
                new SpecifiedPeriodType
                {
                    StartDateTime = MakeZugferdDateTime(pDok.Leistungsdatum),
                    EndDateTime = MakeZugferdDateTime(pDok.LeistungsdatumBis)
                };
            }

            // Payment terms are always emitted. Their due date is Nextmahnung, or the document
            // date when that is null, and a blank description is left out.
            vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement.SpecifiedTradePaymentTerms = new TradePaymentTermsType[]{
                    new TradePaymentTermsType
                    {
                        Description = MakeText(pDok.ZfZahlungsbedingungen),
                        DueDateDateTime = MakeZugferdDateTime(pDok.Nextmahnung ?? pDok.Datum)
                    } };

            // The four discount fields are split by sign. Negative amounts add up to the allowance
            // total and positive ones to the charge total. For example, RabattFixBetragNetto -5
            // and RabattProzentBetragNetto 3 give an AllowanceTotalAmount of 5 and a
            // ChargeTotalAmount of 3.
            var vAlAmountSum = GetAbschlagSumme(pDok);
            var vZuAmountSum = GetZuschlagSumme(pDok);

            var vMonetarySumm = vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement.SpecifiedTradeSettlementHeaderMonetarySummation;
            // The summed allowances are negative, so they are negated here to write a positive
            // allowance total.
            vMonetarySumm.AllowanceTotalAmount = new AmountType { Value = cMinusOne * Konfig.Helpers.RoundTo2Decimal(vAlAmountSum) ?? 0 };
            vMonetarySumm.ChargeTotalAmount = new AmountType { Value = Konfig.Helpers.RoundTo2Decimal(vZuAmountSum) ?? 0 };

            var vTradeAllowanceCharges = new List<TradeAllowanceChargeType>();

            //Reskontrieren pro Steuerart
            foreach (var pUStI in pDok.UStItemList)
            {
                // Slot 1 is booked per tax rate. The item's amount is the actual amount, and the
                // document's ZuAbSchlagBetrag1 acts as the rate. For example, an item amount of
                // -10 with a document value of -0.05 gives BasisAmount 200 (-10 / -0.05),
                // CalculationPercent 5, ActualAmount 10 and ChargeIndicator false. A positive
                // amount gives a charge instead.
                var vZuBet = pUStI.ZuAbSchlagBetrag1;
                if (vZuBet != 0)
                {
                    var vZuPrz = pDok.ZuAbSchlagBetrag1;
                    var vTx = new TradeAllowanceChargeType
                    {
                        Reason = MakeText(pDok.ZuAbSchlagText1),
                        ChargeIndicator = new IndicatorType { Item = vZuBet > 0 },
                        BasisAmount = GetAmount2(Konfig.Helpers.RoundTo2Decimal(vZuBet / (vZuPrz ?? 0))),
                        CalculationPercent = new PercentType
                        {
                            Value = vZuPrz > 0
                            ? (vZuPrz * cPercent).GetRounded2()
                            : (vZuPrz * cMinusOne * cPercent).GetRounded2()
                        },
                        ActualAmount = GetAmount2(vZuBet > 0 ? Konfig.Helpers.RoundTo2Decimal(vZuBet) : (Konfig.Helpers.RoundTo2Decimal(vZuBet) * cMinusOne)),
                        CategoryTradeTax = new TradeTaxType
                        {
                            TypeCode = new TaxTypeCodeType { Value = "VAT" },
                            RateApplicablePercent = new PercentType() { Value = Konfig.Helpers.RoundTo2Decimal(pUStI.Prozent * cPercent) ?? 0 }
                        }
                    };
                    // The category uses the same zero-rate rule as the tax breakdown. A code from
                    // the exemption text other than "Z" also adds the text as ExemptionReason.
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType();
                    var vCatCode = "S";
                    if (pUStI.Prozent == 0)
                    {
                        vCatCode = "Z";
                        if (vUstBefreiungNormalizedExists)
                        {
                            var vUst = CheckIfMatch(pDok.UstBefreiungText);
                            if (!string.IsNullOrWhiteSpace(vUst))
                            {
                                vCatCode = vUst;
                                if (vUst != "Z")
                                {
                                    vTx.CategoryTradeTax.ExemptionReason = MakeText(pDok.UstBefreiungText);
                                }
                            }
                        }
                    }
                    vTx.CategoryTradeTax.CategoryCode.Value = vCatCode;
                    vTradeAllowanceCharges.Add(vTx);
                }
            }

            //Reskontrieren pro Steuerart
            foreach (var pUStI in pDok.UStItemList)
            {
                // Slot 2 is booked per tax rate as a fixed amount. There is no calculation
                // percent, and the basis is always the document's total article net. The sign rule
                // is the same: negative gives an allowance with a positive ActualAmount.
                var vAbBet = pUStI.ZuAbSchlagBetrag2;
                if (vAbBet != 0)
                {
                    var vTx = new TradeAllowanceChargeType
                    {
                        Reason = MakeText(pDok.ZuAbSchlagText2),
                        ChargeIndicator = new IndicatorType { Item = vAbBet > 0 },
                        BasisAmount = GetAmount2(pDok.ArtikelNetto),
                        ActualAmount = GetAmount2(vAbBet > 0 ? Konfig.Helpers.RoundTo2Decimal(vAbBet) : (Konfig.Helpers.RoundTo2Decimal(vAbBet) * cMinusOne)),
                        CategoryTradeTax = new TradeTaxType { TypeCode = new TaxTypeCodeType { Value = "VAT" } }
                    };
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType();
                    var vCatCode = "S";
                    if (pUStI.Prozent == 0)
                    {
                        vCatCode = "Z";
                        if (vUstBefreiungNormalizedExists)
                        {
                            var vUst = CheckIfMatch(pDok.UstBefreiungText);
                            if (!string.IsNullOrWhiteSpace(vUst))
                            {
                                vCatCode = vUst;
                                if (vUst != "Z")
                                {
                                    vTx.CategoryTradeTax.ExemptionReason = MakeText(pDok.UstBefreiungText);
                                }
                            }
                        }
                    }
                    vTx.CategoryTradeTax.CategoryCode.Value = vCatCode;
                    vTx.CategoryTradeTax.RateApplicablePercent = new PercentType() { Value = Konfig.Helpers.RoundTo2Decimal(pUStI.Prozent * cPercent) ?? 0 };
                    vTradeAllowanceCharges.Add(vTx);
                }
            }

            //Reskontrieren pro Steuerart
            foreach (var pUStI in pDok.UStItemList)
            {
                // Slot 3 is built like slot 1. The item's ZuAbSchlagBetrag3 is the amount, and the
                // document's ZuAbSchlagBetrag3 supplies the basis divisor and the absolute
                // calculation percent.
                var vZuBet = pUStI.ZuAbSchlagBetrag3;
                if (vZuBet != 0)
                {
                    var vTx = new TradeAllowanceChargeType
                    {
                        Reason = MakeText(pDok.ZuAbSchlagText3),
                        ChargeIndicator = new IndicatorType { Item = vZuBet > 0 },
                        BasisAmount = GetAmount2(Konfig.Helpers.RoundTo2Decimal(pUStI.ZuAbSchlagBetrag3 / (pDok.ZuAbSchlagBetrag3 ?? 0))),
                        ActualAmount = GetAmount2(
                             vZuBet > 0 ? Konfig.Helpers.RoundTo2Decimal(vZuBet)
                             : (Konfig.Helpers.RoundTo2Decimal(vZuBet) * cMinusOne)),
                        CalculationPercent = new PercentType
                        {
                            Value = pDok.ZuAbSchlagBetrag3 > 0
                            ? (pDok.ZuAbSchlagBetrag3 * cPercent).GetRounded2() : (pDok.ZuAbSchlagBetrag3 * cMinusOne * cPercent).GetRounded2()
                        },
                        CategoryTradeTax = new TradeTaxType { TypeCode = new TaxTypeCodeType { Value = "VAT" } }
                    };
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType() { Value = pUStI.Prozent > 0 ? "S" : "Z" };
                    vTx.CategoryTradeTax.RateApplicablePercent = new PercentType() { Value = Konfig.Helpers.RoundTo2Decimal(pUStI.Prozent * cPercent) ?? 0 };
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType();
                    var vCatCode = "S";
                    if (pUStI.Prozent == 0)
                    {
                        vCatCode = "Z";
                        if (vUstBefreiungNormalizedExists)
                        {
                            var vUst = CheckIfMatch(pDok.UstBefreiungText);
                            if (!string.IsNullOrWhiteSpace(vUst))
                            {
                                vCatCode = vUst;
                                if (vUst != "Z")
                                {
                                    vTx.CategoryTradeTax.ExemptionReason = MakeText(pDok.UstBefreiungText);
                                }
                            }
                        }
                    }
                    vTx.CategoryTradeTax.CategoryCode.Value = vCatCode;
                    vTradeAllowanceCharges.Add(vTx);
                }
            }

            //Reskontrieren pro Steuerart
            foreach (var pUStI in pDok.UStItemList)
            {
                // Slot 4 is built like slot 2, as a fixed amount with the total article net as
                // basis and no calculation percent.
                var vZuBet = pUStI.ZuAbSchlagBetrag4;
                if (vZuBet != 0)
                {
                    var vTx = new TradeAllowanceChargeType
                    {
                        Reason = MakeText(pDok.ZuAbSchlagText4),
                        ChargeIndicator = new IndicatorType { Item = vZuBet > 0 },
                        BasisAmount = GetAmount2(pDok.ArtikelNetto),
                        ActualAmount = GetAmount2(
                             vZuBet > 0 ? Konfig.Helpers.RoundTo2Decimal(vZuBet)
                             : (Konfig.Helpers.RoundTo2Decimal(vZuBet) * cMinusOne)),
                        CategoryTradeTax = new TradeTaxType { TypeCode = new TaxTypeCodeType { Value = "VAT" } }
                    };
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType() { Value = pUStI.Prozent > 0 ? "S" : "Z" };
                    vTx.CategoryTradeTax.RateApplicablePercent = new PercentType() { Value = Konfig.Helpers.RoundTo2Decimal(pUStI.Prozent * cPercent) ?? 0 };
                    vTx.CategoryTradeTax.CategoryCode = new TaxCategoryCodeType();
                    var vCatCode = "S";
                    if (pUStI.Prozent == 0)
                    {
                        vCatCode = "Z";
                        if (vUstBefreiungNormalizedExists)
                        {
                            var vUst = CheckIfMatch(pDok.UstBefreiungText);
                            if (!string.IsNullOrWhiteSpace(vUst))
                            {
                                vCatCode = vUst;
                                if (vUst != "Z")
                                {
                                    vTx.CategoryTradeTax.ExemptionReason = MakeText(pDok.UstBefreiungText);
                                }
                            }
                        }
                    }
                    vTx.CategoryTradeTax.CategoryCode.Value = vCatCode;
                    vTradeAllowanceCharges.Add(vTx);
                }
            }
            // This replaces the empty array set with the settlement, so the entries from all four
            // slots end up in the XML.
            vRechnung.SupplyChainTradeTransaction.ApplicableHeaderTradeSettlement.SpecifiedTradeAllowanceCharge = vTradeAllowanceCharges.ToArray();

            var vInvoicePositions = new List<SupplyChainTradeLineItemType>();

            // Each entry of PositionList becomes one line item. The index is written as LineID,
            // NettoGesamt as the line total, and the product name, GlobalID and description are
            // written when they are non-blank.
            foreach (var vPosition in pDok.PositionList)
            {
                var vLineItem = new SupplyChainTradeLineItemType();
                var vProd = new TradeProductType
                {
                    Name = MakeText(vPosition.Name),
                };
                if (!string.IsNullOrWhiteSpace(vPosition.GlobalID))
                {
                    vProd.GlobalID = new IDType() { Value = vPosition.GlobalID, schemeID = vPosition.GlobalIDSchema };
                }
                if (!string.IsNullOrWhiteSpace(vPosition.Beschreibung))
                {
                    vProd.Description = MakeText(vPosition.Beschreibung);
                }
                vLineItem.SpecifiedTradeProduct = vProd;
                vLineItem.AssociatedDocumentLineDocument = new DocumentLineDocumentType { LineID = new IDType { Value = vPosition.Index.ToString() } };
                vLineItem.SpecifiedLineTradeSettlement = new LineTradeSettlementType
                {
                    SpecifiedTradeSettlementLineMonetarySummation = new TradeSettlementLineMonetarySummationType
                    {
                        LineTotalAmount = GetAmount2(vPosition.NettoGesamt)
                    },
                };
                var vCatCode = "S";
                string exReason = null;

                // A line at a zero rate follows the same category and exemption-reason rule as the
                // header tax breakdown.
                if (vPosition.Ustprozent == 0)
                {
                    vCatCode = "Z";
                    if (vUstBefreiungNormalizedExists)
                    {
                        var vUst = CheckIfMatch(pDok.UstBefreiungText);
                        if (!string.IsNullOrWhiteSpace(vUst))
                        {
                            vCatCode = vUst;
                            if (vUst != "Z")
                            {
                                exReason = pDok.UstBefreiungText;
                            }
                        }
                    }
                }
                vLineItem.SpecifiedLineTradeSettlement.ApplicableTradeTax = new[] {
                        new TradeTaxType
                        {
                            TypeCode = new TaxTypeCodeType { Value = "VAT"},

                            RateApplicablePercent = new PercentType { Value = (vPosition.Ustprozent * cPercent).GetRounded2() },
                            CategoryCode = new TaxCategoryCodeType {
                                Value = vCatCode },
                            ExemptionReason = String.IsNullOrWhiteSpace(exReason)
                                ? null
                                : MakeText(exReason)
                        } };

                // Line prices are derived from the position's Brutto. Dividing by 1 plus the rate
                // gives the gross price, and applying the discount gives the net price. For
                // example, Brutto 119 at 0.19 gives 100, and a Rabattprozent of 0.1 then gives 90.
                // Both values are rounded with RoundZugferdDecimal.
                var vAmount = vPosition.Brutto;
                var vAmountUst = (vAmount / (Decimal.One + (vPosition.Ustprozent ?? 0))).RoundZugferdDecimal();
                var vAmountUstRb = (vAmountUst * (Decimal.One - (vPosition.Rabattprozent ?? 0))).RoundZugferdDecimal();
                vLineItem.SpecifiedLineTradeAgreement = new LineTradeAgreementType
                {
                    GrossPriceProductTradePrice = new TradePriceType
                    {
                        ChargeAmount = GetAmountType(vAmountUst),
                    },
                    NetPriceProductTradePrice = new TradePriceType
                    {
                        ChargeAmount = GetAmountType(vAmountUstRb)
                    }
                };

                // Any set discount rate adds an allowance marker to the gross price. Its
                // ActualAmount, the gross minus the net price (10 in the example above), is set
                // only when RabattNetto is not zero.
                if (vPosition.Rabattprozent != null)
                {
                    vLineItem.SpecifiedLineTradeAgreement.GrossPriceProductTradePrice.AppliedTradeAllowanceCharge = new[] {
                        new TradeAllowanceChargeType
                        {
                            ChargeIndicator=new IndicatorType(){ Item=false }
                        }
                    };
                    if (vPosition.RabattNetto != 0)
                    {
                        var amountRab = (vAmountUst - vAmountUstRb).RoundZugferdDecimal();
                        vLineItem.SpecifiedLineTradeAgreement.GrossPriceProductTradePrice.AppliedTradeAllowanceCharge[0].ActualAmount = GetAmountType(amountRab);
                    }

                }

                // A missing quantity is written as 1, and the unit name is turned into a code,
                // with "H87" for empty or unknown units.
                vLineItem.SpecifiedLineTradeDelivery = new LineTradeDeliveryType
                {
                    BilledQuantity = new QuantityType
                    {
                        Value = vPosition.Menge ?? 1,
                        unitCode = MapEinheitToUnitCode(vPosition.Einheit)
                    }
                };

                vInvoicePositions.Add(vLineItem);
            }

            vRechnung.SupplyChainTradeTransaction.IncludedSupplyChainTradeLineItem = vInvoicePositions.ToArray();
            return vRechnung;
        }

        private static CurrencyCodeType GetCurrency(string dokWaehrung)
        {
            var vCurrency = new CurrencyCodeType
            {
                Value = NormalizeCurrency(dokWaehrung),
            };
            return vCurrency;
        }

        /// <summary>
        /// Trims and lowercases the value with the invariant culture, then matches codes, symbols
        /// and names. For example, " Sfr. " gives "CHF". Blank and unrecognized values such as
        /// "JPY" both give "EUR".
        /// </summary>
        public static string NormalizeCurrency(string dokWaehrung)
        {
            if (String.IsNullOrWhiteSpace(dokWaehrung))
            {
                return "EUR";
            }

            var currency = dokWaehrung.Trim().ToLowerInvariant();

            switch (currency)
            {
                case "€":
                case "eur":
                case "euro":
                    return "EUR";

                case "$":
                case "usd":
                case "us dollar":
                case "dollar":
                    return "USD";

                case "£":
                case "gbp":
                case "pound":
                case "british pound":
                    return "GBP";

                case "chf":
                case "swiss franc":
                case "fr.":
                case "sfr.":
                case "₣":
                    return "CHF";

                case "huf":
                case "ft":
                case "forint":
                    return "HUF";

                case "pln":
                case "zł":
                case "zloty":
                    return "PLN";

                default:
                    return "EUR";
            }
        }

        /// <summary>
        /// Returns the letters inside the first "(letters) text" pattern found anywhere in the
        /// string, ignoring case and keeping the letters as written. "(AE) Reverse charge" gives
        /// "AE", and text without that pattern gives null. Regex.Match throws on null input, so
        /// every caller first checks that the text is not empty.
        /// </summary>
        private static string CheckIfMatch(string ustBef)
        {
            string vUst = null;
            var vRegEx = "\\(([a-z]+)\\) (.+)";
            var vRegXMatch = Regex.Match(ustBef, vRegEx, RegexOptions.IgnoreCase);
            if (vRegXMatch.Success)
            {
                vUst = vRegXMatch.Groups[1].Value;
            }

            return vUst;
        }

        /// <summary>
        /// Appends a document's attachments, in name order, as references with the file bytes
        /// embedded. When attachments are kept in the database, each one is first written to its
        /// attachment path. Any exception is passed to Common.HandleException and not rethrown, so
        /// the export continues with whatever attachments were added before the failure.
        /// </summary>
        private static void AddAttachments(SelteFen.DAL.Dokument pDok, List<ReferencedDocumentType> vList)
        {
            try
            {
                var vAttListI = pDok.AnhaengeBinded;
                var vFileSize = 180;
                long vCount = 0;
                if (vAttListI != null && vAttListI.Any())
                {
                    foreach (var pAttI in vAttListI.OrderBy(pX => pX.Name))
                    {
                        var vItemPath = Extensions.GetAttachmentsPath(pAttI.Name);
                        if (AppSettings.SaveAttachmentsToDb)
                        {
                            if (vItemPath != null) File.WriteAllBytes(vItemPath, pAttI.Value);
                        }
                        if (File.Exists(vItemPath))
                        {
                            var data = new FileInfo(vItemPath);
                            // The file length shifted right by 20 is its size in whole mebibytes,
                            // rounded down. A file of 15 or more is skipped.
                            long vMb = (data.Length >> 20);
                            // The running count is checked before a file is added, and each file
                            // counts at least 1. A 0.4 MB file therefore adds 1, and with a count
                            // of 179 a 14 MB file is still accepted, bringing the count to 193.
                            if (vMb < 15 && vCount < vFileSize)
                            {
                                vCount += vMb == 0 ? 1 : vMb;
                                // Each attachment keeps its file name as ID and filename, its
                                // local path as URIID, a MIME type taken from the extension, its
                                // name without extension as Name, and type code "916".
                                var vRdA = new ReferencedDocumentType
                                {
                                    IssuerAssignedID = new IDType { Value = pAttI.Name },
                                    URIID = new IDType { Value = vItemPath },
                                    AttachmentBinaryObject = new BinaryObjectType
                                    {
                                        filename = pAttI.Name,
                                        mimeCode = MimeTypeMap.GetMimeType(Path.GetExtension(vItemPath)),
                                        Value = File.ReadAllBytes(vItemPath),
                                    },
                                    Name = MakeTextArr(Path.GetFileNameWithoutExtension(pAttI.Name)),
                                    TypeCode = new DocumentCodeType { Value = "916" }
                                };
                                vList.Add(vRdA);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Common.HandleException(exc);
            }
        }

        /// <summary>
        /// Sums only the positive values among the four discount fields and rounds the sum to two
        /// decimals. Nulls and negative values are ignored, and the result is 0 when none is
        /// positive.
        /// </summary>
        private static decimal GetZuschlagSumme(SelteFen.DAL.Dokument pDok)
        {
            decimal retValues = 0;
            if (pDok.RabattFixBetragNetto != null && pDok.RabattFixBetragNetto > 0)
            {
                retValues += pDok.RabattFixBetragNetto.Value;
            }
            if (pDok.RabattFixBetrag2Netto != null && pDok.RabattFixBetrag2Netto > 0)
            {
                retValues += pDok.RabattFixBetrag2Netto.Value;
            }
            if (pDok.RabattProzentBetragNetto != null && pDok.RabattProzentBetragNetto > 0)
            {
                retValues += pDok.RabattProzentBetragNetto.Value;
            }
            if (pDok.RabattProzentBetrag2Netto != null && pDok.RabattProzentBetrag2Netto > 0)
            {
                retValues += pDok.RabattProzentBetrag2Netto.Value;
            }
            return Konfig.Helpers.RoundTo2Decimal(retValues) ?? 0;
        }
        /// <summary>
        /// Mirrors GetZuschlagSumme for negative values, so the result is zero or negative.
        /// MakeZugferd negates it to get the allowance total.
        /// </summary>
        private static decimal GetAbschlagSumme(SelteFen.DAL.Dokument pDok)
        {
            decimal retValues = 0;
            if (pDok.RabattFixBetragNetto != null && pDok.RabattFixBetragNetto < 0)
            {
                retValues += pDok.RabattFixBetragNetto.Value;
            }
            if (pDok.RabattFixBetrag2Netto != null && pDok.RabattFixBetrag2Netto < 0)
            {
                retValues += pDok.RabattFixBetrag2Netto.Value;
            }
            if (pDok.RabattProzentBetragNetto != null && pDok.RabattProzentBetragNetto < 0)
            {
                retValues += pDok.RabattProzentBetragNetto.Value;
            }
            if (pDok.RabattProzentBetrag2Netto != null && pDok.RabattProzentBetrag2Netto < 0)
            {
                retValues += pDok.RabattProzentBetrag2Netto.Value;
            }
            return Konfig.Helpers.RoundTo2Decimal(retValues) ?? 0;
        }

        /// <summary>
        /// Copies the value without rounding, and null becomes 0. It is used for line prices that
        /// are already rounded with RoundZugferdDecimal.
        /// </summary>
        private static AmountType GetAmountType(decimal? pValue)
        {
            var vAmountT = new AmountType
            {
                Value = pValue ?? 0.0m
            };
            return vAmountT;
        }

        /// <summary>
        /// Rounds with the nullable extension GetRounded4. The outer Math.Round to 18 places only
        /// limits the decimal scale.
        /// </summary>
        private static AmountType GetAmount4(decimal? pValue)
        {
            var vAmountT = new AmountType
            {
                Value = Math.Round(pValue.GetRounded4(), 18),
            };
            return vAmountT;
        }

        /// <summary>
        /// Rounds with GetRounded2, so header and tax amounts are written with two decimals.
        /// </summary>
        private static AmountType GetAmount2(decimal? pValue)
        {
            var vAmountT = new AmountType
            {
                Value = Math.Round((pValue.GetRounded2()), 18),
            };
            return vAmountT;
        }

        private static AmountType GetAmountArr(decimal? pValue)
        {
            var vAmountT = new AmountType
            {
                Value = Math.Round((pValue.GetRounded2()), 18),
            };
            return vAmountT;
        }

        /// <summary>
        /// Returns a single-element array because the CII model allows one tax total per currency.
        /// The currency goes through the same normalization as the invoice currency.
        /// </summary>
        private static AmountType[] GetAmountArrCurr(decimal? pValue, string dokWaehrung)
        {
            var vAmountT = new AmountType[]{ new AmountType() {
                Value = Math.Round((pValue.GetRounded2()), 18),
                currencyID = NormalizeCurrency(dokWaehrung)
            } };
            return vAmountT;
        }

        /// <summary>
        /// Writes the date as year, two-digit month and two-digit day with format code "102", so 5
        /// March 2024 gives "20240305". The year is not padded, and a null date returns null so
        /// that the element is left out.
        /// </summary>
        private static DateTimeType MakeZugferdDateTime(DateTime? pDateTime)
        {
            if (pDateTime != null)
            {
                return new DateTimeType
                {
                    Item = new DateTimeTypeDateTimeString
                    {
                        Value = pDateTime.Value.Year + pDateTime.Value.Month.ToString("D2") + pDateTime.Value.Day.ToString("D2"),
                        format = "102"
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Returns null for blank input, so the caller's element stays unset instead of holding an
        /// empty text.
        /// </summary>
        private static TextType MakeTextArr(string pString)
        {
            if (string.IsNullOrWhiteSpace(pString)) return null;
            return new TextType { Value = pString };
        }

        /// <summary>
        /// Returns null for blank input. All optional text fields in MakeZugferd are built through
        /// this method, so blank values do not become empty elements.
        /// </summary>
        private static TextType MakeText(string pString)
        {
            if (string.IsNullOrWhiteSpace(pString)) return null;
            return new TextType { Value = pString };
        }

        /// <summary>
        /// Maps a document type to its document code. All ten invoice variants share "380", so on
        /// import they all become Rechnung. A null type, or a type without a case here, returns
        /// null.
        /// </summary>
        public static DocumentCodeType GetDokumentMappedType(int? pDokTyp)
        {
            DocumentCodeType retVal = null;
            if (pDokTyp == null)
            {
                return null;
            }

            switch ((SelteFen.Konfig.DokumentTyp)pDokTyp)
            {
                case SelteFen.Konfig.DokumentTyp.Angebot:
                    retVal = new DocumentCodeType { Value = "310" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Rechnung:
                case SelteFen.Konfig.DokumentTyp.Rechnung2:
                case SelteFen.Konfig.DokumentTyp.Rechnung3:
                case SelteFen.Konfig.DokumentTyp.Rechnung4:
                case SelteFen.Konfig.DokumentTyp.Rechnung5:
                case SelteFen.Konfig.DokumentTyp.Rechnung6:
                case SelteFen.Konfig.DokumentTyp.Rechnung7:
                case SelteFen.Konfig.DokumentTyp.Rechnung8:
                case SelteFen.Konfig.DokumentTyp.Rechnung9:
                case SelteFen.Konfig.DokumentTyp.Rechnung10:
                    retVal = new DocumentCodeType { Value = "380" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Gutschrift:
                    retVal = new DocumentCodeType { Value = "381" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Lieferschein:
                    retVal = new DocumentCodeType { Value = "270" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Bestellung:
                    retVal = new DocumentCodeType { Value = "220" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Auftragsbestätigung:
                    retVal = new DocumentCodeType { Value = "320" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Brief:
                    retVal = new DocumentCodeType { Value = "215" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Wareneingang:
                    retVal = new DocumentCodeType { Value = "632" };
                    break;

                case SelteFen.Konfig.DokumentTyp.Zahlungserinnerung:
                    retVal = new DocumentCodeType { Value = "450" };
                    break;

                case SelteFen.Konfig.DokumentTyp.OffenerAuftrag:
                    retVal = new DocumentCodeType { Value = "105" };
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Blank input gives "DE". Otherwise the German-language country name is looked up through
        /// IsoCodeHelper.
        /// </summary>
        public static CountryIDType GetIso2FromCountry(string pAdrLand)
        {
            var vLand = new CountryIDType { Value = "DE" };
            if (!String.IsNullOrWhiteSpace(pAdrLand))
            {
                var vIso2 = SelteFen.Konfig.IsoCodeHelper.GetISO2FromCountryGermanLang(pAdrLand);
                vLand = new CountryIDType { Value = vIso2 };
            }
            return vLand;
        }

        #endregion Write

        #region general

        public static String GetString(TextType pTextType)
        {
            return pTextType?.Value;
        }

        #endregion general

        #region Mapping-Code

        /// <summary>
        /// Parses the value as exactly yyyyMMdd with the invariant culture and ignores the format
        /// attribute. Any other layout makes DateTime.ParseExact throw a FormatException, and a
        /// missing type or item returns null.
        /// </summary>
        public static DateTime? MakeDateTimeFromZugferd(DateTimeType pDateTime)
        {
            DateTime? retVal = null;

            if (pDateTime?.Item != null)
            {
                string dateString = pDateTime.Item.Value;
                retVal = DateTime.ParseExact(dateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            }

            return retVal;
        }

        /// <summary>
        /// Compares case-insensitively. Every code is distinct, so at most one branch matches, and
        /// unknown or empty codes give the localized Stück. The names returned here are accepted
        /// again by MapEinheitToUnitCode, so for example "KGM" becomes "kg" and goes back to "KGM".
        /// </summary>
        public static String MapUnitCodeToEinheit(String pUnitCode)
        {
            var vReturnString = AppDataSettings.Localization.AppSettings.Stück;
            if (String.IsNullOrEmpty(pUnitCode))
            {
                return vReturnString;
            }

            var vUnitLc = pUnitCode.ToLower();
            if (vUnitLc == "E48W".ToLower())
            {
                vReturnString = "Arbeitswert";
            }

            if (vUnitLc == "BLL".ToLower())
            {
                vReturnString = "Fass";
            }

            if (vUnitLc == "FOT".ToLower())
            {
                vReturnString = "Fuß";
            }

            if (vUnitLc == "KGM".ToLower())
            {
                vReturnString = "kg";
            }

            if (vUnitLc == "KMT".ToLower())
            {
                vReturnString = "Kilometer";
            }

            if (vUnitLc == "KWH".ToLower())
            {
                vReturnString = "Kilowattstunde";
            }
            if (vUnitLc == "MTQ".ToLower())
            {
                vReturnString = "Kubikmeter";
            }
            if (vUnitLc == "E48S".ToLower())
            {
                vReturnString = "Leistungseinheit";
            }
            if (vUnitLc == "LTR".ToLower())
            {
                vReturnString = "Liter";
            }
            if (vUnitLc == "SMI".ToLower())
            {
                vReturnString = "Meile";
            }
            if (vUnitLc == "MTR".ToLower())
            {
                vReturnString = "Meter";
            }
            if (vUnitLc == "DAY".ToLower())
            {
                vReturnString = "Personentage";
            }
            if (vUnitLc == "MIK".ToLower())
            {
                vReturnString = "Quadratmeile";
            }
            if (vUnitLc == "MTK".ToLower())
            {
                vReturnString = "Quadratmeter";
            }
            if (vUnitLc == "YRD".ToLower())
            {
                vReturnString = "Schritt";
            }
            if (vUnitLc == "HUR".ToLower())
            {
                vReturnString = "Stunde";
            }
            if (vUnitLc == "TNE".ToLower())
            {
                vReturnString = "Tonne";
            }
            if (vUnitLc == "CMT".ToLower())
            {
                vReturnString = "cm";
            }
            if (vUnitLc == "INH".ToLower())
            {
                vReturnString = "Zoll";
            }
            if (vUnitLc == "H87".ToLower())
            {
                vReturnString = AppDataSettings.Localization.AppSettings.Stück;
            }

            return vReturnString;
        }

        /// <summary>
        /// Compares case-insensitively and also accepts short forms. "Std." gives "HUR" and "cm"
        /// gives "CMT", while an unknown unit such as "Karton" keeps the default "H87". The last
        /// branch maps the localized Stück explicitly.
        /// </summary>
        public static String MapEinheitToUnitCode(String pEinheit)
        {
            var vReturnString = "H87";
            if (String.IsNullOrEmpty(pEinheit))
            {
                return vReturnString;
            }

            var vUnitLc = pEinheit.ToLower();
            if (vUnitLc == "Arbeitswert".ToLower())
            {
                vReturnString = "E48W";
            }

            if (vUnitLc == "Fass".ToLower())
            {
                vReturnString = "BLL";
            }

            if (vUnitLc == "Fuß".ToLower())
            {
                vReturnString = "FOT";
            }

            if (vUnitLc == "Kilogramm".ToLower() || vUnitLc == "kg")
            {
                vReturnString = "KGM";
            }

            if (vUnitLc == "Kilometer".ToLower() || vUnitLc == "km")
            {
                vReturnString = "KMT";
            }

            if (vUnitLc == "Kilowattstunde".ToLower())
            {
                vReturnString = "KWH";
            }
            if (vUnitLc == "Kubikmeter".ToLower())
            {
                vReturnString = "MTQ";
            }
            if (vUnitLc == "Leistungseinheit".ToLower())
            {
                vReturnString = "E48S";
            }
            if (vUnitLc == "Liter".ToLower() || vUnitLc == "l")
            {
                vReturnString = "LTR";
            }
            if (vUnitLc == "Meile".ToLower())
            {
                vReturnString = "SMI";
            }
            if (vUnitLc == "Meter".ToLower() || vUnitLc == "m")
            {
                vReturnString = "MTR";
            }
            if (vUnitLc == "Personentage".ToLower())
            {
                vReturnString = "DAY";
            }
            if (vUnitLc == "Quadratmeile".ToLower())
            {
                vReturnString = "MIK";
            }
            if (vUnitLc == "Quadratmeter".ToLower())
            {
                vReturnString = "MTK";
            }
            if (vUnitLc == "Schritt".ToLower())
            {
                vReturnString = "YRD";
            }
            if (vUnitLc == "Stunde".ToLower() || vUnitLc == "std" || vUnitLc == "std.")
            {
                vReturnString = "HUR";
            }
            if (vUnitLc == "Tonne".ToLower())
            {
                vReturnString = "TNE";
            }
            if (vUnitLc == "Zentimeter".ToLower() || vUnitLc == "cm")
            {
                vReturnString = "CMT";
            }
            if (vUnitLc == "Zoll".ToLower())
            {
                vReturnString = "INH";
            }
            if (vUnitLc == AppDataSettings.Localization.AppSettings.Stück.ToLower())
            {
                vReturnString = "H87";
            }

            return vReturnString;
        }

        /// <summary>
        /// A null or empty code gives the localized default country. Otherwise the German country
        /// name is looked up through IsoCodeHelper.
        /// </summary>
        public static string GetCountryFromIso2(string pCountryIso)
        {
            var vReturnString = AppDataSettings.Localization.AppSettings.Deutschland;
            if (!string.IsNullOrEmpty(pCountryIso))
            {
                vReturnString = Konfig.IsoCodeHelper.GetGermanCountryFromISO2(pCountryIso);
            }

            return vReturnString;
        }

        /// <summary>
        /// Returns null only for null input, so that MakeDokument's ?? fallback applies. Every
        /// unlisted code, including "384", gives Rechnung.
        /// </summary>
        private static Int32? GetDokTypeFromDocumentCodeType(string pDokTyp)
        {
            if (pDokTyp == null)
            {
                return null;
            }

            switch (pDokTyp)
            {
                case "310":
                    return (Int32)Konfig.DokumentTyp.Angebot;

                case "380":
                    return (Int32)Konfig.DokumentTyp.Rechnung;

                case "381":
                    return (Int32)Konfig.DokumentTyp.Gutschrift;

                case "270":
                    return (Int32)Konfig.DokumentTyp.Lieferschein;

                case "220":
                    return (Int32)Konfig.DokumentTyp.Bestellung;

                case "320":
                    return (Int32)Konfig.DokumentTyp.Auftragsbestätigung;

                case "215":
                    return (Int32)Konfig.DokumentTyp.Brief;

                case "632":
                    return (Int32)Konfig.DokumentTyp.Wareneingang;

                case "450":
                    return (Int32)Konfig.DokumentTyp.Zahlungserinnerung;

                case "105":
                    return (Int32)Konfig.DokumentTyp.OffenerAuftrag;
            }
            return (Int32)Konfig.DokumentTyp.Rechnung;
        }

        /// <summary>
        /// Fills a flat ZugferdMapped view from the invoice instead of an entity. Buyer and seller
        /// are never swapped here. Header fields are read directly, while parties, taxes, positions
        /// and document-level allowances and charges are delegated to ZugferdMapped's static
        /// mapping methods. pResult must be non-null, because every value is written into it.
        /// </summary>
        public static void MapCIIToZugferdMappedClassZf23(CrossIndustryInvoiceType pCrossIndustryInvoice, ZugferdMapped pResult)
        {
            var vExchangedDocument = pCrossIndustryInvoice?.ExchangedDocument;

            pResult.Datum = MakeDateTimeFromZugferd(vExchangedDocument?.IssueDateTime);
            pResult.ID = vExchangedDocument?.ID?.Value;
            pResult.IDSchema = vExchangedDocument?.ID?.schemeID;
            // Starts with the first note's content only. Whenever notes exist, this is replaced
            // further down by the flattened text of all notes.
            pResult.IncludeNote = GetString(vExchangedDocument?.IncludedNote?.FirstOrDefault()?.Content);
            pResult.TypCode = vExchangedDocument?.TypeCode?.Value;

            var vAgreement = pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeAgreement;

            pResult.LeitwegId = GetString(vAgreement?.BuyerReference);
            pResult.Bestellnummer = vAgreement?.BuyerOrderReferencedDocument?.IssuerAssignedID?.Value;
            pResult.Projektnummer = vAgreement?.SpecifiedProcuringProject?.ID?.Value;
            pResult.Vertragsnummer = vAgreement?.ContractReferencedDocument?.IssuerAssignedID?.Value;
            pResult.Auftragsnummer = vAgreement?.SellerOrderReferencedDocument?.IssuerAssignedID?.Value;
            pResult.Vergabenummer = vAgreement?.AdditionalReferencedDocument?.FirstOrDefault(x => x.TypeCode.Value == "50")?.IssuerAssignedID?.Value;
            pResult.Objektkennung = vAgreement?.AdditionalReferencedDocument?.FirstOrDefault(x => x.TypeCode.Value == "130")?.IssuerAssignedID?.Value;

            // The delivery date is the first source for Leistungsdatum. A billing period, when
            // present, replaces it a few steps later.
            pResult.Leistungsdatum = MakeDateTimeFromZugferd(pCrossIndustryInvoice.SupplyChainTradeTransaction?.ApplicableHeaderTradeDelivery?.ActualDeliverySupplyChainEvent?.OccurrenceDateTime);

            var vTradeSettlement = pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement;
            if (vTradeSettlement != null)
            {
                pResult.CurrencyCode = vTradeSettlement.InvoiceCurrencyCode?.Value;
                // Both the invoice currency and the separate VAT accounting currency are kept
                // exactly as written in the file, without normalization.
                pResult.VatAccountingCurrencyCode = vTradeSettlement.TaxCurrencyCode?.Value;                
            }
            if (vTradeSettlement?.SpecifiedTradePaymentTerms != null)
            {
                pResult.Zahlungsbedingungen = vTradeSettlement.SpecifiedTradePaymentTerms.FirstOrDefault()?.Description?.Value;
                pResult.Fälligkeitsdatum = MakeDateTimeFromZugferd(vTradeSettlement.SpecifiedTradePaymentTerms.FirstOrDefault()?.DueDateDateTime);
            }

            var vBillPer = vTradeSettlement?.BillingSpecifiedPeriod; //0..1
            if (vBillPer != null)
            {
                pResult.Leistungsdatum = MakeDateTimeFromZugferd(vBillPer.StartDateTime);
                pResult.LeistungsdatumBis = MakeDateTimeFromZugferd(vBillPer.EndDateTime);
            }

            if (vTradeSettlement != null)
            {
                pResult.Referenz = vTradeSettlement.PaymentReference?.Value;

                // Only the first payment means is read, filling the payment type, BIC, account
                // holder and IBAN.
                var vCPayTypeC = vTradeSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                if (vCPayTypeC != null)
                {
                    var vPayType = vTradeSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                    if (vPayType != null)
                    {
                        pResult.ZahlungTyp = vPayType.TypeCode?.Value;
                        pResult.Bic = vPayType.PayeeSpecifiedCreditorFinancialInstitution?.BICID?.Value;
                        pResult.KontoInhaber = vPayType.PayeePartyCreditorFinancialAccount?.AccountName?.Value;
                        pResult.Iban = vPayType.PayeePartyCreditorFinancialAccount?.IBANID?.Value;
                    }
                }
            }

            // Every summation amount is copied as stated, and an absent amount gives null. Only
            // the first tax total entry is read.
            var vMonetarySummary = pCrossIndustryInvoice.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.SpecifiedTradeSettlementHeaderMonetarySummation;

            pResult.TotalPrepaidAmount = vMonetarySummary?.TotalPrepaidAmount?.Value;
            pResult.DuePayableAmount = vMonetarySummary?.DuePayableAmount?.Value;

            pResult.LineTotalAmount = vMonetarySummary?.LineTotalAmount?.Value;
            pResult.ChargeTotalAmount = vMonetarySummary?.ChargeTotalAmount?.Value;
            pResult.AllowanceTotalAmount = vMonetarySummary?.AllowanceTotalAmount?.Value;
            pResult.TaxBasisTotalAmount = vMonetarySummary?.TaxBasisTotalAmount?.Value;
            pResult.TaxTotalAmount = vMonetarySummary?.TaxTotalAmount?.FirstOrDefault()?.Value;
            pResult.GrandTotalAmount = vMonetarySummary?.GrandTotalAmount?.Value;

            if (vExchangedDocument?.IncludedNote != null)
            {
                pResult.IncludeNote = GetIncludedNoteArrayInOneString(vExchangedDocument.IncludedNote);
            }

            var vHeaderTradeAgreement = pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeAgreement;

            pResult.Seller = ZugferdMapped.MapToSeller(vHeaderTradeAgreement?.SellerTradeParty);

            // The ship-to party is passed together with the buyer, so MapToBuyer can fill the
            // delivery data of the buyer view.
            pResult.Buyer = ZugferdMapped.MapToBuyer(vHeaderTradeAgreement?.BuyerTradeParty, pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeDelivery?.ShipToTradeParty);

            pResult.UStList = ZugferdMapped.MapToTradeTax(pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.ApplicableTradeTax);

            // MapPositions receives pResult, which is filled above, so anything it reads from
            // pResult is already set. This call must stay after the header mapping.
            pResult.Positions = ZugferdMapped.MapPositions(pCrossIndustryInvoice?.SupplyChainTradeTransaction?.IncludedSupplyChainTradeLineItem, pResult);

            pResult.DokLevelAllowanceCharge = ZugferdMapped.MapDokLevelAllowanceCharge(pCrossIndustryInvoice?.SupplyChainTradeTransaction?.ApplicableHeaderTradeSettlement?.SpecifiedTradeAllowanceCharge);
        }

        #endregion Mapping-Code
    }
}
