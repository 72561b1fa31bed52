/*
 * Turns the activity's MoistureAnalyzerBalanceState into display strings and Ok, Warning or Error
 * statuses for the home screen. Each value is read live from that state on every get, so this
 * class holds no copy of its own. The per-item statuses feed two rollups: InstrumentStatus
 * combines the identification items, and AdjustmentStatus combines the adjustment results. Most
 * getters dereference the state directly, so they need a state to be set. Only a few use
 * null-conditional access. The adjustment items give null text and a Warning status until
 * AdjustmentInfo is present.
 */
using System;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Home;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

/// <summary>
/// BalanceModelStatus, CellIdStatus, AdjustmentStateToString and AdjustmentStateToItemStatus are
/// used here without being declared in this class, so they come from the base view model.
/// </summary>
public class HomeActivityViewModel : PRIRONOR.Calralio.Balance.Home.HomeActivityViewModel
{
    /// <summary>
    /// Kept as the derived HomeActivity type so that MoistureAnalyzerBalanceState is reachable. The
    /// base constructor receives the same instance.
    /// </summary>
    private readonly HomeActivity _activity;

    public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
    {
        _activity = activity;
    }

    /// <summary>
    /// Null when no balance state is set or it holds no date.
    /// </summary>
    public DateTime? NextBatteryChangeDate => _activity.MoistureAnalyzerBalanceState?.NextBatteryChangeDate;

    public string TerminalModel => _activity.MoistureAnalyzerBalanceState.TerminalModelDesignation;

    /// <summary>
    /// A plain two-way mapping of the state's flag, so this status is never Warning; the bridge
    /// model status works the same way.
    /// </summary>
    public ItemStatus TerminalModelStatus => _activity.MoistureAnalyzerBalanceState.TerminalModelIsOk
        ? ItemStatus.Ok
        : ItemStatus.Error;

    public string BridgeModel => _activity.MoistureAnalyzerBalanceState.BridgeModelDesignation;

    public ItemStatus BridgeModelStatus => _activity.MoistureAnalyzerBalanceState.BridgeModelIsOk
        ? ItemStatus.Ok
        : ItemStatus.Error;

    /// <summary>
    /// Null only when the state holds no terminal TDNR; otherwise this is the TDNR object's own
    /// ToString text.
    /// </summary>
    public string? TerminalTdnr => (_activity.MoistureAnalyzerBalanceState.TerminalTdnr)?.ToString();

    /// <summary>
    /// A missing TDNR counts as an error, not as unknown.
    /// </summary>
    public ItemStatus TerminalTdnrStatus => _activity.MoistureAnalyzerBalanceState.TerminalTdnr != null &&
                                            _activity.MoistureAnalyzerBalanceState.TerminalTdnr.IsValidProductTdnr
        ? ItemStatus.Ok
        : ItemStatus.Error;

    public string? BridgeTdnr => (_activity.MoistureAnalyzerBalanceState.BridgeTdnr)?.ToString();

    /// <summary>
    /// Unlike the terminal status, this trusts the state's BridgeTdnrIsValid flag and does not
    /// inspect BridgeTdnr itself.
    /// </summary>
    public ItemStatus BridgeTdnrStatus => _activity.MoistureAnalyzerBalanceState.BridgeTdnrIsValid
        ? ItemStatus.Ok
        : ItemStatus.Error;

    public string TerminalSerialNumber => _activity.MoistureAnalyzerBalanceState.TerminalSerialNumber;

    /// <summary>
    /// Null or empty text gives Error, and any other text gives Ok; the cast to string? only lets
    /// the value reach IsNullOrEmpty.
    /// </summary>
    public ItemStatus TerminalSerialNumberStatus => !string.IsNullOrEmpty((string?)
            _activity.MoistureAnalyzerBalanceState.TerminalSerialNumber)
        ? ItemStatus.Ok
        : ItemStatus.Error;

    public string? BridgeSerialNumber => _activity.MoistureAnalyzerBalanceState.BridgeSerialNumber;

    /// <summary>
    /// A null state gives false here and so shows as an error.
    /// </summary>
    public ItemStatus BridgeSerialNumberStatus =>
        _activity.MoistureAnalyzerBalanceState?.BridgeSerialNumberIsOk == true
            ? ItemStatus.Ok
            : ItemStatus.Error;

    public string TerminalSoftwareVersion => _activity.MoistureAnalyzerBalanceState.TerminalSoftwareVersion;

