/*
 * Converts stored sales documents into ebInterface 6.1 invoice objects, writes them as XML files,
 * and books parsed invoice XML as expense or other-income entries. On export,
 * MakeEbInterface_Invoice reloads the document by ID and recalculates it. It then assembles the
 * invoice from that reloaded document and from the report model generated from it.
 * WriteEbInterface serializes the result to a file. On import, GenerateAndWriteAusgaben
 * deserializes XML through the string overload of MakeEbInterface_Invoice and creates one booking
 * per tax summary item. If there are no tax items, it creates a single fallback booking instead.
 */
using SelteFen.DAL;
using System;
using System.Linq;

namespace SelteFen.ElRechnung.V6_1
{
    /// <summary>
    /// Stateless helper: every method is static and works only on its arguments and on the global
    /// AppDataSettings.
    /// </summary>
    internal class EbInterfaceV61Helper
    {
        /// <summary>
        /// Marker text that is looked for inside a document's Historie. When it is present, the
        /// exported footer gets a duplicate notice.
        /// </summary>
        internal const string ERBEingebracht = "e6p1 eingebracht";
        /// <summary>
        /// Builds the invoice and serializes it to pFileName, which is created or overwritten. Any
        /// failure, whether from building, serializing or file access, is rethrown wrapped in a new
        /// Exception. That exception names the document and the path and keeps the original as
        /// InnerException.
        /// </summary>
        internal static void WriteEbInterface(Dokument pItem, string pFileName )
        {
            try
            {
                var XmlInvoice = MakeEbInterface_Invoice ( pItem );
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer ( typeof ( InvoiceType ) );
                using ( System.IO.TextWriter xw = new System.IO.StreamWriter ( pFileName ) )
                {
                    xs.Serialize ( xw, XmlInvoice );
                    xw.Close ();
                }
            }
            catch ( Exception xEx )
            {
                throw new Exception ( "Fehlerhaftes Dokument: " + pItem.Name + "\nPfad: " + pFileName + "\n\n", xEx );
            }
        }

