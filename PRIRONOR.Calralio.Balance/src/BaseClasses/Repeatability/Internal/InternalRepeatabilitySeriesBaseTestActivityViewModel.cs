/*
 * View model for an internal repeatability test run as a series with an optional start delay,
 * built on the single-test view model. NumberOfSeries and StartDelay are bound as strings and
 * converted to and from integers on the activity's series settings. Each edit re-evaluates
 * ProceedCommand. Series results, the delay countdown and the state are read from the activity.
 * The instruction text and measurement visibility are overridden for the delay,
 * settings-confirmed, overload and finish states, and other cases fall back to the base view
 * model.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilitySeriesBaseTestActivityViewModel : InternalRepeatabilityBaseTestActivityViewModel
    {
        private readonly ObservableCollection<string> _cmbNumberOfSeriesRequested;
        public ObservableCollection<string> CmbNumberOfSeriesRequested
        {
            get { return _cmbNumberOfSeriesRequested; }
        }


        /// <summary>
        /// The cast succeeds while Activity is the series activity given to the constructor.
        /// </summary>
        private InternalRepeatabilitySeriesBaseTestActivity SeriesBaseTestActivity
        {
            get { return (InternalRepeatabilitySeriesBaseTestActivity)Activity; }
        }

        public ObservableCollection<InternalRepeatabilitySeriesBaseResult> SeriesResultsList
        {
            get { return SeriesBaseTestActivity.SeriesResultsList; }
        }

        public string NumberOfSeries
        {
            get { return GetProperty<string>("NumberOfSeries"); }
            // The string is held by the property store set up in the constructor. Raising
            // CanExecuteChanged makes ProceedCommand re-check whether it may run after each edit.
            set
            {
                SetProperty("NumberOfSeries", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string StartDelay
        {
            get { return GetProperty<string>("StartDelay"); }
            set
            {
                SetProperty("StartDelay", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public int StartDelayTimerCounter
        {
            get { return SeriesBaseTestActivity.StartDelayHourCounter; }
        }

        public string DelayTimerForDisplay
        {
            get { return SeriesBaseTestActivity.DelayTimeForDisplayString; }
        }

        public InternalRepeatabilitySeriesBaseTestActivityViewModel(InternalRepeatabilitySeriesBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            // Binds each view property to the same-named integer setting. Input is parsed with
            // GetIntFromString, and the setting is shown back with ToString.
            RegisterProperty(activity.InternalRepeatabilitySeriesBaseTestSettings, "NumberOfSeries", (string i) => activity.InternalRepeatabilitySeriesBaseTestSettings.GetIntFromString(i), (int i) => i.ToString());
            RegisterProperty(activity.InternalRepeatabilitySeriesBaseTestSettings, "StartDelay", (string i) => activity.InternalRepeatabilitySeriesBaseTestSettings.GetIntFromString(i), (int i) => i.ToString());
        }

        public override bool MeasurementsVisible
        {
            get
            {
                // Measurements stay hidden while the delayed start counts down and right after the
                // settings are confirmed.
                if (SeriesBaseTestActivity.State == RepeatabilityState.BeginDelay || SeriesBaseTestActivity.State == RepeatabilityState.SettingsConfirmed)
                {
                    return false;
                }
                return base.MeasurementsVisible;
            }
        }

        protected override Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                    case ErrorState.InternalWeightOverload:
                        // Both errors share this handling. If the number of measurements taken is
                        // not exactly one, the generic no-valid-weight message is shown. With
                        // exactly one measurement, asking the user to pick a single weight only
                        // makes sense when the balance has more than one internal weight and both
                        // were selected; otherwise the test is reported as impossible.
                        if (SeriesBaseTestActivity.RepeatTestResult.ActualNumberOfTestMeasurements != 1)
                        {
                            return new Instruction(Text.NoValidWeightError, Text.NoValidWeightInstruction, InstructionCharacter.Error);
                        }
                        else
                        {
                            if (SeriesBaseTestActivity.InternalRepeatTestSettings.NumberOfBalanceInternalWeights <= 1 || SeriesBaseTestActivity.InternalRepeatTestSettings.InternalWeightsSelection != EInternalWeightsSelection.WeightBoth)
                            {
                                return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Error);
                            }
                            return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Error);
                        }
                }
                return base.InstructionErrorState;
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // Any error instruction takes priority over the state-based instructions below.
                Instruction errorCheck = InstructionErrorState;
                if (errorCheck != null)
                {
                    return errorCheck;
                }
                switch (Activity.State)
                {
                    case RepeatabilityState.BeginDelay:
                        // Shows the remaining hours from the activity's counter inside the
                        // message, and the activity's formatted delay time as the second line.
                        return new Instruction(string.Format(Text.StartInHoursKeepLarsConnected, StartDelayTimerCounter), DelayTimerForDisplay, InstructionCharacter.Hourglass);
                    case RepeatabilityState.SettingsConfirmed:
                        return new Instruction(Text.PleaseWait, InstructionCharacter.Hourglass);
                    case RepeatabilityState.InternalWeightLoadOverload:
                        {
                            // Here any internal-weight count other than one, including zero, gets
                            // the select-one-weight message. This differs from the error-state
                            // branch, which checks for one or fewer.
                            if (SeriesBaseTestActivity.InternalRepeatTestSettings.NumberOfBalanceInternalWeights != 1)
                            {
                                return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Error);
                            }

                            return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Error);
                        }
                    case RepeatabilityState.ReadyToFinish:
                        // Only passed, failed and zeroing-failed results get their own finish
                        // text; any other result uses the base instruction.
                        switch (Activity.Result)
                        {
                            case ExecutorResult.Passed:
                                return new Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.OkCheckMark);
                            case ExecutorResult.Failed:
                                return new Instruction(Text.TestSeriesFailed, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Error);
                            case ExecutorResult.ZeroingFailed:
                                return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Error);
                            default:
                                return base.Instruction;
                        }
                    default:
                        return base.Instruction;
                }
            }
        }
    }
}