    public string BridgeSoftwareVersion => _activity.MoistureAnalyzerBalanceState.BridgeSoftwareVersion;

    public string TerminalDataMemoryBadBlocks => _activity.MoistureAnalyzerBalanceState.TerminalDataMemoryBadBlocks;

    public string ServiceCounter => _activity.MoistureAnalyzerBalanceState.ServiceCounter;

    /// <summary>
    /// Null leaves the field empty instead of showing a translated empty value.
    /// </summary>
    public string? ServiceMenuProtection => _activity.MoistureAnalyzerBalanceState?.ServiceMenuLock != null
        ? LocalizationManager.Translate(
            EnumToTranslatableKey.GetKey(_activity.MoistureAnalyzerBalanceState?.ServiceMenuLock))
        : null;

    /// <summary>
    /// Passed through as stored, so it can be null or empty; HasMacAddress below handles both
    /// cases.
    /// </summary>
    public Tuple<string, string>[] MacAddress => _activity.MoistureAnalyzerBalanceState.MacAddress;

    /// <summary>
    /// The not-readable flag alone counts as having a MAC address, even when the array is null.
    /// </summary>
    public bool HasMacAddress => (_activity.MoistureAnalyzerBalanceState.MacAddress != null
                                  && MacAddress.Length > 0)
                                 || _activity.MoistureAnalyzerBalanceState.IsMacAddressNotReadable;

    /// <summary>
    /// This property and the next are exclusive, and both are false when HasMacAddress is false.
    /// For example, one entry with the flag unset gives readable, while a null array with the flag
    /// set gives not readable.
    /// </summary>
    public bool IsMacAddressReadable =>
        HasMacAddress && !_activity.MoistureAnalyzerBalanceState.IsMacAddressNotReadable;

    public bool IsMacAddressNotReadable =>
        HasMacAddress && _activity.MoistureAnalyzerBalanceState.IsMacAddressNotReadable;

    public PRIRONOR.Calralio.Balance.Weighing.WeighingSetting WeighingSetting =>
        _activity.MoistureAnalyzerBalanceState.WeighingSetting;

    public bool IsNotApprovedModel => !_activity.MoistureAnalyzerBalanceState.IsApprovedModel;

    public bool HasInclinationSensor => _activity.MoistureAnalyzerBalanceState.HasInclinationSensor;

    public bool HasBuiltInWeights => _activity.MoistureAnalyzerBalanceState.HasBuiltInWeights;

    public bool HasAutomatedDoor => _activity.MoistureAnalyzerBalanceState.HasAutomatedDoor;

    public bool HasUserSensitivity => _activity.MoistureAnalyzerBalanceState.HasUserSensitivity;

    /// <summary>
    /// A null address or one of zero length gives false.
    /// </summary>
    public bool HasServiceProviderAddress =>
        _activity.MoistureAnalyzerBalanceState.ServiceProviderAddress != null
        && _activity.MoistureAnalyzerBalanceState.ServiceProviderAddress.Length > 0;

    public string? TotalMovementsOfBuiltInWeight => _activity.MoistureAnalyzerBalanceState.TotalMovementsOfBuiltInWeight;

    public string? TotalLoadedWeight => _activity.MoistureAnalyzerBalanceState.TotalLoadedWeight;

    public string? TotalNumberOfWeighings => _activity.MoistureAnalyzerBalanceState.TotalNumberOfWeighings;

    public HeaterOperatingInfo? HeaterOperatingInfo => _activity.MoistureAnalyzerBalanceState.HeaterOperatingInfo;

    public DoorCyclesInfo? DoorCyclesInfo => _activity.MoistureAnalyzerBalanceState.DoorCyclesInfo;

