/*
 * Recalculates a document's totals in place from its positions, inside one method, Calc. It first
 * walks the positions in Index order and gives each one a three-level position number. Along the
 * way it can flip the sign of cancelled cash entries and calls RenewPreise on each position before
 * anything is summed. It then sums the item totals per VAT rate in either gross or net mode and
 * runs a chain of four document discount steps, each based on the totals left by the steps before
 * it. Finally it adds a net surcharge, optionally rounds, and updates the overdue day count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public partial class Dokument : IEquatable<Dokument>
    {
        /// <summary>
        /// pIsAttached selects the source of positions: true reads the Position collection, false
        /// reads PositionList. Every total below is reset first and then rebuilt only from those
        /// positions and the ZuAbSchlagBetrag fields, so calling Calc again with unchanged input
        /// gives the same totals.
        /// </summary>
        public void Calc(bool pIsAttached = true)
        {
            LastDateChanged = DateTime.Now;
            const int vRgl = 1;
            ArtikelNetto = 0;
            ArtikelBrutto = 0;
            ArtikelUst = 0;

            Netto = 0;
            Brutto = 0;
            Ust = 0;
            Rabatt = 0;
            RabattProzent = null;
            RabattProzent2 = null;

            var vCounter = 0;
            var vCounterLevelOne = 0;
            var vCounterLevelTwo = 0;

            // Both sources are typed as ICollection<Position>, so the rest of the method does not
            // depend on which one was chosen.
            ICollection<Position> vPosList = pIsAttached
                                                 ? Position
                                                 : PositionList;

            // Sorting by Index matters: numbering compares each position with the one before it,
            // so positions of one Kategorie/Subkategorie must sit next to each other in Index
            // order to share a number.
            var vTempListForFirstTimeGroupIndex = vPosList.OrderBy(x => x.Index).ToList();

            if (vTempListForFirstTimeGroupIndex.Count > 0)
            {
                #region StartOfDocument
                ///if document contain Positions then set te first index values
                var vTempFirstTimeKat = vTempListForFirstTimeGroupIndex[0].Kategorie.ToNullString();
                var vTempFirstTimeSubKat = vTempListForFirstTimeGroupIndex[0].Subkategorie.ToNullString();
                // The net sum is taken once, before any sign is flipped. If the negated values are
                // still in place on a later Calc, the sum is no longer above zero and the
                // positions are not flipped back.
                var vTempNetto = vTempListForFirstTimeGroupIndex.Sum(x => x.Netto);
                
                //Loop throught all Positions
                for (var i = 0; i < vTempListForFirstTimeGroupIndex.Count; i++)
                {
                    var vItem = vTempListForFirstTimeGroupIndex[i];
                   
                    // Only a Kassabuch document with status Storniert whose Referenz contains the
                    // StornoVon text gets its positions negated. All three amounts are flipped
                    // together so Netto, Brutto and Ustbetrag keep matching signs.
                    if (Typ == (int)DokumentTyp.Registrierkasse && Status == (int)DokumentStatus.Storniert)
                    {
                        if (Referenz != null && Referenz.Contains(SelteFen.UserControls.Localization.KassaUserControlResource.StornoVon))
                        {
                            if(vTempNetto>0)
                            {
                                //prepare the neg values to be tranfered inside the override function
                                //because the method only returns the total netto in neg not each value
                                //in the list
                                vItem.Netto = -1 * vItem.Netto;
                                vItem.Brutto = -1 * vItem.Brutto;
                                vItem.Ustbetrag = -1 * vItem.Ustbetrag;
                            }
                        }
                    }

                    // RenewPreise runs after the sign flip, so it works from the negated values;
                    // the group sums further down read the positions only after this loop has
                    // finished.
                    vItem.RenewPreise();
                    // The categories are normalised with ToNullString here, as are the first
                    // values the comparison variables start from, so the first position compares
                    // equal with itself and a null Kategorie counts as empty.
                    var vSubKategorie = vItem.Kategorie.ToNullString();
                    var vSubSubKategorie = vItem.Subkategorie.ToNullString();

                    //If the both are empty Index will only increment in the level one
                    if (vSubKategorie == string.Empty && vSubSubKategorie == string.Empty)
                    {
                        vCounter = vCounter + 1;
                        vCounterLevelOne = 0;
                        vCounterLevelTwo = 0;
                        if(i==0)
                        {   vCounter = 1;   }
                    }

                    //If Level One is set then only level one will only increment only for the first time and wenn indexes change  
                    if (vSubKategorie == string.Empty && vSubSubKategorie != string.Empty)
                    {
                        if (i== 0)
                        {
                            vCounter = 1;
                            vCounterLevelOne = 1;
                        }

                        if (vSubKategorie != vTempFirstTimeKat)
                        {
                            vCounter = vCounter + 1;
                            vCounterLevelOne = 1;
                        }
                        if (vTempFirstTimeSubKat != vSubSubKategorie)
                        {
                            vCounterLevelOne = vCounterLevelOne + 1;
                            vCounterLevelTwo = 1;
                        }
                        else
                        {
                            vCounterLevelTwo = vCounterLevelTwo + 1;
                        }
                    }

                    //If only Level One is empty Level Two will startt incrementing
                    if (vSubKategorie != string.Empty && vSubSubKategorie == string.Empty)
                    {
                        if (vSubKategorie != vTempFirstTimeKat)
                        {
                            vCounter = vCounter + 1;
                            vCounterLevelTwo = 0;
                            vCounterLevelOne = 0;
                        }

                        // The reset of level two only runs when the previous position had a
                        // Subkategorie, since the current one has none.
                        if (vTempFirstTimeSubKat != vSubSubKategorie)
                        {
                            vCounterLevelTwo = 0;
                        }

                        vCounterLevelOne = vCounterLevelOne + 1;
                        if (i == 0)
                        {
                            vCounter = 1;
                            vCounterLevelOne = 1;
                        }
                    }

                    //Both has values and will start incrementing
                    if (vSubKategorie != string.Empty && vSubSubKategorie != string.Empty)
                    {
                        if (vSubKategorie != vTempFirstTimeKat)
                        {
                            vCounter = vCounter + 1;
                            vCounterLevelOne = 1;
                            vCounterLevelTwo = 1;
                        }
                        else
                        {
                            if (vTempFirstTimeSubKat != vSubSubKategorie)
                            {
                                vCounterLevelOne = vCounterLevelOne + 1;
                                vCounterLevelTwo = 1;
                            }
                            else
                            {
                                vCounterLevelTwo = vCounterLevelTwo + 1;
                            }
                        }
                        if (i == 0)
                        {
                            vCounter = 1;
                            vCounterLevelOne = 1;
                            vCounterLevelTwo = 1;
                        }
                    }
                    // The previous values are updated only after the position is numbered, so the
                    // next position is compared with this one and not with the first position.
                    vTempFirstTimeSubKat = vSubSubKategorie;
                    vTempFirstTimeKat = vSubKategorie;
                    vItem.PositionIndex = MakeItemString(vCounter, vCounterLevelOne, vCounterLevelTwo);
                }
                #endregion StartOfDocument
            }

            // In gross mode the VAT is taken out of the gross amount per rate, which treats
            // Ustprozent as a fraction. Example with 0.2 and a gross amount of 120: 120 * 0.2 /
            // 1.2 = 20 VAT, and the net amount is then 100. Positions with IstAlternativ == true
            // are left out; null counts as a normal position.
            if (UseBruttoPreise)
            {
                var vTempGroup = vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true)
                                                                .GroupBy(vLine => vLine.Ustprozent)
                                                                .Select(vG => new
                                                                 {
                                                                     Prozent = vG.Key,
                                                                     Brutto = vG.Sum(pOsition => pOsition.BruttoGesamt),

                                                                     Ustbetrag =
                                                                         vG.Sum(pOsition => pOsition.BruttoGesamt) *
                                                                         (vG.Key / (vRgl + vG.Key)),

                                                                     Quantity = vG.Count()
                                                                 }).ToList();

                ArtikelBrutto = vTempGroup.Sum(pX => pX.Brutto);
                ArtikelUst = vTempGroup.Sum(pX => pX.Ustbetrag);
                // The net amount is derived as a difference, so net plus VAT always equals gross
                // exactly.
                ArtikelNetto = ArtikelBrutto - ArtikelUst;
                // The IstLohn sums use each position's own UstGesamt and are rounded to 2
                // decimals, independent of the per-rate totals above.
                IstLohnBrutto =
                    (vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true && pX.IstLohn == true)
                             .Sum(x => x.BruttoGesamt)).RoundTo2Decimal();
                IstLohnUst =
                    (vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true && pX.IstLohn == true).Sum(x => x.UstGesamt))
                    .RoundTo2Decimal();
                IstLohnNetto = IstLohnBrutto - IstLohnUst;

            }
            else
            {
                // In net mode the VAT is added on top per rate: a net amount of 100 at 0.2 gives
                // 20 VAT and 120 gross.
                var vTempGroupNetto = vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true)
                                                                     .GroupBy(vLine => vLine.Ustprozent)
                                                                     .Select(vG => new
                                                                      {
                                                                          Netto =
                                                                              vG.Sum(pOsition => pOsition.NettoGesamt),
                                                                          Prozent = vG.Key,
                                                                          Ustbetrag =
                                                                              vG.Sum(pOsition => pOsition.NettoGesamt) * vG.Key,
                                                                          Quantity = vG.Count()
                                                                      }).ToList();


                ArtikelNetto = vTempGroupNetto.Sum(pX => pX.Netto);
                ArtikelUst = vTempGroupNetto.Sum(pX => pX.Ustbetrag);
                ArtikelBrutto = ArtikelNetto + ArtikelUst;
                IstLohnNetto =
                    (vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true && pX.IstLohn == true)
                             .Sum(x => x.NettoGesamt)).RoundTo2Decimal();
                IstLohnUst =
                    (vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true && pX.IstLohn == true).Sum(x => x.UstGesamt))
                    .RoundTo2Decimal();
                IstLohnBrutto = IstLohnNetto + IstLohnUst;
            }

            // These item discount sums run over all positions, alternatives included. Rabatt is
            // overwritten again near the end of the method; the item-level value stays in
            // ArtikelRabatt.
            Rabatt = vTempListForFirstTimeGroupIndex.Sum(pX => pX.RabattGesamt);
            ArtikelRabatt = Rabatt;
            ArtikelRabattBrutto = vTempListForFirstTimeGroupIndex.Sum(pX => pX.RabattBrutto);
            ArtikelRabattNetto = vTempListForFirstTimeGroupIndex.Sum(pX => pX.RabattNetto);
            ArtikelRabattUst = ArtikelRabattBrutto - ArtikelRabattNetto;
            // A null contribution margin on a position counts as 0. A total of exactly 0 becomes
            // null, and null stays null when the document discount is added later, because
            // nullable arithmetic with null yields null.
            Deckungsbeitrag =
                vTempListForFirstTimeGroupIndex.Where(pX => pX.IstAlternativ != true).Sum(pX => pX.Deckungsbeitrag ?? 0.0m);

            if (Deckungsbeitrag == 0.0m)
                Deckungsbeitrag = null;

            // The gross discount chain has four steps: a percent (ZuAbSchlagBetrag1), a fixed
            // amount (ZuAbSchlagBetrag2), a second percent (ZuAbSchlagBetrag3) and a second fixed
            // amount (ZuAbSchlagBetrag4). Each step is based on the total left after the earlier
            // steps. A null input makes its step amounts null, which is why every later use falls
            // back with ?? 0.
            if (UseBruttoPreise)
            {
                // Example: gross 120, VAT 20, ZuAbSchlagBetrag1 = -0.1 gives -12 gross and -2 VAT,
                // so the net amount of this step is -10.
                RabattProzentBetragBrutto = (ArtikelBrutto * ZuAbSchlagBetrag1).RoundTo2Decimal();
                RabattProzentBetragUst = (ArtikelUst * ZuAbSchlagBetrag1).RoundTo2Decimal();
                RabattProzentBetragNetto = RabattProzentBetragBrutto - RabattProzentBetragUst;

                // RabattProzent is recomputed only when a fixed amount is set. It relates the
                // fixed amount to the gross total after step one, so the fixed amount can be split
                // into VAT by the same proportion.
                if (ZuAbSchlagBetrag2 != null)
                    RabattProzent = Konfig.Helpers.Divide(ZuAbSchlagBetrag2, ArtikelBrutto + (RabattProzentBetragBrutto ?? 0), vRgl);

                RabattFixBetragBrutto = ZuAbSchlagBetrag2;

                RabattFixBetragUst = (ArtikelUst + (RabattProzentBetragUst ?? 0)) * RabattProzent;
                RabattFixBetragNetto = RabattFixBetragBrutto - RabattFixBetragUst;

                // The second percent applies to the gross total after the first percent and the
                // fixed amount. Unlike step one, it is not rounded.
                RabattProzentBetrag2Brutto = (ArtikelBrutto + (RabattProzentBetragBrutto ?? 0) + (RabattFixBetragBrutto ?? 0)) * ZuAbSchlagBetrag3;
                RabattProzentBetrag2Ust = (ArtikelUst + (RabattProzentBetragUst ?? 0) + (RabattFixBetragUst ?? 0)) * ZuAbSchlagBetrag3;
                RabattProzentBetrag2Netto = RabattProzentBetrag2Brutto - RabattProzentBetrag2Ust;

                // The base for the second fixed amount includes all three earlier steps.
                if (ZuAbSchlagBetrag4 != null)
                    RabattProzent2 = Konfig.Helpers.Divide(ZuAbSchlagBetrag4,
                                                           ArtikelBrutto + (RabattProzentBetragBrutto ?? 0) + (RabattProzentBetrag2Brutto ?? 0) + (RabattFixBetragBrutto ?? 0), vRgl);

                RabattFixBetrag2Brutto = ZuAbSchlagBetrag4;
                RabattFixBetrag2Ust = (ArtikelUst + (RabattProzentBetragUst ?? 0) +
                                        (RabattFixBetragUst ?? 0) + (RabattProzentBetrag2Ust ?? 0)) *
                                       RabattProzent2;

                RabattFixBetrag2Netto = RabattFixBetrag2Brutto - RabattFixBetrag2Ust;

                //Rabattberechnungen
                DokumentRabattBrutto = (RabattFixBetragBrutto?? 0) + (RabattProzentBetragBrutto?? 0) + (RabattFixBetrag2Brutto?? 0 )+ (RabattProzentBetrag2Brutto?? 0);
                DokumentRabattUst = (RabattFixBetragUst?? 0) + (RabattProzentBetragUst?? 0) + (RabattFixBetrag2Ust?? 0 )+ (RabattProzentBetrag2Ust?? 0);
                DokumentRabattNetto = DokumentRabattBrutto - DokumentRabattUst;

                //Gesamtrabatt
                RabattBrutto = (DokumentRabattBrutto ?? 0) - (ArtikelRabattBrutto ?? 0);
                RabattUst = (DokumentRabattUst ?? 0) - (ArtikelRabattUst ?? 0);
                RabattNetto = RabattBrutto - RabattUst;

                // The document discounts carry their own sign and are added to the item totals;
                // the net total is derived as gross minus VAT.
                Brutto = ((ArtikelBrutto ?? 0) + DokumentRabattBrutto).RoundTo2Decimal();
                Ust = ((ArtikelUst ?? 0) + DokumentRabattUst).RoundTo2Decimal();
                Netto = Brutto - Ust;
            }
            else
            {
                // In net mode the first percent step rounds only its net amount; its VAT share is
                // not rounded, and its gross amount is their sum.
                RabattProzentBetragNetto = (ArtikelNetto * ZuAbSchlagBetrag1).RoundTo2Decimal();
                RabattProzentBetragUst = ArtikelUst * ZuAbSchlagBetrag1;
                RabattProzentBetragBrutto = RabattProzentBetragNetto + RabattProzentBetragUst;

                // IstBrutto decides how the fixed amount is read. When it is null,
                // ZuAbSchlagBetrag2 is a gross amount, as in gross mode. Otherwise
                // ZuAbSchlagBetrag2 is a net amount and the VAT part is added to it.
                if (IstBrutto == null)
                {
                    if (ZuAbSchlagBetrag2 != null)
                        RabattProzent = Konfig.Helpers.Divide(ZuAbSchlagBetrag2, ArtikelBrutto + (RabattProzentBetragBrutto ?? 0), vRgl);

                    RabattFixBetragBrutto = ZuAbSchlagBetrag2;

                    RabattFixBetragUst = (ArtikelUst + (RabattProzentBetragUst ?? 0)) * RabattProzent;
                    RabattFixBetragNetto = RabattFixBetragBrutto - RabattFixBetragUst;
                }
                else
                {
                    if (ZuAbSchlagBetrag2 != null)
                        RabattProzent = Konfig.Helpers.Divide(ZuAbSchlagBetrag2, ArtikelNetto + (RabattProzentBetragNetto ?? 0), vRgl);

                    RabattFixBetragNetto = ZuAbSchlagBetrag2;

                    RabattFixBetragUst = (ArtikelUst + (RabattProzentBetragUst ?? 0)) * RabattProzent;
                    RabattFixBetragBrutto = (RabattFixBetragNetto + RabattFixBetragUst);
                }

                RabattProzentBetragNetto = RabattProzentBetragNetto;
                RabattProzentBetragUst = RabattProzentBetragUst;

                RabattProzentBetragBrutto = (RabattProzentBetragNetto + RabattProzentBetragUst);

                // The second percent uses net amounts as its base, the counterpart of the gross
                // base used in gross mode.
                RabattProzentBetrag2Netto = (ArtikelNetto + (RabattProzentBetragNetto ?? 0) + (RabattFixBetragNetto ?? 0)) * ZuAbSchlagBetrag3;
                RabattProzentBetrag2Ust = (ArtikelUst + (RabattProzentBetragUst ?? 0) + (RabattFixBetragUst ?? 0)) * ZuAbSchlagBetrag3;
                RabattProzentBetrag2Brutto = RabattProzentBetrag2Netto + RabattProzentBetrag2Ust;

                // A gross second fixed amount (IstBrutto null) is related to the gross total, a
                // net one to the net total, as the first fixed amount is.
                if (ZuAbSchlagBetrag4 != null)
                    RabattProzent2 = Konfig.Helpers.Divide(ZuAbSchlagBetrag4, IstBrutto == null
                                                               ? ArtikelBrutto + (RabattProzentBetragBrutto ?? 0) + (RabattProzentBetrag2Brutto ?? 0) + (RabattFixBetragBrutto ?? 0)
                                                               : ArtikelNetto + (RabattProzentBetragNetto ?? 0) + (RabattProzentBetrag2Netto ?? 0) + (RabattFixBetragNetto ?? 0), vRgl);

                // The second fixed amount follows the same IstBrutto rule as the first one.
                if (IstBrutto == null)
                {
                    RabattFixBetrag2Brutto = ZuAbSchlagBetrag4;

                    RabattFixBetrag2Ust = (ArtikelUst + (RabattProzentBetragUst ?? 0)
                                            + (RabattFixBetragUst ?? 0) + (RabattProzentBetrag2Ust ?? 0)) *
                                           RabattProzent2;
                    RabattFixBetrag2Netto = RabattFixBetrag2Brutto - RabattFixBetrag2Ust;
                }
                else
                {
                    RabattFixBetrag2Netto = ZuAbSchlagBetrag4;

                    RabattFixBetrag2Ust = (ArtikelUst + (RabattProzentBetragUst ?? 0) +
                                            (RabattFixBetragUst ?? 0) + (RabattProzentBetrag2Ust ?? 0)) *
                                           RabattProzent2;
                    RabattFixBetrag2Brutto = RabattFixBetrag2Netto + RabattFixBetrag2Ust;
                }

                RabattProzentBetrag2Brutto = RabattProzentBetrag2Netto + RabattProzentBetrag2Ust;

                //Rabattberechnungen
                DokumentRabattNetto = (RabattProzentBetragNetto ?? 0) + (RabattFixBetragNetto ?? 0) + (RabattProzentBetrag2Netto ?? 0) + (RabattFixBetrag2Netto ?? 0);
                DokumentRabattUst = (RabattProzentBetragUst ?? 0) + (RabattFixBetragUst ?? 0) + (RabattProzentBetrag2Ust ?? 0) + (RabattFixBetrag2Ust ?? 0);
                DokumentRabattBrutto = DokumentRabattNetto + DokumentRabattUst;

                //Gesamtrabatt
                RabattNetto = (DokumentRabattNetto ?? 0) - (ArtikelRabattNetto ?? 0);
                RabattUst = (DokumentRabattUst ?? 0) - (ArtikelRabattUst ?? 0);
                RabattBrutto = RabattNetto + RabattUst;

                // Each of the two parts is rounded on its own before they are added, so here the
                // gross total is derived from net plus VAT.
                Netto = ((decimal?)((ArtikelNetto ?? 0) + (DokumentRabattNetto ?? 0))).RoundTo2Decimal();
                Ust = ((decimal?)((ArtikelUst ?? 0) + (DokumentRabattUst ?? 0))).RoundTo2Decimal();
                Brutto = Netto + Ust;
            }

            // The document discounts are negative, so adding their net part lowers the
            // contribution margin.
            Deckungsbeitrag = Deckungsbeitrag + (DokumentRabattNetto ?? 0); // DokRabatte sind negative werte

            // The surcharge is a factor applied to the rounded net total and is added only to the
            // gross total. Example: net 100 with NettoAbschlagBetrag 0.02 gives 2.00, so gross 120
            // becomes 122.
            NettoAbschlagBetragCalc = (Netto * NettoAbschlagBetrag).RoundTo2Decimal();
            Brutto = Brutto + (NettoAbschlagBetragCalc ?? 0);

            // The final Rabatt follows the price mode: the gross document-only discount in gross
            // mode, the net one in net mode.
            if (UseBruttoPreise)
            {
                Rabatt = RabattBrutto;
                if (AppSettings.RappenRundung)
                {
                    // In gross mode the net total is rebuilt by taking the surcharge back out, so
                    // 122 - 20 - 2 = 100. RappenRundung is applied only when the app setting is
                    // on.
                    Netto = Konfig.Helpers.RappenRundung(Konfig.Helpers.RoundTo2Decimal(
                            (Brutto - Ust) - (NettoAbschlagBetragCalc ?? 0)));
                }
                else
                {
                    Netto =
                        Konfig.Helpers.RoundTo2Decimal(Brutto - Ust - (NettoAbschlagBetragCalc ?? 0));
                }
            }
            else
            {
                Rabatt = RabattNetto;
                if (AppSettings.RappenRundung)
                {
                    // In net mode the gross total is rebuilt from net, VAT and surcharge, which
                    // replaces the value set just above. Rounding follows the same app setting.
                    Brutto = Konfig.Helpers.RappenRundung(Konfig.Helpers.RoundTo2Decimal(
                        Netto + Ust + (NettoAbschlagBetragCalc ?? 0)));
                }
                else
                {
                    Brutto = Konfig.Helpers.RoundTo2Decimal(
                        Netto + Ust + (NettoAbschlagBetragCalc ?? 0));
                }
            }

            // GesamtUst takes the VAT only after all discount steps and rounding have finished.
            GesamtUst = Ust;

            // A missing Nextmahnung gives a null difference, and then nothing is changed. The time
            // of day in Nextmahnung still counts, and Days truncates toward zero.
            TimeSpan? vDifferenz = (DateTime.Now).Date - Nextmahnung;
            if (vDifferenz != null)
            {
                // Only a positive overdue count is written; otherwise ZahlungsverzugTage keeps its
                // earlier value. Example: a Nextmahnung 10 days before today gives 10.
                if ((vDifferenz.Value.Days) > 0)
                {
                    ZahlungsverzugTage = vDifferenz.Value.Days;
                }
            }
        }
    }
}
