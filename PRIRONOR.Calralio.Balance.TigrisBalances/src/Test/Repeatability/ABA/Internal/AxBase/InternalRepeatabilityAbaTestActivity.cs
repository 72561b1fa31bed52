/*
 * Runs the internal ABA repeatability test for this balance family. It reuses all of the base
 * activity's behaviour except switching the balance mode. The constructor forwards its
 * dependencies to the base constructor, passing null as the final base argument. It then rejects a
 * null balanceInfo or builtInWeights.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase
{
    public class InternalRepeatabilityAbaTestActivity : InternalRepeatabilityAbaBaseTestActivity
    {
        private readonly IBalanceInfo _balanceInfo;
        private readonly IBuiltInWeights _builtInWeights;

        public InternalRepeatabilityAbaTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights) : base(recordService,
            balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider, builtInWeights, null)
        {
            // These null checks run only after the base constructor has already received the same
            // values.
            if (balanceInfo == null)
                throw new ArgumentNullException(nameof(balanceInfo));
            _balanceInfo = balanceInfo;
            if (builtInWeights == null)
                throw new ArgumentNullException(nameof(builtInWeights));
            _builtInWeights = builtInWeights;
        }

        /// <summary>
        /// Ensures the balance is in User mode before the test continues. The callback sets the
        /// next state to PreloadInit when the manager reports Ok, and to CriticalPart for any other
        /// reported state.
        /// </summary>
        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(Core, BalanceMode.User, state =>
            {
                State = state == BalanceModeManagerState.Ok
                    ? RepeatabilityState.PreloadInit
                    : RepeatabilityState.CriticalPart;
            }, cancellationToken);
        }
    }
}
