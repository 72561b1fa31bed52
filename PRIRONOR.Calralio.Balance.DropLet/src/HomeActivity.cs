/*
 * Home screen activity for the DropLet balance. Initialization starts the balance display tool
 * before the base initialization runs. Activation waits half a second after the base activation
 * and then reports IsActivated. FormatEarom sends the page list from the shared
 * DropLetBalanceState back to the balance for formatting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Home;
using PRIRONOR.Calralio.Balance.Tools;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public class HomeActivity : Home.HomeActivity
    {
        private readonly ICore _core;
        private readonly ICompactBalance _compactBalance;

        public override string Name => "";

        public bool IsActivated { get; set; }

        public DropLetBalanceState DropLetBalanceState { get; }

        /// <exclude />
        public HomeActivity(ICore core, DropLetBalanceState balanceState, ICompactBalance compactBalance) : base(core, balanceState)
        {
            _core = core;
            _compactBalance = compactBalance;
            DropLetBalanceState = balanceState;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A failure to start the display tool is ignored, so the base initialization still
                // runs.
                await _core.StartToolAsync(typeof(BalanceDisplay).FullName);
            }

            catch (Exception){ }
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);

            // If the token is cancelled during the 500 ms wait, the delay throws and IsActivated
            // is not set.
            await Task.Delay(500, cancellationToken);

            IsActivated = true;
            RaisePropertyChanged(nameof(IsActivated));
        }

        public async Task FormatEarom()
        {
            try
            {
                // Uses the PageValues from the last UpdateState, so the balance state must have
                // been updated first; any exception from the call ends here.
                await _compactBalance.FormatCorruptEaromPages(DropLetBalanceState.PageValues, CancellationTokenSource.Token);
            }
            catch (Exception)
            {

            }
        }
    }
}
