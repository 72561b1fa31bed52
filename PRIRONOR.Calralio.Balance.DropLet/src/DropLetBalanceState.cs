/*
 * Collects a DropLet balance's status on top of the shared balance state and turns it into a
 * formatted record. UpdateState first reads the corrupt EAROM page data and sets the page error
 * fields. It then runs the base update and reads the TDNR, weighing setting, hardware id and
 * pipette tolerance, checks the TDNR against the type data store, and resets the core's
 * device-info exclusion list. CreateRecord only reads properties, so its output reflects the last
 * completed UpdateState. HomeActivity reads PageValues from this class when it formats the pages.
 */
using System;
using System.Collections.Generic;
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
using Text = PRIRONOR.Calralio.Balance.DropLet.Properties.DropLetText;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public class DropLetBalanceState : BalanceState, ISharedExtension
    {
        /// <summary>
        /// Typed references kept next to what the base constructor receives; UpdateState and
        /// CreateRecord use these fields directly instead of going through the base class.
        /// </summary>
        private readonly ICompactBalance _compactBalance;
        private readonly IPipetteCheck _pipetteCheck;
        private readonly IRecordService _recordService;
        private ICore _core;

        /// <summary>
        /// Raw result of the last corrupt-page query. It is null until UpdateState first runs, and
        /// HomeActivity passes it unchanged to FormatCorruptEaromPages.
        /// </summary>
        public List<int> PageValues { get; private set; }
        public string PageErrorText { get; private set; } = "";

        private static readonly ILogger Logger = new Logger();

        /// <exclude />
        public DropLetBalanceState(ICore core, ICompactBalance balance, IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore, IPipetteCheck pipetteCheck, IRecordService iRecordService) : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            _compactBalance = balance;
            _pipetteCheck = pipetteCheck;
            _recordService = iRecordService;
            _core = core;
        }

        /// <summary>
        /// Gets the current TDNR of the balance
        /// </summary>
        public Tdnr Tdnr { get; private set; }

        /// <summary>
        /// Gets a value indicating whether or not the TDNR matches with TdnrExpected
        /// </summary>
        public bool TdnrIsValid { get; private set; }

        /// <summary>
        /// Gets the weighing setting
        /// </summary>
        public WeighingSetting WeighingSetting { get; private set; }

        /// <summary>
        /// Pipette tolerance in percent as last read from the pipette check; CreateRecord prints it
        /// followed by the localized percent text.
        /// </summary>
        public int Tolerance { get; private set; }

        /// <summary>
        /// Stays at the enum's default value unless the last page check found damage.
        /// </summary>
        public PageErrorState ActualPageErrorState { get; private set; }


        /// <inherit />
        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            // Page error fields are set when this check finds damage and are reset to their
            // initial values after a clean read.
            PageValues = await _compactBalance.GetCorruptEaromPages(cancellationToken);

            // Only a two-entry result whose second entry is positive counts as page damage; any
            // other length, or a second entry of zero or below, takes the reset branch.
            if (PageValues.Count == 2 && PageValues[1] > 0)
            {
                // Bit 0 of the second entry selects the message: for example [n, 3] gives
                // AllDataError, while [n, 4] gives DateWithoutCellDataError.
                if ((PageValues[1] & 1) != 0)
                {
                    PageErrorText = Text.EaromPageErrorWithCellData;
                    ActualPageErrorState = PageErrorState.AllDataError;
                }
                else
                {
                    PageErrorText = Text.EaromPageErrorWithoutCellData;
                    ActualPageErrorState = PageErrorState.DateWithoutCellDataError;
                }
            }
            else
            {
                PageErrorText = "";
                ActualPageErrorState = default(PageErrorState);
            }

            // The reads after this are awaited one after another, so an exception or cancellation
            // in any of them leaves every later property with its previous value.
            await base.UpdateState(cancellationToken);

            var tdnr = await _compactBalance.GetTdnrAsync(cancellationToken);
            Tdnr = tdnr;

            var condition = await Balance.GetBalanceCondition(cancellationToken);
            var weighingSetting = condition.WeighingSetting;
            WeighingSetting = weighingSetting;

            var hardWareIdentification = await Balance.GetHardwareIdentification(cancellationToken);
            var mainPcbId = hardWareIdentification;
            MainPcbId = mainPcbId;

            try
            {
                // Looks up the type data sets for this model and hardware id and keeps one set per
                // distinct TDNR. The TDNR is valid when any of them equals the TDNR just read.
                var list = TypeDataStore.SearchModel(
                        ModelDesignation)
                    .TypeDataSetsByHwId(MainPcbId)
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First());

                TdnrIsValid =
                    list.Any(set => set.Tdnr == Tdnr);
            }
            catch (Exception)
            {
                TdnrIsValid = false;
            }

            var tolerance = await _pipetteCheck.GetTolerancePercentAsync(cancellationToken);
            Tolerance = tolerance;

            // Clearing before adding leaves only the smart-check report exclusion in the list,
            // whatever it held before; the core state is refreshed after the change.
            _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
            _core.Context.DeviceInfoExclusionList.AddExclusion(PRIRONOR.Calralio.Balance.Properties.Text.CreateSmartCheckReport);
            _core.RefreshCoreState();
        }

        /// <inherit />
        public override void CreateRecord(string taskName)
        {
            // Any exception while building or storing the record is logged and not rethrown, so a
            // failure here does not reach the caller.
            try
            {
                // The result is built in four titled sections (service data, instrument identity,
                // settings, and status) before the I14 content is added.
                var result = new FormattedResult();

                result.AppendTitle(new Title { Key = "Balance:GeneralTitle" });
                result.AppendParameter(new Parameter { Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString() });
                result.AppendParameter(new Parameter {Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString()});
                result.AppendParameter(new Parameter {Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName});
                result.AppendParameters(new MultipleValuesParameter {Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress});

                result.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode) });
                // StatusFromBool's result for each ok flag is appended to the raw value, for
                // example the TDNR followed by the result for TdnrIsValid.
                result.AppendParameter(new Parameter { Key = "Balance:InstrumentType",  Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk) });
                result.AppendParameter(new Parameter { Key = "Balance:Tdnr", Value = Tdnr + StatusFromBool(TdnrIsValid) });
                result.AppendParameter(new Parameter { Key = "Balance:SerialNumber", Value = SerialNumber + StatusFromBool(SerialNumberIsOk) });
                // Unreadable values fall back to the translatable key Balance:NotReadable; CellId,
                // ProductionInfo and SoftwareVersionList are each checked for null first.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:CellId", Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate", Value = ProductionInfo == null ? "Balance:NotReadable" : ProductionInfo.ProductionDate.ToShortDateString() });
                // Each software version pair becomes one line, with its two items joined by a
                // space.
                result.AppendParameters(new TranslatableMultipleValuesParameter { Key = "Balance:PlatformInformation", Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => item.Item1 + " " + item.Item2).ToArray() : new []{"Balance:NotReadable"} });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });
                result.AppendParameter(new Parameter { Key = "Balance:MainPcbId", Value = MainPcbId });

                result.AppendTitle(new Title { Key = "Balance:SettingsTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "DropLet:StandardTestWeight", Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:PipetteTolerance", Value = Tolerance + " " + PRIRONOR.Calralio.Balance.Properties.Text.Percent });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability) });

                result.AppendTitle(new Title { Key = "Balance:StatusAndStatisticsTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration) });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration) });

                // Passed by ref, so the record service receives whatever instance this call leaves
                // in result.
                AddI14ContentToRecord(ref result);

                // The record is opened only after the whole result is built, receives it as one
                // part, and is closed under the given task name; the type's full name identifies
                // the record source.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(result);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                Logger.Error("Record creation threw an exception", e);
            }
        }
    }
}
