/*
 * Collects status data from a compact OEM balance and turns it, together with the inherited
 * balance state, into a service record. UpdateState refreshes the base state, then reads the Tdnr,
 * hardware identification, service menu lock, bridge software version and weighing setting from
 * the device, and checks the Tdnr against type data for the model and hardware id. CreateRecord
 * only reads these properties, so it needs a completed UpdateState first. It lays out four titled
 * sections of parameters, appends them as one part to the record service, and logs any exception
 * instead of throwing it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
	public class OemBalanceState : BalanceState, ISharedExtension
	{
		public Tdnr Tdnr { get; private set; }

		/// <summary>
		/// True only when the type data for this model and hardware id holds a set with the same
		/// Tdnr; false whenever that lookup throws.
		/// </summary>
		public bool TdnrIsValid { get; private set; }
		
		public string BridgeSoftwareVersion { get; private set; }

		public WeighingSetting WeighingSetting { get; private set; }

		/// <summary>
		/// Null when the device read fails, so a failed read does not stop the rest of the refresh.
		/// </summary>
		public ServiceMenuLock? ServiceMenuLock { get; private set; }

		private static readonly ILogger Logger = new Logger();

		private readonly ICompactBalance _compactBalance;
		private readonly IRecordService _recordService;

		public OemBalanceState(ICore core, IBalance balance, IRecordService recordService,
			IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer,
			Calralio.Balance.BaseClasses.TypeData.ITypeDataStore typeDataStore, ICompactBalance compactBalance) : base(core, balance,
			balanceMaintenanceInfo, modelDecomposer, typeDataStore)
		{
			_recordService = recordService;
			_compactBalance = compactBalance;
		}

		public override async Task UpdateState(CancellationToken cancellationToken)
		{
			// Runs the inherited refresh first; the validity check below reads ModelDesignation
			// from the inherited state.
			await base.UpdateState(cancellationToken);

			Tdnr = await _compactBalance.GetTdnrAsync(cancellationToken);

			// Must come before the validity check, which filters type data sets by this hardware
			// id.
			MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);

			// Only this read and the validity check are guarded; a failure in any other device
			// call propagates and leaves later properties holding their previous values.
			try
			{
				ServiceMenuLock = await _compactBalance.GetServiceMenuLockAsync(cancellationToken);
			}
			catch (Exception)
			{
				ServiceMenuLock = null;
			}

			try
			{
				// Grouping by Tdnr and keeping the first of each group only removes duplicates,
				// and Any gives the same answer either way. For example, sets with Tdnr X, X, Y
				// and a device Tdnr Y give true.
				var tdnrIsValidList = TypeDataStore.SearchModel(ModelDesignation).TypeDataSetsByHwId(MainPcbId).GroupBy(o => o.Tdnr)
                    .Select(group => group.First());
				TdnrIsValid = tdnrIsValidList.Any(set => set.Tdnr == Tdnr);
			}
			catch (Exception)
			{
				// Any exception from the search or filtering counts as invalid rather than
				// aborting the refresh.
				TdnrIsValid = false;
			}
			
			BridgeSoftwareVersion = await _compactBalance.GetBridgeSoftwareVersionAsync(cancellationToken);

			var balanceCondition = await Balance.GetBalanceCondition(cancellationToken);
			WeighingSetting = balanceCondition.WeighingSetting;
		}

		public override void CreateRecord(string taskName)
		{
			try
			{
				// Titles and parameters are appended in order, so each parameter appears under the
				// title that precedes it.
				var formattedResult = new FormattedResult();

				formattedResult.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:LastServiceDate",
					Value = LastServiceDate?.ToShortDateString()
				});
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:NextServiceDate",
					Value = NextServiceDate?.ToShortDateString()
				});
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:ServiceTechnicianName",
					Value = ServiceTechnicianName
				});
				formattedResult.AppendParameters(new MultipleValuesParameter
				{
					Key = "Balance:ServiceProviderAddress",
					Values = ServiceProviderAddress
				});
				formattedResult.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:BalanceMode",
					Value = EnumToTranslatableKey.GetKey(BalanceMode)
				});
				formattedResult.AppendParameter(new Parameter()
				{
					Key = "Balance:ModuleType",
					Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk)
				});
				formattedResult.AppendParameter(new Parameter()
				{
					Key = "Balance:ModuleTdnr",
					Value = Tdnr + StatusFromBool(TdnrIsValid)
				});
				formattedResult.AppendParameter(new Parameter()
				{
					Key = "Balance:ModuleSerialNumber",
					Value = SerialNumber + StatusFromBool(SerialNumberIsOk)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:CellId",
					Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable"
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:ProductionDate",
					Value = ProductionInfo?.ProductionDate.ToShortDateString() ?? "Balance:NotReadable"
				});
				formattedResult.AppendParameters(new TranslatableMultipleValuesParameter()
				{
					Key = "Balance:PlatformInformation",
					Values = SoftwareVersionList != null
						? SoftwareVersionList
							.Select(item => item.Item1 + " " + item.Item2).ToArray()
						: new[] { "Balance:NotReadable" }
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:FamilyCluster",
					Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable"
				});
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:MainPcbId",
					Value = MainPcbId
				});
				formattedResult.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:StandardCalibrationWeight",
					Value = StandardCalibrationWeight != null
						? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit)
						: "Balance:NotReadable"
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:WeighingMode",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:Environment",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:AutoZero",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:Readability",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability)
				});
				formattedResult.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:ProductionLinearization",
					Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:StandardCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:ProductionCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration)
				});
				formattedResult.AppendParameter(new TranslatableParameter()
				{
					Key = "Balance:UserCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration)
				});

				// Passed by reference, so the helper can append to or replace the result before it
				// is stored.
				AddI14ContentToRecord(ref formattedResult);

				// The calls run in the order StartRecord, AppendPart, FinishRecord with a single
				// part; the record is named after the runtime type and finished under the caller's
				// task name.
				_recordService.StartRecord(GetType().FullName);
				_recordService.AppendPart(formattedResult);
				_recordService.FinishRecord(taskName);
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so callers cannot tell that the record was
				// not created.
				Logger.Error("Record creation threw an exception", ex);
			}
		}
	}
}
