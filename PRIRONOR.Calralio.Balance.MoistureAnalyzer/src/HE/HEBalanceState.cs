/*
 * Builds a service record for the balance from state properties inherited from
 * MoistureAnalyzerBalanceState and passes it to the record service. CreateRecord fills one
 * FormattedResult in sections: service data, instrument identification, settings, status and
 * statistics, adjustments and counters. Some entries appear only when the hardware has the
 * feature: built-in weights, user sensitivity, a heater or an automated door. Values that are null
 * show Tags.NotReadable instead. After AddI14ContentToRecord, the result goes through StartRecord,
 * AppendPart and FinishRecord in that order. Any exception is logged and swallowed, so the caller
 * never sees a failure.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE
{
    public class HEBalanceState : MoistureAnalyzerBalanceState
    {
        #region Private Fields


        /// <summary>
        /// One logger instance is shared by all instances of this class.
        /// </summary>
        private static readonly ILogger Logger = new Logger();     
        private readonly IRecordService _recordService;

        #endregion

        public HEBalanceState(
            ICore core, 
            IBalance balance,
            IBalanceStatistics balanceStatistics,
            IRecordService recordService,
            IBuiltInWeights builtInWeights,
            IBalanceMaintenanceInfo balanceMaintenanceInfo,
            IModularBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore,
            IModularBalance modularBalance)
            :
            base(core, balance, balanceStatistics, recordService, builtInWeights, balanceMaintenanceInfo, modelDecomposer, typeDataStore, modularBalance)
        {
            // The base constructor has already received this argument before the check runs. A
            // null value throws with the parameter name as the message.
            if (recordService == null) throw new ArgumentException(nameof(recordService));

            // Kept here so CreateRecord can start, fill and finish the record itself.
            _recordService = recordService;
        }

        public override void CreateRecord(string taskName)
        {
            try
            {

                var result = new FormattedResult();
                //First part of the record
                result.AppendTitle(new Title { Key = Tags.GeneralTitle });
                // A missing date yields a null value here, not Tags.NotReadable.
                result.AppendParameter(new Parameter { Key = Tags.LastServiceDate, Value = LastServiceDate?.ToShortDateString() });
                result.AppendParameter(new Parameter { Key = Tags.NextServiceDate, Value = NextServiceDate?.ToShortDateString() });
                // The battery change date is recorded only for designations that do not start with
                // "HE".
                if (!ModelDesignation.StartsWith("HE"))
                {
                    result.AppendParameter(new Parameter { Key = Tags.NextBatteryChangeDate, Value = NextBatteryChangeDate?.ToShortDateString() });
                }
                result.AppendParameter(new Parameter { Key = Tags.ServiceTechnicianName, Value = ServiceTechnicianName });
                // The address block is added only when there is at least one entry.
                if (ServiceProviderAddress.Length > 0)
                    result.AppendParameters(new MultipleValuesParameter { Key = Tags.ServiceProviderAddress, Values = ServiceProviderAddress });

                //Second part of the record
                result.AppendTitle(new Title { Key = Tags.InstrumentTitle });
                result.AppendParameter(new TranslatableParameter { Key = Tags.BalanceMode, Value = EnumToTranslatableKey.GetKey(BalanceMode) });
                // The designation is suffixed with the result of StatusFromBool for its check
                // flag. The entries below use the same pattern, or Tags.NotReadable when the value
                // is null.
                result.AppendParameter(new Parameter { Key = Tags.InstrumentType, Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                result.AppendParameter(new TranslatableParameter { Key = Tags.BridgeType, Value = BridgeModelDesignation != null ? BridgeModelDesignation + StatusFromBool(BridgeModelIsOk) : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.BridgeTdnr, Value = BridgeTdnr != null ? BridgeTdnr + StatusFromBool(BridgeTdnrIsValid) : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.BridgeSerialNumber, Value = BridgeSerialNumber != null ? BridgeSerialNumber + StatusFromBool(BridgeSerialNumberIsOk) : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter {Key = Tags.CellId, Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : Tags.NotReadable});
                result.AppendParameter(new TranslatableParameter { Key = Tags.ProductionDate, Value = ProductionInfo != null ? ProductionInfo.ProductionDate.ToShortDateString() : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.ServiceCounter, Value = ServiceCounter ?? Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.BridgeSoftwareVersion, Value = BridgeSoftwareVersion ?? Tags.NotReadable });
                // Each software entry is written as "Item1 Item2". For example, ("Main", "1.2")
                // becomes "Main 1.2".
                result.AppendParameters(new TranslatableMultipleValuesParameter
                {
                    Key = Tags.PlatformInformation,
                    Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => item.Item1 + " " + item.Item2).ToArray() : new string[] { Tags.NotReadable }
                });
                result.AppendParameter(new TranslatableParameter { Key = Tags.FamilyCluster, Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.MainPcbId, Value = MainPcbId ?? Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.ServiceMenu, Value = ServiceMenuLock != null ? EnumToTranslatableKey.GetKey(ServiceMenuLock) : Tags.NotReadable });

                // The MAC block is written only when at least one entry exists, in the same "Item1
                // Item2" form.
                if (MacAddress != null && MacAddress.Length > 0)
                {
                    result.AppendParameters(new MultipleValuesParameter
                    {
                        Key = MaTagConstants.MacAddress,
                        Values = MacAddress != null ? MacAddress.Select(item => item.Item1 + " " + item.Item2).ToArray() : new string[] { Tags.NotReadable }
                    });
                }

                //Settings
                result.AppendTitle(new Title { Key = Tags.SettingsTitle });
                // The weight is formatted in DefinitionUnit through RecordHelper.
                result.AppendParameter(new TranslatableParameter { Key = Tags.StandardCalibrationWeight, Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : Tags.NotReadable });
                result.AppendParameter(new TranslatableParameter { Key = Tags.Environment, Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) });
                result.AppendParameter(new TranslatableParameter { Key = Tags.AutoZero, Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero) });

                //Status und Statistics
                result.AppendTitle(new Title { Key = Tags.StatusAndStatisticsTitle });

                //Adjustments
                result.AppendTitle(new Title { Key = Tags.Adjustments });
                // When AdjustmentInfo is null, AdjustmentStateToKey receives null for every
                // adjustment.
                result.AppendParameter(new TranslatableParameter { Key = Tags.ProductionLinearization, Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                // Standard calibration is listed only with built-in weights, and user calibration
                // only with user sensitivity.
                if (HasBuiltInWeights)
                    result.AppendParameter(new TranslatableParameter { Key = Tags.StandardCalibration, Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                result.AppendParameter(new TranslatableParameter { Key = Tags.ProductionCalibration, Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                if (HasUserSensitivity)
                    result.AppendParameter(new TranslatableParameter { Key = Tags.UserCalibration, Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });

                //Counters
                if (HasBuiltInWeights || HeaterOperatingInfo != null)
                {
                    // The Counters title is opened only when at least one counter group below will
                    // be written.
                    result.AppendTitle(new Title { Key = Tags.Counters });
                    if (HasBuiltInWeights)
                    {
                        result.AppendParameter(new Parameter { Key = MaTagConstants.TotalLoadedWeight, Value = TotalLoadedWeight });
                        result.AppendParameter(new Parameter { Key = MaTagConstants.TotalNumberOfWeighings, Value = TotalNumberOfWeighings });
                    }
                    if (HeaterOperatingInfo != null)
                    {
                        // Only the Hours and Minutes components are shown. For example, Hours 5
                        // and Minutes 7 give "5 h : 7 m".
                        result.AppendParameter(new Parameter
                        {
                            Key = MaTagConstants.HeaterOperatingHours,
                            Value = $"{HeaterOperatingInfo.OperatingTime.Hours} h : {HeaterOperatingInfo.OperatingTime.Minutes} m"
                        });
                        result.AppendParameter(new Parameter { Key = MaTagConstants.HeaterOperatingSince, Value = HeaterOperatingInfo.OperatingSince.ToShortDateString() });
                    }
                }

                // Appended after the counter block. With built-in weights, the Counters title is
                // always open at this point.
                if (HasBuiltInWeights)
                {
                    result.AppendParameter(new Parameter { Key = MaTagConstants.TotalMovementsOfBuiltInWeight, Value = TotalMovementsOfBuiltInWeight });
                }

                // Door cycle entries follow whatever title was appended last.
                if (HasAutomatedDoor)
                {
                    result.AppendParameter(new Parameter { Key = MaTagConstants.DoorCyclesTotal, Value = DoorCyclesInfo.Total.ToString() });
                    result.AppendParameter(new Parameter { Key = MaTagConstants.DoorCyclesSince, Value = DoorCyclesInfo.OperatingSince.ToShortDateString() });
                }

                // The result is passed by ref, so this call can append to it or replace it before
                // it is submitted.
                AddI14ContentToRecord(ref result);

                // The record is opened under this class's full type name and closed under
                // taskName.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(result);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                // Logged and swallowed, so a record that fails is simply not produced.
                Logger.Error("Record creation threw an exception", e);
            }
        }
    }
}
