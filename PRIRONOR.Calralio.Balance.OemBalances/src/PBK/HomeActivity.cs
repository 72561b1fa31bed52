/*
 * Home activity for PBK balances that reads the load cell material number before the base
 * initialization. For an eight-character number starting with "30301", it replaces the device info
 * exclusion list with the firmware update entry alone. AddMoreExclusionAsync is a hook for
 * subclasses that runs after this check and before the base initialization.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
{
    public class HomeActivity : OemBalances.HomeActivity
    {
        protected static readonly ILogger Logger = new Logger();

        private IBalance _balance;

        public HomeActivity(ICore core, IBalance balance, OemBalanceState balanceState) : base(core, balanceState)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            _balance = balance;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // get load cell material number
            var loadCellMaterialNumber = string.Empty;
            // A failed read is only logged. The number then stays empty, fails the length check,
            // and the exclusion list is left as it was.
            try
            {
                loadCellMaterialNumber = await _balance.GetLoadCellMaterialNumberAsync(cancellationToken);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            // disable firmware update for load cells with material number 30301xxx
            if (loadCellMaterialNumber.Length == 8 && loadCellMaterialNumber.StartsWith("30301"))
            {
                // Clearing first drops any earlier exclusions. For example, "30301123" leaves only
                // the firmware update title excluded, while the seven-character "3030112" changes
                // nothing.
                Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                Core.Context.DeviceInfoExclusionList.AddExclusion(Text.FirmwareUpdateTitle);
            }

            await AddMoreExclusionAsync();
            await base.OnInitializeAsync(cancellationToken);
        }

        protected virtual async Task AddMoreExclusionAsync()
        {
            // The default adds nothing and completes at once.
            await Task.FromResult(0);
        }
    }
}
