/*
 * One booking as a row of a report data source (ReportAusgaben of the expense screen); the report
 * reaches the booking's fields through Buchung.
 */
using SelteFen.DAL;

namespace SelteFen.Reports.DataSources;

public class BuchungReportViewModel
{
    public BuchungReportViewModel(Buchung pBuchung)
    {
        Buchung = pBuchung;
    }

    public Buchung Buchung { get; }
}
