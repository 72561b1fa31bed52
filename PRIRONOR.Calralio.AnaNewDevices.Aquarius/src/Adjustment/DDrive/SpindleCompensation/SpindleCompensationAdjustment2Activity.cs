using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using System.Globalization;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
  /// <summary>
  /// Provides adjustment activity for changing spindle compensation.
  /// </summary>
  public class SpindleCompensationAdjustment2Activity : BaseActivity
  {
    #region Properties

    /// <inheritdoc />
    public override string Name => AquariusText.SpindleCompensationTitle;

    /// <summary>
    /// Adjustment PropertyName
    /// </summary>
    public string PropertyName => AquariusText.SpindleCompensation;

    /// <summary>
    /// Device address where the adjustment accesses the property.
    /// </summary>
    protected string PropertyAddress => AquariusConstants.GetDDriveSpindleCompensationAdjustmentPropertyAddress(1);

    /// <summary>
    /// Text identifier for Spindle Compensation validation of Message dialog.
    /// </summary>
    protected string RecordKeyPropertyName => "Aquarius:SpindleCompensation";

    /// <inheritdoc />
    public override bool HasUnsavedData => SingleStringProperty.HasUnsavedData;

    /// <summary>
    /// Current property holding spindle compensation
    /// </summary>
    public SingleStringBaseProperty SingleStringProperty { get; protected set; }

    /// <summary>
    /// Gets or sets value defining what state current execution is.
    /// </summary>
    public ModifyDataState State
    {
      get { return _state; }
      set
      {
        _state = value;
        RaisePropertyChanged(nameof(State));
      }
    }

    /// <summary>
    /// Field name for result display.
    /// </summary>
    private readonly string PropertyLabel = AquariusText.SpindleCompensation_um;

    /// <summary>
    /// Text Id used for result display.
    /// </summary>
    protected virtual string RecordKeyLabelName { get; } = AquariusText.SpindleCompensation_um;

    #endregion Properties

    #region Constructor / Destructor / Finalizer

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="deviceCommunication">Device communication interface.</param>
    /// <param name="recordService">Record service.</param>
    public SpindleCompensationAdjustment2Activity(IDeviceCommunication deviceCommunication, IRecordService recordService)
    {
      if (deviceCommunication == null)
      {
        throw new System.ArgumentNullException(nameof(deviceCommunication));
      }
      if (recordService == null)
      {
        throw new System.ArgumentNullException(nameof(recordService));
      }

      DeviceCommunication = deviceCommunication;
      _recordService = recordService;
    }
    #endregion Constructor / Destructor / Finalizer
    #region Methods
    /// <summary>
    /// The current value is read before the property is built so that Reset can take it as the
    /// starting value.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
      await base.OnInitializeAsync(cancellationToken);
      try
      {
        var currentValue = await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
        SingleStringProperty = new SingleStringProperty(new SpindleCompensationProperty(PropertyLabel, "", currentValue));
        Reset();
      }
      catch (Exception exception)
      {
        // On a read failure the property is still created with empty values, so the view model
        // never binds to null and the Error state blocks editing.
        new Logger().Error(exception.Message);
        SingleStringProperty = new SingleStringProperty(new SpindleCompensationProperty(PropertyLabel, string.Empty, string.Empty));
        Result = ExecutorResult.Failed;
        State = ModifyDataState.Error;
      }
    }

    /// <summary>
    /// Method executed when instrument is initialized.
    /// </summary>
    /// <returns>Task to be executed.</returns>
    public async void Execute()
    {
      // Once initialisation has failed, proceeding only completes the activity and writes nothing
      // to the device.
      if (State == ModifyDataState.Error)
      {
        RaiseCompleted();
        return;
      }

      try
      {
        // Executing disables editing and reset in the view model while the write is running.
        State = ModifyDataState.Loading;

        // The write must succeed before the result is set and the record created; a failure skips
        // both.
        await SetPropertyValue(CancellationTokenSource.Token);
        Result = ExecutorResult.Passed;
        CreateRecord();

        State = ModifyDataState.Finished;
        RaiseCompleted();
      }
      catch (Exception)
      {
        Result = ExecutorResult.Failed;
        State = ModifyDataState.Error;
      }
    }

    private async Task SetPropertyValue(CancellationToken cancellationToken)
    {
      // The entry is parsed with the current culture, so in a comma-decimal locale "1,5" is read
      // as 1.5; text that does not parse throws and leads to the Error state.
      await DeviceCommunication.SetProperty(cancellationToken, PropertyAddress, double.Parse(SingleStringProperty.NewValue, CultureInfo.CurrentCulture));
    }

    /// <summary>
    /// Method inicializating view.
    /// </summary>
    public virtual void Reset()
    {
      // The property is reset before the state changes, so listeners reacting to Start see the
      // restored value.
      SingleStringProperty.Reset();
      State = ModifyDataState.Editing;
    }

    /// <summary>
    /// Creates a record in CPR.
    /// </summary>
    protected virtual void CreateRecord()
    {
      var result = new FormattedResult();
      result.AppendTitle(new PRIRONOR.Calralio.Record.Title { Key = RecordKeyPropertyName });
      result.AppendParameter(new Parameter { Key = RecordKeyLabelName, Value = SingleStringProperty.NewValue });

      // The class full name identifies the record, so derived activities get their own record
      // type.
      _recordService.StartRecord(GetType().FullName);
      _recordService.AppendPart(result);
      _recordService.FinishRecord(null);
    }

    #endregion Methods

    #region Instance members

    /// <summary>
    /// Device communication interface.
    /// </summary>
    private readonly IDeviceCommunication DeviceCommunication;

    /// <summary>
    /// Record service repository.
    /// </summary>
    private readonly IRecordService _recordService;

    /// <summary>
    /// Defines what state current execution is.
    /// </summary>
    private ModifyDataState _state;

    #endregion Instance members
  }
}
