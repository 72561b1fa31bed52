/*
 * Code-behind for the pH meter home view; it only loads its markup.
 */
namespace PRIRONOR.Calralio.Ana.pHMeter.Home
{
   using PRIRONOR.Calralio.Style.Controls;

   public partial class HomeActivityView : ActivityView
   {
      public HomeActivityView()
      {
         this.InitializeComponent();
      }
   }
}
