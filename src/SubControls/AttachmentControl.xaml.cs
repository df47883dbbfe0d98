/*
 * Code-behind for an attachment list panel, plus static helpers that keep attachment records in
 * sync. The panel raises events for open, add, delete, checkbox change and file drop, and the host
 * performs the actual work. The helpers maintain a semicolon-separated attachment string kept on
 * Dokument, Produkt and Kunde objects. Entries found in that string are treated as local files;
 * all others are passed to AnhangDal. Local files sit in either the attachments folder or the
 * ERechnung folder, chosen by IsERechnung or an equivalent flag. Database attachments are written
 * out to that folder before they are opened.
 */
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Path = System.IO.Path;
using SelteFen.AppDataSettings;
using DevExpress.Utils.Extensions;

namespace SelteFen.SubControls
{
    public partial class AttachmentControl
    {
        /// <summary>
        /// These events carry the clicked button as sender. The host reads the selection through
        /// GetCurrentAttachmentItem.
        /// </summary>
        public event EventHandler<EventArgs> OpenAnhangClick;
        public event EventHandler<EventArgs> AddAttachmentClick;
        public event EventHandler<EventArgs> DeleteAttachmentClick;
        /// <summary>
        /// Carries the focused grid row at the moment the checkbox changed; AnhangItem is null if
        /// no row is focused or the row is not an Anhang.
        /// </summary>
        public event EventHandler<ChangedAttachmentEventArgs> CheckboxChangedClick;
        public event EventHandler<DragAndDropFilesEventArgs> DropFiles;

        public class ChangedAttachmentEventArgs : EventArgs
        {
            public Anhang AnhangItem { get; set; }
        }

        /// <summary>
        /// Chooses the ERechnung folder over the attachments folder, both for the path text box and
        /// for the open-folder button.
        /// </summary>
        public static readonly DependencyProperty IsERechnungProperty = DependencyProperty.Register("IsERechnung", typeof(bool), typeof(AttachmentControl), new PropertyMetadata(false));

        public bool IsERechnung
        {
            get => (bool)GetValue(IsERechnungProperty);
            set => SetValue(IsERechnungProperty, value);
        }

        public static readonly DependencyProperty IsWaitIndicatorVisibleProperty = DependencyProperty.Register("IsWaitIndicatorVisible", typeof(bool), typeof(AttachmentControl), new PropertyMetadata(false));
        
        public bool IsWaitIndicatorVisible
        {
            get => (bool)GetValue(IsWaitIndicatorVisibleProperty);
            set => SetValue(IsWaitIndicatorVisibleProperty, value);
        }

        public static readonly DependencyProperty ShowAttachToEmailColumnProperty =
            DependencyProperty.Register("ShowAttachToEmailColumn", typeof(bool), typeof(AttachmentControl), new PropertyMetadata(false));

        public bool ShowAttachToEmailColumn
        {
            get => (bool)GetValue(ShowAttachToEmailColumnProperty);
            set => SetValue(ShowAttachToEmailColumnProperty, value);
        }

        /// <summary>
        /// A plain List with no change notification: the grid only refreshes when a new list is
        /// assigned, not when the current one is mutated.
        /// </summary>
        public static readonly DependencyProperty AttachmentsProperty =
            DependencyProperty.Register("Attachments", typeof(List<Anhang>), typeof(AttachmentControl), new PropertyMetadata(null));

        public List<Anhang> Attachments
        {
            get => (List<Anhang>)GetValue(AttachmentsProperty);
            set => SetValue(AttachmentsProperty, value);
        }

        public static readonly DependencyProperty ButtonsEnabledProperty =
            DependencyProperty.Register("ButtonsEnabled", typeof(bool), typeof(AttachmentControl), new PropertyMetadata(true));

        public bool ButtonsEnabled
        {
            get => (bool)GetValue(ButtonsEnabledProperty);
            set => SetValue(ButtonsEnabledProperty, value);
        }

        public AttachmentControl()
        {
            InitializeComponent();
            // The DataContext is set on the inner grid, not on the control. Bindings a parent
            // places on this control's properties therefore still resolve against the parent's
            // data.
            MainGrid.DataContext = this;
            Loaded += AttachmentControl_Loaded;
        }

