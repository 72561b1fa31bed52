namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.HomeActivity
{
    /// <summary>
    /// Adds nothing to the base view model; it exists so that this activity type resolves to its own view model.
    /// </summary>
    public class HomeActivityViewModel : PRIRONOR.Calralio.Balance.MoistureAnalyzer.HomeActivityViewModel
    {
        public HomeActivityViewModel(HomeActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
