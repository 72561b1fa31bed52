/*
 * Drives the view of the SELDEVEX external sensitivity test. It relays activity property changes
 * to bindings and command states, decides when Proceed is allowed, adds an instruction for a
 * non-zero display, and hides the procedures link. Reset asks for confirmation when data is
 * unsaved, resets the activity, and reloads model values twice. The second reload waits until the
 * activity signals through its WaitForResetDefaults flags that its defaults are in place.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Weighing;
using Prism.Commands;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Sensitivity.External
{
    using System;
    using System.Threading.Tasks;

    using Prism.Interactivity.InteractionRequest;

    /// <summary>
    /// The external view model class for the ExternalSensitivityTestActivity
    /// </summary>
    public class ExternalSensitivityTestActivityViewModel : SensitivityTestBaseActivityViewModel
    {
        /// <summary>
        /// Always false, so this test never shows the procedures link.
        /// </summary>
        public override bool SopTestProceduresLinkVisible
        {
            get
            {
                return false;
            }
        }

        public ExternalSensitivityTestActivityViewModel(
            ExternalSensitivityTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) :
            base(activity, eventNotifier, mediaManager)
        {
            // The collection handler comes from the base view model and reacts to changes in the
            // activity's issue list.
            Activity.PropertyChanged += _activity_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += SensitivityTestBaseActivityViewModel_CollectionChanged;
        }

        public override Instruction Instruction
        {
            get
            {
                // An error-state instruction takes precedence. Only without one does the non-zero
                // display state get its own empty-pan and zero/tare instruction, and every other
                // state falls back to the base text.
                var instructionErrorState = InstructionErrorState;
                if (instructionErrorState != null)
                {
                    return instructionErrorState;
                }
                
                var state = Activity.State;
                if (state == SensitivityState.BalanceWeightValueNotZero)
                {
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.NoZeroReadingOnDisplay, PRIRONOR.Calralio.Balance.Properties.Text.MakeSurePanEmptyPressZeroTare);
                }

                return base.Instruction;
            }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State and ErrorState changes touch most of the view, so they refresh the enabled
            // state of all four commands and every dependent binding. The other cases forward only
            // the properties tied to that one value, and unknown names are ignored.
            switch (e.PropertyName)
            {
                case "State":
                case "ErrorState":
                    ((DelegateCommandBase)ProceedCommand).RaiseCanExecuteChanged();
                    ((DelegateCommandBase)UndoCommand).RaiseCanExecuteChanged();
                    ((DelegateCommandBase)ResetCommand).RaiseCanExecuteChanged();
                    ((DelegateCommandBase)RepeatCommand).RaiseCanExecuteChanged();
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("Name");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("ReferenceWeight");
                    RaisePropertyChanged("CanChangeRefWeightConventional");
                    RaisePropertyChanged("CanChangeToleranceWeight");
                    RaisePropertyChanged("CanChangeIsUsingZeroReading");
                    RaisePropertyChanged("SettingsVisible");
                    RaisePropertyChanged("MeasurementVisible");
                    RaisePropertyChanged("ResultsVisible");
                    return;
                case "Name":
                    RaisePropertyChanged("Name");
                    return;
                case "ReferenceWeight":
                    RaisePropertyChanged("ReferenceWeight");
                    return;
                case "EmptyPanWeighing":
                    RaisePropertyChanged("WithoutRefWeight");
                    return;
                case "TestWeightWeighing":
                    RaisePropertyChanged("WithRefWeight");
                    RaisePropertyChanged("Difference");
                    RaisePropertyChanged("Deviation");
                    RaisePropertyChanged("Timestamp");
                    RaisePropertyChanged("TestResult");
                    break;
                default:
                    return;
            }
        }

        public override bool CanProceed()
        {
            // When the specification has no reference weight, a ConventionalWeight validation
            // error is cleared before the checks below, so that error alone cannot keep HasErrors
            // true.
            if (((ExternalSensitivityTestSettings)((ExternalSensitivityTestActivity)Activity).Settings)
                .Specification.ReferenceWeight == null)
            {
                ClearError("ConventionalWeight");
            }

            // Proceed is allowed only in the listed states, only with no errors on the view model
            // or the activity, and only when the error state is None or IgnoreAllErrorState. For
            // example, a Completed test with ErrorState None returns true, while a state outside
            // the list returns false.
            if ((Activity.State == SensitivityState.Pending ||
                Activity.State == SensitivityState.Completed ||
                Activity.State == SensitivityState.Proceeded ||
                Activity.State == SensitivityState.UndoCompleted ||
                Activity.State == SensitivityState.Failed ||
                Activity.State == SensitivityState.BalanceNotStandstill ||
                Activity.State == SensitivityState.FailedRepeatability)
                && (!HasErrors && !Activity.HasErrors))
            {
                return ((ErrorState == ErrorState.None) || (ErrorState == ErrorState.IgnoreAllErrorState));
            }

            return false;
        }

        /// <summary>
        /// Being async void, any unhandled exception would escape to the caller's synchronization
        /// context, so both this body and the confirmation callback log failures instead.
        /// </summary>
        protected override async void Reset()
        {
            try
            {
                if (Activity.HasUnsavedData)
                {
                    // With unsaved data the reset happens only inside the callback and only if the
                    // user confirms, and the method returns right after raising the request.
                    CancelConfirmationRequest.Raise(
                        new PRIRONOR.Calralio.Confirmation(PRIRONOR.Calralio.Confirmation.ConfirmationMode.YesNo)
                        {
                            Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                            Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                        },
                        async r =>
                        {
                            try
                            {
                                if (r.Confirmed)
                                {
                                    Activity.Reset();
                                    ResetToModelValues();
                                    await ResetToModelValuesAgain();
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                        });

                    return;
                }

                Activity.Reset();
                ResetToModelValues();
                await ResetToModelValuesAgain();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Marks the activity as waiting. Unless the activity reports that its reset already ran,
        /// it then spins on a pool thread until ResetInternal clears WaitForResetDefaults, and
        /// reloads model values from there. Setting WaitForResetDefaults here would overwrite a
        /// false already written by a finished reset, which is why WaitForResetDefaultsNotRequired
        /// is checked first.
        /// </summary>
        private async Task ResetToModelValuesAgain()
        {
            ((ExternalSensitivityTestActivity)Activity).WaitForResetDefaults = true;
            if (((ExternalSensitivityTestActivity)Activity).WaitForResetDefaultsNotRequired == false)
            {
                await Task.Run(() =>
                {
                    do
                    {
                    } while (((ExternalSensitivityTestActivity)Activity).WaitForResetDefaults);

                    // Runs on the pool thread, once the activity has applied its specification
                    // defaults.
                    ResetToModelValues();
                });
            }

            ((ExternalSensitivityTestActivity)Activity).WaitForResetDefaultsNotRequired = false;
        }
    }
}
