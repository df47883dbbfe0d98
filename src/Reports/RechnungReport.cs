/*
 * The built-in invoice report that ReportHelper.ReadReport returns when a template cannot be read.
 * Its layout is the report engine's (the renderer stand-in); through IReportSetData it takes the
 * header, footer and sender texts and the logo for the document type, and its caller sets the data
 * source as for a report read from a template.
 */
using System.Drawing;
using DevExpress.XtraReports.UI;
using SelteFen.Konfig;
using SelteFen.Reports.DataSources;

namespace SelteFen.Reports
{
    public class RechnungReport : XtraReport, IReportSetData
    {
        /// <summary>
        /// The logo for the document type last passed to SetData.
        /// </summary>
        public Image Logo { get; private set; }

        /// <summary>
        /// Sets the text parameters and the logo; Rechnung2 to Rechnung10 take their numbered
        /// settings, every other type the base ones.
        /// </summary>
        public void SetData(DAL.Dokument pDokument, DokumentTyp? pDokumentTyp)
        {
            ReportHelper.SetParameters(Parameters, pDokumentTyp);
            Logo = ReportHelper.SetImage(pDokumentTyp);
        }
    }
}