    /// <summary>
    /// Virtual, so a derived view model can replace this rollup. It mixes the inherited
    /// BalanceModelStatus and CellIdStatus with the six statuses declared above.
    /// </summary>
    public virtual ItemStatus InstrumentStatus
    {
        get
        {
            // Any single error makes the whole instrument an error.
            if (BalanceModelStatus == ItemStatus.Error
                || TerminalModelStatus == ItemStatus.Error
                || BridgeModelStatus == ItemStatus.Error
                || TerminalTdnrStatus == ItemStatus.Error
                || BridgeTdnrStatus == ItemStatus.Error
                || TerminalSerialNumberStatus == ItemStatus.Error
                || BridgeSerialNumberStatus == ItemStatus.Error
                || CellIdStatus == ItemStatus.Error)
                return ItemStatus.Error;
            // Warning needs every item to be a warning; a mix of Ok and warnings reports Ok.
            if (BalanceModelStatus == ItemStatus.Warning
                && TerminalModelStatus == ItemStatus.Warning
                && BridgeModelStatus == ItemStatus.Warning
                && TerminalTdnrStatus == ItemStatus.Warning
                && BridgeTdnrStatus == ItemStatus.Warning
                && TerminalSerialNumberStatus == ItemStatus.Warning
                && BridgeSerialNumberStatus == ItemStatus.Warning
                && CellIdStatus == ItemStatus.Warning)
                return ItemStatus.Warning;
            // Reached, for example, when seven items are Warning and one is Ok, because neither
            // check above matches that mix.
            return ItemStatus.Ok;
        }
    }

    /// <summary>
    /// With AdjustmentInfo unset, every status below is Warning, so this returns Warning. With the
    /// info present, the result depends only on how AdjustmentStateToItemStatus maps each state.
    /// </summary>
    public ItemStatus AdjustmentStatus
    {
        get
        {
            // A user calibration error only counts when the model has user sensitivity.
            if (ProductionLinearizationStatus == ItemStatus.Error ||
                StandardCalibrationStatus == ItemStatus.Error ||
                ProductionCalibrationStatus == ItemStatus.Error ||
                (UserCalibrationStatus == ItemStatus.Error && HasUserSensitivity) ||
                InclinationSensorStatus == ItemStatus.Error)
                return ItemStatus.Error;
            // All items must be warnings, as happens when adjustment info is missing; user
            // calibration is skipped without user sensitivity.
            if (ProductionLinearizationStatus == ItemStatus.Warning &&
                StandardCalibrationStatus == ItemStatus.Warning &&
                ProductionCalibrationStatus == ItemStatus.Warning &&
                (UserCalibrationStatus == ItemStatus.Warning || !HasUserSensitivity) &&
                InclinationSensorStatus == ItemStatus.Warning)
                return ItemStatus.Warning;
            // For example, user calibration in Error on a model without user sensitivity, with
            // every other item Ok, ends here as Ok.
            return ItemStatus.Ok;
        }
    }

    /// <summary>
    /// Each adjustment text is null and each status a warning until adjustment info has been read.
    /// </summary>
    public string ProductionLinearization =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? null
            : AdjustmentStateToString(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.ProductionLinearization);

    /// <summary>
    /// The null-conditional on the state means a missing state also gives Warning rather than a
    /// dereference. The other status getters below follow the same pattern.
    /// </summary>
    public ItemStatus ProductionLinearizationStatus =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? ItemStatus.Warning
            : AdjustmentStateToItemStatus(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo
                .ProductionLinearization);

    public string StandardCalibration =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? null
            : AdjustmentStateToString(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.StandardCalibration);

    public ItemStatus StandardCalibrationStatus =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? ItemStatus.Warning
            : AdjustmentStateToItemStatus(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.StandardCalibration);

    public string ProductionCalibration =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? null
            : AdjustmentStateToString(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.ProductionCalibration);

    public ItemStatus ProductionCalibrationStatus =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? ItemStatus.Warning
            : AdjustmentStateToItemStatus(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo
                .ProductionCalibration);

    public string UserCalibration =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? null
            : AdjustmentStateToString(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.UserCalibration);

    public ItemStatus UserCalibrationStatus =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? ItemStatus.Warning
            : AdjustmentStateToItemStatus(_activity.MoistureAnalyzerBalanceState.AdjustmentInfo.UserCalibration);

    /// <summary>
    /// The inclination sensor is only reachable through the AdjustmentInfo type, so the cast throws
    /// if the state holds another type.
    /// </summary>
    public string InclinationSensor =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? null
            : AdjustmentStateToString(((AdjustmentInfo)_activity.MoistureAnalyzerBalanceState.AdjustmentInfo).InclinationSensor);

    /// <summary>
    /// The same cast as InclinationSensor, so a state whose AdjustmentInfo is of another type
    /// throws here as well.
    /// </summary>
    public ItemStatus InclinationSensorStatus =>
        _activity.MoistureAnalyzerBalanceState?.AdjustmentInfo == null
            ? ItemStatus.Warning
            : AdjustmentStateToItemStatus(((AdjustmentInfo)_activity.MoistureAnalyzerBalanceState.AdjustmentInfo).InclinationSensor);
}
