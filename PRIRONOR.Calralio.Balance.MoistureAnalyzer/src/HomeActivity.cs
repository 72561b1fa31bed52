/*
 * Home activity that, on cancel, records whether the moisture analyzer is leaving service mode,
 * then runs the base cancel handling.
 */
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class HomeActivity : PRIRONOR.Calralio.Balance.Home.HomeActivity
{
    public MoistureAnalyzerBalanceState MoistureAnalyzerBalanceState { get; }

    public HomeActivity(ICore core, MoistureAnalyzerBalanceState balanceState) : base(core, balanceState)
    {
        MoistureAnalyzerBalanceState = balanceState;
    }

    protected override async Task OnCancelAsync()
    {
        // True only when the balance is in Service mode and a mode switch is in progress.
        // Otherwise the flag is reset to false, so every cancel overwrites the earlier value.
        MoistureAnalyzerBalanceState.IsExitingServiceMode = MoistureAnalyzerBalanceState.BalanceMode
                                                            == BalanceMode.Service &&
                                                            MoistureAnalyzerBalanceState
                                                                .IsModeSwitching;

        await base.OnCancelAsync();
    }
}
