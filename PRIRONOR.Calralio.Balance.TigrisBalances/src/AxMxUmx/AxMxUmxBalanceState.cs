/*
 * Reads a balance's identification, maintenance, calibration and settings data into one state
 * object and turns it into a formatted record. UpdateState first loads the type data store, then
 * reads each value from the balance in sequence. Reads wrapped in empty catch blocks keep the
 * earlier value when they fail, while the other reads let exceptions reach the caller. UpdateTdnr
 * checks the read Tdnr against the type data, so it must run after ModelDesignation, MainPcbId and
 * Tdnr are set. CreateRecord then formats the gathered values and passes the record to the record
 * service.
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
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    public class AxMxUmxBalanceState : BalanceState
    {
        /// <summary>
        /// Receives the record that CreateRecord builds, through a start, append and finish
        /// sequence.
        /// </summary>
        private readonly IRecordService _recordService;
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string? SwVersion { get; set; }

        public Tdnr Tdnr { get; set; }

        /// <summary>
        /// Written only by UpdateTdnr; it is false when no matching type data set has this Tdnr or
        /// when the lookup throws.
        /// </summary>
        public bool TdnrIsValid { get; private set; }

        public bool TdnrIsUpdated { get; set; }

        public string? SrNumber { get; set; }

        /// <summary>
        /// Compares against the serial number of the DsmDevice set in UpdateState; with no device
        /// it is true only when SrNumber is also null, and the string comparison never yields null.
        /// </summary>
        public override bool? SerialNumberIsOk => SrNumber == DsmDevice?.SerialNumber;

        public DateTime? NextBatteryChangeDate { get; private set; }

        public WeighingSetting WeighingSetting { get; private set; }

        public AxMxUmxBalanceState(ICore core
            , IBalance balance
            , IBalanceMaintenanceInfo balanceMaintenanceInfo
            , IModularBalanceModelDecomposer modelDecomposer
            , ITypeDataStore typeDataStore
            , IRecordService recordService) : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            _recordService = recordService;
        }

        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation during loading returns silently and leaves every value unread,
                // while any other failure is logged and rethrown.
                await Task.Run(() => { TypeDataStore.Initialize(); }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception e)
            {
                Logger.Error("Type data loading failed.", e);
                throw;
            }

            // Kept so that SerialNumberIsOk can compare the balance's serial number against the
            // device.
            DsmDevice = Core.Context?.DsmDevice;

            // Read balance data
            BalanceMode = await Balance.GetBalanceModeAsync(cancellationToken);

            try
            {
                // A failed read sets the model to null, which skips the approved-mode check below;
                // UpdateTdnr then sets TdnrIsValid to false if its search throws.
                ModelDesignation = await Balance.GetModelNameAsync(cancellationToken);
            }
            catch (Exception)
            {
                ModelDesignation = null;
            }

            MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);

            try
            {
                // A failed read keeps the previous value, and CreateRecord prints a null date as
                // not readable.
                LastServiceDate = await BalanceMaintenanceInfo.GetLastServiceDate(cancellationToken);
            }
            catch (Exception)
            {
                // ignored;
            }

            try
            {
                NextBatteryChangeDate = await BalanceMaintenanceInfo.GetNextBatteryChangeDate(cancellationToken);
            }
            catch (Exception)
            {
                // ignored;
            }

            // The cast requires the balance to implement ICompactBalance; otherwise the
            // InvalidCastException propagates out of UpdateState.
            SwVersion = await ((ICompactBalance)Balance).GetSoftwareVersionAsync(cancellationToken);

            Tdnr = await ((ICompactBalance)Balance).GetTdnrAsync(cancellationToken);

            // Placed after the Tdnr read, because the check compares the freshly read Tdnr with
            // the sets for the model and hardware id read above.
            UpdateTdnr();

            SrNumber = await Balance.GetSerialNumberAsync(cancellationToken);

            // A null model makes the length comparison false, so IsApprovedMode keeps its earlier
            // value.
            if (ModelDesignation?.Length > 0)
            {
                // The && short-circuits, so IsApprovedModel is queried only in weighing mode; in
                // any other mode the flag becomes false.
                IsApprovedMode = BalanceMode == BalanceMode.Weighing && await Balance.IsApprovedModel(cancellationToken);
            }

            try
            {
                // Failures in the following optional reads are swallowed, leaving the properties
                // as they were; CreateRecord prints a null CellId or calibration weight as not
                // readable.
                CellId = await Balance.GetCellIdAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                DefinitionUnit = await Balance.GetDefinitionUnitAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                StandardCalibrationWeight = await Balance.GetStandardCalibrationWeightAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            AdjustmentInfo = await Balance.GetAdjustmentInfo(cancellationToken);

            try
            {
                ProductionInfo = await Balance.GetProductionInfo(cancellationToken);
            }
            catch (Exception)
            {
            }

            // Unlike the optional reads above, a failure here propagates, and CreateRecord reads
            // its mode, environment, auto zero and readability.
            WeighingSetting = (await Balance.GetBalanceCondition(cancellationToken)).WeighingSetting;
        }

        public void UpdateTdnr()
        {
            try
            {
                // Groups the matching type data sets by Tdnr and keeps the first set of each
                // group; for example, sets with Tdnr 5, 5 and 7 give two sets, and a balance Tdnr
                // of 7 is valid.
                var distinctSetsWithLatestTime = TypeDataStore.SearchModel(ModelDesignation!)
                    .TypeDataSetsByHwId(MainPcbId!)
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First());

                // Any returns false for an empty sequence, so a model or hardware id with no sets
                // makes the Tdnr invalid.
                TdnrIsValid = distinctSetsWithLatestTime.Any(set => set.Tdnr == Tdnr);
            }
            catch (Exception)
            {
                TdnrIsValid = false;
            }
        }

        public override void CreateRecord(String taskName)
        {
            try
            {
                // Builds four titled sections in order: general, instrument, settings, and status
                // and statistics.
                FormattedResult record = new FormattedResult();
                record.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
                // A missing value is replaced by the translation key for not readable, which is
                // why these use TranslatableParameter.
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:LastServiceDate", Value = LastServiceDate == null ? "Balance:NotReadable" : LastServiceDate?.ToShortDateString() });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:NextBatteryChangeDate", Value = NextBatteryChangeDate == null ? "Balance:NotReadable" : NextBatteryChangeDate?.ToShortDateString() });

                record.AppendTitle(new Title() { Key = "Balance:InstrumentTitle" });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode) });
                record.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                // Prefixing an empty string turns the Tdnr into text before the status marker is
                // appended.
                record.AppendParameter(new Parameter { Key = "Balance:Tdnr", Value = "" + Tdnr + StatusFromBool(TdnrIsValid) });
                record.AppendParameter(new Parameter { Key = "Balance:SerialNumber", Value = SrNumber + StatusFromBool(SerialNumberIsOk) });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:CellId", Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:ProductionDate", Value = ProductionInfo == null ? "Balance:NotReadable" : ProductionInfo.ProductionDate.ToShortDateString() });
                record.AppendParameter(new Parameter { Key = "Balance:BridgeSoftwareVersion", Value = SwVersion });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:FamilyCluster", Value = ProductionInfo == null ? "Balance:NotReadable" : ProductionInfo.FamiliyCluster });

                record.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
                // The weight is formatted with DefinitionUnit, which is assumed to be non-null
                // whenever the weight was read.
                record.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibrationWeight", Value = StandardCalibrationWeight == null ? "Balance:NotReadable" : RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit!) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:AutoZero", Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability) });

                record.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });

                // The record is opened under this class's full type name and finished under the
                // caller's task name.
                _recordService.StartRecord(GetType().FullName!);
                _recordService.AppendPart(record);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers are not told when the record
                // could not be written.
                Logger.Error("Record creation threw an exception", e);
            }
        }

        /// <summary>
        /// One logger shared by all instances; UpdateState, UpdateTdnr and CreateRecord log
        /// failures through it.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
    }
}
