/*
 * Reads invoice data from a PDF's embedded XML attachment or from a standalone XML file, trying
 * both the older CID schema and the newer CII schema. The result is either a neutral mapped object
 * or a Dokument. CreateDokumentsFromZugferd picks the reader for each file and stamps the change
 * time. CheckCustomerAndAdd and the two position methods then work on an already-read Dokument:
 * they link it to customers and products, or create them. Creating a customer or product consumes
 * and advances the shared running numbers in the app settings, and the customer lookup reads the
 * global customer list.
 */
using DevExpress.Pdf;
using SelteFen;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Zugferd;
using SelteFen.Zugferd.Zugferd1;
using SelteFen.Zugferd.Zugferd232;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SelteFen.Zugferd
{
    public class ZugferdCommonBLL
    {
        public const string TextSchemaAAIGeneralInformation = "AAI";

        /// <summary>
        /// Both attachment kinds are mapped into the same ZugferdMapped instance, the older one
        /// first. If both are present, the newer mapping runs over the same object and its
        /// guideline replaces the version.
        /// </summary>
        internal static ZugferdMapped ReadZugferdFromPdfAndMap(string pFileName, out string pZugferdVersion, bool pSwitchBuyerAndSeller = false)
        {
            ZugferdMapped vZugferdMapped = new ZugferdMapped();
            pZugferdVersion = null;
            try
            {
                using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
                {
                    // Load a PDF document.
                    processor.LoadDocument(pFileName);

                    //get attachments:
                    var vFiles = processor.Document.FileAttachments;

                    // This is an exact, case-sensitive name match. A file with this name also
                    // matches the case-insensitive search below, so it is skipped there once the
                    // older reader has read it.
                    var vZugferdCIDFile = vFiles.FirstOrDefault(pX => pX.FileName == "ZUGFeRD-invoice.xml");
                    if (vZugferdCIDFile != null)
                    {

                        try
                        {
                            string vGuideline;
                            var vCID = SelteFen.Zugferd.Zugferd1.ZugferdHelperV1.ReadZugferdCIDFromStream(vZugferdCIDFile.Data, out vGuideline);
                            SelteFen.Zugferd.Zugferd1.ZugferdHelperV1.MapCIDToZugferdMappedClass(vCID, vZugferdMapped);
                            pZugferdVersion = vGuideline;
                        }
                        catch (Exception pEx)
                        {
                            // When the attachment really holds a CrossIndustryInvoice, the older
                            // reader fails and the message two inner exceptions deep names that
                            // element. Only that failure is swallowed, so the newer reader below
                            // can read the same attachment. Any other failure is rethrown and
                            // wrapped by the outer catch.
                            var vActExMessage = pEx.InnerException?.InnerException?.Message;


                            if (string.IsNullOrWhiteSpace(vActExMessage) || vActExMessage.Contains("<CrossIndustryInvoice ") == false) { throw; }
                            vZugferdCIDFile = null;
                        }
                    }

                    // Attachments with a null name are skipped. The match ignores case, so
                    // "Invoice_XRechnung.xml" becomes "invoice_xrechnung.xml" and matches through
                    // the ending check.
                    var vZugferdCIIFile = vFiles.FirstOrDefault(pX => pX != vZugferdCIDFile && pX.FileName != null ? (
                        pX.FileName.ToLower() == "zugferd-invoice.xml"
                        || pX.FileName.ToLower() == "factur-x.xml"
                        || pX.FileName.ToLower().EndsWith("xrechnung.xml")) : false);

                    if (vZugferdCIIFile != null)
                    {
                        string vGuideline;
                        var vCII = SelteFen.Zugferd.Zugferd232.ZugferdHelperV232.ReadZugferdCIIFromStream(vZugferdCIIFile.Data, out vGuideline);
                        SelteFen.Zugferd.Zugferd232.ZugferdHelperV232.MapCIIToZugferdMappedClassZf23(vCII, vZugferdMapped);
                        pZugferdVersion = vGuideline;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the rethrown ones, reaches the caller as this exception
                // with the file name. The original exception is kept as the inner one.
                throw new Exception("Fehlerhaftes Xml bei Pdf: " + pFileName + "\n\n", ex);
            }
            // The version stays null when no attachment matched. In that case null is returned
            // rather than an empty mapped object.
            return pZugferdVersion == null ? null : vZugferdMapped;
        }
        /// <summary>
        /// Uses the same attachment lookup but builds a Dokument directly. The buyer/seller switch
        /// reaches only the newer reader. A PDF without a matching attachment yields null.
        /// </summary>
        internal static Dokument ReadZugferdFromPdf(string pFileName, out string pZugferdVersion, bool pSwitchBuyerAndSeller = false)
        {
            Dokument vDok = null;
            pZugferdVersion = null;
            try
            {
                using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
                {
                    // Load a PDF document.
                    processor.LoadDocument(pFileName);

                    //get zugferd CID attachment
                    var vFiles = processor.Document.FileAttachments;
                    var vZugferdCIDFile = vFiles.FirstOrDefault(pX => pX.FileName == "ZUGFeRD-invoice.xml");
                    if (vZugferdCIDFile != null)
                    {
                        try
                        {
                            string vGuideline;
                            vDok = SelteFen.Zugferd.Zugferd1.ZugferdHelperV1.ReadZugferdFromStream(vZugferdCIDFile.Data, out vGuideline);
                            pZugferdVersion = vGuideline;
                        }
                        catch (Exception pEx)
                        {
                            var vActExMessage = pEx.InnerException?.InnerException?.Message;


                            if (string.IsNullOrWhiteSpace(vActExMessage) || vActExMessage.Contains("<CrossIndustryInvoice ") == false) { throw; }
                            vZugferdCIDFile = null;
                        }
                    }

                    //FacturX attachment
                    var vZugferdCIIFile = vFiles.FirstOrDefault(pX => pX != vZugferdCIDFile && pX.FileName != null ? (
                        pX.FileName.ToLower() == "zugferd-invoice.xml"
                        || pX.FileName.ToLower() == "factur-x.xml"
                        || pX.FileName.ToLower().EndsWith("xrechnung.xml")) : false);
                    if (vZugferdCIIFile != null)
                    {
                        string vGuideline;
                        // This replaces any Dokument built from the older attachment above, so the
                        // newer format wins when both are present.
                        vDok = SelteFen.Zugferd.Zugferd232.ZugferdHelperV232.ReadZugferdFromStream(vZugferdCIIFile.Data, out vGuideline, pSwitchBuyerAndSeller);
                        pZugferdVersion = vGuideline;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehlerhaftes Xml bei Pdf: " + pFileName + "\n\n", ex);
            }
            return vDok;
        }
        /// <summary>
        /// Tries the newer schema first. Any failure, whether in deserializing or in mapping, falls
        /// back to the older schema. Only when that also fails is the error wrapped, and it then
        /// carries the older-schema exception, not the first one.
        /// </summary>
        internal static ZugferdMapped ReadZugferdFromXmlAndMap(string pFileName)
        {
            ZugferdMapped vZugferdMapped = new ZugferdMapped();
            try
            {
                try
                {
                    using (StreamReader reader = new StreamReader(pFileName))
                    {
                        var vCiiSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SelteFen.Zugferd.Zugferd232.CrossIndustryInvoiceType));
                        var vCII = (SelteFen.Zugferd.Zugferd232.CrossIndustryInvoiceType)vCiiSerializer.Deserialize(reader);
                        SelteFen.Zugferd.Zugferd232.ZugferdHelperV232.MapCIIToZugferdMappedClassZf23(vCII, vZugferdMapped);
                    }
                }
                catch (Exception)
                {
                    // A fresh reader is opened because the failed attempt already consumed and
                    // disposed the first one.
                    using (StreamReader reader = new StreamReader(pFileName))
                    {
                        var vCidSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SelteFen.Zugferd.Zugferd1.CrossIndustryDocumentType));
                        var vCID = (SelteFen.Zugferd.Zugferd1.CrossIndustryDocumentType)vCidSerializer.Deserialize(reader);
                        SelteFen.Zugferd.Zugferd1.ZugferdHelperV1.MapCIDToZugferdMappedClass(vCID, vZugferdMapped);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehlerhaftes Xml: " + pFileName + "\n\n", ex);
            }

            return vZugferdMapped;
        }
        /// <summary>
        /// Uses the same newer-then-older fallback, but builds a Dokument. The switch flag reaches
        /// only the newer path; the older path never receives it.
        /// </summary>
        internal static Dokument ReadZugferdFromXml(string pFileName, bool pSwitchSellerAndBuyer = false)
        {
            Dokument vDok;
            try
            {
                try
                {
                    using (StreamReader reader = new StreamReader(pFileName))
                    {
                        var vCiiSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SelteFen.Zugferd.Zugferd232.CrossIndustryInvoiceType));
                        var vCII = (SelteFen.Zugferd.Zugferd232.CrossIndustryInvoiceType)vCiiSerializer.Deserialize(reader);
                        vDok = SelteFen.Zugferd.Zugferd232.ZugferdHelperV232.MakeDokument(vCII, pSwitchSellerAndBuyer);
                    }
                }
                catch (Exception)
                {
                    using (StreamReader reader = new StreamReader(pFileName))
                    {
                        var vCidSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SelteFen.Zugferd.Zugferd1.CrossIndustryDocumentType));
                        var vCID = (SelteFen.Zugferd.Zugferd1.CrossIndustryDocumentType)vCidSerializer.Deserialize(reader);
                        vDok = SelteFen.Zugferd.Zugferd1.ZugferdHelperV1.MakeDokumentFromZugferdInvoice(vCID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehlerhaftes Xml: " + pFileName + "\n\n", ex);
            }

            return vDok;
        }

        /// <summary>
        /// Files are processed one after another with no catch. The first file whose reader throws
        /// aborts the whole batch, and no list is returned.
        /// </summary>
        public static List<Dokument> CreateDokumentsFromZugferd(string[] pImportFileNames)
        {
            var vDoks = new List<Dokument>();

            foreach (var vImportFileName in pImportFileNames)
            {
                Dokument vDok = null;
                // The ending is compared in lower case, so "Invoice.PDF" takes the PDF path. Names
                // ending in neither pdf nor xml are skipped, and so are files that yield no
                // Dokument.
                if (vImportFileName.ToLower().EndsWith("pdf"))
                {
                    string vGuideline;
                    vDok = ReadZugferdFromPdf(vImportFileName, out vGuideline);
                }
                else if (vImportFileName.ToLower().EndsWith("xml"))
                {
                    vDok = ReadZugferdFromXml(vImportFileName);
                }

                if (vDok != null)
                {
                    // Only documents that were actually read get the current time as their change
                    // stamp.
                    vDok.LastDateChanged = DateTime.Now;
                    vDoks.Add(vDok);
                }
            }

            return vDoks;
        }

        /// <summary>
        /// Sets pDok.KundeID to a matched or newly created customer. With
        /// importVerkäuferLieferanten it uses the seller fields (Zf…) and creates the entry as a
        /// Lieferant. Otherwise it uses the document's own buyer fields. When nothing matches and
        /// importCustomers is false, KundeID keeps its previous value.
        /// </summary>
        public static void CheckCustomerAndAdd(Dokument pDok, bool importCustomers = true, bool importVerkäuferLieferanten = false)
        {
            if (pDok != null)
            {
                Kunde vKunToSearch = null;
                // The tax id is tried first. A null id skips straight to the name search.
                string vUid = importVerkäuferLieferanten ? pDok?.ZfUid : pDok?.Uid;
                if (vUid != null)
                    vKunToSearch = SelteFen.AppDataSettings.AppData.KundeList.FirstOrDefault(pX => pX.Uid == vUid);
                // The name search runs only when the tax id found nothing.
                if (vKunToSearch == null)
                {
                    // Supplier mode needs a candidate whose FirmaName or Vorname contains
                    // ZfName. For example, ZfName "Alpha" matches FirmaName "Alpha Ltd".
                    // Buyer mode needs either an exact FirmaName match or an exact match on both
                    // Vorname and Nachname.
                    if (importVerkäuferLieferanten)
                    {
                        var vNameZugferd = pDok.ZfName;
                        if (!string.IsNullOrWhiteSpace(vNameZugferd))
                            vKunToSearch = SelteFen.AppDataSettings.AppData.KundeList.FirstOrDefault(pX => pX.FirmaName != null && pX.FirmaName.Contains(vNameZugferd) || pX.Vorname != null && pX.Vorname.Contains(vNameZugferd));
                    }
                    else
                        vKunToSearch = SelteFen.AppDataSettings.AppData.KundeList.FirstOrDefault(pX => pDok.FirmaName != null && pX.FirmaName == pDok.FirmaName || pDok.Nachname != null && pDok.Vorname != null && pX.Nachname == pDok.Nachname && pX.Vorname == pDok.Vorname);
                }

                if (vKunToSearch != null)
                {
                    pDok.KundeID = vKunToSearch.ID;
                }
                else if(importCustomers)
                {
                    //new Customer:
                    if (importVerkäuferLieferanten)
                    {
                        // Takes the current number and advances the setting in one expression.
                        // With Kundennummer at 1000, the setting becomes 1001 and the new customer
                        // gets 1000. The same pattern is used in buyer mode below.
                        var vKundenNr = (SelteFen.AppDataSettings.AppSettings.Kundennummer += 1) - 1;
                        Kunde vNewKund = SelteFen.DAL.KundeDal.CreateDefault(vKundenNr);
                        vNewKund.Uid = pDok.ZfUid;
                        vNewKund.Firma = pDok.ZfName;
                        vNewKund.AdrOrt = pDok.ZfOrt;
                        vNewKund.AdrLand = pDok.ZfLand;
                        vNewKund.AdrStrasse = pDok.ZfAnschrift;
                        vNewKund.AdrPostfach = pDok.ZfPostfach;
                        vNewKund.Steuernummer = pDok.ZfSteuernummer;
                        vNewKund.Bic = pDok.ZfBic;
                        vNewKund.Email = pDok.ZfEmail;
                        vNewKund.Email2 = pDok.ZfElectronicAddress;
                        vNewKund.Iban = pDok.ZfIban;
                        vNewKund.Telefon = pDok.ZfTelefon;
                        // The seller is stored with the Lieferant type name as text. Bank, contact
                        // and global-id data are copied from the document.
                        vNewKund.Typ = SelteFen.DAL.KundeTyp.Lieferant.ToString();
                        vNewKund.GlobalID = pDok.ZfGlobalID;
                        vNewKund.GlobalIDSchema = pDok.ZfGlobalIDSchema;
                        vNewKund.ZfID = pDok.KundeZfID;
                        SelteFen.DAL.KundeDal.Insert(vNewKund, null);
                        pDok.KundeID = vNewKund.ID;
                    }
                    else
                    {
                        // Buyer mode copies only the name, address and tax fields. Bank, contact
                        // and type stay as CreateDefault set them.
                        var vKundenNr = (SelteFen.AppDataSettings.AppSettings.Kundennummer += 1) - 1;
                        Kunde vNewKund = SelteFen.DAL.KundeDal.CreateDefault(vKundenNr);
                        vNewKund.Uid = pDok.Uid;
                        vNewKund.Vorname = pDok.Vorname;
                        vNewKund.Nachname = pDok.Nachname;
                        vNewKund.Firma = pDok.Firma;
                        vNewKund.AdrOrt = pDok.AdrOrt;
                        vNewKund.AdrLand = pDok.AdrLand;
                        vNewKund.AdrStrasse = pDok.AdrStrasse;
                        vNewKund.AdrPostfach = pDok.AdrPostfach;
                        vNewKund.Steuernummer = pDok.Steuernummer;
                        SelteFen.DAL.KundeDal.Insert(vNewKund, null);
                        pDok.KundeID = vNewKund.ID;
                    }                    
                }
            }
        }

        /// <summary>
        /// Links each position to an existing product and never creates one. A non-empty Feld8 is
        /// matched against article number or barcode; otherwise the exact name is used. Each lookup
        /// runs on a worker thread and is awaited before the next. Null positions and positions
        /// without a match keep their ProduktID.
        /// </summary>
        public static async Task SetPositionsProdukt(Dokument pCurrentDok)
        {
            foreach (var vPosition in pCurrentDok.Position)
            {
                Produkt vProd = null;
                if (vPosition != null)
                {
                    var vCurrentDokFeld8 = vPosition.Feld8;
                    await Task.Run(() =>
                    {
                        if (!string.IsNullOrEmpty(vCurrentDokFeld8))
                        {
                            vProd = DataAccessLogic.ProduktDataAccess.Get(x => x.Artikelnummer == vCurrentDokFeld8 || x.Barcode == vCurrentDokFeld8, true);
                        }
                        else
                        {
                            vProd = DataAccessLogic.ProduktDataAccess.Get(x => x.Name == vPosition.Name, true);
                        }
                    });
                }
                // This runs outside the awaited lambda, so vProd holds that position's lookup
                // result.
                if (vProd != null)
                {
                    vPosition.ProduktID = vProd.ID;
                }
            }
        }
        /// <summary>
        /// Matches products only through pProduktCache, keyed by position name, and never queries
        /// the store. Positions in the ERechnungZuAbschlagKat category and unnamed positions are
        /// left untouched. With a null cache nothing is found, so each position creates its own
        /// product, even when several positions share a name.
        /// </summary>
        public static void SetPositionsProduktAndMakeIfNotExists(Dokument pCurrentDok, Dictionary<string, Produkt> pProduktCache, bool pAddProduktsFromPosition = true)
        {
            foreach (var vPosition in pCurrentDok.Position)
            {
                if (vPosition != null && (vPosition.Kategorie != SelteFen.AppDataSettings.AppSettings.ERechnungZuAbschlagKat) && !string.IsNullOrWhiteSpace(vPosition.Name))
                {
                    Produkt vProd = null;
                    // The lookup uses the exact position name. Whether case matters depends on the
                    // comparer of the dictionary the caller passes in.
                    pProduktCache?.TryGetValue(vPosition.Name, out vProd);
                    if (vProd == null)
                    {
                        if (pAddProduktsFromPosition)
                        {
                            // Advances Produktnummer the same way the customer number is advanced.
                            // The new product takes its unit, VAT rate, net price and article
                            // number from the position.
                            var vProdNr = (SelteFen.AppDataSettings.AppSettings.Produktnummer += 1) - 1;
                            vProd = SelteFen.DAL.ProduktDal.CreateDefault(vProdNr);
                            vProd.Name = vPosition.Name;
                            vProd.Einheit = vPosition.Einheit;
                            vProd.Ust = vPosition.Ustprozent;
                            vProd.Nettopreis = vPosition.Netto;
                            vProd.Artikelnummer = vPosition.ArtikelnummerMem;
                            ProduktDal.Add(vProd, null);
                            // The key is the position's name, so a later position with the same
                            // name finds this product instead of creating another. The key was
                            // just checked as absent, so Add does not collide.
                            pProduktCache?.Add(vProd.Name, vProd);
                        }
                    }
                    // This assignment runs for every qualifying position. When no product was
                    // found and creation is off, it writes null and clears any earlier link.
                    vPosition.ProduktID = vProd?.ID;
                }
            }
        }
    }

}
