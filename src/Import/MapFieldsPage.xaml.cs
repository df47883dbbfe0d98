/*
 * Lets the user assign each target record field to one of the source table's columns and choose
 * the import options. On load, the columns become the source list. The target list is then filled
 * either with the mapping saved by the last Next click or with the default fields of the customer
 * or product type. Automatic matching then fills still-empty fields whose display name equals a
 * column name. Add, Remove and Auto edit the Field property of the mapping items in place and
 * refresh both lists. Next copies the items and the check box states into the import page for the
 * chosen target.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Import.Localization;
using SelteFen.Import.Restext;

namespace SelteFen.Import
{
    public partial class MapFieldsPage
    {
        /// <summary>
        /// Filled on each Next click and read by DataBind. When this page instance loads again, for
        /// example after Back, the user's previous assignments are shown again instead of the
        /// defaults.
        /// </summary>
        private readonly HashSet<ImportFieldsMappingItem> _savedAssociations = new HashSet<ImportFieldsMappingItem>();
        private readonly DataTable _data;
        private readonly WizardParameters _parameters;

        public MapFieldsPage(DataTable pData, WizardParameters pParameters)
        {
            Title = ImportPagesResource.FelderZuordnen;
            InitializeComponent();

            Loaded += MapFieldsPage_Loaded;

            _data = pData;
            _parameters = pParameters;
        }

        private void MapFieldsPage_Loaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Width = 800;
                window.Height = 600;
            }
        }

        private void NextButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The items are copied into a new list, but the list holds the same item objects
                // that are shown here.
                List<ImportFieldsMappingItem> vMappingList = new List<ImportFieldsMappingItem>(FieldsListView.Items.Count);
                vMappingList.AddRange(FieldsListView.Items.Cast<ImportFieldsMappingItem>());
                // Unlike the clear and update flags, this one is reduced to true or false before
                // being handed on.
                bool? vOverwriteWithEmptyValues = chkOverwriteNullAndWhitespaceValues.IsChecked == true;
                bool? vClearOld = chkClearOld.IsChecked;
                bool? vUpdateOld = chkUpdate.IsChecked;
                bool vIgnoreErrors = chkIngnoreErrors.IsChecked == true;

                // Only Kunden and Produkte lead to an import page; for any other target, Next
                // stays on this page.
                if (_parameters.ExportType == WizardExportTarget.Kunden)
                {
                    var vNextPage = new KundenImportPage(_data, vMappingList, vClearOld, vIgnoreErrors, vUpdateOld, vOverwriteWithEmptyValues);
                    NavigationService?.Navigate(vNextPage);
                }

                if (_parameters.ExportType == WizardExportTarget.Produkte)
                {
                    var vNextPage = new ProdukteImportPage(_data, vMappingList, vClearOld, vIgnoreErrors, vUpdateOld, vOverwriteWithEmptyValues);
                    NavigationService?.Navigate(vNextPage);
                }

                if (NavigationService == null
                    || (_parameters.ExportType != WizardExportTarget.Kunden && _parameters.ExportType != WizardExportTarget.Produkte))
                {
                    Mouse.OverrideCursor = null;
                }
                
                // The associations are saved after navigating away, so they are ready when
                // DataBind runs on this instance's next load.
                _savedAssociations.Clear();
                foreach (var vItem in vMappingList)
                {
                    _savedAssociations.Add(vItem);
                }
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
                // The wait cursor is reset here only on error; on success the next page's load
                // handler clears it, and the check above clears it when no page opens.
                Mouse.OverrideCursor = null;
            }
        }

        private void CancelButtonClick(object pSender, RoutedEventArgs pE)
        {
            Window.GetWindow(this)?.Close();
        }

        private void BackButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                if (NavigationService != null
                    && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
        }

        /// <summary>
        /// Assigns the selected source column to the selected target field, replacing any earlier
        /// assignment. One column may be assigned to several fields.
        /// </summary>
        private void BtnAddClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (DataSourceFieldsListView.SelectedItem != null)
                {
                    string vSelectedObject = DataSourceFieldsListView.SelectedItem.ToString();
                    var vItem = FieldsListView.SelectedItem as ImportFieldsMappingItem;
                    if (vItem != null)
                    {
                        vItem.Field = vSelectedObject;
                    }
                }

                // The mapping items raise no change notifications, so both lists are refreshed by
                // hand to show the new values.
                FieldsListView.Items.Refresh();
                DataSourceFieldsListView.Items.Refresh();
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
        }

        private void BtnRemoveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vItem = FieldsListView.SelectedItem as ImportFieldsMappingItem;
                if (vItem != null) 
                    vItem.Field = string.Empty;

                FieldsListView.Items.Refresh();
                DataSourceFieldsListView.Items.Refresh();
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
        }

        /// <summary>
        /// Fills only fields that are still unmapped, so manual assignments survive. A field
        /// matches when a source column name equals its DisplayName ignoring case, e.g. column
        /// "city" matches display name "City"; if several columns match, the last one wins.
        /// </summary>
        private void BtnAutoClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                foreach (ImportFieldsMappingItem vItem in FieldsListView.Items)
                {
                    if (string.IsNullOrEmpty(vItem.Field))
                    {
                        foreach (string vTargetObject in DataSourceFieldsListView.Items)
                        {
                            if (String.Equals(vTargetObject, vItem.DisplayName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                vItem.Field = vTargetObject;
                            }
                        }
                    }
                }

                FieldsListView.Items.Refresh();
                DataSourceFieldsListView.Items.Refresh();
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
        }

        private void ChkUpdateClick(object pSender, RoutedEventArgs pE)
        {
            // Clearing old records and updating them are mutually exclusive, so checking one
            // unchecks the other.
            chkClearOld.IsChecked = false;
        }

        private void ChkClearOldClick(object pSender, RoutedEventArgs pE)
        {
            chkUpdate.IsChecked = false;
        }
        
        private void DataBind()
        {
            try
            {
                // Column names are taken via ToString on each DataColumn, which gives the column
                // name.
                var vKeys = _data.Columns.Cast<object>().Select(vColumn => vColumn.ToString()).ToList();
                
                DataSourceFieldsListView.ItemsSource = vKeys;
                
                // Updating is offered only when the source has a column named exactly "Nummer";
                // List.Contains compares case-sensitively. Otherwise the option is unchecked and
                // disabled.
                if (vKeys.Contains("Nummer"))
                {
                    chkUpdate.IsEnabled = true;
                }
                else
                {
                    chkUpdate.IsChecked = false;
                    chkUpdate.IsEnabled = false;
                }

                // nach Möglichkeit die alte Mapping aus dem alten Import anzeigen, falls bereits Felder zugeordnet wurden
                if (_savedAssociations.Any())
                {
                    // A new list is built from the set, so the displayed order follows the set's
                    // enumeration, not necessarily the order of the last Next click.
                    FieldsListView.ItemsSource = _savedAssociations.ToList();
                }
                else
                {
                    // Standardfelder anzeigen
                    if (_parameters.ExportType == WizardExportTarget.Kunden)
                        FieldsListView.ItemsSource = ImportHelper.GetProperties(typeof(Kunde), KundenResource.ResourceManager);
                    // The default field list comes from ImportHelper.GetProperties for the record
                    // type, with display text from that type's resource manager.
                    if (_parameters.ExportType == WizardExportTarget.Produkte)
                        FieldsListView.ItemsSource = ImportHelper.GetProperties(typeof(Produkt), ProdukteResource.ResourceManager);
                }
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
        }

        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                DataBind();
                // Auto matching runs after every bind; because it skips mapped fields, restored
                // assignments are kept.
                BtnAutoClick(pSender, pE);
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void DataSourceFieldsListView_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
        {
            try
            {
                var vSelectedObject = DataSourceFieldsListView.SelectedItem as string;
                // Selecting a source column selects and scrolls to the first target field mapped
                // to it; nothing changes when no field uses that column.
                var vMatch = FieldsListView.Items.Cast<ImportFieldsMappingItem>().FirstOrDefault(x => x.Field == vSelectedObject);

                if (vMatch != null)
                {
                    FieldsListView.SelectedItem = vMatch;
                    FieldsListView.ScrollIntoView(vMatch);
                }
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
                Common.ShowExceptionMessageBox(vX);
            }
        }
    }
}
