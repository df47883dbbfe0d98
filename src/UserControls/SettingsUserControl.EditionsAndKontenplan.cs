/*
 * Code-behind for the settings panel: it derives the checked and enabled state of the edition
 * check boxes from the licensed version and the module flags in UserSettings, fills the
 * dunning-level editors from AppSettings, and moves the chart-of-accounts texts between their
 * editors and a zip or single text file keyed by fixed entry names. Button handlers lock or unlock
 * the module menu by storing or clearing a password hash, open configured or default storage
 * folders, save settings and offer a restart, and pass template and logo actions for invoice
 * series two to four to shared helpers. The import and export file dialogs are created on first
 * use and then reused, so OpenFile must run before each import dialog is shown. Most handlers
 * catch exceptions, log them with HandleException and then show them in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using Microsoft.Win32;

namespace SelteFen.UserControls
{
  public partial class SettingsUserControl : INotifyPropertyChanged
  {
    /// <summary>
    /// Standard is always checked and enabled; a higher edition box is checked when a module of
    /// that edition is shown or when pNeedIsCheckedChange forces it, and enabled according to the
    /// licence. Example: with Version None, no Premium modules shown and the flag false, Premium
    /// ends unchecked and disabled; with the flag true it ends checked and therefore enabled.
    /// </summary>
    private void SetVersionStatus(bool pNeedIsCheckedChange = false)
    {
      // The base edition is set before the branches, so no branch has to handle it.
      chkEasyFirmaStandard.IsChecked = true;
      chkEasyFirmaStandard.IsEnabled = true;


      // A Standard licence forces both higher levels off and locks them.
      if (VersionSettings.Version == VersionCodes.Standard)
      {
        chkEasyFirmaPremium.IsChecked = false;
        chkEasyFirmaUltimate.IsChecked = false;

        chkEasyFirmaPremium.IsEnabled = false;
        chkEasyFirmaUltimate.IsEnabled = false;
      }
      else if (VersionSettings.Version == VersionCodes.Premium)
      {
        // Premium is checked when ShowAuftrag, ShowLieferschein or ShowGutschrift is set, or when
        // the caller forces it.
        if (UserSettings.ShowAuftrag | UserSettings.ShowLieferschein | UserSettings.ShowGutschrift | pNeedIsCheckedChange)
        {
          chkEasyFirmaPremium.IsChecked = true;
        }
        else
        {
          chkEasyFirmaPremium.IsChecked = false;
        }

        // A Premium licence never permits Ultimate, so that box stays unchecked and disabled
        // whatever the module flags say.
        chkEasyFirmaUltimate.IsChecked = false;
        chkEasyFirmaPremium.IsEnabled = true;
        chkEasyFirmaUltimate.IsEnabled = false;
      }
      else if (VersionSettings.Version == VersionCodes.Ultimate || VersionSettings.Version == VersionCodes.None)
      {
        // Ultimate and None share one branch; the Premium rule is the same as in the Premium
        // branch.
        if (UserSettings.ShowAuftrag || UserSettings.ShowLieferschein || UserSettings.ShowGutschrift || pNeedIsCheckedChange)
        {
          chkEasyFirmaPremium.IsChecked = true;
        }
        else
        {
          chkEasyFirmaPremium.IsChecked = false;
        }

        // Ultimate is checked when any of its six module flags is set, or when forced.
        if (UserSettings.ShowVertrage || UserSettings.ShowMahnung || UserSettings.ShowAusgaben || UserSettings.ShowOffenerAuftrag || UserSettings.ShowBestellungen || UserSettings.ShowWareneingang || pNeedIsCheckedChange)
        {
          chkEasyFirmaUltimate.IsChecked = true;
        }
        else
        {
          chkEasyFirmaUltimate.IsChecked = false;
        }

        // With a real licence both boxes stay enabled; with None a box is enabled only while it is
        // already checked, so it can be cleared but not set. Example: None with ShowMahnung on
        // gives Ultimate checked and enabled; with all six flags off it is unchecked and disabled.
        chkEasyFirmaPremium.IsEnabled = VersionSettings.Version != VersionCodes.None || chkEasyFirmaPremium.IsChecked.GetValueOrDefault(false);
        chkEasyFirmaUltimate.IsEnabled = VersionSettings.Version != VersionCodes.None || chkEasyFirmaUltimate.IsChecked.GetValueOrDefault(false);

        // Under None the ShowRechnungsKreise box is enabled only while that flag is already on,
        // which allows switching it off but not on.
        if (VersionSettings.Version == VersionCodes.None && !UserSettings.ShowRechnungsKreise)
        {
          chkShowRechnungskreise.IsEnabled = false;
        }
        else
        {
          chkShowRechnungskreise.IsEnabled = true;
        }

        // These two boxes are reloaded from UserSettings only in the Ultimate or None branch; the
        // other branches leave their current state.
        chkShowERechnung.IsChecked = UserSettings.ShowERechnung;
        chkShowDatev.IsChecked = UserSettings.ShowDatev;
      }
    }

    /// <summary>
    /// After a licence is validated, forcing true checks every higher edition box that the licence
    /// branch permits; for example a Premium licence checks Premium even when no Premium module is
    /// shown.
    /// </summary>
    private void EnterLicenceControl_OnLicenceValidated(object pSender, PropertyChangedEventArgs pE)
    {
      SetVersionStatus(true);
    }

    /// <summary>
    /// Copies name, deadline, interest and fee of one dunning level from AppSettings into the four
    /// editors. Any DokumentTyp other than the three cases leaves the empty string and nulls, so
    /// the editors are cleared.
    /// </summary>
    private void SetMahnungData(DokumentTyp pMahnung)
    {
      string lMahnungBezeichnung = string.Empty;
      int? lFrist = null;
      decimal? lZinsen = null;
      decimal? lGebühr = null;

      switch (pMahnung)
      {
        case DokumentTyp.Zahlungserinnerung:
          lMahnungBezeichnung = AppDataSettings.AppSettings.MahnungZahlungserinnerungBez;
          lFrist = AppDataSettings.AppSettings.MahnungZahlungserinnerungFrist;
          lZinsen = AppDataSettings.AppSettings.MahnungZahlungserinnerungZinsen;
          lGebühr = AppDataSettings.AppSettings.MahnungZahlungserinnerungGebühr;
          break;
        case DokumentTyp.ErsteMahnung:
          lMahnungBezeichnung = AppDataSettings.AppSettings.MahnungErsteMahnungBez;
          lFrist = AppDataSettings.AppSettings.MahnungErsteMahnungFrist;
          lZinsen = AppDataSettings.AppSettings.MahnungErsteMahnungZinsen;
          lGebühr = AppDataSettings.AppSettings.MahnungErsteMahnungGebühr;
          break;
        case DokumentTyp.LetzteMahnung:
          lMahnungBezeichnung = AppDataSettings.AppSettings.MahnungLetzteMahnungBez;
          lFrist = AppDataSettings.AppSettings.MahnungLetzteMahnungFrist;
          lZinsen = AppDataSettings.AppSettings.MahnungLetzteMahnungZinsen;
          lGebühr = AppDataSettings.AppSettings.MahnungLetzteMahnungGebühr;
          break;
      }

      tbMahnungBezeichnung.EditValue = lMahnungBezeichnung;
      tbMahnungFrist.EditValue = lFrist;
      tbMahnungZinsen.EditValue = lZinsen;
      tbMahnungGebühr.EditValue = lGebühr;
    }

    /// <summary>
    /// Each entry name found in the extracted zip overwrites its editor; an entry that is missing
    /// leaves that editor unchanged, and cancelling the dialog changes nothing. The names must
    /// match those written by ExportGesamtKontenplanToZip for an export to import again.
    /// </summary>
    private void FillWithValuesFromZip()
    {
      // Creates or resets the shared dialog before it is shown.
      OpenFile();

      if (_ofdImportKonten.ShowDialog().GetValueOrDefault(false))
      {
        var lZipPfad = _ofdImportKonten.FileName;
        var lKontenDictionary = Konfig.ZipHelper.ExtractZip(lZipPfad);

        if (lKontenDictionary.ContainsKey("Ertrag.txt"))
        {
          tbKontenplanErtrag.Text = lKontenDictionary["Ertrag.txt"];
        }

        if (lKontenDictionary.ContainsKey("ErtragSonstige.txt"))
        {
          tbKontenplanSonstigerErtrag.Text = lKontenDictionary["ErtragSonstige.txt"];
        }

        if (lKontenDictionary.ContainsKey("ErtragAusland.txt"))
        {
          tbKontenplanErtragskontoAusland0Prozent.Text = lKontenDictionary["ErtragAusland.txt"];
        }

        if (lKontenDictionary.ContainsKey("Zahlungsmittel.txt"))
        {
          tbKontenplaZahlungsmittel.Text = lKontenDictionary["Zahlungsmittel.txt"];
        }

        if (lKontenDictionary.ContainsKey("ErtragAusland.txt"))
        {
          tbKontenplanErtragskontoAusland0Prozent.Text = lKontenDictionary["ErtragAusland.txt"];
        }

        if (lKontenDictionary.ContainsKey("Privatkonten.txt"))
        {
          tbKontenplanPrivat.Text = lKontenDictionary["Privatkonten.txt"];
        }

        if (lKontenDictionary.ContainsKey("Gutschrift.txt"))
        {
          tbKontenplanGutschriften.Text = lKontenDictionary["Gutschrift.txt"];
        }

        if (lKontenDictionary.ContainsKey("Gebuehren.txt"))
        {
          tbKontenplanGebühren.Text = lKontenDictionary["Gebuehren.txt"];
        }

        if (lKontenDictionary.ContainsKey("VerbindlichkeitGutschrift.txt"))
        {
          tbKontenplanVerbindlichkeitenGutschrift.Text = lKontenDictionary["VerbindlichkeitGutschrift.txt"];
        }

        if (lKontenDictionary.ContainsKey("Buchungen.txt"))
        {
          tbKontenplanBuchungen.Text = lKontenDictionary["Buchungen.txt"];
        }

        if (lKontenDictionary.ContainsKey("Forderungen.txt"))
        {
          tbKontenplanOffeneForderung.Text = lKontenDictionary["Forderungen.txt"];
        }

        if (lKontenDictionary.ContainsKey("Umsatzssteuer.txt"))
        {
          tbKontenplanUmsatzsteuer.Text = lKontenDictionary["Umsatzssteuer.txt"];
        }

        if (lKontenDictionary.ContainsKey("Vorsteuer.txt"))
        {
          tbKontenplanVorsteuer.Text = lKontenDictionary["Vorsteuer.txt"];
        }

        if (lKontenDictionary.ContainsKey("Ausgaben.txt"))
        {
          tbKontenplanAusgaben.Text = lKontenDictionary["Ausgaben.txt"];
        }

        if (lKontenDictionary.ContainsKey("GeleisteteAnzahlungen.txt"))
        {
          tbGeleisteteAnzahlungen.Text = lKontenDictionary["GeleisteteAnzahlungen.txt"];
        }

      }
    }

    /// <summary>
    /// On first use the dialog opens in the sample import folder with the zip filter first; on
    /// later calls InitialDirectory and FileName are cleared so the previous choice is not
    /// preselected. The filter is kept, so single-file imports also start on the zip filter.
    /// </summary>
    private void OpenFile()
    {
      if (_ofdImportKonten == null)
      {
        _ofdImportKonten = new OpenFileDialog
        {
          InitialDirectory = SelteFen.Extensions.GetImportBeispielPath(""),
          Title = UserControls.Localization.SettingsUserControlResource.BitteWählenSieEineKontenplandatei,
          Filter = "*.zip|*.zip|" + AppDataSettings.Localization.AppSettings.AlleDateien + @"|*.*"
        };
      }
      else
      {
        _ofdImportKonten.InitialDirectory = string.Empty;
        _ofdImportKonten.FileName = string.Empty;
      }
    }

    /// <summary>
    /// Replaces the whole text of the given editor with the file read by Helpers.ReadFromFile; a
    /// cancelled dialog leaves the editor untouched.
    /// </summary>
    private void FillTextEditWithValuesFromSingleFile(TextEdit pTextEdit)
    {
      OpenFile();

      if (_ofdImportKonten.ShowDialog().GetValueOrDefault(false))
      {
        var lZipPfad = _ofdImportKonten.FileName;
        pTextEdit.Text = Helpers.ReadFromFile(lZipPfad);
      }
    }



    /// <summary>
    /// Uses the same create-once-then-reset pattern as OpenFile, starting on the desktop with a
    /// default file name. When confirmed, each editor text is written to the zip under the same
    /// fixed entry names that FillWithValuesFromZip reads.
    /// </summary>
    private void ExportGesamtKontenplanToZip()
    {
      if (_sfdExportKonten == null)
      {
        _sfdExportKonten = new SaveFileDialog
        {
          InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
          Title = UserControls.Localization.SettingsUserControlResource.BitteWählenSieEineKontenplandatei,
          FileName = Windows.Localization.RenameWindowRes.Kontenplan + "-SelteFen.zip",
          Filter = "*.zip |*.zip|" + AppDataSettings.Localization.AppSettings.AlleDateien + @"|*.*"
        };
      }
      else
      {
        _sfdExportKonten.InitialDirectory = string.Empty;
        _sfdExportKonten.FileName = string.Empty;
      }

      if (_sfdExportKonten.ShowDialog().GetValueOrDefault(false))
      {
        var lZipPfad = _sfdExportKonten.FileName;

        // Dictionary keys must be unique; a repeated key in this initializer would throw
        // ArgumentException when the export runs.
        var lKontenDictionary = new Dictionary<string, string>
        {
          { "Ertrag.txt", tbKontenplanErtrag.Text },
          { "ErtragSonstige.txt", tbKontenplanSonstigerErtrag.Text },
          { "ErtragAusland.txt", tbKontenplanErtragskontoAusland0Prozent.Text },
          { "Zahlungsmittel.txt", tbKontenplaZahlungsmittel.Text },
          { "Privatkonten.txt", tbKontenplanPrivat.Text },
          { "Gutschrift.txt", tbKontenplanGutschriften.Text },
          { "Gebuehren.txt", tbKontenplanGebühren.Text },
          { "VerbindlichkeitGutschrift.txt", tbKontenplanVerbindlichkeitenGutschrift.Text },
          { "Buchungen.txt", tbKontenplanBuchungen.Text },
          { "Forderungen.txt", tbKontenplanOffeneForderung.Text },
          { "Umsatzssteuer.txt", tbKontenplanUmsatzsteuer.Text },
          { "Vorsteuer.txt", tbKontenplanVorsteuer.Text },
          { "Ausgaben.txt", tbKontenplanAusgaben.Text },
          { "GeleisteteAnzahlungen.txt", tbGeleisteteAnzahlungen.Text },
        };

        // Dateien zu Zip hinzufügen
        Konfig.ZipHelper.AddDictionaryToZip(lZipPfad, lKontenDictionary);
      }
    }

    /// <summary>
    /// Creates the folder only when it is missing; Directory.CreateDirectory also creates any
    /// missing parent folders.
    /// </summary>
    private static void CreateDirectory(string pAth)
    {
      if (!Directory.Exists(pAth))
      {
        Directory.CreateDirectory(pAth);
      }
    }

    /// <summary>
    /// Collects the accounts of all expense bookings (typed Ausgabe or AusgabeNeu), without
    /// duplicates and sorted, appends them to KontenplanAusgaben, then saves and confirms. Any
    /// failure is logged and shown instead of the confirmation.
    /// </summary>
    private void BtnKontenÜbernahmeClick(object sender, RoutedEventArgs e)
    {
      try
      {
        List<string> lListExisting = AppDataSettings.AppData.BuchungList
          .Where(x => x.Typ == (int) BuchungTyp.Ausgabe || x.Typ == (int) BuchungTyp.AusgabeNeu)
          .Select(x => x.Konto)
          .Distinct()
          .OrderBy(x => x)
          .ToList();

        // A semicolon is appended when the list is non-blank and does not end with one, before
        // the new accounts are joined on; a blank list gets no leading separator.
        if (!string.IsNullOrWhiteSpace(AppSettings.KontenplanAusgaben) && !AppSettings.KontenplanAusgaben.EndsWith(";"))
        {
          AppSettings.KontenplanAusgaben += ";";
        }

        AppSettings.KontenplanAusgaben += Helpers.FillWithValuesFromListSemicolon(lListExisting);
        // Runs after the append and before Save, so the saved settings hold its result.
        Helpers.SetKontenplanDistinctAndOrderByKontoNummer();
        AppSettings.Save(null, true);
        Windows.MessageBox.ShowInformation(UserControls.Localization.SettingsUserControlResource.AusgabenErfolgreichAktualisiert);
      }
      catch (Exception ex)
      {
        Konfig.Common.HandleException(ex);
        Konfig.Common.ShowExceptionMessageBox(ex);
      }
    }

    /// <summary>
    /// Locking needs both fields non-empty and equal; only a hash of the password is stored. On
    /// success the fields are cleared and the module group is hidden; on empty or mismatched input
    /// a warning is shown and nothing is saved.
    /// </summary>
    private void BtnMenuSperrenClick(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!string.IsNullOrEmpty(TbPassword1.Text) && !string.IsNullOrEmpty(TbPassword2.Text) && TbPassword1.Text == TbPassword2.Text)
        {
          UserSettings.PasswordShowModules = Common.HashPassword(TbPassword1.Text);
          UserSettings.Save();
          TbPassword1.Text = TbPassword2.Text = string.Empty;
          LgLicenseModules.Visibility = Visibility.Collapsed;
        }
        else Windows.MessageBox.ShowWarning(UserControls.Localization.SettingsUserControlResource.PasswörterStimmenNichtÜberein);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Unlocking compares only the first field with the stored hash; on a match the hash is
    /// cleared, which removes the lock, and the module group is shown again.
    /// </summary>
    private void BtnMenuEntsperrenClick(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!string.IsNullOrEmpty(TbPassword1.Text) && Common.CheckHashPasswordIsEqual(TbPassword1.Text, UserSettings.PasswordShowModules))
        {
          UserSettings.PasswordShowModules = string.Empty;
          TbPassword1.Text = TbPassword2.Text = string.Empty;
          UserSettings.Save();
          LgLicenseModules.Visibility = Visibility.Visible;
        }
        else Windows.MessageBox.ShowWarning(UserControls.Localization.SettingsUserControlResource.PasswörterStimmenNichtÜberein);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    #region PropertyChanged

    /// <summary>
    /// Property changed event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Register property change event
    /// </summary>
    /// <param name="pPropertyName">Property name that has been changed</param>
    protected virtual void OnPropertyChanged([CallerMemberName] string pPropertyName = null)
    {
      // The null-conditional call makes raising the event with no subscribers a no-op;
      // CallerMemberName fills in the calling property's name when none is passed.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
    }

    #endregion

    #region Events
    /// <summary>
    /// The server list window is shown modally; only a true result stores the selected connection
    /// and saves it, so closing or cancelling keeps the current address.
    /// </summary>
    private void BtnSearchLocalServer(object pSender, RoutedEventArgs pE)
    {
      try
      {
        var lConnectionTestWindow = new SQLLocalListWindow();
        bool? lResult = lConnectionTestWindow.ShowDialog();

        if (lResult == true)
        {
          AppDataSettings.UserSettings.DatenbankSqlServerAddress = lConnectionTestWindow.SelectedSqlConnection;
          AppDataSettings.UserSettings.Save();
        }
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Resets EmailMask to the built-in pattern and saves it; the wait cursor is shown during the
    /// save and always removed in finally, also when saving fails.
    /// </summary>
    private void BtnClearEmailMaskClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;
        AppSettings.EmailMask = @"[a-zA-Z0-9öäüÖÄÜ._%+-]+@[a-zA-Z0-9öäüÖÄÜ._-]+\.[a-zA-Z]{2,18}";
        AppSettings.Save(null, true);
      }

      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Both settings stores are saved before the restart question, so the change is kept either
    /// way. Yes starts a new process from the application's assembly and ends this one at once with
    /// exit code 0; No keeps the running program as it is.
    /// </summary>
    private void CheckEdit_OnChecked(object pSender, RoutedEventArgs pE)
    {
      try
      {
        AppDataSettings.UserSettings.Save();
        AppDataSettings.AppSettings.Save(null, true);

        if (Windows.MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.DoYouWantRestart) == MessageBoxResult.Yes)
        {
          Process.Start(Application.ResourceAssembly.Location);
          Environment.Exit(0);
        }
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    #region AppSettings
    /// <summary>
    /// Starts from the default attachments path and uses the AppSettings value instead when it is
    /// not blank; a whitespace-only value counts as unset.
    /// </summary>
    private void BtnOpenAttachmentsVerzeichnisPfadClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var lAttachmentPfad = Helpers.GetAttachmentsPfad();

        if (!string.IsNullOrWhiteSpace(AppDataSettings.AppSettings.AttachmentsFolder))
        {
          lAttachmentPfad = AppDataSettings.AppSettings.AttachmentsFolder;
        }

        Helpers.OpenFolderIfExists(lAttachmentPfad);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Same fallback as the attachments button, using the standard template folder as the default.
    /// </summary>
    private void BtnOpenVorlagenVerzeichnisPfadClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var lVorlagenVerzeichnisPfad = Helpers.GetStandardVorlagenVerzeichnisPfad();

        if (!string.IsNullOrWhiteSpace(AppDataSettings.AppSettings.VorlagenVerzeichnisPfad))
        {
          lVorlagenVerzeichnisPfad = AppDataSettings.AppSettings.VorlagenVerzeichnisPfad;
        }

        Helpers.OpenFolderIfExists(lVorlagenVerzeichnisPfad);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// The default comes from GetBackupPath with an empty argument and is replaced by a configured
    /// backup folder that is not blank.
    /// </summary>
    private void BtnOpenSicherungVerzeichnisPfadClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var lBackupPath = SelteFen.Extensions.GetBackupPath("");

        if (!string.IsNullOrWhiteSpace(AppDataSettings.AppSettings.SicherungVerzeichnisPfad))
        {
          lBackupPath = AppDataSettings.AppSettings.SicherungVerzeichnisPfad;
        }

        Helpers.OpenFolderIfExists(lBackupPath);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Same fallback for the receipts folder, with GetBelegePfad as the default.
    /// </summary>
    private void BtnOpenBelegeVerzeichnisPfadClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var lBelegePath = Helpers.GetBelegePfad();

        if (!string.IsNullOrWhiteSpace(AppDataSettings.AppSettings.BelegeVerzeichnis))
        {
          lBelegePath = AppDataSettings.AppSettings.BelegeVerzeichnis;
        }

        Helpers.OpenFolderIfExists(lBelegePath);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }
    #endregion // AppSettings

    #region UserSettings
    /// <summary>
    /// The UserSettings variants pass the stored value straight to OpenFolderIfExists, with no
    /// default path if it is empty.
    /// </summary>
    private void BtnOpenAttachmentsVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.UserSettings.AttachmentsFolder);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    private void BtnOpenVorlagenVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.UserSettings.VorlagenVerzeichnisPfad);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    private void BtnOpenSicherungVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.UserSettings.SicherungVerzeichnisPfad);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    private void BtnOpenBelegeVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.UserSettings.BelegeVerzeichnis);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Opens the working path stored in UserSettings, with the same catch-and-show handling as the
    /// folder buttons.
    /// </summary>
    private void BtnOpenUserSettingsWorkingPfadClick(object sender, RoutedEventArgs e)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.UserSettings.WorkingPath);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }
    #endregion //  UserSettings

    /// <summary>
    /// Opens the working path stored in AppSettings, not the one in UserSettings.
    /// </summary>
    private void BtnOpenAppSettingsWorkingPfadClick(object pSender, RoutedEventArgs pE)
    {
      try
      {
        Helpers.OpenFolderIfExists(AppDataSettings.AppSettings.WorkingPath);
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// The callback stores the value chosen through SetBild in Logo2; whether and when it runs is
    /// decided by SetBild.
    /// </summary>
    private void BtnAddBildRechnung2Click(object sender, RoutedEventArgs e)
    {
      SetBild((pValue) =>
      {
        AppDataSettings.AppSettings.Logo2 = pValue;
      });
    }

    /// <summary>
    /// async void handler that awaits the shared template helper with the series-2 path box and
    /// DokumentTyp.Rechnung2.
    /// </summary>
    private async void BtnRechnung2VorlageClick(object sender, RoutedEventArgs e)
    {
      await VorlageClickCommon(Rk2Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung2);
    }

    /// <summary>
    /// Awaits the shared template editing helper for series 2.
    /// </summary>
    private async void BtnRechnung2EditClick(object sender, RoutedEventArgs e)
    {
      await VorlageEditCommon(DokumentTyp.Rechnung2);
    }

    /// <summary>
    /// Awaits the shared import helper, which receives the series-2 path box along with the type.
    /// </summary>
    private async void Rechnung2ImportClick(object sender, RoutedEventArgs e)
    {
      await ImportVorlageClick(DokumentTyp.Rechnung2, Rk2Control.tbRechnungVorlagenPfad);
    }

    /// <summary>
    /// The shared _currentDokumentTyp field is set before RefreshReportWithTexts is awaited, and a
    /// later preview of another series replaces it.
    /// </summary>
    private async void BtnRechnung2PreviewClick(object sender, RoutedEventArgs e)
    {
      try
      {
        _currentDokumentTyp = DokumentTyp.Rechnung2;

        await RefreshReportWithTexts();
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Same as the series-2 logo button, but the value goes to Logo3.
    /// </summary>
    private void BtnAddBildRechnung3Click(object sender, RoutedEventArgs e)
    {
      SetBild((pValue) =>
      {
        AppDataSettings.AppSettings.Logo3 = pValue;
      });
    }

    /// <summary>
    /// Series-3 counterpart of the template button, using Rk3Control's path box.
    /// </summary>
    private async void BtnRechnung3VorlageClick(object sender, RoutedEventArgs e)
    {
      await VorlageClickCommon(Rk3Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung3);
    }

    /// <summary>
    /// Awaits the shared template editing helper for series 3.
    /// </summary>
    private async void BtnRechnung3EditClick(object sender, RoutedEventArgs e)
    {
      await VorlageEditCommon(DokumentTyp.Rechnung3);
    }

    /// <summary>
    /// Awaits the shared import helper with the series-3 path box.
    /// </summary>
    private async void Rechnung3ImportClick(object sender, RoutedEventArgs e)
    {
      await ImportVorlageClick(DokumentTyp.Rechnung3, Rk3Control.tbRechnungVorlagenPfad);
    }

    /// <summary>
    /// Sets the shared document type to Rechnung3 before the refresh, as the series-2 preview does.
    /// </summary>
    private async void BtnRechnung3PreviewClick(object sender, RoutedEventArgs e)
    {
      try
      {
        _currentDokumentTyp = DokumentTyp.Rechnung3;

        await RefreshReportWithTexts();
      }
      catch (Exception exception)
      {
        Konfig.Common.HandleException(exception);
        Konfig.Common.ShowExceptionMessageBox(exception);
      }
    }

    /// <summary>
    /// Stores the chosen value in Logo4 through the same SetBild callback pattern.
    /// </summary>
    private void BtnAddBildRechnung4Click(object sender, RoutedEventArgs e)
    {
      SetBild((pValue) =>
      {
        AppDataSettings.AppSettings.Logo4 = pValue;
      });
    }
    #endregion
  }
}
