/*
 * Drives the reminder dialog for a list of invoice documents. The constructor stores the list, and
 * DataBind preselects a reminder level from the documents' current status. Each level's click
 * handler loads that level's fee, interest rate, due period and subject from AppSettings, and
 * CalcBetrag then refreshes the displayed totals. Edits to the amount fields recompute the totals
 * only while the edited field has keyboard focus. On OK the invoices are either just marked as not
 * to be reminded, or a new reminder document is created with fee, invoice and interest positions,
 * linked to the invoices through its Referenz, and their status is advanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class MahnungWindow
    {
        /// <summary>
        /// Documents the dialog works on. The constructor sets it once, and DataBind's
        /// multi-document branch, CalcBetrag, MakeBetreffText and the OK handler read it.
        /// </summary>
        private List<Dokument> _dokumentList;
        public int? MahnungId { get; set; }
        /// <summary>
        /// Set to true when OK creates a reminder document, and to false on cancel and on Keine
        /// Mahnung.
        /// </summary>
        public bool GotoMahnungen { get; set; }

        public MahnungWindow(List<Dokument> dokumentList)
        {
            _dokumentList = dokumentList;
            InitializeComponent();
            // DataBind must run after InitializeComponent and after _dokumentList is assigned. It
            // sets the named controls, and the radio handlers it calls read the list through
            // MakeBetreffText and CalcBetrag.
            DataBind(_dokumentList);
        }


        /// <summary>
        /// Picks the starting reminder level and fills in customer, open amount and delay days.
        /// With one document the XAML bindings supply customer and amount through DataContext; with
        /// several documents the texts are set directly.
        /// </summary>
        public void DataBind(List<Dokument> pDokument)
        {
            try
            {
                // Keine Mahnung is hidden when every document is a lawyer reminder, an enforcement
                // order or a title. On an empty list All also returns true.
                if (pDokument.All(x => x.Typ == (int)DokumentTyp.Mahnung_Anwalt || x.Typ == (int)DokumentTyp.Vollstreckungsbescheid || x.Typ == (int)DokumentTyp.Titel))
                    rbKeineMahnung.Visibility = Visibility.Collapsed;

                if (pDokument.Count == 1)
                {
                    var vCurrent = pDokument.Single();
                    DataContext = vCurrent;

                    // The preselected level is the one after the document's current status: a
                    // payment reminder leads to the first reminder, a first or last reminder to
                    // the last reminder, and any other status or none to a payment reminder.
                    if (vCurrent.Mahnstatus != null)
                        switch ((MahnStatus)vCurrent.Mahnstatus)
                        {
                            case MahnStatus.Zahlungserinnerung:
                                rbErsteMahnung.IsChecked = true;
                                // Setting IsChecked in code does not raise Click, so the handler
                                // is called directly to load the level's defaults. It ignores both
                                // arguments.
                                RbErsteMahnung_OnClick(null, null);
                                break;
                            case MahnStatus.ErsteMahnung:
                                rbLetzteMahnung.IsChecked = true;
                                RbLetzteMahnung_OnClick(null, null);
                                break;
                            case MahnStatus.LetzteMahnung:
                                rbLetzteMahnung.IsChecked = true;
                                RbLetzteMahnung_OnClick(null, null);
                                break;
                            default:
                                rbZahlungserinnerung.IsChecked = true;
                                RbZahlungserinnerung_OnClick(null, null);
                                break;
                        }
                    else
                    {
                        rbZahlungserinnerung.IsChecked = true;
                        RbZahlungserinnerung_OnClick(null, null);
                    }


                    // The document's delay days seed the days field that the interest calculation
                    // reads.
                    tbVerzugszinsenTage.Text = vCurrent.ZahlungsverzugTage.ToNullString();
                    tbVerzugszinsenTage.IsEnabled = true;

                    // Needed again because the radio handler above ran CalcBetrag before the delay
                    // days were filled in.
                    CalcBetrag();
                }
                else
                {
                    // With several documents there is no DataContext, so the summed open amount is
                    // written over the TextBlock. Sum skips null amounts and yields 0 when every
                    // amount is null.
                    var vSumme = pDokument.Sum(x => x.OffeneSumme);
                    TbOffenerBetrag.SetValue(TextBlock.TextProperty, vSumme.GetValueOrDefault(0M).ToString("N2"));

                    // The customer name is shown only when all documents share one KundeID;
                    // otherwise the field stays empty.
                    if (pDokument.GroupBy(x => x.KundeID)
                            .Count() == 1)
                        TbKunde.SetValue(TextBlock.TextProperty, pDokument.First()?.KundenBezeichnung);

                    // The highest status among the documents decides the level. A lawyer reminder
                    // or a last reminder leads to the last reminder, a first reminder to the first
                    // reminder, and anything else to a payment reminder. Example: documents with a
                    // payment reminder and a first reminder preselect the first reminder.
                    if (_dokumentList.Any(y => y.Mahnstatus.HasValue && y.Mahnstatus.Value == (int)MahnStatus.Mahnanwalt))
                    {
                        rbLetzteMahnung.IsChecked = true;
                        RbLetzteMahnung_OnClick(null, null);
                    }
                    else if (_dokumentList.Any(y => y.Mahnstatus.HasValue && y.Mahnstatus.Value == (int)MahnStatus.LetzteMahnung))
                    {
                        rbLetzteMahnung.IsChecked = true;
                        RbLetzteMahnung_OnClick(null, null);
                    }
                    else if (_dokumentList.Any(y => y.Mahnstatus.HasValue && y.Mahnstatus.Value == (int)MahnStatus.ErsteMahnung))
                    {
                        rbErsteMahnung.IsChecked = true;
                        RbErsteMahnung_OnClick(null, null);
                    }
                    else
                    {
                        rbZahlungserinnerung.IsChecked = true;
                        RbZahlungserinnerung_OnClick(null, null);
                    }

                    // Takes the smallest delay among the documents. Min ignores null values and
                    // returns null when all values are null or the list is empty.
                    var vMinTage = _dokumentList.Select(x => x.ZahlungsverzugTage)
                        .Min();

                    tbVerzugszinsenTage.Text = vMinTage.ToNullString();

                    CalcBetrag();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the dialog stays open with whatever was filled
                // in before the failure.
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);

            }
        }


        /// <summary>
        /// Recomputes the fee, interest and grand total labels from the current editor values. The
        /// interest comes from Helpers.CalculateZinsen, using the open amount, the rate and the
        /// days field.
        /// </summary>
        private void CalcBetrag()
        {
            if (_dokumentList.Count == 1)
            {
                var vCurrent = _dokumentList.Single();
                var vOffeneSumme = vCurrent.OffeneSumme;

                var vGebuehr = tbMahnkosten.EditValue.ToDecimal();
                tbMahnkostenBetrag.Text = $"{vGebuehr:n2}";

                var vZinssatz = tbVerzugszinsen.EditValue.ToDecimal();
                var vTage = Common.GetInteger(tbVerzugszinsenTage.EditValue);
                var vZinsen = Helpers.CalculateZinsen(vOffeneSumme, vZinssatz, vTage);

                tbVerzugszinsenBetrag.Text = $"{vZinsen:n2}";

                // Nulls count as zero, so a missing fee or rate still yields a total. Example: an
                // open amount of 500.00, a fee of 5.00 and an interest result of 3.29 give 508.29.
                decimal vGesamt = vOffeneSumme.GetValueOrDefault(0M) + vGebuehr.GetValueOrDefault(0M) + vZinsen.GetValueOrDefault(0M);
                tbGesamtsumme.Text = $"{vGesamt:n2}";
            }
            else
            {
                // Open amounts and interest are summed across all documents, all with the same
                // rate and the one days field. The fee is added only once, not per document.
                decimal? vOffeneSumme = 0;
                decimal? vZinsen = 0;
                var vGebuehr = tbMahnkosten.EditValue.ToDecimal();
                tbMahnkostenBetrag.Text = $"{vGebuehr:n2}";
                var vZinssatz = tbVerzugszinsen.EditValue.ToDecimal();
                var vTage = Common.GetInteger(tbVerzugszinsenTage.EditValue);
                foreach (var vCurrent in _dokumentList)
                {
                    vOffeneSumme += vCurrent.OffeneSumme.GetValueOrDefault(0M);
                    vZinsen += Helpers.CalculateZinsen(vCurrent.OffeneSumme, vZinssatz, vTage).GetValueOrDefault(0M);
                }

                tbVerzugszinsenBetrag.Text = $"{vZinsen:n2}";
                decimal vGesamt = vOffeneSumme.GetValueOrDefault(0M) + vGebuehr.GetValueOrDefault(0M) + vZinsen.GetValueOrDefault(0M);
                tbGesamtsumme.Text = $"{vGesamt:n2}";
            }
        }


        /// <summary>
        /// Cancel leaves all documents unchanged and closes the dialog with a false result.
        /// </summary>
        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            GotoMahnungen = false;
            DialogResult = false;
        }


        /// <summary>
        /// Builds and saves the reminder from the current dialog state. The previous cursor is
        /// restored in finally, including on the early return and on errors.
        /// </summary>
        private async void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            var vCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                DokumentTyp vTyp = DokumentTyp.Zahlungserinnerung;
                // Storniert stays only when none of the four level buttons is checked.
                MahnStatus vMahnStatus = MahnStatus.Storniert;

                GotoMahnungen = true;

                if (rbZahlungserinnerung.IsChecked.GetValueOrDefault(false))
                {
                    vTyp = DokumentTyp.Zahlungserinnerung;
                    vMahnStatus = MahnStatus.Zahlungserinnerung;
                }
                else if (rbErsteMahnung.IsChecked.GetValueOrDefault(false))
                {
                    vTyp = DokumentTyp.ErsteMahnung;
                    vMahnStatus = MahnStatus.ErsteMahnung;
                }
                else if (rbLetzteMahnung.IsChecked.GetValueOrDefault(false))
                {
                    vTyp = DokumentTyp.LetzteMahnung;
                    vMahnStatus = MahnStatus.LetzteMahnung;
                }
                else if (rbKeineMahnung.IsChecked.GetValueOrDefault(false))
                {
                    // Keine Mahnung only stamps the status on each document and closes the dialog.
                    // No reminder document is created and AppSettings is not saved.
                    vMahnStatus = MahnStatus.KeineMahnung;
                    GotoMahnungen = false;


                    foreach (var vCurrentDokument in _dokumentList)
                    {
                        DokumentDal.SetMahnstatus(vCurrentDokument, vMahnStatus);
                    }

                    AppDataSettings.UserSettings.Save();
                    DialogResult = true;
                    return;
                }


                AppSettings.Save();


                // A new document of the chosen type is created before the customer question and
                // before anything is filled in. Update stores it further down.
                var vMahnungDokument = await DokumentDal.CreatePhysicalAsync(vTyp);

                // Position 1 is reserved for the fee; invoice and interest positions count up from
                // 2.
                const int vPositionsNrStart = 2;

                var vZinssatz = tbVerzugszinsen.EditValue.ToDecimal();

                int vKundeAnzahl = _dokumentList.GroupBy(x => x.KundeID)
                    .Count();

                // Documents of more than one customer trigger a question. No stops without closing
                // the dialog, and Yes goes on without copying customer data. With one customer,
                // result stays None and the first document's customer fields are copied.
                var result = MessageBoxResult.None;

                if (vKundeAnzahl > 1)
                {
                    result = MessageBox.ShowQuestion("Es gibt mehr Kunden, möchten Sie weitermachen (ohne Kunden)?");
                }

                if (result != MessageBoxResult.No)
                {
                    // Set again after the question so that the wait cursor shows for the remaining
                    // work.
                    Mouse.OverrideCursor = Cursors.Wait;

                    if (result != MessageBoxResult.Yes)
                        DokumentDal.CopyKundenFields(vMahnungDokument, _dokumentList.First());


                    vMahnungDokument.Nextmahnung = deFälligkeit.DateTime;
                    vMahnungDokument.Mahnstatus = (int?)vMahnStatus;
                    vMahnungDokument.Betreff = tbBetreff.Text;

                    int vPosNr = vPositionsNrStart;

                    // A fee position is added only when both the amount and its label are filled
                    // in. Its price is taken from the amount's display text at 0 percent VAT and
                    // entered as gross.
                    if (!string.IsNullOrWhiteSpace(tbMahnkosten.DisplayText) && !string.IsNullOrWhiteSpace(tbMahnkostenText.Text))
                    {
                        var vMahnKosten = PositionDal.Create(vMahnungDokument, 1);
                        vMahnungDokument.Position.Add(vMahnKosten);
                        vMahnKosten.Name = tbMahnkostenText.DisplayText;
                        vMahnKosten.Ustprozent = 0M;
                        vMahnKosten.Brutto = tbMahnkosten.DisplayText.ToDecimal();
                        vMahnKosten.IstPreisBrutto = true;
                        vMahnKosten.RenewPreise();
                        PositionDal.UpdateWithLager(vMahnKosten, vMahnungDokument.DokumentTyp);
                    }


                    foreach (var vDokument in _dokumentList)
                    {
                        // Each invoice becomes one position with its open amount as the gross
                        // price. vPosNr++ hands out the current number and then advances it.
                        // Example with a fee and interest on two invoices: fee 1, invoice A 2,
                        // interest A 3, invoice B 4, interest B 5.
                        var vPosDokument = PositionDal.Create(vMahnungDokument, vPosNr++);
                        vMahnungDokument.Position.Add(vPosDokument);
                        vPosDokument.Name = vDokument.Name;
                        vPosDokument.Ustprozent = 0M;
                        vPosDokument.Brutto = vDokument.OffeneSumme;
                        vPosDokument.IstPreisBrutto = true;
                        vPosDokument.RenewPreise();
                        PositionDal.UpdateWithLager(vPosDokument, vMahnungDokument.DokumentTyp);


                        // An interest position follows its invoice only when both the rate and its
                        // label are filled in.
                        if (!string.IsNullOrWhiteSpace(tbVerzugszinsen.DisplayText) &&
                            !string.IsNullOrWhiteSpace(tbVerzugszinsenText.DisplayText))
                        {
                            var vPosVerzugszins = PositionDal.Create(vMahnungDokument, vPosNr++);
                            vMahnungDokument.Position.Add(vPosVerzugszins);
                            var vOffeneSumme = vDokument.OffeneSumme;
                            // The document's own delay days win, and the days field is used only
                            // when the document has none. So the booked interest can differ from
                            // the CalcBetrag preview, which always uses the field.
                            int? vVerzugsTage = vDokument.ZahlungsverzugTage ?? tbVerzugszinsenTage.EditValue.ToInteger();

                            vPosVerzugszins.Name = tbVerzugszinsenText.DisplayText + " " + vDokument.Name;
                            // The description is built from a localized format using the rate as
                            // displayed and the days actually used.
                            vPosVerzugszins.Beschreibung = string.Format(Localization.MahnungWindowRes.VerzugszinsenInDerHöhe,
                                tbVerzugszinsen.DisplayText, vVerzugsTage);
                            vPosVerzugszins.Ustprozent = 0M;
                            vPosVerzugszins.Brutto = Helpers.CalculateZinsen(vOffeneSumme, vZinssatz, vVerzugsTage);
                            vPosVerzugszins.IstPreisBrutto = true;
                            vPosVerzugszins.RenewPreise();
                            PositionDal.UpdateWithLager(vPosVerzugszins, vMahnungDokument.DokumentTyp);
                        }

                    }

                    // Totals are recalculated once all positions are in place, before the reminder
                    // is stored, from the positions added to it above.
                    vMahnungDokument.CalcAll(null, true);

                    foreach (var vDokument in _dokumentList)
                    {
                        // Lawyer reminders, enforcement orders and titles are not added to the new
                        // reminder's Referenz. Instead, the status goes to the documents named in
                        // their own comma-separated Referenz. Example: "R-1,,R-2" yields R-1 and
                        // R-2; each is looked up by name in AppData.DokumentList and skipped if
                        // not found.
                        switch (vDokument.Typ)
                        {
                            case (int)DokumentTyp.Mahnung_Anwalt:
                            case (int)DokumentTyp.Vollstreckungsbescheid:
                            case (int)DokumentTyp.Titel:
                                {
                                    var vReferenzen = new List<string>();

                                    if (!string.IsNullOrWhiteSpace(vDokument.Referenz))
                                    {
                                        if (vDokument.Referenz.Contains(","))
                                        {
                                            var vRefs = vDokument.Referenz.Split(',');

                                            foreach (string vCurrentRefs in vRefs)
                                            {
                                                if (!string.IsNullOrWhiteSpace(vCurrentRefs))
                                                    vReferenzen.Add(vCurrentRefs);
                                            }
                                        }
                                        else
                                        {
                                            vReferenzen.Add(vDokument.Referenz);
                                        }



                                        foreach (var vDokumentRef in vReferenzen)
                                        {
                                            var vCurrentMahnung = AppData.DokumentList
                                                .FirstOrDefault(pX => pX.Name == vDokumentRef);

                                            if (vCurrentMahnung != null)
                                                DokumentDal.SetMahnstatus(vCurrentMahnung, vMahnStatus);

                                        }
                                    }
                                    break;
                                }

                            default:
                                {
                                    // Other documents are appended to the reminder's Referenz as a
                                    // comma-separated list and get the new status directly.
                                    // Example: invoices give.
                                    if (!string.IsNullOrEmpty(vMahnungDokument.Referenz))
                                        vMahnungDokument.Referenz += ",";

                                    vMahnungDokument.Referenz += vDokument.Name;
                                    DokumentDal.SetMahnstatus(vDokument, vMahnStatus);

                                    break;
                                }
                        }
                    }

                    // Strips a trailing comma, such as one left when the last appended name is
                    // empty.
                    if (vMahnungDokument.Referenz.EndsWith(","))
                        vMahnungDokument.Referenz = vMahnungDokument.Referenz.Substring(0, vMahnungDokument.Referenz.Length - 1);

                    // Stores the filled reminder document together with its positions and
                    // references.
                    DokumentDal.Update(vMahnungDokument);
                    MahnungId = vMahnungDokument.ID;


                    AppDataSettings.UserSettings.Save();


                    // Closes the dialog with a true result. After a No answer this line is never
                    // reached, so the dialog stays open.
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);

            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }


        /// <summary>
        /// Loads the payment reminder defaults: the fee, the interest rate, a due date of today
        /// plus the configured days (0 when unset), and a subject made of the configured label plus
        /// the document names. It then refreshes the totals.
        /// </summary>
        private void RbZahlungserinnerung_OnClick(object pSender, RoutedEventArgs pE)
        {
            var vCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // These assignments raise EditValueChanged, but those handlers recalculate only
                // while their field has keyboard focus, so CalcBetrag runs once at the end.
                tbMahnkosten.EditValue = AppSettings.MahnungZahlungserinnerungGebühr;
                tbVerzugszinsen.EditValue = AppSettings.MahnungZahlungserinnerungZinsen;

                deFälligkeit.EditValue = DateTime.Now.Date.AddDays(AppSettings.MahnungZahlungserinnerungFrist.GetValueOrDefault(0));

                string vBetreffText = MakeBetreffText();
                tbBetreff.Text = AppSettings.MahnungZahlungserinnerungBez + " : " + vBetreffText;

                CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);

            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }


        /// <summary>
        /// Joins the document names with commas; for example give. An empty
        /// list gives an empty string.
        /// </summary>
        private string MakeBetreffText()
        {
            string vBetreffText = "";
            _dokumentList.ForEach(x => vBetreffText += x.Name + ",");

            // Removes the comma that the loop appends after the last name.
            if (vBetreffText.EndsWith(","))
                vBetreffText = vBetreffText.Substring(0, vBetreffText.Length - 1);

            return vBetreffText;
        }


        /// <summary>
        /// Same steps as the payment reminder handler, using the first reminder settings.
        /// </summary>
        private void RbErsteMahnung_OnClick(object pSender, RoutedEventArgs pE)
        {
            var vCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                tbMahnkosten.EditValue = AppSettings.MahnungErsteMahnungGebühr;
                tbVerzugszinsen.EditValue = AppSettings.MahnungErsteMahnungZinsen;

                deFälligkeit.EditValue = DateTime.Now.Date.AddDays(AppSettings.MahnungErsteMahnungFrist.GetValueOrDefault(0));

                string vBetreffText = MakeBetreffText();
                tbBetreff.Text = AppSettings.MahnungErsteMahnungBez + " : " + vBetreffText;

                CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);

            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }



        /// <summary>
        /// Same steps as the payment reminder handler, using the last reminder settings.
        /// </summary>
        private void RbLetzteMahnung_OnClick(object pSender, RoutedEventArgs pE)
        {
            var vCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                tbMahnkosten.EditValue = AppSettings.MahnungLetzteMahnungGebühr;
                tbVerzugszinsen.EditValue = AppSettings.MahnungLetzteMahnungZinsen;

                deFälligkeit.EditValue = DateTime.Now.Date.AddDays(AppSettings.MahnungLetzteMahnungFrist.GetValueOrDefault(0));

                string vBetreffText = MakeBetreffText();
                tbBetreff.Text = AppSettings.MahnungLetzteMahnungBez + " : " + vBetreffText;

                CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);

            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }



        /// <summary>
        /// Clears fee, rate, due date and subject without recalculating totals. The OK handler
        /// reads none of these fields for this level.
        /// </summary>
        private void RbKeineMahnung_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                tbMahnkosten.EditValue = String.Empty;
                tbVerzugszinsen.EditValue = String.Empty;
                deFälligkeit.EditValue = null;
                tbBetreff.Text = String.Empty;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        /// <summary>
        /// Recalculates only on user edits. Changes made by the level handlers arrive while this
        /// field has no keyboard focus.
        /// </summary>
        private void tbMahnkosten_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                if (tbMahnkosten.IsKeyboardFocusWithin)
                    CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        /// <summary>
        /// Same focus rule as the fee field, so that only typing in the rate triggers a
        /// recalculation.
        /// </summary>
        private void tbVerzugszinsen_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {

            try
            {
                if (tbVerzugszinsen.IsKeyboardFocusWithin)
                    CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        /// <summary>
        /// Same focus rule for the days field, whose value CalcBetrag uses for every document.
        /// </summary>
        private void tbVerzugszinsenTage_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                if (tbVerzugszinsenTage.IsKeyboardFocusWithin)
                    CalcBetrag();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);
            }
        }
    }
}
