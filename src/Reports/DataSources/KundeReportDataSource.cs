/*
 * Holds Kunde rows as a DevExpress report data source. Each field caption is the ReportData
 * resource entry named after the last accessor in the path, or that name itself if there is no
 * entry, and an empty path gives null.
 */
namespace SelteFen.Reports.DataSources;

/// <summary>
///     ReportDataSource für Kunden.
/// </summary>
[System.Serializable]
public class KundeReportDataSource : System.Collections.Generic.List<DAL.Kunde>,
                                     DevExpress.Data.IDisplayNameProvider
{
    public string GetFieldDisplayName (string[] pFieldAccessors)
    {
        return pFieldAccessors.Length > 0
                   ? new System.Resources.ResourceManager(typeof (ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]) ??
                     pFieldAccessors[pFieldAccessors.Length - 1]
                   : null;
    }


    public string GetDataSourceDisplayName () { return ReportData.Kunde; }
}
