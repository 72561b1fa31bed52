/*
 * View model for the differential linearity test screen, which adds preload handling to the base
 * linearity view model. Activity changes arrive through _activity_PropertyChanged, which turns
 * State and ErrorState changes into command re-evaluation, instruction text and a pan picture for
 * the view. The Instruction override supplies the preload-step wording, and
 * DetermineInstructionPanImage picks the picture from the current measurement's number and step
 * state. Proceed sends the next-button action to the activity according to its state. The pan
 * picture is cached and is only refreshed inside the change handler, so the view always reads the
 * value from the last qualifying state change.
 */
using System;
using System.ComponentModel;

using Prism.Commands;

using PRIRONOR.Calralio.Style.Controls;


using PRIRONOR.Calralio.Balance.Weighing;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential
{
    public class LinearityDifferentialBaseTestActivityViewModel : LinearityBaseTestActivityViewModel
    {
        /// <summary>
        /// Differential-typed reference to the same activity passed to the base constructor, kept
        /// so that members such as IsNotLftBalance can be read without a cast.
        /// </summary>
        LinearityDifferentialBaseTestActivity _activity;

        /// <summary>
        /// Forwarded straight from the activity; the view only hears of changes through the
        /// IsNotLftDevice case in _activity_PropertyChanged, so the activity must raise its change
        /// under that same name.
        /// </summary>
        public bool IsNotLftDevice => _activity.IsNotLftBalance;

        /// <summary>
        /// An error instruction always takes priority over the state text. In the preload states
        /// the amount is the current step's preload weight formatted in DisplayUnit, then a space
        /// and the unit abbreviation. Every other state defers to the base instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                if (InstructionErrorState != null)
                    return InstructionErrorState;
                switch (Activity.State)
                {
                    case LinearityTestState.AwaitingPreloadMove:
                    case LinearityTestState.AwaitingPreload:
                        var amount = ((LinearityDifferentialBaseTestActivity)this.Activity).PreloadStepWeight.ToString(DisplayUnit, true)
                            + " " + DisplayUnit.LocaleInvariantAbbreviation();
                        return new Instruction(string.Format(Properties.Text.RemoveTestLoadPlacePreload, amount), InstructionCharacter.edit);
                    // Taring after the preload needs no user action, so the instruction is blank.
                    case LinearityTestState.TareAfterPreload:
                        return new Instruction(string.Empty);
                    // Same preload text as above, plus a second line telling the user to click
                    // next to take the weight.
                    case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                        var amount2 = ((LinearityDifferentialBaseTestActivity)this.Activity).PreloadStepWeight.ToString(DisplayUnit, true)
                            + " " + DisplayUnit.LocaleInvariantAbbreviation();
                        return new Instruction(string.Format(Properties.Text.RemoveTestLoadPlacePreload, amount2), 
                                        Properties.Text.ClickNextToTakeWeightInstruction, InstructionCharacter.edit);
                    default:
                        return base.Instruction;
                }
            }
        }

        public LinearityDifferentialBaseTestActivityViewModel(LinearityDifferentialBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            this._activity = activity;

        }

        /// <summary>
        /// Cached result of DetermineInstructionPanImage, set only in _activity_PropertyChanged;
        /// reading InstructionPanImage never recomputes it.
        /// </summary>
        PanImage _instructionPanImage;
        public PanImage InstructionPanImage => _instructionPanImage;

        /// <summary>
        /// Maps the current measurement's 1-based number N to a pan picture. While that step is in
        /// progress, the center is green with side N-1, so step 3 gives CenterGreen_Side2.
        /// Otherwise step 1 shows an empty pan, and steps 2 to 9 show CenterNone with side N-1. A
        /// missing number or any number above 9, including step 10, falls back to the empty pan.
        /// </summary>
        protected virtual PanImage DetermineInstructionPanImage()
        {
            if (Activity.LinTestResult.CurrentMeasurement.Number.HasValue)
            {
                switch (Activity.LinTestResult.CurrentMeasurement.Number.Value)
                {
                    case 1:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side0;
                        else
                            return PanImage.EmptyPan;

                    case 2:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side1;
                        else
                            return PanImage.CenterNone_Side1;
                    case 3:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side2;
                        else
                            return PanImage.CenterNone_Side2;
                    case 4:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side3;
                        else
                            return PanImage.CenterNone_Side3;
                    case 5:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side4;
                        else
                            return PanImage.CenterNone_Side4;
                    case 6:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side5;
                        else
                            return PanImage.CenterNone_Side5;
                    case 7:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side6;
                        else
                            return PanImage.CenterNone_Side6;
                    case 8:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side7;
                        else
                            return PanImage.CenterNone_Side7;
                    case 9:
                        if (Activity.LinTestResult.CurrentMeasurement.StepState == EnumStepState.InProgress)
                            return PanImage.CenterGreen_Side8;
                        else
                            return PanImage.CenterNone_Side8;
                    default:
                        return PanImage.EmptyPan;
                }
            }
            return PanImage.EmptyPan;
        }
        #region IActivityApp

        /// <summary>
        /// A State or ErrorState change first re-evaluates the four commands so that button
        /// enablement follows the new state, then raises every property the view binds to that
        /// depends on the state.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LinearityBaseTestActivity.State):
                case nameof(LinearityBaseTestActivity.ErrorState):
                    #region reevaluate command status
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();

                    #endregion
                    // The pan picture is recomputed only in states where the user loads, preloads,
                    // tares or confirms; in every other state the last picture stays as it was.
                    if (Activity.State == LinearityTestState.AwaitingTestWeightLoad || Activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest
                      || Activity.State == LinearityTestState.AwaitingPreloadMove || Activity.State == LinearityTestState.AwaitingPreload
                      || Activity.State == LinearityTestState.TareAfterPreload || Activity.State == LinearityTestState.AwaitingPreloadWeightTakeoverRequest
                      || Activity.State == LinearityTestState.AwaitingSettingsConfirmation
                      || Activity.State == LinearityTestState.AwaitingPanEmptyConfirmation)
                    {
                        _instructionPanImage = DetermineInstructionPanImage();
                        RaisePropertyChanged(nameof(InstructionPanImage));
                    }
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(LinearityBaseTestActivity.State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementVisible));
                    break;
                case nameof(IsNotLftDevice):
                    RaisePropertyChanged(nameof(IsNotLftDevice));
                    break;
                default:
                    base._activity_PropertyChanged(sender, e);
                    break;
            }

        }

        /// <summary>
        /// Handles the next button. Because the method is async void, no caller can observe its
        /// exceptions, so they are handled here. Connector failures become a
        /// ConnectionRequiredEvent, and anything else is logged. Initialized starts the activity,
        /// Zeroing takes a weight, and other states defer to the base.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                switch (Activity.State)
                {
                    case LinearityTestState.Initialized:
                        // Cancellation is swallowed here; other start failures are rethrown to
                        // the outer handlers.
                        try
                        {
                            await Activity.StartAsync();
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        break;
                    case LinearityTestState.Zeroing:
                        Activity.TakeWeight();
                        break;
                    default:
                        base.Proceed();
                        break;
                }
            }
            catch (Connector.ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        
        #endregion
    }
}
