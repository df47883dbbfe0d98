/*
 * Shows bookings in the ten-column BMD layout (BmdExport.MakeBmd2Items) and writes them to a CSV
 * file the user picks (ExportBmdLayoutWindow).
 */
using SelteFen.Konfig.Export;

namespace SelteFen.Windows
{
   public partial class ExportBmdWindow2
   {
      public ExportBmdWindow2() : base("BMD-Export", BmdExport.MakeBmd2Items, BmdExport.WriteBmd2)
      {
         InitializeComponent();
      }
   }
}
