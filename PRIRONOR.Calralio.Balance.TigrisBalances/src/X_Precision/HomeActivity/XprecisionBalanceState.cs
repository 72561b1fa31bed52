/*
 * Extends the shared balance state with an exclusion that depends on inclination, and with a
 * service record. UpdateState reads the inclination state before running the base update, so the
 * device-info exclusion list is already set when the base logic runs. CreateRecord gathers the
 * state's populated properties into one FormattedResult of titled sections and passes it to the
 * record service in a start, append, finish sequence.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.HomeActivity
{
    public class XprecisionBalanceState : TigrisBalanceState
    {
        public XprecisionBalanceState(PRIRONOR.Calralio.ICore core, IBalance balance, IBalanceStatistics balanceStatistics,
            IRecordService recordService, IBalanceMaintenanceInfo balanceMaintenanceInfo, IModularBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore, IModularBalance modularBalance)
            : base(core, balance, balanceStatistics, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore, modularBalance) { }

        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            var tilt = await Balance.GetInclinationState(cancellationToken);
            // When inclination is enabled, the exclusion list is reset to hold only the
            // level-sensor adjustment title; otherwise the list is left as it was.
            if (tilt == InclinationState.Enabled)
            {
                Core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                Core.Context.DeviceInfoExclusionList.AddExclusion(PRIRONOR.Calralio.Balance.Properties.Text.LevelSensorAdjustmentTitle);
            }
            await base.UpdateState(cancellationToken);
        }

        public override void CreateRecord(string taskName)
        {
            try
            {
                // Everything below runs inside the try block, so any failure, from a null property
                // to the record service, is logged and not passed to the caller.
                FormattedResult data = new FormattedResult();

                data.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
                // The null-conditional calls leave a date parameter's value null, rather than
                // throwing, when the date is unknown.
                data.AppendParameter(new Parameter { Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString() });
                data.AppendParameter(new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString() });
                data.AppendParameter(new Parameter { Key = "Balance:NextBatteryChangeDate", Value = NextBatteryChangeDate?.ToShortDateString() });
                data.AppendParameter(new Parameter { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName });

                // The address block is added only when the address has entries, and it records
                // several values under one key.
                if (ServiceProviderAddress.Length > 0)
                    data.AppendParameters(new MultipleValuesParameter { Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress });

                data.AppendTitle(new Title() { Key = "Balance:InstrumentTitle" });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:BalanceMode", Value = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(BalanceMode) });
                // Each identity value is followed by the suffix that StatusFromBool returns for
                // its check flag.
                data.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                data.AppendParameter(new Parameter { Key = "DaVinci:BridgeType", Value = BridgeModelDesignation + StatusFromBool(BridgeModelIsOk) });
                data.AppendParameter(new Parameter { Key = "DaVinci:BridgeTdnr", Value = BridgeTdnr + StatusFromBool(BridgeTdnrIsValid) });
                data.AppendParameter(new Parameter { Key = "DaVinci:BridgeSerialNumber", Value = BridgeSerialNumber + StatusFromBool(BridgeSerialNumberIsOk) });
                // Translatable parameters fall back to the Balance:NotReadable key whenever their
                // source is null, or, for the service menu lock, has no value.
                data.AppendParameter(new TranslatableParameter { Key = "Balance:CellId", Value = (CellId != null) ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate", Value = (ProductionInfo != null) ? ProductionInfo.ProductionDate.ToShortDateString() : "Balance:NotReadable" });
                data.AppendParameter(new Parameter { Key = "Balance:BridgeSoftwareVersion", Value = BridgeSoftwareVersion });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster", Value = (ProductionInfo != null) ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });
                data.AppendParameter(new Parameter { Key = "Balance:MainPcbId", Value = MainPcbId });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:ServiceMenu", Value = ServiceMenuLock.HasValue ? PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(ServiceMenuLock) : "Balance:NotReadable" });

                data.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
                // RecordHelper formats the weight in DefinitionUnit, and the weighing settings
                // below become translation keys derived from their enum values.
                data.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibrationWeight", Value = (StandardCalibrationWeight != null) ? PRIRONOR.Calralio.Balance.Record.RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable" });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:AutoZero", Value = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(WeighingSetting.Readability) });

                data.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
                // If AdjustmentInfo is null, each adjustment state is passed as null, and
                // AdjustmentStateToKey produces the value.
                data.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                data.AppendParameter(new TranslatableParameter { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });

                // The counters section, including both titles, appears only when counters exist.
                // Each counter adds one parameter, keyed by its application's translation key,
                // with the activation count as text.
                if (ApplicationActivationCounters != null)
                {
                    data.AppendTitle(new Title { Key = "Balance:Counters" });
                    data.AppendTitle(new Title { Key = "Balance:ApplicationActivationCounters" });
                    foreach (var counter in ApplicationActivationCounters)
                        data.AppendParameter(new Parameter { Key = PRIRONOR.Calralio.Localization.EnumToTranslatableKey.GetKey(counter.Application), Value = counter.Activations.ToString() });
                }
                // Data is passed by ref, so the helper can add to it or replace it before it is
                // recorded.
                AddI14ContentToRecord(ref data);
                // The record is opened under this type's full name, receives the single part, and
                // is closed under taskName; these three calls must stay in this order.
                RecordService.StartRecord(GetType().FullName);
                RecordService.AppendPart(data);
                RecordService.FinishRecord(taskName);
            }
            catch (Exception ex)
            {
                new PRIRONOR.Calralio.Logging.Logger().Error("Record creation threw an exception", ex);
            }
        }
    }
}
