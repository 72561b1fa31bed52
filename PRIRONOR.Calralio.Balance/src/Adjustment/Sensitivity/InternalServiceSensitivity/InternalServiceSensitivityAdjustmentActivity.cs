/*
 * Runs the internal-weight service sensitivity adjustment as an activity, adding a connection
 * check and a count of built-in weights. Initialization is refused unless the core is connected,
 * and only then does the base initialization run. RunAsync makes sure the balance is in the
 * required mode, then reads how many internal weights the balance has. That count is stored in
 * NumberOfInternalWeights before the base run starts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public class InternalServiceSensitivityAdjustmentActivity : SensitivityAdjustmentActivityBase
    {
        private readonly IBuiltInWeights _builtInWeights;
        private readonly ICore _core;

        /// <summary>
        /// Set in RunAsync once the mode is ensured; it stays 0 until then.
        /// </summary>
        public int NumberOfInternalWeights { get; private set; }

        public override string Name
        {
            get
            {
                return Text.InternalServiceSensitivityAdjustmentTitle;
            }
        }

        public InternalServiceSensitivityAdjustmentActivity(
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IIntServiceSensitivityAdjustment serviceSensitivityAdjustment,
            IRecordService recordService,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(balance, serviceSensitivityAdjustment, balanceModeManager, recordService)
        {
            if (builtInWeights == null)
            {
                throw new ArgumentNullException("builtInWeights");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _builtInWeights = builtInWeights;
            _core = core;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Requires the core to be connected to the balance; in any other state a connection
            // is required.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = SensitivityAdjustmentState.SettingsConfirmed;
            try
            {
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                // On a mode failure the state falls back to Activated. A cancellation is rethrown
                // without an error state, and every other failure marks the instrument busy.
                State = SensitivityAdjustmentState.Activated;
                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
            NumberOfInternalWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);
            await base.RunAsync(cancellationToken);
        }
    }
}
