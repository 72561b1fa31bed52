/*
 * Collects the service state of a WXS/WXT balance and writes it out as a formatted service record.
 * UpdateState first reads DSM session data and asks the balance whether a terminal is attached. It
 * then sets the device-info exclusion list for that case and delegates the shared fields to the
 * base state. Last, it reads the model-specific values, leaving each one null when it cannot be
 * read. CreateRecord reports whatever UpdateState last stored, in titled sections. Terminal rows
 * appear only when a terminal is present, unread values show the key "Balance:NotReadable", and
 * the result goes to the record service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using RecordHelper = PRIRONOR.Calralio.Balance.Record.RecordHelper;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt
{
    public class WxsWxtBalanceState : TigrisBalanceState
    {
        private readonly IDsmService _dsmService;
        private readonly IBalanceStatistics _balanceStatistics;

        /// <summary>
        /// Typed view of the base Balance property, used for the WXS/WXT-specific reads in
        /// UpdateState. The cast throws InvalidCastException if the balance object is not of the
        /// Balance class.
        /// </summary>
        public Balance WxsWxtBalance {
            get {
                return (Balance)Balance;
            }
        }

        public string DsmVersion {
            get;
            private set;
        }

        public string TechnicianId {
            get;
            private set;
        }

        /// <summary>
        /// Set in UpdateState; it decides which reads run there and which terminal rows
        /// CreateRecord emits.
        /// </summary>
        public bool HasTerminal {
            get;
            private set;
        }

        public string LcdType {
            get;
            private set;
        }

        public string TerminalMemoryBadBlocks {
            get;
            private set;
        }

        public string SystemNumberEvaluationUnit {
            get;
            private set;
        }

        public string SystemNumberModule {
            get;
            private set;
        }

        public string ServiceCounter {
            get;
            private set;
        }

        public WxsWxtBalanceState(ICore core, IBalance balance, IRecordService recordService, IDsmService dsmService, IBalanceMaintenanceInfo balanceMaintenanceInfo, IModularBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore, IModularBalance modularBalance, IBalanceStatistics balanceStatistics)
        : base(core, balance, balanceStatistics, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore, modularBalance)
        {
            // Only these two dependencies are checked here. The rest go straight to the base
            // constructor, which runs before these checks.
            if (balanceStatistics == null) {
                throw new ArgumentException("balanceStatistics");
            }
            if (dsmService == null) {
                throw new ArgumentException("dsmService");
            }
            _balanceStatistics = balanceStatistics;
            _dsmService = dsmService;
        }

        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            // DSM version and technician ID come from the current session and are printed in the
            // general section of the record.
            IDsmSession dsmSession = await _dsmService.GetDsmSessionAsync();
            DsmVersion = dsmSession.DsmVersion;
            TechnicianId = dsmSession.User.TechnicianId;

            bool hasTerminal = await WxsWxtBalance.HasTerminal(cancellationToken);
            HasTerminal = hasTerminal;

            // With a terminal, models not starting with WXTP get a fresh exclusion list that holds
            // only the change history title. WXTP models keep the list as it already was.
            if (HasTerminal) {
                string ModelName = await Balance.GetModelNameAsync(cancellationToken);
                if (ModelName.StartsWith("WXTP") == false) {
                    Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                    Core.Context.DeviceInfoExclusionList.AddExclusion(Text.ChangeHistoryTitle);
                }
                // Terminal-only values are read after the base update, and a failure in any of
                // these awaits propagates out of UpdateState.
                await base.UpdateState(cancellationToken);
                string lcdType = await WxsWxtBalance.GetLcdType(cancellationToken);
                LcdType = lcdType;
                string badBlocks = await WxsWxtBalance.GetTerminalMemoryBadDataBlocks(cancellationToken);
                TerminalMemoryBadBlocks = badBlocks;
            }
            else {
                // Without a terminal, the list is rebuilt to hide factory language, change
                // history, minimum weighing data and service menu lock.
                Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                Core.Context.DeviceInfoExclusionList.AddExclusion(Text.FactoryLanguageTitle);
                Core.Context.DeviceInfoExclusionList.AddExclusion(Text.ChangeHistoryTitle);
                Core.Context.DeviceInfoExclusionList.AddExclusion(Text.LoadMinWeighData);
                Core.Context.DeviceInfoExclusionList.AddExclusion(Text.ServiceMenuLockTitle);

                try {
                    // If the shared base update fails, a reduced bridge-only set is read instead.
                    // Terminal TDNR, serial number and software version are cleared, while the
                    // bridge serial number, bridge software version and weighing setting are read
                    // again. Exceptions from these fallback reads are not caught.
                    await base.UpdateState(cancellationToken);
                } catch (Exception) {
                    TerminalTdnr = null;
                    TerminalTdnrIsValid = false;
                    string bridgeSerialNumber = await ModularBalance.GetBridgeSerialNumberAsync(cancellationToken);
                    BridgeSerialNumber = bridgeSerialNumber;
                    TerminalSerialNumber = null;
                    string bridgeSoftwareVersion = await ModularBalance.GetBridgeSoftwareVersionAsync(cancellationToken);
                    BridgeSoftwareVersion = bridgeSoftwareVersion;
                    TerminalSoftwareVersion = null;
                    IBalanceCondition balanceCondition = await Balance.GetBalanceCondition(cancellationToken);
                    Weighing.WeighingSetting weighingSetting = balanceCondition.WeighingSetting;
                    WeighingSetting = weighingSetting;
                }
            }
            // The blocks below are independent, so one unreadable value does not stop the others.
            // Each block leaves its properties null on failure, and CreateRecord prints that as
            // "Balance:NotReadable".
            try {
                string eleUnit = await WxsWxtBalance.GetElectronicUnit(cancellationToken);
                SystemNumberEvaluationUnit = eleUnit;
                string bridgeSystemNumber = await WxsWxtBalance.GetCurrentBridgeSystemNumber(cancellationToken);
                SystemNumberModule = bridgeSystemNumber;
            }
            catch (Exception)
            {
                // Both system numbers are cleared together, even when the evaluation unit was read
                // before the bridge read failed.
                SystemNumberEvaluationUnit = null;
                SystemNumberModule = null;
            }

            try
            {
                string serviceCounter = await WxsWxtBalance.GetServiceCounter(cancellationToken);
                ServiceCounter = serviceCounter;
            }
            catch (Exception)
            {
                // A null counter prints as "Balance:NotReadable".
                ServiceCounter = null;
            }

            try
            {
                IEnumerable<ApplicationActivationCounter> applicationActivationCounters = await _balanceStatistics.GetApplicationActivationsAsync(cancellationToken);
                ApplicationActivationCounters = applicationActivationCounters;
            }
            catch (Exception)
            {
                // A null list suppresses the whole counters section in the record.
                ApplicationActivationCounters = null;
            }
        }

        /// <summary>
        /// The whole result is built before the record is started. An exception while formatting,
        /// such as a null ServiceProviderAddress or WeighingSetting, is therefore logged and no
        /// record is started.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                FormattedResult result = new FormattedResult();
                result.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
                result.AppendParameter(new Parameter { Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString() });
                result.AppendParameter(new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString() });
                result.AppendParameter(new Parameter { Key = "Balance:NextBatteryChangeDate", Value = NextBatteryChangeDate?.ToShortDateString() });
                result.AppendParameter(new Parameter { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName });
                result.AppendParameter(new Parameter { Key = "DaVinci:DsmVersion", Value = DsmVersion });
                result.AppendParameter(new Parameter { Key = "Balance:TechnicianId", Value = TechnicianId });
                // An empty address array adds no row at all.
                if (ServiceProviderAddress.Length != 0) {
                    result.AppendParameters(new MultipleValuesParameter { Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress });
                }
                result.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode) });
                if (HasTerminal) {
                    // Each designation, TDNR and serial number row is the stored value followed by
                    // the status text StatusFromBool gives for its check.
                    result.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                }
                result.AppendParameter(new Parameter { Key = "Balance:ModuleType", Value = BridgeModelDesignation + StatusFromBool(BridgeModelIsOk) });
                result.AppendParameter(new Parameter { Key = "Balance:ModuleTdnr", Value = BridgeTdnr + StatusFromBool(BridgeTdnrIsValid) });
                result.AppendParameter(new Parameter { Key = "Balance:ModuleSerialNumber", Value = BridgeSerialNumber + StatusFromBool(BridgeSerialNumberIsOk) });
                // Without a cell ID, the translatable key replaces the value and no status is
                // appended.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:CellId", Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                if (HasTerminal) {
                    result.AppendParameter(new Parameter { Key = "DaVinci:TerminalType", Value = TerminalModelDesignation + StatusFromBool(TerminalModelIsOk) });
                    // A null TDNR counts as invalid, and a null or empty serial number counts as
                    // failed.
                    result.AppendParameter(new Parameter { Key = "DaVinci:TerminalTdnr", Value = TerminalTdnr + StatusFromBool(TerminalTdnr != null && TerminalTdnr.IsValidProductTdnr) });
                    result.AppendParameter(new Parameter { Key = "DaVinci:TerminalSerialNumber", Value = TerminalSerialNumber + StatusFromBool(string.IsNullOrEmpty(TerminalSerialNumber) == false) });
                    result.AppendParameter(new Parameter { Key = "Balance:LcdType", Value = LcdType });
                    result.AppendParameter(new Parameter { Key = "Balance:TerminalMemoryBadDataBlocks", Value = TerminalMemoryBadBlocks });
                }
                result.AppendParameter(new TranslatableParameter { Key = "Balance:SystemNumberEvaluationUnit", Value = SystemNumberEvaluationUnit ?? "Balance:NotReadable" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:SystemNumberModule", Value = SystemNumberModule ?? "Balance:NotReadable" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ServiceCounter", Value = ServiceCounter ?? "Balance:NotReadable" });
                // A null ProductionInfo makes both the production date and the family cluster rows
                // unreadable.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate", Value = ProductionInfo != null ? ProductionInfo.ProductionDate.ToShortDateString() : "Balance:NotReadable" });
                result.AppendParameter(new Parameter { Key = "Balance:ModuleSoftwareVersion", Value = BridgeSoftwareVersion });
                if (HasTerminal) {
                    result.AppendParameter(new Parameter { Key = "Balance:TerminalSoftwareVersion", Value = TerminalSoftwareVersion });
                }
                result.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });
                result.AppendParameter(new Parameter { Key = "Balance:MainPcbId", Value = MainPcbId });
                result.AppendParameter(new TranslatableParameter
                                       {
                                           Key = "Balance:ServiceMenu",
                                           Value = ServiceMenuLock.HasValue ? EnumToTranslatableKey.GetKey(ServiceMenuLock) : "Balance:NotReadable"
                                       });
                result.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibrationWeight", Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable" });
                // These four rows dereference WeighingSetting directly, so it must have been read
                // in UpdateState.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:AutoZero", Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability) });
                result.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
                // AdjustmentInfo may be null; the null-conditional then passes null to
                // AdjustmentStateToKey for each of the four states.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });
                if (ApplicationActivationCounters != null) {
                    result.AppendTitle(new Title { Key = "Balance:Counters" });
                    result.AppendTitle(new Title { Key = "Balance:ApplicationActivationCounters" });
                    // One row per application, keyed by the application's translatable key, with
                    // its activation count as the value.
                    foreach (ApplicationActivationCounter item in ApplicationActivationCounters) {
                        result.AppendParameter(new Parameter { Key = EnumToTranslatableKey.GetKey(item.Application), Value = item.Activations.ToString() });
                    }                    
                }
                // Passed by ref, so the helper can append to or replace the assembled result
                // before it is stored.
                AddI14ContentToRecord(ref result);
                // The record is named after the runtime type and finished under the caller's task
                // name.
                RecordService.StartRecord(GetType().FullName);
                RecordService.AppendPart(result);
                RecordService.FinishRecord(taskName);
            } catch (Exception ex) {
                Logger logger = new Logger();
                logger.Error("Record creation threw an exception", ex);
            }
        }
    }
}