        /// <summary>
        /// Builds the complete invoice object graph for one document, or returns null when the
        /// document cannot be found or its report model cannot be generated. pShowException only
        /// controls whether a gross-total mismatch is also shown in a message box.
        /// </summary>
        internal static InvoiceType MakeEbInterface_Invoice ( Dokument pDokument, bool pShowException = false )
        {
            InvoiceType xInvoiceType = null;
            int mwStRate = 100;     // 100 or 1 --- rate in the gemeinsames-xml-interface has to be * 100 (Bsp. 0.2 => 20)

            // Works on the copy in the global document list rather than on pDokument. That copy is
            // recalculated before the report model is generated, so totals, tax items and
            // reductions are current. pDokument itself is used only for title, number, date,
            // status, country, closing text and history.
            var xDok = AppDataSettings.AppData.DokumentList.GetById ( pDokument.ID );
            xDok?.Calc ( false );
            var xReportDokument = xDok?.GenerateReportDokument ( true, true, null, false );

            // xReportDokument is null whenever xDok is null. Returning here is therefore what
            // makes the unguarded xDok accesses below reach only a found document.
            if ( xReportDokument == null )
                return null;

            // InvoiceDate falls back to the current time when the document has no date.
            xInvoiceType = new InvoiceType()
                {
                    GeneratingSystem = "SelteFen",
                    DocumentType = DocumentTypeType.Invoice,
                    ManualProcessing = true,
                    DocumentTitle = pDokument.Betreff,
                    InvoiceCurrency = "EUR",
                    Language = "de",
                    InvoiceNumber = pDokument.Name,
                    InvoiceDate = pDokument.Datum ?? DateTime.Now
                };

            // Only when Status equals 6 does the invoice reference a cancelled original. The
            // document's Referenz is used as that original's number.
            if (pDokument.Status == (int)Konfig.DokumentStatus.Storniert)
                xInvoiceType.CancelledOriginalDocument =
                                    new  CancelledOriginalDocumentType ()
                                    {
                                        InvoiceNumber = pDokument.Referenz
                                    };

            // Biller data comes from the document's Zf fields, not from global settings. Email and
            // Phone are always one-element arrays, even when the field is empty.
            var xBiller =
                new BillerType()
                {
                    VATIdentificationNumber = xDok.ZfUid,
                    InvoiceRecipientsBillerID = xDok.ZfLieferantennummer,
                    Address =
                        new AddressType()
                        {
                            Name = xDok.ZfName,
                            Street = xDok.ZfAnschrift,
                            POBox = xDok.ZfPostfach,
                            Town = xDok.ZfOrt,
                            ZIP = xDok.ZfPlz,
                            Email = new string [] { xDok.ZfEmail },
                            Phone = new string [] { xDok.ZfTelefon },
                            Country =
                                new CountryType ()
                                {
                                    // Bsp.: <CountryCode codeListAgencyName="ISO 3166, Alpha-2 Code">AT</CountryCode>
                                    CountryCode = Konfig.Common.GetCountryCodeTypeForLandString ( xDok.ZfLand )
                                }
                        }
                };
            xInvoiceType.Biller = xBiller;
            xInvoiceType.PaymentMethod =
                    new PaymentMethodType()
                    {
                        Item = new UniversalBankTransactionType()
                        {
                            BeneficiaryAccount = new AccountType[ ]{
                                new AccountType(){ 
                                        IBAN = xDok.ZfIban,
                                        BIC  = xDok.ZfBic,
                                        BankAccountOwner = xDok.ZfName,
                                        BankName = xDok.ZfBankName
                                } 
                            }
                        }
                    };

            // Each field has a fallback chain. The recipient ID is the customer name, or the
            // customer number when the name is blank. OrderID is the customer reference, else the
            // document reference. The reference date is Leistungsdatum, then LeistungsdatumBis,
            // then Datum, then the current time. Description reverses the OrderID order. The
            // recipient country is taken from pDokument.AdrLand, not from the delivery address.
            var xInvoiceRecipient =
                    new InvoiceRecipientType()
                    {
                        BillersInvoiceRecipientID = xReportDokument.Kunde.Name.WhitespaceToNullString() ?? xReportDokument.Kunde.Nummer.ToNullString(),
                        OrderReference = new OrderReferenceType
                        {
                            OrderID = ( xReportDokument.Kunde.Kundenreferenz.WhitespaceToNullString() ) ?? xReportDokument.Dokument.Referenz,
                            ReferenceDate = xReportDokument.Dokument.Leistungsdatum ?? xReportDokument.Dokument.LeistungsdatumBis ?? xReportDokument.Dokument.Datum ?? DateTime.Now,
                            ReferenceDateSpecified = true,
                            Description = ( xReportDokument.Dokument.Referenz.WhitespaceToNullString() ) ?? xReportDokument.Kunde.Kundenreferenz // oder Kundenreferenz der Ausgangsrechung
                        },
                        VATIdentificationNumber = xReportDokument.Kunde.Uid,
                        Address =
                            new AddressType()
                            {
                                Name = xReportDokument.Kunde.Firma.WhitespaceToNullString() ?? xReportDokument.Kunde.TitelName,
                                Street = xReportDokument.Kunde.LiAd.Strasse,
                                POBox = xReportDokument.Kunde.LiAd.Postfach,
                                Town = xReportDokument.Kunde.LiAd.Ort,
                                ZIP = xReportDokument.Kunde.LiAd.Plz,
                                Email = new string [] { xReportDokument.Kunde.Email },
                                Country =
                                    new CountryType ()
                                    {
                                        // Bsp.: <CountryCode codeListAgencyName="ISO 3166, Alpha-2 Code">AT</CountryCode>
                                        CountryCode = Konfig.Common.GetCountryCodeTypeForLandString ( pDokument.AdrLand )
                                    }
                            },
                        Contact =
                            new ContactType()
                            {
                                Salutation = xReportDokument.Kunde.Anrede,
                                Name = xReportDokument.Kunde.TitelName
                            },
                    };

            // The BBG block further down overwrites parts of this recipient, so this assignment
            // must come before it.
            xInvoiceType.InvoiceRecipient = xInvoiceRecipient;

            // Uses the same date chain as the order reference, but without the current-time
            // fallback, so Item stays null when all three dates are missing.
            xInvoiceType.Delivery = new DeliveryType()
            {
                Item =  xReportDokument.Dokument.Leistungsdatum ??
                        xReportDokument.Dokument.LeistungsdatumBis ?? xReportDokument.Dokument.Datum
            };

            // The header is the subject plus the plain text of the Kopftext and Haupttext RTF
            // fields, joined by line breaks.
            DetailsType xDetailsType = new DetailsType()
            {
                HeaderDescription = pDokument.Betreff
                    + Environment.NewLine +  Konfig.RtfHelpers.GetPlainTextFromRtf ( xReportDokument.Kopftext, null )
                    + Environment.NewLine +  Konfig.RtfHelpers.GetPlainTextFromRtf ( xReportDokument.Haupttext, null ),
            };
            // Placeholder replacement runs after the parts are concatenated, so placeholders from
            // every part are resolved in one pass.
            xDetailsType.HeaderDescription = Konfig.Helpers.ReplaceText ( xDetailsType.HeaderDescription, xReportDokument, xReportDokument.Dokument, xReportDokument.Kunde );
            xDetailsType.FooterDescription = Konfig.RtfHelpers.GetPlainTextFromRtf ( xReportDokument.Extratext, null )
                    + Environment.NewLine + Konfig.RtfHelpers.GetPlainTextFromRtf ( pDokument.SchlusstextMem?.TextVal, null );
            xDetailsType.FooterDescription = Konfig.Helpers.ReplaceText ( xDetailsType.FooterDescription, xReportDokument, xReportDokument.Dokument, xReportDokument.Kunde );
            // Historie.Contains throws if Historie is null.
            if ( pDokument.Historie.Contains(ERBEingebracht) )
                xDetailsType.FooterDescription += Environment.NewLine + "Diese Rechnung ist als Duplikat ausgestellt.";

            var xListLineItemType = new System.Collections.Generic.List<ListLineItemType> ();
            // One ListLineItem per article position of the report model. The position index is
            // used both as PositionNumber and as OrderPositionNumber.
            foreach ( var xPos in xReportDokument.ArtikelPositionen )
            {
                // The second description entry falls back from Beschreibung to Name to
                // PositonIndex. With an empty Beschreibung and a name "Beratung", both entries
                // read "Beratung".
                var xItem = new ListLineItemType ()
                {
                    PositionNumber = xPos.Index.ToNullString (),
                    Description = new string [] {
                        xPos.Name,
                        xPos.Beschreibung.WhitespaceToNullString () ?? xPos.Name.WhitespaceToNullString () ?? xPos.PositonIndex
                    },

                    InvoiceRecipientsOrderReference =
                        new OrderReferenceDetailType ()
                        {
                            OrderID = ( xReportDokument.Dokument.Referenz.WhitespaceToNullString () ) ?? xReportDokument.Kunde.Kundenreferenz,
                            OrderPositionNumber = xPos.Index.ToNullString ()
                        },
                };

                // An article number is emitted only when the position references a product and
                // that product still exists.
                if ( xPos.ProduktId != null )
                {
                    var xProdukt = DataAccessLogic.ProduktDataAccess.Get((int)xPos.ProduktId);
                    if ( xProdukt != null )
                        xItem.ArticleNumber = new ArticleNumberType [] 
                        { 
                            new ArticleNumberType()
                            {
                                ArticleNumberType1 = ArticleNumberTypeType.InvoiceRecipientsArticleNumber,
                                ArticleNumberType1Specified = true,
                                Value  = xProdukt?.Artikelnummer
                            }
                        };
                }

                var xUnitType = new UnitType();
                // A blank unit becomes "Stk.", and a missing quantity becomes 1.
                if (string.IsNullOrWhiteSpace(xPos.Einheit))
                    xUnitType.Unit = "Stk.";
                else
                    xUnitType.Unit = xPos.Einheit;
                xUnitType.Value = xPos.Menge ?? 1;
                xItem.Quantity = xUnitType;

                // The unit price keeps 4 decimals, while the amounts below are rounded to 2. A
                // missing price becomes 0.
                xItem.UnitPrice = new UnitPriceType()
                {
                    Value = Konfig.Helpers.RoundTo4Decimal(xPos.NettoPreis) ?? 0,
                    BaseQuantitySpecified = false
                };

                // MwStProzent is stored as a fraction, so scaling by mwStRate turns 0.2 into 20.
                // TaxableAmount and TaxAmount come from the position's own totals, not from the
                // price times quantity.
                xItem.TaxItem = new TaxItemType ()
                {
                    TaxableAmount = Konfig.Helpers.RoundTo2Decimal ( xPos.GesamtNettoBetrag ) ?? 0,
                    TaxPercent = new TaxPercentType ()
                    {
                        Value = Konfig.Helpers.RoundTo2Decimal ( xPos.MwStProzent * mwStRate ) ?? 0,
                        TaxCategoryCode = "S"
                    },
                    TaxAmount = Konfig.Helpers.RoundTo2Decimal ( xPos.GesamtMwStBetrag ) ?? 0,
                    TaxAmountSpecified = true
                };
                // LineItemAmount is recomputed from the already rounded unit price. With price
                // 1.23456 and quantity 3, the rounded price is 1.2346, the product is 3.7038, and
                // the result is 3.70. This can differ by cents from TaxableAmount above.
                xItem.LineItemAmount = Konfig.Helpers.RoundTo2Decimal ( xItem.UnitPrice.Value * xItem.Quantity.Value ) ?? 0;

                xListLineItemType.Add ( xItem );
            }

            // All positions go into a single ItemList.
            xDetailsType.ItemList = new ItemListType[]
            {
                new ItemListType()
                {
                    ListLineItem = xListLineItemType.ToArray()
                }
            };
            xInvoiceType.Details  = xDetailsType;

            var xTax = new TaxType();
            var xTaxItemTypeList = new System.Collections.Generic.List<TaxItemType> ();
            // The tax summary comes from the recalculated document's per-rate list, not from the
            // line items. It therefore already reflects surcharges and reductions.
            foreach ( var xUst in xDok.UStItemList )
            {
                var xItem = new TaxItemType () 
                { 
                    TaxableAmount = Konfig.Helpers.RoundTo2Decimal ( xUst.Netto ) ?? 0,
                    TaxPercent = new TaxPercentType()
                    {
                        Value = Konfig.Helpers.RoundTo2Decimal ( xUst.Prozent * mwStRate ) ?? 0,
                        TaxCategoryCode = "S"
                    },
                    TaxAmount = Konfig.Helpers.RoundTo2Decimal ( xUst.Betrag ) ?? 0,
                    TaxAmountSpecified = true
                };
                xTaxItemTypeList.Add ( xItem );
            }
            xTax.TaxItem = xTaxItemTypeList.ToArray();
            xInvoiceType.Tax = xTax;

            // hier muss eine Zu-Ab-Schlag Aufstellung gemacht werden
            var xReductionAndSurchargeDetailsType = new ReductionAndSurchargeDetailsType ();
            // Items and ItemsElementName are parallel lists. The serializer pairs the entries at
            // the same index, so every branch below adds to both lists together and in the same
            // order.
            var xItems = new System.Collections.Generic.List<ReductionAndSurchargeType> ();
            var xItemElementNames = new System.Collections.Generic.List<ItemsChoiceType1> ();

            // Slots 1 and 3 are percentage-based. The document value is a fraction that is scaled
            // by mwStRate, and the per-rate base is recovered by dividing that rate's amount by
            // it. For example, amount -10 with document value -0.05 gives BaseAmount 200 and
            // Percentage 5.
            foreach ( var xUst in xDok.UStItemList )
            {
                var xZuAbSchlagBetrag1 = xUst.ZuAbSchlagBetrag1;
                if ( xZuAbSchlagBetrag1 != 0 )
                {
                    var xRAS = new ReductionAndSurchargeType
                    { 
                        BaseAmount = Konfig.Helpers.RoundTo2Decimal ( xZuAbSchlagBetrag1 / xDok.ZuAbSchlagBetrag1 ) ?? 0,
                        Percentage = ( xDok.ZuAbSchlagBetrag1 > 0 ? xDok.ZuAbSchlagBetrag1 * mwStRate : -xDok.ZuAbSchlagBetrag1 * mwStRate ).GetRounded2 (),
                        PercentageSpecified = true,
                        TaxItem = new TaxItemType()
                        {
                            TaxPercent = new TaxPercentType()
                            {
                                Value = Konfig.Helpers.RoundTo2Decimal ( xUst.Prozent * mwStRate ) ?? 0,
                                TaxCategoryCode = "S"
                            }
                        },
                    };
                    // The tax item's taxable amount repeats the base, not the surcharge or
                    // reduction amount.
                    xRAS.TaxItem.TaxableAmount = xRAS.BaseAmount;
                    // A positive amount is emitted as a surcharge and a negative one as a
                    // reduction. The percentage is always written as a positive value.
                    xItemElementNames.Add ( xZuAbSchlagBetrag1 > 0 ? ItemsChoiceType1.Surcharge : ItemsChoiceType1.Reduction);
                    xItems.Add ( xRAS );
                }
            }
            // Slots 2 and 4 are fixed amounts. They are emitted once per tax rate with a nonzero
            // amount for that slot.
            foreach ( var xUst in xDok.UStItemList )
            {
                var xZuAbSchlagBetrag2 = xUst.ZuAbSchlagBetrag2;
                if ( xZuAbSchlagBetrag2 != 0 )
                {
                    // The base is always the whole document's article net, whatever the rate.
                    // Amount is the absolute value, so -15 becomes 15, and the sign survives only
                    // in the element name.
                    var xRAS = new ReductionAndSurchargeType
                    {
                        BaseAmount = Konfig.Helpers.RoundTo2Decimal ( xDok.ArtikelNetto ?? 0 ) ?? 0,
                        Amount = Konfig.Helpers.RoundTo2Decimal( xZuAbSchlagBetrag2 > 0 ? xZuAbSchlagBetrag2 : -xZuAbSchlagBetrag2 ) ?? 0,
                        AmountSpecified = true,
                        TaxItem = new TaxItemType()
                        {
                            TaxPercent = new TaxPercentType()
                            {
                                Value = Konfig.Helpers.RoundTo2Decimal ( xUst.Prozent * mwStRate ) ?? 0,
                                TaxCategoryCode = "S"
                            }
                        }
                    };
                    xRAS.TaxItem.TaxableAmount = xRAS.BaseAmount;
                    xItemElementNames.Add ( xZuAbSchlagBetrag2 > 0 ? ItemsChoiceType1.Surcharge : ItemsChoiceType1.Reduction);
                    xItems.Add ( xRAS );
                }
            }
            // Same percentage logic as slot 1, applied to slot 3.
            foreach ( var xUst in xDok.UStItemList )
            {
                var xZuAbSchlagBetrag3 = xUst.ZuAbSchlagBetrag3;
                if ( xZuAbSchlagBetrag3 != 0 )
                {
                    var xRAS = new ReductionAndSurchargeType
                    {
                        BaseAmount = Konfig.Helpers.RoundTo2Decimal ( xZuAbSchlagBetrag3 / xDok.ZuAbSchlagBetrag3 ) ?? 0,
                        Percentage = ( xDok.ZuAbSchlagBetrag3 > 0 ? xDok.ZuAbSchlagBetrag3 * mwStRate : -xDok.ZuAbSchlagBetrag3 * mwStRate ).GetRounded2 (),
                        PercentageSpecified = true,
                        TaxItem = new TaxItemType()
                        {
                            TaxPercent = new TaxPercentType()
                            {
                                Value = Konfig.Helpers.RoundTo2Decimal ( xUst.Prozent * mwStRate ) ?? 0,
                                TaxCategoryCode = "S"
                            }
                        }
                    };
                    xRAS.TaxItem.TaxableAmount = xRAS.BaseAmount;
                    xItemElementNames.Add ( xZuAbSchlagBetrag3 > 0 ? ItemsChoiceType1.Surcharge : ItemsChoiceType1.Reduction);
                    xItems.Add ( xRAS );
                }
            }
            // Same fixed-amount logic as slot 2, applied to slot 4.
            foreach ( var xUst in xDok.UStItemList )
            {
                var xZuAbSchlagBetrag4 = xUst.ZuAbSchlagBetrag4;
                if ( xZuAbSchlagBetrag4 != 0 )
                {
                    var xRAS = new ReductionAndSurchargeType
                    {
                        BaseAmount = Konfig.Helpers.RoundTo2Decimal ( xDok.ArtikelNetto ?? 0 ) ?? 0,
                        Amount = Konfig.Helpers.RoundTo2Decimal( xZuAbSchlagBetrag4 > 0 ? xZuAbSchlagBetrag4 : -xZuAbSchlagBetrag4 ) ?? 0,
                        AmountSpecified = true,
                        TaxItem = new TaxItemType()
                        {
                            TaxPercent = new TaxPercentType()
                            {
                                Value = Konfig.Helpers.RoundTo2Decimal ( xUst.Prozent * mwStRate ) ?? 0,
                                TaxCategoryCode = "S"
                            }
                        }
                    };
                    xRAS.TaxItem.TaxableAmount = xRAS.BaseAmount;
                    xItemElementNames.Add ( xZuAbSchlagBetrag4 > 0 ? ItemsChoiceType1.Surcharge : ItemsChoiceType1.Reduction);
                    xItems.Add ( xRAS );
                }
            }

            // The details object is always attached, with empty arrays when no slot has a nonzero
            // amount.
            xReductionAndSurchargeDetailsType.Items = xItems.ToArray();
            xReductionAndSurchargeDetailsType.ItemsElementName = xItemElementNames.ToArray();
            xInvoiceType.ReductionAndSurchargeDetails = xReductionAndSurchargeDetailsType;

            // The gross total comes from the recalculated document. Prepaid is the sum of recorded
            // payments, and a null sum counts as 0. Payable is their difference; for example,
            // 120.00 gross with 50.00 paid gives 70.00.
            xInvoiceType.TotalGrossAmount = Konfig.Helpers.RoundTo2Decimal ( xDok.Brutto ) ?? 0;
            xInvoiceType.PrepaidAmount = xReportDokument.Zahlungen.Sum ( x => x.Betrag ) ?? 0;
            xInvoiceType.PayableAmount = xInvoiceType.TotalGrossAmount - xInvoiceType.PrepaidAmount;

            // A mismatch with the report model's gross sum is only logged, plus a message box when
            // requested. The invoice is still returned and written.
            if ( xInvoiceType.TotalGrossAmount != xReportDokument.Summen.GesamtBruttoBetrag )
            {
                var xWarningMsg = string.Format ( "totalGrossAmount: {0:n2} <> GesamtBruttoBetrag: {1:n2} bei {2}", 
                            xInvoiceType.TotalGrossAmount,
                            xReportDokument.Summen.GesamtBruttoBetrag,
                            xInvoiceType.DocumentTitle); 
                Konfig.Common.WriteToLogfile ( xWarningMsg, string.Empty );
                if(pShowException)
                    System.Windows.MessageBox.Show ( xWarningMsg );
            }

            // Payment conditions are emitted only when a due date exists.
            if ( xReportDokument.Dokument.Faellig != null )
                xInvoiceType.PaymentConditions =
                    new PaymentConditionsType()
                    {
                        DueDate = xReportDokument.Dokument.Faellig.Value,
                        DueDateSpecified = true
                    };

            // When BBG format is enabled, this block mutates the biller and recipient built above.
            // The customer's Feld5 replaces the recipient ID chosen earlier and is also sent as
            // its Consolidator identification. Feld4 and the configured consolidator ID are added
            // to the biller.
            if ( AppDataSettings.AppSettings.MakeebInterfaceBbgFormat )
            {
                xInvoiceType.Biller.FurtherIdentification = new FurtherIdentificationType []
                {
                    new FurtherIdentificationType()
                    {
                        IdentificationType = "BBG-GZ",
                        Value = xReportDokument.Kunde.Feld4.ToNullString()
                    },
                    new FurtherIdentificationType()
                    {
                        IdentificationType = "Consolidator",
                        Value = AppDataSettings.AppSettings.ConsolidatorsBillerID
                    }
                };

                xInvoiceType.InvoiceRecipient.BillersInvoiceRecipientID = xReportDokument.Kunde.Feld5.ToNullString();
                xInvoiceType.InvoiceRecipient.FurtherIdentification = new FurtherIdentificationType [] {
                    new FurtherIdentificationType()
                    {
                        IdentificationType = "Consolidator",
                        Value = xReportDokument.Kunde.Feld5.ToNullString()
                    }
                };
            }

            return xInvoiceType;
        }


