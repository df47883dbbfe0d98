/*
 * Lists document text templates in a grid and either writes the selected ones to a zip backup or
 * stores selected entries read from one. WindowLoaded builds the TextItem list once: from the
 * cached DokTextList when exporting, or from the zip at _path when importing. All rows start
 * selected, and the buttons then act only on the grid selection. Export serializes the selection
 * as one texte.xml entry, and import reads that entry first, parsing entry names only for backups
 * without it. Cancel and both successful paths call Save before setting DialogResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;
using Microsoft.Win32;
using static SelteFen.Konfig.ZipHelper;
using SelteFen.AppDataSettings;
using System.Xml.Serialization;
using static SelteFen.Konfig.RtfHelpers;
using static SelteFen.AppDataSettings.AppData;
using static SelteFen.DAL.DokTextDal;
using static SelteFen.Konfig.LanguageHelper;
using static SelteFen.DAL.DokumentTextTyp;
using static SelteFen.Konfig.Common;
using static SelteFen.AppDataSettings.AppSettings;

namespace SelteFen.Windows.Import;

/// <summary>
/// Interaction logic for TexteImportExportWizard.xaml
/// </summary>
public partial class TexteImportExportWizard : DXWindow
{
    #region constructor

    /// <summary>
    /// pExport picks the mode set up in WindowLoaded; pPath is the zip to read and is used only on
    /// import.
    /// </summary>
    public TexteImportExportWizard(bool pExport, string pPath = null)
    {
        _export = pExport;
        _path = pPath;
        InitializeComponent();
    }

    #endregion


    #region members

    /// <summary>
    /// One dialog is shared by every window instance. The suggested file name joins the localized
    /// backup caption with the date as year-month-day, with two-digit month and day.
    /// </summary>
    private static readonly SaveFileDialog Sfd = new()
        { Title = AppDataSettings.Localization.AppSettings.BitteWählenSieDenExportnamen, Filter = "Zip |*.zip", FileName = $"{TexteImportExportWizardRes.SicherungTexteSelteFen} {DateTime.Now.Year}-{DateTime.Now.Month:D2}-{DateTime.Now.Day:D2}", };
    /// <summary>
    /// Name of the XML entry inside the zip; when it is present, the backup is read from it alone.
    /// </summary>
    private const string TexteXmlFilePath = "texte.xml";

    /// <summary>
    /// One grid row and one XML record. Only IDs, texts, name and flags are serialized; the display
    /// names Dokument and TextTyp are looked up from the IDs and marked XmlIgnore.
    /// </summary>
    public class TextItem
    {
        public string Text { get; set; }
        [XmlIgnore] public string Dokument => GetDokumentName(DokumentId);

        public int DokumentId { get; set; }

        [XmlIgnore] public string TextTyp => GetDokumentTextTypName(TextTypId);

        public int TextTypId { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// True when Text holds plain text rather than RTF. Import then wraps it in RTF unless the
        /// text type is Email.
        /// </summary>
        public bool IsTxtExtension { get; set; }

        public bool Standard { get; set; }
    }
    private readonly bool _export;

    private readonly string _path;

    private SolmeRelList<TextItem> _solmeRelList;

    #endregion


    #region EventHandling-Methoden

    private void WindowLoaded(object pSender, RoutedEventArgs pE)
    {
        var vImportExportTextListe = new List<TextItem>();
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (_export)
            {
                btnImport.Visibility = Visibility.Collapsed;
                btnExport.Visibility = Visibility.Visible;

                // Export rows come from the cached texts sorted by document type, then name; a
                // null Standard becomes false.
                foreach (var vTexte in DokTextList.OrderBy(vX => vX.DokumentTyp).ThenBy(x => x.Name).ToList())
                {
                    vImportExportTextListe.Add(new TextItem
                        { Text = vTexte.Text, Name = vTexte.Name, DokumentId = vTexte.DokumentTyp, TextTypId = vTexte.TextTyp, Standard = vTexte.Standard ?? false });
                }
            }
            else
            {
                btnImport.Visibility = Visibility.Visible;
                btnExport.Visibility = Visibility.Collapsed;

                // The extracted zip is used as a map from entry name to text content.
                var vBackupDictionary = ExtractZip(_path);
                // In the current format everything is in texte.xml, and all other entries are then
                // ignored.
                if (vBackupDictionary.ContainsKey(TexteXmlFilePath))
                {
                    var vSerializer = new XmlSerializer(typeof(List<TextItem>));
                    using var vReader = new StringReader(vBackupDictionary[TexteXmlFilePath]);
                    vImportExportTextListe = (List<TextItem>)vSerializer.Deserialize(vReader);
                }
                else
                {
                    foreach (var vKeyValuePair in vBackupDictionary)
                    {
                        // Older backups carry the keys in the URL-encoded entry name, with parts
                        // separated by '-'.
                        var vText = HttpUtility.UrlDecode(vKeyValuePair.Key);
                        if (vText != null)
                        {
                            // Both extensions are removed before splitting. A name such as
                            // "X-Y-Z.rtf" yields three parts, and any count other than three or
                            // five, for example from a '-' inside the name, skips the entry.
                            var vBezeichner = vText.Replace(".rtf", "")
                                .Replace(".txt", "").Split('-');

                            //Länge 3 : alte Version, bis 10.2020
                            if (vBezeichner.Length == 3)
                            {
                                // Three parts: document type and text type are enum member names.
                                // Enum.Parse throws on an unknown name, which ends the whole load
                                // in the catch below.
                                var vDokumentTyp = vBezeichner[0];
                                var vTextTyp = vBezeichner[1];
                                var vName = vBezeichner[2];
                                vImportExportTextListe.Add(new TextItem
                                {
                                    Name = vName,
                                    Text = vKeyValuePair.Value,
                                    IsTxtExtension = vText.EndsWith(".txt"),
                                    TextTypId = (int)Enum.Parse(typeof(DokumentTextTyp), vTextTyp),
                                    DokumentId = (int)Enum.Parse(typeof(DokumentTyp), vDokumentTyp)
                                });
                            }
                            //Länge 5 : ab 10.2020
                            else if (vBezeichner.Length == 5)
                            {
                                // Five parts: only indexes 1, 3 and 4 are used. For example,
                                // "a-2-b-5-Name.txt" gives DokumentId 2, TextTypId 5, Name "Name"
                                // and IsTxtExtension true; a non-numeric part makes int.Parse
                                // throw.
                                var vDokumentTyp = int.Parse(vBezeichner[1]);
                                var vTextTyp = int.Parse(vBezeichner[3]);
                                var vName = vBezeichner[4];
                                vImportExportTextListe.Add(new TextItem
                                {
                                    Name = vName,
                                    TextTypId = vTextTyp,
                                    DokumentId = vDokumentTyp,
                                    Text = vKeyValuePair.Value,
                                    IsTxtExtension = vText.EndsWith(".txt")
                                });
                            }
                        }
                    }
                }
            }

            // Every row starts selected, so by default import or export covers all listed texts.
            _solmeRelList = new SolmeRelList<TextItem>(vImportExportTextListe);
            mainDataGrid.ItemsSource = new ListCollectionView(_solmeRelList);
            mainDataGrid.SelectAll();
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
        finally
        {
            // The wait cursor is cleared whether loading succeeded or failed.
            Mouse.OverrideCursor = null;
        }
    }

    private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // Save runs even on cancel, before the dialog closes with false.
            Save();
            DialogResult = false;
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
    }

    private async void BtnImportClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // When deletion is requested, Cancel aborts the whole import and Yes deletes every
            // cached text first. Any other answer keeps the existing texts and continues with the
            // import.
            if (chkDeleteExistingTexte.IsChecked == true)
            {
                var vResult = MessageBox.ShowQuestion(this, TexteImportExportWizardRes.SindSieSicherDieBestehendenTextvorlagenZuLöschen,
                    TexteImportExportWizardRes.TextvorlagenLöschen, "", true, MessageBoxOptions.None);

                if (vResult == MessageBoxResult.Cancel)
                {
                    return;
                }

                if (vResult == MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // A copied list of all cached texts is passed to DeleteAsync.
                    await DeleteAsync(new List<DokText>(DokTextList.Select(x => x)));
                }
            }

            Mouse.OverrideCursor = Cursors.Wait;
            foreach (var vImportTexteViewItem in GetSelectedItems())
            {
                var vDokumentTyp = vImportTexteViewItem.DokumentId;
                var vTextTyp = vImportTexteViewItem.TextTypId;

                // An imported text matches an existing one only when document type, text type and
                // name are all equal.
                var vDokText = DokTextList.FirstOrDefault(pX =>
                    pX.DokumentTyp == vDokumentTyp &&
                    pX.TextTyp == vTextTyp && pX.Name == vImportTexteViewItem.Name);


                // Plain text flagged IsTxtExtension becomes left-aligned RTF in the application
                // font, while Email texts and RTF texts are stored unchanged. This matches export,
                // which flags Email texts as txt without converting them.
                var vText = vImportTexteViewItem.IsTxtExtension && vTextTyp != (int)EMail
                    ? RtfText(vImportTexteViewItem.Text, ParagraphAlignment.Left, AppSettings.FontName,
                        AppSettings.FontSize)
                    : vImportTexteViewItem.Text;

                // Unmatched texts are always created. Matched ones change only when the overwrite
                // box is checked and are otherwise skipped.
                if (vDokText == null)
                {
                    await CreateAsync(vImportTexteViewItem.Name, (DokumentTyp)vDokumentTyp, (DokumentTextTyp)vTextTyp,
                        vText);
                }
                else if (chkOverwriteExistingTexte.IsChecked == true)
                {
                    vDokText.Text = vText;
                    UpdateAndCreateNewTexteAndRemoveOldTexte(vDokText);
                }
            }

            var vMessage = AppDataSettings.Localization.AppSettings.DieGewähltenTexteWurdeErfolgreichEingespielt;
            MessageBox.ShowInformation(this, vMessage, AppDataSettings.Localization.AppSettings.TexteEingespielt);
            // The document text cache is refreshed once, after all creates and updates.
            await RefreshAsync([CacheToRefresh.DokumentTexte]);
            Save();
            DialogResult = true;
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    private void BtnExportClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // A cancelled save dialog leaves the window open and writes nothing.
            if (Sfd.ShowDialog() == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var vFilePath = Sfd.FileName;

                var vDokTextList = GetSelectedItems();
                // With no row selected, no file is written and the window stays open.
                if (vDokTextList.Any())
                {
                    foreach (var vImportTexteViewItem in vDokTextList)
                    {
                        // Plain-text export rewrites the grid's own items in place. RTF is reduced
                        // to plain text, Email texts keep their content, and all are flagged as
                        // txt so import treats them as plain text.
                        if (rbExportPlainText.IsChecked == true)
                        {
                            if (vImportTexteViewItem.TextTypId != (int)EMail)
                                vImportTexteViewItem.Text = GetPlainTextFromRtf(vImportTexteViewItem.Text);
                            vImportTexteViewItem.IsTxtExtension = true;
                        }
                    }

                    var vSerializer = new XmlSerializer(typeof(List<TextItem>));
                    // The XML goes to a temporary backup path, is added to the chosen zip and is
                    // then deleted.
                    var vTempPath = Extensions.GetBackupPath(TexteXmlFilePath);
                    using (TextWriter vTextWriter = new StreamWriter(vTempPath))
                    {
                        vSerializer.Serialize(vTextWriter, vDokTextList);
                    }

                    AddFileToZip(vFilePath, vTempPath);
                    File.Delete(vTempPath);
                    MessageBox.ShowInformation(TexteImportExportWizardRes.DieSicherungDerTexteWurdeErfolgreichErstellt,
                        TexteImportExportWizardRes.SicherungDerTexteErfolgreichErstellt);
                    Save();
                    DialogResult = true;
                }
            }
        }
        catch (Exception vEx)
        {
            // Export failures are both handled and shown to the user in a message box.
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    private List<TextItem> GetSelectedItems()
    {
        // Returns the selected rows as TextItem in a new list. The items are the same objects the
        // grid shows, so changes to them appear there.
        return mainDataGrid.SelectedItems.Cast<TextItem>().ToList();
    }

    #endregion
}
