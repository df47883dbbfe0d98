/*
 * Shows the report template files of the local folder and the templates stored through AnhangDal
 * in two grids, and copies selected entries in either direction. On load both grids are filled,
 * the local one first, and only then are the filter check box handlers attached, so check box
 * changes made earlier start no reload. Both copy handlers follow one path: collect the selection,
 * find entries that are older than a namesake on the target side, ask once, copy on a worker
 * thread, then reload both grids. Every reload builds a new item list and selects the same rows
 * again by name. Each grid shows its loading panel while it works and turns it off again in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;

namespace SelteFen.Windows
{
    public partial class VorlageGridWindow
    {
        private const string WollenSieLöschen = "Wollen Sie löschen?";
        /// <summary>
        /// Format text for the overwrite warning, where {0} is the number of source entries older
        /// than their namesake on the target side; two such entries give "Es sind 2 ältere
        /// Vorlage(n) vorhanden."
        /// </summary>
        private readonly string _message = "Es sind {0} ältere Vorlage(n) vorhanden.\r\nSollen die jüngeren Vorlagen überschrieben werden?";

        public VorlageGridWindow()
        {
            InitializeComponent();

            // The link text and its tooltip get the same path string; clicking the link opens the
            // folder through BtnOpenVorlageFolder.
            TbVorlagePath.ToolTip =
            TbVorlagePath.Text = Extensions.GetVorlagenPath("", false);

            Loaded += VorlageGridWindow_Loaded;
        }

        private async void VorlageGridWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await ReloadAllGrids();

            CbShowJustVorlagen.Unchecked += CbShowJustVorlagen_OnChecked;
            CbShowJustVorlagen.Checked += CbShowJustVorlagen_OnChecked;
        }

        private async Task ReloadAllGrids()
        {
            try
            {
                // The check box is read once so that both lists are loaded with the same filter.
                var vIsChecked = CbShowJustVorlagen.IsChecked.GetValueOrDefault(false);
                await ReloadLokalVorlagen(vIsChecked);
                await ReloadDbVorlagen(vIsChecked);
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                // Both loading panels are turned off here even if a reload threw.
                VorlagenLokalGrid.ShowLoadingPanel = false;
                VorlagenDbGrid.ShowLoadingPanel = false;
            }
        }

        private async Task ReloadDbVorlagen(bool pJustShowVorlagen)
        {
            try
            {
                VorlagenDbGrid.ShowLoadingPanel = true;
                // Only entries of type Vorlage are read; the filter below then keeps names that
                // start with AppSettings.FilterDokumente, the same value the local side passes to
                // ReadReportFiles.
                var vVorlagen = await AnhangDal.ReadAsync(null, true, AnhangTyp.Vorlage);

                if (pJustShowVorlagen)
                {
                    vVorlagen = vVorlagen
                        .Where(x => x.Name.StartsWith(AppSettings.FilterDokumente))
                        .ToList();
                }

                // Setting ItemsSource below puts new objects into the grid, so the selection is
                // kept as a set of names. If "A" and "C" were selected, the new objects named "A"
                // and "C" are selected again.
                var vCurrentItem = VorlagenDbGrid.CurrentItem;
                var vSelectedItems = VorlagenDbGrid.SelectedItems.Cast<Anhang>().ToList()?.Select(x => x.Name).ToHashSet();

                VorlagenDbGrid.ItemsSource = vVorlagen;

                if (vSelectedItems != null && vSelectedItems.Any())
                    VorlagenDbGrid.SelectedItems = (VorlagenDbGrid.ItemsSource
                        as List<Anhang>)?.Where(x => vSelectedItems.Contains(x.Name)).ToList();

                VorlagenDbGrid.CurrentItem = vCurrentItem;
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                VorlagenDbGrid.ShowLoadingPanel = false;
            }
        }

        private async Task ReloadLokalVorlagen(bool pJustShowVorlagen)
        {
            try
            {
                VorlagenLokalGrid.ShowLoadingPanel = true;

                var vVorlagen = new List<FileInfo>();
                // Reading the folder runs on the thread pool; the list it assigns is only read
                // after the await has finished.
                await Task.Run(() =>
                {
                    var vFilter = "";
                    if (pJustShowVorlagen)
                        vFilter = AppSettings.FilterDokumente;

                    // The filter passed is either empty or the document prefix, depending on the
                    // check box.
                    vVorlagen = ReportHelper.ReadReportFiles(vFilter, true);
                });

                var vVorlagenList = new List<Anhang>();
                foreach (var vFile in vVorlagen)
                {
                    // Each file becomes an Anhang that holds its file name and last write time, so
                    // both grids show the same columns and CalcOlderOverYounger can compare dates.
                    // The file content is not loaded here; it is read only when a copy takes
                    // place.
                    vVorlagenList.Add(new Anhang
                    {
                        Name = vFile.Name,
                        Datum = vFile.LastWriteTime,
                        Typ = (short)AnhangTyp.Vorlage,
                        IsLocal = true
                    });
                }

                var vCurrentItem = VorlagenLokalGrid.CurrentItem;
                var vSelectedItems = VorlagenLokalGrid.SelectedItems.Cast<Anhang>().ToList()?.Select(x => x.Name).ToHashSet();

                VorlagenLokalGrid.ItemsSource = vVorlagenList;

                if (vSelectedItems != null && vSelectedItems.Any())
                    VorlagenLokalGrid.SelectedItems = (VorlagenLokalGrid.ItemsSource
                            as List<Anhang>)?.Where(x => vSelectedItems.Contains(x.Name)).ToList();

                VorlagenLokalGrid.CurrentItem = vCurrentItem;
                
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                VorlagenLokalGrid.ShowLoadingPanel = false;
            }
        }

        private async void BtnAddLocalVorlageToDbClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                VorlagenLokalGrid.ShowLoadingPanel = true;
                VorlagenDbGrid.ShowLoadingPanel = true;

                // If no rows are selected, this falls back to the current row, or gives an empty
                // list when there is none.
                var vVorlagenFrom = GetSelectedLocalVorlagen();
                var vVorlagenTo = VorlagenDbGrid.ItemsSource as List<Anhang>;
                // These are the local files older than the database entry of the same name, which
                // this copy would overwrite.
                var vListOutputQuestion = CalcOlderOverYounger(vVorlagenFrom, vVorlagenTo);

                // Yes is the default, so when nothing would be overwritten, everything is copied
                // without asking.
                var vBox = MessageBoxResult.Yes;
                if (vListOutputQuestion.Any())
                    vBox = MessageBox.ShowQuestion(string.Format(_message, vListOutputQuestion.Count), "", "",
                        true);

                // Yes copies all selected entries, while No copies only those that overwrite
                // nothing newer. Any other answer leaves the list empty, so nothing is copied and
                // nothing is reloaded. With three selected and one conflict, Yes copies three and
                // No copies two.
                var vListToBeCopy = new List<Anhang>();
                if (vBox == MessageBoxResult.Yes)
                    vListToBeCopy = vVorlagenFrom;
                else if (vBox == MessageBoxResult.No)
                    vListToBeCopy = vVorlagenFrom.Except(vListOutputQuestion).ToList();

                await Task.Run(() =>
                {
                    foreach (var vVorlage in vListToBeCopy)
                    {
                        // The match is made by name. An existing row is rewritten under its ID,
                        // and a new name is added as a new row. Each row takes its bytes from the
                        // file and its date from the file's last write time, so both sides then
                        // carry the same date.
                        var vAnhang = vVorlagenTo.FirstOrDefault(x => x.Name == vVorlage.Name);
                        if (vAnhang != null)
                        {
                            AnhangDal.AddOrUpdate(new Anhang
                            {
                                ID = vAnhang.ID,
                                Datum = vVorlage.Datum,
                                Name = vVorlage.Name,
                                Value = File.ReadAllBytes(Extensions.GetVorlagenPath(vVorlage.Name, true)),
                                Typ = (short)AnhangTyp.Vorlage,
                            });
                        }
                        else
                            AnhangDal.Add(new Anhang
                            {
                                Datum = vVorlage.Datum,
                                Name = vVorlage.Name,
                                Value = File.ReadAllBytes(Extensions.GetVorlagenPath(vVorlage.Name, true)),
                                Typ = (short)AnhangTyp.Vorlage,
                            });
                    }
                });

                // Both grids are reloaded because the database side changed and the two lists are
                // compared by date.
                if (vListToBeCopy.Any())
                    await ReloadAllGrids();
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
                VorlagenLokalGrid.ShowLoadingPanel = false;
                VorlagenDbGrid.ShowLoadingPanel = false;
            }
        }

        private async void BtnAddDbVorlageToLocalClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                VorlagenLokalGrid.ShowLoadingPanel = true;
                VorlagenDbGrid.ShowLoadingPanel = true;

                // This is the mirror of the copy to the database: the database selection is the
                // source and the local list is the target.
                var vVorlagenFrom = GetSelectedDbVorlagen();
                var vVorlagenTo = VorlagenLokalGrid.ItemsSource as List<Anhang>;
                var vListOutputQuestion = CalcOlderOverYounger(vVorlagenFrom, vVorlagenTo);

                var vBox = MessageBoxResult.Yes;
                if (vListOutputQuestion.Any())
                    vBox = MessageBox.ShowQuestion(string.Format(_message, vListOutputQuestion.Count), "", "",
                        true);

                var vListToBeCopy = new List<Anhang>();
                if (vBox == MessageBoxResult.Yes)
                    vListToBeCopy = vVorlagenFrom;
                else if (vBox == MessageBoxResult.No)
                    vListToBeCopy = vVorlagenFrom.Except(vListOutputQuestion).ToList();

                await Task.Run(() =>
                {
                    foreach (var vVorlage in vListToBeCopy)
                    {
                        // Entries for which GetVorlagenPath gives null are skipped.
                        var vPath = Extensions.GetVorlagenPath(vVorlage.Name, true);
                        if (vPath != null)
                        {
                            File.WriteAllBytes(vPath, vVorlage.Value);
                            // The file's write time is set to the database date, so the next
                            // comparison does not flag this copy as older.
                            File.SetLastWriteTime(vPath, vVorlage.Datum.Value);
                        }
                    }
                });

                if (vListToBeCopy.Any())
                    await ReloadAllGrids();
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
                VorlagenLokalGrid.ShowLoadingPanel = false;
                VorlagenDbGrid.ShowLoadingPanel = false;
            }
        }

        /// <summary>
        /// This returns the source entries that have a target entry of the same name with a
        /// strictly later date. Equal dates, newer sources and names with no match are not
        /// returned. Both dates go through TrimMilliseconds before the comparison. With a source at
        /// 09:00:05 and a target at 09:00:10, the source is returned.
        /// </summary>
        private static List<Anhang> CalcOlderOverYounger(List<Anhang> pVorlagenFrom, List<Anhang>? pVorlagenTo)
        {
            var vList = new List<Anhang>();

            foreach (var vAnhang in pVorlagenFrom)
            {
                var vAnhangTo = pVorlagenTo.FirstOrDefault(x => x.Name == vAnhang.Name);
                if (vAnhangTo != null)
                {
                    if (vAnhang.Datum.Value.TrimMilliseconds() < vAnhangTo.Datum.Value.TrimMilliseconds())
                        vList.Add(vAnhang);
                }
            }
            return vList;
        }

        /// <summary>
        /// With pNeedJustCurrentItem set, the selection is ignored and only the current row is
        /// used. Otherwise the selection is returned, or the current row when nothing is selected.
        /// </summary>
        private List<Anhang> GetSelectedLocalVorlagen(
            bool pNeedJustCurrentItem = false)
        {
            var vList = new List<Anhang>();

            if (!pNeedJustCurrentItem && VorlagenLokalGrid != null)
                vList = VorlagenLokalGrid.SelectedItems.Cast<Anhang>().ToList();


            if (vList.Count == 0)
            {
                var vList2 = new List<Anhang>();

                var vAnhang = GetCurrentLocalVorlage();
                if (vAnhang != null)
                    vList2.Add(vAnhang);

                return vList2;
            }

            return vList;
        }

        /// <summary>
        /// This gives null when there is no current row or it is not an Anhang.
        /// </summary>
        private Anhang? GetCurrentLocalVorlage()
        {
            return VorlagenLokalGrid?
                .CurrentItem as Anhang;
        }

        /// <summary>
        /// This works the same way as GetSelectedLocalVorlagen, but for the database grid.
        /// </summary>
        private List<Anhang> GetSelectedDbVorlagen(
            bool pNeedJustCurrentItem = false)
        {
            var vList = new List<Anhang>();

            if (!pNeedJustCurrentItem && VorlagenDbGrid != null)
                vList = VorlagenDbGrid.SelectedItems.Cast<Anhang>().ToList();
            

            if (vList.Count == 0)
            {
                var vList2 = new List<Anhang>();

                var vAnhang = GetCurrentDbVorlage();
                if (vAnhang != null)
                    vList2.Add(vAnhang);

                return vList2;
            }

            return vList;
        }

        private Anhang? GetCurrentDbVorlage()
        {
            return VorlagenDbGrid?
                .CurrentItem as Anhang;
        }

        /// <summary>
        /// All selected database entries are deleted after one confirmation. Only the database grid
        /// is reloaded, since the local folder is not touched.
        /// </summary>
        private async void BtnDeleteDbVorlageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                VorlagenDbGrid.ShowLoadingPanel = true;

                var vVorlagen = GetSelectedDbVorlagen();

                if (MessageBox.ShowQuestion(WollenSieLöschen, "", "",
                        true) == MessageBoxResult.Yes)
                {
                    AnhangDal.Delete(vVorlagen);
                    await ReloadDbVorlagen(CbShowJustVorlagen.IsChecked.GetValueOrDefault(false));
                }
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
                VorlagenDbGrid.ShowLoadingPanel = false;
            }
        }

        private void BtnAbbruchClick(object? sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only the local list is reloaded, using the current filter state.
        /// </summary>
        private async void BtnRefreshLokalClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await ReloadLokalVorlagen(CbShowJustVorlagen.IsChecked.GetValueOrDefault(false));
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }

       
        /// <summary>
        /// Only the database list is reloaded, using the current filter state.
        /// </summary>
        private async void BtnRefreshDbClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await ReloadDbVorlagen(CbShowJustVorlagen.IsChecked.GetValueOrDefault(false));
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }
        
        /// <summary>
        /// The folder path is taken with the second argument true, while the link text uses false.
        /// </summary>
        private void BtnOpenVorlageFolder(object sender, RoutedEventArgs e)
        {
            try
            {
                var vPath = Extensions.GetVorlagenPath("", true);
                Konfig.Helpers.OpenFolderIfExists(vPath);
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }

        /// <summary>
        /// This handler is attached to both Checked and Unchecked, so both lists are reloaded with
        /// the new state, local first and then the database.
        /// </summary>
        private async void CbShowJustVorlagen_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var vIsChecked = CbShowJustVorlagen.IsChecked.GetValueOrDefault(false);
                await ReloadLokalVorlagen(vIsChecked);
                await ReloadDbVorlagen(vIsChecked);
            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }
    }
}
