using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
  /// <summary>
  /// Provides adjustment activity view model for changing spindle compensation.
  /// </summary>
  public class SpindleCompensationAdjustment2ActivityViewModel : ValidatableObservableObject, IViewModel
  {
    #region Properties

    /// <inheritdoc />
    public string Name => _activity.Name;

    /// <summary>
    /// Field name
    /// </summary>
    public string PropertyName => _activity.PropertyName;

    /// <summary>
    /// Text in instruction textbox.
    /// </summary>
    private string InstructionText => AquariusText.SpindleCompensationInstruction;

    /// <summary>
    /// Determines if reset button should be visible.
    /// </summary>
    public bool ShowResetButton => false;

    /// <inheritdoc />
    public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

    /// <inheritdoc />
    public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

    /// <summary>
    /// Current property holding spindle compensation
    /// </summary>
    public SingleStringBaseProperty SingleStringProperty => _activity.SingleStringProperty;

    /// <summary>
    /// Determines if measurement string can be editable.
    /// </summary>
    public virtual bool CanEdit => _activity.State == ModifyDataState.Editing;

    /// <inheritdoc />
    public Instruction Instruction
    {
      get
      {
        switch (_activity.State)
        {
          case ModifyDataState.Initializing:
          case ModifyDataState.Editing:
          case ModifyDataState.Loading:
            return new Instruction(InstructionText);

          case ModifyDataState.Error:
            {
              // Error state shows the failure text with the instrument busy hint from the balance
              // texts.
              return new Instruction(CommonBaseClassesText.FailedInstruction, PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Failed);
            }

          default:
            return new Instruction(string.Empty);
        }
      }
    }

    #endregion Properties

    #region Constructor / Destructor / Finalizer

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="activity">Adjustment with defined task.</param>
    public SpindleCompensationAdjustment2ActivityViewModel(SpindleCompensationAdjustment2Activity activity)
    {
      if (activity == null)
      {
        throw new System.ArgumentNullException(nameof(activity));
      }

      _activity = activity;
      CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
      SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

      // CanProceed and CanReset are only asked again when the handlers below raise
      // CanExecuteChanged.
      ProceedCommand = new DelegateCommand(Proceed, CanProceed);
      ResetCommand = new DelegateCommand(Reset, CanReset);

      // The property can still be null if initialisation has not run, and then edits to it do not
      // refresh the proceed button.
      if (SingleStringProperty != null)
      {
        SingleStringProperty.PropertyChanged += SingleStringProperty_PropertyChanged;
      }
      // Every change of activity state refreshes both commands, the instruction and whether
      // editing is allowed.
      _activity.PropertyChanged += Activity_PropertyChanged;
    }

    private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(_activity.State))
      {
        ProceedCommand.RaiseCanExecuteChanged();
        ResetCommand.RaiseCanExecuteChanged();
        RaisePropertyChanged(nameof(Instruction));
        RaisePropertyChanged(nameof(CanEdit));
      }
    }

    private void SingleStringProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only NewValue changes affect CanProceed here; other property changes are ignored.
      if (e.PropertyName == nameof(SingleStringProperty.NewValue))
      {
        ProceedCommand.RaiseCanExecuteChanged();
      }
    }
    #endregion Constructor / Destructor / Finalizer

    #region ProceedCommand

    /// <summary>
    /// Logger.
    /// </summary>
    protected static readonly ILogger Logger = new Logger();

    /// <summary>
    /// Activity proceed command.
    /// </summary>
    public DelegateCommand ProceedCommand { get; }

    /// <summary>
    /// Activity proceed command label.
    /// </summary>
    public virtual string ProceedLabel => AquariusText.Finish;

    /// <summary>
    /// Activity proceed command method.
    /// Call activity.Execute() method.
    /// </summary>
    public virtual void Proceed()
    {
      // Execute is async void and returns before the device write ends; progress shows up only
      // through State changes.
      _activity.Execute();
    }

    /// <summary>
    /// Activity proceed command CanExecute method.
    /// </summary>
    /// <returns>True, if activity is in Start state and there are no errors in the data, false otherwise.</returns>
    protected bool CanProceed()
    {
      // Proceed is also allowed in the Error state so a failed activity can still be closed
      // through Execute.
      return ((_activity.State == ModifyDataState.Editing || _activity.State == ModifyDataState.Error) && !HasErrors && SingleStringProperty != null && !SingleStringProperty.HasErrors);
    }

    #endregion ProceedCommand

    #region ResetCommand

    /// <summary>
    /// Activity reset command.
    /// </summary>
    public DelegateCommand ResetCommand { get; }

    /// <summary>
    /// Resets the current activity.
    /// </summary>
    private void Reset()
    {
      try
      {
        if (_activity.HasUnsavedData)
        {
          // With unsaved edits, resetting waits for the user to confirm the cancel dialog.
          CancelConfirmationRequest.Raise(
          new Confirmation(Confirmation.ConfirmationMode.ConfirmCancel)
          {
            Title = Text.CancelConfirmationTitle,
            Content = Text.CancelConfirmationMessage
          },
          r =>
          {
            if (r.Confirmed)
            {
              _activity.Reset();
              ResetToModelValues();
            }
          });
        }
        else
        {
          _activity.Reset();
          ResetToModelValues();
        }
      }
      catch (Exception e)
      {
        // Errors during reset are only logged and never passed on to the command.
        Logger.Error(e);
      }
    }

    /// <summary>
    /// Activity reset verification.
    /// </summary>
    /// <returns>True, if reset is possible, false otherwise.</returns>
    public bool CanReset()
    {
      // Reset is offered only in the Start state, never during or after execution.
      return _activity.State == ModifyDataState.Editing;
    }

    #endregion ReseteCommand

    #region Instance members

    /// <summary>
    /// Spindle Compensation Adjustment Activity.
    /// </summary>
    private readonly SpindleCompensationAdjustment2Activity _activity;

    #endregion Instance members
  }
}
