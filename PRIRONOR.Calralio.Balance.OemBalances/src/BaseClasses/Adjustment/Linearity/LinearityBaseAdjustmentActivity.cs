namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System;
    using System.Threading;
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// The base Oem (High Resolution) implementation of a linearity adjustment.
    /// </summary>
    public abstract class LinearityBaseAdjustmentActivity : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LinearityBase2AdjustmentActivity
    {
        /// <summary>
        /// The settings object is owned by this activity and lives as long as it does.
        /// </summary>
        private readonly LinearityAdjustmentSettings _settings = new LinearityAdjustmentSettings();

        /// <summary>
        /// Gets the linearity adjustment settings.
        /// </summary>
        public ILinearityAdjustmentSettings Settings
        {
            get
            {
                return this._settings;
            }
        }

        /// <summary>
        /// The on initialize async.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected override async System.Threading.Tasks.Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The specification must be loaded before the base initialisation, which calls
            // OnInitializeGetTestWeightUnitAsync and reads Specification.Unit.
            await this.OnInitializeSpecificationAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Called on init to read/calculate specification
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected virtual async System.Threading.Tasks.Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            this._settings.Specification = await this.TestSpecificationProvider.GetLinearitySpecification(cancellationToken);
        }

        /// <summary>
        /// The on initialize get test weight unit async.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected override System.Threading.Tasks.Task OnInitializeGetTestWeightUnitAsync(CancellationToken cancellationToken)
        {
            // The test weight unit always follows the specification's unit.
            this.TestWeightUnit = this._settings.Specification.Unit;
            return System.Threading.Tasks.Task.FromResult(0);
        }

        /// <summary>
        /// The run async.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected override async System.Threading.Tasks.Task RunAsync(CancellationToken cancellationToken)
        {
            // The reference weight is set just before each run, so changes to the specification
            // are picked up. Note that it uses MaxCapacity, not the settings' ReferenceWeight.
            this.SetAdjustmentReferenceWeight();
            await base.RunAsync(cancellationToken);
        }

        /// <summary>
        /// Set the reference weight on the adjustment.
        /// </summary>
        protected virtual void SetAdjustmentReferenceWeight()
        {
            ((ILinearityBaseAdjustment)this.Adjustment).ReferenceWeight = this._settings.Specification.MaxCapacity;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearityBaseAdjustmentActivity"/> class.
        /// </summary>
        /// <param name="adjustment">
        /// The linearity Base Adjustment (the Ac).
        /// </param>
        /// <param name="testSpecificationProvider">
        /// The test Specification Provider.
        /// </param>
        /// <param name="builtInWeights">
        /// The built-in weights.
        /// </param>
        /// <param name="core">
        /// The core.
        /// </param>
        /// <param name="balanceModeManager">
        /// The balance Mode Manager.
        /// </param>
        /// <param name="recordService">
        /// The record Service.
        /// </param>
        /// <param name="balance">
        /// Contract for access to balance
        /// </param>
        /// <param name="eventNotifier">
        /// Event notifier
        /// </param>
        public LinearityBaseAdjustmentActivity(ILinearityBaseAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, IRecordService recordService, IBalance balance, IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }
    }
}