        private void AttachmentControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The folder path is read once on load, so a later change to IsERechnung does not
            // update the text box.
            SetFolderPath();
        }

        private void SetFolderPath()
        {
            if (IsERechnung)
            {
                TbFolderPath.Text = Extensions.GetERechnungPath("");
            }
            else
            {
                TbFolderPath.Text = Extensions.GetAttachmentsPath("");
            }
        }

        private void BtnGridOpenAnhangClick(object pSender, RoutedEventArgs pE)
        {
            OpenAnhangClick?.Invoke(pSender, pE);
        }

        private void BtnAddAttachmentClick(object pSender, RoutedEventArgs pE)
        {
            AddAttachmentClick?.Invoke(pSender, pE);
        }

        private void BtnDeleteAttachmentClick(object pSender, RoutedEventArgs pE)
        {
            // The delete event is raised only after the user confirms; answering No does nothing.
            if (Windows.MessageBox.ShowQuestion("Möchten Sie wirklich löschen?") == MessageBoxResult.Yes)
                DeleteAttachmentClick?.Invoke(pSender, pE);
        }

        private void chkBox_Checked(object pSender, RoutedEventArgs pE)
        {
            // Checked changes made while the box has no keyboard focus, for example when bound
            // rows are loaded, are ignored. Only user toggles reach the host.
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
                return;

            // Takes the grid's focused row rather than the row that owns the checkbox; clicking
            // the checkbox normally focuses its row first.
            var vItem = new ChangedAttachmentEventArgs() { AnhangItem = (AnhangGridControl.GetFocusedRow() as Anhang) };
            CheckboxChangedClick?.Invoke(pSender, vItem);
        }

        public Anhang GetCurrentAttachmentItem()
        {
            // Null when there is no current row or it is not an Anhang.
            return this.AnhangGridControl.CurrentItem as Anhang;
        }

        /// <summary>
        /// Parses the stored format of semicolon-separated names, where a trailing '#' marks
        /// AttachToEmail. Example: "a.pdf#;b.txt;" gives a.pdf with the flag set and b.txt without
        /// it, both IsLocal. A null or blank string gives an empty list.
        /// </summary>
        public static List<Anhang> GetAttachmentsAnhangProperty(string pAnhang)
        {
            var vAnhangList = new List<Anhang>();

            if (!String.IsNullOrWhiteSpace(pAnhang))
            {
                pAnhang.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ForEach(pX => vAnhangList.Add(new Anhang
                {
                    Name = pX.EndsWith("#") ? pX.Substring(0, pX.Length - 1) : pX,
                    AttachToEmail = pX.EndsWith("#"),
                    IsLocal = true
                }));
            }

            return vAnhangList;
        }

        public static string AddAttachmentAnhangProperty(string pAnhangString, Anhang pNewAnhang)
        {
            // The duplicate test compares whole entries, so only an entry of the same name, with or
            // without '#', counts as present. A null string concatenates to just the new entry, e.g.
            // "a.pdf#;".
            if (pAnhangString == null || !GetAttachmentsAnhangProperty(pAnhangString).Any(pX => pX.Name == pNewAnhang.Name))
                pAnhangString += pNewAnhang.Name + (pNewAnhang.AttachToEmail ? "#" : "") + ";";

            return pAnhangString;
        }

        /// <summary>
        /// Returns true if the entry was removed from the local string and false if removal went to
        /// the database. Local status is decided by whether the name is an entry of the Anhang string.
        /// </summary>
        public static bool RemoveAttachment(Dokument pCurrentDok, Anhang pAnhang, bool pIsERechnung = false)
        {
            bool vIsLocal = true;
            string anhang = pCurrentDok.Anhang;
            if (!String.IsNullOrWhiteSpace(anhang) && GetAttachmentsAnhangProperty(anhang).Any(pX => pX.Name == pAnhang.Name))
            {
                pCurrentDok.Anhang = RemoveAttachmentAnhangProperty(anhang, pAnhang);
            }
            else
            {
                AnhangDal.RemoveAnhang(pCurrentDok, pAnhang);
                vIsLocal = false;
            }
            return vIsLocal;
        }

