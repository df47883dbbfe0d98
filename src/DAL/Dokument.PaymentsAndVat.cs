/*
 * Extends the document entity with payment, VAT and display logic. Payment postings for the
 * document are taken from the shared posting list (or from a list passed in), filtered to
 * payment-like types and ordered by number. CalcZahlungen sums them into Offen and may set the
 * payment date. CalcUStItemList groups positions by VAT rate, scales each group to the document
 * totals, and applies the four surcharge or discount fields in turn to fill UStItemList. The
 * remaining properties resolve texts, attachments and localized status labels on each read, and
 * are kept out of JSON.
 */
namespace SelteFen.DAL
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SelteFen.DAL.ViewItems;
    using SelteFen.Konfig;
    using Newtonsoft.Json;
    using Helpers = Konfig.Helpers;

    #endregion

    public partial class Dokument : IEquatable<Dokument>
    {
        #region

       

        /// <summary>
        /// Builds one view row per posting, in the order of the input array. When
        /// pRemoveKontoNummer is set, Helpers.GetKontoWithoutNummer is applied to the account text.
        /// A posting without a number shows 0.
        /// </summary>
        public static List<ZahlungViewItem> GetZahlungViewItems(Buchung[] pBuchung, bool pRemoveKontoNummer)
        {
            List<ZahlungViewItem> vRet = new List<ZahlungViewItem>(pBuchung.Length);

            for (int i = 0; i < pBuchung.Length; i++)
            {
                Buchung vBuchung = pBuchung[i];

                string vKonto = vBuchung.Konto.ToNullString();

                if (pRemoveKontoNummer)
                {
                    vKonto = Helpers.GetKontoWithoutNummer(vKonto);
                }

                ZahlungViewItem vZahlungViewItem = new ZahlungViewItem
                {
                    Nummer = vBuchung.Nummer ?? 0,
                    Datum = vBuchung.Datum,
                    Betrag = vBuchung.Netto,
                    Konto = vKonto,
                    Text = vBuchung.Text,
                    BuchungId = vBuchung.ID,
                };

                // Discount deductions show the counter account instead of the account. This
                // replaces the value that may have been stripped above, so pRemoveKontoNummer has
                // no effect on these rows.
                if (vBuchung.Typ == (int)BuchungsartTyp.SkontoAbzug)
                {
                    vZahlungViewItem.Konto = vBuchung.GKonto;
                    vZahlungViewItem.Text = vBuchung.Text;
                }

                vRet.Add(vZahlungViewItem);
            }

            return vRet;
        }



        /// <summary>
        /// Get Payments
        /// </summary>
        /// <param name="pBuchungList"></param>
        /// <returns></returns>
        public IList<Buchung> GetZahlungen(List<Buchung> pBuchungList = null)
        {
            // A list passed in is used as given and is not filtered by DokumentID. Without one,
            // the postings of this document are read from the shared application data.
            var vData = (pBuchungList ?? AppDataSettings.AppData.BuchungList.Where(pBuchung => pBuchung.DokumentID == ID)).ToList();


            // Keeps only payments (of credit notes too), VAT filings, dunning fees (with and without
            // VAT) and discount deductions that have a type and are not ignored, sorted by Nummer.
            // CalcZahlungen relies on this order to treat the last entry as the latest payment.
            var vRet = vData.Where(pBuchung =>
               pBuchung.Typ != null &&
               pBuchung.Status != (int)BuchungsartStatus.Ignoriert &&
               (pBuchung.Typ == (int)BuchungsartTyp.Zahlung ||
                pBuchung.Typ == (int)BuchungsartTyp.ZahlungGutschrift ||
                pBuchung.Typ == (int)BuchungsartTyp.UstAnmeldung ||
                pBuchung.Typ == (int)BuchungsartTyp.Mahngebuhr ||
                pBuchung.Typ == (int)BuchungsartTyp.MahngebuhrOhneMWST ||
                pBuchung.Typ == (int)BuchungsartTyp.SkontoAbzug))
               .OrderBy(pX => pX.Nummer).ToList();


            // For discount deductions booked on the credit-note account, Konto and GKonto are
            // swapped. The swap is made on the Buchung objects themselves, so the shared posting
            // list sees the change as well.
            foreach (var vBuchung in vRet.Where(vBuchung => vBuchung.Typ == (int)BuchungsartTyp.SkontoAbzug))
            {
                if (vBuchung.Konto == AppDataSettings.AppSettings.KontenplanGutschrift)
                {
                    var vKonto = vBuchung.Konto;
                    vBuchung.Konto = vBuchung.GKonto;
                    vBuchung.GKonto = vKonto;
                }
            }

            return vRet;
        }


        /// <summary>
        /// Returns every posting of this document with a type and a status other than ignored, of
        /// any type, ordered by Nummer.
        /// </summary>
        public IList<Buchung> GetBuchungen()
        {
            return AppDataSettings.AppData.BuchungList.Where(
              pBuchung => pBuchung.Typ != null &&
                          pBuchung.Status != (int)BuchungsartStatus.Ignoriert &&
                          pBuchung.DokumentID == ID)
              .OrderBy(pX => pX.Nummer).ToList();
        }

        #endregion

        /// <summary>
        /// Joins the indexes with dots, and an index of zero or less ends the string. The article
        /// index is only used when a subcategory is present. For example, (3, 2, 5) gives "3.2.5",
        /// (3, 0, 5) gives "3", and (3, 2, 0) gives "3.2".
        /// </summary>
        private static string MakeItemString(int pCategoryIndex, int pSubCategoryIndex, int pArticleIndex)
        {
            string vMainCaregortString = pCategoryIndex.ToString();

            string vSubCaregortString = string.Empty;

            string vArticleString = string.Empty;

            if (pSubCategoryIndex > 0)
            {
                vSubCaregortString = "." + pSubCategoryIndex;

                if (pArticleIndex > 0)
                {
                    vArticleString = "." + pArticleIndex;
                }
            }

            return vMainCaregortString + vSubCaregortString + vArticleString;
        }

        /// <summary>
        /// Adds one position's VAT and net amounts to the counter for its rate, creating the
        /// counter on first use. Null amounts count as 0. A position without a rate is not counted
        /// at all. For example, two calls at rate 0.19 with (19, 100) and (9.5, 50) leave one
        /// counter with Betrag 28.5 and Summe 150.
        /// </summary>
        internal static void AddPos(Dictionary<decimal?, MwStCounter> pMwstDictionary, decimal? pMwStProzent,
            decimal? pGesamtMwStBetrag, decimal? pGesamtNettoBetrag)
        {
            if (pMwStProzent == null)
            {
                return;
            }

            if (pMwstDictionary.ContainsKey((decimal)pMwStProzent))
            {
                pMwstDictionary[(decimal)pMwStProzent].Betrag += pGesamtMwStBetrag ?? 0;
                pMwstDictionary[(decimal)pMwStProzent].Summe += pGesamtNettoBetrag ?? 0;
                return;
            }

            MwStCounter vMwstItem = new MwStCounter
            {
                Betrag = pGesamtMwStBetrag ?? 0,
                Summe = pGesamtNettoBetrag ?? 0,
            };

            pMwstDictionary.Add((decimal)pMwStProzent, vMwstItem);
        }


        /// <summary>
        /// CalcZahlungen
        /// </summary>
        /// <param name="pBuchungList"></param>
        public void CalcZahlungen(List<Buchung> pBuchungList = null)
        {
            // Each payment counts at its gross value, Netto × (1 + Ust). For example, Netto 100
            // with Ust 0.19 adds 119, and a payment without Ust adds its Netto unchanged.
            decimal vSummeAllerVorzahlungen = 0;

            var vZahlungenList = GetZahlungen(pBuchungList);

            foreach (Buchung vItem in vZahlungenList)
            {
                vSummeAllerVorzahlungen += (vItem.Netto ?? 0) * (1 + (vItem.Ust ?? 0));
            }

            // With Rappen rounding enabled, the sum goes through Helpers.RappenRundung before it
            // is stored.
            if (AppDataSettings.AppSettings.RappenRundung)
            {
                Offen = Helpers.RappenRundung(vSummeAllerVorzahlungen);
            }
            else
            {
                Offen = vSummeAllerVorzahlungen;
            }

            // When nothing is left open and no payment date has been set yet, the date of the last
            // payment in Nummer order becomes the payment date and the dunning status is cleared.
            // An existing Zahldatum is never overwritten.
            if (OffenerBetrag <= 0 && Status != (int)BuchungsartStatus.Ignoriert)
            {
                if (Zahldatum == null && vZahlungenList.Count > 0)
                {
                    Zahldatum = vZahlungenList[vZahlungenList.Count - 1].Datum;
                    Mahnstatus = null;
                }
            }


            // With no payments at all and the open amount equal to the gross total, Offen is reset
            // to null, except for cancelled documents.
            if (OffenerBetrag == GesamtPreisBrutto && vZahlungenList.Count == 0)
            {
                if (Status != (int)DokumentStatus.Storniert)
                {
                    Offen = null;
                }
            }
        }

        /// <summary>
        /// Reads a timestamp from the history text. It takes the 19 characters that start 22
        /// characters before the last occurrence of the marker, and parses them first with
        /// Constants.DefCul and then with the current culture. It returns null if the marker is
        /// missing or both parses fail.
        /// </summary>
        private DateTime? GetDatumFromHistorie(string pHistorieConstant)
        {
            if (Historie != null && Historie.Contains(pHistorieConstant))
            {
                var vIndex = Historie.LastIndexOf(pHistorieConstant);

                if (vIndex >= 22)
                {
                    var vDateString = Historie.Substring(vIndex - 22, 19);

                    try
                    {
                        return Convert.ToDateTime(vDateString, Konfig.Constants.DefCul);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            return Convert.ToDateTime(vDateString);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }

            return null;
        }


        #region helper

        /// <summary>
        /// Groups all non-alternative positions by the VAT rate returned from RenewPreise(), and
        /// builds one UStItem per rate. pPosAttached selects the Position collection instead of
        /// PositionList. Positions whose RenewPreise() is null fall into a null-key group whose
        /// Prozent stays at its default.
        /// </summary>
        public void CalcUStItemList(bool pPosAttached = false)
        {
            int vQuantity = 1;


            List<Reports.UStItem> vRet = new List<Reports.UStItem>();

            var vUstGroupList = (pPosAttached ? Position.ToList() : PositionList).Where(x => x.IstAlternativ != true).GroupBy(pX =>
                pX.RenewPreise()?.Ustprozent).ToList();

            // The document's IstBrutto flag wins. Only when it is null does the application
            // setting decide whether prices are gross.
            bool vUseBruttoPreise = IstBrutto == true || (IstBrutto == null && AppDataSettings.AppSettings.PreiseSindBrutto);

            foreach (var vUstGroup in vUstGroupList)
            {
                Reports.UStItem vItem = new Reports.UStItem();

                if (vUstGroup.Key != null)
                {
                    vItem.Prozent = (decimal)vUstGroup.Key;
                }

                // In gross mode, the group's share of ArtikelBrutto is applied to the document's
                // Brutto. For example, with a ratio of 0.5 and Brutto 200, the group gets 100
                // gross. At Prozent 0.19 that gives Netto 100 / 1.19 ≈ 84.03 and Betrag ≈ 15.97.
                // The "Original" values are taken from the unscaled group sum instead.
                if (vUseBruttoPreise)
                {
                    var vBruttoItemsSum = vUstGroup.Sum((pX) => pX.BruttoGesamt) ?? 0;

                    decimal? vBruttoPosSum = 0;

                    // If ArtikelBrutto is null or zero, the share stays 0 and the scaled amounts
                    // of every group become 0.
                    if (ArtikelBrutto != null && ArtikelBrutto != 0)
                    {
                        vBruttoPosSum = Helpers.Divide(vBruttoItemsSum, ArtikelBrutto, vQuantity);
                    }

                    var vMultiply = Brutto * vBruttoPosSum;

                    var vNewBrutto = vMultiply ?? 0;

                    vItem.Netto = Helpers.Divide(vNewBrutto, 1 + vItem.Prozent, vNewBrutto) ?? 0;

                    vItem.Betrag = vNewBrutto - vItem.Netto;

                    vItem.UstBetragOriginal = vBruttoItemsSum - Helpers.Divide(vBruttoItemsSum, 1 + vItem.Prozent, vBruttoItemsSum) ?? 0;

                    vItem.NettoOriginal = vBruttoItemsSum - vItem.UstBetragOriginal;
                }
                else
                {
                    // In net mode, the group's share of ArtikelNetto scales the document's Netto,
                    // and VAT is net × Prozent. For example, a share of 0.25 with Netto 400 at
                    // 0.07 gives Netto 100 and Betrag 7.
                    var vNettoItemsSum =
                        vUstGroup.Sum(pX => pX.NettoGesamt) ?? 0;

                    decimal? vNettoPosSum = 0;

                    if (ArtikelNetto != null && ArtikelNetto != 0)
                    {
                        vNettoPosSum = Helpers.Divide(vNettoItemsSum, ArtikelNetto, vQuantity);
                    }

                    vItem.Netto = Netto * vNettoPosSum ?? 0;

                    vItem.Betrag = vItem.Netto * vItem.Prozent;

                    vItem.NettoOriginal = vNettoItemsSum;

                    vItem.UstBetragOriginal = vItem.NettoOriginal * vItem.Prozent;
                }

                vRet.Add(vItem);
            }


            // Surcharge 1 acts as a fraction: -0.1 lowers each rate's amounts by ten percent. The
            // recorded ZuAbSchlagBetrag1 is based on NettoOriginal before the change. The four
            // adjustments run in order, and each one starts from the NettoOriginal and
            // UstBetragOriginal left by the one before, so their effects compound.
            if (ZuAbSchlagBetrag1 != null)
            {
                foreach (var vUstItem in vRet)
                {

                    if (vUseBruttoPreise)
                    {
                        // In gross mode, the new gross is rounded to 2 decimals and the net is
                        // derived from it by subtracting the adjusted VAT.
                        var vBruttoAbsolute = vUstItem.NettoOriginal;

                        var vNewBrutto = Math.Round(vUstItem.BruttoOriginal + vUstItem.BruttoOriginal * (ZuAbSchlagBetrag1 ?? 0), 2);

                        vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * (ZuAbSchlagBetrag1 ?? 0);

                        vUstItem.NettoOriginal = vNewBrutto - vUstItem.UstBetragOriginal;

                        vUstItem.ZuAbSchlagBetrag1 = vBruttoAbsolute * (ZuAbSchlagBetrag1 ?? 0);


                    }
                    else
                    {

                        var vNettoAbsolute = vUstItem.NettoOriginal;

                        vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * (ZuAbSchlagBetrag1 ?? 0);
                        vUstItem.NettoOriginal += vUstItem.NettoOriginal * (ZuAbSchlagBetrag1 ?? 0);
                        vUstItem.ZuAbSchlagBetrag1 = vNettoAbsolute * (ZuAbSchlagBetrag1 ?? 0);
                    }
                }
            }

            // Surcharge 2 is an absolute amount. It is turned into a fraction of the current total
            // (the net total, or net plus VAT in gross mode and for the gross amount that an unset
            // IstBrutto means, as in Calc) and spread over all rates. For
            // example, -10 on a total of 200 gives -0.05, and a rate with net 120 then records -6.
            if (ZuAbSchlagBetrag2 != null)
            {
                var vNetto = vRet.Sum(pY => pY.NettoOriginal);

                if (vUseBruttoPreise || IstBrutto == null)
                {
                    vNetto = vRet.Sum(pY => pY.NettoOriginal + pY.UstBetragOriginal);
                }

                var vProzent = Helpers.Divide(ZuAbSchlagBetrag2, vNetto, 0) ?? 0;

                foreach (var vUstItem in vRet)
                {
                    var vZuAbSchlagAbsolute = vUstItem.NettoOriginal * vProzent;
                    vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * vProzent;
                    vUstItem.NettoOriginal += vUstItem.NettoOriginal * vProzent;

                    vUstItem.ZuAbSchlagBetrag2 = vZuAbSchlagAbsolute;
                }
            }

            // Surcharge 3 is handled like surcharge 1, as a fraction applied to each rate.
            if (ZuAbSchlagBetrag3 != null)
            {
                foreach (var vUstItem in vRet)
                {
                    if (vUseBruttoPreise)
                    {
                        var vBruttoAbsolute = vUstItem.NettoOriginal;

                        var vNewBrutto = Math.Round(vUstItem.BruttoOriginal + vUstItem.BruttoOriginal * (ZuAbSchlagBetrag3 ?? 0), 2);

                        vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * (ZuAbSchlagBetrag3 ?? 0);

                        vUstItem.NettoOriginal = vNewBrutto - vUstItem.UstBetragOriginal;

                        vUstItem.ZuAbSchlagBetrag3 = vBruttoAbsolute * (ZuAbSchlagBetrag3 ?? 0);
                    }
                    else
                    {

                        var vNettoAbsolute = vUstItem.NettoOriginal;

                        vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * (ZuAbSchlagBetrag3 ?? 0);
                        vUstItem.NettoOriginal += vUstItem.NettoOriginal * (ZuAbSchlagBetrag3 ?? 0);
                        vUstItem.ZuAbSchlagBetrag3 = vNettoAbsolute * (ZuAbSchlagBetrag3 ?? 0);
                    }
                }
            }

            // Surcharge 4 is handled like surcharge 2, as an absolute amount spread proportionally
            // over the total left after the earlier adjustments.
            if (ZuAbSchlagBetrag4 != null)
            {
                var vNetto = vRet.Sum(pY => pY.NettoOriginal);

                if (vUseBruttoPreise || IstBrutto == null)
                {
                    vNetto = vRet.Sum(pY => pY.NettoOriginal + pY.UstBetragOriginal);
                }

                var vProzent = Helpers.Divide(ZuAbSchlagBetrag4, vNetto, 0) ?? 0;

                foreach (var vUstItem in vRet)
                {
                    var vZuAbSchlagAbsolute = vUstItem.NettoOriginal * vProzent;
                    vUstItem.UstBetragOriginal += vUstItem.UstBetragOriginal * vProzent;
                    vUstItem.NettoOriginal += vZuAbSchlagAbsolute;

                    vUstItem.ZuAbSchlagBetrag4 = vZuAbSchlagAbsolute;
                }
            }


            // The items are stored sorted by rate, from lowest to highest.
            UStItemList = vRet.OrderBy(pX => pX.Prozent).ToList();


            // With a single VAT rate, the document's Ust is rounded to 2 decimals. The missing
            // total is then derived from it: Netto in gross mode, Brutto in net mode, each
            // including NettoAbschlagBetragCalc. The item is overwritten with these values so that
            // it matches the document totals exactly. With several rates, the document totals are
            // left unchanged.
            if (UStItemList.Count == 1)
            {
                Ust = Helpers.RoundTo2Decimal(UStItemList[0].Betrag);


                if (vUseBruttoPreise)
                {
                    Netto = Brutto - Ust + (NettoAbschlagBetragCalc ?? 0);
                }
                else
                {
                    Brutto = Netto + Ust + (NettoAbschlagBetragCalc ?? 0);
                }

                UStItemList[0].Betrag = Ust ?? 0;
                UStItemList[0].Netto = Netto ?? 0;
                GesamtUst = Ust;

            }
        }


        #endregion

        #region binding

        /// <summary>
        /// Looked up by ID in the shared text list on every read. It is null when that list is not
        /// loaded.
        /// </summary>
        [JsonIgnore]
        public Text HaupttextMem => AppDataSettings.AppData.TexteList?.GetById(HaupttextID);

        [JsonIgnore]
        public Text KopftextMem => AppDataSettings.AppData.TexteList?.GetById(KopftextID);

        [JsonIgnore]
        public Text ExtratextMem => AppDataSettings.AppData.TexteList?.GetById(ExtratextID);

        [JsonIgnore]
        public Text SchlusstextMem => AppDataSettings.AppData.TexteList?.GetById(SchlusstextID);

        /// <summary>
        /// These JSON strings are plain stored properties. They are filled and read elsewhere,
        /// independently of the lookups above.
        /// </summary>
        public string KopftextJson { get; set; }
        public string HaupttextJson { get; set; }
        public string ExtratextJson { get; set; }
        public string SchlusstextJson { get; set; }

        #endregion

        #region anhang

        /// <summary>
        /// Merges the attachments stored for this document with those parsed from the Anhang
        /// property. An entry whose name is already in the stored list is skipped, so stored
        /// entries win on duplicate names. The stored list is read again on every access, and the
        /// result is sorted by name.
        /// </summary>
        [JsonIgnore]
        public List<Anhang> AnhaengeBinded
        {
            get
            {
                var vAnhangList = new List<Anhang>();

                vAnhangList.AddRange(AnhaengeList);

                var vAttAnhangs = SubControls.AttachmentControl.GetAttachmentsAnhangProperty(Anhang);

                if (vAttAnhangs != null)
                {
                    foreach (var vAnhang in vAttAnhangs)
                    {
                        // inital laden aus anhänge table || 2. prüfen ob neue datei immer in anghang table
                        if (!vAnhangList.Any(x => x.Name == vAnhang.Name))
                        {
                            vAnhangList.Add(vAnhang);
                        }
                    }
                }


                return vAnhangList.OrderBy(pX => pX.Name).ToList();
            }
        }

        /// <summary>
        /// Reads the document's attachments through AnhangDal on every access, sorted by name.
        /// </summary>
        [JsonIgnore]
        public List<Anhang> AnhaengeList
        {
            get
            {
                return AnhangDal.ReadDokAnhang(ID).OrderBy(x => x.Name).ToList();
            }
        }

        #endregion

        #region

        /// <summary>
        /// Mahnstatus
        /// </summary>

        [JsonIgnore]
        public string MahnstatusText
        {
            // A null or unknown dunning status shows the "no dunning" text. The labels come from
            // two different resource sets.
            get
            {
                var vMahnstatusText = Windows.Localization.MahnungWindowRes.KeineMahnung;

                if (Mahnstatus != null)
                {
                    switch ((MahnStatus)Mahnstatus)
                    {
                        case MahnStatus.ErsteMahnung:
                            vMahnstatusText = AppDataSettings.Localization.AppSettings.ErsteMahnung;
                            break;
                        case MahnStatus.Zahlungserinnerung:
                            vMahnstatusText = AppDataSettings.Localization.AppSettings.Zahlungserinnerung;
                            break;
                        case MahnStatus.LetzteMahnung:
                            vMahnstatusText = Windows.Localization.MahnungWindowRes.LetzteMahnung;
                            break;
                        case MahnStatus.KeineMahnung:
                            vMahnstatusText = Windows.Localization.MahnungWindowRes.KeineMahnung;
                            break;
                        case MahnStatus.Storniert:
                            vMahnstatusText = AppDataSettings.Localization.AppSettings.Storniert;
                            break;
                        default:

                            vMahnstatusText = Windows.Localization.MahnungWindowRes.KeineMahnung;

                            break;
                    }
                }

                return vMahnstatusText;
            }
        }

        /// <summary>
        /// True for the four locked variants of open, due, paid and cancelled.
        /// </summary>
        [JsonIgnore]
        public bool IstGesperrt => Status == (int)DokumentStatus.GesperrtOffen ||
                                   Status == (int)DokumentStatus.GesperrtFällig ||
                                   Status == (int)DokumentStatus.GesperrtBezahlt ||
                                   Status == (int)DokumentStatus.GesperrtStorniert;

        /// <summary>
        /// Uses the same rule as the gross/net switch in CalcUStItemList: the document flag first,
        /// then the application setting.
        /// </summary>
        [JsonIgnore]
        public bool UseBruttoPreise => IstBrutto == true || (IstBrutto == null && AppDataSettings.AppSettings.PreiseSindBrutto);

        [JsonIgnore]
        public string ColorText
        {
            // Gives the ColorTyp member name, or null when no color is set.
            get
            {
                if (Color != null)
                {
                    return ((ColorTyp)Color).ToString();
                }

                return null;
            }
        }

        [JsonIgnore]
        public string StatusText
        {
            // Locked and unlocked variants share the same label. A null or unlisted status gives
            // an empty string.
            get
            {
                var vStatusText = "";

                if (Status != null)
                {
                    switch ((DokumentStatus)Status)
                    {
                        case DokumentStatus.Offen:
                        case DokumentStatus.GesperrtOffen:
                            vStatusText = UserControls.Localization.DokumentUserControlResource.Open;
                            break;
                        case DokumentStatus.Fällig:
                        case DokumentStatus.GesperrtFällig:

                            vStatusText = UserControls.Localization.DokumentUserControlResource.Due;
                            break;
                        case DokumentStatus.Bezahlt:
                        case DokumentStatus.GesperrtBezahlt:

                            vStatusText = UserControls.Localization.DokumentUserControlResource.Paid;
                            break;
                        case DokumentStatus.Storniert:
                        case DokumentStatus.GesperrtStorniert:

                            vStatusText = AppDataSettings.Localization.AppSettings.Storniert;
                            break;
                    }
                }

                return vStatusText;
            }
        }

        #endregion
    }
}
