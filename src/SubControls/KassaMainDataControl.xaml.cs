/*
 * Holds the register's master data fields and creates the register's opening receipt. The button
 * initialises RKHelper, creates a closed Registrierkasse document named after the register ID,
 * fills its register fields with RKHelper.DEPLastLine, stores it and refreshes all data. Edits
 * typed into the wired text editor are forwarded through EditValueChanged so a host can mark its
 * data as changed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using static SelteFen.Extensions;
using SelteFen.Konfig;
using SelteFen.Windows;
using LogicNP.CryptoLicensing;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaktionslogik für KassaMainDataControl.xaml
    /// </summary>
    public partial class KassaMainDataControl
    {
        /// <summary>
        /// Returns the text currently in the register number box, not a stored setting.
        /// </summary>
        public string RegKasseNummer => tbRegKassennummer.Text;

        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        public KassaMainDataControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is async void, so every failure must be caught here. Without the register feature
        /// the click does nothing, and finally still resets the cursor.
        /// </summary>
        private async void BtnRegInitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (!VersionSettings.HasKasse)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // InitRK runs before RegKassenId and DEPLastLine are read below.
                RKHelper.InitRK();

                var tmpDokument = DokumentDal.CreatePhysical(DokumentTyp.Registrierkasse);
                tmpDokument.Name = "Startbeleg " + RKHelper.RegKassenId;
                tmpDokument.Betreff = "Startbeleg " + RKHelper.RegKassenId;
                tmpDokument.Status = (int)DokumentStatus.Geschlossen;
                tmpDokument.Referenz = "Startbeleg";
                tmpDokument.Feld5 = RKHelper.RegKassenId;

                RKHelper.SetFields(tmpDokument, RKHelper.DEPLastLine);
                // The document is saved before all data is refreshed, and the wait cursor stays on
                // across both awaits.
                await DokumentDal.UpdateAsync(tmpDokument);
                await AppData.RefreshAll();
            }
            catch (Exception exception)
            {
                exception.HandleException();
                exception.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void TextEditMarkDirty(object pSender, EditValueChangedEventArgs pE)
        {
            // Reacts only while keyboard focus is inside the editor, so values set from code do
            // not raise EditValueChanged.
            if (pSender is TextEdit tmpTe && tmpTe.IsKeyboardFocusWithin)
            {
                // Compares string forms: "12" to "13" raises, while old 5 and new "5" do not. A
                // change from null to a value also raises, but clearing a value to null never
                // does.
                if (pE.OldValue != null && pE.NewValue != null && pE.OldValue.ToString() != pE.NewValue.ToString())
                {
                    EditValueChanged?.Invoke(pSender, pE);
                }

                if (pE.OldValue == null && pE.NewValue != null)
                {
                    EditValueChanged?.Invoke(pSender, pE);
                }
            }

        }
    }
}
