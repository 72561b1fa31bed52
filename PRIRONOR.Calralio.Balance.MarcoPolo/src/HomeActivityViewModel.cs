/*
 * Shows a balance's home screen by reading the activity's MarcoPoloBalanceState on every property
 * get, so values follow the current state rather than being cached. Almost every getter uses
 * null-conditional access, so a missing state gives null values and false visibility flags.
 * Per-item statuses are rolled up into InstrumentStatus and AdjustmentStatus. Three commands open
 * media documents through the media manager, using the same keys that the matching Has* flags
 * check for availability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PRIRONOR.Calralio.Balance.Home;
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class HomeActivityViewModel : Home.HomeActivityViewModel
    {
        /// <summary>
        /// Typed reference to the same activity given to the base constructor, kept so the state
        /// specific to this balance can be read.
        /// </summary>
        private readonly HomeActivity _activity;

        private IMediaManager _mediaManager;

        #region Properties

        public string Tdnr => _activity.MarcoPoloBalanceState?.Tdnr?.ToString();

        public ItemStatus TdnrStatus => StatusFromBool(_activity.MarcoPoloBalanceState?.TdnrIsValid);

        public DateTime? NextBatteryChangeDate => _activity.MarcoPoloBalanceState?.NextBatteryChangeDate;

        public bool IsBatteryDateVisible => NextBatteryChangeDate.HasValue;

        public WeighingSetting WeighingSetting => _activity.MarcoPoloBalanceState?.WeighingSetting;

        public string TotalNumberOfKeyPresses => _activity.MarcoPoloBalanceState?.TotalNumberOfKeyPresses;

        public bool HasTotalKeyPresses => _activity.MarcoPoloBalanceState?.TotalNumberOfKeyPresses != null;

        public string TotalNumberOfBuiltInWeightMovements => _activity.MarcoPoloBalanceState?.TotalNumberOfBuiltInWeightMovements;

        public string OperatingHoursSinceLastService => _activity.MarcoPoloBalanceState?.OperatingHoursSinceLastService;

        public string TotalLoadWeighed => _activity.MarcoPoloBalanceState?.TotalLoadWeighed;

        public string TotalNumberOfWeighings => _activity.MarcoPoloBalanceState?.TotalNumberOfWeighings;

        public OperatingHours OperatingHours => _activity.MarcoPoloBalanceState?.OperatingHours;

        public OperatingHours BacklightOperatingHours => _activity.MarcoPoloBalanceState?.BacklightOperatingHours;

        public Duration PowerUpTime => _activity.MarcoPoloBalanceState?.PowerUpTime;

        public bool HasPowerUpTime => _activity.MarcoPoloBalanceState?.PowerUpTime != null;

        /// <summary>
        /// The virtual getters below return null here and can be overridden by derived view models;
        /// each paired Has* flag is false while its getter returns null.
        /// </summary>
        public virtual string TotalLoadSinceLastService => null;
        public bool HasTotalLoadSinceLastService => TotalLoadSinceLastService != null;

        public virtual string UnitsUsedForWeighing => null;

        public bool HasUnitsUsedForWeighing => UnitsUsedForWeighing != null;

        public virtual string LftKeyPressed => null;

        public bool HasLftKeyPressed => LftKeyPressed != null;

        public virtual string NumberOfActiveWeighingProfiles => null;

        public bool HasNumberOfActiveWeighingProfiles => NumberOfActiveWeighingProfiles != null;

        public virtual string NumberOfDifferentUsersLoggedIn => null;

        public bool HasNumberOfDifferentUsersLoggedIn => NumberOfDifferentUsersLoggedIn != null;

        public virtual IEnumerable<InterfaceUsageCounter> InterfaceUsageCounters => null;

        public bool HasInterfaceUsageCounters => InterfaceUsageCounters != null;

        /// <summary>
        /// True only when the counters exist but contain no items; null gives false, so a view can
        /// tell "not reported" apart from "none used".
        /// </summary>
        public bool HasEmptyInterfaceUsageCounters => InterfaceUsageCounters != null && !InterfaceUsageCounters.Any();

        public IEnumerable<ApplicationActivationCounter> ApplicationActivationCounters => _activity.MarcoPoloBalanceState?.ApplicationActivationCounters;

        public bool HasApplicationActivationCounters => _activity.MarcoPoloBalanceState?.ApplicationActivationCounters != null;

        public decimal? CsaCorrectionFactor => _activity.MarcoPoloBalanceState?.CsaCorrectionFactor;

        /// <summary>
        /// False for both null and zero: a factor of 0 is treated as absent, while a factor of 1.02
        /// makes this true.
        /// </summary>
        public bool HasCsaCorrectionFactor => _activity.MarcoPoloBalanceState?.CsaCorrectionFactor != 0 && _activity.MarcoPoloBalanceState?.CsaCorrectionFactor != null;

        /// <summary>
        /// If the state or AdjustmentInfo is null, the left side is null, which is not equal to
        /// NotAvailable, so the result is true.
        /// </summary>
        public bool HasStandardAdjustment => _activity.MarcoPoloBalanceState?.AdjustmentInfo?.StandardCalibration != AdjustmentState.NotAvailable;

        /// <summary>
        /// Has no null-conditional access, so MarcoPoloBalanceState must be set before this is
        /// read.
        /// </summary>
        public bool AdjustmentsAllowed => _activity.MarcoPoloBalanceState.UserAdjustmentsAllowed;

        /// <summary>
        /// Null when no lock value is present; otherwise the enum is mapped to a translation key
        /// and then translated.
        /// </summary>
        public string ServiceMenuProtection => _activity.MarcoPoloBalanceState?.ServiceMenuLock == null ? null : LocalizationManager.Translate(EnumToTranslatableKey.GetKey(_activity.MarcoPoloBalanceState?.ServiceMenuLock));

        /// <summary>
        /// Any Error wins over everything else. Ok needs all four items to be Ok. A mix such as Ok,
        /// Ok, Unknown, Ok gives Unknown.
        /// </summary>
        public ItemStatus InstrumentStatus
        {
            get
            {
                if (SerialNumberStatus == ItemStatus.Error || TdnrStatus == ItemStatus.Error || BalanceModelStatus == ItemStatus.Error || CellIdStatus == ItemStatus.Error)
                {
                    return ItemStatus.Error;
                }

                if (SerialNumberStatus == ItemStatus.Ok && TdnrStatus == ItemStatus.Ok && BalanceModelStatus == ItemStatus.Ok && CellIdStatus == ItemStatus.Ok)
                {
                    return ItemStatus.Ok;
                }
                
                return ItemStatus.Unknown;
            }
        }
        public ItemStatus AdjustmentStatus
        {
            get
            {
                // A user calibration Error only counts when user adjustments are allowed. The
                // allowed flag is read only after UserCalibrationStatus is Error, which needs
                // AdjustmentInfo to be present, so the missing null check on the state is not
                // reached when it is null.
                if (ProductionLinearizationStatus == ItemStatus.Error || StandardCalibrationStatus == ItemStatus.Error || 
                    ProductionCalibrationStatus == ItemStatus.Error || (UserCalibrationStatus == ItemStatus.Error && _activity.MarcoPoloBalanceState.UserAdjustmentsAllowed))
                {
                    return ItemStatus.Error;
                }

                // User calibration must still be Ok here even when adjustments are not allowed. So
                // with the other three items Ok and user calibration Error while disallowed, the
                // result is Unknown rather than Ok.
                if (ProductionLinearizationStatus == ItemStatus.Ok && StandardCalibrationStatus == ItemStatus.Ok && 
                    ProductionCalibrationStatus == ItemStatus.Ok && UserCalibrationStatus == ItemStatus.Ok)
                {
                    return ItemStatus.Ok;
                }

                return ItemStatus.Unknown;
            }
        }

        public DelegateCommand OpenGalileoDemoCommand { get; }

        public DelegateCommand OpenGalileoServiceCommand { get; }

        public DelegateCommand OpenGalileoTrainingCommand { get; }

        /// <summary>
        /// Each link key here matches the key the corresponding command passes to OpenDocument, so
        /// a view can hide a button whose document cannot be opened.
        /// </summary>
        public bool HasGalileoLinkDemo => _mediaManager.IsLinkAvailable("GalileoLinkDemo");

        public bool HasGalileoLinkTraining => _mediaManager.IsLinkAvailable("GalileoLinkTraining");

        public bool HasGalileoLinkService => _mediaManager.IsLinkAvailable("GalileoLinkService");

        /// <summary>
        /// Each adjustment item has a text and a status pair. When AdjustmentInfo is missing, the
        /// text is null and the status is Ok, so absent data never pushes AdjustmentStatus to
        /// Error.
        /// </summary>
        public string ProductionLinearization => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionLinearization);
        public ItemStatus ProductionLinearizationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionLinearization);

        public string StandardCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null? null: AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.StandardCalibration);
        public ItemStatus StandardCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.StandardCalibration);

        public string ProductionCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionCalibration);
        public ItemStatus ProductionCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.ProductionCalibration);

        public string UserCalibration => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.MarcoPoloBalanceState.AdjustmentInfo.UserCalibration);
        public ItemStatus UserCalibrationStatus => _activity.MarcoPoloBalanceState?.AdjustmentInfo == null ? ItemStatus.Ok : AdjustmentStateToItemStatus(_activity.MarcoPoloBalanceState.AdjustmentInfo.UserCalibration);
        #endregion Properties

        /// <summary>
        /// The base class receives the activity and core; the commands are created once here and
        /// have no CanExecute predicate, so they are always enabled.
        /// </summary>
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager) : base(activity, core)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            OpenGalileoDemoCommand = new DelegateCommand(OpenGalileoLinkDemo);
            OpenGalileoServiceCommand = new DelegateCommand(OpenGalileoLinkService);
            OpenGalileoTrainingCommand = new DelegateCommand(OpenGalileoLinkTraining);
        }

        /// <summary>
        /// Opens the demo document. The command does not check HasGalileoLinkDemo before calling
        /// the media manager.
        /// </summary>
        private void OpenGalileoLinkDemo()
        {
            _mediaManager.OpenDocument("GalileoLinkDemo");
        }

        /// <summary>
        /// Opens the service document through the same key that HasGalileoLinkService checks.
        /// </summary>
        private void OpenGalileoLinkService()
        {
            _mediaManager.OpenDocument("GalileoLinkService");
        }
        /// <summary>
        /// Opens the training document through the same key that HasGalileoLinkTraining checks.
        /// </summary>
        private void OpenGalileoLinkTraining()
        {
            _mediaManager.OpenDocument("GalileoLinkTraining");
        } 
    }
}
