/*
 * Adds instrument and adjustment statuses to the base home view model, read from the activity's
 * BalanceState. Each adjustment exposes a display string and an ItemStatus built by conversion
 * helpers. When BalanceState or AdjustmentInfo is missing, the strings are null and the statuses
 * are Valid. The two summary properties combine item statuses: any Invalid gives Invalid, all
 * Valid gives Valid, and every other mix gives Other.
 */
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Home
{
  public class HomeActivityViewModel : Balance.Home.HomeActivityViewModel
  {
    private readonly HomeActivity _activity;

    public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
    {
      _activity = activity;
    }

    /// <summary>
    /// The Invalid test runs first, so one Invalid outweighs any Valid; e.g. serial Valid, model
    /// Other and cell Valid give Other.
    /// </summary>
    public ItemStatus InstrumentStatus
    {
      get
      {
        if (SerialNumberStatus == ItemStatus.Invalid || BalanceModelStatus == ItemStatus.Invalid || CellIdStatus == ItemStatus.Invalid)
        {
          return ItemStatus.Invalid;
        }
        if(SerialNumberStatus == ItemStatus.Valid && BalanceModelStatus == ItemStatus.Valid && CellIdStatus == ItemStatus.Valid)
        {
          return ItemStatus.Valid;
        }
        return ItemStatus.Other;
      }
    }

    /// <summary>
    /// Also true when BalanceState or AdjustmentInfo is null, because null differs from
    /// AdjustedWithWeight.
    /// </summary>
    public bool HasStandardAdjustment => _activity.BalanceState?.AdjustmentInfo?.StandardCalibration != AdjustmentState.AdjustedWithWeight;
    /// <summary>
    /// These two read BalanceState without a null check and so need it to be set.
    /// </summary>
    public Tdnr MyTdnr => _activity.BalanceState.MyTdnr;
    public string BridgeSerialNumber => _activity.BalanceState.BridgeSerialNumber;

    /// <summary>
    /// Same rule over the four adjustment statuses; e.g. three Valid and one Other give Other,
    /// while any single Invalid gives Invalid.
    /// </summary>
    public ItemStatus AdjustmentStatus
    {
      get
      {
        if(ProductionLinearizationStatus == ItemStatus.Invalid || StandardCalibrationStatus == ItemStatus.Invalid || ProductionCalibrationStatus == ItemStatus.Invalid || UserCalibrationStatus == ItemStatus.Invalid)
        {
          return ItemStatus.Invalid;
        }

        if(ProductionLinearizationStatus == ItemStatus.Valid && StandardCalibrationStatus == ItemStatus.Valid && ProductionCalibrationStatus == ItemStatus.Valid && UserCalibrationStatus == ItemStatus.Valid)
        {
          return ItemStatus.Valid;
        }
        return ItemStatus.Other;
      }
    }

    public string ProductionLinearization => _activity.BalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.BalanceState.AdjustmentInfo.ProductionLinearization);

    /// <summary>
    /// Missing adjustment info counts as Valid, so absent data alone never makes AdjustmentStatus
    /// Invalid.
    /// </summary>
    public ItemStatus ProductionLinearizationStatus => _activity.BalanceState?.AdjustmentInfo == null ? ItemStatus.Valid : AdjustmentStateToItemStatus(_activity.BalanceState.AdjustmentInfo.ProductionLinearization);

    public string StandardCalibration => _activity.BalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.BalanceState.AdjustmentInfo.StandardCalibration);

    public ItemStatus StandardCalibrationStatus => _activity.BalanceState?.AdjustmentInfo == null ? ItemStatus.Valid : AdjustmentStateToItemStatus(_activity.BalanceState.AdjustmentInfo.StandardCalibration);

    public string ProductionCalibration => _activity.BalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.BalanceState.AdjustmentInfo.ProductionCalibration);
    
    public ItemStatus ProductionCalibrationStatus => _activity.BalanceState?.AdjustmentInfo == null ? ItemStatus.Valid : AdjustmentStateToItemStatus(_activity.BalanceState.AdjustmentInfo.ProductionCalibration);

    public string UserCalibration => _activity.BalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.BalanceState.AdjustmentInfo.UserCalibration);

    public ItemStatus UserCalibrationStatus => _activity.BalanceState?.AdjustmentInfo == null ? ItemStatus.Valid : AdjustmentStateToItemStatus(_activity.BalanceState.AdjustmentInfo.UserCalibration);
  }
}
