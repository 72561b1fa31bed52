/*
 * Exposes the OEM balance state held by the activity to the home screen, as display text and
 * ItemStatus values for the Tdnr and the four adjustment kinds. Every getter reads
 * _activity.OemBalanceState afresh, so the values follow whatever state the activity holds at that
 * moment. Each adjustment kind has a text getter and a status getter that check AdjustmentInfo the
 * same way: without it the text is null and the status is Ok. The two combined statuses are
 * declared with new rather than override, so code reading them through the base view model type
 * gets the base versions instead.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class HomeActivityViewModel : Calralio.Balance.Home.HomeActivityViewModel
    {
        /// <summary>
        /// Kept with the OEM activity type so the getters can reach OemBalanceState, which has a
        /// protected setter and so may be replaced after construction.
        /// </summary>
        private readonly HomeActivity _activity;

        public HomeActivityViewModel(HomeActivity activity, ICore core)
            : base(activity, core)
        {
            _activity = activity;
        }

        /// <summary>
        /// Every getter tolerates a missing state and returns null.
        /// </summary>
        public string Tdnr => _activity.OemBalanceState?.Tdnr?.ToString();

        /// <summary>
        /// StatusFromBool receives null whenever OemBalanceState is missing, because the
        /// null-conditional read lifts TdnrIsValid to a nullable value.
        /// </summary>
        public ItemStatus TdnrStatus => StatusFromBool(_activity.OemBalanceState?.TdnrIsValid);

        public WeighingSetting WeighingSetting => _activity.OemBalanceState?.WeighingSetting;

        /// <summary>
        /// Error wins if any part is in error; Ok needs all four parts Ok; any other mix reports
        /// NotInitialized.
        /// </summary>
        public new ItemStatus InstrumentStatus
        {
            get
            {
                // Example: serial number Ok, Tdnr NotInitialized, and model and cell Ok pass
                // neither check and return NotInitialized; if the Tdnr were Error instead, this
                // first check would return Error.
                if (base.SerialNumberStatus == ItemStatus.Error ||
                    TdnrStatus == ItemStatus.Error ||
                    base.BalanceModelStatus == ItemStatus.Error ||
                    base.CellIdStatus == ItemStatus.Error)
                {
                    return ItemStatus.Error;
                }
                if (base.SerialNumberStatus == ItemStatus.Ok &&
                    TdnrStatus == ItemStatus.Ok &&
                    base.BalanceModelStatus == ItemStatus.Ok &&
                    base.CellIdStatus == ItemStatus.Ok)
                {
                    return ItemStatus.Ok;
                }
                return ItemStatus.NotInitialized;
            }
        }

        /// <summary>
        /// True unless standard calibration is known to be Done, so a missing state also gives
        /// true.
        /// </summary>
        public bool HasStandardAdjustment => !(_activity.OemBalanceState?.AdjustmentInfo?.StandardCalibration == AdjustmentState.Done);

        /// <summary>
        /// Combined by the same rule as InstrumentStatus, over the four adjustment statuses.
        /// </summary>
        public new ItemStatus AdjustmentStatus
        {
            get
            {
                // With no AdjustmentInfo all four part statuses are Ok, so this returns Ok; only
                // known adjustment states can push it to Error or NotInitialized.
                if (ProductionLinearizationStatus == ItemStatus.Error ||
                    StandardCalibrationStatus == ItemStatus.Error ||
                    ProductionCalibrationStatus == ItemStatus.Error ||
                    UserCalibrationStatus == ItemStatus.Error)
                {
                    return ItemStatus.Error;
                }
                if (ProductionLinearizationStatus == ItemStatus.Ok &&
                    StandardCalibrationStatus == ItemStatus.Ok &&
                    ProductionCalibrationStatus == ItemStatus.Ok &&
                    UserCalibrationStatus == ItemStatus.Ok)
                {
                    return ItemStatus.Ok;
                }
                return ItemStatus.NotInitialized;
            }
        }

        public string ProductionLinearization
        {
            get
            {
                // The null-conditional check also covers a missing OemBalanceState, so the plain
                // dereference below only runs once both are set.
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return null;
                }
                // The text comes from AdjustmentStateToString, while the matching status getter
                // reads the same field through AdjustmentStateToItemStatus.
                return AdjustmentStateToString(_activity.OemBalanceState.AdjustmentInfo.ProductionLinearization);
            }
        }

        public ItemStatus ProductionLinearizationStatus
        {
            get
            {
                // Without adjustment info each status counts as Ok, so it does not cause an error
                // or NotInitialized overall.
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return ItemStatus.Ok;
                }
                return AdjustmentStateToItemStatus(_activity.OemBalanceState.AdjustmentInfo.ProductionLinearization);
            }
        }

        public string StandardCalibration
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return null;
                }
                return AdjustmentStateToString(_activity.OemBalanceState.AdjustmentInfo.StandardCalibration);
            }
        }

        public ItemStatus StandardCalibrationStatus
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    // Unlike the text getter, which gives null in this case, the status falls back
                    // to Ok, so a null text pairs with an Ok status.
                    return ItemStatus.Ok;
                }
                return AdjustmentStateToItemStatus(_activity.OemBalanceState.AdjustmentInfo.StandardCalibration);
            }
        }

        public string ProductionCalibration
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return null;
                }
                return AdjustmentStateToString(_activity.OemBalanceState.AdjustmentInfo.ProductionCalibration);
            }
        }

        public ItemStatus ProductionCalibrationStatus
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return ItemStatus.Ok;
                }
                return AdjustmentStateToItemStatus(_activity.OemBalanceState.AdjustmentInfo.ProductionCalibration);
            }
        }

        public string UserCalibration
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return null;
                }
                return AdjustmentStateToString(_activity.OemBalanceState.AdjustmentInfo.UserCalibration);
            }
        }

        /// <summary>
        /// UserCalibration follows the same text and status pattern as the other three adjustment
        /// kinds, and all four statuses feed AdjustmentStatus.
        /// </summary>
        public ItemStatus UserCalibrationStatus
        {
            get
            {
                if (_activity.OemBalanceState?.AdjustmentInfo == null)
                {
                    return ItemStatus.Ok;
                }
                // Any known adjustment state is mapped by AdjustmentStateToItemStatus alone; this
                // getter adds only the missing-info fallback.
                return AdjustmentStateToItemStatus(_activity.OemBalanceState.AdjustmentInfo.UserCalibration);
            }
        }

        /// <summary>
        /// Unlike the other getters, this one needs OemBalanceState to be set.
        /// </summary>
        public string BridgeSoftwareVersion => _activity.OemBalanceState.BridgeSoftwareVersion;
    }
}