        public static bool UpdateAttachment(Dokument pDokument, Anhang pAnhang)
        {
            bool vIsLocal = true;
            // Database attachments are saved through AnhangDal. Local ones are rewritten in the
            // string, because the '#' flag is part of the stored entry.
            if (pAnhang.IsDb)
            {
                AnhangDal.AddOrUpdate(pAnhang, null);
                vIsLocal = false;
            }
            else
            {
                // The copy with the flag inverted describes the entry as stored before the toggle.
                // Example: with "a.pdf;" stored and the flag now true, the copy removes "a.pdf;"
                // and the add then appends "a.pdf#;". Removing first is required, since the add
                // skips names already present.
                Anhang toReplace = (Anhang)pAnhang.Clone();
                toReplace.AttachToEmail = !toReplace.AttachToEmail;

                pDokument.Anhang = RemoveAttachmentAnhangProperty(pDokument.Anhang, toReplace);
                pDokument.Anhang = AddAttachmentAnhangProperty(pDokument.Anhang, pAnhang);
            }

            return vIsLocal;
        }

        /// <summary>
        /// Same local-or-database decision as the Dokument overload, applied to a Produkt.
        /// </summary>
        public static bool RemoveAttachment(Produkt pProdukt, Anhang pAnhang)
        {
            bool vIsLocal = true;
            string anhang = pProdukt.Anhang;
            if (!String.IsNullOrWhiteSpace(anhang) && GetAttachmentsAnhangProperty(anhang).Any(pX => pX.Name == pAnhang.Name))
            {
                pProdukt.Anhang = RemoveAttachmentAnhangProperty(anhang, pAnhang);
            }
            else
            {
                AnhangDal.RemoveAnhang(pProdukt, pAnhang);
                vIsLocal = false;
            }
            return vIsLocal;
        }
        /// <summary>
        /// Same local-or-database decision, applied to a Kunde.
        /// </summary>
        public static bool RemoveAttachment(Kunde pKunde, Anhang pAnhang)
        {
            bool vIsLocal = true;
            string anhang = pKunde.Anhang;
            if (!String.IsNullOrWhiteSpace(anhang) && GetAttachmentsAnhangProperty(anhang).Any(pX => pX.Name == pAnhang.Name))
            {
                pKunde.Anhang = RemoveAttachmentAnhangProperty(anhang, pAnhang);
            }
            else
            {
                AnhangDal.RemoveAnhang(pKunde, pAnhang);
                vIsLocal = false;
            }
            return vIsLocal;
        }

        /// <summary>
        /// Removes only the exact token of name, optional '#', and ';'. Example: "a.pdf#;b.txt;"
        /// with a.pdf flagged gives "b.txt;". If the flag differs from the stored entry, nothing
        /// matches and the string is returned unchanged.
        /// </summary>
        public static string RemoveAttachmentAnhangProperty(string pAnhangString, Anhang pDeletedAnhangItem)
        {
            var vAnhang = pAnhangString;

            string vFileName = pDeletedAnhangItem.Name;
            if (vAnhang.Contains(vFileName))
                vAnhang = String.Join(";", vAnhang.Split(';').Where(pX => pX != vFileName + (pDeletedAnhangItem.AttachToEmail ? "#" : "")));

            return vAnhang;
        }

        /// <summary>
        /// Copies the source file into the attachments or ERechnung folder and appends its stored
        /// name to the string. A blank file name returns the string unchanged.
        /// </summary>
        public static string AppendAttachmentAnhangProperty(string pFileName, string pCurrentAnhangString, bool pNeedAttachmentsFolderByCustomer = false, string pKundeName = null, bool pErechnung = false)
        {
            var vAnhang = pCurrentAnhangString;
            if (!String.IsNullOrWhiteSpace(pFileName))
            {
                // ';' is the entry separator, so it cannot appear in a stored name: "x;y.pdf"
                // becomes "x_y.pdf".
                string vShortFileName = Path.GetFileName(pFileName).Replace(";", "_");

                vShortFileName = AppendTimestampAndCustomerFolder(pNeedAttachmentsFolderByCustomer, pKundeName, vShortFileName);

                string vPath;
                if (pErechnung)
                    vPath = Extensions.GetERechnungPath(vShortFileName);
                else
                    vPath = Extensions.GetAttachmentsPath(vShortFileName);

                // The file is copied before the string is updated, so a failed copy throws before
                // the entry is added. An existing file with the same name is overwritten.
                File.Copy(pFileName, vPath, true);

                var vNewAnhang = new Anhang
                {
                    Name = vShortFileName
                };

                vAnhang = AddAttachmentAnhangProperty(vAnhang, vNewAnhang);
            }

            return vAnhang;
        }

