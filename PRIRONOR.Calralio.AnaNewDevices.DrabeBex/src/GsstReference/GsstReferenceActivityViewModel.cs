/*
 * Exposes a reference activity's report title, date and result for editing, with validation that
 * the three are either all filled or all empty. The constructor registers the three activity
 * properties with the validating base and listens both to the base's error changes and to the
 * activity's own property changes. When the activity reports that one field changed, the handler
 * re-assigns whichever of the other two are still empty so they re-validate; the date setter sets
 * the mismatch error itself. Setters and error changes re-query Proceed, which runs the activity's
 * Finish only while HasErrors is false.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.GsstReference
{
    /// <summary>
    /// Validating wrapper around the reference activity; Proceed is enabled only while no field has
    /// an error.
    /// </summary>
    public class GsstReferenceActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly GsstReferenceActivity _activity;

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public GsstReferenceActivityViewModel(GsstReferenceActivity activity)
        {
            // Null is rejected before anything subscribes to the activity's events.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;
            // The command is created before the ErrorsChanged handler is attached, because that
            // handler dereferences ProceedCommand.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            ErrorsChanged += ViewModel_ErrorsChanged;
            RegisterProperty<string>(_activity, "ReportTitle");
            // ReportDate is registered as a string although the property below reads it as
            // DateTime?.
            RegisterProperty<string>(_activity, "ReportDate");
            RegisterProperty<string>(_activity, "ReportResult");

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Whenever the base adds or clears a field error, the button re-evaluates CanProceed.
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// When one field changes, re-assigning the still-empty other fields makes them re-validate
        /// against the all-or-none rule, so their errors show.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(_activity.ReportTitle):
                    if (_activity.ReportDate == null)
                    {
                        // This goes through the null branch of the setter. For example, if the
                        // title becomes "X" while there is no date and the result is empty, the
                        // setter finds a non-empty title and sets the all-fields error, so
                        // CanProceed returns false.
                        this.ReportDate = null;
                    }
                    if (string.IsNullOrEmpty(_activity.ReportResult))
                    {
                        ReportResult = string.Empty;
                    }
                    break;
                case nameof(_activity.ReportDate):
                    if (string.IsNullOrEmpty(_activity.ReportTitle))
                    {
                        ReportTitle = string.Empty;
                    }
                    if (string.IsNullOrEmpty(_activity.ReportResult))
                    {
                        ReportResult = string.Empty;
                    }
                    break;
                case nameof(_activity.ReportResult):
                    if (string.IsNullOrEmpty(_activity.ReportTitle))
                    {
                        ReportTitle = string.Empty;
                    }
                    if (_activity.ReportDate == null)
                    {
                        this.ReportDate = null;
                    }
                    break;
            }
        }

        public string ReportTitle
        {
            get
            {
                return GetProperty<string>(nameof(ReportTitle));
            }
            set
            {
                // Proceed is re-queried on every assignment, even when the value is unchanged.
                SetProperty(nameof(ReportTitle), value);
                RaisePropertyChanged("ReportTitle");
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime? ReportDate
        {
            get
            {
                return GetProperty<DateTime?>(nameof(ReportDate));
            }
            // A null date clears any stored date, then sets or clears the error.
            set
            {
                // Only a non-null date is stored through SetProperty; a null is handled separately
                // below.
                if (value != null)
                {
                    SetProperty(nameof(ReportDate), value);
                    RaisePropertyChanged("ReportDate");
                    ProceedCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    // The activity is written directly only when a date is stored, so nulling an
                    // already-empty date raises no change notification and only re-evaluates the
                    // error.
                    if (ReportDate != null)
                    {
                        _activity.ReportDate = null;
                        RaisePropertyChanged("ReportDate");
                    }
                    // Both other fields being empty means all three are empty, which is valid, so
                    // the error is cleared; otherwise at least one field is filled while the date
                    // is missing.
                    if(string.IsNullOrEmpty(ReportTitle) && string.IsNullOrEmpty(ReportResult))
                    {
                        ClearError(nameof(ReportDate));
                    }
                    else
                    {
                        SetError(nameof(ReportDate), string.Format(DrabeBexText.AllFieldsEmptyOrAllFieldsFilled));
                    }
                    ProceedCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ReportResult
        {
            get
            {
                return GetProperty<string>(nameof(ReportResult));
            }
            set
            {
                SetProperty(nameof(ReportResult), value);
                RaisePropertyChanged("ReportResult");
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A new collection is built on every read; these texts must match the ones Finish compares
        /// against.
        /// </summary>
        public ObservableCollection<string> ReportResultOptions
        {
            get { return new ObservableCollection<string> { PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultPass, PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultFail, PRIRONOR.Calralio.Balance.Properties.Text.NA }; }
        }

        /// <summary>
        /// A new Instruction is created on each read.
        /// </summary>
        public Instruction Instruction => new Instruction(DrabeBexText.GsstReferenceInstruction);

        /// <summary>
        /// async void command handler; an exception from Finish would not be caught here.
        /// </summary>
        private async void Proceed()
        {
            await _activity.Finish();
        }

        private bool CanProceed()
        {
            // Any field error held by the validating base, including the date mismatch set above,
            // disables Proceed.
            return !HasErrors;
        }

        public string ProceedLabel => PRIRONOR.Calralio.Properties.Text.Finish;
    }
}
