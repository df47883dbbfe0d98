/*
 * Handles two document-screen actions. One button appends 300 generated line items to the current
 * document, each with a gross price and one shared VAT rate, then refreshes once. A menu item sets
 * or clears the colour of the first selected document, saves it and rebinds the list to that
 * document's ID. Both handlers show the loading panel on entry and hide it in finally, even on an
 * early return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using SelteFen.DAL;
using SelteFen.Konfig;
using Encoding = System.Text.Encoding;
using TextBox = DevExpress.Xpf.Editors.TextEdit;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using SelteFen.AppDataSettings;
using SelteFen.UserControls;


namespace SelteFen.UserControls
{
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Neue Position erstellen
        /// </summary>
        private async void BtnPositionNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();

                var lDokument = GetCurrentItem();
                // With no current document nothing is created, and the finally block still hides
                // the panel and resets the cursor.
                if (lDokument == null)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                decimal? lUstProzent;
                // The no-VAT toggle moves the combo to its 0 % entry; FindIndex yields -1 when no
                // such rate exists.
                if (tbKeineUSt.IsChecked == true)
                {
                    cbUst.SelectedIndex = ((IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0);
                }
                if (AppSettings.VerrechneUst)
                {
                    var lUst = cbUst.SelectedItem as Ust;
                    // If nothing is selected, the configured standard rate applies.
                    lUstProzent = tbKeineUSt.IsChecked == true ? 0 : (lUst?.Prozent ?? AppSettings.StandardUst);
                }
                else
                {
                    // When VAT is not charged, every position gets 0 whatever the combo shows.
                    lUstProzent = 0;
                }

                Position lPosition = null;
                // Positions are numbered from 1 and amounts rise by 10 each: item 1 costs 200,
                // item 300 costs 3190.
                for (var lCount = 0; lCount < 300; lCount++)
                {
                    var lNewPosition = PositionDal.CreateDefault(lDokument, lCount + 1);
                    lNewPosition.Name = "Position " + (lCount + 1);
                    lNewPosition.Brutto = 200 + (10 * lCount);
                    lNewPosition.Ustprozent = lUstProzent;
                    lNewPosition.IstPreisBrutto = true;
                    // RenewPreise runs only after the price, rate and gross flag are set.
                    lNewPosition.RenewPreise();
                    lPosition = await PositionDal.CreateAsync(lDokument, lNewPosition.Index, lUstProzent, lNewPosition, true);
                }

                // Only the last created position is passed on, so the refresh runs once for the
                // whole batch.
                await RefreshPositionAndDokument(lDokument, lPosition, null);

                Common.Dbg("BtnPositionNewClick End");
            }
            catch (Exception lException)
            {
                Common.HandleException(lException);
                Common.ShowExceptionMessageBox(lException);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }


        /// <summary>
        /// Farbe von dem Dokument wird gesetzt (ändern)
        /// </summary>
        private async void MenuItemColor_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                // The clicked bar item's name is used as a ColorTyp member name; an empty name
                // clears the colour.
                var lBarButtonItem = ((DevExpress.Xpf.Bars.BarButtonItem)pSender)?.BarItemName;
                var lSelectedItem = GetSelectedItems(true)?.FirstOrDefault();
                if (lSelectedItem == null) return;

                // Enum.Parse throws for a name that is no ColorTyp member, and the catch below
                // reports it.
                lSelectedItem.Color = !string.IsNullOrEmpty(lBarButtonItem) ? (int)Enum.Parse(typeof(ColorTyp), lBarButtonItem) : (int?)null;
                await DokumentDal.UpdateAsync(lSelectedItem);

                await DataBindAsync(false, lSelectedItem.ID, false, false);

            }
            catch (Exception lException)
            {
                Common.HandleException(lException);
                Common.ShowExceptionMessageBox(lException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
    }
}
