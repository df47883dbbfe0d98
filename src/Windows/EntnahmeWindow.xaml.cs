/*
 * Records one cash movement, whose kind (withdrawal, deposit or expense) is fixed by the
 * constructor. That kind decides which rows are visible and how the new cash balance is computed.
 * Every change to the amount or tax editor recomputes _kassenstandNeu from the starting balance
 * and shows it. OK rejects a negative result, reads the entered values into the public fields and
 * closes with DialogResult true. The public fields are filled only on that path, so they stay
 * unset after a cancelled or zero-amount dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;
using DevExpress.Xpf.Core;

namespace SelteFen.Windows
{
   public partial class EntnahmeWindow
   {
      private readonly EntnahmeWindowStatus _entnahmeStatus;
      private readonly decimal?             _kassenstand;
      public           decimal?             Betrag;
      public           decimal?             USt;
      public           string               Kommentar;
      public           string               Zahlart;
      public           string               Konto;
      /// <summary>
      /// Starts at 0 rather than at the old balance, so OK pressed before any edit passes the
      /// negative check.
      /// </summary>
      private          decimal?             _kassenstandNeu;


      //***********************************************************
      #region Constructors
      //***********************************************************
      public EntnahmeWindow(EntnahmeWindowStatus pEntnahmeStatus, decimal? pKassenstand)
      {
         _entnahmeStatus = pEntnahmeStatus;
         _kassenstand    = pKassenstand;
         _kassenstandNeu = 0;

         InitializeComponent();
         tbTitel.Text = LanguageHelper.GetEntnahmeWindowStatusName(pEntnahmeStatus);

         // Only expenses carry an account and a tax amount; for the other kinds both rows are
         // collapsed.
         if (pEntnahmeStatus == EntnahmeWindowStatus.Ausgabe)
         {
            lcKonto.Visibility = Visibility.Visible;
            liUst.Visibility   = Visibility.Visible;
         }
         else
         {
            lcKonto.Visibility = Visibility.Collapsed;
            liUst.Visibility   = Visibility.Collapsed;
         }

         tbKassenstandAlt.Text = string.Format("{0:n2}", _kassenstand);
         // Until something is typed, the new balance shown equals the old one.
         tbKassenstandNeu.Text = string.Format("{0:n2}", _kassenstand);

         cbZahlart.ItemsSource   = AppSettings.RegKassenZahlGrundStrList;
         cbZahlart.SelectedIndex = 0;
         tbAmount.Focus();
      }
      #endregion


      //***********************************************************
      #region Properties
      #endregion


      //***********************************************************
      #region Public method(s)
      #endregion


      //***********************************************************
      #region Event-Handler
      //***********************************************************
      /// <summary>
      /// Handles the Click event of the BtnAbbruch control.
      /// </summary>
      /// <param name="pSender">The source of the event.</param>
      /// <param name="pE">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
      private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
      {
         // Setting DialogResult closes a window shown with ShowDialog and leaves the public fields
         // untouched.
         DialogResult = false;
      }


      //***********************************************************
      private void BtnExitClick(object pSender, RoutedEventArgs pE)
      {
         var vCursor = Mouse.OverrideCursor;
         try
         {
            Mouse.OverrideCursor = Cursors.Wait;

            // Example: balance 100.00 and withdrawal 150.00 give -50.00, so the message appears.
            // The amount is then set to 100.00, which fires the change handler again and shows a
            // new balance of 0.00, and the dialog stays open.
            if (_kassenstandNeu < 0)
            {
               MessageBox.Show(EntnahmeWindowRes.DerKassenstandNichtNegativ, EntnahmeWindowRes.NegativerKassenstand, MessageBoxButton.OK);
               tbAmount.EditValue = _entnahmeStatus == EntnahmeWindowStatus.Ausgabe
                  ? Math.Max(0m, _kassenstand.GetValueOrDefault() - tbUSt.DisplayText.ToDecimal().GetValueOrDefault())
                  : _kassenstand;
               return;
            }

            // The amount is reread from the display text with the sign dropped, so -20 and 20 both
            // book as 20, and a null parse result counts as 0.
            Betrag = Math.Abs(tbAmount.DisplayText.ToDecimal().GetValueOrDefault());
            if (Betrag == 0)
            {
               // A zero amount closes like cancel, so nothing is booked.
               DialogResult = false;
               return;
            }

            Kommentar = tbKommentar.Text;
            Zahlart   = cbZahlart.Text;
            Konto     = cbKonto.Text;
            // USt stays nullable, unlike Betrag.
            USt       = tbUSt.DisplayText.ToDecimal();

            DialogResult = true;
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
         finally
         {
            // Restores the cursor that was active before, whereas the change handlers reset it to
            // null.
            Mouse.OverrideCursor = vCursor;
         }
      }


      //***********************************************************
      private void tbAmount_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
      {
         try
         {
            Mouse.OverrideCursor = Cursors.Wait;

            // The sign is dropped and a missing value counts as 0, so the direction of the
            // movement comes only from the dialog kind.
            decimal? vActValue = Math.Abs((pE.NewValue as decimal?).GetValueOrDefault());

            switch (_entnahmeStatus)
            {
               case EntnahmeWindowStatus.Entnahme:
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() - vActValue.GetValueOrDefault();
                  break;
               case EntnahmeWindowStatus.Einlage:
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() + vActValue.GetValueOrDefault();
                  break;
               case EntnahmeWindowStatus.Ausgabe:
                  // The tax is read from the other editor, because this event carries only the
                  // amount.
                  var vUst = tbUSt.DisplayText.ToDecimal().GetValueOrDefault();
                  // Both amount and tax leave the till: old 500.00, amount 100.00 and tax 20.00
                  // give 380.00.
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() - vActValue.GetValueOrDefault() - vUst;
                  break;
            }

            tbKassenstandNeu.Text = string.Format("{0:n2}", _kassenstandNeu);
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
         finally
         {
            Mouse.OverrideCursor = null;
         }
      }


      //***********************************************************
      private void tbUst_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
      {
         try
         {
            Mouse.OverrideCursor = Cursors.Wait;

            // Here the event value is the tax, and the amount is read from its editor instead.
            decimal? vActValue = Math.Abs((pE.NewValue as decimal?).GetValueOrDefault());

            // Only the expense branch combines both fields, and the tax row is visible only for
            // expenses.
            switch (_entnahmeStatus)
            {
               case EntnahmeWindowStatus.Entnahme:
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() - vActValue.GetValueOrDefault();
                  break;
               case EntnahmeWindowStatus.Einlage:
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() + vActValue.GetValueOrDefault();
                  break;
               case EntnahmeWindowStatus.Ausgabe:
                  var vBetrag     = tbAmount.DisplayText.ToDecimal().GetValueOrDefault();
                  _kassenstandNeu = _kassenstand.GetValueOrDefault() - vActValue.GetValueOrDefault() - vBetrag;
                  break;
            }

            tbKassenstandNeu.Text = string.Format("{0:n2}", _kassenstandNeu);
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
         finally
         {
            Mouse.OverrideCursor = null;
         }
      }

      #endregion
   }
}