        /// <summary>
        /// Parses pXml and books one entry per tax summary item, with the tax rate stored as a
        /// fraction, so 20 becomes 0.2. If the XML cannot be parsed or has no tax items, a single
        /// zero-amount entry at the default tax rate is booked instead. Every entry stores only the
        /// file name of pPfad.
        /// </summary>
        internal static void GenerateAndWriteAusgaben( string pXml, string pKonto, string pKategorie, Konfig.BuchungTyp pTyp, string pPfad )
        {
            var xInvoiceType = MakeEbInterface_Invoice ( pXml );

            // A null result from the parse, a missing Tax element and a missing TaxItem array all
            // lead to the fallback branch.
            if ( xInvoiceType?.Tax?.TaxItem != null )
            {
                foreach ( var xTaxItem in xInvoiceType.Tax.TaxItem )
                {
                    // The type pattern also skips null array entries.
                    if ( xTaxItem is TaxItemType xUst )
                    {
                        var xBuchung = new Buchung ()
                        {
                            Netto = xUst.TaxableAmount,
                            Ust = ( xUst.TaxPercent.Value / 100 ),
                            UstBetrag = xUst.TaxAmount,
                            Datum = DateTime.Now,
                            BelegDatum = xInvoiceType.InvoiceDate,
                            Beleg = xInvoiceType.InvoiceNumber,
                            Text = ( xInvoiceType.DocumentTitle
                                + " - " + xInvoiceType.Biller.Address?.Name ).CleanUp ( 0 ),
                            Typ = (int)pTyp,
                            Konto = pKonto,
                            GKonto = pKategorie,
                            BelegDateiname = System.IO.Path.GetFileName ( pPfad )
                        };

                        if ( pTyp == Konfig.BuchungTyp.SonstigeEinnahme )
                            xBuchung.Text = ( xInvoiceType.DocumentTitle
                                + " - " + xInvoiceType.InvoiceRecipient.Address?.Name ).CleanUp ( 0 );

                        BuchungDal.Create ( xBuchung, true );
                    }
                }

            }
            else
            {
                // The fallback entry has no amounts, so every value has to be entered manually
                // afterwards.
                var xBuchung = new Buchung ()
                {
                    Netto = 0,
                    Ust = AppDataSettings.AppSettings.StandardUst,
                    UstBetrag = 0,
                    Datum = DateTime.Now,
                    Typ = (int)pTyp,
                    Konto = pKonto,
                    GKonto = pKategorie,
                    BelegDateiname = System.IO.Path.GetFileName ( pPfad )
                };
                // Invoice details are filled in only when the XML was parsed but lacked tax items.
                if ( xInvoiceType != null )
                {
                    xBuchung.BelegDatum = xInvoiceType.InvoiceDate;
                    xBuchung.Beleg = xInvoiceType.InvoiceNumber;
                    xBuchung.Text = ( xInvoiceType.DocumentTitle
                        + ", " + xInvoiceType.Biller.Address.Name
                        + ", " + xInvoiceType.Biller.Address.ZIP
                        + " " + xInvoiceType.Biller.Address.Town ).CleanUp ( 0 );
                }

                BuchungDal.Create ( xBuchung, true );
            }            
        }

        /// <summary>
        /// Returns null for blank input and for any deserialization error. Callers therefore cannot
        /// tell malformed XML apart from missing input.
        /// </summary>
        internal static InvoiceType MakeEbInterface_Invoice(string pEbInterfaceXml)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(pEbInterfaceXml))
                    return null;

                System.Xml.Serialization.XmlSerializer xmlSerializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(InvoiceType));

                System.IO.TextReader reader = new System.IO.StringReader(pEbInterfaceXml);
                var invoice = (InvoiceType)xmlSerializer.Deserialize(reader);
                reader.Close();
                return invoice;
            }
            catch
            {
                return null;
            }
        }
    }
}
