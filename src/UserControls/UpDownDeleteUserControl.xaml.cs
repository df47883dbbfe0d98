/*
 * Provides a button bar that acts on the focused row of a DevExpress grid: it moves the row up or
 * down, deletes it, starts a new record, detaches and deletes, toggles the deleted view and marks
 * archived rows for deletion. The grid is whichever TableView was last set or focused through
 * GridControlGotFocus. Every action branches on the grid's ItemsSource. A DataView is changed
 * through the grid's DataController, while a BaseObservableList of IEasyFirmaBaseClass items is
 * reordered or has Status values set instead of losing rows. Most handlers finish by raising a
 * bubbling routed event from the clicked element, so enclosing views can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using SelteFen.Konfig;
using DevExpress.Xpf.Editors;
using System.Data;
using SelteFen.AppDataSettings;
namespace SelteFen.UserControls
{
    public partial class UsCShowHideDel : UserControl
    {
        /// <summary>
        /// The grid view that all handlers act on. Every handler except the show-deleted toggle
        /// returns at once while it is null, and GridControlGotFocus overwrites it with the view of
        /// the last focused grid.
        /// </summary>
        public static DependencyProperty TableViewProperty = DependencyProperty.Register("TableView", typeof(TableView), typeof(UsCShowHideDel));
        /// <summary>
        /// Name of the column whose values the up and down moves read as integers and write back
        /// after moving a DataView row. The delete paths read the fixed column "Id" instead.
        /// </summary>
        public static DependencyProperty IdFieldProperty = DependencyProperty.Register("IdField", typeof(string), typeof(UsCShowHideDel));
        public static DependencyProperty StatusFieldProperty = DependencyProperty.Register("StatusField", typeof(string), typeof(UsCShowHideDel));
        
        /// <summary>
        /// Enabled flags for the buttons. Only BtnShowDeletedEnabled and BtnDeleteEnabled are
        /// changed by this class, in the show-deleted handler.
        /// </summary>
        public static DependencyProperty BtnUpEnabledProperty = DependencyProperty.Register("BtnUpEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnDownEnabledProperty = DependencyProperty.Register("BtnDownEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnDeleteEnabledProperty = DependencyProperty.Register("BtnDeleteEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnNewRecordEnabledProperty = DependencyProperty.Register("BtnNewRecordEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnDetachAndDeleteEnabledProperty = DependencyProperty.Register("BtnDetachAndDeleteEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnShowDeletedEnabledProperty = DependencyProperty.Register("BtnShowDeletedEnabled", typeof(bool), typeof(UsCShowHideDel));
        public static DependencyProperty BtnArchivLoeschenEnabledProperty = DependencyProperty.Register("BtnArchivLoeschenEnabled", typeof(bool), typeof(UsCShowHideDel));
        
        /// <summary>
        /// Visibility of each button. The constructor sets all of them to Collapsed as local
        /// values, which also overrides the Visible default registered for BtnNewRecordVisibility,
        /// so a host must set every button it wants shown.
        /// </summary>
        public static DependencyProperty BtnUpVisibilityProperty = DependencyProperty.Register("BtnUpVisibility", typeof(Visibility), typeof(UsCShowHideDel));
        public static DependencyProperty BtnDownVisibilityProperty = DependencyProperty.Register("BtnDownVisibility", typeof(Visibility), typeof(UsCShowHideDel));
        public static DependencyProperty BtnDeleteVisibilityProperty = DependencyProperty.Register("BtnDeleteVisibility", typeof(Visibility), typeof(UsCShowHideDel));
        public static DependencyProperty BtnNewRecordVisibilityProperty = DependencyProperty.Register("BtnNewRecordVisibility", typeof(Visibility), typeof(UsCShowHideDel), new UIPropertyMetadata(Visibility.Visible));
        public static DependencyProperty BtnDetachAndDeleteVisibilityProperty = DependencyProperty.Register("BtnDetachAndDeleteVisibility", typeof(Visibility), typeof(UsCShowHideDel));
        public static DependencyProperty BtnShowDeletedVisibilityProperty = DependencyProperty.Register("BtnShowDeletedVisibility", typeof(Visibility), typeof(UsCShowHideDel));
        public static DependencyProperty BtnArchivLoeschenVisibilityProperty = DependencyProperty.Register("BtnArchivLoeschenVisibility", typeof(Visibility), typeof(UsCShowHideDel)); 

        /// <summary>
        /// Routed events raised after a button's work is done, from the element that was clicked.
        /// With Bubble routing they travel up to containers that registered through the
        /// Add...Handler helpers or AddHandler.
        /// </summary>
        public static RoutedEvent BtnUpClickEvent = EventManager.RegisterRoutedEvent("BtnUpClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnDownClickEvent = EventManager.RegisterRoutedEvent("BtnDownClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnDeleteClickEvent = EventManager.RegisterRoutedEvent("BtnDeleteClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnNewRecordClickEvent = EventManager.RegisterRoutedEvent("BtnNewRecordClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnDetachAndDeleteClickEvent = EventManager.RegisterRoutedEvent("BtnDetachAndDeleteClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnShowDeletedEventClickEvent = EventManager.RegisterRoutedEvent("BtnShowDeletedEventClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        public static RoutedEvent BtnArchivLoeschenEventClickEvent = EventManager.RegisterRoutedEvent("BtnArchivLoeschenEventClickEvent", RoutingStrategy.Bubble, typeof(ClickEventHandler), typeof(UsCShowHideDel));
        
        /// <summary>
        /// Attaches a handler for BtnUpClickEvent to the given element, which must be a UIElement
        /// or the cast throws. The helpers below follow the same pattern for their events.
        /// </summary>
        public static void AddBtnUpClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnUpClickEvent, pHandler);
        }

        public static void AddBtnDownClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnDownClickEvent, pHandler);
        }

        public static void AddBtnDeleteClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnDeleteClickEvent, pHandler);
        }

        public static void AddBtnNewRecordClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnNewRecordClickEvent, pHandler);
        }

        public static void AddBtnDetachAndDeleteClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnDetachAndDeleteClickEvent, pHandler);
        }

        public static void AddBtnShowDeletedEventClickHandler(DependencyObject pD, RoutedEventHandler pHandler)
        {
            ((UIElement)pD).AddHandler(BtnShowDeletedEventClickEvent, pHandler);
        }



        public UsCShowHideDel()
        {
            InitializeComponent();
            BtnUpVisibility = Visibility.Collapsed;
            BtnDownVisibility = Visibility.Collapsed;
            BtnDeleteVisibility = Visibility.Collapsed;
            BtnNewRecordVisibility = Visibility.Collapsed;
            BtnDetachAndDeleteVisibility = Visibility.Collapsed;
            BtnShowDeletedVisibility = Visibility.Collapsed;
            BtnArchivLoeschenVisibility = Visibility.Collapsed;
        }

        public new TableView TableView
        {
            get { return (TableView)GetValue(TableViewProperty); }
            set { SetValue(TableViewProperty, value); }
        }

        public string IdField
        {
            get
            {
                return (string)GetValue(IdFieldProperty);
            }
            set { SetValue(IdFieldProperty, value); }
        }

        public string StatusField
        {
            get { return (string)GetValue(StatusFieldProperty); }
            set { SetValue(StatusFieldProperty, value); }
        }

        public bool BtnUpEnabled
        {
            get { return (bool)GetValue(BtnUpEnabledProperty); }
            set { SetValue(BtnUpEnabledProperty, value); }
        }

        public bool BtnDownEnabled
        {
            get { return (bool)GetValue(BtnDownEnabledProperty); }
            set { SetValue(BtnDownEnabledProperty, value); }
        }

        public bool BtnDeleteEnabled
        {
            get { return (bool)GetValue(BtnDeleteEnabledProperty); }
            set { SetValue(BtnDeleteEnabledProperty, value); }
        }

        public bool BtnNewRecordEnabled
        {
            get { return (bool)GetValue(BtnNewRecordEnabledProperty); }
            set { SetValue(BtnNewRecordEnabledProperty, value); }
        }

        public bool BtnDetachAndDeleteEnabled
        {
            get { return (bool)GetValue(BtnDetachAndDeleteEnabledProperty); }
            set { SetValue(BtnDetachAndDeleteEnabledProperty, value); }
        }

        public bool BtnShowDeletedEnabled
        {
            get { return (bool)GetValue(BtnShowDeletedEnabledProperty); }
            set { SetValue(BtnShowDeletedEnabledProperty, value); }
        }

        public bool BtnArchivLoeschenEnabled
        {
            get { return (bool)GetValue(BtnArchivLoeschenEnabledProperty); }
            set { SetValue(BtnArchivLoeschenEnabledProperty, value); }
        }

        public Visibility BtnUpVisibility
        {
            get { return (Visibility)GetValue(BtnUpVisibilityProperty); }
            set { SetValue(BtnUpVisibilityProperty, value); }
        }

        public Visibility BtnDownVisibility
        {
            get { return (Visibility)GetValue(BtnDownVisibilityProperty); }
            set { SetValue(BtnDownVisibilityProperty, value); }
        }

        public Visibility BtnDeleteVisibility
        {
            get { return (Visibility)GetValue(BtnDeleteVisibilityProperty); }
            set { SetValue(BtnDeleteVisibilityProperty, value); }
        }

        public Visibility BtnNewRecordVisibility
        {
            get { return (Visibility)GetValue(BtnNewRecordVisibilityProperty); }
            set { SetValue(BtnNewRecordVisibilityProperty, value); }
        }

        public Visibility BtnDetachAndDeleteVisibility
        {
            get { return (Visibility)GetValue(BtnDetachAndDeleteVisibilityProperty); }
            set { SetValue(BtnDetachAndDeleteVisibilityProperty, value); }
        }

        public Visibility BtnShowDeletedVisibility
        {
            get { return (Visibility)GetValue(BtnShowDeletedVisibilityProperty); }
            set { SetValue(BtnShowDeletedVisibilityProperty, value); }
        }

        public Visibility BtnArchivLoeschenVisibility
        {
            get { return (Visibility)GetValue(BtnArchivLoeschenVisibilityProperty); }
            set { SetValue(BtnArchivLoeschenVisibilityProperty, value); }
        }


        /// <summary>
        /// Moves the focused row one place up. Handle 0 is the top row and has nowhere to go, so it
        /// returns just as it does with no view or with handle -1.
        /// </summary>
        private void BtnUpClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            int lRowHandle = TableView.GridControl.CurrentRowHandle;
            if ((lRowHandle == -1) || (lRowHandle == 0))
            {
                return;
            }

            // Row handles are used directly as indices into the DataView in this branch.
            var lcniDataView = TableView.GridControl.ItemsSource as DataView;

            if (lcniDataView != null)
            {
                // ID von aktueller und neuer Zeile holen
                var lintIdOther = int.Parse(lcniDataView[lRowHandle - 1][IdField].ToString());
                // Both ids are read before any row is touched, because the delete and insert below
                // shift what each handle points at.
                var idOwn = int.Parse(lcniDataView[lRowHandle][IdField].ToString());

                // Get current row values
                var lcniRow = lcniDataView[lRowHandle].Row;
                var lcniObjArray = lcniRow.ItemArray;

                // Remove current row
                TableView.GridControl.DataController.DeleteRowByKey(idOwn);

                // Add new values at upper row position
                lcniDataView.Table.Rows.InsertAt(lcniRow, lRowHandle - 1);
                // The row is deleted through the DataController by its own id key and the captured
                // DataRow is inserted one position higher. The moved row then gets its own id back
                // and the row pushed down keeps the other id.
                lcniDataView[lRowHandle - 1][IdField] = idOwn;
                lcniDataView[lRowHandle][IdField] = lintIdOther;
                
                TableView.GridControl.CurrentRowHandle = lRowHandle - 1;
                // PostEditingData commits the pending change, so the grid shows the new order with
                // focus on the moved row.
                TableView.GridControl.DataController.PostEditingData();
            }
            else
            {
                // Any source that is not a DataView is cast to BaseObservableList without a check,
                // so another ItemsSource type throws here.
                var collection = (BaseObservableList) TableView.GridControl.ItemsSource;
                
                var current = (IEasyFirmaBaseClass)TableView.GridControl.GetRow(TableView.GridControl.CurrentRowHandle);

                // The move only runs when the focused item can be found in the collection by its
                // Id. The item is then removed, reinserted one index earlier and given that index
                // as its Id, so Ids follow list positions.
                if (collection.GetById(current.Id) != null)
                {
                    var currentIndex = collection.IndexOf(current);
                    collection.Remove(current);
                    collection.Insert(currentIndex - 1, current);
                    var other = collection.GetById(current.Id - 1);
                    current.Id = currentIndex - 1;

                    var newIndex = collection.IndexOf(other);
                    other.Id = newIndex;

                    TableView.GridControl.CurrentRowHandle = currentIndex - 1;
                    TableView.GridControl.DataController.PostEditingData();
                }
            }
            
            ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnUpClickEvent));
            
        }

        /// <summary>
        /// Moves the focused row one place down. The new-item row, an invalid handle and the last
        /// visible row (handle VisibleListSourceRowCount - 1) are left alone.
        /// </summary>
        private void BtnDownClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            if (TableView.FocusedRowIsNewItemRow == true)
            {
                return;
            }

            int lRowHandle = TableView.GridControl.CurrentRowHandle;
            if ((lRowHandle == GridControl.InvalidRowHandle) ||
                ((TableView.DataControl.VisibleListSourceRowCount - 1) == lRowHandle))
            {
                return;
            }
            
            var lcniDataView = TableView.GridControl.ItemsSource as DataView;

            if (lcniDataView != null)
            {
                // ID von aktueller und neuer Zeile holen                
                var lintIdOther = int.Parse(lcniDataView[lRowHandle + 1][IdField].ToString());
                // As in the up move, both ids are read first because the delete and insert below
                // change which row each handle shows.
                var idOwn = int.Parse(lcniDataView[lRowHandle][IdField].ToString());


                // Get current row values
                var lcniRow = lcniDataView[lRowHandle].Row;

                // Remove current row
                TableView.GridControl.DataController.DeleteRowByKey(idOwn);

                // Add new values at lower row position
                lcniDataView.Table.Rows.InsertAt(lcniRow, lRowHandle + 1);
                lcniDataView[lRowHandle][IdField] = lintIdOther;
                lcniDataView[lRowHandle + 1][IdField] = idOwn;

                TableView.GridControl.CurrentRowHandle = lRowHandle + 1;
                TableView.GridControl.DataController.PostEditingData();
            }
            else
            {
                var collection = (BaseObservableList)TableView.GridControl.ItemsSource;

                var current = (IEasyFirmaBaseClass)TableView.GridControl.GetRow(TableView.GridControl.CurrentRowHandle);

                // Mirror of the up move: the item is reinserted one index later and gets that
                // index as its Id.
                if (collection.GetById(current.Id) != null)
                {
                    var currentIndex = collection.IndexOf(current);
                    collection.Remove(current);
                    collection.Insert(currentIndex + 1, current);
                    var other = collection.GetById(current.Id + 1);
                    current.Id = currentIndex + 1;

                    var newIndex = collection.IndexOf(other);
                    other.Id = newIndex;

                    TableView.GridControl.CurrentRowHandle = currentIndex + 1;
                    TableView.GridControl.DataController.PostEditingData();
                }
            }

            ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnDownClickEvent));
        }
        
        /// <summary>
        /// Deletes the focused row. On the new-item row nothing is stored yet, so CancelRow simply
        /// discards the pending entry.
        /// </summary>
        private void BtnDeleteClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            if (TableView.FocusedRowIsNewItemRow == true)
            {
                TableView.CancelRow();
                return;
            }

            int lRowHandle = TableView.GridControl.CurrentRowHandle;

            if (lRowHandle == GridControl.InvalidRowHandle)
            {
                return;
            }

            var lcniDataView = TableView.GridControl.ItemsSource as DataView;

            if (lcniDataView != null)
            {
                // The key comes from the fixed column "Id". After DeleteRowByKey the focus goes
                // back to the same handle, which now shows the row that followed, and
                // PaySafeException.SubmitChanges is called afterwards.
                var lcniRow = int.Parse(lcniDataView[lRowHandle]["Id"].ToString());

                TableView.GridControl.DataController.DeleteRowByKey(lcniRow);
                TableView.GridControl.CurrentRowHandle = lRowHandle;

                PaySafeException.SubmitChanges();
            }
            else
            {
                var collection = (BaseObservableList)TableView.GridControl.ItemsSource;

                // For list sources the row handle is used as the list index.
                var item = collection.GetByIndex(lRowHandle);

                if (item != null)
                {
                    var state = AppData.ContextListReferences.GetState(item);
                    // An item in state New has never been stored, so it is removed from the
                    // collection outright instead of being flagged for deletion.
                    if (state == BaseObservableList.StateEnum.New)
                    {
                        collection.Remove(item);
                        TableView.GridControl.CurrentRowHandle = lRowHandle;
                        TableView.GridControl.DataController.PostEditingData();
                    }
                    else
                    {
                        // For stored items, RemoveNecessaryIds returns the references affected by
                        // the delete. Each one that has a Missing value or is not marked Ignore is
                        // put to the user in a dialog before the item is flagged.
                        var necessaryIdRemoves = item.RemoveNecessaryIds();
                        var archived = false;
                        foreach ( var necessaryIdRemove in necessaryIdRemoves )
                        {
                            if ( necessaryIdRemove.Missing.HasValue || !necessaryIdRemove.Ignore )
                            {
                                var allowed = false;

                                var message = new GenericMessageBox();
                                message.DockPanelSaveRek.Visibility = System.Windows.Visibility.Visible;
                                message.ButtonsSaveRek.BtnOk.Visibility = System.Windows.Visibility.Visible;
                                message.ButtonsSaveRek.BtnAbbrechen.Visibility = System.Windows.Visibility.Visible;
                                message.ButtonsSaveRek.BtnArchivieren.Visibility = System.Windows.Visibility.Visible;
                                message.Title = StartupResource.FormInfoTitelOptionalCheck;

                                // When Missing has a value, the message reports the reference as
                                // not set and the archive button is hidden. Otherwise the ignore
                                // checkbox is offered through ShowIgnoreCheckbox.
                                if ( necessaryIdRemove.Missing.HasValue )
                                {
                                    message.Content = String.Format(
                                            StartupResource.FormInfoTitelOptionalNotSet,
                                            necessaryIdRemove.TableName(),
                                            necessaryIdRemove.ColumnName());
                                    message.ButtonsSaveRek.BtnArchivieren.Visibility = System.Windows.Visibility.Collapsed;
                                }
                                else
                                {
                                    message.Content = String.Format(
                                        StartupResource.FormInfoTitelOptionalSet,
                                        necessaryIdRemove.TableName(),
                                        necessaryIdRemove.ColumnName());
                                    necessaryIdRemove.ShowIgnoreCheckbox(message.ButtonsSaveRek.CbIgnoreOptional);
                                }

                                // Owning the dialog by the grid's window keeps it modal above that
                                // window.
                                message.Owner = Window.GetWindow(TableView);
                                message.ShowDialog();


                                // Dialog results: "one" sets the reference to null, stores the
                                // ignore choice and ends the loop, so later references are not
                                // asked. "archiv" hides the item and sets Status_Archiv. "two"
                                // cancels the whole delete without raising the routed event. Any
                                // other result moves on to the next reference.
                                if ( "one".Equals(message.Result) )
                                {
                                    allowed = true;
                                    necessaryIdRemove.ChangeToNull();
                                    necessaryIdRemove.SetIgnore(
                                        message.ButtonsSaveRek.CbIgnoreOptional.IsChecked.GetValueOrDefault(false));
                                }
                                else if ( "archiv".Equals(message.Result) )
                                {
                                    item.Visibility = false;
                                    item.Status = Konstanten.Status_Archiv;
                                    archived = true;
                                }
                                else if ( "two".Equals(message.Result) )
                                {
                                    return;
                                }
                                
                                if ( allowed )
                                {
                                    break;
                                }
                            }
                        }

                        // Reached when the loop finishes or breaks. Unless it was archived, the item
                        // is only marked with Status_Loeschen and stays in the collection.
                        if (!archived)
                        {
                            item.Status = Konstanten.Status_Loeschen;
                        }
                    }
                }
            }

            ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnDeleteClickEvent));
        }

        /// <summary>
        /// Starts entry of a new record unless the grid is already editing or the new-item row has
        /// focus. For DataView sources the grid data is refreshed first; ShowEditor then opens the
        /// editor on the focused cell.
        /// </summary>
        void BtnNewRecordClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            if (TableView.IsEditing == true)
            {
                return;
            }

            if (TableView.FocusedRowIsNewItemRow == true)
            {
                return;
            }

            var lcniTemplateDataView = TableView.GridControl.ItemsSource as DataView;
            if (lcniTemplateDataView != null)
            {
                TableView.GridControl.RefreshData();
            }

            TableView.ShowEditor();
            
            ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnNewRecordClickEvent));
        }

        /// <summary>
        /// Uses the same key-based delete as the delete button for DataView sources. For list
        /// sources the item's references are removed without any dialog and the item is marked
        /// Status_Loeschen.
        /// </summary>
        void BtnDetachAndDeleteClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            if (TableView.FocusedRowIsNewItemRow == true)
            {
                return;
            }

            int lRowHandle = TableView.GridControl.CurrentRowHandle;

            if (lRowHandle == GridControl.InvalidRowHandle)
            {
                return;
            }

            var lcniDataView = TableView.GridControl.ItemsSource as DataView;

            if (lcniDataView != null)
            {
                var lcniRow = int.Parse(lcniDataView[lRowHandle]["Id"].ToString());

                TableView.GridControl.DataController.DeleteRowByKey(lcniRow);
                TableView.GridControl.CurrentRowHandle = lRowHandle;

                PaySafeException.SubmitChanges();
            }
            else
            {
                var collection = (BaseObservableList)TableView.GridControl.ItemsSource;

                var item = collection.GetByIndex(lRowHandle);

                ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnDetachAndDeleteClickEvent));

                // The routed event has already been raised at this point, so handlers run before
                // the references are removed and the status changes. The list that
                // RemoveNecessaryIds returns is not used.
                if (item != null)
                {
                    item.RemoveNecessaryIds();
                    item.Status = Konstanten.Status_Loeschen;
                }
            }
        }
        
        /// <summary>
        /// Toggles between the normal and the deleted listing. DateChange is invoked first if
        /// anything is attached, and the flags are then derived from the list's Status. A list
        /// whose Status is Deleted disables the show-deleted button and enables delete. Any other
        /// status, or an ItemsSource that is not a BaseObservableList (the ?. yields null), gives
        /// the reverse.
        /// </summary>
        void BtnShowDeletedClick(object pSender, RoutedEventArgs pRouted)
        {
            DateChange?.Invoke();

            BtnShowDeletedEnabled = (TableView?.GridControl.ItemsSource as BaseObservableList)?.Status != (int)BaseObservableList.StatusEnum.Deleted;
            BtnDeleteEnabled = !BtnShowDeletedEnabled;

            ((UIElement)pRouted.OriginalSource).RaiseEvent(new RoutedEventArgs(BtnShowDeletedEventClickEvent));
        }

        /// <summary>
        /// Marks archived rows for final deletion. DataView sources get the same key-based delete
        /// as the delete button.
        /// </summary>
        private void BtnArchivLoeschenClick(object pSender, RoutedEventArgs pRouted)
        {
            if (TableView == null)
            {
                return;
            }

            if (TableView.FocusedRowIsNewItemRow == true)
            {
                return;
            }

            int lRowHandle = TableView.GridControl.CurrentRowHandle;

            if (lRowHandle == GridControl.InvalidRowHandle)
            {
                return;
            }

            var lcniDataView = TableView.GridControl.ItemsSource as DataView;

            if (lcniDataView != null)
            {
                var lcniRow = int.Parse(lcniDataView[lRowHandle]["Id"].ToString());

                TableView.GridControl.DataController.DeleteRowByKey(lcniRow);
                TableView.GridControl.CurrentRowHandle = lRowHandle;

                PaySafeException.SubmitChanges();
            }
            else
            {
                if (!(TableView.GridControl.ItemsSource is BaseObservableList lcniBaseObservableList))
                {
                    return;
                }

                // With a focused item, only that item gets Status_ArchivLoeschen. When GetRow
                // returns null for the current handle, every item in the list with Status_Archiv
                // is switched instead and the change is posted.
                var item = (IEasyFirmaBaseClass)TableView.GridControl.GetRow(TableView.GridControl.CurrentRowHandle);

                if ( item != null )
                {
                    item.Status = Konstanten.Status_ArchivLoeschen;
                }
                else
                {
                    foreach (var buchung in lcniBaseObservableList)
                    {
                        if (buchung.Status != Konstanten.Status_Archiv)
                        {
                            continue;
                        }

                        buchung.Status = Konstanten.Status_ArchivLoeschen;
                    }

                    TableView.GridControl.DataController.PostEditingData();
                }
            }
            
        }


        /// <summary>
        /// Keeps TableView pointed at the grid that last received focus, so one button bar can
        /// serve several grids. The cast throws if that grid's view is not a TableView.
        /// </summary>
        private void GridControlGotFocus(object pSender, RoutedEventArgs pRouted)
        {
            TableView = ((TableView)((GridControl)pSender).View);
        }
    }
}
