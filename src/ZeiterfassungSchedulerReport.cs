/*
 * The print report of the time-tracking scheduler: the scheduler's print adapter assigns it the
 * appointments of the visible date range (SchedulerPrintAdapter.AssignToReport), and PrintHelper
 * shows its preview. Its layout is the report engine's (the renderer stand-in).
 */
using DevExpress.XtraReports.UI;

namespace SelteFen
{
    public class ZeiterfassungSchedulerReport : XtraReport
    {
    }
}
