/*
 * Fills and clears the input fields of one document item, saves and restores the docking and grid
 * layouts of this screen, reacts to the date filter and takes over a customer on double-click.
 * MapProdukt copies a product into the item editors and picks the price from one of three sources:
 * purchase price plus markup, a customer-type price, or the purchase price for purchasing
 * documents. ClearPositionControls undoes that and marks the form as unchanged. Layouts are
 * written and read per ControlType, so each document kind keeps its own files. Several steps
 * unhook event handlers while they set values, so those handlers only fire for user edits.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.DAL;
using SelteFen.UserControls.Localization;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Exception = System.Exception;
using FileOptions = DevExpress.XtraRichEdit.FileOptions;
using Clipboard = System.Windows.Clipboard;
using FontFamily = System.Windows.Media.FontFamily;
using DevExpress.Data;
using DevExpress.XtraReports.UI;
using System.Windows.Input.StylusPlugIns;
using Font = System.Drawing.Font;
using Newtonsoft.Json.Linq;
using DevExpress.Drawing;
using System.Dynamic;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Media;
using ColorDrawing = System.Windows.Media.Color;

#pragma warning disable 1591

namespace SelteFen.UserControls;

#region DokumentUserControl

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Copies product pProdukt into the item editors and remembers its ID in _tmpPositionProduktId.
    /// A null product changes nothing. Later steps can overwrite the price set by earlier ones, so
    /// the order of the blocks below decides which price wins.
    /// </summary>
    private void MapProdukt(Produkt pProdukt)
    {
        if(pProdukt == null)
            return;

        SelteFen.Konfig.Common.Dbg("MapProdukt: " + pProdukt.ToNullString());

        // Stores the product ID so the item can refer back to it; ClearPositionControls resets it
        // to null.
        _tmpPositionProduktId = pProdukt.ID;
        cbFeldPos1.EditValue = pProdukt.Feld1;
        cbFeldPos2.EditValue = pProdukt.Feld2;
        cbFeldPos3.EditValue = pProdukt.Feld3;
        cbFeldPos4.EditValue = pProdukt.Feld4;
        cbFeldPos5.EditValue = pProdukt.Feld5;
        cbFeldPos6.EditValue = pProdukt.Feld6;
        cbFeldPos7.EditValue = pProdukt.Feld7;
        cbFeldPos8.EditValue = pProdukt.Feld8;
        cbFeldPos9.EditValue = pProdukt.Feld9;
        cbFeldPos10.EditValue = pProdukt.Feld10;
        cbFeldPos11.EditValue = pProdukt.Feld11;
        cbFeldPos12.EditValue = pProdukt.Feld12;
        cbFeldPos13.EditValue = pProdukt.Feld13;
        cbFeldPos14.EditValue = pProdukt.Feld14;
        cbFeldPos15.EditValue = pProdukt.Feld15;
        cbFeldPos16.EditValue = pProdukt.Feld16;
        cbFeldPos17.EditValue = pProdukt.Feld17;
        cbFeldPos18.EditValue = pProdukt.Feld18;
        cbFeldPos19.EditValue = pProdukt.Feld19;
        cbFeldPos20.EditValue = pProdukt.Feld20;

        tbZahlPos1.EditValue = pProdukt.Zahl1;
        tbZahlPos2.EditValue = pProdukt.Zahl2;
        tbZahlPos3.EditValue = pProdukt.Zahl3;
        tbZahlPos4.EditValue = pProdukt.Zahl4;
        tbZahlPos5.EditValue = pProdukt.Zahl5;
        tbZahlPos6.EditValue = pProdukt.Zahl6;
        tbZahlPos7.EditValue = pProdukt.Zahl7;
        tbZahlPos8.EditValue = pProdukt.Zahl8;
        tbZahlPos9.EditValue = pProdukt.Zahl9;
        tbZahlPos10.EditValue = pProdukt.Zahl10;

        tbPosDatum1.EditValue = pProdukt.Datum1;
        tbPosDatum2.EditValue = pProdukt.Datum2;
        tbPosDatum3.EditValue = pProdukt.Datum3;
        tbPosDatum4.EditValue = pProdukt.Datum4;
        tbPosDatum5.EditValue = pProdukt.Datum5;
        tbPosDatum6.EditValue = pProdukt.Datum6;

        tbPositionName.Text = pProdukt.Name;
        tbEinheit.Text = pProdukt.Einheit;
        tbEinkaufspreis.EditValue = pProdukt.Einkaufspreis;
        ckIstLohn.EditValue = pProdukt.IstLohn;
        tbPosGlobalID.EditValue = pProdukt.GlobalID;
        cbPosGlobalIDSchema.EditValue = pProdukt.GlobalIDSchema;
        // Markup calculation runs only when calculation is checked, a markup is entered and the
        // product has a purchase price; otherwise the customer-type branch below is used.
        if(ckKalkulation.IsChecked == true && !string.IsNullOrWhiteSpace(tbAufschlag.DisplayText) && pProdukt.Einkaufspreis != null)
        {
            // Price is purchase price times one plus the markup, rounded to
            // AppSettings.NachkommastellenPreis decimals; for example 100 with markup 0.25 gives
            // 125. An empty markup value counts as 0.
            tbPreis.EditValue = Math.Round((pProdukt.Einkaufspreis * (1 + (tbAufschlag.EditValue.ToDecimal() ?? 0))).GetValueOrDefault(), AppSettings.NachkommastellenPreis);
        }
        else
        {
            // The product's list price is the default and stays unless a customer-type rule below
            // replaces it.
            tbPreis.EditValue = pProdukt.Preis;

            Dokument dokument = GetCurrentItem();
            if (dokument == null)
            {
                // Without a current document the method ends here, so description, group, tax
                // rate, discount and quantity are not copied in this case.
                return;
            }

            // The customer is looked up by the document's KundeID; when no customer is found,
            // kunde is null and the list price stays.
            Kunde kunde = AppDataSettings.AppData.KundeList.GetById(dokument.KundeID);

            // Customer-type prices apply only when UsePrivatFirmenPreise is on and the customer
            // has a type.
            if (AppDataSettings.AppSettings.UsePrivatFirmenPreise == true && kunde?.Typ != null)
            {
                // Type matching ignores case and looks for the word anywhere in the type, so a
                // type such as "Privatkunde" also matches; "Privat" is tested before "Firma".
                if (kunde.Typ.ToLower().Contains("Privat".ToLower()))
                {
                    // Private customers get the maximum price, or the list price when no maximum
                    // is set.
                    decimal? preis = pProdukt.Maximalpreis ?? pProdukt.Preis;

                    if (pProdukt.Preiseinheit != null)
                    {
                        // With a price unit set, the price is divided by it; the current price is
                        // passed as the third argument.
                        preis = Helpers.Divide(preis, pProdukt.Preiseinheit.Value, preis);
                    }

                    tbPreis.EditValue = preis;
                }
                else if (kunde.Typ.ToLower().Contains("Firma".ToLower()))
                {
                    // Business customers get the minimum price, or the list price when no minimum
                    // is set.
                    decimal? preis = pProdukt.Minimalpreis ?? pProdukt.Preis;

                    if (pProdukt.Preiseinheit != null)
                    {
                        preis = Helpers.Divide(preis, pProdukt.Preiseinheit.Value, preis);
                    }

                    tbPreis.EditValue = preis;
                }
            }
        }

        // Wenn Eigangsrechnung oder Bestellung
        switch(_currentDokumentTyp)
        {
            // For orders and goods receipts the purchase price replaces any price set above, but
            // only when the product has one.
            case DokumentTyp.Bestellung:
            case DokumentTyp.Wareneingang:

                if(pProdukt.Einkaufspreis != null)
                {
                    if(AppSettings.PreiseSindBrutto && tbKeineUSt.IsChecked != true)
                    {
                        // Gross mode adds the product's tax rate, stored as a fraction: 10 with
                        // Ust 0.19 gives 11.9. A missing rate counts as 0.
                        tbPreis.EditValue = pProdukt.Einkaufspreis * (1 + (pProdukt.Ust ?? 0));
                    }
                    else
                    {
                        // Net mode, or a document marked as tax-free, takes the purchase price as
                        // it is.
                        tbPreis.EditValue = pProdukt.Einkaufspreis;
                    }

                }
                break;
        }

        rtfProdukt.Text = pProdukt.Beschreibung;
        // The total is cleared so that no old value stays next to the new product.
        tbGesamtpreis.Text = string.Empty;
        tbHauptgruppe.Text = pProdukt.Kategorie;

        if(cbUst.ItemsSource != null)
        {
            // Tax-free documents select the 0 % entry; otherwise the entry whose Prozent equals
            // the product's Ust. FindIndex returns -1 when no entry matches.
            cbUst.SelectedIndex = tbKeineUSt.IsChecked ?? false
                ? ((IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0)
                : ((IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == pProdukt.Ust);
        }

        if(AppSettings.CopyRabatt == true)
        {
            // Copies the product's maximum discount only when CopyRabatt is on; the reset below
            // runs afterwards and can blank it again.
            tbRabatt.EditValue = pProdukt.Maximalerrabatt;
        }

        // With ResetMengeRabatt on, quantity and discount start empty for every newly picked
        // product.
        if(UserSettings.ResetMengeRabatt == true)
        {
            // Change handlers are removed while the value is set to null, so clearing does not run
            // them or mark the document as changed. They are added back right after.
            tbMenge.EditValueChanging -= MarkAsDirtyEditValueChanging;
            tbMenge.EditValueChanged -= TbMengeEditValueChanged;
            tbMenge.EditValue = null;
            tbMenge.EditValueChanged += TbMengeEditValueChanged;
            tbMenge.EditValueChanging += MarkAsDirtyEditValueChanging;

            // The same detach, clear and reattach steps for the discount field.
            tbRabatt.EditValueChanged -= TbRabattEditValueChanged;
            tbRabatt.EditValueChanging -= MarkAsDirtyEditValueChanging;
            tbRabatt.EditValue = null;
            tbRabatt.EditValueChanged += TbRabattEditValueChanged;
            tbRabatt.EditValueChanging += MarkAsDirtyEditValueChanging;
        }
    }

    /// <summary>
    /// Empties every item editor, deselects the text templates and the selected item, and ends with
    /// the form counted as unchanged.
    /// </summary>
    private void ClearPositionControls()
    {
        // Drops the product link so a new item is not tied to the last product.
        _tmpPositionProduktId = null;

        string tmpString = string.Empty;

        cbFeldPos1.EditValue = tmpString;
        cbFeldPos2.EditValue = tmpString;
        cbFeldPos3.EditValue = tmpString;
        cbFeldPos4.EditValue = tmpString;
        cbFeldPos5.EditValue = tmpString;
        cbFeldPos6.EditValue = tmpString;
        cbFeldPos7.EditValue = tmpString;
        cbFeldPos8.EditValue = tmpString;
        cbFeldPos9.EditValue = tmpString;
        cbFeldPos10.EditValue = tmpString;
        cbFeldPos11.EditValue = tmpString;
        cbFeldPos12.EditValue = tmpString;
        cbFeldPos13.EditValue = tmpString;
        cbFeldPos14.EditValue = tmpString;
        cbFeldPos15.EditValue = tmpString;
        cbFeldPos16.EditValue = tmpString;
        cbFeldPos17.EditValue = tmpString;
        cbFeldPos18.EditValue = tmpString;
        cbFeldPos19.EditValue = tmpString;
        cbFeldPos20.EditValue = tmpString;

        cbKopftext.SelectedItem = null;
        cbHaupttext.SelectedItem = null;
        cbExtratext.SelectedItem = null;
        cbSchlusstext.SelectedItem = null;

        tbZahlPos1.Text = tmpString;
        tbZahlPos2.Text = tmpString;
        tbZahlPos3.Text = tmpString;
        tbZahlPos4.Text = tmpString;
        tbZahlPos5.Text = tmpString;
        tbZahlPos6.Text = tmpString;
        tbZahlPos7.Text = tmpString;
        tbZahlPos8.Text = tmpString;
        tbZahlPos9.Text = tmpString;
        tbZahlPos10.Text = tmpString;
        tbPosDatum1.EditValue = tmpString;
        tbPosDatum2.EditValue = tmpString;
        tbPosDatum3.EditValue = tmpString;
        tbPosDatum4.EditValue = tmpString;
        tbPosDatum5.EditValue = tmpString;
        tbPosDatum6.EditValue = tmpString;

        tbHauptgruppe.Text = tmpString;
        tbPositionName.Text = tmpString;
        tbAufmasz.Text = tmpString;
        tbEinheit.Text = tmpString;

        ckAlternativ.IsChecked = false;
        ckIstLohn.IsChecked = false;

        tbMenge.EditValue = null;
        tbPreis.EditValue = null;
        tbRabatt.EditValue = null;

        // The markup handler is detached while the purchase price is cleared, so clearing does not
        // start a price calculation.
        tbEinkaufspreis.EditValueChanged -= TbAufschlagEditValueChanged;
        tbEinkaufspreis.EditValue = null;
        tbEinkaufspreis.EditValueChanged += TbAufschlagEditValueChanged;

        rtfProdukt.Text = tmpString;
        tbGesamtpreis.Text = tmpString;

        // Tax-free documents select the 0 % rate, others the configured default index. In the
        // tax-free case cbUst.ItemsSource is read, so the list must already be bound.
        cbUst.SelectedIndex = tbKeineUSt.IsChecked ?? false ? ((IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0) : AppSettings.StandardUstIndex;

        // Removing the selection with the handler detached keeps PositionenLbSelectionChanged from
        // loading an item back into the fields just cleared.
        positionenLb.SelectionChanged -= PositionenLbSelectionChanged;

        positionenLb.SelectedItem = null;

        positionenLb.SelectionChanged += PositionenLbSelectionChanged;

        teLicenseKey.Text = null;

        // Reset last, after all value changes, so the cleared form does not count as unsaved.
        _isDirty = false;
    }

    /// <summary>
    /// Builds the confirmation text for locking the given documents: the AreYouSure text, the
    /// document names one per line, then a fixed closing warning.
    /// </summary>
    private static string CreateLockQuestionString(Dokument[] pTodeleteItems)
    {
        string question = Helpers.ToStringWithNewLine(DokumentUserControlResource.AreYouSure);

        // Long selections are shortened. With MaxDokumentInQuestionBox 5 and 8 documents, the
        // names of documents 0 to 3 are listed, then "...", then document 7, then Overall followed
        // by 8.
        if(pTodeleteItems.Length > AppSettings.MaxDokumentInQuestionBox)
        {
            for(int i = 0; i < AppSettings.MaxDokumentInQuestionBox - 1; i++)
            {
                question += pTodeleteItems[i].Name + "\n";
            }

            question += "...\n";

            question += pTodeleteItems[pTodeleteItems.Length - 1].Name + "\n\n";

            question += DokumentUserControlResource.Overall + pTodeleteItems.Length;
        }
        else
        {
            // Short selections list every name; an empty array gives only the start and closing
            // text.
            foreach(Dokument dokument in pTodeleteItems)
            {
                question += dokument.Name + "\n";
            }
        }

        question += "\nzu sperren? \n\nÄnderungen sind danach nicht mehr möglich!";

        return question;
    }

    /// <summary>
    /// Saves the layout for this control's own type, _controlType.
    /// </summary>
    internal void SaveLayout()
    {
        SaveLayout(_controlType);
    }

    /// <summary>
    /// Saves the user settings first and then the layout files. Any error goes to
    /// Common.HandleException and does not reach the caller.
    /// </summary>
    internal void SaveLayout(ControlType pControlType)
    {
        try
        {
            UserSettings.Save();
            SaveLayoutToFile(pControlType);

        }
        catch(Exception ex)
        {
            Common.HandleException(ex, true);
        }
    }

    /// <summary>
    /// Writes nothing unless the user setting SaveLayout is on. Each dock manager and the main grid
    /// get their own XML file, with a path built from the control type.
    /// </summary>
    private void SaveLayoutToFile(ControlType pControlType)
    {
        if(UserSettings.SaveLayout)
        {
            DokumentDockLayoutManager.SaveLayoutToXml
            (DokumentPageSettingsK.GetSettingsPath(pControlType));

            mainDataGrid.SaveLayoutToXml
            (DokumentGridSettingsK.GetSettingsPath(pControlType));

            dlKundeManager.SaveLayoutToXml
            (KundeStep1SettingsK.GetSettingsPath(pControlType));

            dlKundeManager2.SaveLayoutToXml
            (KundeStep1Settings2K.GetSettingsPath(pControlType));

            dlProduktManager.SaveLayoutToXml
            (ProduktStep2SettingsK.GetSettingsPath(pControlType));

            dlProduktManager2.SaveLayoutToXml
            (ProduktStep2Settings2K.GetSettingsPath(pControlType));

            dlTexteManager.SaveLayoutToXml
            (TexteStep3SettingsK.GetSettingsPath(pControlType));

            dlKommentar.SaveLayoutToXml
            (KommentarStep4SettingsK.GetSettingsPath(pControlType));
        }
    }

    /// <summary>
    /// Reads back the files that SaveLayoutToFile wrote, only when RestoreLayout is enabled. A
    /// missing file is skipped, so a layout that was never saved keeps its defaults. Errors are
    /// passed to Common.HandleException.
    /// </summary>
    private void RestoreLayout(ControlType pControlType)
    {
        try
        {
            if (UserSettings.RestoreLayout)
            {
                // The step selector's handler is unhooked while the layouts are applied, so
                // restoring does not count as the user picking a step. It is hooked back after all
                // files are read.
                dgSteps.SelectedItemChanged -= DgStepsSelectedItemChanged;

                if (File.Exists(DokumentPageSettingsK.GetSettingsPath(pControlType)))
                {
                    // Each restore is bracketed by two debug messages, so the log shows which file
                    // was being read if a restore fails.
                    SelteFen.Konfig.Common.Dbg("DokumentDockLayoutManager.RestoreLayoutFromXml 1");
                    DokumentDockLayoutManager.RestoreLayoutFromXml(DokumentPageSettingsK.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("DokumentDockLayoutManager.RestoreLayoutFromXml 2");
                }

                if (File.Exists(DokumentGridSettingsK.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("mainDataGrid.RestoreLayoutFromXml 1");

                    mainDataGrid.RestoreLayoutFromXml
                        (DokumentGridSettingsK.GetSettingsPath(pControlType));

                    SelteFen.Konfig.Common.Dbg("mainDataGrid.RestoreLayoutFromXml 2");
                }

                if (File.Exists(TexteStep3SettingsK.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlTexteManager.RestoreLayoutFromXml 1");

                    dlTexteManager.RestoreLayoutFromXml
                    (TexteStep3SettingsK.GetSettingsPath(pControlType));

                    SelteFen.Konfig.Common.Dbg("dlTexteManager.RestoreLayoutFromXml 2");
                }

                if (File.Exists(KundeStep1SettingsK.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlKundeManager.RestoreLayoutFromXml 1");
                    dlKundeManager.RestoreLayoutFromXml
                    (KundeStep1SettingsK.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("dlKundeManager.RestoreLayoutFromXml 2");
                }

                if (File.Exists(KundeStep1Settings2K.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlKundeManager2.RestoreLayoutFromXml 1");
                    dlKundeManager2.RestoreLayoutFromXml
                    (KundeStep1Settings2K.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("dlKundeManager2.RestoreLayoutFromXml 2");
                }

                if (File.Exists(ProduktStep2SettingsK.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlProduktManager.RestoreLayoutFromXml 1");
                    dlProduktManager.RestoreLayoutFromXml
                    (ProduktStep2SettingsK.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("dlProduktManager.RestoreLayoutFromXml 2");
                }

                if (File.Exists(ProduktStep2Settings2K.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlProduktManager2.RestoreLayoutFromXml 1");
                    dlProduktManager2.RestoreLayoutFromXml
                    (ProduktStep2Settings2K.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("dlProduktManager2.RestoreLayoutFromXml 2");
                }

                if (File.Exists(KommentarStep4SettingsK.GetSettingsPath(pControlType)))
                {
                    SelteFen.Konfig.Common.Dbg("dlKommentar.RestoreLayoutFromXml 1");
                    dlKommentar.RestoreLayoutFromXml
                    (KommentarStep4SettingsK.GetSettingsPath(pControlType));
                    SelteFen.Konfig.Common.Dbg("dlKommentar.RestoreLayoutFromXml 2");
                }

                dgSteps.SelectedItemChanged += DgStepsSelectedItemChanged;
            }
        }
        catch(Exception ex)
        {
            dgSteps.SelectedItemChanged -= DgStepsSelectedItemChanged;
            dgSteps.SelectedItemChanged += DgStepsSelectedItemChanged;
            Common.HandleException(ex, true);
        }
    }

    /// <summary>
    /// Runs when the date filter selection changes. It fills the from and to date editors, reloads
    /// all data and searches the current document type again.
    /// </summary>
    private async void DatumFilterSelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            ShowLoadingPanel();
            // The search handler is passed along, so the date editors can be set without it firing
            // once for each date.
            cbDatumFilter.ComputeDateValues(tbDatumVon, tbDatumBis, TbDatumSearchEditValueChanged);
            await AppData.RefreshAll();
            // Fetches documents of the current type, from the recycle bin when it is active.
            var t = await AppData.GetDokument(_currentDokumentTyp, IsRecycleBinActive, true, true);
            // The search reuses the current search text and the ID of the current document.
            await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, t, IsRecycleBinActive, true);
        }
        catch(Exception ex)
        {
            Common.HandleException(ex, true);
        }
        finally
        {
            // Always runs, even after an error, so the loading panel and any override cursor are
            // cleared.
            HideLoadingPanel();
            Mouse.OverrideCursor = null;
        }
    }

    private void KundeListBoxSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
    }

    /// <summary>
    /// Takes over the clicked customer through TakeKunde while a loading panel is shown.
    /// </summary>
    private async void KundeListBoxMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
    {
        try
        {
            // Goes on only when both event sources are FrameworkElements with different
            // DataContexts; a double-click where both share the same data does nothing.
            if(pE.OriginalSource is not FrameworkElement originalSource || pE.Source is not FrameworkElement source || source.DataContext == originalSource.DataContext)
            {
                return;
            }

            ShowLoadingPanel();

            await TakeKunde();
        }
        catch(Exception ex)
        {
            // Errors are logged through HandleException and also shown to the user in a message
            // box.
            Common.HandleException(ex, true);
            Common.ShowExceptionMessageBox(ex);
        }
        finally
        {
            // Hides the loading panel whether TakeKunde succeeds or fails.
            HideLoadingPanel();
        }
    }
}
#endregion
