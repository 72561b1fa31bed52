/*
 * View model for the Tigris home screen. It exposes bridge and terminal identification, software
 * versions and adjustment records from the activity's TigrisBalanceState, each paired with an
 * ItemStatus. InstrumentStatus and AdjustmentStatus fold those per-item statuses into one summary:
 * any Warning wins, and NotNormal is reported only when every contributing item is NotNormal.
 * Every property is computed on each read, so it reflects the state object at that moment.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Home;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class HomeActivityViewModel : Home.HomeActivityViewModel
    {
        /// <summary>
        /// Held as the Tigris-specific activity so that TigrisBalanceState can be reached. Most
        /// properties dereference it without a null check, so it must be non-null.
        /// </summary>
        private readonly HomeActivity _activity;

        public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;
        }

        public string BridgeModel => _activity.TigrisBalanceState.BridgeModelDesignation;
        /// <summary>
        /// The bridge model is never flagged; its status is Normal for any state.
        /// </summary>
        public ItemStatus BridgeModelStatus => ItemStatus.Normal;

        public string TerminalModel => _activity.TigrisBalanceState.TerminalModelDesignation;
        public ItemStatus TerminalModelStatus => _activity.TigrisBalanceState.TerminalModelIsOk ? ItemStatus.Normal : ItemStatus.Warning;

        /// <summary>
        /// Null when no TDNR object is present, otherwise its string form.
        /// </summary>
        public string BridgeTdnr => _activity.TigrisBalanceState.BridgeTdnr?.ToString();
        public ItemStatus BridgeTdnrStatus => _activity.TigrisBalanceState.BridgeTdnrIsValid ? ItemStatus.Normal : ItemStatus.Warning;

        public string TerminalTdnr => _activity.TigrisBalanceState.TerminalTdnr?.ToString();
        /// <summary>
        /// A missing terminal TDNR counts as Warning, as does one that is not a valid product TDNR.
        /// </summary>
        public ItemStatus TerminalTdnrStatus => _activity.TigrisBalanceState.TerminalTdnr != null && _activity.TigrisBalanceState.TerminalTdnr.IsValidProductTdnr ? ItemStatus.Normal : ItemStatus.Warning;

        public string BridgeSerialNumber => _activity.TigrisBalanceState.BridgeSerialNumber;
        /// <summary>
        /// A missing state is treated as Warning here.
        /// </summary>
        public ItemStatus BridgeSerialNumberStatus => _activity.TigrisBalanceState != null && _activity.TigrisBalanceState.BridgeSerialNumberIsOk ? ItemStatus.Normal : ItemStatus.Warning;

        public string TerminalSerialNumber => _activity.TigrisBalanceState.TerminalSerialNumber;
        /// <summary>
        /// Both null and empty serial numbers are flagged as Warning.
        /// </summary>
        public ItemStatus TerminalSerialNumberStatus => string.IsNullOrEmpty(_activity.TigrisBalanceState.TerminalSerialNumber) ? ItemStatus.Warning : ItemStatus.Normal;

        /// <summary>
        /// The null-conditional access yields null instead of throwing when no state is attached.
        /// </summary>
        public DateTime? NextBatteryChangeDate => _activity.TigrisBalanceState?.NextBatteryChangeDate;

        public WeighingSetting WeighingSetting => _activity.TigrisBalanceState?.WeighingSetting;

        public IEnumerable<ApplicationActivationCounter> ApplicationActivationCounters =>
            _activity.TigrisBalanceState?.ApplicationActivationCounters;

        /// <summary>
        /// True whenever the counter collection exists, even if it holds no items.
        /// </summary>
        public bool HasApplicationActivationCounters => _activity.TigrisBalanceState?.ApplicationActivationCounters != null;

        /// <summary>
        /// The lifted comparison is true when the state or AdjustmentInfo is missing, because null
        /// differs from NotPerformed. Only an explicit NotPerformed gives false.
        /// </summary>
        public bool HasStandardAdjustment =>
            _activity.TigrisBalanceState?.AdjustmentInfo?.StandardCalibration != AdjustmentState.NotPerformed;

        /// <summary>
        /// Null when no lock value is present, otherwise the translated name of the lock value.
        /// </summary>
        public string ServiceMenuProtection => _activity.TigrisBalanceState?.ServiceMenuLock == null
            ? null
            : LocalizationManager.Translate(EnumToTranslatableKey.GetKey(_activity.TigrisBalanceState?.ServiceMenuLock));

        /// <summary>
        /// These three read the state directly and throw if TigrisBalanceState is null.
        /// </summary>
        public string BridgeSoftwareVersion => _activity.TigrisBalanceState.BridgeSoftwareVersion;
        public string TerminalSoftwareVersion => _activity.TigrisBalanceState.TerminalSoftwareVersion;
        public string OptionSoftwareVersion => _activity.TigrisBalanceState.OptionSoftwareVersion;
        /// <summary>
        /// Visibility follows the state's availability flag, regardless of whether
        /// OptionSoftwareVersion holds text.
        /// </summary>
        public bool IsOptionSoftwareVersionVisible => _activity.TigrisBalanceState.OptionSoftwareVersionIsAvailable;

        public virtual ItemStatus InstrumentStatus
        {
            get
            {
                // Eight statuses take part, with BalanceModelStatus and CellIdStatus inherited
                // from the base view model. For example, seven NotNormal plus one Warning give
                // Warning, and seven NotNormal plus one Normal give Normal.
                if (BalanceModelStatus == ItemStatus.Warning ||
                    BridgeModelStatus == ItemStatus.Warning ||
                    TerminalModelStatus == ItemStatus.Warning ||
                    BridgeTdnrStatus == ItemStatus.Warning ||
                    TerminalTdnrStatus == ItemStatus.Warning ||
                    CellIdStatus == ItemStatus.Warning ||
                    BridgeSerialNumberStatus == ItemStatus.Warning ||
                    TerminalSerialNumberStatus == ItemStatus.Warning)
                {
                    return ItemStatus.Warning;
                }
                else if (BalanceModelStatus == ItemStatus.NotNormal &&
                         BridgeModelStatus == ItemStatus.NotNormal &&
                         TerminalModelStatus == ItemStatus.NotNormal &&
                         BridgeTdnrStatus == ItemStatus.NotNormal &&
                         TerminalTdnrStatus == ItemStatus.NotNormal &&
                         CellIdStatus == ItemStatus.NotNormal &&
                         BridgeSerialNumberStatus == ItemStatus.NotNormal &&
                         TerminalSerialNumberStatus == ItemStatus.NotNormal)
                {
                    return ItemStatus.NotNormal;
                }

                return ItemStatus.Normal;
            }
        }

        public ItemStatus AdjustmentStatus
        {
            get
            {
                // Four statuses take part; UserLinearizationStatus is not consulted. With
                // AdjustmentInfo missing, all four are NotNormal, so the summary is NotNormal.
                if (ProductionLinearizationStatus == ItemStatus.Warning ||
                    StandardCalibrationStatus == ItemStatus.Warning ||
                    ProductionCalibrationStatus == ItemStatus.Warning ||
                    UserCalibrationStatus == ItemStatus.Warning)
                {
                    return ItemStatus.Warning;
                }
                else if (ProductionLinearizationStatus == ItemStatus.NotNormal &&
                         StandardCalibrationStatus == ItemStatus.NotNormal &&
                         ProductionCalibrationStatus == ItemStatus.NotNormal &&
                         UserCalibrationStatus == ItemStatus.NotNormal)
                {
                    return ItemStatus.NotNormal;
                }

                return ItemStatus.Normal;
            }
        }

        /// <summary>
        /// Each adjustment pair below follows the same rule. Without AdjustmentInfo, the text is
        /// null and the status is NotNormal; otherwise the stored state is mapped by
        /// AdjustmentStateToString and AdjustmentStateToItemStatus.
        /// </summary>
        public string ProductionLinearization =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? null
                : AdjustmentStateToString(_activity.TigrisBalanceState.AdjustmentInfo.ProductionLinearization);

        public ItemStatus ProductionLinearizationStatus =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? ItemStatus.NotNormal
                : AdjustmentStateToItemStatus(_activity.TigrisBalanceState.AdjustmentInfo.ProductionLinearization);

        public string StandardCalibration =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? null
                : AdjustmentStateToString(_activity.TigrisBalanceState.AdjustmentInfo.StandardCalibration);

        public ItemStatus StandardCalibrationStatus =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? ItemStatus.NotNormal
                : AdjustmentStateToItemStatus(_activity.TigrisBalanceState.AdjustmentInfo.StandardCalibration);

        public string ProductionCalibration =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? null
                : AdjustmentStateToString(_activity.TigrisBalanceState.AdjustmentInfo.ProductionCalibration);

        public ItemStatus ProductionCalibrationStatus =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? ItemStatus.NotNormal
                : AdjustmentStateToItemStatus(_activity.TigrisBalanceState.AdjustmentInfo.ProductionCalibration);

        public string UserLinearization =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? null
                : AdjustmentStateToString(_activity.TigrisBalanceState.AdjustmentInfo.UserLinearization);

        public ItemStatus UserLinearizationStatus =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? ItemStatus.NotNormal
                : AdjustmentStateToItemStatus(_activity.TigrisBalanceState.AdjustmentInfo.UserLinearization);

        public string UserCalibration =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? null
                : AdjustmentStateToString(_activity.TigrisBalanceState.AdjustmentInfo.UserCalibration);

        public ItemStatus UserCalibrationStatus =>
            _activity.TigrisBalanceState?.AdjustmentInfo == null
                ? ItemStatus.NotNormal
                : AdjustmentStateToItemStatus(_activity.TigrisBalanceState.AdjustmentInfo.UserCalibration);
    }
}
