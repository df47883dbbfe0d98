/*
 * Holds ProduktPositionHistorieViewItem rows as a report data source. Field captions come from the
 * ReportData resources, and the earliest and latest DokumentDatum form the date range that
 * IDateSource asks for.
 */
using System.Linq;

namespace SelteFen.Reports.DataSources;

/// <summary>
///     ReportDataSource für Positionen.
/// </summary>
[System.Serializable]
public class PositionDataSource : System.Collections.Generic.List<DAL.ViewItems.ProduktPositionHistorieViewItem>,
                                  IDateSource,
                                  DevExpress.Data.IDisplayNameProvider
{
    public PositionDataSource () { }


    /// <summary>
    /// Null entries are dropped, so GetMaxDate and GetMinDate never meet a null item; the input
    /// order is kept.
    /// </summary>
    public PositionDataSource (System.Collections.Generic.IEnumerable<DAL.ViewItems.ProduktPositionHistorieViewItem> pList)
    {
        foreach (DAL.ViewItems.ProduktPositionHistorieViewItem dokPos in pList)
        {
            if (dokPos != null)
            {
                Add(dokPos);
            }
        }
    }


    /// <summary>
    /// Only the last accessor is looked up, so a path A.B is captioned by the resource entry for B,
    /// or by B itself when that entry is missing.
    /// </summary>
    public string GetFieldDisplayName (string[] pFieldAccessors)
    {
        return pFieldAccessors.Length > 0
                   ? new System.Resources.ResourceManager(typeof (ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]) ??
                     pFieldAccessors[pFieldAccessors.Length - 1]
                   : null;
    }


    public string GetDataSourceDisplayName ()
    {
        return UserControls.Localization.DokumentUserControlResource.Position;
    }


    public System.DateTime? GetMaxDate ()
    {
        return this.Max(pX => pX.DokumentDatum);
    }


    public System.DateTime? GetMinDate ()
    {
        return this.Min(pX => pX.DokumentDatum);
    }
}
