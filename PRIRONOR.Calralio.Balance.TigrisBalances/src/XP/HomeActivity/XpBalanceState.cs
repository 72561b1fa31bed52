/*
 * Extends the Tigris balance state for XP balances by checking the inclination state before the
 * shared state update runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity
{
	public class XpBalanceState : TigrisBalanceState
	{
		public XpBalanceState(ICore core, IBalance balance, IBalanceStatistics balanceStatistics, IRecordService recordService, IBalanceMaintenanceInfo balanceMaintenanceInfo, IModularBalanceModelDecomposer modelDecomposer,  ITypeDataStore typeDataStore, IModularBalance modularBalance) : base(core, balance, balanceStatistics, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore, modularBalance)
		{
		}

		public override async Task UpdateState(CancellationToken cancellationToken)
		{
			// The inclination state is read from the balance on every update, before the base
			// update runs.
			var inclinationState = await Balance.GetInclinationState(cancellationToken);

			// For any state other than Performed, the device-info exclusion list is left as it is.
			if (inclinationState == InclinationState.Performed)
			{
				// Clearing first leaves the level sensor adjustment title as the only exclusion,
				// so entries from earlier updates do not pile up.
				Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
				Core.Context.DeviceInfoExclusionList.AddExclusion(PRIRONOR.Calralio.Balance.Properties.Text.LevelSensorAdjustmentTitle);
			}

			// The base update runs last, so it sees the exclusion list already adjusted.
			await base.UpdateState(cancellationToken);
		}
	}	
}
