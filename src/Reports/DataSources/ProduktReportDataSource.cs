/*
 * Holds Produkt rows as a DevExpress report data source. Field captions come from the ReportData
 * resource entry named after the last accessor in the path, or that name itself, and the list is
 * captioned with the localized product label.
 */
namespace SelteFen.Reports.DataSources;

/// <summary>
///     ReportDataSource für Produkte.
/// </summary>
[System.Serializable]
internal class ProduktReportDataSource : System.Collections.Generic.List<DAL.Produkt>, DevExpress.Data.IDisplayNameProvider
{
    public string GetFieldDisplayName (string[] pFieldAccessors)
    {
        return pFieldAccessors.Length > 0
                   ? new System.Resources.ResourceManager(typeof (ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]) ??
                     pFieldAccessors[pFieldAccessors.Length - 1]
                   : null;
    }


    public string GetDataSourceDisplayName () { return AppDataSettings.Localization.AppSettings.Product; }
}
