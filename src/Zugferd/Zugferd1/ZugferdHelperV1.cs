/*
 * Converts between the application's business documents and the version-1 cross-industry invoice
 * XML, and embeds that XML as an attachment in a PDF/A-3a report export. On the write side,
 * MakeZugferdInvoice builds the object tree from a Dokument, and WriteZugferdXml, WriteZugferdPdf
 * or MakeZugferdInvoiceString serialize it. On the read side, the two stream readers deserialize
 * bytes into the same tree: one returns it raw, the other passes it through
 * MakeDokumentFromZugferdInvoice. MapCIDToZugferdMappedClass flattens a tree into a ZugferdMapped
 * object for display. The small helpers for amounts, dates, text, country and type codes are
 * shared by both directions, so the two directions must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Globalization;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Zugferd.Zugferd232;

// ReSharper disable EntityFramework.NotMaterialized
// ReSharper disable UnusedMember.Local

namespace SelteFen.Zugferd.Zugferd1
{
    /// <summary>
    /// Stateless helper: every member is static and the only shared state is the two constants, so
    /// calls can be made in any order.
    /// </summary>
    internal class ZugferdHelperV1
    {
        /// <summary>
        /// Every amount written by GetAmount and GetAmount4, and the invoice currency code, carry
        /// this fixed currency. The read side never checks the currency of incoming amounts.
        /// </summary>
        public const string CurrencyIdK = "EUR";
        private const string LicenseKeyK = "YOUR_LICENSE_KEY";

        #region PDF / XML

        /// <summary>
        /// Writes the document's XML to a fixed file first, then exports the report as PDF/A-3a
        /// with that file attached. The XML therefore reflects pItem, while the visible PDF pages
        /// come from pReport alone.
        /// </summary>
        internal static void WriteZugferdPdf(Dokument pItem, string pFileName, XtraReport pReport)
        {
            try
            {
                // The attachment is referenced by this path, so this file must exist and hold the
                // current invoice by the time ExportToPdf runs. Each call overwrites it.
                var lInvoicePath = Extensions.GetZugferdPath("ZUGFeRD-invoice.xml");

                // The XMP block from the embedded resource is merged into the PDF metadata, which
                // is what marks the PDF as carrying an invoice attachment.
                var lAddMetadata = Extensions.ReadAllEmbeddedResource("Zugferd1_XMP_metadata.xml");

                // The PDF/A-3 level is required because it is the PDF/A level that permits
                // embedded file attachments. Lower levels would reject the XML attachment.
                var lExportOptions = new PdfExportOptions
                {
                    PdfACompatibility = PdfACompatibility.PdfA3a,
                    AdditionalMetadata = lAddMetadata
                };

                // This must precede the attachment and the export: the attachment holds only a
                // file path, which is read when the PDF is written.
                WriteZugferdXml(pItem, lInvoicePath);
                // If the options object exposes no attachment collection, the conditional call
                // skips the attachment silently and a plain PDF/A file is produced.
                lExportOptions.Attachments?.Add(new PdfAttachment
                {
                    FilePath = lInvoicePath,
                    Type = "text/xml",
                    Description = "Rechnungsdaten im ZUGFeRD-XML-Format"
                });

                // With a null report nothing is exported, but the XML file from the step above has
                // already been written.
                pReport?.ExportToPdf(pFileName, lExportOptions);
            }
            catch (Exception ex)
            {
                // Every failure, including one from serialization or from the PDF engine, is
                // rethrown with the document name and target path, and the original is kept as the
                // inner exception.
                throw new Exception($"Fehler beim Erstellen von: {pItem.Name}\nPfad: {pFileName}\n\n", ex);
            }
        }

        /// <summary>
        /// Deserializes raw XML bytes into the invoice object tree without converting it to a
        /// Dokument. The version string is passed out for the caller to check the profile.
        /// </summary>
        internal static CrossIndustryDocumentType ReadZugferdCIDFromStream(byte[] pStream, out string pXmlVersion)
        {
            pXmlVersion = null;
            CrossIndustryDocumentType lCid;
            try
            {
                // The byte array is wrapped in memory, and StreamReader picks the text encoding
                // from a byte-order mark if one is present.
                using (Stream lMs = new MemoryStream(pStream))
                {
                    using (var lReader = new StreamReader(lMs))
                    {
                        var lSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossIndustryDocumentType));

                        lCid = (CrossIndustryDocumentType)lSerializer.Deserialize(lReader);

                        // The version is the ID of the first guideline parameter. It stays null
                        // when the context has no parameters. Files from MakeZugferdInvoice carry
                        // the extended profile ID here.
                        pXmlVersion = lCid.SpecifiedExchangedDocumentContext.GuidelineSpecifiedDocumentContextParameter?.FirstOrDefault()?.ID?.Value;
                    }

                }
            }
            catch (Exception ex)
            {
                // Malformed XML or a schema mismatch surfaces as the serializer's exception,
                // wrapped as the inner exception of this one.
                throw new Exception($"Fehlerhaftes Xml: {pStream}\n\n", ex);
            }

            return lCid;
        }

        /// <summary>
        /// Same deserialization as ReadZugferdCIDFromStream, followed by conversion into a new,
        /// unsaved Dokument with the status "created".
        /// </summary>
        internal static Dokument ReadZugferdFromStream(byte[] pStream, out string pXmlVersion)
        {
            pXmlVersion = null;
            Dokument lResult;
            try
            {
                using (Stream lMs = new MemoryStream(pStream))
                {
                    using (var lReader = new StreamReader(lMs))
                    {
                        var lSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossIndustryDocumentType));

                        var lCid = (CrossIndustryDocumentType)lSerializer.Deserialize(lReader);

                        // Conversion runs before the version is read, so if
                        // MakeDokumentFromZugferdInvoice throws, the out value is still null when
                        // the wrapped exception propagates.
                        lResult = MakeDokumentFromZugferdInvoice(lCid);

                        pXmlVersion = lCid.SpecifiedExchangedDocumentContext.GuidelineSpecifiedDocumentContextParameter?.FirstOrDefault()?.ID?.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Fehlerhaftes Xml: {pStream}\n\n", ex);
            }

            return lResult;
        }

        /// <summary>
        /// Serializes the invoice built from pItem to a file on disk. MakeZugferdInvoice runs
        /// pItem.Calc first, so the document's totals may be recalculated as a side effect.
        /// </summary>
        internal static void WriteZugferdXml(Dokument pItem, string pFileName)
        {
            try
            {
                var lCrossIndustryInvoice = MakeZugferdInvoice(pItem);

                // TextWriter
                var lSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossIndustryDocumentType));

                // Namespaces
                var lNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                // Fixed prefixes for the three schema namespaces keep the output in the familiar
                // rsm/ram/udt form. Without them the serializer would generate its own prefixes.
                lNamespaces.Add("rsm", "urn:ferd:CrossIndustryDocument:invoice:1p0");
                lNamespaces.Add("udt", "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:15");
                lNamespaces.Add("ram", "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:12");

                // StreamWriter with just a path creates the file or truncates an existing one, so
                // earlier content is replaced.
                using (TextWriter lWriter = new StreamWriter(pFileName))
                {
                    lSerializer.Serialize(lWriter, lCrossIndustryInvoice, lNamespaces);

                    lWriter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Fehlerhaftes Dokument: {pItem.Name}\nPfad: {pFileName}\n\n", ex);
            }
        }

        /// <summary>
        /// Produces the same invoice as an in-memory string, for example for display. Unlike
        /// WriteZugferdXml, it passes no namespace prefix list.
        /// </summary>
        internal static string MakeZugferdInvoiceString(Dokument pItem)
        {
            try
            {
                using (MemoryStream lMs = new MemoryStream())
                {
                    var lCrossIndustryInvoice = MakeZugferdInvoice(pItem);

                    // TextWriter
                    var lSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossIndustryDocumentType));
                    TextWriter lWriter = new StreamWriter(lMs);
                    lSerializer.Serialize(lWriter, lCrossIndustryInvoice);
                    // The stream must be rewound after serializing; otherwise ReadToEnd would
                    // start at the end and return an empty string.
                    lMs.Position = 0;

                    var lTr = new StreamReader(lMs);
                    var lRs = lTr.ReadToEnd();

                    lWriter.Close();

                    return lRs;
                }
            }
            catch (Exception ex)
            {
                // Errors are not thrown here: the caller receives the exception text in place of
                // XML, so the return value must be inspected before it is used as XML.
                return ex.ToString();
            }
        }

        #endregion

        #region ToZugferdV1

        /// <summary>
        /// Builds a new Dokument from a received invoice. Only the first agreement, the first
        /// payment means and the first entry of most arrays are used. Every section is optional,
        /// and a missing section leaves its fields at their defaults.
        /// </summary>
        internal static Dokument MakeDokumentFromZugferdInvoice(CrossIndustryDocumentType pZugferd)
        {
            // The XML holds whole percentages, while UStItem.Prozent and Position.Ustprozent hold
            // fractions, so read percentages are divided by this factor: 19 becomes 0.19.
            int lPercentMul = 100;
            // The discount is computed as this factor minus net price over gross price, giving a
            // fraction rather than a percentage.
            int lRabattMul = 1;

            var lResult = new Dokument
            {
                Status = (int)DokumentStatus.Angelegt
            };
            // A header with no ID or name element would throw here, because only the header itself
            // is null-checked before .Value and GetString are called.
            if (pZugferd.HeaderExchangedDocument != null)
            {
                lResult.Name = pZugferd.HeaderExchangedDocument?.ID.Value;
                lResult.Betreff = pZugferd.HeaderExchangedDocument?.Name.GetString();
                // The type code is mapped back through GetDokTypeFromDocumentCodeType, so unknown
                // codes become a plain invoice.
                lResult.Typ = GetDokTypeFromDocumentCodeType(pZugferd.HeaderExchangedDocument.TypeCode);
                lResult.Datum = MakeDateTimeFromZugferd(pZugferd.HeaderExchangedDocument.IssueDateTime);
            }

            if (pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeAgreement != null)
            {
                // Only the first trade agreement is read. Any further agreements in the file are
                // ignored.
                var lAgreement = pZugferd.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeAgreement?.FirstOrDefault();
                if (lAgreement?.BuyerTradeParty != null)
                {
                    // MakeZugferdInvoice always creates exactly one contact, so XML produced by
                    // this program always takes this branch, and the buyer name element is then
                    // not read at all.
                    if (lAgreement.BuyerTradeParty.DefinedTradeContact != null)
                    {
                        lResult.Firma = lAgreement.BuyerTradeParty.DefinedTradeContact?.FirstOrDefault()?.DepartmentName?.Value;
                        // Reverses the "Anrede;Titel;Vorname;Nachname" packing done by
                        // MakeZugferdInvoice. Fewer fields fill only the leading properties: "a;b"
                        // sets Anrede and Titel only. Extra fields beyond four are ignored.
                        var lPersonNameSplit = lAgreement.BuyerTradeParty.DefinedTradeContact?.FirstOrDefault()?.PersonName?.Value?.Split(';');
                        if (lPersonNameSplit != null)
                        {
                            if (lPersonNameSplit.Length > 0)
                                lResult.Anrede = lPersonNameSplit[0];
                            if (lPersonNameSplit.Length > 1)
                                lResult.Titel = lPersonNameSplit[1];
                            if (lPersonNameSplit.Length > 2)
                                lResult.Vorname = lPersonNameSplit[2];
                            if (lPersonNameSplit.Length > 3)
                                lResult.Nachname = lPersonNameSplit[3];
                        }
                    }
                    else
                    {
                        // Without a contact, the buyer name is split on spaces: the first word
                        // becomes Vorname and the second Nachname. A third word and anything after
                        // it is dropped.
                        var lPersonNameSplit = lAgreement.BuyerTradeParty.Name?.Value?.Split(' ');
                        if (lPersonNameSplit != null)
                        {
                            lResult.Vorname = lPersonNameSplit[0];
                            if (lPersonNameSplit.Length > 1)
                                lResult.Nachname = lPersonNameSplit[1];
                        }
                    }

                    lResult.AdrOrt = lAgreement.BuyerTradeParty.PostalTradeAddress?.CityName?.Value;
                    // The two-letter country code is turned back into a country name by the V2.3.2
                    // helper, mirroring GetIsoFromCountry on the write side.
                    lResult.AdrLand = ZugferdHelperV232.GetCountryFromIso2(lAgreement.BuyerTradeParty.PostalTradeAddress?.CountryID?.Value);
                    lResult.AdrStrasse = lAgreement.BuyerTradeParty.PostalTradeAddress?.LineOne?.Value;
                    lResult.AdrPostfach = lAgreement.BuyerTradeParty.PostalTradeAddress?.LineTwo?.Value;
                    // Only the first postcode is taken. An empty postcode array leaves AdrPlz
                    // unset.
                    if (lAgreement.BuyerTradeParty.PostalTradeAddress?.PostcodeCode?.Length > 0)
                        lResult.AdrPlz = lAgreement.BuyerTradeParty.PostalTradeAddress?.PostcodeCode?[0]?.Value;

                    // The registrations are told apart by schemeID, using the same "VA" and "FC"
                    // values that MakeZugferdInvoice writes for Uid and tax number. The first
                    // match wins.
                    lResult.Uid = lAgreement.BuyerTradeParty.SpecifiedTaxRegistration?.FirstOrDefault(pX => pX.ID.schemeID == "VA")?.ID.Value;
                    lResult.Steuernummer = lAgreement.BuyerTradeParty.SpecifiedTaxRegistration?.FirstOrDefault(pX => pX.ID.schemeID == "FC")?.ID.Value;
                    // The first buyer ID is the customer reference, matching the single ID written
                    // from Kundenreferenz.
                    if (lAgreement.BuyerTradeParty.ID?.Length > 0)
                        lResult.Kundenreferenz = lAgreement.BuyerTradeParty.ID[0].Value;
                }
            }

            // The delivery date comes from the first actual delivery event. It stays null if the
            // delivery section or the event is missing.
            lResult.Leistungsdatum = MakeDateTimeFromZugferd(pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeDelivery?.ActualDeliverySupplyChainEvent?.FirstOrDefault());

            var lShipToTradeParty = pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeDelivery?.ShipToTradeParty;
            if (lShipToTradeParty != null)
            {
                // The ship-to ID and global ID go to the same two custom customer fields they were
                // written from, so these fields round-trip.
                lResult.KundeFeld6 = lShipToTradeParty.ID?.FirstOrDefault()?.Value;
                lResult.KundeFeld4 = lShipToTradeParty.GlobalID?.FirstOrDefault()?.Value;

                var lPostalTradeAddress = lShipToTradeParty.PostalTradeAddress;
                if (lPostalTradeAddress != null)
                {
                    // The presence of a ship-to postal address is what marks the document as
                    // having a separate delivery address. This mirrors the write side, which emits
                    // the address only when LiefIstAdr is true.
                    lResult.LiefIstAdr = true;
                    lResult.LiefOrt = lPostalTradeAddress.CityName?.Value;
                    lResult.LiefLand = ZugferdHelperV232.GetCountryFromIso2(lPostalTradeAddress.CountryID?.Value);
                    lResult.LiefStrasse = lPostalTradeAddress.LineOne?.Value;
                    lResult.LiefPostfach = lPostalTradeAddress.LineTwo?.Value;
                    lResult.LiefPlz = lPostalTradeAddress.PostcodeCode?.FirstOrDefault()?.Value;
                }
            }

            // One UStItem is created per tax entry, in file order, replacing any tax list the new
            // document had.
            if (pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement?.ApplicableTradeTax != null)
            {
                lResult.UStItemList = new List<UStItem>();
                foreach (var lItem in pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement?.ApplicableTradeTax)
                {
                    // Missing basis or calculated amounts become 0 rather than null. The
                    // percentage is divided by lPercentMul, so an entry of 7 gives Prozent 0.07.
                    var lUStItem = new UStItem
                    {
                        Netto = lItem.BasisAmount?.Length > 0 && lItem.BasisAmount.FirstOrDefault()?.Value != null
                            ? lItem.BasisAmount?.FirstOrDefault()?.Value ?? 0
                            : 0,
                        Prozent = (lItem.ApplicablePercent?.Value ?? 0) / lPercentMul,
                        Betrag = lItem.CalculatedAmount?.Length > 0 && lItem.CalculatedAmount.FirstOrDefault()?.Value != null
                            ? lItem.CalculatedAmount?.FirstOrDefault()?.Value ?? 0
                            : 0
                    };

                    lResult.UStItemList.Add(lUStItem);
                }
            }

            if (pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement != null)
            {
                lResult.Referenz = pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement.PaymentReference?.FirstOrDefault()?.Value;

                var lPaymentMeansType = pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                // Header totals are read only when at least one payment means exists. A file
                // without payment means leaves Netto and Ust unset even if it has totals.
                if (lPaymentMeansType != null)
                {
                    var lSumResult = pZugferd.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement.SpecifiedTradeSettlementMonetarySummation;
                    if (lSumResult != null)
                    {
                        lResult.Netto = lSumResult.LineTotalAmount?.FirstOrDefault()?.Value;
                        lResult.Brutto = lSumResult.GrandTotalAmount?.FirstOrDefault()?.Value;
                        lResult.Ust = lSumResult.TaxTotalAmount?.FirstOrDefault()?.Value;
                    }
                }
            }

            if (pZugferd.SpecifiedSupplyChainTradeTransaction?.IncludedSupplyChainTradeLineItem != null)
            {
                // An EntityCollection is built so the positions can be assigned directly to the
                // document's navigation property.
                var lPositions = new EntityCollection<Position>();

                foreach (var lItem in pZugferd.SpecifiedSupplyChainTradeTransaction.IncludedSupplyChainTradeLineItem)
                {
                    // Each position starts at 0 percent tax, so a line without a tax entry, or
                    // with a 0 percent entry, stays at 0.
                    var lNewItem = new Position
                    {
                        DokumentID = lResult.ID,
                        Ustprozent = 0
                    };

                    if (lItem?.SpecifiedTradeProduct != null)
                    {
                        lNewItem.Name = lItem.SpecifiedTradeProduct?.Name?.FirstOrDefault()?.Value;
                        lNewItem.Beschreibung = lItem.SpecifiedTradeProduct?.Description?.FirstOrDefault()?.Value;

                        // The item number goes to Feld8 only when the first referenced product has
                        // a non-empty global ID. MakeZugferdInvoice writes Artikelnummer or
                        // Barcode there.
                        if (lItem.SpecifiedTradeProduct.IncludedReferencedProduct != null)
                            if (lItem?.SpecifiedTradeProduct.IncludedReferencedProduct.Length > 0)
                            {
                                var lNr = lItem?.SpecifiedTradeProduct.IncludedReferencedProduct[0].GlobalID?.FirstOrDefault()
                                    ?.Value;
                                if (!string.IsNullOrEmpty(lNr))
                                {
                                    lNewItem.Feld8 = lNr;
                                }
                            }
                    }

                    if (lItem?.AssociatedDocumentLineDocument != null)
                    {
                        // A LineID that is not an integer leaves Index at its default instead of
                        // failing the import.
                        if (int.TryParse(lItem?.AssociatedDocumentLineDocument.LineID?.Value, out int lIndex))
                            lNewItem.Index = lIndex;
                    }

                    if (lItem?.SpecifiedSupplyChainTradeSettlement?.SpecifiedTradeSettlementMonetarySummation != null)
                    {
                        // The line total is parsed from its string form with invariant culture, so
                        // a decimal point is expected regardless of the machine locale.
                        lNewItem.NettoGesamt = lItem?.SpecifiedSupplyChainTradeSettlement?.SpecifiedTradeSettlementMonetarySummation.LineTotalAmount?.FirstOrDefault()?.ValueStr
                            .ToDecimalInvariantCulture();

                        if (lItem?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.ApplicablePercent?.Value != null)
                        {
                            // A stored percentage is rounded to two decimals of a fraction: 16
                            // becomes 0.16, and 12.345 becomes 0.12345, which rounds to 0.12.
                            if (lItem?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.ApplicablePercent?.Value != 0)
                            {
                                var lVal = (lItem?.SpecifiedSupplyChainTradeSettlement?.ApplicableTradeTax?.FirstOrDefault()?.ApplicablePercent?.Value / lPercentMul);
                                if (lVal != null)
                                {
                                    lNewItem.Ustprozent = Math.Round(lVal.Value, 2);
                                }
                            }
                        }
                    }

                    if (lItem?.SpecifiedSupplyChainTradeAgreement != null)
                    {
                        // The unit price (Netto) is the first charge amount of the first gross
                        // price.
                        var lPreis = lItem.SpecifiedSupplyChainTradeAgreement.GrossPriceProductTradePrice?.FirstOrDefault();
                        if (lPreis != null)
                        {
                            lNewItem.Netto = lItem?.SpecifiedSupplyChainTradeAgreement
                                .GrossPriceProductTradePrice?.FirstOrDefault().ChargeAmount.FirstOrDefault()?.Value;
                        }

                        var lPreisN = lItem.SpecifiedSupplyChainTradeAgreement.GrossPriceProductTradePrice?.FirstOrDefault();
                        if (lPreisN != null)
                        {
                            var lPreisNetto = lItem.SpecifiedSupplyChainTradeAgreement.NetPriceProductTradePrice
                                ?.FirstOrDefault().ChargeAmount.FirstOrDefault()?.Value;
                            if (lPreisNetto != null)
                            {
                                // The discount is set only when a line total and a non-zero gross
                                // price exist, which also prevents division by zero. Example:
                                // gross 100, net 90 gives 1 − 0.9 = 0.1.
                                if (lNewItem.NettoGesamt != null && lNewItem.Netto != null && lNewItem.Netto != 0)
                                    lNewItem.Rabattprozent = lRabattMul - lPreisNetto / lNewItem.Netto;
                            }
                        }
                        // Quantity and unit are read only inside the agreement branch, so a line
                        // without an agreement section keeps no quantity even if it has a delivery
                        // section.
                        if (lItem?.SpecifiedSupplyChainTradeDelivery?.BilledQuantity != null)
                        {
                            lNewItem.Menge = lItem.SpecifiedSupplyChainTradeDelivery.BilledQuantity.Value;

                            // Divisor berücksichtigen, falls vorhanden
                            var lDivisor = lItem.SpecifiedSupplyChainTradeAgreement.NetPriceProductTradePrice
                                ?.FirstOrDefault()?.BasisQuantity?.Value;
                            // A zero or missing basis quantity on the net price is skipped, so the
                            // billed quantity is kept unchanged rather than divided by zero.
                            if (lDivisor.HasValue && lDivisor.Value != 0)
                            {
                                lNewItem.Menge = lNewItem.Menge.Divide(lDivisor.Value, lNewItem.Menge);
                            }

                            // The unit code is mapped back by the V2.3.2 helper, mirroring
                            // MapEinheitToUnitCode used when writing.
                            lNewItem.Einheit = ZugferdHelperV232.MapUnitCodeToEinheit(lItem.SpecifiedSupplyChainTradeDelivery.BilledQuantity.unitCode);
                        }
                    }
                    lPositions.Add(lNewItem);
                }
                lResult.Position = lPositions;
                // The document is recalculated only when line items were present. A file without
                // line items keeps the header totals read above.
                lResult.Calc(true);
            }
            return lResult;
        }

        /// <summary>
        /// Builds the full invoice tree from a Dokument, always declaring the extended profile. It
        /// fills the header, buyer and seller, delivery, tax breakdown, totals and payment data,
        /// then one line item per position. The order matters: Calc runs first, and CalcUStItemList
        /// runs before the tax list is read, so that totals and tax entries reflect the current
        /// positions.
        /// </summary>
        internal static CrossIndustryDocumentType MakeZugferdInvoice(Dokument pDok)
        {
            int lPercentMul = 100;

            pDok.Calc(false); // Alle Kalkulationen durchführen, um sicherzustellen, dass die Werte aktuell sind (z.B. wenn Rabatt hinzugefügt wurde)

            var lCrossIndustryInvoice = new CrossIndustryDocumentType
            {
                SpecifiedExchangedDocumentContext = new ExchangedDocumentContextType(),
                HeaderExchangedDocument = new ExchangedDocumentType(),
                SpecifiedSupplyChainTradeTransaction = new SupplyChainTradeTransactionType()
            };

            // Every invoice is flagged as not a test document.
            lCrossIndustryInvoice.SpecifiedExchangedDocumentContext.TestIndicator = new IndicatorType { Item = false };

            // This ID is what the stream readers return as the XML version.
            lCrossIndustryInvoice.SpecifiedExchangedDocumentContext.GuidelineSpecifiedDocumentContextParameter = new[]
            {
                new DocumentContextParameterType
                {
                    ID = new IDType { Value = "urn:ferd:CrossIndustryDocument:invoice:1p0:extended" } // MINIMUM oder EXTENDED oder BASIC
                }
            };

            var lId = new IDType {Value = pDok.Name};
            lCrossIndustryInvoice.HeaderExchangedDocument.ID = lId;
            lCrossIndustryInvoice.HeaderExchangedDocument.Name = MakeTextArr(pDok.Betreff);
            // Document types without a mapping give a null type code, and the element is then left
            // out of the XML.
            lCrossIndustryInvoice.HeaderExchangedDocument.TypeCode = GetDokumentMappedType(pDok.Typ);
            lCrossIndustryInvoice.HeaderExchangedDocument.LanguageID = new[] { new IDType { Value = "de" } };
            // One note with subject code "REG" is always written, even when ZfIncludeNote is null.
            lCrossIndustryInvoice.HeaderExchangedDocument.IncludedNote = new[]
            {
                new NoteType
                {
                    SubjectCode = new CodeType { Value = "REG" },
                    Content = MakeTextArr(pDok.ZfIncludeNote)
                }
            };
            // A null document date gives a null issue date, and the element is then omitted.
            var lIssueDateTime = MakeZugferdDateTime(pDok.Datum);
            lCrossIndustryInvoice.HeaderExchangedDocument.IssueDateTime = lIssueDateTime;

            SupplyChainTradeAgreementType lSupplyChainTradeAgreement;
            string lAnrede;
            SupplyChainTradeDeliveryType lSupplyChainTradeDelivery;
            List<TradeTaxType> lTaxList;
            List<SupplyChainTradeLineItemType> lSupplyChainTradeLineItem;

            #region Fill Seller and Buyer Infos

            // Exactly one agreement is created. Both the contact fill-in below and
            // MakeDokumentFromZugferdInvoice depend on it being the first element.
            lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeAgreement = new[]
            {
                new SupplyChainTradeAgreementType
                {
                    BuyerOrderReferencedDocument = new[]
                    {
                        new ReferencedDocumentType
                        {
                            ID = new[]{ new IDType
                            {
                                // The order reference falls back to the document's Referenz when
                                // no order number is set.
                                Value = pDok.ZfBestellnummer ?? pDok.Referenz
                            }}
                        }
                    },
                    BuyerReference = new[] { MakeText(pDok.ZfLeitwegId ?? pDok.Name) },
                    BuyerTradeParty = new TradePartyType
                    {
                        Name = MakeText(pDok.KundenBezeichnung),
                        ID = new[] { new IDType { Value = pDok.Kundenreferenz } },
                        PostalTradeAddress = new TradeAddressType
                        {
                            CityName = MakeText(pDok.AdrOrt),
                            CountryID = GetIsoFromCountry(pDok.AdrLand),
                            LineOne = MakeText(pDok.AdrStrasse),
                            LineTwo = MakeText(pDok.AdrPostfach),
                            PostcodeCode = new[] { new CodeType { Value = pDok.AdrPlz } }
                        },
                        SpecifiedTaxRegistration = new[]
                        {
                            new TaxRegistrationType
                            {
                                // The "VA" entry carries the VAT ID and the "FC" entry the tax
                                // number. MakeDokumentFromZugferdInvoice looks them up by these
                                // scheme IDs.
                                ID = new IDType
                                {
                                    Value = pDok.Uid,
                                    schemeID = "VA"
                                }
                            },
                            new TaxRegistrationType
                            {
                                ID = new IDType
                                {
                                    Value = pDok.Steuernummer,
                                    schemeID = "FC"
                                }
                            }
                        },
                        DefinedTradeContact = new[]
                        {
                            new TradeContactType()
                        }
                    },
                    SellerTradeParty = new TradePartyType
                    {
                        Name = MakeText(pDok.ZfName),
                        ID = new[] { new IDType { Value = pDok.KundeFeld5 ?? pDok.ZfLieferantennummer } }, // eigene Lieferantennummer
                        PostalTradeAddress = new TradeAddressType
                        {
                            CityName = MakeText(pDok.ZfOrt),
                            CountryID = GetIsoFromCountry(pDok.ZfLand),
                            LineOne = MakeText(pDok.ZfAnschrift),
                            LineTwo = MakeText(pDok.ZfPostfach),
                            PostcodeCode = new[] { new CodeType { Value = pDok.ZfPlz } }
                        },
                        SpecifiedTaxRegistration = new[]
                        {
                            new TaxRegistrationType
                            {
                                // The seller registrations use the same two scheme IDs, filled
                                // from the document's Zf company fields.
                                ID = new IDType
                                {
                                    Value = pDok.ZfUid,
                                    schemeID = "VA"
                                }
                            },
                            new TaxRegistrationType
                            {
                                ID = new IDType
                                {
                                    Value = pDok.ZfSteuernummer,
                                    schemeID = "FC"
                                }
                            }
                        }
                    }
                 }
            };

            // The agreement is fetched back so the optional contact fields can be added after
            // construction.
            lSupplyChainTradeAgreement =
            lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeAgreement?
                .FirstOrDefault();

            // Null parts concatenate as empty strings, so a document without any name parts yields
            // exactly three semicolons. MakeDokumentFromZugferdInvoice splits this string back on
            // ';'.
            lAnrede = pDok.Anrede + ";" + pDok.Titel + ";" + pDok.Vorname + ";" + pDok.Nachname;
            // Only a string with at least one non-empty part is written, so a blank contact stays
            // without a person name.
            if (lAnrede != ";;;")
            {
                lSupplyChainTradeAgreement.BuyerTradeParty.DefinedTradeContact[0].PersonName = MakeText(lAnrede); // "Ansprechpartner"
            }

            // The company goes into the contact's department name, which is where the reader takes
            // Firma from.
            if (!string.IsNullOrWhiteSpace(pDok.Firma))
            {
                lSupplyChainTradeAgreement.BuyerTradeParty.DefinedTradeContact[0].DepartmentName = MakeText(pDok.Firma);
            }

            #endregion

            #region Deliver and Dates

            // The delivery date falls back to the document date when no service date is set.
            lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeDelivery =
                new SupplyChainTradeDeliveryType
                {
                    // Leistungsdatum
                    ActualDeliverySupplyChainEvent = new[]
                    {
                        MakeZugferdDateTime(pDok.Leistungsdatum ?? pDok.Datum)
                    },
                    ShipToTradeParty = new TradePartyType
                    {
                        ID = new[] { new IDType
                            {
                                // KundeFeld6 and KundeFeld4 are written here and read back into
                                // the same fields by MakeDokumentFromZugferdInvoice.
                                Value =  pDok.KundeFeld6
                            } },
                        Name = MakeText(pDok.Firma),
                        GlobalID = new[] { new IDType
                        {
                            // The global ID is always tagged with this fixed scheme ID, even when
                            // KundeFeld4 is null.
                            Value =  pDok.KundeFeld4,
                            schemeID = "0088"
                        } },
                    }
                };

            lSupplyChainTradeDelivery =
                lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeDelivery;

            // The ship-to address is added only for documents marked as having a separate delivery
            // address; otherwise the ship-to party has IDs and a name but no address.
            if (pDok.LiefIstAdr == true)
            {
                lSupplyChainTradeDelivery.ShipToTradeParty.PostalTradeAddress = new TradeAddressType
                {
                    CityName = MakeText(pDok.LiefOrt),
                    CountryID = GetIsoFromCountry(pDok.LiefLand),
                    LineOne = MakeText(pDok.LiefStrasse),
                    LineTwo = MakeText(pDok.LiefPostfach),
                    PostcodeCode = new[] { new CodeType { Value = pDok.LiefPlz } }
                };
            }

            #endregion

            #region Uststeuer

            // One tax entry is written per UStItem, all with type "VAT" and category "S".
            lTaxList = new List<TradeTaxType>();

            // The tax list is rebuilt here, so the entries below match the current positions
            // rather than a stale list.
            pDok.CalcUStItemList(false);
            foreach (UStItem lU in pDok.UStItemList)
            {
                // Fractions are turned into whole percentages: a Prozent of 0.19 is written as 19,
                // and the reader divides by 100 again.
                lTaxList.Add(new TradeTaxType
                {
                    BasisAmount = GetAmount(lU.Netto),  // UST-Relevanter Gesamtbetrag
                    LineTotalBasisAmount = GetAmount(lU.Netto), // BG-22 Summe der Rechnungspositionsbeträge auf USt. Kategoriebasis in Summe

                    ApplicablePercent = new PercentType {Value = lU.Prozent * lPercentMul},
                    TypeCode = new TaxTypeCodeType { Value = "VAT" },
                    CalculatedAmount = GetAmount(lU.Betrag),
                    CategoryCode = new TaxCategoryCodeType
                    {
                        Value = "S"
                    }
                });
            }

            // The settlement always has one payment means, filled from the Zf bank fields, and the
            // currency from CurrencyIdK.
            lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeSettlement =
                new SupplyChainTradeSettlementType
                {
                    ApplicableTradeTax = lTaxList.ToArray(),
                    InvoiceCurrencyCode = new CodeType { Value = CurrencyIdK },
                    PaymentReference = MakeTextArr(pDok.Referenz),
                    SpecifiedTradeSettlementPaymentMeans = new[]
                    {
                        new TradeSettlementPaymentMeansType
                        {
                            // The payment type code is passed through as stored on the document.
                            TypeCode = new PaymentMeansCodeType { Value = pDok.ZfZahlungTyp },
                            PayeeSpecifiedCreditorFinancialInstitution = new CreditorFinancialInstitutionType
                            {
                                Name = MakeText(pDok.ZfBankName),
                                BICID = new IDType {Value = pDok.ZfBic}
                            },
                            PayeePartyCreditorFinancialAccount = new CreditorFinancialAccountType
                            {
                                AccountName = MakeText(pDok.ZfKontoInhaber),
                                IBANID = new IDType {Value = pDok.ZfIban}
                            }
                        }
                    },
                    SpecifiedTradeSettlementMonetarySummation = new TradeSettlementMonetarySummationType
                    {
                        LineTotalAmount = GetAmount(pDok.Netto),
                        ChargeTotalAmount = GetAmount(pDok.OffenerBetrag),
                        AllowanceTotalAmount = GetAmount(pDok.Brutto),
                        TaxBasisTotalAmount = GetAmount(pDok.Netto),
                        TaxTotalAmount = GetAmount(pDok.Ust),
                        GrandTotalAmount = GetAmount(pDok.Brutto),
                    }
                };
            #endregion

            #region Positions

            // One line item is written per position, in PositionList order.
            lSupplyChainTradeLineItem = new List<SupplyChainTradeLineItemType>();

            // Each line item carries product text, an optional product reference, a line ID, a
            // line total with tax rate, gross and net unit prices, and the billed quantity.
            foreach (Position lPos in pDok.PositionList)
            {
                var lSupplyChainTradeLine = new SupplyChainTradeLineItemType
                {
                    SpecifiedTradeProduct = new TradeProductType
                    {
                        Name = MakeTextArr(lPos.Name),
                        Description = MakeTextArr(lPos.Beschreibung)
                    },
                };

                // A product reference is written only for positions linked to a product. Free-text
                // positions have none.
                if (lPos.ProduktMem != null)
                {
                    // The article number is preferred, and the barcode is used when no article
                    // number is set.
                    var lNr = lPos.ProduktMem.Artikelnummer ?? lPos.ProduktMem.Barcode;
                    var lTradeProduct = lSupplyChainTradeLine.SpecifiedTradeProduct;
                    {
                        lTradeProduct.IncludedReferencedProduct = new[]
                        {
                            new ReferencedProductType
                            {
                                GlobalID = new[]{new IDType
                                {
                                    Value = lNr
                                }},
                                UnitQuantity = new[]{new QuantityType
                                {
                                    // A position without a quantity is written as quantity 1, here
                                    // and in the billed quantity below.
                                    Value = lPos.Menge ?? 1
                                }}
                            }
                        };
                    }
                }

                // The line ID is the position's Index as text, which the reader parses back into
                // Index.
                lSupplyChainTradeLine.AssociatedDocumentLineDocument = new DocumentLineDocumentType
                {
                    LineID = new IDType
                    {
                        Value = lPos.Index.ToString()
                    }
                };

                // The line tax rate is converted to a percentage and rounded: 0.07 becomes 7.
                lSupplyChainTradeLine.SpecifiedSupplyChainTradeSettlement = new SupplyChainTradeSettlementType
                {
                    SpecifiedTradeSettlementMonetarySummation = new TradeSettlementMonetarySummationType
                    {
                        LineTotalAmount = GetAmount(lPos.NettoGesamt),
                    },
                    ApplicableTradeTax = new[] {
                        new TradeTaxType{
                        TypeCode = new TaxTypeCodeType { Value = "VAT" },
                        ApplicablePercent = new PercentType { Value = (lPos.Ustprozent * lPercentMul).GetRounded2() },
                        CategoryCode = new TaxCategoryCodeType
                        {
                            Value = "S"
                        }
                        }}
                };

                // The gross price holds the undiscounted unit price (Netto) and the net price
                // holds NettoRabattiert. The reader derives the discount from the ratio of the
                // two.
                lSupplyChainTradeLine.SpecifiedSupplyChainTradeAgreement = new SupplyChainTradeAgreementType
                {
                    GrossPriceProductTradePrice = new[]
                    {
                        new TradePriceType
                        {
                            // Unit prices use the AmountType4 variant, while all totals use
                            // AmountType.
                            ChargeAmount = GetAmount4(lPos.Netto.GetRounded2())
                        }
                    },
                    NetPriceProductTradePrice = new[]
                    {
                        new TradePriceType
                        {
                            ChargeAmount = GetAmount4(lPos.NettoRabattiert.GetRounded2())
                        }
                    }
                };

                // No basis quantity is written on the net price, so when this program reads its
                // own XML it keeps the billed quantity unchanged.
                lSupplyChainTradeLine.SpecifiedSupplyChainTradeDelivery = new SupplyChainTradeDeliveryType
                {
                    BilledQuantity = new QuantityType
                    {
                        Value = lPos.Menge ?? 1,
                        unitCode = ZugferdHelperV232.MapEinheitToUnitCode(lPos.Einheit)
                    }
                };

                lSupplyChainTradeLineItem.Add(lSupplyChainTradeLine);
            }

            // The list is converted to an array only after all positions have been added, because
            // the serializer type expects arrays.
            lCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction.IncludedSupplyChainTradeLineItem = lSupplyChainTradeLineItem.ToArray();

            return lCrossIndustryInvoice;
            #endregion
        }

        /// <summary>
        /// Maps the internal document type to a document type code. Types not listed give null, as
        /// does a null input.
        /// </summary>
        public static DocumentCodeType GetDokumentMappedType(int? pDokTyp)
        {
            DocumentCodeType lResult = null;

            // A null type is returned as null before the enum cast, which would otherwise fail on
            // a null int.
            if (pDokTyp == null)
                return null;

            switch ((DokumentTyp)pDokTyp)
            {
                case DokumentTyp.Angebot:
                    lResult = new DocumentCodeType { Value = "310" };
                    break;
                // All invoice variants share one code, so the variant is lost on a round trip:
                // GetDokTypeFromDocumentCodeType maps this code back to the plain invoice type.
                case DokumentTyp.Rechnung:
                case DokumentTyp.Rechnung2:
                case DokumentTyp.Rechnung3:
                case DokumentTyp.Rechnung4:
                case DokumentTyp.Rechnung5:
                case DokumentTyp.Rechnung6:
                case DokumentTyp.Rechnung7:
                case DokumentTyp.Rechnung8:
                case DokumentTyp.Rechnung9:
                case DokumentTyp.Rechnung10:
                    lResult = new DocumentCodeType { Value = "380" };
                    break;
                case DokumentTyp.Gutschrift:
                    lResult = new DocumentCodeType { Value = "381" };
                    break;
                case DokumentTyp.Lieferschein:
                    lResult = new DocumentCodeType { Value = "270" };
                    break;
                case DokumentTyp.Bestellung:
                    lResult = new DocumentCodeType { Value = "220" };
                    break;
                case DokumentTyp.Auftragsbestätigung:
                    lResult = new DocumentCodeType { Value = "320" };
                    break;
                case DokumentTyp.Brief:
                    lResult = new DocumentCodeType { Value = "215" };
                    break;
                case DokumentTyp.Wareneingang:
                    lResult = new DocumentCodeType { Value = "632" };
                    break;
                case DokumentTyp.Zahlungserinnerung:
                    lResult = new DocumentCodeType { Value = "450" };
                    break;
                case DokumentTyp.OffenerAuftrag:
                    lResult = new DocumentCodeType { Value = "105" };
                    break;
            }

            return lResult;
        }

        /// <summary>
        /// Inverse of GetDokumentMappedType for the listed codes. A null code object gives null.
        /// </summary>
        private static int? GetDokTypeFromDocumentCodeType(DocumentCodeType pDocumentCodeType)
        {
            if (pDocumentCodeType == null)
                return null;
            switch (pDocumentCodeType.Value)
            {
                case "310":
                    return (int)DokumentTyp.Angebot;
                case "380":
                    return (int)DokumentTyp.Rechnung;
                case "381":
                    return (int)DokumentTyp.Gutschrift;
                case "270":
                    return (int)DokumentTyp.Lieferschein;
                case "220":
                    return (int)DokumentTyp.Bestellung;
                case "320":
                    return (int)DokumentTyp.Auftragsbestätigung;
                case "215":
                    return (int)DokumentTyp.Brief;
                case "632":
                    return (int)DokumentTyp.Wareneingang;
                case "450":
                    return (int)DokumentTyp.Zahlungserinnerung;
                case "105":
                    return (int)DokumentTyp.OffenerAuftrag;
                // Any unrecognized code, including a null value inside a non-null code object, is
                // treated as a plain invoice.
                default:
                    return (int)DokumentTyp.Rechnung;
            }
        }

        /// <summary>
        /// Wraps a nullable amount as a one-element array in CurrencyIdK. A null amount still
        /// produces an element, with whatever value GetRounded2 returns for null.
        /// </summary>
        private static AmountType[] GetAmount(decimal? pValue)
        {
            return new[] {new AmountType
                {
                    currencyID = CurrencyIdK,
                    Value = Math.Round(pValue.GetRounded2(), 18 /*Stellen siehe MaximumDigits18*/)
                } };
        }

        /// <summary>
        /// Same as GetAmount but produces the AmountType4 variant that the price elements require.
        /// </summary>
        private static AmountType4[] GetAmount4(decimal? pValue)
        {
            return new[] {new AmountType4
                {
                    currencyID = CurrencyIdK,
                    Value = Math.Round(pValue.GetRounded2(), 18 /*Stellen siehe MaximumDigits18*/)
                } };
        }

        /// <summary>
        /// Looks up the two-letter code for a German country name. Both a blank name and a name the
        /// lookup cannot resolve fall back to "DE".
        /// </summary>
        public static CountryIDType GetIsoFromCountry(string pAdrLand)
        {
            var lResult = new CountryIDType { Value = "DE" };

            if (!string.IsNullOrWhiteSpace(pAdrLand))
            {
                var lIso2 = IsoCodeHelper.GetISO2FromCountryGermanLang(pAdrLand);
                if (!string.IsNullOrEmpty(lIso2))
                {
                    lResult = new CountryIDType { Value = lIso2 };
                }
            }

            return lResult;
        }

        /// <summary>
        /// Parses the date string of a date element. A missing element or item gives null.
        /// </summary>
        private static DateTime? MakeDateTimeFromZugferd(MakeDateTime pDateTime)
        {
            DateTime? lResult = null;

            if (pDateTime?.Item != null)
            {
                string lString = pDateTime?.Item.Value;
                // ParseExact accepts only exactly eight digits in year-month-day order. Any other
                // form, for example one with separators, throws FormatException, which the stream
                // readers wrap.
                lResult = DateTime.ParseExact(lString, "yyyyMMdd", CultureInfo.InvariantCulture);
            }

            return lResult;
        }

        /// <summary>
        /// Writes a date as year, two-digit month and two-digit day with format code "102", the
        /// form that MakeDateTimeFromZugferd parses. The time of day is dropped.
        /// </summary>
        private static MakeDateTime MakeZugferdDateTime(DateTime? pDateTime)
        {
            if (pDateTime != null)
            {
                var lDateTime = new MakeDateTime
                {
                    Item = new DateTimeTypeDateTimeString()
                    {
                        Value = pDateTime.Value.Year.ToString() + pDateTime.Value.Month.ToString("D2") + pDateTime.Value.Day.ToString("D2"),
                        format = "102"
                    }
                };
                return lDateTime;
            }

            return null;
        }

        /// <summary>
        /// Always returns a one-element array, so a null string still yields an element, only with
        /// a null value.
        /// </summary>
        private static TextType[] MakeTextArr(string pString)
        {
            return new[] { MakeText(pString) };
        }
        /// <summary>
        /// A null string gives a TextType with a null value, not a null object, so the element is
        /// still created.
        /// </summary>
        private static TextType MakeText(string pString)
        {
            return new TextType
            {
                Value = pString
            };
        }

        /// <summary>
        /// Copies header, payment, totals, parties, taxes, line items and document-level allowances
        /// from an invoice tree into pResult for display, without building a Dokument. pResult must
        /// not be null, and an invoice without a settlement section fails at the final step, which
        /// reads its allowance charges directly.
        /// </summary>
        public static void MapCIDToZugferdMappedClass(CrossIndustryDocumentType pCrossIndustryInvoice, ZugferdMapped pResult)
        {
            var lMainDocument = pCrossIndustryInvoice?.HeaderExchangedDocument;
            pResult.Datum = MakeDateTimeFromZugferd(lMainDocument?.IssueDateTime);
            pResult.ID = lMainDocument?.ID?.Value;
            pResult.IDSchema = lMainDocument?.ID?.schemeID;
            pResult.IncludeNote = lMainDocument?.IncludedNote?.FirstOrDefault()?.Content?.FirstOrDefault()?.Value;

            // The settlement section feeds payment terms, payment data, totals, taxes and
            // allowances, and its absence leaves those parts empty.
            var lSettlement = pCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement;

            // Only the first payment term is used: its description becomes Zahlungsbedingungen and
            // its due date becomes LeistungsdatumBis.
            if (lSettlement?.SpecifiedTradePaymentTerms != null)
            {
                pResult.Zahlungsbedingungen = lSettlement.SpecifiedTradePaymentTerms?.FirstOrDefault()?.Description?.FirstOrDefault()?.Value;
                pResult.LeistungsdatumBis = MakeDateTimeFromZugferd(lSettlement.SpecifiedTradePaymentTerms?.FirstOrDefault()?.DueMakeDateMakeDateTime);
            }

            var lActualDeliverySupplyChainEvent =
                pCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeDelivery
                    ?.ActualDeliverySupplyChainEvent;
            pResult.Leistungsdatum = MakeDateTimeFromZugferd(lActualDeliverySupplyChainEvent?.FirstOrDefault());

            if (lSettlement != null)
            {
                pResult.Referenz = lSettlement.PaymentReference?.FirstOrDefault()?.Value;

                var lPaymentMeansType = lSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                // Payment type, BIC, account holder and IBAN come from the first payment means
                // only.
                if (lPaymentMeansType != null)
                {
                    var lPaymentMeans = lSettlement.SpecifiedTradeSettlementPaymentMeans?.FirstOrDefault();
                    if (lPaymentMeans != null)
                    {
                        pResult.ZahlungTyp = lPaymentMeans.TypeCode?.Value;
                        pResult.Bic = lPaymentMeans.PayeeSpecifiedCreditorFinancialInstitution?.BICID?.Value;
                        pResult.KontoInhaber = lPaymentMeans.PayeePartyCreditorFinancialAccount?.AccountName?.Value;
                        pResult.Iban = lPaymentMeans.PayeePartyCreditorFinancialAccount?.IBANID?.Value;
                    }
                }
            }

            // All eight totals are copied as they are. Missing ones stay null rather than 0,
            // unlike the tax amounts in MakeDokumentFromZugferdInvoice.
            var lSumResult =
                pCrossIndustryInvoice.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeSettlement
                    ?.SpecifiedTradeSettlementMonetarySummation;

            pResult.TotalPrepaidAmount = lSumResult?.TotalPrepaidAmount?.FirstOrDefault()?.Value;
            pResult.DuePayableAmount = lSumResult?.DuePayableAmount?.FirstOrDefault()?.Value;
            pResult.LineTotalAmount = lSumResult?.LineTotalAmount?.FirstOrDefault()?.Value;
            pResult.ChargeTotalAmount = lSumResult?.ChargeTotalAmount?.FirstOrDefault()?.Value;
            pResult.AllowanceTotalAmount = lSumResult?.AllowanceTotalAmount?.FirstOrDefault()?.Value;
            pResult.TaxBasisTotalAmount = lSumResult?.TaxBasisTotalAmount?.FirstOrDefault()?.Value;
            pResult.TaxTotalAmount = lSumResult?.TaxTotalAmount?.FirstOrDefault()?.Value;
            pResult.GrandTotalAmount = lSumResult?.GrandTotalAmount?.FirstOrDefault()?.Value;

            var lSupplyChainTradeAgreement = pCrossIndustryInvoice?.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeAgreement;

            // Seller and buyer come from the first agreement only, matching
            // MakeDokumentFromZugferdInvoice.
            pResult.Seller = ZugferdMapped.MapToSeller(
                lSupplyChainTradeAgreement?.FirstOrDefault()
                ?.SellerTradeParty);

            // The ship-to party is passed along with the buyer, so the mapped buyer can include
            // the delivery address.
            pResult.Buyer = ZugferdMapped.MapToBuyer(
                lSupplyChainTradeAgreement?.FirstOrDefault()
                    ?.BuyerTradeParty,
                pCrossIndustryInvoice?.SpecifiedSupplyChainTradeTransaction?.ApplicableSupplyChainTradeDelivery?.ShipToTradeParty);

            // The tax breakdown is passed unchanged, and MapToTradeTax handles conversion of each
            // entry.
            pResult.UStList = ZugferdMapped.MapToTradeTax(
                                    pCrossIndustryInvoice?.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeSettlement?.ApplicableTradeTax);

            pResult.Positions = ZugferdMapped.MapPositions(
                pCrossIndustryInvoice?.SpecifiedSupplyChainTradeTransaction?.IncludedSupplyChainTradeLineItem);

            // Document-level allowances and charges are mapped here. This section is never read by
            // MakeDokumentFromZugferdInvoice.
            pResult.DokLevelAllowanceCharge = ZugferdMapped.MapDokLevelAllowanceCharge(
                                    pCrossIndustryInvoice?.SpecifiedSupplyChainTradeTransaction.ApplicableSupplyChainTradeSettlement.SpecifiedTradeAllowanceCharge);
        }
    }


    #endregion
}
