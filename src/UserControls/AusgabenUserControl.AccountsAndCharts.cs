/*
 * Turns bookings (Buchung) into one tab per account with a running balance, into day, week or
 * month chart series, into print previews, and into new or copied bookings. Toolbar and panel
 * handlers set a wait cursor, call binding and refresh methods, and always send exceptions to
 * Common.HandleException and then Common.ShowExceptionMessageBox. RefreshKontenPanel reads the
 * current view _viewBuchungenList and narrows it with FilteredBuchungen according to cbKontoSelect
 * and the income and expense checkboxes. RefreshChartsPanel reads the unfiltered _buchungenList
 * instead. State shared across handlers includes _viewBuchungenList, _buchungenList,
 * _printableControlLink and the _isReverse flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.Windows;
using GemBox.Spreadsheet;
using Microsoft.Win32;
using Newtonsoft.Json;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Controls.Button;
using CheckEdit = DevExpress.Xpf.Editors.CheckEdit;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Forms.Control;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DateTime = System.DateTime;
using Exception = System.Exception;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Timer = System.Threading.Timer;
using UserControl = System.Windows.Controls.UserControl;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl : UserControl
    {
        #region Common functions related to account and account balance calculation
       

        /// <summary>
        /// Rebuilds the account tabs from scratch on every call; the tabs are cleared first so that
        /// repeated refreshes replace tabs instead of adding to them.
        /// </summary>
        private void RefreshKontenPanel()
        {
            kontenTabControl.Items.Clear();

            // _viewBuchungenList is a collection view, so enumerating it yields only the bookings
            // its current filter and sort let through.
            var vFilteredBuchungen = _viewBuchungenList.Cast<Buchung>().ToList();

            #region Filter result by selected konten. This All function -> if container is empty, use whole list

            vFilteredBuchungen = FilteredBuchungen(vFilteredBuchungen);

            #endregion


            // Rows are grouped by Konto and ordered by GetKontoNummer, with the account key itself
            // breaking ties between equal numbers.
            var vGroups = GetSollHabenDataSource(vFilteredBuchungen, AppDataSettings.UserSettings.SaldoWithUst).GroupBy(pX => pX.Konto).OrderBy(pX => pX.Key.GetKontoNummer()).ThenBy(pX => pX.Key).ToList();


            #region Filter end the new list by selected konten

            var vResultList = vGroups;

            // With a selection, groups whose account key is not selected are dropped. With no
            // selection every group stays, which matches FilteredBuchungen returning the whole
            // list.
            if (cbKontoSelect.SelectedItems.Count > 0)
            {
                vResultList = vGroups.Where(pX => cbKontoSelect.SelectedItems.Contains(pX.Key)).ToList();
            }

            #endregion


            foreach (var vGroup in vResultList)
            {
                var vTabItem = new DXTabItem();

                // The header shows the account and the absolute value of total Soll minus total
                // Haben, so the sign is lost. For example, Soll 100 and Haben 250 both give a
                // header amount of 150.00, formatted n2 in the current culture.
                vTabItem.Header = $"{vGroup.Key}: {Math.Abs((vGroup.Sum(pX => pX.Soll) - vGroup.Sum(pX => pX.Haben)) ?? 0):n2}";
                vTabItem.Width = 250;


                // Items are sorted newest first for display, but the balance is built from the
                // oldest item, at the end of the array. Bookings with equal dates keep their group
                // order because OrderByDescending is stable.
                var vVieItem = vGroup.OrderByDescending(pX => pX.Datum).ToArray();

                #region Saldo-Berechnung

                // Walks from the oldest item at the last index to the newest at index 0. Each
                // Saldo is the older neighbour's Saldo plus its own Soll minus Haben, with null
                // counted as 0. Example: oldest Soll 100 gives 100, then Haben 30 gives 70, then
                // the newest Soll 50 gives 120, so the top row holds the final balance.
                for (int i = vVieItem.Length - 1; i >= 0; i--)
                    if (i < vVieItem.Length - 1)
                    {
                        vVieItem[i].Saldo = (vVieItem[i + 1].Saldo ?? 0) + (vVieItem[i].Soll ?? 0) - (vVieItem[i].Haben ?? 0);
                    }
                    else
                    {
                        vVieItem[i].Saldo = (vVieItem[i].Soll ?? 0) - (vVieItem[i].Haben ?? 0);
                    }

                #endregion

                // The detail control receives the newest-first array whose items now carry the
                // computed Saldo values.
                vTabItem.Content = new KontoDetailControl
                {
                    DataContext = vVieItem
                };

                kontenTabControl.Items.Add(vTabItem);
            }

        }


        /// <summary>
        /// Returns the input list unchanged when no account is selected. Otherwise it keeps a
        /// booking if its counter-account side or its account side passes the rules below.
        /// </summary>
        private List<Buchung> FilteredBuchungen(List<Buchung> vFilteredBuchungen)
        {
            if (cbKontoSelect.SelectedItems.Count > 0)
            {
                vFilteredBuchungen = vFilteredBuchungen.Where(delegate (Buchung pX)
                {

                    // Counter-account rule: GKonto must be selected, and either the income
                    // checkbox is not checked (null counts as unchecked) or GKonto is in one of
                    // the three income or credit account lists.
                    if (
                        //Wenn das Gegenkonto gewählt ist, UND die Einnahmen nicht gewählt wurden ODER das Gegenkonto vom Typ "Einnahmen" ist
                        cbKontoSelect.SelectedItems.Contains(pX.GKonto)
                        && (chkSelectEinnahmen.IsChecked != true
                            || AppDataSettings.AppSettings.KontenplanErtragskontoList.Contains(pX.GKonto)
                            || AppDataSettings.AppSettings.KontenplanGutschriftkontoEu0Prozent.Contains(pX.GKonto)
                            || AppDataSettings.AppSettings.KontenplanErtragskontoAusland0Prozent.Contains(pX.GKonto)))
                    {
                        return true;
                    }


                    //Wenn das Konto gewählt ist, UND die Ausgaben nicht gewählt wurden ODER das Konto vom Typ "Ausgaben" ist
                    if (
                        cbKontoSelect.SelectedItems.Contains(pX.Konto) &&
                        (chkSelectAusgaben.IsChecked != true ||
                        AppDataSettings.AppSettings.KontenplanAusgabenList.Contains(pX.Konto) ||
                        AppDataSettings.AppSettings.KontenplanGutschrift.Contains(pX.Konto) ||
                        AppDataSettings.AppSettings.KontenplanGutschriftkontoEu0Prozent.Contains(pX.Konto) ||
                        AppDataSettings.AppSettings.KontenplanGutschriftontoAusland0Prozent.Contains(pX.Konto))
                       )
                    {
                        return true;
                    }

                    // Reached when neither side qualifies. For example, with the expense checkbox
                    // checked, a booking whose selected Konto is in none of the four expense or
                    // credit lists is excluded unless its GKonto passes the first rule.
                    return false;

                }).ToList();
            }

            return vFilteredBuchungen;
        }


        #endregion


        #region Charts

        /// <summary>
        /// Chooses the grouping key as day if rbDay is checked, otherwise week if rbWeek is
        /// checked, otherwise month. A null IsChecked counts as false, so month is also used when
        /// no radio button is checked.
        /// </summary>
        private void RefreshChartsPanel()
        {
            bool vChartbyDay = rbDay.IsChecked ?? false;
            bool vChartByWeek = rbWeek.IsChecked ?? false;
            bool vChartbyMonth = rbMonth.IsChecked ?? false;


            // Income covers three type codes, and their Netto is summed per period key. The keys
            // are fixed-width, zero-padded strings, so ordering them as strings is chronological.
            List<AusgabenChartViewItem> vEinnahmen = _buchungenList
                                                  .Where(vX => vX.TypTextEA == Buchung.EinnahmeK || vX.TypTextEA == Buchung.ForderungK || vX.TypTextEA == Buchung.SonstEinnahmeK)
                                                  .GroupBy(vX => vChartbyDay ? GetDayString(vX) : vChartByWeek ? GetWeekString(vX) : GetMonthString(vX))
                                                  .Select(vG => new AusgabenChartViewItem { Konto = vG.Key, Betrag = vG.Sum(pX => pX.Netto) })
                                                  .OrderBy(pX => pX.Konto)
                                                  .ToList();

            // Expenses are stored as the negated sum of absolute Netto values. This way they
            // always subtract in the balance series, whatever sign the stored Netto has.
            List<AusgabenChartViewItem> vAusgaben = _buchungenList
                                                  .Where(vX => vX.TypTextEA == Buchung.AusgabeK)
                                                  .GroupBy(vX => vChartbyDay ? GetDayString(vX) : vChartByWeek ? GetWeekString(vX) : GetMonthString(vX))
                                                  .Select(vG => new AusgabenChartViewItem { Konto = vG.Key, Betrag = -vG.Sum(pX => pX.Netto.Abs()) })
                                                  .OrderBy(pX => pX.Konto)
                                                  .ToList();

            // Merges income and negative expense items and sums them per period. For example, a
            // period with income 500 and expenses 200 gets a balance of 300.
            List<AusgabenChartViewItem> vSaldo = vEinnahmen
                                              .Union(vAusgaben)
                                              .GroupBy(vX => vX.Konto)
                                              .Select(vG => new AusgabenChartViewItem { Konto = vG.Key, Betrag = vG.Sum(pX => pX.Betrag) })
                                              .OrderBy(pX => pX.Konto)
                                              .ToList();

            // The expense series is shown as positive amounts, so a copy with absolute values is
            // made. The negative list feeds only the balance calculation above.
            List<AusgabenChartViewItem> vAusgabenLocal = vAusgaben.Select(vX => new AusgabenChartViewItem { Konto = vX.Konto, Betrag = vX.Betrag.Abs() }).OrderBy(pX => pX.Konto).ToList();

            List<AusgabenChartViewItem> vSaldoSum = new List<AusgabenChartViewItem>();

            // Builds a cumulative balance over the periods in key order. Example: period balances
            // of 300, -100 and 50 become 300, 200 and 250.
            for (int i = 0; i < vSaldo.Count(); i++)
            {
                var vItem = new AusgabenChartViewItem();

                vItem.Konto = vSaldo[i].Konto;

                if (i > 0)
                {
                    vItem.Betrag = vSaldoSum[i - 1].Betrag + vSaldo[i].Betrag;
                }
                else
                {
                    vItem.Betrag = vSaldo[i].Betrag;
                }

                vSaldoSum.Add(vItem);
            }



            einnahmenSeries.DataSource = vEinnahmen;
            ausgabenSeries.DataSource = vAusgabenLocal;
            saldoSeries.DataSource = vSaldo;
            saldoSeriesSum.DataSource = vSaldoSum;
 
            chartControlEinnahmen.UpdateData();

            // Totals expense Netto per account over the whole list, with no period grouping, using
            // absolute values and sorting ascending by amount.
            var vChartByMerchant = _buchungenList
                                                  .Where(vX => vX.TypTextEA == Buchung.AusgabeK)
                                                  .GroupBy(vX => vX.Konto)
                                                  .Select(vG => new AusgabenChartViewItem { Konto = vG.Key, Betrag = vG.Sum(pX => pX.Netto.ToAbsolute()) })
                                                  .OrderBy(pX => pX.Betrag)
                                                  .ToList();


            chartControlAusgaben.DataSource = vChartByMerchant;
            chartControlAusgaben.UpdateData();


            // Sets the date-time axis grid alignment and measure unit to the same granularity used
            // for the grouping keys; day is the else branch.
            if (vChartByWeek)
            {
                ManualDateTimeScaleOptions.GridAlignment = DateTimeGridAlignment.Week;
                ManualDateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Week;
            }
            else if (vChartbyMonth)
            {
                ManualDateTimeScaleOptions.GridAlignment = DateTimeGridAlignment.Month;
                ManualDateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Month;
            }
            else
            {
                ManualDateTimeScaleOptions.GridAlignment = DateTimeGridAlignment.Day;
                ManualDateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Day;
            }

        }

        /// <summary>
        /// Month key: Jahr padded to four digits and Monat to two, joined by a hyphen.
        /// </summary>
        private string GetMonthString(Buchung pBuchung)
        {
            return pBuchung.Jahr.ToNullString("0000") + "-" + pBuchung.Monat.ToNullString("00");
        }

        /// <summary>
        /// Week key: the date that Helpers.FirstDateOfWeekIso8601 returns for Jahr and Woche,
        /// formatted yyyy-MM-dd so it sorts like the day keys.
        /// </summary>
        private string GetWeekString(Buchung pBuchung)
        {
            return Helpers.FirstDateOfWeekIso8601(pBuchung.Jahr, pBuchung.Woche).ToNullString("yyyy-MM-dd");
        }

        /// <summary>
        /// Day key: year, month and day, each zero-padded, giving a fixed-width string that sorts
        /// chronologically.
        /// </summary>
        private string GetDayString(Buchung pBuchung)
        {
            return pBuchung.Jahr.ToNullString("0000") + "-" + pBuchung.Monat.ToNullString("00") + "-" + pBuchung.Tag.ToNullString("00");
        }

        /// <summary>
        /// Extends each point label with its argument and its value in currency format, keeping the
        /// original label text in parentheses.
        /// </summary>
        private void chartControl_CustomDrawSeriesPoint(object pSender, CustomDrawSeriesPointEventArgs pE)
        {
            pE.LabelText = pE.SeriesPoint.Argument + " " + pE.SeriesPoint.Value.ToString("c2") + " (" + pE.LabelText + ")";
        }

        #endregion



        #region Events for toolbar on top


        /// <summary>
        /// Fills the booking from/to editors from the chosen period, passing the date-changed
        /// handler along with them, and then refreshes the active panel. The cursor is reset to
        /// null, not to its previous value.
        /// </summary>
        private async void DatumPeriod_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                cbDatumBuchungFilter.ComputeDateValues(cbDatumVonBuchung, cbDatumBisBuchung,DatumVonBis_EditValueChanged);

                await CheckPanelAndRefresh(pSender);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same flow for the asset period filter, but it rebinds the asset bookkeeping with a null
        /// argument instead of calling CheckPanelAndRefresh.
        /// </summary>
        private async void DatumPeriodAnlagen_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                cbDatumAnlagenFilter.ComputeDateValues(cbDatumVonAnlagen, cbDatumBisAnlagen, DatumVonBis_EditValueChanged);

                await DataBindAnlagenbuchhaltung(null);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// This handler is handed to both ComputeDateValues calls and always refreshes through
        /// CheckPanelAndRefresh with the editor that raised the event.
        /// </summary>
        private async void DatumVonBis_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await CheckPanelAndRefresh(pSender);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Keeps the selected booking across a rebind. The current item is remembered, and
        /// afterwards the view moves to the item with the same ID, because rebinding may yield
        /// different instances.
        /// </summary>
        private void CbKontoFilterSelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The cursor in place before the handler runs is restored in finally instead of being
            // cleared.
            Cursor vCursor = Mouse.OverrideCursor;

            try
            {
                Buchung vOlditem = _viewBuchungenList.CurrentItem as Buchung;

                DataBindKontoFilter();

                if (vOlditem != null)
                {
                    // If no booking with the old ID remains, FirstOrDefault gives null and the
                    // view is moved to null.
                    _viewBuchungenList.MoveCurrentTo(_viewBuchungenList.Cast<Buchung>().FirstOrDefault(pX => pX.ID == vOlditem.ID));
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }

        #region Exports

        /// <summary>
        /// Event Print preview of the DataGrid
        /// </summary>
        private void BtnExportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The link is stored in _printableControlLink and prints the main grid on A4
                // landscape. The cast throws if the grid's view is not a TableView, and the catch
                // below reports that.
                _printableControlLink = new PrintableControlLink((TableView)mainDataGrid.View)
                {
                   PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4,
                   Landscape = true,
                };




                var vWnd = Window.GetWindow(this);

                // GetWindow returns null when the control is not hosted in a window; in that case
                // no preview opens.
                if (vWnd != null)
                {
                    _printableControlLink.ShowPrintPreviewDialog(vWnd);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Event Print preview of the DataGrid
        /// </summary>
        private void BtnExportEaClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Same preview setup as above, but for the income/expense grid.
                _printableControlLink = new PrintableControlLink((TableView)mainDataGridEinnahmeAusgaben.View)
                {
                    PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4,
                    Landscape = true,
                };




                var vWnd = Window.GetWindow(this);

                if (vWnd != null)
                {
                    _printableControlLink.ShowPrintPreviewDialog(vWnd);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        #endregion

        /// <summary>
        /// Toggles _isReverse before DataBindEa runs so that the rebind sees the new value. If the
        /// rebind throws, the flag stays toggled.
        /// </summary>
        private async void BtnReverseClick(object pSender, RoutedEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Cursor vCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                _isReverse = !_isReverse;

                await DataBindEa();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }

        #endregion


        #region Events for panel bottom


        /// <summary>
        /// Creates a booking of the type GetBuchungTyp returns and binds it with the flag set to
        /// true. It then reapplies the current search text and recycle-bin state and focuses the
        /// account box for data entry.
        /// </summary>
        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var vNewBuchung = BuchungDal.Create(GetBuchungTyp());

                await DataBind(vNewBuchung, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);

                cbKonto.Focus();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the booking currently in the editor. MapBuchung(null) builds a Buchung from the
        /// editor, and a null result ends the handler early; finally still resets the cursor.
        /// </summary>
        private async void BtnAddClick(object pSender, RoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                //Kopie speichern
                Buchung vMappedBuchung = MapBuchung(null);

                if (vMappedBuchung == null)
                {
                    return;
                }

                // BuchungDal.Create is called with the mapped booking and true, and the result is
                // bound and searched exactly as a new booking would be.
                var vCopiedBuchung = BuchungDal.Create(vMappedBuchung, true);

                await DataBind(vCopiedBuchung, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);

                cbKonto.Focus();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion
    } 
}
