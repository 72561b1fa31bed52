/*
 * Home view model that exposes its activity's balance state for display: identity data, battery
 * date, weighing setting, counters and four adjustment states. Most getters read through
 * null-conditional access, so a missing state or AdjustmentInfo does not throw. The Status
 * properties turn each adjustment state into an ItemStatus, and InstrumentStatus and
 * AdjustmentStatus combine several statuses into one overall result.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LE {
    public class HomeActivityViewModel : Home.HomeActivityViewModel {
        private readonly HomeActivity _activity;

        public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core) => _activity = activity;

        public string Tdnr => _activity.MarcoPoloBalanceState?.Tdnr?.ToString();

        public ItemStatus TdnrStatus => StatusFromBool(_activity.MarcoPoloBalanceState?.TdnrIsValid);

        public DateTime? NextBatteryChangeDate => _activity.MarcoPoloBalanceState?.NextBatteryChangeDate;

        public WeighingSetting WeighingSetting => _activity.MarcoPoloBalanceState?.WeighingSetting;

        public string TotalNumberOfKeyPresses => _activity.MarcoPoloBalanceState?.TotalNumberOfKeyPresses;

        /// <summary>
        /// False both when the state is missing and when it has no key press count.
        /// </summary>
        public bool HasTotalKeyPresses => _activity.MarcoPoloBalanceState?.TotalNumberOfKeyPresses != null;

        public Duration PowerUpTime => _activity.MarcoPoloBalanceState?.PowerUpTime;

        public bool HasPowerUpTime => _activity.MarcoPoloBalanceState?.PowerUpTime != null;

        public IEnumerable<ApplicationActivationCounter> ApplicationActivationCounters => _activity.MarcoPoloBalanceState?.ApplicationActivationCounters;

        public bool HasApplicationActivationCounters => _activity.MarcoPoloBalanceState?.ApplicationActivationCounters != null;

        public decimal? CsaCorrectionFactor => _activity.MarcoPoloBalanceState?.CsaCorrectionFactor;

        /// <summary>
        /// Zero counts as absent, and so does null from a missing state or factor. For example, 0
        /// gives false and 1.002 gives true.
        /// </summary>
        public bool HasCsaCorrectionFactor => _activity.MarcoPoloBalanceState?.CsaCorrectionFactor != 0 && _activity.MarcoPoloBalanceState?.CsaCorrectionFactor != null;

        /// <summary>
        /// The nullable result is compared with NotAvailable, so a missing state or AdjustmentInfo
        /// gives null, which differs from NotAvailable and makes this true.
        /// </summary>
        public bool HasStandardAdjustment => _activity.MarcoPoloBalanceState?.AdjustmentInfo?.StandardCalibration != AdjustmentState.NotAvailable;

        public bool AdjustmentsAllowed => _activity.MarcoPoloBalanceState.UserAdjustmentsAllowed;

        /// <summary>
        /// Translates the lock value through its enum key; with no state or no lock the text is
        /// null.
        /// </summary>
        public string ServiceMenuProtection => _activity.MarcoPoloBalanceState?.ServiceMenuLock == null ? null : LocalizationManager.Translate(EnumToTranslatableKey.GetKey(_activity.MarcoPoloBalanceState?.ServiceMenuLock));

        public ItemStatus InstrumentStatus {
            get {
                // Any one of the four statuses in Error makes the instrument Error; this test runs
                // first so Error wins over Unknown.
                if (SerialNumberStatus == ItemStatus.Error || TdnrStatus == ItemStatus.Error || BalanceModelStatus == ItemStatus.Error || CellIdStatus == ItemStatus.Error) {
                    return ItemStatus.Error;
                }

                // Ok only when all four are Ok; any mix of Ok and Unknown gives Unknown.
                return SerialNumberStatus == ItemStatus.Ok && TdnrStatus == ItemStatus.Ok && BalanceModelStatus == ItemStatus.Ok && CellIdStatus == ItemStatus.Ok ? ItemStatus.Ok : ItemStatus.Unknown;
            }
        }

        public ItemStatus AdjustmentStatus {
            get {
                // A user calibration error counts only when user adjustments are allowed. For
                // example, UserCalibrationStatus Error with adjustments not allowed falls through,
                // and the result is then Unknown because the Ok check below still requires
                // UserCalibrationStatus Ok.
                if (ProductionLinearizationStatus == ItemStatus.Error || StandardCalibrationStatus == ItemStatus.Error || ProductionCalibrationStatus == ItemStatus.Error || (UserCalibrationStatus == ItemStatus.Error && _activity.MarcoPoloBalanceState.UserAdjustmentsAllowed)) {
                    return ItemStatus.Error;
                }

                return ProductionLinearizationStatus == ItemStatus.Ok && StandardCalibrationStatus == ItemStatus.Ok && ProductionCalibrationStatus == ItemStatus.Ok && UserCalibrationStatus == ItemStatus.Ok ? ItemStatus.Ok : ItemStatus.Unknown;
            }
        }

        public string ProductionLinearization => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionLinearization);

        /// <summary>
        /// With no AdjustmentInfo, each status property reports Ok while the matching text property
        /// reports null.
        /// </summary>
        public ItemStatus ProductionLinearizationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionLinearization);

        public string StandardCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.StandardCalibration);

        public ItemStatus StandardCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.StandardCalibration);

        public string ProductionCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionCalibration);

        public ItemStatus ProductionCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionCalibration);

        public string UserCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.UserCalibration);

        public ItemStatus UserCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.UserCalibration);
    }
}
