using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Record;
using IBalance = PRIRONOR.Calralio.Balance.IBalance;
using PRIRONOR.Calralio.Localization;
using Tdnr = PRIRONOR.Calralio.Balance.Tdnr;
using WeighingSetting = PRIRONOR.Calralio.Balance.Weighing.WeighingSetting;
using Title = PRIRONOR.Calralio.Record.Title;
using Parameter = PRIRONOR.Calralio.Record.Parameter;
using ITypeDataStore = PRIRONOR.Calralio.Balance.BaseClasses.TypeData.ITypeDataStore;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
	/// <summary>
	/// Provides information about the state (model, firmware etc.) of a Bridge balance and number 
	/// of activations of built-in software applications (2.1+).
	/// </summary>
	public class TigrisBalanceState : BalanceState
	{
		/// <summary>
		/// Designation of the Bridge model.
		/// </summary>
		public string BridgeModelDesignation { get; private set; }

		/// <summary>
		/// Compares the reported bridge model with the bridge model derived from the device
		/// record's balance model; a missing device record gives a null model name to derive from.
		/// </summary>
		public bool BridgeModelIsOk => BridgeModelDesignation == _modelDecomposer.GetBridgeModelByBalanceModel(DsmDevice?.ModelName);

		/// <summary>
		/// A flag indicating if the serial number provided by the balance matches the serial number
		/// read from the device management.
		/// </summary>
		public bool BridgeSerialNumberIsOk => BridgeSerialNumber == DsmDevice?.SerialNumber;
		
		/// <summary>
		/// Designation of the terminal model.
		/// </summary>
		public string TerminalModelDesignation { get; private set; }

		/// <summary>
		/// A flag indicating if the terminal model matches the weighing device model read from
		/// the device management.
		/// </summary>
		public bool TerminalModelIsOk => _modelDecomposer.IsTerminalModelOk(TerminalModelDesignation, DsmDevice?.ModelName);

		/// <summary>
		/// Next battery change date.
		/// </summary>
		public DateTime? NextBatteryChangeDate { get; private set; }

		/// <summary>
		/// Tdnr of the Bridge module; only present on Bridges of version &lt;= 2.2.
		/// </summary>
		public Tdnr BridgeTdnr { get; private set; }

		/// <summary>
		/// A flag indicating if the <see cref="BridgeTdnr"/> is known to be a valid Tdnr for the
		/// Bridge.
		/// </summary>
		public bool BridgeTdnrIsValid { get; private set; }

		/// <summary>
		/// Tdnr of the terminal; absent on Bridges < 2.5.
		/// </summary>
		public Tdnr TerminalTdnr { get; protected set; }

		/// <summary>
		/// A flag indicating if the <see cref="TerminalTdnr"/> is known to be a valid Tdnr for the
		/// terminal.
		/// </summary>
		public bool TerminalTdnrIsValid { get; protected set; }

		/// <summary>
		/// The serial number of the Bridge module.
		/// </summary>
		public string BridgeSerialNumber { get; protected set; }

		/// <summary>
		/// The serial number of the terminal.
		/// </summary>
		public string TerminalSerialNumber { get; protected set; }

		/// <summary>
		/// Revision number of the non-volatile memory of the Bridge.
		/// </summary>
		public string BridgeSoftwareVersion { get; protected set; }

		/// <summary>
		/// Revision number of the non-volatile memory of the terminal.
		/// </summary>
		public string TerminalSoftwareVersion { get; protected set; }

		/// <summary>
		/// The software version of the terminal options.
		/// </summary>
		public string OptionSoftwareVersion { get; protected set; }

		/// <summary>
		/// A flag indicating whether <see cref="OptionSoftwareVersion"/> is supported by the current
		/// firmware version of the balance/DSM.
		/// </summary>
		public bool OptionSoftwareVersionIsAvailable { get; protected set; }

		/// <summary>
		/// Balance conditions of the balance.
		/// </summary>
		public WeighingSetting WeighingSetting { get; protected set; }

		/// <summary>
		/// Number of activations of built-in software applications.
		/// </summary>
		public IEnumerable<ApplicationActivationCounter> ApplicationActivationCounters { get;
			protected set; }

		/// <summary>
		/// Locked state of the service menu.
		/// </summary>
		public ServiceMenuLock? ServiceMenuLock { get; private set; }

		protected IModularBalance ModularBalance => _modularBalance;
		protected IRecordService RecordService => _recordService;

		public TigrisBalanceState(ICore core, IBalance balance, IBalanceStatistics balanceStatistics,
			IRecordService recordService, IBalanceMaintenanceInfo balanceMaintenanceInfo,
			IModularBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore,
			IModularBalance modularBalance) : base(core, balance, balanceMaintenanceInfo,
			modelDecomposer, typeDataStore)
		{
			_modelDecomposer = modelDecomposer;
			_recordService = recordService;
			_modularBalance = modularBalance;

			if (balanceStatistics == null)
			{
				throw new ArgumentNullException(nameof(balanceStatistics));
			}
			_balanceStatistics = balanceStatistics;
		}

		/// <summary>
		/// Order matters: BridgeModelDesignation and MainPcbId must be read before the bridge Tdnr
		/// check, and TerminalModelDesignation before the terminal Tdnr check, because the type
		/// data store lookups use them.
		/// </summary>
		public override async Task UpdateState(CancellationToken cancellationToken)
		{
			await base.UpdateState(cancellationToken);

			BridgeModelDesignation = await _modularBalance.GetBridgeModelDesignationAsync(
				cancellationToken);
			TerminalModelDesignation = await _modularBalance.GetTerminalModelDesignationAsync(
				cancellationToken);
			NextBatteryChangeDate = await BalanceMaintenanceInfo.GetNextBatteryChangeDate(
				cancellationToken);

			// A failed service menu lock query leaves ServiceMenuLock null, which the record
			// prints as not readable instead of aborting the update.
			try
			{
				ServiceMenuLock = await _modularBalance.GetServiceMenuLockAsync(cancellationToken);
			}
			catch (Exception)
			{
				ServiceMenuLock = null;
			}

			BridgeTdnr = await _modularBalance.GetBridgeTdnrAsync(cancellationToken);
			MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);
			// Valid only if the store has a type data set for this bridge model and hardware id
			// with the same Tdnr. Grouping by Tdnr keeps one set per Tdnr. Any lookup failure
			// counts as invalid.
			try
			{
				var models = TypeDataStore.SearchModel(BridgeModelDesignation).
					TypeDataSetsByHwId(MainPcbId).GroupBy(o => o.Tdnr).Select(group => group.First());
				BridgeTdnrIsValid = models.Any(set => set.Tdnr == BridgeTdnr);
			}
			catch (Exception)
			{
				BridgeTdnrIsValid = false;
			}
			// On failure TerminalTdnr keeps the value from the previous update, or its default on
			// the first one.
			try
			{
				var btd = await _modularBalance.GetTerminalTdnrAsync(cancellationToken);
				TerminalTdnr = btd;
			}
			catch (Exception)
			{
				// Notice: Not all bridge versions support this cmd!
			}
			try
			{
				var models = TypeDataStore.SearchModel(TerminalModelDesignation).AllTypeDataSets.
					GroupBy(o => o.Tdnr).Select(group => group.First());
				TerminalTdnrIsValid = models.Any(set => set.Tdnr == TerminalTdnr);
			}
			catch (Exception)
			{
				TerminalTdnrIsValid = false;
			}
			BridgeSerialNumber = await _modularBalance.GetBridgeSerialNumberAsync(cancellationToken);
			TerminalSerialNumber = await _modularBalance.GetTerminalSerialNumberAsync(
				cancellationToken);
			BridgeSoftwareVersion = await _modularBalance.GetBridgeSoftwareVersionAsync(
				cancellationToken);
			TerminalSoftwareVersion = await _modularBalance.GetTerminalSoftwareVersionAsync(
				cancellationToken);
			OptionSoftwareVersion = await _modularBalance.GetOptionSoftwareVersionAsync(
				cancellationToken);

			// Derived from the option version being present, not from a firmware version check.
			OptionSoftwareVersionIsAvailable = OptionSoftwareVersion != null;

			var balanceCondition = await Balance.GetBalanceCondition(cancellationToken);
			WeighingSetting = balanceCondition.WeighingSetting;

			try
			{
				// Application activation counters are not queried when the terminal reports
				// version "5.20", so ApplicationActivationCounters keeps its earlier value and the
				// counters section may still be printed.
				if (TerminalSoftwareVersion != "5.20")
				{
					ApplicationActivationCounters = await _balanceStatistics.
						GetApplicationActivationsAsync(cancellationToken);
				}
			}
			catch (Exception)
			{
				// Notice: Not all bridge versions support this cmd!
				ApplicationActivationCounters = null;
			}
		}

		/// <summary>
		/// Logger instance for this class.
		/// </summary>
		private static readonly Logging.ILogger Logger = new Logging.Logger();
		private readonly IModularBalanceModelDecomposer _modelDecomposer;
		private readonly IModularBalance _modularBalance;
		private readonly IBalanceStatistics _balanceStatistics;
		private readonly IRecordService _recordService;

		/// <summary>
		/// Builds the service record. Any exception is logged and swallowed, so no record is
		/// written and the caller is not told.
		/// </summary>
		public override void CreateRecord(string taskName)
		{
			try
			{
				var fr = new FormattedResult();

				fr.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
				fr.AppendParameter(new Parameter { Key = "Balance:LastServiceDate",
					Value = LastServiceDate?.ToShortDateString() });
				fr.AppendParameter(new Parameter { Key = "Balance:NextServiceDate",
					Value = NextServiceDate?.ToShortDateString() });
				fr.AppendParameter(new Parameter { Key = "Balance:NextBatteryChangeDate",
					Value = NextBatteryChangeDate?.ToShortDateString() });
				fr.AppendParameter(new Parameter{Key = "Balance:ServiceTechnicianName",
					Value = ServiceTechnicianName});
				// ServiceProviderAddress must not be null here; a null value throws and ends up in
				// the catch below.
				if (ServiceProviderAddress.Length > 0)
				{
					fr.AppendParameters(new MultipleValuesParameter
					{ Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress });
				}

				fr.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
				fr.AppendParameter(new TranslatableParameter { Key = "Balance:BalanceMode",
					Value = EnumToTranslatableKey.GetKey(BalanceMode) });
				fr.AppendParameter(new Parameter { Key = "Balance:InstrumentType",
					Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
				fr.AppendParameter(new Parameter { Key = "DaVinci:BridgeType",
					Value = BridgeModelDesignation + StatusFromBool(BridgeModelIsOk) });
				fr.AppendParameter(new Parameter { Key = "DaVinci:BridgeTdnr",
					Value = BridgeTdnr + StatusFromBool(BridgeTdnrIsValid) });
				fr.AppendParameter(new Parameter { Key = "DaVinci:BridgeSerialNumber",
					Value = BridgeSerialNumber + 
					StatusFromBool(BridgeSerialNumberIsOk) });
				fr.AppendParameter(new TranslatableParameter { Key = "Balance:CellId",
					Value = CellId != null
					? CellId + StatusFromBool(CellIdIsOk)
					: "Balance:NotReadable" });
				fr.AppendParameter(new Parameter { Key = "DaVinci:TerminalType",
					Value = TerminalModelDesignation + StatusFromBool(TerminalModelIsOk) });
				// Unlike the bridge line, this status comes from the Tdnr's own product check
				// rather than TerminalTdnrIsValid. A null TerminalTdnr counts as not valid.
				fr.AppendParameter(new Parameter { Key = "DaVinci:TerminalTdnr",
					Value = TerminalTdnr + StatusFromBool(TerminalTdnr != null &&
					TerminalTdnr.IsValidProductTdnr) });
				// There is no device record to compare the terminal serial number with, so only
				// its presence is checked.
				fr.AppendParameter(new Parameter { Key = "DaVinci:TerminalSerialNumber",
					Value = TerminalSerialNumber + 
					StatusFromBool(!string.IsNullOrEmpty(TerminalSerialNumber)) });
				fr.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate",
					Value = ProductionInfo != null
					? ProductionInfo.ProductionDate.ToShortDateString()
					: "Balance:NotReadable" });
				fr.AppendParameter(new Parameter { Key = "Balance:BridgeSoftwareVersion",
					Value = BridgeSoftwareVersion });
				fr.AppendParameter(new Parameter { Key = "Balance:TerminalSoftwareVersion",
					Value = TerminalSoftwareVersion });
				fr.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster",
					Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster
					: "Balance:NotReadable" });
				fr.AppendParameter(new Parameter { Key = "Balance:MainPcbId", Value = MainPcbId });

				fr.AppendParameter(new TranslatableParameter { Key = "Balance:ServiceMenu",
					Value = ServiceMenuLock != null
					? EnumToTranslatableKey.GetKey(ServiceMenuLock)
					: "Balance:NotReadable"});

				fr.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:StandardCalibrationWeight",
					Value = StandardCalibrationWeight != null
					? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit)
					: "Balance:NotReadable"
				});
				// WeighingSetting must have been set by UpdateState; before that, this line
				// throws.
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:WeighingMode",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:Environment",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:AutoZero",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:Readability",
					Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability)
				});

				fr.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:ProductionLinearization",
					Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:StandardCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:ProductionCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration)
				});
				fr.AppendParameter(new TranslatableParameter
				{
					Key = "Balance:UserCalibration",
					Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration)
				});

				if (ApplicationActivationCounters != null)
				{
					fr.AppendTitle(new Title { Key = "Balance:Counters" });
					fr.AppendTitle(new Title { Key = 
						"Balance:ApplicationActivationCounters" });
					foreach (var counter in ApplicationActivationCounters)
					{
						fr.AppendParameter(new Parameter
						{
							Key = EnumToTranslatableKey.GetKey(counter.Application),
							Value = counter.Activations.ToString()
						});
					}
				}			

				// Passed by ref so the base class can add its I14 content to the same result
				// before it is written out.
				AddI14ContentToRecord(ref fr);
				
				// Start, append and finish must be called in this order for a single record.
				_recordService.StartRecord(GetType().FullName);
				_recordService.AppendPart(fr);
				_recordService.FinishRecord(taskName);
			}
			catch (Exception ex)
			{
				Logger.Error("Record creation threw an exception", ex);
			}
		}
	}
}
