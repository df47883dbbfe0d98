/*
 * Holds ReportDokument rows for DevExpress reports, with field captions taken from the ReportData
 * resources. The optional Kassenstand total is set by whoever fills the list; nothing in this
 * class computes it.
 */
namespace SelteFen.Reports.DataSources;

/// <summary>
///     ReportDataSource für Dokumente.
/// </summary>
internal class ReportDokumentDataSource : System.Collections.Generic.List<ReportDokument>,
                                          DevExpress.Data.IDisplayNameProvider
{
    /// <summary>
    /// Only the last accessor is looked up, so a path A.B is captioned by the entry for B or,
    /// without one, by B itself; an empty path gives null.
    /// </summary>
    public string GetFieldDisplayName (string[] pFieldAccessors)
    {
        return pFieldAccessors.Length > 0
                   ? new System.Resources.ResourceManager(typeof (ReportData)).GetString(pFieldAccessors[pFieldAccessors.Length - 1]) ??
                     pFieldAccessors[pFieldAccessors.Length - 1]
                   : null;
    }


    public string GetDataSourceDisplayName () { return AppDataSettings.Localization.AppSettings.Dokument; }

    /// <summary>
    ///     Summe aller Nettobeträge der Ausgaben-Einnahme-Rechnungen bzw. Umsatzsteuerzugabe.
    /// </summary>
    public System.Decimal? Kassenstand { get; set; }

    /// <summary>
    ///     Kunde des aktuellen Dokuments, wie zuletzt mit SetKundeAsync übergeben (null: keiner).
    /// </summary>
    public SelteFen.DAL.Kunde CurrentKunde { get; private set; }

    public System.Threading.Tasks.Task SetKundeAsync(SelteFen.DAL.Kunde pKunde)
    {
        CurrentKunde = pKunde;
        return System.Threading.Tasks.Task.FromResult(0);
    }
}
