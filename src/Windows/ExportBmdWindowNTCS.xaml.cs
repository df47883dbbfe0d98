/*
 * Shows bookings in the BMD NTCS layout (BmdExport.MakeNtcsItems) and exports the grid to a CSV file
 * the user picks (ExportBmdLayoutWindow).
 */
using SelteFen.Konfig.Export;

namespace SelteFen.Windows
{
   public partial class ExportBmdWindowNTCS
   {
      public ExportBmdWindowNTCS() : base("BMD-NTCS-Export", BmdExport.MakeNtcsItems, SelteFen.Import.WizardExportTarget.BMDExportNTCS)
      {
         InitializeComponent();
      }

      protected override DevExpress.Xpf.Grid.GridControl Grid => mainDataGrid;
   }
}
