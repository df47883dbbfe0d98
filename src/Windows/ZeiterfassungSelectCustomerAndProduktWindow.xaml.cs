/*
 * Dialog that lets the user pick a customer and a product for billing time entries, then builds an
 * invoice from them. The constructor fills both combo boxes and restores the last saved choice.
 * Typing in either search box replaces that combo's list and clears its selection. OK stores the
 * choice in the app settings and closes with DialogResult true. The combos bind two-way to
 * SelectedKunde and SelectedProdukt, so GenerateInvoice, called on the instance afterwards, reads
 * what the user picked together with the chosen radio button. DeterminePreciseHours is a
 * standalone static helper that turns a timespan minus a pause into hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;

namespace SelteFen.Windows {
    /// <summary>
    /// Interaktionslogik für ZeiterfassungSelectCustomerAndProduktWindow.xaml
    /// </summary>
    public partial class ZeiterfassungSelectCustomerAndProduktWindow : DXWindow, System.ComponentModel.INotifyPropertyChanged {

        /// <summary>
        /// Raised by OnPropertyChanged so the two-way SelectedItem bindings also see changes made
        /// in code, such as the restored selections.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private Produkt _selectedProdukt;
        private Kunde _selectedKunde;

        public Kunde SelectedKunde {
            get { return _selectedKunde; }
            set {
                _selectedKunde = value;
                OnPropertyChanged();
            }
        }

        public Produkt SelectedProdukt {
            get { return _selectedProdukt; }
            set {
                _selectedProdukt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the radio button directly. A null IsChecked counts as false, which selects the
        /// single combined position in GenerateInvoice.
        /// </summary>
        public bool CreateDifferentPositions => rbCreateDiff.IsChecked.GetValueOrDefault(false);


        public ZeiterfassungSelectCustomerAndProduktWindow() {
            Title = AppDataSettings.Localization.AppSettings.KundenUndProduktAuswählen;

            // DataContext is set before InitializeComponent so the SelectedItem bindings in XAML
            // resolve against this window from the start. InitDataSources must follow
            // InitializeComponent because it uses the named combo boxes.
            DataContext = this;
            InitializeComponent();
            InitDataSources();
        }

        private void InitDataSources() {
            // Customers come from the filtered list, sorted by BezeichnungNummer and then by
            // Nummer descending. Products exclude those with Gesperrt true; a null Gesperrt counts
            // as not locked.
            cbKunde.ItemsSource = AppDataSettings.AppData.KundeListFilterd.OrderBy(pX => pX.BezeichnungNummer).ThenByDescending(pY => pY.Nummer).ToList();
            cbProdukt.ItemsSource = ProduktDataAccess.GetAll(pX => !pX.Gesperrt.GetValueOrDefault(false)).OrderBy(pX => pX.Name).ThenByDescending(pY => pY.Nummer).ToList();

            // The casts hold because ToList has just assigned List instances. An ID that is no
            // longer present yields null, which leaves the combo empty.
            SelectedProdukt = ((List<Produkt>)cbProdukt.ItemsSource).FirstOrDefault(pX => pX.ID == AppDataSettings.AppSettings.ZeiterfassungLastSelectedProdukt);
            SelectedKunde = ((List<Kunde>)cbKunde.ItemsSource).FirstOrDefault(pX => pX.ID == AppDataSettings.AppSettings.ZeiterfassungLastSelectedKunde);
        }

        private void BtnExitClick(object pSender, RoutedEventArgs pE) {
            try {
                // Only non-null choices are stored, so confirming with an empty combo keeps the
                // previously remembered ID.
                if (SelectedProdukt != null)
                    AppDataSettings.AppSettings.ZeiterfassungLastSelectedProdukt = SelectedProdukt.ID;

                if (SelectedKunde != null)
                    AppDataSettings.AppSettings.ZeiterfassungLastSelectedKunde = SelectedKunde.ID;

                AppDataSettings.AppSettings.Save(null, true);

                DialogResult = true;
                Close();
            } catch (Exception exception) {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        private void TbKundeSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE) {
            // Clearing the selection first also sets SelectedKunde to null through the two-way
            // binding, so a stale customer is not kept while the list changes.
            cbKunde.SelectedItem = null;
            Common.DbgTimerStart("SearchInKunde start");
            // The search runs over the full KundeList, not the filtered list used at startup, and
            // is ordered by the SortKundenAbsteigend setting.
            var lKundes = Helpers.SearchInKunde(tbKundeSearch.Text, AppDataSettings.AppData.KundeList.ToList(), AppDataSettings.AppSettings.SortKundenAbsteigend).ToList();
            Common.DbgTimerEnd("SearchInKunde end");
            cbKunde.ItemsSource = lKundes;
            // Opens the dropdown so the matches are visible immediately.
            cbKunde.ShowPopup();
        }

        private void TbProduktSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE) {
            // Same pattern as the customer search: clear the selection, rebuild the list from
            // Helpers.SearchInProdukte, then open the dropdown.
            cbProdukt.SelectedItem = null;
            Common.DbgTimerStart("SearchInProdukt start");
            var lProdukt = Helpers.SearchInProdukte(tbProduktSearch.Text, AppDataSettings.AppSettings.SortProduktAbsteigend).ToList();
            Common.DbgTimerEnd("SearchInProdukt end");
            cbProdukt.ItemsSource = lProdukt;
            cbProdukt.ShowPopup();
        }
        
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string pPropertyName = null) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Creates a new invoice document filled with the selected customer's values, adds
        /// positions for the given time entries and links each entry to its position through
        /// PositionID. It reads SelectedKunde, SelectedProdukt and CreateDifferentPositions, so it
        /// belongs after the dialog has been confirmed.
        /// </summary>
        public Dokument GenerateInvoice(List<Zeiterfassung> pSelectedAppointments) {

            var lNewInvoiceDocumentModel = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            lNewInvoiceDocumentModel.Status = (int)DokumentStatus.Offen;
            lNewInvoiceDocumentModel.Datum = DateTime.Now;
            DokumentDal.InsertKundeValuesToDokument(SelectedKunde, lNewInvoiceDocumentModel);

            Position lInvoicePositionModel;
            if (CreateDifferentPositions) {
                // One position per entry: the quantity is the entry's Hour, and the description
                // holds its from/to times, subject and description on separate lines.
                foreach (Zeiterfassung lZeiterfassungModel in pSelectedAppointments) {
                    lInvoicePositionModel = PositionDal.CreateDefault(lNewInvoiceDocumentModel, 1);
                    lInvoicePositionModel.IstPreisBrutto = true;
                    // With a product, the name, gross price, tax rate and product link come from
                    // it. Without one, the entry's description becomes the name, with a price of
                    // zero and the default tax rate.
                    if (SelectedProdukt != null) {
                        lInvoicePositionModel.Name = SelectedProdukt.Name.ToNullString();
                        lInvoicePositionModel.Brutto = SelectedProdukt.Bruttopreis ?? SelectedProdukt.Nettopreis;
                        lInvoicePositionModel.Ustprozent = SelectedProdukt.Ust;
                        lInvoicePositionModel.ProduktID = SelectedProdukt.ID;
                    } else {
                        lInvoicePositionModel.Name = lZeiterfassungModel.Beschreibung.ToNullString();
                        lInvoicePositionModel.Brutto = 0;
                        lInvoicePositionModel.Ustprozent = AppDataSettings.AppSettings.StandardUst;
                    }

                    lInvoicePositionModel.Menge = lZeiterfassungModel.Hour;
                    lInvoicePositionModel.Einheit = AppDataSettings.Localization.AppSettings.Stunde;
                    lInvoicePositionModel.RenewPreise();
                    lInvoicePositionModel.DokumentID = lNewInvoiceDocumentModel.ID;
                    lInvoicePositionModel.Beschreibung = $"{AppDataSettings.Localization.AppSettings.From}: {lZeiterfassungModel.Von}"
                                                       + $" - {AppDataSettings.Localization.AppSettings.To}: {lZeiterfassungModel.Bis}"
                                                       + Environment.NewLine + lZeiterfassungModel.Betreff
                                                       + Environment.NewLine + lZeiterfassungModel.Beschreibung;
                    // The entry is updated only after the position is stored, so PositionID takes
                    // the ID the position has after UpdateWithLager.
                    PositionDal.UpdateWithLager(lInvoicePositionModel, DokumentTyp.Rechnung);

                    lZeiterfassungModel.PositionID = lInvoicePositionModel.ID;
                    ZeiterfassungDal.Update(lZeiterfassungModel);
                }

            } else {
                lInvoicePositionModel = PositionDal.CreateDefault(lNewInvoiceDocumentModel, 1);
                lInvoicePositionModel.IstPreisBrutto = true;
                if (SelectedProdukt != null) {
                    lInvoicePositionModel.Name = SelectedProdukt.Name.ToNullString();
                    lInvoicePositionModel.Brutto = SelectedProdukt.Bruttopreis ?? SelectedProdukt.Nettopreis;
                    lInvoicePositionModel.Ustprozent = SelectedProdukt.Ust;
                    lInvoicePositionModel.ProduktID = SelectedProdukt.ID;
                } else {
                    // Without a product, all entry descriptions, duplicates included, are joined
                    // line by line into the name.
                    var lName = string.Join(Environment.NewLine, pSelectedAppointments.Select(pX => pX.Beschreibung));
                    lInvoicePositionModel.Name = lName.ToNullString();
                    lInvoicePositionModel.Brutto = 0;
                    lInvoicePositionModel.Ustprozent = AppDataSettings.AppSettings.StandardUst;
                }

                lInvoicePositionModel.DokumentID = lNewInvoiceDocumentModel.ID;
                decimal lMenge = 0;
                // Null hours count as zero. For entries of 1.5 and 2.25 hours, the single position
                // gets a Menge of 3.75.
                foreach (Zeiterfassung lZeiterfassung in pSelectedAppointments) {
                    lMenge += lZeiterfassung.Hour.GetValueOrDefault(0);
                }

                lInvoicePositionModel.Menge = lMenge;
                lInvoicePositionModel.Einheit = AppDataSettings.Localization.AppSettings.Stunde;
                lInvoicePositionModel.RenewPreise();

                // Subjects and descriptions are de-duplicated and joined with semicolons. The time
                // range runs from the earliest Von to the latest Bis across all entries.
                var lBetreff = string.Join("; ", pSelectedAppointments.Select(pX => pX.Betreff).Distinct());
                var lBeschreibung = string.Join("; ", pSelectedAppointments.Select(pX => pX.Beschreibung).Distinct());
                lInvoicePositionModel.Beschreibung = $"{AppDataSettings.Localization.AppSettings.From}: {pSelectedAppointments.Min(pX => pX.Von)}"
                                                   + $" - {AppDataSettings.Localization.AppSettings.To}: {pSelectedAppointments.Max(pX => pX.Bis)}"
                                                   + Environment.NewLine + lBetreff
                                                   + Environment.NewLine + lBeschreibung;
                PositionDal.UpdateWithLager(lInvoicePositionModel, DokumentTyp.Rechnung);

                // Every selected entry points to the same combined position.
                foreach (Zeiterfassung lZeiterfassung in pSelectedAppointments) {
                    lZeiterfassung.PositionID = lInvoicePositionModel.ID;
                    ZeiterfassungDal.Update(lZeiterfassung);
                }
            }

            // The document is saved last, after all its positions exist.
            DokumentDal.Update(lNewInvoiceDocumentModel);
            return lNewInvoiceDocumentModel;
        }

        /// <summary>
        /// Method to calculate precise hours
        /// </summary>
        /// <param name="pStartTimestamp">Start timestamp</param>
        /// <param name="pStopTimestamp">End timestamp</param>
        /// <param name="pPauseMinutes">Pause in minutes</param>
        /// <returns>The worked hours between the start and stop timestamps minus the pause</returns>
        public static decimal DeterminePreciseHours(DateTime pStartTimestamp, DateTime pStopTimestamp, decimal pPauseMinutes) {
            // Converts the span to hours through milliseconds; for example, 08:00 to 16:30 gives
            // 8.5.
            decimal lHours = (decimal)(pStopTimestamp - pStartTimestamp).TotalMilliseconds / (decimal)60 / (decimal)60 / (decimal)1000;

            // The pause is in minutes, so 30 becomes 0.5 and the example returns 8.00. A pause
            // longer than the span, or a stop before the start, gives a negative result.
            // Math.Round on decimal rounds midpoints to even, so 1.125 becomes 1.12.
            decimal lPauseHours = pPauseMinutes / (decimal)60;
            return Math.Round(lHours - lPauseHours, 2);
        }
    }
}
