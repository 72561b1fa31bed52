/*
 * View model for editing a balance's allowed weighing units, backed by an AllowedUnitsActivity. It
 * exposes two parallel groups, primary and alternative, each with a factory unit, a selected-unit
 * collection, an active flag and a menu flag, and each forwards to the activity. The selected-unit
 * collections are built lazily from the activity and written back on every change to their
 * content. Activity property changes are relayed to the view and re-evaluate ProceedCommand.
 * Proceed sets the units when Ready and closes the activity from the busy, failed or finished
 * states.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using Prism.Commands;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.AllowedUnits
{
    public class AllowedUnitsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        public string Name => _activity.Name;

        /// <summary>
        /// CanEdit and IsNotFinished are re-raised to the view only when the activity's State
        /// changes.
        /// </summary>
        public bool CanEdit => _activity.CanEdit;

        public bool IsNotFinished => _activity.IsNotFinished;

        private readonly AllowedUnitsActivity _activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when Proceed loses the connection.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Enabled through CanProceed, which is re-queried on every activity property change.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }
        
        /// <summary>
        /// A new instruction is built from State on every read. The busy and failed states are
        /// marked as errors. States without a case, such as Initializing, get an empty instruction.
        /// </summary>
        public Style.Controls.Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case AllowedUnitState.Ready:
                        return new Style.Controls.Instruction(
                            MarcoPoloText.EditUnitsInstruction,
                            Text.ClickNextInstruction);
                    case AllowedUnitState.AwaitingModeSwitch:
                        return new Style.Controls.Instruction(
                            Text.AwaitingModeSwitchInstruction);
                    case AllowedUnitState.SwitchingMode:
                        return new Style.Controls.Instruction(
                            Text.SwitchingToServiceModeInstruction);
                    case AllowedUnitState.Updating:
                        return new Style.Controls.Instruction(MarcoPoloText.Updating);
                    case AllowedUnitState.InstrumentBusy:
                        return new Style.Controls.Instruction(
                            Text.InstrumentBusyInstruction, 
                            Style.Controls.InstructionCharacter.Error);
                    case AllowedUnitState.Failed:
                        return new Style.Controls.Instruction(
                            MarcoPoloText.FailedToSetAllowedUnits, 
                            Style.Controls.InstructionCharacter.Error);
                    case AllowedUnitState.Finish:
                        return new Style.Controls.Instruction(
                            Text.ClickFinishToCloseTheActivity);
                    default:
                        return new Style.Controls.Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// Shows Next up to and including SwitchingMode, and Finish from Updating on. Updating
        /// shows Finish, but CanProceed keeps the command disabled in that state.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case AllowedUnitState.Initializing:
                    case AllowedUnitState.Ready:
                    case AllowedUnitState.AwaitingModeSwitch:
                    case AllowedUnitState.SwitchingMode:
                        return global::PRIRONOR.Calralio.Properties.Text.Next;
                    case AllowedUnitState.Updating:
                    case AllowedUnitState.InstrumentBusy:
                    case AllowedUnitState.Failed:
                    case AllowedUnitState.Finish:
                        return global::PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read, so each call returns new entry objects. The first entry is a
        /// placeholder with value (Unit)0 labelled SelectDeselect. After it comes one entry per
        /// available unit, named "&lt;unit&gt; (&lt;abbreviation&gt;)".
        /// </summary>
        public ObservableCollection<UnitEntry> AvailableUnits
        {
            get
            {
                var units = new ObservableCollection<UnitEntry>
                {
                    new UnitEntry {Value = (Unit) 0, ValueName = Text.SelectDeselect}
                };

                foreach (var unit in _activity.AvailableUnits)
                {
                    units.Add(new UnitEntry {Value = unit, ValueName = unit + " (" + unit.LocaleInvariantAbbreviation() + ")"});
                }

                return units;
            }
        }

        /// <summary>
        /// Lists the same units as AvailableUnits, but its first entry is Unit.None labelled
        /// "(None)", so the factory unit can be cleared.
        /// </summary>
        public ObservableCollection<UnitEntry> AvailableFactoryUnits
        {
            get
            {
                var units = new ObservableCollection<UnitEntry>
                {
                    new UnitEntry {Value = Unit.None, ValueName = "(" + Text.None + ")"}
                };

                foreach (var unit in _activity.AvailableUnits)
                {
                    units.Add(new UnitEntry { Value = unit, ValueName = unit + " (" + unit.LocaleInvariantAbbreviation() + ")" });
                }

                return units;
            }
        }

        /// <summary>
        /// The setter writes to the activity first. If the new unit is not None and is missing from
        /// SelectedUnits, a copy with that unit appended replaces the collection. For example,
        /// selected {g} with the factory unit set to kg becomes {g, kg}, so the factory unit is
        /// always among the selected units.
        /// </summary>
        public Unit SelectedFactoryUnit
        {
            get
            {
                return _activity.FactoryUnit;
            }
            set
            {
                _activity.FactoryUnit = value;

                if (_activity.FactoryUnit != Unit.None)
                {
                    // noch nicht mit dieser Einheit ausgewählt?
                    if (!SelectedUnits.Any(x => (Unit) x.Value == value))
                    {
                        // Einheit der Auswahl hinzufügen
                        var selectedUnits = new ObservableCollection<UnitEntry>(SelectedUnits);
                        selectedUnits.Add(new UnitEntry()
                        {
                            Value = value,
                            ValueName = value + " (" + value.LocaleInvariantAbbreviation() + ")"
                        });
                        // Goes through the SelectedUnits setter, which also pushes the new unit
                        // list into the activity.
                        SelectedUnits = selectedUnits;
                        // Attached after the assignment so that later edits in the view reach the
                        // activity. The setter does not attach the handler itself.
                        SelectedUnits.CollectionChanged += SelectedUnitsContentCollectionChanged;
                        // Raised here because the SelectedUnits setter does not raise a change.
                        RaisePropertyChanged(() => SelectedUnits);
                    }
                }
            }
        }

        /// <summary>
        /// On the first read after the activity has selectable units, builds and caches a
        /// collection of the matching AvailableUnits entries; units with no matching entry are
        /// dropped. While the activity's list is null, every read returns a new empty collection
        /// that is not cached and has no handler, so edits to it never reach the activity.
        /// </summary>
        public ObservableCollection<UnitEntry> SelectedUnits
        {
            get
            {
                if (_selectedUnits == null && _activity.SelectableUnits != null)
                {
                    _selectedUnits = new ObservableCollection<UnitEntry>();
                    _selectedUnits.CollectionChanged += SelectedUnitsContentCollectionChanged;

                    foreach (Unit allowedUnit in _activity.SelectableUnits)
                    {
                        // AvailableUnits is rebuilt on each iteration, and entries are matched
                        // with Equals on the boxed enum value.
                        var unitEntry = AvailableUnits.FirstOrDefault(x => x.Value.Equals(allowedUnit));
                        if (unitEntry != null) _selectedUnits.Add(unitEntry);
                    }
                }

                return _selectedUnits ?? new ObservableCollection<UnitEntry>();
            }
            // Stores the collection and copies its unit values into the activity. It raises no
            // change and attaches no handler, so callers must do both. A null value throws from
            // Select.
            set
            {
                _selectedUnits = value;

                _activity.SelectableUnits = value
                    .Select(unit => (Unit)unit.Value)
                    .ToList();
            }
        }
        
        /// <summary>
        /// Forwarding property; the view learns of activity-side changes through
        /// _activity_PropertyChanged.
        /// </summary>
        public bool IsUnitsActive
        {
            get
            {
                return _activity.UnitsActive;
            }
            set
            {
                _activity.UnitsActive = value;
            }
        }

        public bool IsSelectionMenuEnabled
        {
            get
            {
                return _activity.SelectionMenuEnabled;
            }
            set
            {
                _activity.SelectionMenuEnabled = value;
            }
        }

        /// <summary>
        /// Mirrors SelectedFactoryUnit for the alternative group: a unit other than None is
        /// appended to SelectedAlternativeUnits if it is missing.
        /// </summary>
        public Unit SelectedAlternativeFactoryUnit
        {
            get
            {
                return _activity.AlternativeFactoryUnit;
            }
            set
            {
                _activity.AlternativeFactoryUnit = value;

                if (_activity.AlternativeFactoryUnit != Unit.None)
                {
                    // noch nicht mit dieser Einheit ausgewählt?
                    if (!SelectedAlternativeUnits.Any(x => (Unit)x.Value == value))
                    {
                        // Einheit der Auswahl hinzufügen
                        var selectedUnits = new ObservableCollection<UnitEntry>(SelectedAlternativeUnits);
                        selectedUnits.Add(new UnitEntry()
                        {
                            Value = value,
                            ValueName = value + " (" + value.LocaleInvariantAbbreviation() + ")"
                        });
                        SelectedAlternativeUnits = selectedUnits;
                        SelectedAlternativeUnits.CollectionChanged += SelectedAlternativeUnitsContentCollectionChanged;
                        RaisePropertyChanged(() => SelectedAlternativeUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Works like SelectedUnits, but is backed by the activity's alternative list and its own
        /// cache and handler.
        /// </summary>
        public ObservableCollection<UnitEntry> SelectedAlternativeUnits
        {
            get
            {
                if (_selectedAlternativeUnits == null && _activity.AlternativeSelectableUnits != null)
                {
                    _selectedAlternativeUnits = new ObservableCollection<UnitEntry>();
                    _selectedAlternativeUnits.CollectionChanged += SelectedAlternativeUnitsContentCollectionChanged;

                    foreach (Unit allowedUnit in _activity.AlternativeSelectableUnits)
                    {
                        // Alternative units are looked up in the same AvailableUnits list as the
                        // primary ones.
                        var unitEntry = AvailableUnits.FirstOrDefault(x => x.Value.Equals(allowedUnit));
                        if (unitEntry != null) _selectedAlternativeUnits.Add(unitEntry);
                    }
                }

                return _selectedAlternativeUnits ?? new ObservableCollection<UnitEntry>();
            }
            set
            {
                _selectedAlternativeUnits = value;

                _activity.AlternativeSelectableUnits = value
                    .Select(unit => (Unit)unit.Value)
                    .ToList();
            }
        }

        public bool IsAlternativeUnitsActive
        {
            get
            {
                return _activity.AlternativeUnitsActive;
            }
            set
            {
                _activity.AlternativeUnitsActive = value;
            }
        }

        public bool IsAlternativeSelectionMenuEnabled
        {
            get
            {
                return _activity.AlternativeSelectionMenuEnabled;
            }
            set
            {
                _activity.AlternativeSelectionMenuEnabled = value;
            }
        }
        
        /// <summary>
        /// Cache for SelectedUnits; it stays null until the first read after the activity has
        /// selectable units.
        /// </summary>
        private ObservableCollection<UnitEntry> _selectedUnits;

        private ObservableCollection<UnitEntry> _selectedAlternativeUnits;

        /// <summary>
        /// Subscribing to the activity's PropertyChanged keeps the view and the command state in
        /// step with the activity.
        /// </summary>
        public AllowedUnitsActivityViewModel(AllowedUnitsActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;

            _activity.PropertyChanged += _activity_PropertyChanged;

            ProceedCommand = new DelegateCommand(
                Proceed,
                CanProceed);
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs before the switch, so every activity property change re-queries CanProceed, not
            // only State changes.
            ProceedCommand.RaiseCanExecuteChanged();

            switch (e.PropertyName)
            {
                case nameof(AllowedUnitsActivity.FactoryUnit):
                    RaisePropertyChanged(() => SelectedFactoryUnit);
                    break;
                case nameof(AllowedUnitsActivity.SelectableUnits):
                    RaisePropertyChanged(() => SelectedUnits);
                    break;
                case nameof(AllowedUnitsActivity.UnitsActive):
                    RaisePropertyChanged(() => IsUnitsActive);
                    break;
                case nameof(AllowedUnitsActivity.SelectionMenuEnabled):
                    RaisePropertyChanged(() => IsSelectionMenuEnabled);
                    break;
                case nameof(AllowedUnitsActivity.AlternativeFactoryUnit):
                    RaisePropertyChanged(() => SelectedAlternativeFactoryUnit);
                    break;
                case nameof(AllowedUnitsActivity.AlternativeSelectableUnits):
                    RaisePropertyChanged(() => SelectedAlternativeUnits);
                    break;
                case nameof(AllowedUnitsActivity.AlternativeUnitsActive):
                    RaisePropertyChanged(() => IsAlternativeUnitsActive);
                    break;
                case nameof(AllowedUnitsActivity.AlternativeSelectionMenuEnabled):
                    RaisePropertyChanged(() => IsAlternativeSelectionMenuEnabled);
                    break;
                // State drives four derived properties at once.
                case nameof(AllowedUnitsActivity.State):
                    RaisePropertyChanged(() => Instruction);
                    RaisePropertyChanged(() => ProceedLabel);
                    RaisePropertyChanged(() => CanEdit);
                    RaisePropertyChanged(() => IsNotFinished);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On any add, remove, replace or move, replaces the activity's whole list with the
        /// collection's current content. The sender must be an
        /// ObservableCollection&lt;UnitEntry&gt;.
        /// </summary>
        private void SelectedUnitsContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _activity.SelectableUnits = ((ObservableCollection<UnitEntry>)sender)
                .Select(senderItem => (Unit)senderItem.Value)
                .ToList();
        }

        private void SelectedAlternativeUnitsContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _activity.AlternativeSelectableUnits = ((ObservableCollection<UnitEntry>)sender)
                .Select(senderItem => (Unit)senderItem.Value)
                .ToList();
        }

        /// <summary>
        /// Only ConnectorException is caught. Any other exception from SetUnits or Finish leaves
        /// this async void method uncaught.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case AllowedUnitState.Ready:
                        // Only the Ready state applies the edited units to the instrument.
                        await _activity.SetUnits();
                        break;
                    case AllowedUnitState.InstrumentBusy:
                    case AllowedUnitState.Failed:
                    case AllowedUnitState.Finish:
                        _activity.Finish();
                        break;
                    // Other states do nothing; CanProceed disables the command in them.
                    default:
                        break;
                }
            }
            catch (ConnectorException)
            {
                // A lost connection is reported through the event notifier instead of being
                // thrown.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }

        /// <summary>
        /// Enabled for exactly the four states that Proceed acts on.
        /// </summary>
        private bool CanProceed()
        {
            return _activity.State == AllowedUnitState.Ready
                || _activity.State == AllowedUnitState.InstrumentBusy
                || _activity.State == AllowedUnitState.Failed
                || _activity.State == AllowedUnitState.Finish;
        }
    }
}
