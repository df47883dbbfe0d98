/*
 * Hosts EnterLicenceControl in its own window and ends the application when the window closes,
 * unless the control reports a regular close through ClosedFine.
 */
using System;
using DevExpress.Xpf.Core;

namespace SelteFen.LicenseForms
{
    /// <summary>
    /// Interaktionslogik für EnterLicenceWindow.xaml
    /// </summary>
    public partial class EnterLicenceWindow : DXWindow
    {
        public EnterLicenceWindow()
        {
            InitializeComponent();

            Closed += StartPage_Closed;
        }


        #region Events

        private void StartPage_Closed(object pSender, EventArgs pE)
        {
            if (!EnterLicenceControl.ClosedFine) Environment.Exit(0);
        }

        #endregion
    }
}
