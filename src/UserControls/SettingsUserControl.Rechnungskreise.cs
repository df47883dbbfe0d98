/*
 * Handles the settings screen's clicks for invoice series 4 to 10 and the e-invoice template. It
 * also covers logos, the e-invoice folder, the emergency-mode flag, the accounting-export upload
 * log and a one-off attachment import from an older program folder. Each per-series handler only
 * picks that series' DokumentTyp and path text box and passes them to shared template helpers, so
 * every series behaves the same way. Preview handlers pass the chosen type through the
 * _currentDokumentTyp field before refreshing, and the value stays there for later refreshes.
 * Setting changes are written to AppSettings or UserSettings and saved at once; folder changes
 * then await Init again.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.Windows;
using MessageBox = SelteFen.Windows.MessageBox;
using Sprache = SelteFen.AppDataSettings.Localization;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : INotifyPropertyChanged
    {
        /// <summary>
        /// Selecting a template for series 4 goes through the shared VorlageClickCommon with the
        /// Rk4Control's path box, so the box and the DokumentTyp must belong to the same series.
        /// </summary>
        private async void Rechnung4VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk4Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung4);
        }

        /// <summary>
        /// Editing is keyed only by the document type; the path box is not needed here.
        /// </summary>
        private async void BtnRechnung4EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung4);
        }

        /// <summary>
        /// Importing passes the type first and the path box second, which is the reverse of the
        /// order VorlageClickCommon uses.
        /// </summary>
        private async void Rechnung4ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung4, Rk4Control.tbRechnungVorlagenPfad);
        }

        /// <summary>
        /// Unlike the select, edit and import handlers, each preview handler catches its own
        /// exceptions, logs them through Common.HandleException and then shows them to the user.
        /// </summary>
        private async void BtnRechnung4PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // RefreshReportWithTexts takes no arguments, so this shared field is the only way
                // the series reaches it, and it must be set before the await. The value is not
                // reset afterwards, so later refreshes (for example after the template grid window
                // closes) use the last previewed type.
                _currentDokumentTyp = DokumentTyp.Rechnung4;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        
        /// <summary>
        /// The lambda is the only thing tying the chosen image value to this series: SetBild
        /// receives a setter that writes into Logo5 and never sees which series it serves. Copying
        /// the handler for a new series means changing the Logo property too.
        /// </summary>
        private void BtnAddBildRechnung5Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo5 = pValue);
        }

        /// <summary>
        /// Same pattern as series 4, but with Rk5Control's path box and DokumentTyp.Rechnung5.
        /// </summary>
        private async void BtnRechnung5VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk5Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung5);
        }

        private async void BtnRechnung5EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung5);
        }

        private async void BtnRechnung5ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung5, Rk5Control.tbRechnungVorlagenPfad);
        }
        
        private async void BtnRechnung5PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting the field to Rechnung5 before the refresh makes the preview render
                // series 5; the value stays for later refreshes.
                _currentDokumentTyp = DokumentTyp.Rechnung5;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// The setter writes into Logo6 only; the other series' logos are untouched.
        /// </summary>
        private void BtnAddBildRechnung6Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo6 = pValue);
        }

        private async void BtnRechnung6VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk6Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung6);
        }

        private async void BtnRechnung6EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung6);
        }

        private async void BtnRechnung6ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung6, Rk6Control.tbRechnungVorlagenPfad);
        }
        
        private async void BtnRechnung6PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The preview for series 6 works through the shared field in the same way as the
                // other series.
                _currentDokumentTyp = DokumentTyp.Rechnung6;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Setter for series 7's logo; the pattern is identical to the other series.
        /// </summary>
        private void BtnAddBildRechnung7Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo7 = pValue);
        }

        /// <summary>
        /// Series 7 template selection uses Rk7Control's path box together with
        /// DokumentTyp.Rechnung7.
        /// </summary>
        private async void BtnRechnung7VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk7Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung7);
        }

        private async void BtnRechnung7EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung7);
        }

        private async void BtnRechnung7ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung7, Rk7Control.tbRechnungVorlagenPfad);
        }
        
        private async void BtnRechnung7PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentDokumentTyp = DokumentTyp.Rechnung7;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        
        /// <summary>
        /// Setter for series 8's logo, stored in Logo8.
        /// </summary>
        private void BtnAddBildRechnung8Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo8 = pValue);
        }

        private async void BtnRechnung8VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk8Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung8);
        }

        private async void BtnRechnung8EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung8);
        }

        private async void BtnRechnung8ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung8, Rk8Control.tbRechnungVorlagenPfad);
        }
        
        /// <summary>
        /// The series 8 preview sets the shared type before refreshing, as required for every
        /// series.
        /// </summary>
        private async void BtnRechnung8PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentDokumentTyp = DokumentTyp.Rechnung8;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Setter for series 9's logo, stored in Logo9.
        /// </summary>
        private void BtnAddBildRechnung9Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo9 = pValue);
        }

        private async void BtnRechnung9VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk9Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung9);
        }

        private async void BtnRechnung9EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung9);
        }

        private async void BtnRechnung9ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung9, Rk9Control.tbRechnungVorlagenPfad);
        }
        
        /// <summary>
        /// The series 9 preview follows the same ordering rule: assign the type, then refresh.
        /// </summary>
        private async void BtnRechnung9PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentDokumentTyp = DokumentTyp.Rechnung9;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Setter for series 10's logo, stored in Logo10.
        /// </summary>
        private void BtnAddBildRechnung10Click(object sender, RoutedEventArgs e)
        {
            SetBild(pValue => AppSettings.Logo10 = pValue);
        }

        /// <summary>
        /// Series 10 is the last series handled here and uses Rk10Control with
        /// DokumentTyp.Rechnung10.
        /// </summary>
        private async void BtnRechnung10VorlageClick(object sender, RoutedEventArgs e)
        {
            await VorlageClickCommon(Rk10Control.tbRechnungVorlagenPfad, DokumentTyp.Rechnung10);
        }

        private async void BtnRechnung10EditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.Rechnung10);
        }

        private async void BtnRechnung10ImportClick(object sender, RoutedEventArgs e)
        {
            await ImportVorlageClick(DokumentTyp.Rechnung10, Rk10Control.tbRechnungVorlagenPfad);
        }
        
        private async void BtnRechnung10PreviewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentDokumentTyp = DokumentTyp.Rechnung10;
                await RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        /// <summary>
        /// Copies files from a chosen old-version folder into attachment records. Booking receipts
        /// are matched from "Belege"; product, customer and non-offer document attachments are
        /// matched from "Attachments". Nothing here checks for existing attachments, so running the
        /// import twice adds the same files again.
        /// </summary>
        private async void BtnImportAnhaengeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsLoading is raised for the whole import and lowered in finally, so it also
                // resets on cancel or on error.
                IsLoading = true;
                var dialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    Description = "Bitte wählen Sie das EasyFirma 2 Verzeichnis aus!",
                    SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                };

                // Cancelling the dialog skips everything, including the success message.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //EasyFirma 2 Verzeichnis auswählen
                    var vPath = dialog.SelectedPath;

                    //Buchungen mit Belegen aktualisieren
                    DirectoryInfo vBuchungsBelegeFolderInfo = new DirectoryInfo(Path.Combine(vPath, "Belege"));
                    // GetFiles without arguments lists only the top level of the folder, so
                    // receipts in subfolders are not found.
                    if (Directory.Exists(vBuchungsBelegeFolderInfo.FullName))
                    {
                        // File names are unique within one folder, so building the dictionary
                        // cannot hit a duplicate key. Lookups use the default case-sensitive
                        // comparer, so the stored name must match the file's casing exactly.
                        var vFiles = vBuchungsBelegeFolderInfo.GetFiles().ToDictionary(x => x.Name);

                        var vBuchungenWithAnhaenge = AppData.BuchungList.Where(x => !string.IsNullOrWhiteSpace(x.BelegDateiname)).ToList();
                        foreach (var vBuchung in vBuchungenWithAnhaenge)
                        {
                            var vFilename = vBuchung.BelegDateiname;
                            // A booking whose receipt file is missing is skipped without a
                            // message. Found files are read completely into memory and stored with
                            // their file name, the date, bytes and type.
                            if (vFiles.TryGetValue(vFilename, out FileInfo vFileInfo))
                            {
                                Anhang vAnhang = new Anhang()
                                {
                                    Datum = DateTime.Now,
                                    Name = vFileInfo.Name,
                                    Value = File.ReadAllBytes(vFileInfo.FullName),
                                    Typ = (short)AnhangTyp.Buchung
                                };

                                AnhangDal.AddAnhang(vBuchung, vAnhang);
                            }
                        }
                    }

                    //Projekte mit Anhängen aktualieren
                    DirectoryInfo vAttachmentsFolderInfo = new DirectoryInfo(Path.Combine(vPath, "Attachments"));
                    // The product, customer and document passes all sit inside this check, so none
                    // of them run if the "Attachments" folder is missing.
                    if (Directory.Exists(vAttachmentsFolderInfo.FullName))
                    {
                        var vFilesDict = vAttachmentsFolderInfo.GetFiles().ToDictionary(x => x.Name);

                        // Products are read through ProduktDataAccess, while customers and
                        // documents come from the in-memory AppData lists.
                        var vProdukte = ProduktDataAccess.GetAll(x => !string.IsNullOrWhiteSpace(x.Anhang));
                        foreach (var vProdukt in vProdukte)
                        {
                            // A null result from the parser is skipped, so a product whose Anhang
                            // text yields no list adds nothing.
                            var vAttachments = AttachmentControl.GetAttachmentsAnhangProperty(vProdukt.Anhang);
                            if (vAttachments != null)
                            {
                                foreach (var vAttachment in vAttachments)
                                {
                                    // The key is the attachment's stored name, so a match means
                                    // that name equals a bare file name. For example, "Plan.pdf"
                                    // is found, and Path.GetFileName("Plan.pdf") then returns
                                    // "Plan.pdf" unchanged.
                                    if (vFilesDict.TryGetValue(vAttachment.Name, out FileInfo vFileInfo))
                                    {
                                        Anhang vNewAnhang = new Anhang()
                                        {
                                            Datum = DateTime.Now,
                                            Name = Path.GetFileName(vAttachment.Name),
                                            Value = File.ReadAllBytes(vFileInfo.FullName),
                                            Typ = (short)AnhangTyp.Produkt
                                        };

                                        // Products are saved with the synchronous AddAnhang,
                                        // whereas the customer and document passes below await
                                        // AddAnhangAsync.
                                        AnhangDal.AddAnhang(vProdukt, vNewAnhang);
                                    }
                                }
                            }
                        }

                        //Kunden mit Anhängen aktualieren
                        var vKunden = AppData.KundeListFilterd.Where(x => !string.IsNullOrWhiteSpace(x.Anhang)).ToList();
                        foreach (var vKunde in vKunden)
                        {
                            var vAttachments = AttachmentControl.GetAttachmentsAnhangProperty(vKunde.Anhang);
                            if (vAttachments != null)
                            {
                                foreach (var vAttachment in vAttachments)
                                {
                                    if (vFilesDict.TryGetValue(vAttachment.Name, out FileInfo vFileInfo))
                                    {
                                        Anhang vNewAnhang = new Anhang()
                                        {
                                            Datum = DateTime.Now,
                                            Name = Path.GetFileName(vAttachment.Name),
                                            Value = File.ReadAllBytes(vFileInfo.FullName),
                                            Typ = (short)AnhangTyp.Kunde
                                        };

                                        // Each customer attachment is awaited before the next one
                                        // starts, so records are added one at a time in list
                                        // order.
                                        await AnhangDal.AddAnhangAsync(vKunde, vNewAnhang);
                                    }
                                }
                            }
                        }

                        //Rechnungs-Dokumente mit Anhängen aktualieren
                        var vDokumente = AppData.DokumentList
                            .Where(x => x.DokumentTyp != DokumentTyp.Angebot && !string.IsNullOrWhiteSpace(x.Anhang))
                            .ToList();
                        foreach (var vDok in vDokumente)
                        {
                            var vAttachments = AttachmentControl.GetAttachmentsAnhangProperty(vDok.Anhang);
                            if (vAttachments != null)
                            {
                                foreach (var vAttachment in vAttachments)
                                {
                                    if (vFilesDict.TryGetValue(vAttachment.Name, out FileInfo vFileInfo))
                                    {
                                        // Unlike the other passes, documents keep the attachment's
                                        // name as stored and carry over its AttachToEmail flag.
                                        Anhang vNewAnhang = new Anhang()
                                        {
                                            Datum = DateTime.Now,
                                            Name = vAttachment.Name,
                                            Value = File.ReadAllBytes(vFileInfo.FullName),
                                            AttachToEmail = vAttachment.AttachToEmail,
                                            Typ = (short)AnhangTyp.Dokument
                                        };

                                        await AnhangDal.AddAnhangAsync(vDok, vNewAnhang);
                                    }
                                }
                            }
                        }
                    }

                    // Shown whenever the dialog was confirmed, even if neither folder existed and
                    // nothing was imported. An exception anywhere above jumps to the catch and
                    // skips this message, while records already added stay added.
                    MessageBox.ShowInformation(Sprache.AppSettings.ImportErfolgreich);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                IsLoading = false;
                // The cursor is cleared here although this handler never sets it, so the wait
                // cursor is left in its default state afterwards.
                Mouse.OverrideCursor = null;
            }
        }
        
        private async void BtnOpenVorlageGridWindow_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The owner is set so the modal grid window opens over the window that hosts this
                // control.
                var vDialog = new VorlageGridWindow { Owner = Window.GetWindow(this) };

                //Bei Änderungen wird Rechnungsvorschau aktualisiert
                if (vDialog.ShowDialog() == true)
                {
                    // Refreshes only when the dialog returns true; false and null both skip the
                    // refresh. The refresh uses whatever _currentDokumentTyp was last set.
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnChangeNotfallModusClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Flips the stored flag; each click toggles it, so two clicks restore the original
                // value. If Save throws, the in-memory value stays flipped because nothing rolls
                // it back.
                UserSettings.NotfallModus = !UserSettings.NotfallModus;
                UserSettings.Save();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #region ERechnungVorschau

        private async void BtnERechnungVorlageClick(object sender, RoutedEventArgs e)
        {
            // The e-invoice template path box is this control's own tbERechnungVorlagenPfad rather
            // than a per-series sub-control.
            await VorlageClickCommon(tbERechnungVorlagenPfad, DokumentTyp.ERechnung);
        }

        private async void ERechnungEditClick(object sender, RoutedEventArgs e)
        {
            await VorlageEditCommon(DokumentTyp.ERechnung);
        }

        private async void ERechnungImportClick(object sender, RoutedEventArgs e)
        {
                await ImportVorlageClick(DokumentTyp.ERechnung, tbERechnungVorlagenPfad);
        }

        private async void BtnClearERechnungVerzeichnisPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // An empty folder setting stands for "use the default e-invoice folder", the same
                // meaning the select and open handlers give it.
                AppSettings.ERechnungFolder = string.Empty;
                AppSettings.Save();
                // Init runs only after saving succeeded, so a failed save leaves the screen as it
                // was and shows the error.
                await Init();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnSelectERechnungVerzeichnisPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The dialog opens at the stored folder; if that setting is empty, no folder is
                // preselected.
                string vSelectedPath = AppSettings.ERechnungFolder;
                var vDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vSelectedPath,
                    Description = "Bitte wählen Sie den Pfad zum E-Rechnungverzeichnis."
                };

                if (vDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string vNewPath = vDialog.SelectedPath;

                    //Default-Pfad ERechnung entfernen wenn vorhanden
                    if (vNewPath == Helpers.GetERechnungPfad())
                    {
                        // Picking the default folder is stored as an empty string, so the setting
                        // keeps following the default. The comparison is an exact string match, so
                        // a path that differs in casing or a trailing separator is stored as an
                        // explicit folder.
                        vNewPath = string.Empty;
                    }

                    AppSettings.ERechnungFolder = vNewPath;
                    AppSettings.Save();
                    await Init();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void BtnOpenERechnungVerzeichnisPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //Wenn Default-Ordner immer ERechnung Default-Ordner öffnen
                string vPath = Helpers.GetERechnungPfad();

                //Bei eingegebenen Pfad den angeben öffnen
                if (!string.IsNullOrWhiteSpace(AppSettings.ERechnungFolder))
                {
                    vPath = AppSettings.ERechnungFolder;
                }

                // The path is handed to OpenFolderIfExists whether it came from the setting or
                // from the default.
                Helpers.OpenFolderIfExists(vPath);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnDeleteEXTFTransactionLogClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a Yes answer clears the log; any other answer leaves it untouched.
                if (MessageBox.ShowQuestion("Sind Sie sicher, dass Sie diese Aktion durchführen möchten? Dadurch werden alle Buchungsdatenservice EXTF Upload-Transaktionsprotokolle unwiderruflich gelöscht.") ==
                    MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // The whole log is stored as one settings string, so clearing means replacing
                    // it with an empty string and saving.
                    AppSettings.DatevExtfTransactions = "";
                    AppSettings.Save();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                // Runs after both Yes and No, so the wait cursor set inside the Yes branch is
                // always cleared.
                Mouse.OverrideCursor = null;
            }
        }
        
        private void BtnShowEXTFTransactionLogClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The viewer receives the log string as it is at this moment; strings are
                // immutable, so clearing the setting later does not change what an open viewer was
                // given.
                var vDialog = new DatevExtfTransactionViewerWindow(AppSettings.DatevExtfTransactions);
                vDialog.Owner = Window.GetWindow(this);
                // Show, unlike ShowDialog, opens the viewer non-modally, so the settings screen
                // stays usable while the log is displayed.
                vDialog.Show();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion
    }
}
