/*
 * Wraps the user-performed external sensitivity adjustment as an activity. The base activity runs
 * the adjustment, while this class owns the settings, fills in their specification and forwards
 * the step-control members. The waiting flag is read through from the adjustment and Continue is
 * passed on without an awaitable result. Initialization, reset and repeat each run their base
 * version before clearing the adjustment's flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Record;
using ExternalSensitivityAdjustmentSettings = PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser.ExternalSensitivityAdjustmentSettings;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustmentActivity : ExternalUserSensitivityAdjustmentBaseActivity
    {
        private readonly IExternalUserSensitivityAdjustmentWithStepControl _adjustment;

        /// <summary>
        /// Required: the constructor rejects null. It is exposed to derived classes.
        /// </summary>
        protected readonly IWeightProvider WeightProvider;

        #region Properties

        public override PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings
        {
            get
            {
                // Created on first read and stored in the base field, so every later read returns
                // that one instance.
                return _settings ?? (_settings = new ExternalSensitivityAdjustmentSettings());
            }
        }

        /// <summary>
        /// Checks if the adjustment is waiting for the user to perform the next step.
        /// </summary>
        public bool IsWaitingToContinue
        {
            // Read from the adjustment on every access.
            get { return _adjustment.IsWaitingToContinue; }
        }

        #endregion

        public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExternalUserSensitivityAdjustmentWithStepControl adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core, IWeightProvider weightProvider) : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
            // Only weightProvider is null-checked here; the other arguments go to the base
            // constructor.
            if (weightProvider == null)
            {
                throw new ArgumentNullException(nameof(weightProvider));
            }

            WeightProvider = weightProvider;
            _adjustment = adjustment;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // Runs after base initialization, so the flag is cleared last.
            _adjustment.Initialize();
        }

        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // Casts the provider field to this namespace's ITestSpecificationProvider, which
            // throws InvalidCastException for another type. The awaited result goes straight into
            // the lazily created settings.
            Settings.Specification = await ((ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);
        }

        public async void Continue()
        {
            // The method returns void, so the view model cannot await the step. Failures the
            // adjustment maps to ErrorId_8 end quietly; other exceptions do not come back to the
            // caller as a task.
            await _adjustment.Continue();
        }

        public override void Reset()
        {
            base.Reset();
            // Base reset first, then the waiting flag is cleared so a new run does not start as
            // waiting.
            _adjustment.Initialize();
        }

        public override void Repeat()
        {
            base.Repeat();
            // Same order as Reset: base first, then the waiting flag is cleared.
            _adjustment.Initialize();
        }
    }
}
