/*
 * Records a cash register payment against an open amount. Init must run before the dialog is
 * shown: it fills the payment types from settings, preselects the last used one, and sets the
 * amount to the full open amount. Each user edit of the amount runs Calc, which caps it at the
 * open amount and recomputes the remainder shown. OK stores the chosen payment type and closes
 * with true, leaving the results in Betrag, Endsumme and Zahlungsmittel.
 */
using System;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;

// ReSharper disable InconsistentNaming

namespace SelteFen.Windows
{
    public partial class RegKasseZahlungWindow
    {
        #region properties

        internal decimal? OffenerBetrag { get; set; }

        internal decimal? Betrag { get; set; }

        internal decimal? Endsumme { get; set; }

        internal string Zahlungsmittel { get; set; }

        #endregion

        #region constructor

        public RegKasseZahlungWindow()
        {
            Title = AusgabenUserControlResource.Bareinnahmen;
            InitializeComponent();
        }

        #endregion

        #region private methods

        internal void Init(decimal pOffenerBetrag)
        {
            cbZahlart.ItemsSource = Helpers.FillWithValuesFromText(AppSettings.RegKassenBezahlarten);
            cbZahlart.SelectedText = AppSettings.RegKassenLastSelectedBezahlart;
            // When the saved text matches no entry, nothing is selected and the first payment type
            // is used instead.
            if (cbZahlart.SelectedIndex == -1)
            {
                cbZahlart.SelectedIndex = 0;
            }

            OffenerBetrag = pOffenerBetrag;
            // The handler ignores this assignment because the editor does not have focus yet.
            tbBetrag.EditValue = OffenerBetrag;
            Betrag = OffenerBetrag;
            // Endsumme always starts at 0 here, because Betrag equals the open amount.
            Endsumme = OffenerBetrag - (Betrag ?? 0);
            MapToControls();
            tbBetrag.Focus();
        }

        private void MapToControls()
        {
            tbEndsumme.Text = $"{Endsumme:n2}";
            tbOffenerBetrag.Text = $"{OffenerBetrag:n2}";
        }

        private void Calc(decimal? pBetrag)
        {
            // An empty entry counts as 0, so the remainder equals the full open amount.
            Endsumme = OffenerBetrag - (pBetrag ?? 0);
            Betrag = pBetrag ?? 0;
            // For example, with an open amount of 50, an entry of 70 gives -20, so the amount is
            // reset to 50 and the remainder to 0.
            if (Endsumme < 0 || pBetrag > OffenerBetrag)
            {
                Endsumme = 0;
                Betrag = OffenerBetrag;
                // This raises the handler again, but Calc(50) then passes without a reset, so it
                // does not loop.
                tbBetrag.EditValue = OffenerBetrag;
            }
        }

        #endregion

        #region command methods

        private void BtnExitClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            try
            {
                // Stores the combo's displayed text, not a selected item object.
                Zahlungsmittel = cbZahlart.Text;
                DialogResult = true;
            }
            catch (System.Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAbbruchClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            try
            {
                DialogResult = false;
            }
            catch (System.Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion

        #region event methods

        private void tbBetrag_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                if (DesignerProperties.GetIsInDesignMode(this)) return;

                // Only edits made while the editor has keyboard focus are recalculated, so values
                // set from code do not trigger Calc.
                if (pSender is System.Windows.UIElement ctrl && !ctrl.IsKeyboardFocusWithin) return;

                Calc(pE.NewValue.ToDecimal());
                MapToControls();
            }
            catch (System.Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion
    }
}
