/*
 * Presents the activity to the view: its option lists and auto-zero flag, the weighing setting
 * being edited, and a proceed command with its instruction and label. State changes on the
 * activity arrive through PropertyChanged and are re-raised as Instruction and ProceedLabel. The
 * command re-checks CanProceed whenever Instruction changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.LoadServiceToleranceProfileSettings
{
    public class LoadServiceToleranceProfileSettingsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly LoadServiceToleranceProfileSettingsActivity _activity;

        /// <summary>
        /// Builds a new list of every AutoZero value on each read; unlike the other lists, the
        /// activity never narrows it.
        /// </summary>
        public IList<AutoZero> AutoZeroList
        {
            get
            {
                return Enum.GetValues(typeof(AutoZero)).Cast<AutoZero>().ToList();
            }
        }
        /// <summary>
        /// These return the activity's own list instances, so the in-place refills during
        /// activation show up here.
        /// </summary>
        public IList<EnvironmentMode> EnvironmentList { get { return _activity.EnviromentModeList; } }

        public IList<WeighingMode> WeighingModesList { get { return _activity.WeighingModesList; } }

        public IList<ValueRelease> ValueReleaseList { get { return _activity.ValueReleaseList; } }

        public IEnumerable<Readability> ReadabilityList { get { return _activity.ReadabilitiesList; } }

        /// <summary>
        /// Read from the activity's field on every access, and re-raised whenever the activity
        /// raises any property change.
        /// </summary>
        public bool AutoZeroFunctionSettings { get { return _activity.AutoZeroFunctionSettings; } }

        private WeighingSetting _weighingSetting = new WeighingSetting();
        public WeighingSetting WeighingSetting
        {
            get { return _weighingSetting; }
            set
            {
                if (!ReferenceEquals(value, _weighingSetting))
                {
                    _weighingSetting = value;
                    RaisePropertyChanged(nameof(WeighingSetting));
                }
            }
        }


        public LoadServiceToleranceProfileSettingsActivityViewModel(LoadServiceToleranceProfileSettingsActivity activity)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");

            _activity = activity;

            // Requires the activity's ServiceToleranceProfile to be loaded already, because its
            // WeighingSetting is read here; a null WeighingSetting is replaced with a new empty
            // one.
            WeighingSetting = _activity.ServiceToleranceProfile.WeighingSetting ?? (new WeighingSetting());

            // ObservesProperty makes the command re-check CanProceed whenever Instruction is
            // raised, which happens on each State change.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed)
                .ObservesProperty<Instruction>(() => Instruction);
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// A State change refreshes Instruction and ProceedLabel. Every property change from the
        /// activity, whatever its name, also refreshes AutoZeroFunctionSettings.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LoadServiceToleranceProfileSettingsActivity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
            }

            RaisePropertyChanged(nameof(AutoZeroFunctionSettings));
        }


        public string Name { get { return _activity.Name; } }

        public DelegateCommand ProceedCommand { get; }

        private void Proceed()
        {
            _activity.Proceed();
        }

        /// <summary>
        /// Enabled only in the two awaiting states, which are the same two states in which the
        /// activity's Proceed does anything.
        /// </summary>
        private bool CanProceed()
        {
            return (_activity.State == LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation ||
                _activity.State == LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation);
        }

        /// <summary>
        /// Only the two awaiting states have an instruction; reading this in any other state throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
                        return new Instruction(Text.SetWeighingSettingsAndClickFinishToLoad);
                    case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
                        return new Instruction(Text.ReadabilityErrorMsg, Text.ClickNextInstruction, InstructionCharacter.Warning);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Shows Next only in the wrong-selection state and Finish in ReadyToFinish, Finished and
        /// the confirmation state; any other state throws.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case LoadServiceToleranceProfileSettingsState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case LoadServiceToleranceProfileSettingsState.Finished:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
