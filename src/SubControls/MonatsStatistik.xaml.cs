/*
 * Counts documents per month and adds up their gross or net totals for one selected year, filtered
 * by a set of document types and statuses, reading the Dokument collection supplied as
 * DataContext. Clicking a type, status, year or price-mode link changes the public Selected*
 * fields (status and price mode also go into UserSettings) and then runs Calculate. Refresh saves
 * the settings and also re-bolds the status, price and year links. Holding left Ctrl while
 * clicking a type or status adds it to the selection instead of replacing it. Clicking a month or
 * the total stores that period in SelectedStartDate/SelectedEndDate and raises the bubbling
 * OpenDokumentsEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.AppDataSettings;
using SelteFen.UserControls;

namespace SelteFen.SubControls
{
    public partial class MonatsStatistik
    {
        /// <summary>
        /// Handler signature for OpenDokumentsEvent. The event arguments carry no period or filter;
        /// that data is left in the public Selected* fields before the event is raised.
        /// </summary>
        public delegate void OpenDokumentsEventHandler(object pSender, RoutedEventArgs pE);

        /// <summary>
        /// Registered with Bubble routing and owner MonatsStatistik, so any ancestor element can
        /// handle it as the event rises through the tree.
        /// </summary>
        public static RoutedEvent OpenDokumentsEvent = EventManager.RegisterRoutedEvent("OpenDokumentsEvent", RoutingStrategy.Bubble, typeof(OpenDokumentsEventHandler), typeof(MonatsStatistik));

        /// <summary>
        /// Set by each document-type click to the control of the type clicked last. With Ctrl
        /// multi-selection it names only that last type, even when several types are selected. The
        /// default matches the default Rechnung type below.
        /// </summary>
        internal ControlType SelectedControlType = ControlType.RechnungenControl;

        /// <summary>
        /// Inclusive last day of the period the user clicked. Only HyperlinkClick sets it, just
        /// before it raises OpenDokumentsEvent.
        /// </summary>
        public DateTime? SelectedEndDate;

        /// <summary>
        /// An empty set means no explicit status filter. Calculate then uses its built-in default
        /// status list, and the "Alle" link is shown bold.
        /// </summary>
        public HashSet<DokumentStatus> SelectedDokumentStatuses = new HashSet<DokumentStatus>();

        /// <summary>
        /// The type handlers clear this set (unless left Ctrl is held) and then add one type, so in
        /// the shown code it is never empty when Calculate reads it.
        /// </summary>
        public HashSet<DokumentTyp> SelectedDokumentTypes = new HashSet<DokumentTyp> { DokumentTyp.Rechnung };

        /// <summary>
        /// Calculate overwrites this on every run from UserSettings.ShowStatistikBruttoPreise, so
        /// setting only this field has no lasting effect.
        /// </summary>
        public bool SelectedBruttoPreise;

        /// <summary>
        /// First day of the period the user clicked. HyperlinkClick sets it together with
        /// SelectedEndDate.
        /// </summary>
        public DateTime? SelectedStartDate;

        /// <summary>
        /// Starts at the current year. Calculate may replace it with a year that actually has
        /// documents. A value of 0 disables the year filter in Calculate and makes HyperlinkClick
        /// fall back to the current year.
        /// </summary>
        public int? SelectedYear = DateTime.Now.Year;

        public MonatsStatistik()
        {
            // Creates the named XAML elements; the status restore that follows only touches the
            // status set, not the UI.
            InitializeComponent();

            // Only the status filter is restored here. Link fonts are set later by
            // SetShowDokumentStatus, which runs inside Refresh.
            RestoreDokStatus();
        }

        /// <summary>
        /// Wiederherstellung des gewählten DokumentStatus.
        /// </summary>
        private void RestoreDokStatus()
        {
            // Letze Anzeige
            if (UserSettings.ShowDokumentStatus != null)
            {
                // StatusAlleClick stores -1. Both -1 and null leave the set empty, which means all
                // statuses. Only one status value is ever persisted, so a Ctrl multi-selection
                // comes back as the last status clicked.
                if (UserSettings.ShowDokumentStatus != -1)
                {
                    // Replaces the field's set instead of adding to it, so the restored selection
                    // holds exactly one status.
                    SelectedDokumentStatuses = new HashSet<DokumentStatus>
                                               {
                                                   (DokumentStatus)UserSettings.ShowDokumentStatus.Value
                                               };
                }
            }
        }

        /// <summary>
        /// Event Open Dokuments
        /// </summary>
        public event OpenDokumentsEventHandler OpenDokuments
        {
            // The CLR event wrapper routes subscriptions to the routed event, so a handler added
            // here also receives the event raised by RaiseEvent in HyperlinkClick.
            add { AddHandler(OpenDokumentsEvent, value); }
            remove { RemoveHandler(OpenDokumentsEvent, value); }
        }

        /// <summary>
        /// Control Loaded
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void UserControlLoaded(object pSender, RoutedEventArgs pE)
        {
            // In the designer the method returns before the version check, so VersionSettings is
            // read only at runtime.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Only the Standard version changes the layout. Every other version keeps the
            // Aufträge, Lieferscheine and Gutschriften links visible.
            switch (VersionSettings.Version)
            {
                case VersionCodes.Standard:
                    // Collapsed removes the three links from the WrapPanel layout entirely, rather
                    // than leaving an empty gap.
                    sbPremium.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Control aktualisieren
        /// </summary>
        public void Refresh()
        {
            // Saves first, so the status or price-mode value a click handler has just written to
            // UserSettings is stored before the recomputation.
            UserSettings.Save();

            // Control füllen
            Calculate();

            // Gewählten DokumentStatus hervorheben
            SetShowDokumentStatus();
        }

        /// <summary>
        /// Monatssstatistik berechnen
        /// </summary>
        private void Calculate()
        {
            // Years that have documents, in the order each year first appears in the data
            // (Enumerable.GroupBy keeps first-occurrence order). It stays empty when DataContext
            // holds no Dokument sequence.
            List<int> vJahre = new List<int>();

            // When DataContext is not an IEnumerable<Dokument>, both queries are skipped. Every
            // month link is then cleared, and the total shows a count of 0 with a zero amount.
            IEnumerable<Dokument> vDaten = DataContext as IEnumerable<Dokument>;
            if (vDaten != null)
            {
                // Holds the collection's monitor while it is enumerated, so any code that locks
                // the same instance cannot run at the same time. The second query takes the same
                // lock again.
                lock (vDaten)
                {
                    // Only documents that pass these two fixed conditions (on Status and Typ) add
                    // a year to the year strip. The type and status filters chosen by the user do
                    // not affect this list.
                    vJahre = vDaten.Where(vX => vX.Status != (int)DokumentStatus.Deleted && vX.Typ != (int)DokumentTyp.Brief)
                                   .GroupBy(vX => vX.Datum.ToNullYear())
                                   .Select(vG => vG.Key)
                                   .ToList();
                }
            }

            // The strip appears when there are two or more years, or when the only year is not the
            // current year. Example: data only from the current year leaves the strip collapsed,
            // while data from two years shows both year links.
            if (vJahre.Count > 1 || (vJahre.Count == 1 && vJahre[0] != DateTime.Now.Year))
            {
                spJahre.Visibility = Visibility.Visible;

                // Each call shows the year's link only if that year has documents. Years outside
                // 2011–2025 have no link, so they never appear in the strip.
                GetValue(vJahre, 2011, tbJahr2011);
                GetValue(vJahre, 2012, tbJahr2012);
                GetValue(vJahre, 2013, tbJahr2013);
                GetValue(vJahre, 2014, tbJahr2014);
                GetValue(vJahre, 2015, tbJahr2015);
                GetValue(vJahre, 2016, tbJahr2016);
                GetValue(vJahre, 2017, tbJahr2017);
                GetValue(vJahre, 2018, tbJahr2018);
                GetValue(vJahre, 2019, tbJahr2019);
                GetValue(vJahre, 2020, tbJahr2020);
                GetValue(vJahre, 2021, tbJahr2021);
                GetValue(vJahre, 2022, tbJahr2022);
                GetValue(vJahre, 2023, tbJahr2023);
                GetValue(vJahre, 2024, tbJahr2024);
                GetValue(vJahre, 2025, tbJahr2025);

                // If the selected year has no documents, the last year in vJahre is chosen
                // instead. That is the year whose first document appears latest in the sequence,
                // not necessarily the highest year. Example: data yielding years in order 2024,
                // 2023 selects 2023.
                if (vJahre.All(pX => pX != SelectedYear))
                {
                    // The null branch cannot run here, because this block requires at least one
                    // year.
                    SelectedYear = vJahre.Count > 0 ? vJahre[vJahre.Count - 1] : (int?)null;
                }
            }
            else
            {
                spJahre.Visibility = Visibility.Collapsed;

                // With exactly one year, which equals the current year in this branch, that year
                // is selected. With no years, SelectedYear keeps its previous value.
                if (vJahre.Count == 1)
                {
                    SelectedYear = vJahre[0];
                }
            }

            // The persisted setting wins over the field, so the price mode survives restarts and
            // clicks elsewhere.
            SelectedBruttoPreise = UserSettings.ShowStatistikBruttoPreise;

            // Stays null when no status is selected. The query below treats null as "use the fixed
            // default status list".
            HashSet<int> statusesIntList = null;
            if (SelectedDokumentStatuses.Any())
            {
                // Statuses are compared as ints against the document's int Status, hence the cast
                // of each enum value.
                statusesIntList = SelectedDokumentStatuses.Select(x => (int)x).ToHashSet();
            }

            var vIdList = SelectedDokumentTypes.Select(x => (int) x).ToList();
            
            // Sets the currency symbol from one of the selected types before the c2 formatting in
            // SetControl runs. HashSet gives no defined order, so with several types selected the
            // chosen type is not fixed. SetDefaultWaehrung restores the default at the end.
            Common.SetCurrentSymbolByWaehrung(SelectedDokumentTypes.FirstOrDefault());

            Dictionary<int, Monatswerte> vResult = new Dictionary<int, Monatswerte>();

            if (vDaten != null)
            {
                lock (vDaten)
                {
                    // Keeps documents whose type is selected, whose status passes the status rule,
                    // and whose year matches. The results are grouped by month into one
                    // Monatswerte per month, keyed by month number. Typ and Status are read with
                    // .Value, so every document must have both set.
                    vResult = vDaten
                             .Where(vX => vIdList.Contains(vX.Typ.Value)
                                          && 
                                          ((statusesIntList == null &&
                                            (vX.Status == (int)DokumentStatus.GesperrtBezahlt ||
                                             vX.Status == (int)DokumentStatus.GesperrtOffen ||
                                             vX.Status == (int)DokumentStatus.GesperrtFällig ||
                                             vX.Status == (int)DokumentStatus.Bezahlt ||
                                             vX.Status == (int)DokumentStatus.Offen ||
                                             vX.Status == (int)DokumentStatus.Fällig))
                                            ||
                                             (statusesIntList != null &&
                                              (statusesIntList.Contains(vX.Status.Value) || statusesIntList.Contains(vX.Status.Value - 10))))
                                          &&
                                          (SelectedYear == 0 || SelectedYear.ToString() == vX.Datum.ToNullYearString()))
                             .GroupBy(vX => vX.Datum.ToNullMonth())
                             .Select(vG => new Monatswerte
                                           {
                                               Monat = vG.Key,
                                               Anzahl = vG.Count(),
                                               SummeBrutto = vG.Sum(pX => pX.GesamtPreisBrutto ?? 0),
                                               SummeNetto = vG.Sum(pX => pX.GesamtPreisNetto ?? 0)
                                           })
                             .ToDictionary(pX => pX.Monat);
                }
            }

            // Each month link is cleared and then filled only if its month has a group. Months
            // with no documents show an empty link.
            SetControl(hl01, vResult, 1, SelectedBruttoPreise);
            SetControl(hl02, vResult, 2, SelectedBruttoPreise);
            SetControl(hl03, vResult, 3, SelectedBruttoPreise);
            SetControl(hl04, vResult, 4, SelectedBruttoPreise);
            SetControl(hl05, vResult, 5, SelectedBruttoPreise);
            SetControl(hl06, vResult, 6, SelectedBruttoPreise);
            SetControl(hl07, vResult, 7, SelectedBruttoPreise);
            SetControl(hl08, vResult, 8, SelectedBruttoPreise);
            SetControl(hl09, vResult, 9, SelectedBruttoPreise);
            SetControl(hl10, vResult, 10, SelectedBruttoPreise);
            SetControl(hl11, vResult, 11, SelectedBruttoPreise);
            SetControl(hl12, vResult, 12, SelectedBruttoPreise);

            // The total adds up every group in vResult, including any group whose key is outside
            // 1–12 and so has no month row. Its count and amount can therefore exceed the sum of
            // the visible rows.
            if (SelectedBruttoPreise)
            {
                // Example: March with 2 documents and January with 1 document give a total count
                // of 3, with the gross sums of both months added together.
                SetControl(hlGesamt, vResult.Sum(pX => pX.Value.SummeBrutto), vResult.Sum(pX => pX.Value.Anzahl));
            }
            else
            {
                SetControl(hlGesamt, vResult.Sum(pX => pX.Value.SummeNetto), vResult.Sum(pX => pX.Value.Anzahl));
            }

            // Restores the default currency after all texts are formatted, so the symbol chosen
            // for the selected type does not remain in effect elsewhere.
            Common.SetDefaultWaehrung();
        }

        /// <summary>
        /// Ergebnis pro Feld ausgeben
        /// </summary>
        /// <param name="pYearList"></param>
        /// <param name="pYear"></param>
        /// <param name="pTextBlock"></param>
        private static void GetValue(IEnumerable<int> pYearList, int pYear, TextBlock pTextBlock)
        {
            // Visible exactly when pYear is in the list. Collapsed links take no space in the
            // WrapPanel.
            if (pYearList.All(pX => pX != pYear))
            {
                pTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                pTextBlock.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Werte im Hyperlink ausgeben
        /// </summary>
        /// <param name="pTextBlock"></param>
        /// <param name="pResult"></param>
        /// <param name="pBruttoPreise"></param>
        /// <param name="pMonat"></param>
        private static void SetControl(Hyperlink pTextBlock, Dictionary<int, Monatswerte> pResult, int pMonat, bool pBruttoPreise)
        {
            // Clearing first stops a month that had data on the previous run from keeping its old
            // text when it now has none.
            pTextBlock.Inlines.Clear();

            // A missing key means no matching document in that month, so the link stays empty
            // rather than showing a zero.
            if (pResult.ContainsKey(pMonat))
            {
                string vText;
                if (pBruttoPreise)
                {
                    // Produces the count in parentheses, two spaces, then the sum in the current
                    // culture's currency format with two decimals. Example: 3 documents summing to
                    // 120 give "(3)  " followed by 120 with two decimals and the currency symbol.
                    vText = string.Format("({1})  {0:c2}", pResult[pMonat].SummeBrutto, pResult[pMonat].Anzahl);
                }
                else
                {
                    vText = string.Format("({1})  {0:c2}", pResult[pMonat].SummeNetto, pResult[pMonat].Anzahl);
                }

                // The text goes in as a Run inside the Hyperlink, so the whole amount stays
                // clickable and HyperlinkClick can read the link's Tag.
                pTextBlock.Inlines.Add(new Run(vText));
            }
        }

        /// <summary>
        /// Werte im Hyperlink ausgeben
        /// </summary>
        /// <param name="pTextBlock"></param>
        /// <param name="pSumme"></param>
        /// <param name="pAnzahl"></param>
        private static void SetControl(Hyperlink pTextBlock, decimal pSumme, int pAnzahl)
        {
            // Always writes text, even for zero documents, so the total row is never blank, unlike
            // a month row.
            pTextBlock.Inlines.Clear();

            // Same layout as a month row but with a single space after the count.
            string vText = string.Format("({1}) {0:c2}", pSumme, pAnzahl);

            pTextBlock.Inlines.Add(new Run(vText));
        }

        /// <summary>
        /// DokumentStatus Anzeige einstellen.
        /// </summary>
        private void SetShowDokumentStatus()
        {
            // All status links are reset first, so a status removed from the set loses its bold on
            // this run.
            hlOffen.FontWeight = FontWeights.Normal;
            hlStorniert.FontWeight = FontWeights.Normal;
            hlBezahlt.FontWeight = FontWeights.Normal;
            hlFaellig.FontWeight = FontWeights.Normal;
            hlAlle.FontWeight = FontWeights.Normal;

            // An empty set is the "Alle" state. The other checks then bold nothing, because none
            // of their statuses are present.
            if (SelectedDokumentStatuses.Count == 0)
            {
                hlAlle.FontWeight = FontWeights.Bold;
            }

            // Each status link is bolded for either its plain or its Gesperrt status, so both
            // members of a pair map to the same link.
            if (SelectedDokumentStatuses.Contains(DokumentStatus.Offen) || SelectedDokumentStatuses.Contains(DokumentStatus.GesperrtOffen))
            {
                hlOffen.FontWeight = FontWeights.Bold;
            }

            if (SelectedDokumentStatuses.Contains(DokumentStatus.Bezahlt) || SelectedDokumentStatuses.Contains(DokumentStatus.GesperrtBezahlt))
            {
                hlBezahlt.FontWeight = FontWeights.Bold;
            }

            if (SelectedDokumentStatuses.Contains(DokumentStatus.Storniert) || SelectedDokumentStatuses.Contains(DokumentStatus.GesperrtStorniert))
            {
                hlStorniert.FontWeight = FontWeights.Bold;
            }

            if (SelectedDokumentStatuses.Contains(DokumentStatus.Fällig) || SelectedDokumentStatuses.Contains(DokumentStatus.GesperrtFällig))
            {
                hlFaellig.FontWeight = FontWeights.Bold;
            }

            // Mirrors the field that Calculate has just loaded from UserSettings, so exactly one
            // of Brutto and Netto is bold.
            if (SelectedBruttoPreise)
            {
                hlBrutto.FontWeight = FontWeights.Bold;
                hlNetto.FontWeight  = FontWeights.Normal;
            }
            else
            {
                hlBrutto.FontWeight = FontWeights.Normal;
                hlNetto.FontWeight  = FontWeights.Bold;
            }

            // Every year link is reset before the selected year is bolded. A null year, 0, or a
            // year outside 2011–2025 leaves no year bold.
            hlJahr2011.FontWeight = FontWeights.Normal;
            hlJahr2012.FontWeight = FontWeights.Normal;
            hlJahr2013.FontWeight = FontWeights.Normal;
            hlJahr2014.FontWeight = FontWeights.Normal;
            hlJahr2015.FontWeight = FontWeights.Normal;
            hlJahr2016.FontWeight = FontWeights.Normal;
            hlJahr2017.FontWeight = FontWeights.Normal;
            hlJahr2018.FontWeight = FontWeights.Normal;
            hlJahr2019.FontWeight = FontWeights.Normal;
            hlJahr2020.FontWeight = FontWeights.Normal;
            hlJahr2021.FontWeight = FontWeights.Normal;
            hlJahr2022.FontWeight = FontWeights.Normal;
            hlJahr2023.FontWeight = FontWeights.Normal;
            hlJahr2024.FontWeight = FontWeights.Normal;
            hlJahr2025.FontWeight = FontWeights.Normal;


            // Only one of these comparisons can be true, so at most one year link ends up bold.
            if (SelectedYear == 2011)
            {
                hlJahr2011.FontWeight = FontWeights.Bold;
            }
            else if (SelectedYear == 2012)
            {
                hlJahr2012.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2013)
            {
                hlJahr2013.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2014)
            {
                hlJahr2014.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2015)
            {
                hlJahr2015.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2016)
            {
                hlJahr2016.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2017)
            {
                hlJahr2017.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2018)
            {
                hlJahr2018.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2019)
            {
                hlJahr2019.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2020)
            {
                hlJahr2020.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2021)
            {
                hlJahr2021.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2022)
            {
                hlJahr2022.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2023)
            {
                hlJahr2023.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2024)
            {
                hlJahr2024.FontWeight = FontWeights.Bold;
            }

            if (SelectedYear == 2025)
            {
                hlJahr2025.FontWeight = FontWeights.Bold;
            }
        }

        /// <summary>
        /// Dokumente laden
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void HyperlinkClick(object pSender, RoutedEventArgs pE)
        {
            // Only Hyperlink senders are handled. The Tag holds the month, 1–12, or 13 for the
            // total row, as set in the XAML.
            Hyperlink vSender = pSender as Hyperlink;
            if (vSender == null)
            {
                return;
            }

            int vMonat = vSender.Tag.GetInteger() ?? 0;
            // Used when no year is selected or the year is 0, that is, when the statistics are not
            // limited to one year.
            int vYear = DateTime.Now.Year;

            if (SelectedYear != null && SelectedYear != 0)
            {
                vYear = (int)SelectedYear;
            }

            // Tag 13 covers the whole year: from January 1 to the next January 1, then moved back
            // one day to December 31.
            if (vMonat == 13)
            {
                // Gesamt
                SelectedStartDate = new DateTime(vYear, 1, 1);
                SelectedEndDate = SelectedStartDate.Value.AddYears(1);
            }
            else
            {
                // Example: Tag 3 gives March 1, and AddMonths(1) gives April 1. The step below
                // then makes it March 31. For February, leap years come out as the 29th.
                SelectedStartDate = new DateTime(vYear, vMonat, 1);
                SelectedEndDate = SelectedStartDate.Value.AddMonths(1);
            }

            // Turns the exclusive end into an inclusive last day. SelectedEndDate is always set
            // just above, so .Value cannot be null here.
            SelectedEndDate = SelectedEndDate.Value.AddDays(-1);

            RoutedEventArgs vEventArgs = new RoutedEventArgs
                                         {
                                             RoutedEvent = OpenDokumentsEvent
                                         };
            // Raised on this control and bubbles upward. The period and filters travel only
            // through the public fields set above.
            RaiseEvent(vEventArgs);
        }

        /// <summary>
        /// Angebote
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void AngebotClick(object pSender, RoutedEventArgs pE)
        {
            // Without left Ctrl, the type set and all type-link fonts are reset, so only Angebot
            // stays selected. With left Ctrl, Angebot is added to the current types.
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Angebot);
            // Holds only the type clicked last, whatever else the Ctrl selection contains.
            SelectedControlType = ControlType.AngeboteControl;

            hlAngebote.FontWeight = FontWeights.Bold;

            // Calls Calculate directly instead of Refresh, so no settings are saved and the status
            // and year fonts are not rebuilt. The type choice is also not persisted.
            Calculate();
        }

        /// <summary>
        /// Rechnungen
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void RechnungClick(object pSender, RoutedEventArgs pE)
        {
            // Same reset rule as the other type handlers; Rechnung is also the type selected when
            // the control is created.
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung);
            SelectedControlType = ControlType.RechnungenControl;

            hlRechnung.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Gutschriften
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void GutschriftenClick(object pSender, RoutedEventArgs pE)
        {
            // Gutschrift, along with the Aufträge and Lieferscheine links, is hidden in the
            // Standard version, but the handler itself does not check the version.
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Gutschrift);
            SelectedControlType = ControlType.GutschriftenControl;

            hlGutschriften.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Aufträge
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void AufträgeClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Auftragsbestätigung);
            SelectedControlType = ControlType.AufträgeControl;

            hlAufträge.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Lieferscheine
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void LieferscheineClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Lieferschein);
            SelectedControlType = ControlType.LieferscheineControl;

            hlLieferscheine.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Kasse
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void KasseClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            // Adding to a HashSet is idempotent, so Ctrl-clicking an already selected type changes
            // nothing in the filter.
            SelectedDokumentTypes.Add(DokumentTyp.Registrierkasse);
            SelectedControlType = ControlType.KassaControl;

            hlKasse.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Bestellungen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BestellClick(object sender, RoutedEventArgs e)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Bestellung);
            SelectedControlType = ControlType.BestellungControl;

            hlOrder.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Same pattern as the other type handlers: reset unless left Ctrl is held, add the type,
        /// remember its control, bold the link, recompute.
        /// </summary>
        private void WareneingangClick(object sender, RoutedEventArgs e)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Wareneingang);
            SelectedControlType = ControlType.WareneingangControl;

            hlIncomingGoods.FontWeight = FontWeights.Bold;

            Calculate();
        }


        /// <summary>
        /// Same pattern for open orders: reset unless left Ctrl is held, add the type, remember its
        /// control, bold the link, recompute.
        /// </summary>
        private void OffenerAuftragClick(object sender, RoutedEventArgs e)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.OffenerAuftrag);
            SelectedControlType = ControlType.OffenerAuftragControl;

            hlOpenOrders.FontWeight = FontWeights.Bold;

            Calculate();
        }


        /// <summary>
        ///  Rechnung 2
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung2Click(object pSender, RoutedEventArgs pE)
        {
            // The numbered invoice handlers Rechnung2 to Rechnung10 all follow the same pattern,
            // each pairing its own type, control and link.
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung2);
            SelectedControlType = ControlType.Rechnungen2Control;

            hlRechnung2.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Rechnung 3
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung3Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung3);
            SelectedControlType = ControlType.Rechnungen3Control;

            hlRechnung3.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Rechnung 4
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung4Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung4);
            SelectedControlType = ControlType.Rechnungen4Control;

            hlRechnung4.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  Rechnung 5
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung5Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung5);
            SelectedControlType = ControlType.Rechnungen5Control;

            hlRechnung5.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Rechnung 6
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung6Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung6);
            SelectedControlType = ControlType.Rechnungen6Control;

            hlRechnung6.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Rechnung 7
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung7Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung7);
            SelectedControlType = ControlType.Rechnungen7Control;

            hlRechnung7.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Rechnung 8
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung8Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung8);
            SelectedControlType = ControlType.Rechnungen8Control;

            hlRechnung8.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Rechnung 9
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung9Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung9);
            SelectedControlType = ControlType.Rechnungen9Control;

            hlRechnung9.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Rechnung 10
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Rechnung10Click(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            SelectedDokumentTypes.Add(DokumentTyp.Rechnung10);
            SelectedControlType = ControlType.Rechnungen10Control;

            hlRechnung10.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        ///  ERechnung
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void ERechnungClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentTypeListAndFontsIfCtrlClicked();

            // E-Rechnung works like the other types. Its enum value also selects the currency
            // symbol when it is the set's first element.
            SelectedDokumentTypes.Add(DokumentTyp.ERechnung);
            SelectedControlType = ControlType.ERechnungDokControl;

            hlERechnung.FontWeight = FontWeights.Bold;

            Calculate();
        }

        /// <summary>
        /// Brutto Preise
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void BruttoClick(object pSender, RoutedEventArgs pE)
        {
            // The link fonts are set here right away, then set again by SetShowDokumentStatus
            // during Refresh.
            hlBrutto.FontWeight = FontWeights.Bold;
            hlNetto.FontWeight  = FontWeights.Normal;

            SelectedBruttoPreise = true;
            // The persisted value must be written before Refresh, because Calculate reads the
            // price mode from UserSettings rather than from the field.
            UserSettings.ShowStatistikBruttoPreise = true;

            Refresh();
        }

        /// <summary>
        /// Netto Preise
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void NettoClick(object pSender, RoutedEventArgs pE)
        {
            hlBrutto.FontWeight = FontWeights.Normal;
            hlNetto.FontWeight =  FontWeights.Bold;

            SelectedBruttoPreise = false;
            // Persisting false before Refresh is what makes Calculate use net sums; the field
            // assignment above alone would be overwritten.
            UserSettings.ShowStatistikBruttoPreise = false;

            Refresh();
        }

        /// <summary>
        /// Show DokumentStatus
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void StatusOffenClick(object pSender, RoutedEventArgs pE)
        {
            // Without left Ctrl, this replaces the status selection with Offen alone. With left
            // Ctrl, Offen is added to the selected statuses.
            ResetDokumentStatusListAndFontsIfCtrlClicked();

            SelectedDokumentStatuses.Add(DokumentStatus.Offen);
            // Only the status clicked last is stored, so a multi-status selection is restored on
            // the next start as this single status.
            UserSettings.ShowDokumentStatus = (int)DokumentStatus.Offen;

            Refresh();
        }

        /// <summary>
        /// Show DokumentStatus
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void StatusBezahltClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentStatusListAndFontsIfCtrlClicked();

            SelectedDokumentStatuses.Add(DokumentStatus.Bezahlt);
            UserSettings.ShowDokumentStatus = (int)DokumentStatus.Bezahlt;

            Refresh();
        }

        /// <summary>
        /// Show DokumentStatus
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void StatusStorniertClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentStatusListAndFontsIfCtrlClicked();

            SelectedDokumentStatuses.Add(DokumentStatus.Storniert);
            UserSettings.ShowDokumentStatus = (int)DokumentStatus.Storniert;

            Refresh();
        }

        /// <summary>
        /// Show DokumentStatus
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void StatusFaelligClick(object pSender, RoutedEventArgs pE)
        {
            ResetDokumentStatusListAndFontsIfCtrlClicked();

            SelectedDokumentStatuses.Add(DokumentStatus.Fällig);
            UserSettings.ShowDokumentStatus = (int)DokumentStatus.Fällig;

            Refresh();
        }

        /// <summary>
        /// Show DokumentStatus
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void StatusAlleClick(object pSender, RoutedEventArgs pE)
        {
            // Empty means Calculate falls back to its default status list. It does not mean every
            // possible status.
            SelectedDokumentStatuses.Clear();

            // The marker -1 tells RestoreDokStatus to leave the set empty on the next start.
            UserSettings.ShowDokumentStatus = -1;

            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2011Click(object pSender, RoutedEventArgs pE)
        {
            // Calculate keeps this year only if it has documents; otherwise it picks another year
            // from the data.
            SelectedYear = 2011;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2012Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2012;
            Refresh();
        }


        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2013Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2013;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2014Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2014;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2015Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2015;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2016Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2016;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2017Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2017;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2018Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2018;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void Jahr2019Click(object pSender, RoutedEventArgs pE)
        {
            SelectedYear = 2019;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2020Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2020;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2021Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2021;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2022Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2022;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2023Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2023;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2024Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2024;
            Refresh();
        }

        /// <summary>
        /// Jahr filtern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Jahr2025Click(object sender, RoutedEventArgs e)
        {
            SelectedYear = 2025;
            Refresh();
        }

        /// <summary>
        /// Clears the bold from every document-type link. The Standard-hidden links are reset too,
        /// which has no visible effect while they are collapsed.
        /// </summary>
        private void SetAllDokTypeFontWeightNormal()
        {
            hlAngebote.FontWeight = FontWeights.Normal;
            hlRechnung.FontWeight = FontWeights.Normal;
            hlRechnung2.FontWeight = FontWeights.Normal;
            hlRechnung3.FontWeight = FontWeights.Normal;
            hlRechnung4.FontWeight = FontWeights.Normal;
            hlRechnung5.FontWeight = FontWeights.Normal;
            hlRechnung6.FontWeight = FontWeights.Normal;
            hlRechnung7.FontWeight = FontWeights.Normal;
            hlRechnung8.FontWeight = FontWeights.Normal;
            hlRechnung9.FontWeight = FontWeights.Normal;
            hlRechnung10.FontWeight = FontWeights.Normal;
            hlGutschriften.FontWeight = FontWeights.Normal;
            hlAufträge.FontWeight = FontWeights.Normal;
            hlLieferscheine.FontWeight = FontWeights.Normal;
            hlKasse.FontWeight = FontWeights.Normal;
            hlOrder.FontWeight = FontWeights.Normal;
            hlOpenOrders.FontWeight = FontWeights.Normal;
            hlIncomingGoods.FontWeight = FontWeights.Normal;
            hlERechnung.FontWeight = FontWeights.Normal;
        }

        private void ResetDokumentTypeListAndFontsIfCtrlClicked()
        {
            // Despite the method name, the reset happens when left Ctrl is not held. Holding left
            // Ctrl keeps the existing types and their bold links, so the click adds a type. Right
            // Ctrl is not checked.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                SelectedDokumentTypes.Clear();
                SetAllDokTypeFontWeightNormal();
            }
        }

        private void ResetDokumentStatusListAndFontsIfCtrlClicked()
        {
            // Same left-Ctrl rule as for types. No fonts are changed here, because
            // SetShowDokumentStatus rebuilds the status fonts during Refresh.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                SelectedDokumentStatuses.Clear();
            }
        }
    }
}
