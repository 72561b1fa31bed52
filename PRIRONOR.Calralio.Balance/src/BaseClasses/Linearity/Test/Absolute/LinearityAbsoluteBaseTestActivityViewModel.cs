/*
 * Turns the absolute linearity activity's state into what the screen shows. The Instruction getter
 * picks an error text first, then a state-specific placement text built from the activity's
 * current step load, then the base text. When the activity's State or ErrorState changes, the view
 * model re-queries the four commands, recomputes the cached pan image in the listed states and
 * raises change notifications. Any other property change goes to the base handler.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute
{
  /// <summary>
  /// View model for the absolute linearity test; supplies state-specific instructions and the pan
  /// image showing how many weights to place.
  /// </summary>
  public class LinearityAbsoluteBaseTestActivityViewModel : LinearityBaseTestActivityViewModel
  {
    /// <summary>
    /// Holds the last computed pan image. It changes only in the states listed in the change
    /// handler, so InstructionPanImage keeps showing the previous image elsewhere.
    /// </summary>
    private PanImage _instructionPanImage;

    public override Instruction Instruction
    {
      get
      {
        // An error instruction always takes precedence over the state instruction.
        var instrucionErrorState = InstructionErrorState;
        if (instrucionErrorState != null)
        {
          return instrucionErrorState;
        }
        switch (Activity.State)
        {
          // Waiting for the take-over request adds a second line asking the user to click next,
          // while plain loading shows only the placement text.
          case LinearityTestState.AwaitingTestWeightTakeoverRequest:
            // The text gets the step load as formatted in the display unit plus the unit's
            // abbreviation. The cast assumes Activity is the absolute activity.
            return new Instruction(
              string.Format(
                Text.PlaceTestWeightCenterPan,
                ((LinearityAbsoluteBaseTestActivity)Activity).TestWeightStepLoad.ToString(DisplayUnit, true),
                DisplayUnit.LocaleInvariantAbbreviation()),
              Text.ClickNextToTakeWeightInstruction);
          case LinearityTestState.AwaitingTestWeightLoad:
            return new Instruction(
              string.Format(
                Text.PlaceTestWeightCenterPan,
                ((LinearityAbsoluteBaseTestActivity)Activity).TestWeightStepLoad.ToString(DisplayUnit, true),
                DisplayUnit.LocaleInvariantAbbreviation()));
          case LinearityTestState.Taring:
            return new Instruction(Text.TaringInstruction);
          default:
            return base.Instruction;

        }
      }
    }

    public LinearityAbsoluteBaseTestActivityViewModel(LinearityAbsoluteBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
    {
    }

    protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // State and ErrorState share one handling path, so an error change refreshes commands and
        // texts just as a state change does.
        case "State":
        case "ErrorState":
          ProceedCommand.RaiseCanExecuteChanged();
          UndoCommand.RaiseCanExecuteChanged();
          ResetCommand.RaiseCanExecuteChanged();
          RepeatCommand.RaiseCanExecuteChanged();
          // The pan image is recomputed only in loading, preload and confirmation states;
          // elsewhere the last image stays shown.
          if ((Activity.State == LinearityTestState.AwaitingTestWeightLoad)
            || (Activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest)
            || (Activity.State == LinearityTestState.AwaitingPreloadMove)
            || (Activity.State == LinearityTestState.AwaitingPreload)
            || (Activity.State == LinearityTestState.TareAfterPreload)
            || (Activity.State == LinearityTestState.AwaitingPreloadWeightTakeoverRequest)
            || (Activity.State == LinearityTestState.AwaitingSettingsConfirmation)
            || (Activity.State == LinearityTestState.AwaitingPanEmptyConfirmation))
          {
            // The image is stored before its change is raised, so a bound view reads the new
            // value.
            _instructionPanImage = DetermineInstructionPanImage();
            RaisePropertyChanged("InstructionPanImage");
          }
          // Instruction is raised on every State or ErrorState change because its getter depends
          // on both.
          RaisePropertyChanged("Instruction");
          RaisePropertyChanged("State");
          RaisePropertyChanged("ProceedLabel");
          RaisePropertyChanged("SettingsVisible");
          RaisePropertyChanged("MeasurementVisible");
          break;
        default:
          base._activity_PropertyChanged(sender, e);
          break;
      }
    }

    public PanImage InstructionPanImage => _instructionPanImage;
    /// <summary>
    /// Step numbers 2 to 8 map to one to seven weights on the pan; any other step shows an empty
    /// pan.
    /// </summary>
    protected virtual PanImage DetermineInstructionPanImage()
    {
      // Reads the step through LinTestResult, which the activity creates on first access. For
      // example, step 3 yields TwoWeights_Green_Abs, and step 1 or 9 falls through to the empty
      // pan.
      var step = Activity.LinTestResult.CurrentMeasurement.Number;
      if (step == 2)
      {
        return PanImage.OneWeight_Green_Abs;
      }
      if (step == 3)
      {
        return PanImage.TwoWeights_Green_Abs;
      }
      if (step == 4)
      {
        return PanImage.ThreeWeights_Green_Abs;
      }
      if (step == 5)
      {
        return PanImage.FourWeights_Green_Abs;
      }
      if (step == 6)
      {
        return PanImage.FiveWeights_Green_Abs;
      }
      if (step == 7)
      {
        return PanImage.SixWeights_Green_Abs;
      }
      if (step == 8)
      {
        return PanImage.SevenWeights_Green_Abs;
      }

      return PanImage.EmptyPan;
    }


  }
}
