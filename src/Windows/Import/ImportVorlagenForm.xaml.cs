/*
 * Lists report template files (.repx). Depending on the mode, it packs the selected ones into a
 * zip package or unpacks the selected ones from a package into the template folder. The
 * constructor's flag decides the mode. WindowLoaded then fills the grid from the template folder
 * for export, or from the package's parts for import, shows only the matching button and selects
 * every row. Both button handlers act only on the rows still selected, matching them by file name,
 * and a successful run saves the settings and closes with a true result.
 */
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;
using SelteFen.DAL;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für ImportVorlagenForm.xaml
    /// </summary>
    public partial class ImportVorlagenForm
    {
        /// <summary>
        /// Package path shown in the header; the import button reads it back from that text block.
        /// </summary>
        private readonly string _vorlagenPath;
        /// <summary>
        /// True means export mode, false import mode; only WindowLoaded reads it.
        /// </summary>
        private readonly bool _export;

        /// <summary>
        /// Konstruktor mit Vorlagen Path und Export Flag
        /// </summary>
        public ImportVorlagenForm(string pVorlagenPath, bool pExport)
        {
            _vorlagenPath = pVorlagenPath;
            _export = pExport;
            InitializeComponent();                       
        }

        #region Events

        private void WindowLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var mainDataList = new List<ImportVorlagenViewItem>();

                tbVorlagenPfad.Text = _vorlagenPath;
                if (_export)
                {
                    btnImport.Visibility = Visibility.Collapsed;
                    btnExport.Visibility = Visibility.Visible;
                    // Export lists only top-level files of the template folder whose names end in
                    // .repx.
                    var di = new DirectoryInfo(Extensions.GetVorlagenPath("", true));
                    foreach (var fileDi in di.EnumerateFiles())
                    {
                        if (fileDi != null && fileDi.Name.EndsWith(".repx"))
                        {
                            mainDataList.Add(new ImportVorlagenViewItem
                            {
                                Name = fileDi.Name
                            });
                        }
                    }
                }
                else
                {
                    btnImport.Visibility = Visibility.Visible;
                    btnExport.Visibility = Visibility.Collapsed;
                    // Each part is listed by the last segment of its URI, so a part "/a.repx"
                    // appears as "a.repx", the same form the export writes.
                    using (var package = Package.Open(_vorlagenPath, FileMode.OpenOrCreate))
                    {
                        foreach (var part in package.GetParts())
                        {
                            var name = Uri.UnescapeDataString(Path.GetFileName(part.Uri.OriginalString));
                            if (name.EndsWith(".repx"))
                            {
                                mainDataList.Add(new ImportVorlagenViewItem
                                {
                                    Name = name
                                });
                            }
                        }
                    }
                }
                mainDataGrid.ItemsSource = mainDataList;
                // All rows start selected, so pressing the button without changing the selection
                // handles every listed template.
                mainDataGrid.SelectAll();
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

        #region Methode

        /// <summary>
        /// Selected grid rows as view items; the import filters package parts and the export picks
        /// folder files by their Name.
        /// </summary>
        private List<ImportVorlagenViewItem> GetSelectedItems() => mainDataGrid.SelectedItems.Cast<ImportVorlagenViewItem>().ToList();

        #endregion

        #region Events Buttons

        private void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                using (var package = Package.Open(tbVorlagenPfad.Text, FileMode.OpenOrCreate))
                {
                    foreach (var part in package.GetParts())
                    {
                        var name = Uri.UnescapeDataString(Path.GetFileName(part.Uri.OriginalString));
                        if (!name.EndsWith(".repx")) continue;
                        // Parts whose file name is not among the selected rows are skipped; the
                        // selection is read again for every part.
                        if (!GetSelectedItems().Select(pX => pX.Name).Contains(name)) continue;
                        using (var stream = part.GetStream(FileMode.Open, FileAccess.Read))
                        {
                            var pathname = Extensions.GetVorlagenPath("", true) + name;
                            // An existing template is kept unless the overwrite box is checked;
                            // FileMode.Create then truncates it before the part's bytes are copied
                            // in.
                            if (!File.Exists(pathname) || (File.Exists(pathname) && chkOverwriteOldVorlagen.IsChecked.GetValueOrDefault(false)))
                                using (var fileStream = new FileStream(pathname, FileMode.Create, FileAccess.Write))
                                {
                                    ZipHelper.CopyStream(stream, fileStream);
                                }
                        }
                    }
                }
                MessageBox.ShowInformation(AppSettings.DieGewähltenVorlagenWurdeErfolgreichEingepielt, AppSettings.VorlagenEingespielt);
                AppDataSettings.AppSettings.Save();
                DialogResult = true;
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

        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                AppDataSettings.AppSettings.Save();
                // Cancel still saves the settings, then closes with a false result.
                DialogResult = false;

            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// One dialog shared by all instances; its title, zip filter and default name (backup label
        /// plus year-month-day with two-digit month and day) are set when the class is first used.
        /// </summary>
        private static readonly Microsoft.Win32.SaveFileDialog Sfd = new Microsoft.Win32.SaveFileDialog
        {
            Title = AppSettings.BitteWählenSieDenExportnamen,
            Filter = $@"Zip |*.zip",
            FileName = $@"{AppSettings.SicherungVorlagenSelteFen} {DateTime.Now.Year}-{DateTime.Now.Month:D2}-{DateTime.Now.Day:D2}",
        };

        private void BtnExportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Cancelling the save dialog leaves the form open with nothing written.
                if (Sfd.ShowDialog() != true) return;
                // FileMode.Create starts a fresh package, replacing any file with the chosen name.
                using (var package = Package.Open(Sfd.FileName, FileMode.Create))
                {
                    foreach (var name in GetSelectedItems().Select(pX => pX.Name))
                    {

                        var path = $@"{Extensions.GetVorlagenPath("", true)}{name}";

                        // The part URI is the file name under the package root, which the import
                        // reduces back to the bare name.
                        var uri = PackUriHelper.CreatePartUri(new Uri(name, UriKind.Relative));

                        // A part with the same URI is removed first because creating a duplicate
                        // part throws.
                        if (package.PartExists(uri))
                        {
                            package.DeletePart(uri);
                        }

                        var packagePart = package.CreatePart(uri, "", CompressionOption.Normal);

                        // A template deleted since the list was built makes this open throw, and
                        // the catch handles it.
                        using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {
                            if (packagePart != null)
                                using (var destinationStream = packagePart.GetStream())
                                {
                                    ZipHelper.CopyStream(fileStream, destinationStream);
                                }
                        }
                    }
                }
                MessageBox.ShowInformation(String.Format(AppSettings.DieSicherungDerVorlagenWurdeErfolgreichErstellt), AppSettings.SicherungDerVorlagenErfolgreichErstellt);
                AppDataSettings.AppSettings.Save();
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion

        #region Hilfklasse
        /// <summary>
        /// Grid row for one template; Name is both the shown column and the key matched against
        /// parts and files.
        /// </summary>
        internal class ImportVorlagenViewItem
        {
            public string Name { get; set; }
        }

        #endregion
    }
}
