namespace PRIRONOR.Calralio.Ana.DeReExcellence.Home
{
   /// <summary>
   /// The view model of this family's home screen: that of the LARS instruments.
   /// </summary>
   public class HomeActivityViewModel : Ana.Home.HomeActivityViewModel
   {
      public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager)
         : base(activity, core, mediaManager)
      {
      }
   }
}