        public static string AppendTimestampAndCustomerFolder(bool pNeedAttachmentsFolderByCustomer, string pKundeName, string pShortFileName)
        {
            // The timestamp is applied first, then the customer folder prefix. The stored name
            // then becomes a relative path such as customer folder plus file name.
            if (UserSettings.AttachmentsNameUseTimestamp)
                pShortFileName = Extensions.AppendTimeStamp(pShortFileName);

            if (pNeedAttachmentsFolderByCustomer && UserSettings.AttachmentsFolderByCustomer && !String.IsNullOrWhiteSpace(pKundeName))
            {
                // The folder name also ends up in the stored string, so ';' is replaced here as
                // well.
                string vCustomerFolder = Extensions.MakePathName(pKundeName).Replace(";", "_");
                string vCustomerPath = Extensions.GetAttachmentsPath(vCustomerFolder);
                if (!Directory.Exists(vCustomerPath))
                    Directory.CreateDirectory(vCustomerPath);

                pShortFileName = Path.Combine(vCustomerFolder, pShortFileName);
            }

            return pShortFileName;
        }

        public static void OpenAttachment(Anhang vAnhang, bool pErechnung = false)
        {
            string vPath;
            if (pErechnung)
                vPath = Extensions.GetERechnungPath(vAnhang.Name);
            else
                vPath = Extensions.GetAttachmentsPath(vAnhang.Name);

            // A file missing on disk is first written from the Anhang bytes if it has any. It is
            // then opened with the shell's default program for that file type.
            if (TryDownloadAttachmentFromDb(vAnhang, vPath))
                Process.Start(vPath);
            else
                Windows.MessageBox.ShowError("Anhangdatei nicht gefunden!", "", "Pfad: " + vPath);
        }

        public static bool TryDownloadAttachmentFromDb(Anhang pAnhang, string pPath)
        {
            // Returns true when the file already exists or bytes were written. An existing file is
            // never replaced by the stored bytes. A null Anhang with no file on disk gives false.
            bool vExists = File.Exists(pPath);

            if (!vExists)
                if (pAnhang?.Value != null)
                    File.WriteAllBytes(pPath, pAnhang.Value);

            return vExists || (pAnhang?.Value != null);
        }

        private void MainGrid_OnDrop(object pSender, DragEventArgs pE)
        {
            // Only file-list drops are handled; an empty list raises no event. The sender is this
            // control, and the files are passed as full source paths.
            if (pE.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var vData = (string[])pE.Data.GetData(DataFormats.FileDrop);

                if (vData.Any())
                {
                    DropFiles?.Invoke(this, new DragAndDropFilesEventArgs() { Files = new List<string>(vData) });
                }
            }
        }

        private void MainGrid_OnPreviewDrop(object pSender, DragEventArgs pE)
        {
            // PreviewDrop tunnels before Drop, so marking it handled here stops the drop whenever
            // the buttons are disabled.
            if (!ButtonsEnabled)
                pE.Handled = true;
        }

        private void BtnOpenAttachmentFolder(object sender, RoutedEventArgs e)
        {
            try
            {
                string vPath;
                if (IsERechnung)
                    vPath = Extensions.GetERechnungPath("");
                else
                    vPath = Extensions.GetAttachmentsPath("");
                // Errors here are logged and shown, not thrown, so the button handler cannot crash
                // the window.
                Helpers.OpenFolderIfExists(vPath);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }
    }

    /// <summary>
    /// Carries the dropped file paths from MainGrid_OnDrop to the host.
    /// </summary>
    public class DragAndDropFilesEventArgs : EventArgs
    {
        public List<string> Files { get; set; }
    }
}
