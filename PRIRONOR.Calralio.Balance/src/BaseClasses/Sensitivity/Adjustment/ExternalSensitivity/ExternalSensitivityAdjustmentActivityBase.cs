/*
 * Runs an external sensitivity adjustment as a state-driven activity on top of
 * SensitivityAdjustmentActivityBase. Initialization requires a connected core, loads the
 * sensitivity specification into Settings, resets the settings and then waits for the user to
 * confirm them. RunAsync hands the conventional weight from Settings to the adjustment before the
 * base run. Reset and Repeat send the activity back to settings confirmation whenever the base
 * logic lands in Activated. CreateRecord writes start and end status parts plus one part with
 * settings and results, and issues are exposed through a PendingIssueProvider that initialization
 * and reset clear.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
  public abstract class ExternalSensitivityAdjustmentActivityBase : SensitivityAdjustmentActivityBase, IPendingIssueProvider
  {
    protected readonly PendingIssueProvider _pendingIssueProvider = new PendingIssueProvider();

    protected readonly ITestSpecificationProvider _testSpecificationProvider;

    protected readonly ICore _core;

    private readonly ExternalSensitivityAdjustmentResult _testResult = new ExternalSensitivityAdjustmentResult();

    protected ExternalSensitivityAdjustmentSettings _settings;

    /// <summary>
    /// Data counts as unsaved when the settings differ from their specification defaults, or in any
    /// state other than awaiting confirmation or finished, for example during a run.
    /// </summary>
    public override bool HasUnsavedData
    {
      get
      {
        if (Settings.HasModifications)
        {
          return true;
        }
        return State != SensitivityAdjustmentState.AwaitingSettingsConfirmation && State != SensitivityAdjustmentState.Finished;
      }
    }

    public virtual ExternalSensitivityAdjustmentSettings Settings
    {
      get
      {
        // Settings is created lazily on first read. Subclasses may override the property, so this
        // class reads through Settings rather than the field.
        return _settings ?? (_settings = new ExternalSensitivityAdjustmentSettings());
      }
    }

    public Weight Difference
    {
      get
      {
        // Stays null until both weighings exist in the result. The subtraction uses the Weight
        // operator.
        if (_testResult.TestWeightWeighing != null && _testResult?.EmptyPanWeighing != null)
        {
          return (_testResult.TestWeightWeighing - _testResult.EmptyPanWeighing);
        }
        return null;
      }
    }

    public Weight Deviation
    {
      get
      {
        if (_testResult.Deviation != null)
        {
          return _testResult.Deviation;
        }
        return null;
      }
    }

    public ExternalSensitivityAdjustmentActivityBase(IBalance balance, ISensitivityAdjustmentBase adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, PRIRONOR.Calralio.Record.IRecordService recordService, ICore core)
      : base(balance, adjustment, balanceModeManager, recordService)
    {
      if (testSpecificationProvider == null)
      {
        throw new ArgumentNullException("testSpecificationProvider");
      }
      if (core == null)
      {
        throw new ArgumentNullException("core");
      }
      _testSpecificationProvider = testSpecificationProvider;
      _core = core;
    }

    /// <summary>
    /// The connection check comes before any state changes. A unit the balance cannot handle is
    /// rethrown as an InvalidOperationException with a localized message. The specification must be
    /// loaded before ResetToDefaults, because every default is read from it. The state is set
    /// before the base initialization runs.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
      if (_core.CoreState != CoreState.Connected)
      {
        throw new ConnectionRequiredException();
      }
      _pendingIssueProvider.ClearIssues();
      try
      {
        await OnInitializeSpecificationAsync(cancellationToken);
      }
      catch (UnsupportedUnitException innerException)
      {
        throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, innerException);
      }
      Settings.ResetToDefaults();
      State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
      await base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// Overridable hook for obtaining the specification. Assigning Settings.Specification also
    /// triggers ResetToDefaults inside the settings object.
    /// </summary>
    protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
    {
      Settings.Specification = await _testSpecificationProvider.GetSensitivitySpecification(cancellationToken);
    }

    protected override async Task RunAsync(CancellationToken cancellationToken)
    {
      // The conventional weight becomes the adjustment's reference weight. By default it is a copy
      // of the settings' reference weight.
      Adjustment.ReferenceWeight = Settings.ConventionalWeight;
      await base.RunAsync(cancellationToken);
    }

    /// <summary>
    /// Start is only valid from NotStarted. Any other state throws an InvalidOperationException
    /// without a message.
    /// </summary>
    public void Start()
    {
      if (State != SensitivityAdjustmentState.NotStarted)
      {
        throw new InvalidOperationException();
      }
      State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
    }

    /// <summary>
    /// While awaiting confirmation, only the issues and settings are reset. The base reset is
    /// skipped, so the state stays where it is.
    /// </summary>
    public override void Reset()
    {
      if (State == SensitivityAdjustmentState.AwaitingSettingsConfirmation)
      {
        _pendingIssueProvider.ClearIssues();
        Settings.ResetToDefaults();
        return;
      }
      base.Reset();
      // If the base reset returns to Activated, the activity goes straight back to settings
      // confirmation with fresh defaults.
      if (State == SensitivityAdjustmentState.Activated)
      {
        State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
        Settings.ResetToDefaults();
      }
    }

    /// <summary>
    /// Repeat follows the same redirect to settings confirmation as Reset, but keeps the current
    /// settings values.
    /// </summary>
    public override void Repeat()
    {
      base.Repeat();
      if (State == SensitivityAdjustmentState.Activated)
      {
        State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
      }
    }

    public ReadOnlyObservableCollection<Issue> Issues => _pendingIssueProvider.Issues;

    public bool HasWarnings => _pendingIssueProvider.HasWarnings;

    public bool HasErrors => _pendingIssueProvider.HasErrors;

    /// <summary>
    /// Subclasses return true to add the conventional weight to the record's settings section.
    /// </summary>
    public virtual bool UsingConventional => false;

    /// <summary>
    /// The record is named after the runtime type's full name. Parts are appended in a fixed order:
    /// the conversion dictionary, the start conditions, then the end-of-run balance and adjustment
    /// status (awaited one after the other), then a single formatted part with settings and overall
    /// results.
    /// </summary>
    protected override async Task CreateRecord(CancellationToken cancellationToken)
    {
      RecordService.StartRecord(GetType().FullName);
      RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
      RecordService.AppendPart(StartCondition);
      RecordService.AppendPart(StartAdjustmentCondition);
      RecordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken));
      RecordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken));
      FormattedResult record = new FormattedResult();
      record.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
      record.AppendParameter(new Parameter { Key = "Balance:NominalWeight", Value = FormatWeight(Settings.ReferenceWeight) });
      record.AppendParameter(new TranslatableParameter { Key = "Balance:WeightClass", Value = EnumToTranslatableKey.GetKey(Settings.WeightClass) });
      if (UsingConventional)
      {
        record.AppendParameter(new Parameter { Key = "Balance:ConventionalWeight", Value = FormatWeight(Settings.ConventionalWeight) });
      }
      record.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
      // The difference row is left out whenever ResultString is empty. The result row is always
      // written.
      if (ResultString != string.Empty)
      {
        record.AppendParameter(new Parameter { Key = "Balance:Difference", Value = ResultString });
      }
      record.AppendParameter(new TranslatableParameter { Key = "Balance:Result", Value = EnumToTranslatableKey.GetKey(Result) });
      RecordService.AppendPart(record);
      RecordService.FinishRecord(null);
    }

    /// <summary>
    /// Every recorded weight is formatted in the settings' measurement unit, not in the
    /// specification unit.
    /// </summary>
    private string FormatWeight(Weight weight)
    {
      return RecordHelper.FormatWeight(weight, Settings.MeasurementUnit);
    }
  }
}
