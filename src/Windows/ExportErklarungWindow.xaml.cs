/*
 * Builds an EU recapitulative statement from bookings. DataBind keeps only bookings whose GKonto
 * is in the configured EU zero-rate revenue account list. Refresh then groups them by Uid into one
 * ExportSEItem per VAT ID with the floored net sum and shows these rows in the grid. The two
 * export buttons write the same rows, either as text lines or, through
 * MapBuchungenToErklarungObject and ExportToXml, as a BMFZusammenfassende012020 XML file, so
 * DataBind must run before either export.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelteFen.Windows;

/// <summary>
///     Interaction logic for ExportErklarungWindow.xaml
/// </summary>
public partial class ExportErklarungWindow : DevExpress.Xpf.Core.DXWindow
{
    public ExportErklarungWindow () { InitializeComponent(); }


    /// <summary>
    ///     Bindet die Daten an die Grids.
    /// </summary>
    /// <param name="pObjectList">Übergebene Objektliste</param>
    internal void DataBind (System.Collections.Generic.IList<DAL.Buchung> pObjectList)
    {
        // Replaces the stored bookings with the filtered ones; a booking whose GKonto is not in
        // the list never reaches the grid or either export.
        _buchungen = pObjectList
                     .Where(x => AppDataSettings.AppSettings.KontenplanErtragskontoEu0ProzentList.Contains(x.GKonto))
                     .ToList();
        Refresh();
    }


    private void Refresh ()
    {
        // GroupBy keeps the order of first appearance and compares keys case-sensitively, so
        // "atu1" and "ATU1" become two rows; bookings with a null Uid form a group of their own.
        List<IGrouping<string, DAL.Buchung>?> outerList = _buchungen.GroupBy(x => x.Uid).ToList();
        foreach (IGrouping<string, DAL.Buchung>? innerlist in outerList)
        {
            // Groups with a null, empty or whitespace Uid get no row, so their amounts appear in
            // neither export.
            if (!string.IsNullOrWhiteSpace(innerlist?.Key))
            {
                // Net amounts are summed with nulls skipped and then floored: 100.60 and 50.75
                // give 151.35, stored as 151, while a sum of -10.20 becomes -11.
                var exportItem = new ExportSEItem
                                 {
                                     UID_MS  = innerlist.Key,
                                     SUM_BGL = Math.Floor(innerlist.ToList().Sum(x => x.Netto) ?? 0)
                                 };
                // Rows are appended to _exportItems, which is not cleared here, so each further
                // Refresh adds another set of rows for the same bookings.
                _exportItems.Add(exportItem);
            }
        }

        // The grid is given the list itself; List raises no change notifications, so later changes
        // appear only when ItemsSource is set again.
        mainDataGrid.ItemsSource = _exportItems;
    }


    private void BtnExitClick (object pSender, System.Windows.RoutedEventArgs pE)
    {
        // Settings are saved on close as well as before each export; setting DialogResult closes
        // the window and requires that it was opened with ShowDialog.
        AppDataSettings.AppSettings.Save();
        DialogResult = true;
    }


    private void BtnExportClick (object pSender, System.Windows.RoutedEventArgs pE)
    {
        try
        {
            AppDataSettings.AppSettings.Save();
            var dialog = new System.Windows.Forms.SaveFileDialog
                         {
                             FileName = Konfig.Helpers.GetFileNameDate("BMF-ZF-Export"),
                             Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
                             Filter   = "XML |*.xml"
                         };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The period runs from the earliest to the latest Datum of all filtered bookings,
                // including those with a blank Uid that have no row.
                BMFZusammenfassende012020.ERKLAERUNGS_UEBERMITTLUNG erklaerungsUebermittlung =
                    MapBuchungenToErklarungObject(AppDataSettings.AppSettings.MandantSteuernummer,
                                                  _buchungen.Min(x => x.Datum),
                                                  _buchungen.Max(x => x.Datum));
                ExportToXml(dialog.FileName, erklaerungsUebermittlung);
                System.Diagnostics.Process.Start(dialog.FileName);
            }
        }
        catch (System.Exception ex)
        {
            // Any failure, from the dialog through mapping, serialization or opening the file,
            // goes to the shared exception handler and the window stays open.
            Konfig.Common.HandleException(ex);
        }
    }


    private void BtnExportTextClick (object pSender, System.Windows.RoutedEventArgs pE)
    {
        try
        {
            AppDataSettings.AppSettings.Save();
            var dialog = new System.Windows.Forms.SaveFileDialog
                         {
                             FileName = Konfig.Helpers.GetFileNameDate("BMF-ZF-Text"),
                             Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
                             Filter   = "TXT |*.txt"
                         };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Overwrites any existing file and writes in the system's default ANSI code page.
                using (var writer = new System.IO.StreamWriter(dialog.FileName, false, System.Text.Encoding.Default))
                {
                    foreach (ExportSEItem exportSEItem in _exportItems)
                    {
                        // One line per row, the UID, a space and the sum, e.g. "<UID> 151"; the
                        // sum is formatted in the current culture but has no fraction after
                        // flooring.
                        writer.WriteLine(exportSEItem.UID_MS + " " + exportSEItem.SUM_BGL);
                    }
                }

                System.Diagnostics.Process.Start(dialog.FileName);
            }
        }
        catch (System.Exception ex)
        {
            Konfig.Common.HandleException(ex);
        }
    }


    private System.Collections.Generic.IList<DAL.Buchung>                _buchungen             = new System.Collections.Generic.List<DAL.Buchung>();
    /// <summary>
    /// One row per distinct non-blank Uid, shared by the grid, the text export and the XML mapping,
    /// in that same order.
    /// </summary>
    private System.Collections.Generic.List<ExportSEItem> _exportItems = new System.Collections.Generic.List<ExportSEItem>();

    private BMFZusammenfassende012020.ERKLAERUNGS_UEBERMITTLUNG MapBuchungenToErklarungObject (
        string               pMandantSteuernummer,
        System.Nullable<System.DateTime> pVon,
        System.Nullable<System.DateTime> pBis)
    {
        var erklaerung = new BMFZusammenfassende012020.ERKLAERUNGS_UEBERMITTLUNG();

        // The creation date is today at midnight and the creation time has whole seconds;
        // DateTime.Now is read separately for each part.
        erklaerung.INFO_DATEN = new BMFZusammenfassende012020.INFO_DATEN
                                {
                                    DATUM_ERSTELLUNG = new BMFZusammenfassende012020.DATUM_ERSTELLUNG
                                                       {
                                                           Value = new System.DateTime(System.DateTime.Now.Year,
                                                                    System.DateTime.Now.Month,
                                                                    System.DateTime.Now.Day),
                                                           type = BMFZusammenfassende012020.datumtype.datum
                                                       },
                                    UHRZEIT_ERSTELLUNG = new BMFZusammenfassende012020.UHRZEIT_ERSTELLUNG
                                                         {
                                                             Value = new System.DateTime(System.DateTime.Now.Year,
                                                                      System.DateTime.Now.Month,
                                                                      System.DateTime.Now.Day,
                                                                      System.DateTime.Now.Hour,
                                                                      System.DateTime.Now.Minute,
                                                                      System.DateTime.Now.Second),
                                                             type = BMFZusammenfassende012020.uhrzeittype.uhrzeit
                                                         },
                                    ANZAHL_ERKLAERUNGEN         = "1",
                                    IDENTIFIKATIONSBEGRIFF      = pMandantSteuernummer,
                                    ART_IDENTIFIKATIONSBEGRIFF  = BMFZusammenfassende012020.ART_IDENTIFIKATIONSBEGRIFF.FASTNR,
                                    PAKET_NR                    = "1"
                                };

        // ANZAHL_ERKLAERUNGEN is "1" because exactly one ERKLAERUNG is attached below, and the
        // client tax number serves both as the identification and as FASTNR.
        BMFZusammenfassende012020.ERKLAERUNG einzelErklaerung = new BMFZusammenfassende012020.ERKLAERUNG();
        einzelErklaerung.ALLGEMEINE_DATEN =
            new BMFZusammenfassende012020.ALLGEMEINE_DATEN
            {
                ANBRINGEN  = BMFZusammenfassende012020.ANBRINGEN.U13,
                FASTNR     = pMandantSteuernummer,
                KUNDENINFO = "SelteFen: " + System.DateTime.Now.ToString("G")
            };

        // A missing bound leaves ZRVON or ZRBIS unset. A first booking in January and a last
        // booking in March give values ending in -01 and -03.
        if (pVon.HasValue)
        {
            einzelErklaerung.ALLGEMEINE_DATEN.ZRVON = new BMFZusammenfassende012020.ZRVON
                                                      {
                                                          Value = pVon.Value.ToString("yyyy-MM"),
                                                          type  = BMFZusammenfassende012020.jahrmonattype.jahrmonat
                                                      };
        }

        if (pBis.HasValue)
        {
            einzelErklaerung.ALLGEMEINE_DATEN.ZRBIS = new BMFZusammenfassende012020.ZRBIS
                                                      {
                                                          Value = pBis.Value.ToString("yyyy-MM"),
                                                          type  = BMFZusammenfassende012020.jahrmonattype.jahrmonat
                                                      };
        }


        System.Collections.Generic.List<BMFZusammenfassende012020.ZM> zmList =
            new System.Collections.Generic.List<BMFZusammenfassende012020.ZM>();
        foreach (ExportSEItem exportItem in _exportItems)
        {
            // SUM_BGL is already floored, so the invariant-culture string is a whole number
            // without a decimal point, e.g. "151".
            decimal rounded = exportItem.SUM_BGL;
            var zm = new BMFZusammenfassende012020.ZM
                     {
                         UID_MS = exportItem.UID_MS,
                         SUM_BGL = new BMFZusammenfassende012020.SUM_BGL
                                   {
                                       Value = rounded.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                       type  = BMFZusammenfassende012020.kztype.kz
                                   }
                     };
            zmList.Add(zm);
        }

        einzelErklaerung.ZM = zmList.ToArray();

        erklaerung.ERKLAERUNG = new[]
                                {
                                    einzelErklaerung
                                };
        return erklaerung;
    }


    private void ExportToXml (string pFilePath, BMFZusammenfassende012020.ERKLAERUNGS_UEBERMITTLUNG export)
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof (BMFZusammenfassende012020.ERKLAERUNGS_UEBERMITTLUNG));

        // Serialize to a file
        using (var writer = new System.IO.StreamWriter(pFilePath))
        {
            // The StreamWriter overwrites the file and writes UTF-8, and XmlSerializer adds the
            // XML declaration.
            serializer.Serialize(writer, export);
        }
    }
}

/// <summary>
/// UID_MS and SUM_BGL match the FieldName values of the grid columns, so renaming either property
/// empties its column.
/// </summary>
internal class ExportSEItem
{
    public string UID_MS { get; set; }
    public decimal SUM_BGL { get; set; }
}
