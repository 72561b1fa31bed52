/*
 * Adapts the linearity adjustment activity to a step-controlled adjustment. Its overridden hooks
 * load the linearity adjustment specification, take the test weight unit and reference weight from
 * it, and set the adjustment's definition unit from the balance. It exposes the adjustment's
 * waiting flag and a Continue call for the view model, and it clears that flag on initialize,
 * reset and repeat.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Linearity
{
    public class LinearityAdjustmentActivity : LinearityBaseAdjustmentActivity
    {
        /// <summary>
        /// This is the same object passed to the base constructor, kept under the step-control
        /// interface so its Continue and IsWaitingToContinue can be reached.
        /// </summary>
        private readonly ILinearityAdjustmentWithStepControl _linearityAdjustment;

        public bool IsWaitingToContinue => _linearityAdjustment.IsWaitingToContinue;

        public LinearityAdjustmentActivity(ILinearityAdjustmentWithStepControl adjustment,
            ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core,
            IBalanceModeManager balanceModeManager, Calralio.Record.IRecordService recordService, IBalance balance, IEventNotifier eventNotifier)
            : base(adjustment,
                testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
            _linearityAdjustment = adjustment;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // If reading the definition unit throws for any reason, the unit falls back to
                // grams and the error is only logged, so initialization goes on.
                _linearityAdjustment.DefinitionUnit = await Balance.GetDefinitionUnitAsync(cancellationToken);
                
            }
            catch (System.Exception e)
            {
                _linearityAdjustment.DefinitionUnit = Weighing.Unit.g;
                Logger.Error(e.Message);

            }
            
            // Clears any pause flag left over from an earlier run.
            _linearityAdjustment.Initialize();
        }

        protected override Task OnInitializeGetTestWeightUnitAsync(CancellationToken cancellationToken)
        {
            // Reads the unit from the loaded specification, so Settings.Specification must already
            // be set when this hook runs.
            TestWeightUnit = Settings.Specification.Unit;

            return Task.FromResult(0);
        }

        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The explicit cast to the SELDEVEX provider interface throws InvalidCastException if
            // the injected provider does not implement it.
            Settings.Specification = await ((ITestSpecificationProvider)TestSpecificationProvider).GetLinearityAdjustmentSpecification(cancellationToken);
        }

        protected override void SetAdjustmentReferenceWeight()
        {
            _linearityAdjustment.ReferenceWeight = Settings.Specification.ReferenceWeight;
        }

        /// <summary>
        /// As an async void method, the caller does not wait for the resume to finish.
        /// </summary>
        public async void Continue()
        {
            await _linearityAdjustment.Continue();
        }

        public override void Reset()
        {
            base.Reset();
            // Reset and Repeat both clear the pause flag after the base logic, so the next run
            // does not begin in the waiting state.
            _linearityAdjustment.Initialize();
        }

        public override void Repeat()
        {
            base.Repeat();
            _linearityAdjustment.Initialize();
        }
    }
}
