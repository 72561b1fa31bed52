/*
 * Collects a moisture-analyzer balance's identification, configuration, statistics and maintenance
 * values into properties, then turns them into a formatted service record. UpdateState first lets
 * the base class refresh its shared state. It then queries the modular balance, built-in weights,
 * maintenance info and statistics one value at a time, mostly each in its own try/catch, so a
 * failed read leaves that property null or false and the rest of the refresh continues. Some
 * values are checked against the type data store or against the model decomposer's expectation for
 * the DSM device model. CreateRecord reads only these cached properties, so it should run after
 * UpdateState has completed, and it hands the result to the record service as start, append,
 * finish.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    /// <summary>
    /// Holds what the last UpdateState call read. Setters are private apart from MacAddress and
    /// IsMacAddressNotReadable, so CreateRecord reports that refresh unless those two are
    /// overwritten from outside.
    /// </summary>
    public class MoistureAnalyzerBalanceState : BalanceState
    {
        /// <summary>
        /// One logger is shared by all instances; it records the heater read failure and exceptions
        /// from record creation.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private readonly IBalanceStatistics _balanceStatistics;
        private readonly IRecordService _recordService;
        private readonly IBuiltInWeights _builtInWeights;
        /// <summary>
        /// Maps the DSM device model name to the bridge and terminal designations that the *IsOk
        /// properties compare against; the same instance is also passed to the base constructor.
        /// </summary>
        private readonly IModularBalanceModelDecomposer _modelDecomposer;
        /// <summary>
        /// UpdateState casts this to concrete Balance types. The casts at the top of UpdateState
        /// sit outside any try block, so an object of another type makes UpdateState throw there.
        /// </summary>
        private readonly IModularBalance _modularBalance;

        public bool HasInclinationSensor { get; private set; }

        public bool HasBuiltInWeights { get; private set; }

        public bool HasAutomatedDoor { get; private set; }
        public bool IsApprovedModel { get; private set; }

        /// <summary>
        /// Built-in weights on a non-approved model, for example, give true. Built-in weights on an
        /// approved model give false, which hides the user calibration row and adds the exclusion
        /// in UpdateState.
        /// </summary>
        public bool HasUserSensitivity { get { return HasBuiltInWeights && !IsApprovedModel; } }

        public DateTime? NextBatteryChangeDate { get; private set; }

        public string BridgeModelDesignation { get; private set; }

        /// <summary>
        /// Recomputed on every access from the current DsmDevice, which may be null. CreateRecord
        /// evaluates it only when BridgeModelDesignation was read.
        /// </summary>
        public bool BridgeModelIsOk
        {
            get { return BridgeModelDesignation == _modelDecomposer.GetBridgeModelByBalanceModel(DsmDevice?.ModelName); }
        }

        public string TerminalModelDesignation { get; private set; }

        public bool TerminalModelIsOk
        {
            get { return TerminalModelDesignation == _modelDecomposer.GetTerminalModelByBalanceModel(DsmDevice?.ModelName); }
        }

        public Tdnr TerminalTdnr { get; private set; }

        public bool TerminalTdnrIsValid { get; private set; }

        public Tdnr BridgeTdnr { get; private set; }

        public bool BridgeTdnrIsValid { get; private set; }

        public string TerminalSerialNumber { get; private set; }

        public string BridgeSerialNumber { get; private set; }

        /// <summary>
        /// Compares the serial number read from the bridge with the one the DSM device reports.
        /// </summary>
        public bool BridgeSerialNumberIsOk
        {
            get { return BridgeSerialNumber == DsmDevice?.SerialNumber; }
        }

        public string TerminalSoftwareVersion { get; private set; }

        public string BridgeSoftwareVersion { get; private set; }

        public string TerminalDataMemoryBadBlocks { get; private set; }

        public ServiceMenuLock? ServiceMenuLock { get; private set; }

        public string ServiceCounter { get; private set; }

        /// <summary>
        /// Each pair is written to the record as its two items joined by a space.
        /// </summary>
        public Tuple<string, string>[] MacAddress { get; set; }

        /// <summary>
        /// Set only when reading the MAC address fails with something other than
        /// SyntaxErrorException.
        /// </summary>
        public bool IsMacAddressNotReadable { get; set; }

        public WeighingSetting WeighingSetting { get; private set; }

        public string TotalMovementsOfBuiltInWeight { get; private set; }

        public string TotalLoadedWeight { get; private set; }

        public string TotalNumberOfWeighings { get; private set; }

        public HeaterOperatingInfo HeaterOperatingInfo { get; private set; }

        public DoorCyclesInfo DoorCyclesInfo { get; private set; }

        /// <summary>
        /// True while the current BalanceMode differs from the target mode held by the concrete
        /// Balance, that is, while a mode change has been requested but not yet reported.
        /// </summary>
        public bool IsModeSwitching
        {
            get { return BalanceMode != ((Balance)_modularBalance).TargetBalanceMode; }
        }

        /// <summary>
        /// The base class receives core, balance, maintenance info, decomposer and type data store.
        /// This class keeps the statistics, record service, built-in weights, decomposer and
        /// modular balance, and checks each of those five for null before storing it.
        /// </summary>
        public MoistureAnalyzerBalanceState(
            ICore core,
            IBalance balance,
            IBalanceStatistics balanceStatistics,
            IRecordService recordService,
            IBuiltInWeights builtInWeights,
            IBalanceMaintenanceInfo balanceMaintenanceInfo,
            IModularBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore,
            IModularBalance modularBalance)
          : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            if (balanceStatistics == null) throw new ArgumentException("balanceStatistics");
            if (recordService == null) throw new ArgumentException("recordService");
            if (builtInWeights == null) throw new ArgumentNullException("builtInWeights");
            if (modelDecomposer == null) throw new ArgumentException("modelDecomposer");
            if (modularBalance == null) throw new ArgumentException("modularBalance");

            _balanceStatistics = balanceStatistics;
            _recordService = recordService;
            _builtInWeights = builtInWeights;
            _modelDecomposer = modelDecomposer;
            _modularBalance = modularBalance;
        }

        /// <summary>
        /// When set, UpdateState waits 3000 ms before reading anything. The delay is outside any
        /// try block, so cancellation during it ends UpdateState with a cancellation exception.
        /// </summary>
        public bool IsExitingServiceMode;
        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            if (IsExitingServiceMode)
            {
                await Task.Delay(3000, cancellationToken);
            }

            // A failing base refresh is swallowed so the moisture-analyzer reads below still run;
            // base properties keep whatever the base managed to set.
            try
            {
                await base.UpdateState(cancellationToken);
            }
            catch (Exception)
            {
                // Intentionally left blank
            }

            // These three reads have no try/catch. An exception here propagates out of
            // UpdateState, and every property below keeps its value from the previous refresh.
            HasAutomatedDoor = await ((Balance)_modularBalance).HasAutomatedDoor(cancellationToken);
            HasBuiltInWeights = await ((BuiltInWeights)_builtInWeights).GetIfHasBuiltInWeights(cancellationToken);
            // An inclination sensor is assumed present whenever the reported state differs from
            // the enum's default value.
            HasInclinationSensor = await ((PRIRONOR.Calralio.Sics.Balance.Balance)_modularBalance).GetInclinationState(cancellationToken) != default(InclinationState);

            try
            {
                // This must follow the built-in weights read, because HasUserSensitivity combines
                // both values. If this call throws, the exclusion step is skipped and
                // IsApprovedModel keeps its previous value.
                IsApprovedModel = await Balance.IsApprovedModel(cancellationToken);

                // Without user sensitivity, the exclusion list is reset so that it holds only the
                // external user sensitivity adjustment title.
                if (!HasUserSensitivity)
                {
                    Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                    Core.Context.DeviceInfoExclusionList.AddExclusion(Text.ExternalUserSensitivityAdjustmentTitle);
                }

            }
            catch (Exception)
            {
                // Intentionally left blank
            }

            try
            {
                NextBatteryChangeDate = await BalanceMaintenanceInfo.GetNextBatteryChangeDate(cancellationToken);
            }
            catch (Exception)
            {
                NextBatteryChangeDate = default(DateTime?);
            }

            try
            {
                // Each device read below has its own catch that stores null, so one unsupported or
                // failing command does not stop the others. The terminal designation and Tdnr must
                // be read before the validity check that uses them.
                TerminalModelDesignation = await _modularBalance.GetTerminalModelDesignationAsync(cancellationToken);
            }
            catch (Exception)
            {
                TerminalModelDesignation = null;
            }

            try
            {
                BridgeModelDesignation = await _modularBalance.GetBridgeModelDesignationAsync(cancellationToken);
            }
            catch (Exception)
            {
                BridgeModelDesignation = null;
            }

            try
            {
                TerminalTdnr = await _modularBalance.GetTerminalTdnrAsync(cancellationToken);
            }
            catch (Exception)
            {
                TerminalTdnr = null;
            }

            try
            {
                // Type data sets for the terminal model are reduced to one per Tdnr, keeping the
                // first, and the read Tdnr is valid if any of them matches. A null designation or
                // any failure in the search yields false.
                var typeDataSetList = TypeDataStore.SearchModel(TerminalModelDesignation).AllTypeDataSets.GroupBy(o => o.Tdnr).Select(group => group.First());
                TerminalTdnrIsValid = typeDataSetList.Any(set => set.Tdnr == TerminalTdnr);
            }
            catch (Exception)
            {
                TerminalTdnrIsValid = false;
            }

            try
            {
                // Read here because the bridge Tdnr check below filters type data by this hardware
                // id.
                MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);
            }
            catch (Exception)
            {
                MainPcbId = null;
            }

            try
            {
                BridgeTdnr = await _modularBalance.GetBridgeTdnrAsync(cancellationToken);
            }
            catch (Exception)
            {
                BridgeTdnr = null;
            }

            try
            {
                // Narrower than the terminal check, because only type data sets for the read
                // MainPcbId count. Both BridgeModelDesignation and MainPcbId must already be set
                // by the reads above.
                var typeDataSetList = TypeDataStore.SearchModel(BridgeModelDesignation).TypeDataSetsByHwId(MainPcbId).GroupBy(o => o.Tdnr).Select(group => group.First());
                BridgeTdnrIsValid = typeDataSetList.Any(set => set.Tdnr == BridgeTdnr);
            }
            catch (Exception)
            {
                BridgeTdnrIsValid = false;
            }

            try
            {
                TerminalSerialNumber = await _modularBalance.GetTerminalSerialNumberAsync(cancellationToken);
            }
            catch (Exception)
            {
                TerminalSerialNumber = null;
            }

            try
            {
                BridgeSerialNumber = await _modularBalance.GetBridgeSerialNumberAsync(cancellationToken);
            }
            catch (Exception)
            {
                BridgeSerialNumber = null;
            }

            try
            {
                TerminalSoftwareVersion = await _modularBalance.GetTerminalSoftwareVersionAsync(cancellationToken);
            }
            catch (Exception)
            {
                TerminalSoftwareVersion = null;
            }

            try
            {
                BridgeSoftwareVersion = await _modularBalance.GetBridgeSoftwareVersionAsync(cancellationToken);
            }
            catch (Exception)
            {
                BridgeSoftwareVersion = null;
            }

            try
            {
                TerminalDataMemoryBadBlocks = await ((Balance)_modularBalance).GetTerminalMemoryBadDataBlocks(cancellationToken);
            }
            catch (Exception)
            {
                TerminalDataMemoryBadBlocks = null;
            }

            try
            {
                ServiceCounter = await ((Balance)_modularBalance).GetServiceCounter(cancellationToken);
            }
            catch (Exception)
            {
                ServiceCounter = null;
            }

            try
            {
                // Read through the IBalance interface; a failure leaves the nullable lock empty,
                // which the record shows as not readable.
                ServiceMenuLock = await ((IBalance)_modularBalance).GetServiceMenuLockAsync(cancellationToken);
            }
            catch (Exception)
            {
                ServiceMenuLock = null;
            }

            // Reset before each read so that a failure from an earlier refresh does not persist
            // after a successful one.
            IsMacAddressNotReadable = false;
            try
            {
                // A SyntaxErrorException counts as the command not being supported, so MacAddress
                // becomes null without the unreadable flag; any other exception sets the flag.
                // Either way the record then omits the MAC rows. The specific catch must precede
                // the general one.
                MacAddress = await ((Balance)_modularBalance).GetMacAddressAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                //Get MAC Address not supported
                MacAddress = null;
            }
            catch (Exception)
            {
                IsMacAddressNotReadable = true;
                MacAddress = null;
            }

            try
            {
                // Only the WeighingSetting part of the balance condition is kept; a failure leaves
                // it null and the environment and auto zero rows show not readable.
                WeighingSetting = (await Balance.GetBalanceCondition(cancellationToken)).WeighingSetting;
            }
            catch (Exception)
            {
                WeighingSetting = null;
            }

            try
            {
                // The three statistics values are kept as the strings returned, and each falls
                // back to null on its own.
                TotalMovementsOfBuiltInWeight = await _balanceStatistics.GetTotalNumberOfBuiltInWeightMovementsAsync(cancellationToken);
            }
            catch (Exception)
            {
                TotalMovementsOfBuiltInWeight = null;
            }

            try
            {
                TotalLoadedWeight = await _balanceStatistics.GetTotalLoadWeighedAsync(cancellationToken);
            }
            catch (Exception)
            {
                TotalLoadedWeight = null;
            }

            try
            {
                TotalNumberOfWeighings = await _balanceStatistics.GetTotalNumberOfWeighingsAsync(cancellationToken);
            }
            catch (Exception)
            {
                TotalNumberOfWeighings = null;
            }

            try
            {
                // The heater and door reads need the concrete BalanceStatistics type. The cast is
                // inside the try, so a different type also ends in null; only the heater failure
                // is logged, at debug level.
                HeaterOperatingInfo = await ((BalanceStatistics)_balanceStatistics).GetHeaterOperatingInfoAsync(cancellationToken);
            }
            catch (Exception)
            {
                HeaterOperatingInfo = null;
                Logger.Debug("HeaterOperatingInfo could not read out");
            }

            try
            {
                DoorCyclesInfo = await ((BalanceStatistics)_balanceStatistics).GetDoorCyclesInfoAsync(cancellationToken);
            }
            catch (Exception)
            {
                DoorCyclesInfo = null;
            }
        }

        /// <summary>
        /// Builds the record only from cached properties, with no device access, in sections:
        /// general, instrument, settings, adjustments and counters. Any exception in the body,
        /// including one from ModelDesignation or the record service, is logged rather than passed
        /// to the caller.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title{Key = "Balance:GeneralTitle"});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString()});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString()});
                // Model designations starting with "HE" omit the battery change date here, the
                // terminal rows and the terminal software version.
                if (!ModelDesignation.StartsWith("HE"))
                {
                    formattedResult.AppendParameter(new Parameter {Key = "Balance:NextBatteryChangeDate", Value = NextBatteryChangeDate?.ToShortDateString()});
                }
                formattedResult.AppendParameter(new Parameter { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName});
                // The address row appears only when at least one address line exists.
                if (ServiceProviderAddress.Length != 0)
                {
                    formattedResult.AppendParameters(new MultipleValuesParameter{Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress});
                }

                formattedResult.AppendTitle(new Title{Key = "Balance:InstrumentTitle"});
                formattedResult.AppendParameter(new TranslatableParameter{Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode)});
                formattedResult.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = @ModelDesignation + StatusFromBool(@ModelDesignationIsOk) });
                // Each translatable value is either the "Balance:NotReadable" key or the read
                // value with the StatusFromBool suffix appended.
                formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:BridgeType", Value = BridgeModelDesignation == null ? "Balance:NotReadable" : BridgeModelDesignation + StatusFromBool(@BridgeModelIsOk) });
                formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:BridgeTdnr", Value = BridgeTdnr == null ? "Balance:NotReadable" : BridgeTdnr + StatusFromBool(BridgeTdnrIsValid) });
                formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:BridgeSerialNumber", Value = BridgeSerialNumber == null ? "Balance:NotReadable" : BridgeSerialNumber + StatusFromBool(BridgeSerialNumberIsOk)});
                if (!ModelDesignation.StartsWith("HE"))
                {
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:TerminalType", Value = TerminalModelDesignation == null ? "Balance:NotReadable" : TerminalModelDesignation + StatusFromBool(@TerminalModelIsOk)});
                    // The terminal Tdnr status comes from the Tdnr's own IsValidProductTdnr, not
                    // from the type data store check made in UpdateState.
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:TerminalTdnr", Value = TerminalTdnr == null ? "Balance:NotReadable" : TerminalTdnr + StatusFromBool(TerminalTdnr.IsValidProductTdnr) });
                    // A null serial number shows as not readable. An empty string instead gets its
                    // status from false, because the status here is only whether the string is
                    // non-empty.
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "DaVinci:TerminalSerialNumber", Value = TerminalSerialNumber == null ? "Balance:NotReadable" : TerminalSerialNumber + StatusFromBool(!string.IsNullOrEmpty(TerminalSerialNumber))});
                    formattedResult.AppendParameter(new Parameter {Key = "Balance:TerminalDataMemoryBadBlocks", Value = TerminalDataMemoryBadBlocks});
                }

                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:CellId", Value = CellId == null ? "Balance:NotReadable" : CellId + StatusFromBool(@CellIdIsOk)});
                // The date is formatted only when ProductionInfo exists; otherwise the
                // null-coalescing fallback supplies the not-readable key.
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ProductionDate", Value = ProductionInfo?.ProductionDate.ToShortDateString() ?? "Balance:NotReadable" });
                formattedResult.AppendParameter(new Parameter { Key = "Balance:ServiceCounter", Value = ServiceCounter });
                formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:BridgeSoftwareVersion", Value = BridgeSoftwareVersion ?? "Balance:NotReadable" });
                if (!ModelDesignation.StartsWith("HE"))
                {
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:TerminalSoftwareVersion", Value = TerminalSoftwareVersion ?? "Balance:NotReadable"});
                }

                // Each (Item1, Item2) pair becomes one line, for example ("A", "B") gives "A B"; a
                // null list yields a single not-readable entry.
                formattedResult.AppendParameters(new TranslatableMultipleValuesParameter {Key = "Balance:PlatformInformation", Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => item.Item1 + " " + item.Item2).ToArray() : new[] { "Balance:NotReadable" } });
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable"});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:MainPcbId", Value = MainPcbId ?? "Balance:NotReadable"});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ServiceMenu", Value = ServiceMenuLock.HasValue ? EnumToTranslatableKey.GetKey(ServiceMenuLock) : "Balance:NotReadable"});
                // An empty MAC list is treated like a missing one, and no row is written.
                if (MacAddress != null && MacAddress.Length != 0)
                {
                    formattedResult.AppendParameters(new MultipleValuesParameter { Key = "MoistureAnalyzer:MacAddress", Values = MacAddress != null ? MacAddress.Select(item => item.Item1 + " " + item.Item2).ToArray() : new[] { "Balance:NotReadable" } });
                }

                formattedResult.AppendTitle(new Title{Key = "Balance:SettingsTitle"});
                // The calibration weight is formatted in DefinitionUnit by RecordHelper.
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:StandardCalibrationWeight", Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable" });
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:Environment", Value = WeighingSetting != null ? EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) : "Balance:NotReadable"});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:AutoZero", Value = WeighingSetting != null ? EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero) : "Balance:NotReadable"});
                formattedResult.AppendTitle(new Title{Key = "Balance:StatusAndStatisticsTitle"});
                // The adjustments title follows the status title with no rows between them.
                formattedResult.AppendTitle(new Title{Key = "Balance:Adjustments"});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization)});
                // The standard calibration row appears only with built-in weights, and the user
                // calibration row below only with user sensitivity, matching HasUserSensitivity.
                if (HasBuiltInWeights)
                {
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration)});
                }

                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration)});
                if (HasUserSensitivity)
                {
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration)});
                }

                // For "HX" models the inclination row is written unless AdjustmentInfo is known
                // and reports NotSupported. With null AdjustmentInfo the row is still written,
                // with the key AdjustmentStateToKey gives for null.
                if (ModelDesignation.StartsWith("HX"))
                {
                    if (AdjustmentInfo == null || ((AdjustmentInfo)AdjustmentInfo).InclinationSensor != AdjustmentState.NotSupported)
                    {
                        formattedResult.AppendParameter(new TranslatableParameter {Key = "MoistureAnalyzer:InclinationSensor", Value = AdjustmentStateToKey((AdjustmentInfo as AdjustmentInfo)?.InclinationSensor)});
                    }                                         
                }

                // The counters title is added only when at least one counter row follows. The
                // built-in weight movements row further down relies on this title, because
                // built-in weights always open it.
                if (HasBuiltInWeights || HeaterOperatingInfo != null)
                {
                    formattedResult.AppendTitle(new Title{Key = "Balance:Counters"});
                    if (HasBuiltInWeights)
                    {
                        formattedResult.AppendParameter(new Parameter{Key = "MoistureAnalyzer:TotalLoadedWeight", Value = TotalLoadedWeight});
                        formattedResult.AppendParameter(new Parameter{Key = "MoistureAnalyzer:TotalNumberOfWeighings", Value = TotalNumberOfWeighings});
                    }

                    if (HeaterOperatingInfo != null)
                    {
                        // The operating time is written as its Hours and Minutes parts in a fixed
                        // "h : m" pattern.
                        formattedResult.AppendParameter(new Parameter {Key = "MoistureAnalyzer:HeaterOperatingHours", Value = string.Format("{0} h : {1} m", HeaterOperatingInfo.OperatingTime.Hours, HeaterOperatingInfo.OperatingTime.Minutes)});
                        formattedResult.AppendParameter(new Parameter {Key = "MoistureAnalyzer:HeaterOperatingSince", Value = HeaterOperatingInfo.OperatingSince.ToShortDateString()});
                    }
                }

                if (HasBuiltInWeights)
                {
                    formattedResult.AppendParameter(new Parameter{Key = "MoistureAnalyzer:TotalMovementsOfBuiltInWeight", Value = TotalMovementsOfBuiltInWeight});
                }

                // Door rows need both an automated door and door cycle info that was read
                // successfully.
                if (HasAutomatedDoor && DoorCyclesInfo != null)
                {
                    formattedResult.AppendParameter(new Parameter{Key = "MoistureAnalyzer:DoorCyclesTotal", Value = DoorCyclesInfo.Total.ToString()});
                    formattedResult.AppendParameter(new Parameter{Key = "MoistureAnalyzer:DoorCyclesSince", Value = DoorCyclesInfo.OperatingSince.ToShortDateString()});
                }
                // Passed by reference, so the called method may append to the result or replace
                // the instance that is recorded next.
                AddI14ContentToRecord(ref formattedResult);

                // The record is started under this type's full name, receives the single formatted
                // part, and is finished under the caller's task name; this order must be kept.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception ex)
            {
                // The failure is only logged, so the caller cannot tell from this method whether a
                // record was written.
                Logger.Error("Record creation threw an exception", ex);
            }
        }
    }
}
