/*
 * Code-behind for a home screen view that only loads its markup.
 */
namespace PRIRONOR.Calralio.Ana.DeReExcellence.Home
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
