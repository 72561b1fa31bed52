/*
 * Exposes the DropLet balance state of a HomeActivity to the view and rolls single item statuses
 * up into instrument and adjustment summaries. Every property reads _activity.DropLetBalanceState
 * again on each get, so a value is as current as the state at the moment the view asks. The
 * constructor subscribes to the activity's PropertyChanged. A change notification for IsActivated
 * while a page error is recorded raises an error confirmation through ConfirmationRequest, and a
 * confirmed answer awaits FormatEarom on the activity.
 */
using PRIRONOR.Calralio.Balance.DropLet.Properties;
using static PRIRONOR.Calralio.Confirmation;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Interactivity.InteractionRequest;

using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.DropLet
{
  public class HomeActivityViewModel : Home.HomeActivityViewModel
  {
    #region Fields

    private readonly HomeActivity _activity;

    #endregion Fields

    #region Properties

    public InteractionRequest<IConfirmation> ConfirmationRequest { get; }
    /// <summary>
    /// The null-conditional call yields a null string while Tdnr is null.
    /// </summary>
    public string Tdnr => _activity.DropLetBalanceState.Tdnr?.ToString();
    public ItemStatus TdnrStatus => StatusFromBool(_activity.DropLetBalanceState.TdnrIsValid);
    public Weighing.WeighingSetting WeighingSetting => _activity.DropLetBalanceState.WeighingSetting;
    public int Tolerance => _activity.DropLetBalanceState.Tolerance;

    #endregion Properties

    #region Constructors

    public HomeActivityViewModel(HomeActivity activity, ICore core)
      : base(activity, core)
    {
      _activity = activity;
      _activity.PropertyChanged += _activity_PropertyChanged;

      ConfirmationRequest = new InteractionRequest<IConfirmation>();
    }

    #endregion Constructors

    #region Methods

    private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The check reacts to any IsActivated notification, whether the activity became active or
      // inactive, as long as ActualPageErrorState differs from NoPageError.
      if (e.PropertyName == nameof(HomeActivity.IsActivated) && _activity.DropLetBalanceState.ActualPageErrorState != PageErrorState.NoPageError)
      {
        try
        {
          ConfirmationRequest.Raise(new Confirmation(ConfirmationMode.Error)
          {
            Title = DropLetText.EaromFormattingIsRequired,
            Content = _activity.DropLetBalanceState.PageErrorText,
          },
            async r =>
            {
              // Only a confirmed answer formats; a declined dialog leaves the state untouched.
              if (r.Confirmed)
              {
                await _activity.FormatEarom();
              }
            });
        }
        catch (Exception)
        { }
      }
    }

    #region Adjustment

    public ItemStatus InstrumentStatus
    {
      get
      {
        // Invalid takes precedence: one Invalid among the four gives Invalid, all four Ok gives
        // Ok, and any other mix gives Neutral, e.g. Ok, Ok, Neutral, Ok yields Neutral.
        if (SerialNumberStatus == ItemStatus.Invalid || TdnrStatus == ItemStatus.Invalid || BalanceModelStatus == ItemStatus.Invalid || CellIdStatus == ItemStatus.Invalid)
        {
          return ItemStatus.Invalid;
        }
        else if (SerialNumberStatus == ItemStatus.Ok && TdnrStatus == ItemStatus.Ok && BalanceModelStatus == ItemStatus.Ok && CellIdStatus == ItemStatus.Ok)
        {
          return ItemStatus.Ok;
        }
        else
        {
          return ItemStatus.Neutral;
        }
      }
    }

    public ItemStatus AdjustmentStatus
    {
      get
      {
        // Same precedence as InstrumentStatus over the three adjustment statuses, so one Invalid
        // outweighs two Ok values.
        if (ProductionLinearizationStatus == ItemStatus.Invalid || ProductionCalibrationStatus == ItemStatus.Invalid || UserCalibrationStatus == ItemStatus.Invalid)
        {
          return ItemStatus.Invalid;
        }
        else if (ProductionLinearizationStatus == ItemStatus.Ok
          && ProductionCalibrationStatus == ItemStatus.Ok && UserCalibrationStatus == ItemStatus.Ok)
        {
          return ItemStatus.Ok;
        }
        else
        {
          return ItemStatus.Neutral;
        }
      }
    }

    /// <summary>
    /// Without AdjustmentInfo the text is null.
    /// </summary>
    public string ProductionLinearization => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToString(_activity.DropLetBalanceState.AdjustmentInfo.ProductionLinearization) : null;

    /// <summary>
    /// Without AdjustmentInfo the status falls back to Ok rather than Neutral, so missing
    /// adjustment data alone never makes AdjustmentStatus Invalid or Neutral.
    /// </summary>
    public ItemStatus ProductionLinearizationStatus => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToItemStatus(_activity.DropLetBalanceState.AdjustmentInfo.ProductionLinearization) : ItemStatus.Ok;

    public string ProductionCalibration => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToString(_activity.DropLetBalanceState.AdjustmentInfo.ProductionCalibration) : null;

    public ItemStatus ProductionCalibrationStatus => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToItemStatus(_activity.DropLetBalanceState.AdjustmentInfo.ProductionCalibration) : ItemStatus.Ok;

    public string UserCalibration => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToString(_activity.DropLetBalanceState.AdjustmentInfo.UserCalibration) : null;

    public ItemStatus UserCalibrationStatus => _activity.DropLetBalanceState.AdjustmentInfo != null ?
      AdjustmentStateToItemStatus(_activity.DropLetBalanceState.AdjustmentInfo.UserCalibration) : ItemStatus.Ok;
    #endregion Adjustment

    #endregion Methods
  }
}
