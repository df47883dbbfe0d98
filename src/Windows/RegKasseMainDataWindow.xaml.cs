/*
 * Window that hosts the cash-register master-data control; its title comes from the localized
 * resources and is set in the constructor.
 */
using DevExpress.Xpf.Core;

namespace SelteFen.Windows
{
   /// <summary>
   /// Interaction logic for RegKasseMainDataWindow.xaml
   /// </summary>
   public partial class RegKasseMainDataWindow :DXWindow
   {
      public RegKasseMainDataWindow()
      {
         this.Title = UserControls.Localization.KassaUserControlResource.RegisterkasseHauptdatenRegistrieren;
         this.InitializeComponent();
      }
   }
}
