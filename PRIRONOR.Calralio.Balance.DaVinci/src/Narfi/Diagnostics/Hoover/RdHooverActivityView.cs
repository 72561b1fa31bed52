namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Diagnostics.Hoover
{
    /// <summary>
    /// The R&amp;D hoover screen of the balance base, for the Narfi balances' activity.
    /// </summary>
    public class RdHooverActivityView : PRIRONOR.Calralio.Balance.Diagnostics.Hoover.RdHooverActivityView
    {
    }
}
