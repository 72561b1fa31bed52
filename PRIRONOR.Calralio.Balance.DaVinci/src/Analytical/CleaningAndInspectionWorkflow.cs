namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
    /// <summary>
    /// The cleaning and inspection of these balances includes the test of their draft shield doors
    /// (left out when the terminal has no door keys).
    /// </summary>
    public class CleaningAndInspectionWorkflow : CleaningAndInspectionWithDoorsWorkflow
    {
        public CleaningAndInspectionWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo, ICore core)
            : base(activityFactory, balanceInfo, core)
        {
        }
    }
}
