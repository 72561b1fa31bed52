/*
 * Balance state that records, on each UpdateState call, whether the balance is an approved model,
 * and does so before running the base update. UpdateExclusionList relies on that flag. For an
 * approved model it clears the device info exclusion list and then excludes only the external user
 * sensitivity adjustment title. For any other model it leaves the list as it is.
 */
using System;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal {
    public class LAintCalBalanceState : MarcoPoloBalanceState {
        private readonly IBalance _balance;
        private readonly ICore _core;
        private bool isApproved;

        public LAintCalBalanceState(ICore core, IBalance balance, IRecordService recordService, IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore, ICompactBalance compactBalance, IBalanceStatistics balanceStatistics) : base(core, balance, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore, compactBalance, balanceStatistics) {
            _balance = balance;
            _core = core;
        }

        public override async System.Threading.Tasks.Task UpdateState(System.Threading.CancellationToken cancellationToken) {
            // Until the first UpdateState call the flag is false, so no exclusions are changed.
            isApproved = await _balance.IsApprovedModel(cancellationToken);
            await base.UpdateState(cancellationToken);
        }

        protected override void UpdateExclusionList(System.Threading.CancellationToken cancellationToken) {
            if (isApproved) {
                // isocal
                _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                _core.Context.DeviceInfoExclusionList.AddExclusion(Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle);
            }
        }
    }
}
