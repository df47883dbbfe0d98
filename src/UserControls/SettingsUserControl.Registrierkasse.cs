/*
 * Handles the register buttons on the settings screen and fills the document-text pickers. The two
 * template pickers open a file dialog in the template folder and turn the chosen file into a path
 * relative to that folder when it lies inside it. They then save the settings and rebuild the
 * preview report into _currentReport. The year-end button resets the receipt number to 1 and
 * saves. The register button awaits Save(true) before raising LoadControl. DataBindTexte filters
 * the DokText list by document type and text type, can merge in texts of type Alle, and can select
 * an item by ID, by the Standard flag, or the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using DevExpress.XtraReports.UI;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using Control = System.Windows.Controls.Control;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl
    {
        /// <summary>
        /// Dieses Vorlagen Verzeichnis für die  (Reg-Kasse) anzeigen.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void BtnSelectRegistrierkassenVorlagenVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The wait cursor is cleared in the finally block, so it is reset even if the
                // dialog or the save throws.
                Mouse.OverrideCursor = Cursors.Wait;
                var vStartdir = Extensions.GetVorlagenPath("", true);
                // The dialog starts in the directory part of the path that GetVorlagenPath returns
                // for an empty file name.
                var vPfad = System.IO.Path.GetDirectoryName(vStartdir);

                var vDialog = new Microsoft.Win32.OpenFileDialog
                              {
                                              InitialDirectory = (vPfad),
                                              Filter           = AppDataSettings.AppSettings.FilterReports + "* |*.repx| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*",
                                              Title            = SettingsUserControlResource.PfadZurVorlageDesRegkassenbons
                                      };
                var vPath = vDialog.ShowDialog();
                // ShowDialog returns a nullable bool, and both null and false (cancelled) leave
                // the settings unchanged.
                if (vPath.GetValueOrDefault(false))
                {
                    var vDir = vDialog.FileName;
                    // A file inside the template folder is stored relative to it: with folder X\
                    // and file X\Bon.repx, only Bon.repx is stored. Files elsewhere keep their
                    // full path.
                    if (vDir.StartsWith(Extensions.GetVorlagenPath("", true)))
                    {
                        vDir = vDir.Replace(Extensions.GetVorlagenPath("", true), "");
                    }
                    // The new path is set before Save so that it is persisted, and the preview is
                    // refreshed only after saving.
                    AppDataSettings.AppSettings.RegistrierkasseVorlagePfad = vDir;
                    AppDataSettings.AppSettings.Save();
                    RefreshRegistrierkasseReport();
                }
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
        /// Rebuilds the report for the register document type with a null second argument. Because
        /// the method is async void, callers cannot await it and continue as soon as the first
        /// await yields.
        /// </summary>
        private async void RefreshRegistrierkasseReport()
        {
            try
            {
                _currentReport = await RefreshReport(DokumentTyp.Registrierkasse, null);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        private void BtnSelectRegistrierkassenVorlagenVerzeichnisEntnahmePfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var vStartdir = Extensions.GetVorlagenPath("", true);
                var vPfad = System.IO.Path.GetDirectoryName(vStartdir);

                var vDialog = new Microsoft.Win32.OpenFileDialog
                              {
                                              InitialDirectory = (vPfad),
                                              Filter           = AppDataSettings.AppSettings.FilterKasse + "* |*.repx| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*",
                                              Title            = SettingsUserControlResource.WählenPfadZurVorlageFürDieEntnUndEinl
                                      };
                var vPath = vDialog.ShowDialog();
                if (vPath.GetValueOrDefault(false))
                {
                    var vDir = vDialog.FileName;
                    if (vDir.StartsWith(Extensions.GetVorlagenPath("", true)))
                    {
                        vDir = vDir.Replace(Extensions.GetVorlagenPath("", true), "");
                    }
                    // This follows the same steps as the receipt picker but writes the
                    // withdrawal/deposit template setting. The refresh afterwards still loads the
                    // register document type.
                    AppDataSettings.AppSettings.RegistrierkasseVorlagePfadEntnahme = vDir;
                    AppDataSettings.AppSettings.Save();
                    RefreshRegistrierkasseReport();
                }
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
        /// Jahreswechsel
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void BtnRegistrierkasseJahreswechselClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Variable setzen Jahreswechsel
                AppDataSettings.AppSettings.RegistrierkasseNummer = 1;
                // The number reset and this flag only persist through the Save call that follows.
                AppDataSettings.AppSettings.RegKasseJahreswechsel2017 = true;

                AppDataSettings.AppSettings.Save();

                // The confirmation appears only after Save has succeeded, and an exception in Save
                // goes straight to the catch block.
                MessageBox.Show(SettingsUserControlResource.JahreswechselErfolgreichDurchgeführtNummerBeginntWiederBei1,
                                SettingsUserControlResource.Jahreswechsel);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }


        private async void BtnGoToRegistrierkasseClick(object pSender, RoutedEventArgs pE)
        {
            // The previous override cursor is kept so that finally restores it instead of clearing
            // it to null.
            var vCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Awaiting Save(true) first makes the register load only after the settings are
                // stored, and if Save throws, no navigation happens.
                await Save(true);
                var vShowEventsArgs = new ShowEventsArgs
                              {
                                              ControlType   = ControlType.KassaControl,
                                              RoutedEvent   = LoadControl,
                                              CallingControl=ControlType.SettingsControl,
                                              Action=ControlAction.ActionAlle,
                                      };
                // The routed LoadControl event names the register as the target and this settings
                // control as the caller.
                RaiseEvent(vShowEventsArgs);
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

        private void BtnShowRegisterKasseReportPreview(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // After starting the refresh, the handler marks the settings as changed through
                // SetDirty(true).
                RefreshRegistrierkasseReport();

                SetDirty(true);
            }
            catch (Exception vEx)
            {
                // Here the error is only handled and no message box is shown.
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Fills the four Amazon text pickers for _currentDokumentTyp. No item is selected and no
        /// Alle texts are added.
        /// </summary>
        private void UpdateAmazonSelectedTexte()
        {
            DataBindTexte(null,CbAmazonKopftext  , _currentDokumentTyp, DokumentTextTyp.Kopftext , AppDataSettings.AppData.DokTextList, false, false);
            DataBindTexte(null,CbAmazonHaupttext , _currentDokumentTyp, DokumentTextTyp.Haupttext, AppDataSettings.AppData.DokTextList, false, false);
            DataBindTexte(null,CbAmazonExtratext2, _currentDokumentTyp, DokumentTextTyp.Extratext, AppDataSettings.AppData.DokTextList, false, false);
            DataBindTexte(null,CbAmazonSchlusstext,_currentDokumentTyp, DokumentTextTyp.Schlusstext, AppDataSettings.AppData.DokTextList, false, false);
        }

        public static void DataBindTexte(int? pSelectedItemId,ComboBox pComboBoxEdit, DokumentTyp pDokumentTyp, DokumentTextTyp pTextTyp, IEnumerable<DokText> pSource, bool pSetSelectedItem, bool pAddAlle, RichTextOrTextBoxEditorUc pRichTextEditorUc = null)
        {
            // An existing IList is reused, and any other source is copied once so that the queries
            // below do not enumerate it again.
            var vSource = pSource as IList<DokText> ?? pSource.ToList();

            // Only texts matching both the document type and the text type are kept, sorted by
            // name.
            var vTextTypAll = vSource.Where(pX => pX.DokumentTyp == (int)pDokumentTyp && pX.TextTyp == (int)pTextTyp).OrderBy(pX => pX.Name).ToList();

            if (pAddAlle)
            {
                var vAlle = vSource.Where(pX => pX.DokumentTyp == (int)DokumentTyp.Alle && pX.TextTyp == (int)pTextTyp).ToList();
   

                // Union drops duplicates as judged by DokText equality. For example, when
                // pDokumentTyp is Alle, both lists hold the same texts and each text is kept once.
                // The merged list is sorted by name, then by document type.
                vTextTypAll = vTextTypAll.Union(vAlle).OrderBy(pX => pX.Name).ThenBy(pX=>pX.DokumentTyp).ToList();
            }
            // ItemsSource is set first so that Items and the Find calls below work on the new
            // list.
            pComboBoxEdit.ItemsSource = vTextTypAll;

            // When pSetSelectedItem is false, the existing selection is left as it is.
            if (!pSetSelectedItem)
                return;

            // (AmazonIn/Ab/Ci/Reg-Kasse) Mail aus den Dokumententexten holen und selektieren
            pComboBoxEdit.SelectedItem = null;
            
            // With an ID, only the matching text is selected. If none matches, Find returns null
            // and the selection stays empty, without falling back to the standard text.
            if(pSelectedItemId!=null)
                pComboBoxEdit.SelectedItem = vTextTypAll.Find(pX => pX.ID == pSelectedItemId.Value);
            else
            {
                // Without an ID, the first text flagged Standard is chosen, and a null Standard
                // counts as false.
                pComboBoxEdit.SelectedItem = vTextTypAll.Find(pX => pX.Standard.GetValueOrDefault(false));
                if (pComboBoxEdit.SelectedItem == null)
                {
                    // Dann wählen wir die erste
                    if (pComboBoxEdit.Items.Cast<DokText>().Any())
                    {
                        // With no standard text, the first item in the name-sorted list is chosen.
                        pComboBoxEdit.SelectedIndex = 0;
                    }
                    else
                    {
                        // When the list is empty, the optional rich text editor is cleared.
                        pRichTextEditorUc?.ClearControls();
                    }
                }
            }
        }
    }
}
