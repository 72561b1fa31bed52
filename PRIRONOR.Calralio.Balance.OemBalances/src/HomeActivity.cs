/*
 * Extends the home activity by starting the balance display tool before the base initialization
 * runs. A failure to start the tool is ignored, so the home activity still initializes. The core
 * and the OEM balance state are kept for subclasses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Home;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class HomeActivity : Calralio.Balance.Home.HomeActivity
    {
        private readonly ICore _core;

        protected ICore Core => _core;

        public OemBalanceState OemBalanceState { get; protected set; }

        public HomeActivity(ICore core, OemBalanceState balanceState)
            : base(core, balanceState)
        {
            _core = core;
            OemBalanceState = balanceState;
        }

        // Do the same as base class + the additional things below
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The tool is identified by the full type name of the BalanceDisplay tool.
                await _core.StartToolAsync(typeof(Tools.BalanceDisplay).FullName);
            }
            catch (Exception)
            {
            }
            // Base initialization runs after the tool start, whether or not that start succeeded.
            await base.OnInitializeAsync(cancellationToken);
        }
    }
}
