/*
 * The service that ReportHelper.LoadReportDesigner registers on the report designer, under the
 * type ReportTypeService, before it opens a report.
 */
namespace SelteFen.Reports
{
    internal class ReportTypeService
    {
    }

    internal class ReportService : ReportTypeService
    {
    }
}
