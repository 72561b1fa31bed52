/*
 * Builds a service record for a WMS balance and passes it to the record service. CreateRecord
 * reads properties inherited from OemBalanceState and fills one FormattedResult in four titled
 * sections: service info, instrument details, settings, and status and statistics. Only after the
 * whole record is built does it call StartRecord, AppendPart and FinishRecord on the record
 * service, in that order. Any exception along the way is logged and not rethrown.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using System;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public class WmsBalanceState : OemBalanceState
    {
        #region private fields

        /// <summary>
        /// Static, so every instance writes through the same logger.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Keeps the record service that is also passed to the base constructor, so CreateRecord
        /// can use it.
        /// </summary>
        private readonly IRecordService _recordService;

        #endregion

        #region constructors

        public WmsBalanceState(ICore core,
            IBalance balance,
            IRecordService recordService,
            IBalanceMaintenanceInfo balanceMaintenanceInfo,
            IBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore,
            ICompactBalance compactBalance)
            : base(core, balance, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore, compactBalance)
        {
            _recordService = recordService;
        }

        #endregion

        #region public methods
        /// <summary>
        /// The taskName is passed only to FinishRecord, at the end.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                // The record is assembled in full before the service is called, so an exception
                // while building it means StartRecord is never reached.
                var record = new FormattedResult();

                // general title
                record.AppendTitle(new Title() { Key = "Balance:GeneralTitle" });

                // balance service info
                record.AppendParameter(new Parameter() { Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString() });
                // The null-conditional call leaves Value null when no next service date is known,
                // rather than throwing.
                record.AppendParameter(new Parameter() { Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString() });
                record.AppendParameter(new Parameter() { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName });

                // instrument title
                record.AppendTitle(new Title() { Key = "Balance:InstrumentTitle" });

                #region instrument details

                // A TranslatableParameter carries a localization key, here the one returned by
                // BalanceMode.GetKey(), instead of display text.
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:BalanceMode", Value = BalanceMode.GetKey() });
                // Each identity value is followed by the text that StatusFromBool returns for its
                // validity flag.
                record.AppendParameter(new Parameter() { Key = "Balance:ModuleType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                record.AppendParameter(new Parameter() { Key = "Balance:ModuleTdnr", Value = Tdnr + StatusFromBool(TdnrIsValid) });
                record.AppendParameter(new Parameter() { Key = "Balance:ModuleSerialNumber", Value = SerialNumber + StatusFromBool(SerialNumberIsOk) });
                // If CellId is null, the NotReadable key goes in the value; otherwise the value is
                // the id followed by its status text.
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:CellId", Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                // If ProductionInfo is missing, both this row and the family cluster row show the
                // NotReadable key.
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:ProductionDate", Value = ProductionInfo != null ? ProductionInfo.ProductionDate.ToShortDateString() : "Balance:NotReadable" });
                record.AppendParameter(new Parameter() { Key = "Balance:ModuleSoftwareVersion", Value = BridgeSoftwareVersion });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });
                record.AppendParameter(new Parameter() { Key = "Balance:MainPcbId", Value = MainPcbId });

                #endregion

                // settings title
                record.AppendTitle(new Title() { Key = "Balance:SettingsTitle" });

                #region settings

                // The calibration weight is formatted in DefinitionUnit; a null weight gives the
                // NotReadable key.
                record.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:StandardCalibrationWeight",
                    Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable"
                });

                // Each WeighingSetting member gives its own localization key through GetKey().
                record.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:WeighingMode",
                    Value = WeighingSetting.WeighingMode.GetKey()
                });
                record.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:Environment",
                    Value = WeighingSetting.EnvironmentMode.GetKey()
                });
                record.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:AutoZero",
                    Value = WeighingSetting.AutoZero.GetKey()
                });
                record.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:Readability",
                    Value = WeighingSetting.Readability.GetKey()
                });

                #endregion

                // status and statistics title
                record.AppendTitle(new Title() { Key = "Balance:StatusAndStatisticsTitle" });

                #region status and statistics title

                // If AdjustmentInfo is null, each of these four rows passes null to
                // AdjustmentStateToKey.
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                record.AppendParameter(new TranslatableParameter() { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });
                // Passed by ref, so the method adds more rows to this same record.
                AddI14ContentToRecord(ref record);

                #endregion

                // The record is named by the runtime type's full name, so a derived class records
                // under its own name.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(record);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                // The exception is logged here and swallowed, so the caller gets no sign that the
                // record was not saved.
                Logger.Error("Record creation threw an exception", e);
            }
        }

        #endregion
    }
}
