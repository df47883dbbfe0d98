/*
 * Shows bookings in the BMD NTCS layout (BmdExport.MakeNtcsItems) and writes them to a CSV file
 * the user picks (ExportBmdLayoutWindow).
 */
using SelteFen.Konfig.Export;

namespace SelteFen.Windows
{
   public partial class ExportBmdWindowNTCS
   {
      public ExportBmdWindowNTCS() : base("BMD-NTCS-Export", BmdExport.MakeNtcsItems, BmdExport.WriteNtcs)
      {
         InitializeComponent();
      }
   }
}
