/*
 * Collects a snapshot of a balance's identity, maintenance dates, weighing settings and usage
 * counters, then renders it as a formatted service record. UpdateState lets the base class refresh
 * first and then queries the maintenance info, the compact balance interface, the type data store
 * and the statistics service in a fixed sequence, storing each answer in a property. Many of these
 * queries leave their property null when they fail instead of aborting the refresh. CreateRecord
 * later reads those properties and skips null values or shows them as not readable, then hands the
 * result to the record service. CreateRecord dereferences WeighingSetting without a null check, so
 * it depends on a completed UpdateState; an exception there is caught and logged, and no record is
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using PRIRONOR.Calralio.Logging;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class MarcoPoloBalanceState : BalanceState, ISharedExtension
    {
        /// <summary>
        /// Shared by all instances; only the catch in CreateRecord writes to it.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private readonly ICompactBalance _compactBalance;
        private readonly IBalanceStatistics _balanceStatistics;
        private readonly IRecordService _recordService;

        /// <summary>
        /// Null whenever the maintenance query throws, whatever the exception; CreateRecord then
        /// leaves the battery line out entirely.
        /// </summary>
        public DateTime? NextBatteryChangeDate { get; private set; }

        /// <summary>
        /// Read from the compact balance on every refresh and printed in the record together with
        /// the TdnrIsValid status.
        /// </summary>
        public Tdnr Tdnr { get; private set; }
        /// <summary>
        /// True only if Tdnr equals the Tdnr of one of the type data sets found for the model and
        /// main PCB ID; false on any lookup error.
        /// </summary>
        public bool TdnrIsValid { get; private set; }

        public WeighingSetting WeighingSetting { get; private set; }
        /// <summary>
        /// Null in approved mode or when the balance answers with a syntax error; CreateRecord
        /// prints it only when it is non-null and non-zero.
        /// </summary>
        public decimal? CsaCorrectionFactor { get; private set; }
        /// <summary>
        /// The counters are kept as raw text. Each one is null when its statistics query raises
        /// SyntaxErrorException; any other exception propagates out of UpdateState.
        /// </summary>
        public string TotalNumberOfKeyPresses { get; private set; }
        public string TotalNumberOfBuiltInWeightMovements { get; private set; }
        public string OperatingHoursSinceLastService { get; private set; }
        public string TotalLoadWeighed { get; private set; }
        public string TotalNumberOfWeighings { get; private set; }
        /// <summary>
        /// Null on a syntax error; otherwise printed as days and hours by AppendCounters.
        /// </summary>
        public OperatingHours OperatingHours { get; private set; }
        public OperatingHours BacklightOperatingHours { get; private set; }
        public Duration PowerUpTime { get; private set; }
        /// <summary>
        /// Null after any exception, which hides the whole activation section of the record.
        /// </summary>
        public IEnumerable<ApplicationActivationCounter> ApplicationActivationCounters { get; private set; }

        /// <summary>
        /// Starts true, and UpdateExclusionList is the only code that changes it, always to false,
        /// so once cleared it stays false for this instance.
        /// </summary>
        public bool UserAdjustmentsAllowed { get; private set; } = true;

        /// <summary>
        /// Null when the query throws; the record then shows the not-readable key for the service
        /// menu.
        /// </summary>
        public ServiceMenuLock? ServiceMenuLock { get; private set; }

        /// <summary>
        /// Exposes the statistics service to subclasses, for example overrides of AppendCounters.
        /// </summary>
        protected IBalanceStatistics BalanceStatistics => _balanceStatistics;

        /// <summary>
        /// Used only to reach the device info exclusion list.
        /// </summary>
        private readonly ICore _core;


        /// <summary>
        /// Passes the shared dependencies to the base class and keeps the record, compact balance,
        /// statistics and core services for the queries below.
        /// </summary>
        public MarcoPoloBalanceState(ICore core, IBalance balance, IRecordService recordService, 
            IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, 
            ITypeDataStore typeDataStore, ICompactBalance compactBalance, IBalanceStatistics balanceStatistics)
            : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            _recordService = recordService;
            _compactBalance = compactBalance;
            _balanceStatistics = balanceStatistics;
            _core = core;
        }

        /// <summary>
        /// The base refresh runs first. The queries after it read inherited values such as
        /// ModelDesignation and IsApprovedMode.
        /// </summary>
        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            await base.UpdateState(cancellationToken);

            try
            {
                NextBatteryChangeDate = await BalanceMaintenanceInfo.GetNextBatteryChangeDate(cancellationToken);
            }
            catch (Exception)
            {
                NextBatteryChangeDate = null;
            }

            // Not guarded: if this call throws, the rest of the refresh is skipped and the
            // remaining properties keep their previous values.
            Tdnr = await _compactBalance.GetTdnrAsync(cancellationToken);

            // Must come before the validity check, which filters the type data sets by this ID.
            MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);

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
                // Deduplicates the sets by Tdnr, keeping the first of each group. For example,
                // sets with Tdnr A, A and B reduce to A and B, so a balance reporting B is valid
                // and one reporting C is not.
                var typeDataSets = TypeDataStore.SearchModel(ModelDesignation).TypeDataSetsByHwId(MainPcbId).GroupBy(o => o.Tdnr).Select(group => group.First());
                TdnrIsValid = typeDataSets.Any(set => set.Tdnr == Tdnr);
            }
            catch (Exception)
            {
                TdnrIsValid = false;
            }

            // Runs synchronously; the token is passed along but not used in the shown body.
            UpdateExclusionList(cancellationToken);


            // Not guarded; WeighingSetting must be set here because CreateRecord reads its fields
            // directly.
            var condition = await Balance.GetBalanceCondition(cancellationToken);
            WeighingSetting = condition.WeighingSetting;

            // In approved mode the factor is never queried and always left null.
            if (IsApprovedMode)
            {
                CsaCorrectionFactor = null;
            }
            else
            {
                try
                {
                    // Only SyntaxErrorException is absorbed here; any other failure ends
                    // UpdateState.
                    CsaCorrectionFactor = await _compactBalance.GetCsaCorrectionFactorAsync(cancellationToken);
                }
                catch (SyntaxErrorException)
                {
                    CsaCorrectionFactor = null;
                }
            }

            try
            {
                TotalNumberOfKeyPresses = await _balanceStatistics.GetTotalNumberOfKeyPressesAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                TotalNumberOfKeyPresses = null;
            }

            try
            {
                TotalNumberOfBuiltInWeightMovements = await _balanceStatistics.GetTotalNumberOfBuiltInWeightMovementsAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                TotalNumberOfBuiltInWeightMovements = null;
            }

            try
            {
                OperatingHoursSinceLastService = await _balanceStatistics.GetOperatingHoursSinceLastServiceAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                OperatingHoursSinceLastService = null;
            }

            try
            {
                TotalLoadWeighed = await _balanceStatistics.GetTotalLoadWeighedAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                TotalLoadWeighed = null;
            }

            try
            {
                TotalNumberOfWeighings = await _balanceStatistics.GetTotalNumberOfWeighingsAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                TotalNumberOfWeighings = null;
            }

            try
            {
                OperatingHours = await _balanceStatistics.GetOperatingHoursAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                this.OperatingHours = null;
            }

            try
            {
                BacklightOperatingHours = await _balanceStatistics.GetBacklightOperatingHoursAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                BacklightOperatingHours = null;
            }

            try
            {
                PowerUpTime = await _balanceStatistics.GetPowerUpTimeAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                PowerUpTime = null;
            }

            try
            {
                // Unlike the statistics queries above, this one absorbs every exception type.
                ApplicationActivationCounters = await _balanceStatistics.GetApplicationActivationsAsync(cancellationToken);
            }
            catch (Exception)
            {
                ApplicationActivationCounters = null;
            }
        }

        /// <summary>
        /// When adjustments are not selectable, this hides the user calibration line from the
        /// record. It also replaces the whole device info exclusion list with a single entry. When
        /// they are selectable, neither the flag nor the list is touched.
        /// </summary>
        protected virtual void UpdateExclusionList(CancellationToken cancellationToken)
        {
            if (!AreAdjustmentsSelectable(ModelDesignation))
            {
                UserAdjustmentsAllowed = false;

                _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.ExternalUserSensitivityAdjustmentTitle);
            }
        }

        /// <summary>
        /// Walks the model's type data sets from last to first. For each set it reads the
        /// DifferenceWeighingMinimum element keyed by the fifth Tdnr part and looks for the first
        /// command starting with XP0333. The first set that has such a command decides: exactly
        /// "XP0333 0" gives false, and any other text gives true. If no set has the command, or any
        /// lookup throws, the result is true. Example: for sets [S1, S2] where S2 lacks the command
        /// and S1 has "XP0333 0", the result is false.
        /// </summary>
        public bool AreAdjustmentsSelectable(string systemModel)
        {
            try
            {
                var typeDataSets = TypeDataStore.SearchModel(systemModel).AllTypeDataSets;

                foreach (var typeDataSet in typeDataSets.Reverse())
                {
                    var setting = TypeDataStore
                        .GetTypeDataElement(TypeDataElementType.DifferenceWeighingMinimum, typeDataSet.Tdnr.Parts[4]).Commands.FirstOrDefault(
                            c => c.StartsWith("XP0333"));
                    if (setting != null)
                    {
                        return setting != "XP0333 0";
                    }
                }

            }
            catch (Exception)
            {
                // ignored
            }

            return true;
        }

        /// <summary>
        /// Builds the sections in a fixed order: general, instrument, settings, status and
        /// statistics, counters, then activations and the I14 content. Only afterwards does it
        /// submit them as one part. Any exception while building or submitting is logged and not
        /// rethrown, so the caller gets no failure signal.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title(){Key = "Balance:GeneralTitle"});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:LastServiceDate", Value = LastServiceDate?.ToShortDateString()});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:NextServiceDate", Value = NextServiceDate?.ToShortDateString()});

                // A null date drops this line instead of showing it as not readable.
                if (NextBatteryChangeDate != null)
                {
                    formattedResult.AppendParameter(new Parameter {Key = "Balance:NextBatteryChangeDate", Value = NextBatteryChangeDate?.ToShortDateString()});
                }

                formattedResult.AppendParameter(new Parameter { Key = "Balance:ServiceTechnicianName", Value = ServiceTechnicianName });
                formattedResult.AppendParameters(new MultipleValuesParameter { Key = "Balance:ServiceProviderAddress", Values = ServiceProviderAddress });

                formattedResult.AppendTitle(new Title {Key = "Balance:InstrumentTitle"});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:BalanceMode", Value = EnumToTranslatableKey.GetKey(BalanceMode)});
                // Each identity value is followed by the text StatusFromBool returns for its check
                // flag.
                formattedResult.AppendParameter(new Parameter {Key = "Balance:InstrumentType", Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk)});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:Tdnr", Value = Tdnr + StatusFromBool(TdnrIsValid)});
                formattedResult.AppendParameter(new Parameter {Key = "Balance:SerialNumber", Value = SerialNumber + StatusFromBool(SerialNumberIsOk)});
                // A translatable value is either the "Balance:NotReadable" key or the actual text,
                // depending on whether the source value is present.
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:CellId", Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : "Balance:NotReadable"});
                formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:ProductionDate", Value = ProductionInfo == null ? "Balance:NotReadable" : ProductionInfo.ProductionDate.ToShortDateString() });
                formattedResult.AppendParameters(new TranslatableMultipleValuesParameter
                {
                    Key = ($"Balance:PlatformInformation"),
                    Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => item.Item1 + " " + item.Item2).ToArray() : new[] { "Balance:NotReadable" }
                });

                formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:FamilyCluster", Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : "Balance:NotReadable" });

                formattedResult.AppendParameter(new Parameter { Key = "Balance:MainPcbId", Value = MainPcbId });

                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ServiceMenu", Value = ServiceMenuLock!=null? EnumToTranslatableKey.GetKey(ServiceMenuLock): "Balance:NotReadable"});

                formattedResult.AppendTitle(new Title {Key = "Balance:SettingsTitle"});

                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:StandardCalibrationWeight", Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : "Balance:NotReadable"});

                // Throws a NullReferenceException if WeighingSetting was never set; the outer
                // catch then logs it.
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(WeighingSetting.WeighingMode)});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(WeighingSetting.EnvironmentMode)});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:AutoZero", Value = EnumToTranslatableKey.GetKey(WeighingSetting.AutoZero)});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(WeighingSetting.Readability)});

                formattedResult.AppendTitle(new Title {Key = "Balance:StatusAndStatisticsTitle"});

                // Zero is suppressed just like null, so only a readable, non-zero factor appears.
                if (CsaCorrectionFactor != null)
                {
                    if (CsaCorrectionFactor != 0)
                    {
                        formattedResult.AppendParameter(new Parameter{Key = "Balance:CustomerStandardAdjustmentTitle", Value = CsaCorrectionFactor.ToString()});
                    }
                }

                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ProductionLinearization", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization)});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:StandardCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration)});
                formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:ProductionCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration)});

                // Omitted once UpdateExclusionList has cleared the flag.
                if (UserAdjustmentsAllowed)
                {
                    formattedResult.AppendParameter(new TranslatableParameter {Key = "Balance:UserCalibration", Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration)});
                }

                // Virtual, so a subclass can replace the counters section while keeping the
                // surrounding order.
                AppendCounters(formattedResult);

                if (ApplicationActivationCounters != null)
                {
                    formattedResult.AppendTitle(new Title {Key = "Balance:ApplicationActivationCounters"});
                    foreach (var applicationActivation in ApplicationActivationCounters)
                    {
                        formattedResult.AppendParameter(new Parameter
                        {
                            Key = EnumToTranslatableKey.GetKey(applicationActivation.Application),
                            Value = applicationActivation.Activations.ToString()
                        });
                    }
                }

                // Passed by ref, so the method may replace the instance; the submission below uses
                // whatever instance it leaves behind.
                AddI14ContentToRecord(ref formattedResult);

                // The record is started under the runtime type's full name and finished under the
                // caller's task name, with exactly one part appended between these calls.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                Logger.Error("Record creation threw an exception", e);
            }
        }

        /// <summary>
        /// The Counters title is always written, even if every counter is null; each counter line
        /// appears only when its value is non-null.
        /// </summary>
        protected virtual void AppendCounters(FormattedResult formattedResult)
        {
            formattedResult.AppendTitle(new Title { Key = "Balance:Counters" });

            if(TotalNumberOfKeyPresses!=null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalKeyPresses", Value = TotalNumberOfKeyPresses });
            if (TotalNumberOfBuiltInWeightMovements != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalWeightMovements", Value = TotalNumberOfBuiltInWeightMovements });
            if (OperatingHoursSinceLastService != null)
                formattedResult.AppendParameter(new Parameter {Key = "Balance:OperatingHoursSinceService", Value = OperatingHoursSinceLastService});
            if (TotalLoadWeighed != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalLoadWeighed", Value = TotalLoadWeighed });
            if (TotalNumberOfWeighings != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalNumberOfWeighings", Value = TotalNumberOfWeighings });
            if (OperatingHours != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:OperatingHours", Value = $"{OperatingHours.Days} d : {OperatingHours.Hours} h" });
            if (BacklightOperatingHours != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:BacklightOperatingHours", Value = $"{BacklightOperatingHours.Days} d : {BacklightOperatingHours.Hours} h" });
            if (PowerUpTime != null)
                formattedResult.AppendParameter(new Parameter { Key = "Balance:PowerUpTime", Value = $"{PowerUpTime.Days} d : {PowerUpTime.Hours} h : {PowerUpTime.Minutes} m : {PowerUpTime.Seconds} s" });

        }
    }
}
