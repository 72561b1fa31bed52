/*
 * Connects the step-controlled standard adjustment to the activity flow. Settings are created
 * lazily as the SELDEVEX standard settings, and the specification comes from the SELDEVEX
 * provider. The adjustment's waiting flag is reset after the specification loads, after Reset and
 * after Repeat. Continue and IsWaitingToContinue pass straight through to the adjustment.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Standard
{
    /// <summary>
    /// SELDEVEX standard adjustment activity that passes the operator's Continue requests to the
    /// step-controlled adjustment.
    /// </summary>
    public class StandardAdjustmentActivity : OemStandardAdjustmentBaseActivity
    {
        /// <summary>
        /// This is the same object handed to the base constructor. It is kept here typed as the
        /// step-control interface so that Continue, Initialize and IsWaitingToContinue can be
        /// reached.
        /// </summary>
        private readonly IStandardAdjustmentWithStepControl _standardAdjustment;

        public override StandardAdjustmentBaseSettings StandardSettings
        {
            // The settings are created on the first read and stored, so later reads return the
            // same instance.
            get { return ActivityAdjustmentSettings ?? (ActivityAdjustmentSettings = new SELDEVEX.Adjustment.Standard.StandardAdjustmentSettings()); }
        }

        /// <summary>
        /// True only when the specification has no reference weight of its own.
        /// </summary>
        public bool CanChangeReferenceWeight => StandardSettings.Specification.ReferenceWeight == null;

        public bool IsWaitingToContinue => _standardAdjustment.IsWaitingToContinue;

        public StandardAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IStandardAdjustmentWithStepControl adjustment,
        SELDEVEX.Specification.ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core)
            : base(balance, balanceModeManager, adjustment, testSpecificationProvider, recordService, builtInWeights, core)
        {
            _standardAdjustment = adjustment;
        }

        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException if the stored provider is not the SELDEVEX
            // type; the constructor accepts only that type.
            StandardSettings.Specification = await ((SELDEVEX.Specification.ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);

            _standardAdjustment.Initialize();
        }

        /// <summary>
        /// Because this method is async void, the caller gets control back at the first await and
        /// cannot wait for the step to finish.
        /// </summary>
        public async void Continue()
        {
            await _standardAdjustment.Continue();
        }

        public override void Reset()
        {
            base.Reset();
            // This runs after base.Reset, so the waiting flag is cleared once the base reset has
            // finished.
            _standardAdjustment.Initialize();
        }

        public override void Repeat()
        {
            base.Repeat();
            _standardAdjustment.Initialize();
        }
    }
}
