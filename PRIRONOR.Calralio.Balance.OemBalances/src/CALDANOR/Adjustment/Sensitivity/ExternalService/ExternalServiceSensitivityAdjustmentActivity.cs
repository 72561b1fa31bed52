/*
 * Wraps the step-controlled external-service sensitivity adjustment as an activity. The base
 * activity drives the run, while this class supplies the settings object, loads the sensitivity
 * adjustment specification into it and forwards Continue and the waiting flag to the adjustment.
 * Initialization, reset and repeat each run their base version first and then call Initialize on
 * the adjustment, so a leftover pending step is cleared after the base has done its work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using ExternalSensitivityAdjustmentSettings = PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService.ExternalSensitivityAdjustmentSettings;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustmentActivity : ExternalServiceSensitivityBaseAdjustmentActivity
    {
        #region Data

        /// <summary>
        /// The same object passed to the base constructor, kept here under the step-control
        /// interface for Continue, Initialize and the waiting flag.
        /// </summary>
        private readonly IExternalServiceSensitivityAdjustmentWithStepControl _adjustment;

        #endregion Data

        #region Properties

        /// <summary>
        /// Checks if the adjustment is waiting for the user to perform the next step.
        /// </summary>
        public bool IsWaitingToContinue
        {
            // Read from the adjustment on every access; nothing is cached here.
            get { return _adjustment.IsWaitingToContinue; }
        }

        public override PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings
            Settings
        {
            get
            {
                // Creates the settings on first read and stores them in the base field, so later
                // reads, including the Specification assignment, share one instance.
                return _settings ?? (_settings = new ExternalSensitivityAdjustmentSettings());
            }
        }

        #endregion Properties

        public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, IExternalServiceSensitivityAdjustmentWithStepControl adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) 
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
            _adjustment = adjustment;
        }

        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The provider field is cast to this namespace's ITestSpecificationProvider; a
            // provider of another type makes the cast throw InvalidCastException.
            var specification = await ((ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);

            // Settings creates the object when needed, so the assignment always has a target.
            Settings.Specification = specification;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // Runs only after base initialization has completed.
            _adjustment.Initialize();
        }

        public async void Continue()
        {
            // The method returns void, so callers such as a view model cannot await the step or
            // receive its exceptions as a task.
            await _adjustment.Continue();
        }

        /// <inheritdoc />
        public override void Reset()
        {
            base.Reset();
            // Base reset first, then the waiting flag is cleared so a pending step from the last
            // run is not carried over.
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
