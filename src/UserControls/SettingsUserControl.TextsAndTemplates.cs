/*
 * Handles the settings screen's buttons for document and dunning-letter text blocks and for report
 * templates. Each block's New, Delete and Standard handler calls one of the shared static helpers
 * NewText, DeleteText or SaveText. Those helpers write through DokTextDal, reload the AppData
 * caches and rebind the block's combo box. The handler then refreshes the report preview or
 * rebuilds the e-mail preview. Document blocks work on _currentDokumentTyp with
 * RefreshReportWithTexts, and dunning blocks on _currentDokumentTypMahnung with
 * RefreshReportWithTextsMahnung. Template handlers set _currentDokumentTyp, open or import the
 * template, save, reinitialise the editors, reselect the document type without raising its
 * selection handler, and refresh the preview last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : INotifyPropertyChanged
    {
        #region Schlusstext

        private async void SchlusstextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // NewBtnEnabled stays off for the whole awaited call and is turned back on in
                // finally, so it comes back even when creation or the refresh throws.
                SchlusstextUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTyp, DokumentTextTyp.Schlusstext, SchlusstextUc.cbList,
                    SettingsUserControlResource.NeuerSchlusstext,
                    SettingsUserControlResource.SchlusstextSchlusstextSchlusstext);

                // Runs only after NewText has reloaded the caches and rebound the list, so the
                // preview is built from data that already includes the new text.
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                SchlusstextUc.NewBtnEnabled = true;
            }
        }

        /// <summary>
        /// No wait cursor is set here. DeleteText sets it only after the user confirms, so the
        /// cursor stays normal while the question box is open. Finally clears it in every case,
        /// including when the user answers no.
        /// </summary>
        private async void SchlusstextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(SchlusstextUc.cbList, _currentDokumentTyp, DokumentTextTyp.Schlusstext,
                    SchlusstextUc.tbName, SchlusstextUc);

                // Also runs when nothing was selected or the user declined, because DeleteText
                // then simply returns without throwing.
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void SchlusstextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await SchlusstextSaveAndStandard();
        }

        #endregion

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task EMailSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // E-mail texts are plain text, so the body comes from tbEmailText instead of a
                // rich-text control. _emailtbChanged is passed as SaveText's pRtfChanged flag.
                await SaveText(EmailUc.cbList, DokumentTextTyp.EMail, EmailUc.tbName, _currentDokumentTyp,
                    EmailUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    EmailUc.tbEmailText.Text,
                    _emailtbChanged);

                // The flag is cleared only when SaveText did not throw. On an exception control
                // jumps to catch and the flag stays set, so the next save still reports the edit.
                // It is also cleared when SaveText returned early because no text was selected.
                _emailtbChanged = false;

                // Rebuilds the e-mail preview for the current document type after the save.
                Vorschau.Init(_currentDokumentTyp);

                // A caller that saves several blocks in a row can pass false here and refresh the
                // report once at the end.
                if (pRefreshReport)
                {
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void EMailNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                EmailUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTyp, DokumentTextTyp.EMail, EmailUc.cbList,
                    SettingsUserControlResource.NeueEMail,
                    SettingsUserControlResource.EMailEMailEMail);

                // Unlike the other document blocks, a new e-mail text only re-initialises Vorschau
                // and does not refresh the report.
                Vorschau.Init(_currentDokumentTyp);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                EmailUc.NewBtnEnabled = true;
            }
        }

        private async void EMailDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Same flow as the other delete handlers, but afterwards only the e-mail preview
                // is rebuilt, not the report.
                await DeleteText(EmailUc.cbList, _currentDokumentTyp, DokumentTextTyp.EMail, EmailUc.tbName, EmailUc);

                Vorschau.Init(_currentDokumentTyp);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void EMailStandardClick(object pSender, RoutedEventArgs pE)
        {
            await EMailSaveAndStandard();
        }

        /// <summary>
        /// Methode erstellt einen neuen Text
        /// </summary>

        private static async Task NewText(DokumentTyp pDokumentTyp, DokumentTextTyp pDokumentTextTyp,
                                          ComboBox pComboBoxEdit,
                                          string pTextName, string pDokText)
        {
           string vRtf;

            // E-mail texts are stored as entered. Every other text type is wrapped into
            // left-aligned RTF in the font name and size from AppDataSettings.AppSettings, so all
            // non-e-mail blocks share one stored format.
            if (pDokumentTextTyp == DokumentTextTyp.EMail)
            {
                vRtf = pDokText;
            }
            else
                vRtf=
                    RtfHelpers.RtfText(pDokText, ParagraphAlignment.Left, AppDataSettings.AppSettings.FontName, AppDataSettings.AppSettings.FontSize);

            // Creates the record under the localized placeholder name with the prepared content.
            // The returned entity carries the ID used for the rebind below.
            DokText vNewDokText = await DokTextDal.CreateAsync(pTextName, pDokumentTyp, pDokumentTextTyp, vRtf);

            // Both caches are reloaded before binding because the binding below reads
            // AppData.DokTextList.
            await AppData.RefreshAsync(AppData.CacheToRefresh.DokumentTexte, AppData.CacheToRefresh.Text);

            // Passes the new record's ID so the rebuilt list for this document and text type can
            // target the new entry.
            DataBindTexte(vNewDokText.ID, pComboBoxEdit, pDokumentTyp, pDokumentTextTyp, AppData.DokTextList, true, false);
        }

        /// <summary>
        /// Methode löscht den ausgewählten Text
        /// </summary>
        private static async Task DeleteText(ComboBox                   pComboBoxEdit, DokumentTyp pDokumentTyp,
                                             DokumentTextTyp            pDokumentTextTyp,
                                             TextEdit                   pTextEdit,
                                             RichTextOrTextBoxEditorUc? pRichTextOrTextBoxEditorUc)
        {
            // The pattern test also fails when SelectedItem is null, so with no selection the
            // method returns without asking or deleting.
            if (pComboBoxEdit.SelectedItem is not DokText vDokText)
            {
                return;
            }

            // The question shows the content of the name box, pTextEdit, rather than a property of
            // the selected item. Any answer other than Yes, including closing the box, aborts with
            // nothing changed.
            if (Common.GetQuestionDeleteResult(false, pTextEdit.Text) != MessageBoxResult.Yes)
            {
                return;
            }

            // Set only after confirmation. The calling handler's finally resets it, even if the
            // delete below throws.
            Mouse.OverrideCursor = Cursors.Wait;

            // The DAL takes a list, so the single text is wrapped in a one-element list.
            await DokTextDal.DeleteAsync(new List<DokText> { vDokText });

            // falls es der Standardtext war wird der erste auf der Liste der Standard
            if (vDokText.Standard.GetValueOrDefault(false))
            {
                // The combo box has not been rebound yet, so its ItemsSource still holds the
                // deleted text; Except removes it before the first remaining one is taken.
                // Example: for [A (Standard), B, C], deleting A makes B the default. If A was the
                // only entry, the result is null.
                DokText? vFirstDokText = pComboBoxEdit.ItemsSource.Cast<DokText>().Except(new List<DokText> { vDokText }).FirstOrDefault();

                // Called with null when the deleted text was the only one. This runs before the
                // reload below, so the reloaded list can carry the new default flag.
                DokTextDal.SetDefault(vFirstDokText, pDokumentTyp, pDokumentTextTyp);
            }

            // Reloads the texts after both the delete and the default change. This uses
            // ReadChangedDokTextAsync rather than the RefreshAsync call used by NewText and
            // SaveText.
            await AppData.ReadChangedDokTextAsync(null, true);

            // Passes null as the ID because the selected text no longer exists. The block's editor
            // control is passed along with the list for the rebind.
            DataBindTexte(null, pComboBoxEdit, pDokumentTyp, pDokumentTextTyp, AppData.DokTextList, true, false, pRichTextOrTextBoxEditorUc);
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        private static async Task SaveText(ComboBox                   pComboBoxEdit,
                                           DokumentTextTyp            pDokumentTextTyp,
                                           TextEdit                   pTextEdit,
                                           DokumentTyp           pDokumentTyp, bool pIstStandardText, string pRtfTextOrNormalText,
                                           bool                       pRtfChanged = true)
        {
            // Without a selected DokText there is nothing to update, and the method returns
            // silently. Callers still clear their change flag afterwards.
            if (pComboBoxEdit.SelectedItem is not DokText vDokText)
            {
                return;
            }

            // The name comes from the name box, the content from the caller (RTF or plain e-mail
            // text), and the Standard flag from the check box. pRtfChanged is forwarded so the
            // update knows whether the content was edited.
            await DokTextDal.UpdateAsync(vDokText, pTextEdit.Text, pRtfTextOrNormalText, pIstStandardText,
                                         pDokumentTyp, pDokumentTextTyp, pRtfChanged);


            // Same cache reload as in NewText, so the rebind below reads the updated name and
            // default flag from AppData.DokTextList.
            await AppData.RefreshAsync(AppData.CacheToRefresh.DokumentTexte, AppData.CacheToRefresh.Text);

            // Rebinds with the saved text's ID so the same text is targeted again after the list
            // is rebuilt.
            DataBindTexte(vDokText.ID, pComboBoxEdit, pDokumentTyp, pDokumentTextTyp, AppData.DokTextList, true, false);
        }

        #region Mahnung Kopftext

        /// <summary>
        /// Dunning-letter blocks follow the same New, Delete and Standard flow as the document
        /// blocks. They create texts for _currentDokumentTypMahnung and refresh the dunning preview
        /// with RefreshReportWithTextsMahnung.
        /// </summary>
        private async void MahnungKopftextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                MahnungKopftextUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTypMahnung, DokumentTextTyp.Kopftext, MahnungKopftextUc.cbList,
                    SettingsUserControlResource.NeuerKopftext,
                    SettingsUserControlResource.KopftextKopftextKopftext);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                MahnungKopftextUc.NewBtnEnabled = true;
            }
        }

        private async void MahnungKopftextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(MahnungKopftextUc.cbList, _currentDokumentTypMahnung, DokumentTextTyp.Kopftext,
                    MahnungKopftextUc.tbName, MahnungKopftextUc);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void MahnungKopftextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await MahnungKopftextSaveAndStandard();
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task MahnungKopftextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The content is the rich-text control's Text. _kopftextMahnungRtfChanged tells
                // SaveText whether it was edited since the last save.
                await SaveText(MahnungKopftextUc.cbList, DokumentTextTyp.Kopftext, MahnungKopftextUc.tbName,
                    _currentDokumentTypMahnung,
                    MahnungKopftextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    MahnungKopftextUc.rtfTextControl.Text,
                    _kopftextMahnungRtfChanged);

                // Cleared only after a save that did not throw, so a failed save keeps the edit
                // marked for the next attempt.
                _kopftextMahnungRtfChanged = false;

                if (pRefreshReport)
                {
                    await RefreshReportWithTextsMahnung();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion


        #region Mahnung Haupttext

        private async void MahnungHaupttextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                MahnungHaupttextUc.NewBtnEnabled = false;

                // The placeholder name and body come from resources. Because this is not an e-mail
                // text, NewText wraps the body into RTF.
                await NewText(_currentDokumentTypMahnung, DokumentTextTyp.Haupttext, MahnungHaupttextUc.cbList,
                    SettingsUserControlResource.NeuerHaupttext,
                    SettingsUserControlResource.HaupttextHaupttextHaupttext);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                MahnungHaupttextUc.NewBtnEnabled = true;
            }
        }

        private async void MahnungHaupttextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The confirmation and the cursor handling live in DeleteText. This handler only
                // supplies the Haupttext controls and the dunning document type.
                await DeleteText(MahnungHaupttextUc.cbList, _currentDokumentTypMahnung, DokumentTextTyp.Haupttext,
                    MahnungHaupttextUc.tbName, MahnungHaupttextUc);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void MahnungHaupttextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await MahnungHaupttextSaveAndStandard();
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task MahnungHaupttextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await SaveText(MahnungHaupttextUc.cbList, DokumentTextTyp.Haupttext, MahnungHaupttextUc.tbName,
                    _currentDokumentTypMahnung,
                    MahnungHaupttextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    MahnungHaupttextUc.rtfTextControl.Text,
                    _haupttextMahnungRtfChanged);

                // Same reset rule as the other dunning flags: cleared only once SaveText has
                // returned normally.
                _haupttextMahnungRtfChanged = false;

                if (pRefreshReport)
                {
                    await RefreshReportWithTextsMahnung();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Mahnung Extratext

        private async void MahnungExtratextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                MahnungExtratextUc.NewBtnEnabled = false;

                // The new Extratext belongs to the current dunning type, not to
                // _currentDokumentTyp.
                await NewText(_currentDokumentTypMahnung, DokumentTextTyp.Extratext, MahnungExtratextUc.cbList,
                    SettingsUserControlResource.NeuerExtratext,
                    SettingsUserControlResource.ExtratextExtratextExtratext);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                MahnungExtratextUc.NewBtnEnabled = true;
            }
        }

        private async void MahnungExtratextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(MahnungExtratextUc.cbList, _currentDokumentTypMahnung, DokumentTextTyp.Extratext,
                    MahnungExtratextUc.tbName, MahnungExtratextUc);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void MahnungExtratextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await MahnungExtratextSaveAndStandard();
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task MahnungExtratextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await SaveText(MahnungExtratextUc.cbList, DokumentTextTyp.Extratext, MahnungExtratextUc.tbName,
                    _currentDokumentTypMahnung,
                    MahnungExtratextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    MahnungExtratextUc.rtfTextControl.Text,
                    _extratextMahnungRtfChanged);

                // Reset after a successful save so the next save sends no change unless the text
                // is edited again.
                _extratextMahnungRtfChanged = false;

                if (pRefreshReport)
                {
                    await RefreshReportWithTextsMahnung();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Mahnung Schlusstext

        private async void MahnungSchlusstextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                MahnungSchlusstexUc.NewBtnEnabled = false;

                // The Schlusstext dunning handlers all work on the MahnungSchlusstexUc control.
                // This creates the text for _currentDokumentTypMahnung.
                await NewText(_currentDokumentTypMahnung, DokumentTextTyp.Schlusstext, MahnungSchlusstexUc.cbList,
                    SettingsUserControlResource.NeuerSchlusstext,
                    SettingsUserControlResource.SchlusstextSchlusstextSchlusstext);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                MahnungSchlusstexUc.NewBtnEnabled = true;
            }
        }

        private async void MahnungSchlusstextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(MahnungSchlusstexUc.cbList, _currentDokumentTypMahnung, DokumentTextTyp.Schlusstext,
                    MahnungSchlusstexUc.tbName, MahnungSchlusstexUc);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void MahnungSchlusstextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await MahnungSchlusstextSaveAndStandard();
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task MahnungSchlusstextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await SaveText(MahnungSchlusstexUc.cbList, DokumentTextTyp.Schlusstext, MahnungSchlusstexUc.tbName,
                    _currentDokumentTypMahnung,
                    MahnungSchlusstexUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    MahnungSchlusstexUc.rtfTextControl.Text,
                    _schlusstextMahnungRtfChanged);

                // As with the other dunning blocks, a thrown save leaves this flag set.
                _schlusstextMahnungRtfChanged = false;

                if (pRefreshReport)
                {
                    await RefreshReportWithTextsMahnung();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Mahnung Email

        private async void MahnungEMailNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                MahnungEmailUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTypMahnung, DokumentTextTyp.EMail, MahnungEmailUc.cbList,
                    SettingsUserControlResource.NeueEMail,
                    SettingsUserControlResource.EMailEMailEMail);

                // The dunning e-mail handlers rebuild Vorschau for the dunning type and also
                // refresh the dunning report. The document e-mail handlers only rebuild Vorschau.
                Vorschau.Init(_currentDokumentTypMahnung);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;

                MahnungEmailUc.NewBtnEnabled = true;
            }
        }

        private async void MahnungEMailDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(MahnungEmailUc.cbList, _currentDokumentTypMahnung, DokumentTextTyp.EMail,
                    MahnungEmailUc.tbName, MahnungEmailUc);

                // The preview is rebuilt even when the user declined the delete or nothing was
                // selected.
                Vorschau.Init(_currentDokumentTypMahnung);

                await RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void MahnungEMailStandardClick(object pSender, RoutedEventArgs pE)
        {
            await MahnungEMailSaveAndStandard();
        }

        /// <summary>
        /// Methode speichert den aktuellen Text in die DB
        /// </summary>
        /// <param name="pRefreshReport">refresh gemeinsam mit anderen evtl mit false</param>
        private async Task MahnungEMailSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The plain e-mail body comes from tbEmailText, with its own change flag
                // _emailMahnungtbChanged.
                await SaveText(MahnungEmailUc.cbList, DokumentTextTyp.EMail, MahnungEmailUc.tbName,
                    _currentDokumentTypMahnung,
                    MahnungEmailUc.CbStandard.IsChecked.GetValueOrDefault(false), MahnungEmailUc.tbEmailText.Text,
                    _emailMahnungtbChanged);

                // Cleared even when SaveText returned early for lack of a selection. It is not
                // cleared when the save threw.
                _emailMahnungtbChanged = false;

                Vorschau.Init(_currentDokumentTypMahnung);

                if (pRefreshReport)
                {
                    await RefreshReportWithTextsMahnung();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        /// <summary>
        /// Each template button only chooses its path text box and document type.
        /// VorlageClickCommon does the rest.
        /// </summary>
        private async void AngebotVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbAngebotVorlagenPfad, DokumentTyp.Angebot);
        }

        private async Task VorlageClickCommon(TextEdit pVorlagenPfad, DokumentTyp pCurrentDokumentTyp)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Set first so the save, editor re-initialisation and refresh below run for this
                // document type. The selection control is then checked for this same value.
                _currentDokumentTyp = pCurrentDokumentTyp;

                // den Report im Designer öffnen
                OpenVorlagePfad(pVorlagenPfad);

                // den Report und die Texte in die DB speichern, beim Report muss am Ende noch ein Refresh gefahren werden
                await Save(false);

                // die RichTextEditoren neu initialiseren
                InitRichTextEditorListsAndUserControl(false);

                // initialer Anzeige, der anzuzeigende wird selektiert
                DokumentZeilenSelectControl.CheckWithoutSelectionChangedNotification(DokumentZeilenSelectControl_OnSelectionChanged, _currentDokumentTyp);

                // This is the refresh that Save(false) left out. It runs last, after the editors
                // and the selection are set up.
                await RefreshReportWithTexts();
            }
            catch (Exception ex) { Common.HandleException(ex); }
            finally { Mouse.OverrideCursor = null; }
        }

        private async void BtnRechnungVorlageClick(object pSender, RoutedEventArgs pE)
        {
            // Same flow as the quote button, with the invoice type and text box.
            await VorlageClickCommon(tbRechnungVorlagenPfad, DokumentTyp.Rechnung);
        }

        private async void AuftragVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbAuftragVorlagenPfad, DokumentTyp.Auftragsbestätigung);
        }

        private async void GutschriftVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbGutschriftVorlagenPfad, DokumentTyp.Gutschrift);
        }

        private async void LieferscheinVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbLieferscheinVorlagenPfad, DokumentTyp.Lieferschein);
        }

        private async void BestellungVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbBestellungVorlagenPfad, DokumentTyp.Bestellung);
        }

        private async void BriefVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbBriefVorlagenPfad, DokumentTyp.Brief);
        }

        private async void WareneingangVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbWareneingangVorlagenPfad, DokumentTyp.Wareneingang);
        }

        private async void OffenerAuftragVorlageClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageClickCommon(tbOffenerAuftragVorlagenPfad, DokumentTyp.OffenerAuftrag);
        }

        /// <summary>
        /// Unlike VorlageClickCommon, this does not assign pCurrentDokumentTyp to
        /// _currentDokumentTyp. The value is only handed to EditReport.
        /// </summary>
        private async Task VorlageEditCommon(DokumentTyp pCurrentDokumentTyp)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await EditReport(pCurrentDokumentTyp);

                // Uses the field _currentDokumentTyp rather than the parameter. It calls Check
                // instead of CheckWithoutSelectionChangedNotification.
                DokumentZeilenSelectControl.Check(_currentDokumentTyp);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, errors here are both passed to HandleException and
                // shown to the user in a message box.
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Edit buttons pass only the document type; no path text box is involved.
        /// </summary>
        private async void AngebotEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Angebot);
        }

        private async void RechnungEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung);
        }

        private async void AuftragEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Auftragsbestätigung);
        }

        private async void LieferscheinEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Lieferschein);
        }

        private async void GutschriftEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Gutschrift);
        }

        private async void BestellungEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Bestellung);
        }

        private async void BriefEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Brief);
        }

        private async void WareneingangEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.Wareneingang);
        }

        private async void OffenerAuftragEditClick(object pSender, RoutedEventArgs pE)
        {
            await VorlageEditCommon(DokumentTyp.OffenerAuftrag);
        }

        /// <summary>
        /// Lets the user pick a template file, copies it into the template folder and writes only
        /// its file name into pTextEdit. Cancelling the dialog leaves everything unchanged.
        /// </summary>
        private static void ImportVorlage(TextEdit pTextEdit)
        {
            // The dialog opens in the template folder and filters for .repx files, with an
            // all-files entry as a fallback.
            Microsoft.Win32.OpenFileDialog vOpenFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                InitialDirectory = "".GetVorlagenPath(true),
                Title            = StartUserControlResource.PleaseSelectATemplate,
                Filter = AppDataSettings.Localization.AppSettings.Vorlage + " |*.repx| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
            };

            if (vOpenFileDialog.ShowDialog().GetValueOrDefault(false))
            {
                // Not reset in this method. The caller's finally restores the cursor, including on
                // the early return below.
                Mouse.OverrideCursor = Cursors.Wait;

                string vOriginal = vOpenFileDialog.FileName;
                // The target keeps the picked file's name but sits in the template folder.
                string vNew = "".GetVorlagenPath(true) + Path.GetFileName(vOriginal);

                // The text box stores the file name only, not the full path, so templates are
                // always looked up inside the template folder.
                pTextEdit.Text = Path.GetFileName(vOriginal);

                // A file picked from the template folder itself yields identical source and target
                // paths. File.Copy onto the same path throws, so the copy is skipped.
                if (vOriginal == vNew)
                {
                    return;
                }

                // overwrite true replaces a same-named template already in the folder. Example:
                // picking Rechnung.repx from another folder while Rechnung.repx exists in the
                // template folder replaces the folder's copy.
                File.Copy(vOriginal, vNew, true);
            }
        }

        private async void AngebotImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Angebot, tbAngebotVorlagenPfad);
        }

        private async Task ImportVorlageClick(DokumentTyp pCurrentDokumentTyp, TextEdit pVorlagenPfad)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Set before the import so the save, editor re-initialisation and refresh below
                // work on this document type.
                _currentDokumentTyp = pCurrentDokumentTyp;

                // den Report importieren
                ImportVorlage(pVorlagenPfad);

                // den Report und die Texte in die DB speichern, beim Report muss am Ende noch ein Refresh gefahren werden
                await Save(false);

                // die RichTextEditoren neu initialiseren
                InitRichTextEditorListsAndUserControl(false);

                // initialer Anzeige, der anzuzeigende wird selektiert
                DokumentZeilenSelectControl.CheckWithoutSelectionChangedNotification(DokumentZeilenSelectControl_OnSelectionChanged, _currentDokumentTyp);

                // Runs even when the file dialog was cancelled, because ImportVorlage reports no
                // result. The save and refresh then use the unchanged template name.
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void RechnungImportClick(object pSender, RoutedEventArgs pE)
        {
            // Same flow as AngebotImportClick, with the invoice document type and its own path
            // text box.
            await ImportVorlageClick(DokumentTyp.Rechnung, tbRechnungVorlagenPfad);
        }
    }
}
