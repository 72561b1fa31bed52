/*
 * Exposes a LeastSquareActivity to the UI. It passes the activity's state, job list and job
 * position through, turns the current activity state and measurement step into an Instruction for
 * the operator, and decides when proceeding is allowed and what the proceed button reads. The
 * constructor subscribes to the activity's PropertyChanged, and the handler re-raises
 * notifications for the derived properties, so bindings re-read Instruction, ProceedLabel and the
 * command's enabled state whenever the state, step or position changes. Proceed forwards to the
 * activity's async Proceed and logs any exception rather than letting it escape.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    public class LeastSquareActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Fixed choices of 2 through 10 offered for the number of series; nothing in this class
        /// changes the list.
        /// </summary>
        private readonly ObservableCollection<int> _numberOfSeriesSource = new ObservableCollection<int> { 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        private readonly LeastSquareActivity _activity;

        /// <summary>
        /// Mirrors the activity's least-square state; its change notification is raised from the
        /// activity handler and also from the ProceedLabel getter.
        /// </summary>
        public LeastSquareLinState ActRepeatabilityState { get { return _activity.ActLeastSquareLinState; } }

        public ObservableCollection<ILeastSquareValue> RepeatabilityList { get { return _activity.RepeatabilityList; } }

        public ObservableCollection<LeastSquareLinMeasurementState> JobCollection { get { return _activity.JobCollection; } }

        /// <summary>
        /// Index into JobCollection of the step now being measured; Instruction checks it against
        /// the collection bounds before indexing.
        /// </summary>
        public int ActJobPos { get { return _activity.ActJobPos; } }

        public ObservableCollection<int> NumberOfSeriesSource { get { return _numberOfSeriesSource; } }

        public ChecklistActivityState ActActivityState { get { return _activity.State; } }


        /// <summary>
        /// Stored in the base class property store by name; the string here must match the one
        /// registered in the constructor.
        /// </summary>
        public int SelectedNumberOfSeries
        {
            get { return GetProperty<int>("SelectedNumberOfSeries"); }
            set { SetProperty("SelectedNumberOfSeries", value); }
        }

        /// <summary>
        /// Activity states Started and ReadyToFinish share one chain of checks on the least-square
        /// state; only LsLinStarted looks at the current job. For example, with ActJobPos 1 and
        /// JobCollection[1] equal to InitWeight_2, the operator is told to place weight 2, labelled
        /// "100".
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case ChecklistActivityState.Started:
                    case ChecklistActivityState.ReadyToFinish:
                        // Running and writing to the device both show only a wait message, with no
                        // action hint.
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.LsLinRunning)
                        {
                            return new Instruction(Text.PleaseWait);
                        }
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.LsLinStarted)
                        {
                            // An out-of-range position, or a job with no case below, falls through
                            // the later checks, which do not match LsLinStarted, and ends in the
                            // empty instruction.
                            if (ActJobPos >= 0 && ActJobPos < _activity.JobCollection.Count)
                            {
                                switch (JobCollection[ActJobPos])
                                {
                                    // The four InitWeight steps place each test weight alone,
                                    // numbered 1 to 4 with the labels listed in the None
                                    // instruction.
                                    case LeastSquareLinMeasurementState.InitWeight_1:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightOnPan, "1", "20_1"),
                                            Text.ClickNextToTakeWeightInstruction);

                                    case LeastSquareLinMeasurementState.InitWeight_2:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightOnPan, "2", "100"),
                                            Text.ClickNextToTakeWeightInstruction);

                                    case LeastSquareLinMeasurementState.InitWeight_3:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightOnPan, "3", "20_2"),
                                            Text.ClickNextToTakeWeightInstruction);

                                    case LeastSquareLinMeasurementState.InitWeight_4:
                                        return new Instruction(
                                                string.Format(Text.PlaceTestWeightOnPan, "4", "50"),
                                            Text.ClickNextToTakeWeightInstruction);

                                    // All seven remove steps share one text.
                                    case LeastSquareLinMeasurementState.RemoveWeight_1:
                                    case LeastSquareLinMeasurementState.RemoveWeight_2:
                                    case LeastSquareLinMeasurementState.RemoveWeight_3:
                                    case LeastSquareLinMeasurementState.RemoveWeight_4:
                                    case LeastSquareLinMeasurementState.RemoveWeight_5:
                                    case LeastSquareLinMeasurementState.RemoveWeight_6:
                                    case LeastSquareLinMeasurementState.RemoveWeight_7:
                                        return new Instruction(
                                            Text.RemoveTestWeightInstruction, Text.ClickNextInstruction);

                                    // Steps 1 to 4 add the weights one at a time (20_1, then 100,
                                    // 20_2, 50), and steps 5 to 7 take them off again from the
                                    // front, leaving 100 + 20_2 + 50, then 20_2 + 50, then 50.
                                    case LeastSquareLinMeasurementState.WeightCombination_4_1:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightCombination, "1", "20_1"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_2:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightCombination, "2", "20_1 + 100"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_3:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightCombination, "3", "20_1 + 100 + 20_2"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_4:
                                        return new Instruction(
                                            string.Format(Text.PlaceTestWeightCombination, "4", "20_1 + 100 + 20_2 + 50"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_5:
                                        return new Instruction(
                                                string.Format(Text.PlaceTestWeightCombination, "5", "100 + 20_2 + 50"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_6:
                                        return new Instruction(
                                                string.Format(Text.PlaceTestWeightCombination, "6", "20_2 + 50"),
                                            Text.ClickNextInstruction);

                                    case LeastSquareLinMeasurementState.WeightCombination_4_7:
                                        return new Instruction(
                                                string.Format(Text.PlaceTestWeightCombination, "7", "50"),
                                            Text.ClickNextInstruction);

                                    // The last step asks for the final weight to be removed before
                                    // the reading is taken.
                                    case LeastSquareLinMeasurementState.RemoveWeight_Last:
                                        return new Instruction(Text.RemoveLastWeight, Text.ClickNextToTakeWeightInstruction);
                                }
                            }
                        }
                        // None is the state before any measurement: the pan must be emptied and
                        // the four weights used by the steps above prepared.
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.None)
                        {
                            return new Instruction(Text.EmptyWeighingPanInstruction + "\r\n\n" + Text.PrepareTheFollowingWeights + "\r\n\n"
                                + string.Format(Text.NeededWeights, "  20.0 g (20_1)", "100.0 g (100)", "  20.0 g (20_2)", "  50.0 g (50)") + "\r\n",
                                Text.ClickNextInstruction);
                        }
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.WriteLsLinToDevice)
                        {
                            return new Instruction(Text.PleaseWait);
                        }
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.ReadyToWriteLsLinToDevice)
                        {
                            return new Instruction("Ready to load the data to the device.", Text.ClickNextInstruction);
                        }
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.SwitchingMode)
                        {
                            return new Instruction(Text.SwitchingToUserModeInstruction, Text.PleaseWait);
                        }
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.AwaitingApprovedModeSwitch)
                        {
                            return new Instruction(Text.AwaitingModeSwitchInstruction);
                        }
                        // In Error the instruction carries an exclamation mark, ProceedLabel reads
                        // Finish and CanProceed returns true, so the operator can still leave the
                        // task.
                        if (_activity.ActLeastSquareLinState == LeastSquareLinState.Error)
                        {
                            return new Instruction("Not possible to write the data", Text.ClickFinishInstruction, InstructionCharacter.Exclamation);
                        }

                        // Reached for any least-square state not handled above, such as
                        // LsLinFinished or WrongUnitState.
                        return new Instruction("");

                    case ChecklistActivityState.Finished:
                        return new Instruction(Text.ReadyToFinishTheTask, Text.ClickFinishInstruction);

                    // Any activity state other than Started, ReadyToFinish and Finished.
                    default:
                        return new Instruction("Hmmm");
                }
            }
        }

        public LeastSquareActivityViewModel(LeastSquareActivity activity)
            : base(activity)
        {
            _activity = activity;
            // Links SelectedNumberOfSeries to the activity's property of the same name.
            RegisterProperty<int>(_activity, "SelectedNumberOfSeries");
            // This subscription keeps the derived properties current; this class does not remove
            // it.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // These three properties are the inputs to Instruction, ProceedLabel and CanProceed,
            // so a change to any of them refreshes every derived value and re-evaluates whether
            // the command can run.
            if(e.PropertyName == "State" || e.PropertyName == "ActLeastSquareLinState" || e.PropertyName == "ActJobPos")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ActRepeatabilityState");
                RaisePropertyChanged("ActActivityState");
                RaisePropertyChanged("ProceedLabel");
                ProceedCommand.RaiseCanExecuteChanged();
            }
            // RepeatabilityList returns the activity's collection, so when the activity replaces
            // it, bindings need this notification to pick up the new instance.
            if (e.PropertyName == "RepeatabilityList")
            {
                RaisePropertyChanged("RepeatabilityList");
            }
        }

        /// <summary>
        /// Being async void, an exception escaping here would not reach the caller, so it is caught
        /// and logged; state changes from the awaited call reach the UI through the PropertyChanged
        /// handler.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (System.Exception ex)
            {
                new PRIRONOR.Calralio.Logging.Logger().Error(ex);
                
            }
        }

        /// <summary>
        /// In Error, None, LsLinFinished and LsLinStarted proceeding is always allowed, and in
        /// ReadyToWriteLsLinToDevice only while HasErrors is false; every other state, such as
        /// LsLinRunning or SwitchingMode, defers to the base rule.
        /// </summary>
        public override bool CanProceed()
        {
            if (_activity.ActLeastSquareLinState == LeastSquareLinState.Error
                || _activity.ActLeastSquareLinState == LeastSquareLinState.None
                || _activity.ActLeastSquareLinState == LeastSquareLinState.LsLinFinished
                || _activity.ActLeastSquareLinState == LeastSquareLinState.LsLinStarted
                || (_activity.ActLeastSquareLinState == LeastSquareLinState.ReadyToWriteLsLinToDevice && !HasErrors))
            {
                return true;
            }
            return base.CanProceed();
        }

        /// <summary>
        /// Once the activity is Finished the base label is used; otherwise the label is Finish in
        /// Error and Next in every other state.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                if (_activity.State == ChecklistActivityState.Finished)
                {
                    // Each read of the label in the Finished state, and in the final branch below,
                    // also raises ActRepeatabilityState.
                    RaisePropertyChanged("ActRepeatabilityState");
                    return base.ProceedLabel;
                }
                // WrongUnitState returns Next without raising ActRepeatabilityState, unlike the
                // final branch.
                if (_activity.ActLeastSquareLinState == LeastSquareLinState.WrongUnitState)
                {
                    return Calralio.Properties.Text.Next;
                }
                if (_activity.ActLeastSquareLinState == LeastSquareLinState.Error)
                {
                    return Calralio.Properties.Text.Finish; 
                }
                RaisePropertyChanged("ActRepeatabilityState");
                return Calralio.Properties.Text.Next;
            }
        }
    }
}
