/*
 * Gathers the diagnostic state of a balance made of a separate bridge and terminal, and writes
 * that state into a service record. UpdateState first checks corrupt EAROM pages (in Normal mode
 * only) and runs the base update. It then reads the model designations, Tdnr values, serial
 * numbers, software versions and system capabilities of both parts, and checks each Tdnr against
 * the type data store. From these it rebuilds the shared exclusion list and additional-info
 * dictionary in the core context, then loads tolerance profiles and calibrations. CreateRecord
 * formats the collected values, so UpdateState has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using FormattedResult = PRIRONOR.Calralio.Record.FormattedResult;
using MultipleValuesParameter = PRIRONOR.Calralio.Record.MultipleValuesParameter;
using Parameter = PRIRONOR.Calralio.Record.Parameter;
using TableHeader = PRIRONOR.Calralio.Record.TableHeader;
using TranslatableMultipleValuesParameter = PRIRONOR.Calralio.Record.TranslatableMultipleValuesParameter;
using TranslatableParameter = PRIRONOR.Calralio.Record.TranslatableParameter;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Adds bridge and terminal details, page error state, system capabilities, tolerance profiles
    /// and calibrations to the base balance state; every property here is set only by UpdateState.
    /// </summary>
    public class DaVinciBalanceState : BalanceState
    {
        /// <summary>
        /// Used in this class only by CreateRecord, to report an exception instead of passing it
        /// on.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Kept here as well as in the base so the Ok checks can map the balance model name to its
        /// expected bridge and terminal models, and so UpdateState can ask whether the model is
        /// approved.
        /// </summary>
        private readonly IModularBalanceModelDecomposer _modelDecomposer;
        /// <summary>
        /// Source of every bridge, terminal, capability and corrupt-page read in UpdateState.
        /// </summary>
        private readonly IModularBalance _modularBalance;
        /// <summary>
        /// UpdateState loads profiles through this manager and then copies its
        /// ServiceToleranceProfile and ToleranceProfiles references.
        /// </summary>
        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly ICalibrationManager _calibrationManager;
        /// <summary>
        /// CreateRecord starts, fills and finishes one record through this service.
        /// </summary>
        private readonly IRecordService _recordService;
        /// <summary>
        /// Its Context holds the exclusion list and additional-info dictionaries that UpdateState
        /// clears and fills again.
        /// </summary>
        private readonly ICore _core;

        public string BridgeModelDesignation { get; private set; }

        /// <summary>
        /// Raw result of the last corrupt-page read; it stays null, or keeps its previous value,
        /// whenever the balance is not in Normal mode.
        /// </summary>
        public List<int> PageValues { get; private set; }

        public PageErrorState ActualPageErrorState { get; private set; }

        /// <summary>
        /// Worked out on each read, so it compares the last bridge designation read against the
        /// model expected for the current DsmDevice model name.
        /// </summary>
        public bool BridgeModelIsOk => BridgeModelDesignation == _modelDecomposer.GetBridgeModelByBalanceModel(DsmDevice?.ModelName);

        public bool BridgeSerialNumberIsOk => BridgeSerialNumber == DsmDevice?.SerialNumber;

        public string TerminalModelDesignation { get; private set; }

        public bool TerminalModelIsOk => TerminalModelDesignation == _modelDecomposer.GetTerminalModelByBalanceModel(DsmDevice?.ModelName);

        /// <summary>
        /// Set from the balance; BridgeTdnrIsValid records whether the type data store knows it for
        /// the bridge model and main PCB hardware id.
        /// </summary>
        public Tdnr BridgeTdnr { get; private set; }

        public bool BridgeTdnrIsValid { get; private set; }

        /// <summary>
        /// TerminalTdnrIsValid is checked against every type data set of the terminal model, with
        /// no hardware-id filter.
        /// </summary>
        public Tdnr TerminalTdnr { get; private set; }

        public bool TerminalTdnrIsValid { get; private set; }

        public string BridgeSerialNumber { get; private set; }

        public string TerminalSerialNumber { get; private set; }


        /// <summary>
        /// Starts empty and is overwritten only by a Normal-mode page check, which sets a localized
        /// error text or resets it.
        /// </summary>
        public string PageErrorText { get; private set; } = "";

      

        public string BridgeSoftwareVersion { get; private set; }
        public string TerminalSoftwareVersion { get; private set; }

        public bool IsDosingSystem { get; private set; }

        public bool HasSampleChanger { get; private set; }

        public bool IsOnlyLiquidSystem { get; private set; }

        public bool HasMultiChannelComponent { get; private set; }

        /// <summary>
        /// Read at the very end of UpdateState and not written into the record by CreateRecord.
        /// </summary>
        public string AnalogPcbacId { get; private set; }

        public IServiceToleranceProfile ServiceToleranceProfile { get; private set; }

        public ReadOnlyObservableCollection<IToleranceProfile> ToleranceProfiles { get; private set; }

        public ReadOnlyObservableCollection<ICalibration> Calibrations { get; private set; }

        /// <summary>
        /// Passes the shared services to the base and keeps its own references to the services this
        /// class needs; no balance reads happen until UpdateState.
        /// </summary>
        public DaVinciBalanceState(ICore core,
            IBalance balance,
            IBalanceMaintenanceInfo balanceMaintenanceInfo,
            IModularBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore,
            IModularBalance modularBalance,
            IToleranceProfileManager toleranceProfileManager,
            ICalibrationManager calibrationManager,
            IRecordService recordService)
            : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {
            _modelDecomposer = modelDecomposer;
            _modularBalance = modularBalance;
            _toleranceProfileManager = toleranceProfileManager;
            _calibrationManager = calibrationManager;
            _recordService = recordService;
            _core = core;
        }

        /// <summary>
        /// Runs its steps strictly in sequence, one awaited call at a time: page check, base
        /// update, part identification and Tdnr checks, capability reads, rebuilding the context
        /// exclusions, then loading profiles and calibrations. A failure in any awaited read other
        /// than the guarded Tdnr lookups ends the update, and later properties keep their old
        /// values.
        /// </summary>
        public override async Task UpdateState(CancellationToken cancellationToken)
        {
            // Mode is read first because the corrupt-page check runs only in Normal mode; in other
            // modes the page state from an earlier update is left unchanged.
            var balanceMode = await _modularBalance.GetBalanceModeAsync(cancellationToken);
            if (balanceMode == BalanceMode.Normal)
            {
                var pageValues = await _modularBalance.GetCorruptEaromPages(cancellationToken);
                // Stored before it is checked, so the raw values stay available even when they do
                // not count as an error.
                PageValues = pageValues;

                // The corrupt-page result is only read when exactly two values come back and the
                // second is positive. With any other count, or a second value of zero,
                // PageErrorText and ActualPageErrorState are reset.
                if (PageValues.Count == 2 && PageValues[1] > 0)
                {
                    //LSB tells us if the cell data page is okay, anything else in this word is undefined  
                    if ((PageValues[1] & 1) != 0)
                    {
                        //the last bit of the corrupt eeprom pages value is set, the whole pages in phys 15 and LHW 15 are corrupt including cell data
                        PageErrorText = DaVinciText.EaromPageErrorWithCellData;
                        // For example, with PageValues {7, 5}, the second value is positive and 5
                        // & 1 is 1, so the error covers cell data as well.
                        ActualPageErrorState = PageErrorState.AllDataError;
                    }
                    else
                    {
                        //only date pages are corrupt
                        PageErrorText = DaVinciText.EaromPageErrorWithoutCellData;
                        // For example, with {7, 6}, 6 & 1 is 0, so only the date pages count as
                        // corrupt.
                        ActualPageErrorState = PageErrorState.DateWithoutCellDataError;
                    }
                }
                else
                {
                    // Reached with a second value of zero or a list length other than two; this
                    // clears an error found by an earlier update.
                    PageErrorText = "";
                    ActualPageErrorState = PageErrorState.NoPageError;
                }
            }

            // Runs after the page check and before the part reads below; MainPcbId is assigned
            // again after this call, so the record shows the hardware id read next.
            await base.UpdateState(cancellationToken);

            // Both designations must be read before the Tdnr checks, because SearchModel looks up
            // type data by these designations.
            BridgeModelDesignation = await _modularBalance.GetBridgeModelDesignationAsync(cancellationToken);
            TerminalModelDesignation = await _modularBalance.GetTerminalModelDesignationAsync(cancellationToken);

            BridgeTdnr = await _modularBalance.GetBridgeTdnrAsync(cancellationToken);
            // Read here because the bridge Tdnr check filters type data sets by this hardware id.
            MainPcbId = await Balance.GetHardwareIdentification(cancellationToken);
            try
            {
                // Finds the bridge model's type data and keeps the sets for this hardware id.
                // Grouping by Tdnr keeps one set per Tdnr, and the bridge Tdnr is valid if any
                // remaining set carries it.
                var typeDataSets = TypeDataStore.SearchModel(BridgeModelDesignation)
                    .TypeDataSetsByHwId(MainPcbId)
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First());
                BridgeTdnrIsValid = typeDataSets.Any(set => set.Tdnr == BridgeTdnr);
            }
            catch (Exception)
            {
                // Any exception from the lookup counts as invalid and does not end the update, so
                // the reads after it still run.
                BridgeTdnrIsValid = false;
            }

            TerminalTdnr = await _modularBalance.GetTerminalTdnrAsync(cancellationToken);
            try
            {
                // Same check as for the bridge, but it searches all type data sets of the terminal
                // model.
                var typeDataSets = TypeDataStore.SearchModel(TerminalModelDesignation)
                    .AllTypeDataSets
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First());
                // Any exception in this lookup, caught below, also leaves the flag false.
                TerminalTdnrIsValid = typeDataSets.Any(set => set.Tdnr == TerminalTdnr);
            }
            catch (Exception)
            {
                TerminalTdnrIsValid = false;
            }

            BridgeSerialNumber = await _modularBalance.GetBridgeSerialNumberAsync(cancellationToken);
            TerminalSerialNumber = await _modularBalance.GetTerminalSerialNumberAsync(cancellationToken);

            BridgeSoftwareVersion = await _modularBalance.GetBridgeSoftwareVersionAsync(cancellationToken);
            TerminalSoftwareVersion = await _modularBalance.GetTerminalSoftwareVersionAsync(cancellationToken);

            // These four flags decide which menu entries UpdateState excludes below and are stored
            // for later use.
            IsDosingSystem = await _modularBalance.IsDosingSystem(cancellationToken);
            HasSampleChanger = await _modularBalance.HasAutoSampler(cancellationToken);
            IsOnlyLiquidSystem = await _modularBalance.IsOnlyLiquidSystem(cancellationToken);
            HasMultiChannelComponent = await _modularBalance.HasMultiChannelComponent(cancellationToken);

            // Cleared before rebuilding so that exclusions from an earlier update, for example of
            // another system, do not carry over.
            _core.Context.DeviceInfoExclusionList.ClearAllExclusions();

            // Taken from the core context's device; the multi-channel branch below compares this
            // name.
            var modelName = _core.Context.DsmDevice.ModelName;
            var hasDoorKeys = await _modularBalance.HasDoorKeys(cancellationToken);

            var hasTopDoor = await _modularBalance.HasTopDoor(cancellationToken);

            // Models that are not approved get the alibi memory entry hidden.
            if (_modelDecomposer.IsApprovedModel(_core.Context.DsmDevice.ModelName) == false)
            {
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AlibiMemoryTitle);
            }

            if (IsDosingSystem == false)
            {
                _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.AutomatedDosing);
            }

            if (HasSampleChanger == false)
            {
                _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.Qs3FunctionTest);
            }

            // Cannot run door test with autosampler or without door keys
            if (HasSampleChanger || !hasDoorKeys)
            {
                // A sample changer excludes the door test whatever the door keys are; without a
                // sample changer the test is excluded only when door keys are missing. A
                // multi-channel system adds this title again below.
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.DoorTestTitle);
            }

            // Cleared and refilled with one dictionary, so its consumers find the door flags under
            // the keys HasDoorKeys and HasTopDoor.
            _core.Context.AdditionalInfoDictionaries.ClearAllDictionaries();
            Dictionary<string, Object> additionalInformation = new Dictionary<string, object>
            {
                {"HasDoorKeys", hasDoorKeys},
                {"HasTopDoor", hasTopDoor},
            };
            _core.Context.AdditionalInfoDictionaries.AddAdditionalInfoDictionary(additionalInformation);

            // Dosing and liquid-only systems lose the mass comparator workflows, menu group and
            // certificate; the multi-channel block may add the same titles again.
            if (IsDosingSystem || IsOnlyLiquidSystem)
            {
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AsLeftTestMCWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AsFoundTestMCWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.MaintenanceMcWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.MassComparatorTestsMenuGroup);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.McCertificateTitle);
            }

            // Multi-channel systems exclude the maintenance, test, calibration management and
            // checklist entries listed here, in addition to anything excluded above.
            if (HasMultiChannelComponent)
            {
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.MaintenanceWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.MaintenanceMcWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AsFoundTestMCWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AsLeftTestMCWorkflowTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.LinearityAbsoluteTestTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.DoorTestTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.MassComparatorTestsMenuGroup);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.EccentricityAdjustmentActivityTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.LevelSensitivity);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.ManageCalibrationTitle);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.ChecklistsMenuGroup);
                _core.Context.DeviceInfoExclusionList.AddExclusion(Text.McCertificateTitle);

                // Compares only the first six characters of the model name, so every model with
                // this prefix also loses the tolerance profile entry; Substring needs a name at
                // least six characters long.
                if (modelName.Substring(0, 6) == "XPR105")
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.LoadMcpToleranceProfile);
                }
            }
            else
            {
                // Without a multi-channel component, this one exact model keeps the MCP entry but
                // loses two of its tests, while every other model has the MCP entry excluded.
                if (modelName == "XPR106DUHR")
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.PositioningTestTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.McpRepeatabilityTestTitle);
                }
                else
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DaVinciText.MCP);
                }
            }


            // Profiles must finish loading before the manager's properties are copied, or the
            // copies would not reflect this update.
            await _toleranceProfileManager.LoadToleranceProfiles(cancellationToken);
            ServiceToleranceProfile = _toleranceProfileManager.ServiceToleranceProfile;
            ToleranceProfiles = _toleranceProfileManager.ToleranceProfiles;

            // Same order for calibrations: load, then take the manager's collection.
            await _calibrationManager.LoadCalibrations(cancellationToken);
            Calibrations = _calibrationManager.Calibrations;

            AnalogPcbacId = await _modularBalance.GetAnalogPcbacId(cancellationToken);
        }

        /// <summary>
        /// Builds one formatted result in a fixed sequence: general data, instrument identity,
        /// settings, the service tolerance profile, the calibrations table, the customer tolerance
        /// profiles table, adjustment status, and then the I14 content. It then passes the result
        /// to the record service. Any exception is logged and swallowed, so the caller gets no sign
        /// of failure.
        /// </summary>
        public override void CreateRecord(string taskName)
        {
            try
            {
                var result = new FormattedResult();
                result.AppendTitle(new Title { Key = Text.GeneralTitle });
                // A missing service date gives a null Value through the ?. operator and does not
                // throw.
                result.AppendParameter(new Parameter
                {
                    Key = Text.LastServiceDate,
                    Value = LastServiceDate?.ToShortDateString()
                });
                result.AppendParameter(new Parameter
                {
                    Key = Text.NextServiceDate,
                    Value = NextServiceDate?.ToShortDateString()
                });
                result.AppendParameter(new Parameter { Key = Text.ServiceTechnicianName, Value = ServiceTechnicianName });
                result.AppendParameters(new MultipleValuesParameter
                {
                    Key = Text.ServiceProviderAddress,
                    Values = ServiceProviderAddress
                });
                result.AppendTitle(new Title { Key = Text.InstrumentTitle });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.BalanceMode,
                    Value = EnumToTranslatableKey.GetKey(BalanceMode)
                });
                // Each identity row joins the value read from the balance with the StatusFromBool
                // text for its check.
                result.AppendParameter(new Parameter
                {
                    Key = Text.InstrumentType, Value = ModelDesignation + StatusFromBool(ModelDesignationIsOk)
                });
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.BridgeType, Value = BridgeModelDesignation + StatusFromBool(BridgeModelIsOk)
                });
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.BridgeTdnr, Value = BridgeTdnr + StatusFromBool(BridgeTdnrIsValid)
                });
                // This bridge serial row shows the base SerialNumber with its SerialNumberIsOk
                // check.
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.BridgeSerialNumber, Value = SerialNumber + StatusFromBool(SerialNumberIsOk)
                });
                // A translatable parameter, so a missing cell id can show the localized
                // NotReadable key.
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.CellId, Value = CellId != null ? CellId + StatusFromBool(CellIdIsOk) : Text.NotReadable
                });
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.TerminalType,
                    Value = TerminalModelDesignation + StatusFromBool(TerminalModelIsOk)
                });
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.TerminalTdnr, Value = TerminalTdnr + StatusFromBool(TerminalTdnrIsValid)
                });
                // The terminal serial status shows only whether a serial number was read at all;
                // it is not compared with the device.
                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.TerminalSerialNumber, Value = TerminalSerialNumber + StatusFromBool(!string.IsNullOrEmpty(TerminalSerialNumber))
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.ProductionDate,
                    Value = ProductionInfo != null ? ProductionInfo.ProductionDate.ToShortDateString() : Text.NotReadable
                });
                // The system software version row shows the terminal's version.
                result.AppendParameter(new Parameter
                {
                    Key = Text.SystemSoftwareVersion, Value = TerminalSoftwareVersion
                });

                result.AppendParameters(new TranslatableMultipleValuesParameter
                {
                    Key = Text.PlatformInformation,
                    Values = SoftwareVersionList != null ? SoftwareVersionList.Select(item => $"{item.Item1} {item.Item2}").ToArray() : new[] { Text.NotReadable }
                });


                result.AppendParameter(new Parameter
                {
                    Key = DaVinciText.BridgeSoftwareVersion, Value = BridgeSoftwareVersion
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.FamilyCluster, Value = ProductionInfo != null ? ProductionInfo.FamiliyCluster : Text.NotReadable
                });

                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.MainPcbId, Value = MainPcbId ?? Text.NotReadable
                });

              

              
                result.AppendTitle(new Title { Key = Text.SettingsTitle });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.StandardCalibrationWeight,
                    Value = StandardCalibrationWeight != null ? RecordHelper.FormatWeight(StandardCalibrationWeight, DefinitionUnit) : Text.NotReadable
                });
                result.AppendTitle(new Title { Key = Text.ServiceToleranceProfile });
                // These rows read ServiceToleranceProfile without a null check, so before
                // UpdateState has loaded it they throw, and the catch below ends record creation.
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.WeighingMode, Value = EnumToTranslatableKey.GetKey(ServiceToleranceProfile.WeighingSetting.WeighingMode)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.EnvironmentMode, Value = EnumToTranslatableKey.GetKey(ServiceToleranceProfile.WeighingSetting.EnvironmentMode)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.ValueRelease, Value = EnumToTranslatableKey.GetKey(ServiceToleranceProfile.WeighingSetting.ValueRelease)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.AutoZero, Value = EnumToTranslatableKey.GetKey(ServiceToleranceProfile.WeighingSetting.AutoZero)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.Readability, Value = EnumToTranslatableKey.GetKey(ServiceToleranceProfile.WeighingSetting.Readability)
                });
                result.AppendTitle(new Title { Key = Text.Calibrations });
                result.AppendTableHeader(new TableHeader
                {
                    Keys = new[] { Text.ID, Text.Name, Text.CertificateId, Text.LastCalibration, Text.NextCalibration, Text.Validity },
                });
                // An empty calibration list still produces one row, with six NAbig cells to match
                // the six header keys.
                if (Calibrations.Count > 0)
                {
                    foreach (var calibration in Calibrations)
                    {
                        // Empty id, description or certificate id is shown as NAbig; dates use the
                        // short date format, and the validity is turned into a translation key.
                        result.AppendTableRow(new TranslatableTableRow
                        {
                            Values = new[]
                            {
                                calibration.Id.ToString() != string.Empty ? calibration.Id.ToString() : Text.NAbig,
                                calibration.Description != string.Empty ? calibration.Description : Text.NAbig,
                                calibration.CertificateId != string.Empty ? calibration.CertificateId : Text.NAbig,
                                calibration.CalibrationDate.ToShortDateString(),
                                calibration.NextCalibrationDueDate.ToShortDateString(),
                                EnumToTranslatableKey.GetKey(calibration.Validity)

                            }
                        });
                    }
                }
                else
                {
                    result.AppendTableRow(new TranslatableTableRow
                    {
                        Values = new[]
                        {
                            Text.NAbig, Text.NAbig, Text.NAbig, Text.NAbig, Text.NAbig, Text.NAbig
                        }
                    });
                }
                result.AppendTitle(new Title { Key = DaVinciText.CustomerToleranceProfilesTitle });
                result.AppendTableHeader(new TableHeader
                {
                    Keys = new[] {Text.ID, Text.Name, Text.CalibrationId, Text.IsDefault},
                });
                // Unlike the calibrations table, this one has no placeholder row, so with no
                // profiles the table holds only its header; IsDefault is written with
                // bool.ToString.
                foreach (var profile in ToleranceProfiles)
                {
                    result.AppendTableRow(new TableRow
                    {
                        Values = new[]
                        {
                            profile.Id.ToString(),
                            profile.Name,
                            profile.CalibrationId.ToString(),
                            profile.IsDefault.ToString()
                        }
                    });
                }
                result.AppendTitle(new Title { Key = Text.StatusAndStatisticsTitle });
                // When AdjustmentInfo is null, the ?. operator passes null to
                // AdjustmentStateToKey, so that helper decides what each status row shows.
                result.AppendParameter(new TranslatableParameter
                {
                    Key = DaVinciText.Prescaler, Value = AdjustmentStateToKey(AdjustmentInfo?.Prescaler)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.ProductionLinearization,
                    Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionLinearization)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.StandardCalibration, Value = AdjustmentStateToKey(AdjustmentInfo?.StandardCalibration)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.ProductionCalibration,
                    Value = AdjustmentStateToKey(AdjustmentInfo?.ProductionCalibration)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = Text.UserCalibration, Value = AdjustmentStateToKey(AdjustmentInfo?.UserCalibration)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = DaVinciText.LoadDriftCompensation,
                    Value = AdjustmentStateToKey(AdjustmentInfo?.LoadDriftCompensation)
                });
                result.AppendParameter(new TranslatableParameter
                {
                    Key = DaVinciText.PowerUpDriftCompensation,
                    Value = AdjustmentStateToKey(AdjustmentInfo?.PowerUpDriftCompensation)
                });
                // Passed by ref so the I14 content is added to this same result after the status
                // section and before the record is started.
                AddI14ContentToRecord(ref result);
                // Start, append and finish must run in this order. The record is named by this
                // type's full name and finished under taskName, and a failure while building the
                // result happens before any record is started.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(result);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e)
            {
                // Swallowing the exception here means a failed record leaves only this log entry.
                Logger.Error("Record creation threw an exception", e);
            }
        }
    }
}
