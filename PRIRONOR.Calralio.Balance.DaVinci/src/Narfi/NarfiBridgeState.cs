/*
 * Collects Narfi bridge identification data and turns it, together with inherited balance state,
 * into a formatted service record. UpdateState refreshes the base state, then reads the Tdnr, the
 * hardware identification, the bridge serial number and the software version from the balance and
 * stores them in properties. CreateRecord reads only stored properties, so its content reflects
 * the last UpdateState call, and values that are still null appear as the not-readable key. It
 * assembles one FormattedResult covering general, instrument, settings, calibration, tolerance
 * profile and adjustment status sections and hands it to the record service as a single part.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi
{
    public class NarfiBridgeState : BalanceState
    {
        /// <summary>
        /// Shared by all instances and used only to log record creation failures.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Kept with its compact-balance type for the Tdnr, serial number and software version
        /// calls; the base class receives the same object cast to IBalance, and that cast throws in
        /// the constructor if the object does not implement IBalance.
        /// </summary>
        private readonly ICompactBalance _balance;
        /// <summary>
        /// Target of CreateRecord; each call starts, fills and finishes one record.
        /// </summary>
        private readonly Calralio.Record.IRecordService _recordService;

        /// <summary>
        /// Used to clear the device info exclusions at the end of each update that completes.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Set by UpdateState and null until then.
        /// </summary>
        public Tdnr MyTdnr
        {
            get;
            private set;
        }

        /// <summary>
        /// Empty string, not null, when the serial number read fails.
        /// </summary>
        public string BridgeSerialNumber
        {
            get;
            private set;
        }

        public string BridgeSoftwareVersion
        {
            get;
            private set;
        }

        public PageErrorState ActualPageErrorState
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the record service, core and balance locally; every other argument goes only to
        /// BalanceState.
        /// </summary>
        public NarfiBridgeState(ICore core, ICompactBalance balance, IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore, Calralio.Record.IRecordService recordService)
            : base(core, (IBalance)balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            _recordService = recordService;
            _core = core;
            _balance = balance;
        }

        /// <summary>
        /// Each step awaits the previous one, so a failure in the base update, the Tdnr read, the
        /// hardware id read or the software version read propagates and skips all later steps,
        /// including clearing the exclusion list.
        /// </summary>
        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            await Task.FromResult(0);

            // The base state is refreshed first so that inherited properties are current before
            // the Narfi-specific reads.
            await base.UpdateState(cancellationToken);

            var tdnr = await _balance.GetTdnrAsync(cancellationToken);
            MyTdnr = tdnr;

            // Reads through the inherited Balance member rather than _balance and writes the
            // inherited MainPcbId, which CreateRecord shows.
            var mainPcbId = await Balance.GetHardwareIdentification(cancellationToken);
            MainPcbId = mainPcbId;

            // Only this read is guarded: any exception, including a failed cast to IDevice, leaves
            // an empty serial number instead of aborting the update.
            try
            {
                BridgeSerialNumber = await ((IDevice)_balance).GetSerialNumberAsync(cancellationToken);
            }
            catch (Exception)
            {
                BridgeSerialNumber = "";
            }

            var bridgeSw = await _balance.GetSoftwareVersionAsync(cancellationToken);
            BridgeSoftwareVersion = bridgeSw;
            // Runs last, so exclusions are cleared only after every read above has completed.
            _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
        }

        /// <summary>
        /// Any exception while building or writing is logged and swallowed, so callers never see
        /// it, and FinishRecord is not reached when an earlier step throws.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                // Page 1
                var generalTitle = new FormattedResult();
                generalTitle.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
                // A missing date gives a null value through the null-conditional call rather than
                // the not-readable key.
                generalTitle.AppendParameter(new Parameter { Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString() });
                generalTitle.AppendParameter(new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString() });
                generalTitle.AppendParameter(new Parameter { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName });
                generalTitle.AppendParameters(new MultipleValuesParameter { Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress });
                // Instrument info
                generalTitle.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode) });
                generalTitle.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                // Shows the inherited SerialNumber with its status suffix under the bridge serial
                // number key.
                generalTitle.AppendParameter(new Parameter { Key = "DaVinci:BridgeSerialNumber", Value = SerialNumber + StatusFromBool(SerialNumberIsOk) });

                // Translatable rows fall back to the Balance:NotReadable key when their source is
                // null, so the row carries a translation key instead of a value.
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:CellId", Value = (CellId != null) ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate", Value = (ProductionInfo != null) ? ProductionInfo.ProductionDate.ToShortDateString() : "Balance:NotReadable" });
                // Each version tuple becomes "Item1 Item2", e.g. ("Bridge", "1.20") gives "Bridge
                // 1.20"; a null list yields the single not-readable key.
                generalTitle.AppendParameters(new TranslatableMultipleValuesParameter { Key = "Balance:PlatformInformation", Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => item.Item1 + " " + item.Item2).ToArray() : new string[] { "Balance:NotReadable" } });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:MainPcbId", Value = MainPcbId ?? "Balance:NotReadable" });

                generalTitle.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
                // Formats the weight in DefinitionUnit through RecordHelper; a null weight yields
                // the not-readable key.
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibrationWeight", Value = (StandardCalibrationWeight != null) ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable" });

                // This method appends these section titles and table headers without any rows.
                generalTitle.AppendTitle(new Title { Key = "Balance:ServiceToleranceProfile" });

                generalTitle.AppendTitle(new Title { Key = "Balance:Calibrations" });
                generalTitle.AppendTableHeader(new TableHeader { Keys = new[] { "Balance:ID", "Balance:Name", "Balance:CertificateId", "Balance:LastCalibration", "Balance:NextCalibration", "Balance:Validity" } });


                // Page 2
                generalTitle.AppendTitle(new Title { Key = "DaVinci:CustomerToleranceProfilesTitle" });
                generalTitle.AppendTableHeader(new TableHeader { Keys = new[] { "Balance:ID", "Balance:Name", "Balance:CalibrationId", "Balance:IsDefault" } });

                // Page 3
                generalTitle.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
                // statistics
                generalTitle.AppendParameter(new TranslatableParameter { Key = "DaVinci:Prescaler", Value = AdjustmentStateToKey(AdjustmentInfo?.Prescaler) });
                // Each adjustment flag goes through AdjustmentStateToKey; when AdjustmentInfo is
                // null, null is passed for every flag.
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });

                generalTitle.AppendParameter(new TranslatableParameter { Key = "DaVinci:LoadDriftCompensation", Value = AdjustmentStateToKey(AdjustmentInfo?.LoadDriftCompensation) });
                generalTitle.AppendParameter(new TranslatableParameter { Key = "DaVinci:PowerUpDriftCompensation", Value = AdjustmentStateToKey(AdjustmentInfo?.PowerUpDriftCompensation) });


                // Passed by ref, so whatever instance the helper leaves in generalTitle is the one
                // appended below, and its content, if any, follows the page 3 statistics.
                AddI14ContentToRecord(ref generalTitle);
                // Start, append and finish run in this order; the record is keyed by this type's
                // full name and closed under taskName.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(generalTitle);
                _recordService.FinishRecord(taskName);
            }
            catch(Exception e)
            {
                Logger.Error("Record creation threw an exception", e);
            }
        }
    }
}
