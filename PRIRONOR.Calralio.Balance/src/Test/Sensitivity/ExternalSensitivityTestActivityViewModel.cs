/*
 * Extends the sensitivity test view model with its own instruction choice and a mapping from
 * activity property changes to view updates. The constructor subscribes to the activity's
 * PropertyChanged and to changes in its Issues collection. The property handler re-queries the
 * four commands and raises the view properties that depend on the changed activity value. The
 * Instruction override gives an error-state instruction priority, then a specific message for
 * AwaitingUnload, and otherwise uses the base instruction.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Logging;


namespace PRIRONOR.Calralio.Balance.Test.Sensitivity
{
    /// <summary>
    /// View model for External sensitivity test service activity.
    /// </summary>
    public class ExternalSensitivityTestActivityViewModel
        : SensitivityTestBaseActivityViewModel
    {
        public ExternalSensitivityTestActivityViewModel(ExternalSensitivityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            // Runs after the base constructor, which must already have set Activity; changes to
            // Issues go to a handler defined on the base view model.
            this.Activity.PropertyChanged += this._activity_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)this.Activity.Issues).CollectionChanged += SensitivityTestBaseActivityViewModel_CollectionChanged;
        }

        /// <summary>
        /// Gets the gui instruction.
        /// </summary>
        /// <remarks>
        /// Uses patterns like:
        ///     if (this.Activity.State == SensitivityState.AwaitingLoadReferenceWeight)
        ///       {
        ///           return new Instruction(....);
        ///       }
        ///
        ///       return base.Instruction;
        /// Returns before InstructionErrorState because the ErrorState does not reset automatically.
        /// </remarks>
        public override Instruction Instruction
        {
            get
            {
                // Must be checked first.
                Instruction instruction = this.InstructionErrorState;
                // Any non-null error instruction wins over every state message, AwaitingUnload
                // included.
                if (instruction != null)
                {
                    return instruction;
                }

                SensitivityState state = this.Activity.State;
                if (state == SensitivityState.AwaitingUnload)
                {
                    // Asks the user to empty the pan and press zero or tare when no zero reading
                    // is on the display.
                    return new Instruction(Text.NoZeroReadingOnDisplay, Text.MakeSurePanEmptyPressZeroTare);
                }

                // All other states use the base class instruction.
                return base.Instruction;
            }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names not listed below produce no update.
            switch (e.PropertyName)
            {
                // State and ErrorState affect command availability, labels, editable settings and
                // which panels are visible, so all of these dependents are refreshed together.
                case "State":
                case "ErrorState":
                    {
                        this.ProceedCommand.RaiseCanExecuteChanged();
                        this.UndoCommand.RaiseCanExecuteChanged();
                        this.ResetCommand.RaiseCanExecuteChanged();
                        this.RepeatCommand.RaiseCanExecuteChanged();

                        this.RaisePropertyChanged("Instruction");
                        this.RaisePropertyChanged("Name");
                        this.RaisePropertyChanged("ProceedLabel");
                        this.RaisePropertyChanged("ReferenceWeight");

                        this.RaisePropertyChanged("CanChangeRefWeightConventional");
                        this.RaisePropertyChanged("CanChangeToleranceWeight");
                        this.RaisePropertyChanged("CanChangeIsUsingZeroReading");

                        this.RaisePropertyChanged("SettingsVisible");
                        this.RaisePropertyChanged("MeasurementVisible");
                        this.RaisePropertyChanged("ResultsVisible");
                        break;
                    }

                case "Name":
                    {
                        this.RaisePropertyChanged("Name");
                        break;
                    }

                case "ReferenceWeight":
                    {
                        this.RaisePropertyChanged("ReferenceWeight");
                        break;
                    }

                // Each weighing raises only the values derived from it: the empty-pan result
                // refreshes WithoutRefWeight, and the test-weight result refreshes the reading,
                // difference, deviation, timestamp and test result.
                case "EmptyPanWeighing":
                    {
                        this.RaisePropertyChanged("WithoutRefWeight");
                        break;
                    }

                case "TestWeightWeighing":
                    {
                        this.RaisePropertyChanged("WithRefWeight");
                        this.RaisePropertyChanged("Difference");
                        this.RaisePropertyChanged("Deviation");
                        this.RaisePropertyChanged("Timestamp");
                        this.RaisePropertyChanged("TestResult");
                        break;
                    }
            }
        }
    }
}
