/*
 * Reads the balance's main and alternative unit sets into bindable properties on activation, lets
 * them be edited while State is Ready, then writes both back after a switch to service mode, and
 * reports the outcome when Finish is called. State runs Initializing then Ready on activation, and
 * SwitchingMode or AwaitingModeSwitch, then Updating, then Finish on a write, ending at
 * InstrumentBusy or Failed instead when the write is refused or fails. SetUnits writes whatever
 * the properties hold, so it depends on OnActivateAsync having filled them. Every setter goes
 * through Set, which notifies only on a real change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.AllowedUnits
{
    /// <summary>
    /// The units the balance offers: a factory unit and the units of the selection menu, for the
    /// main and the alternative unit set ("XP0320", "XP0321"). They are read on activation and
    /// written in service mode.
    /// </summary>
    public class AllowedUnitsActivity : BaseActivity
    {
        /// <summary>
        /// Used only by the general failure branch of SetUnits.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// The concrete Balance type is needed because the unit-set read and write methods are
        /// declared on it.
        /// </summary>
        private readonly Balance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ICore _core;
        private AllowedUnitState _state;
        private Unit _factoryUnit;
        private IList<Unit> _selectableUnits;
        private bool _unitsActive;
        private bool _selectionMenuEnabled;
        private Unit _alternativeFactoryUnit;
        private IList<Unit> _alternativeSelectableUnits;
        private bool _alternativeUnitsActive;
        private bool _alternativeSelectionMenuEnabled;

        public AllowedUnitsActivity(Balance balance, IBalanceModeManager balanceModeManager, ICore core)
        {
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
            _balanceModeManager = balanceModeManager ?? throw new ArgumentNullException(nameof(balanceModeManager));
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public override string Name => Text.AllowedUnits;

        public AllowedUnitState State
        {
            get { return _state; }
            private set { Set(ref _state, value, nameof(State)); }
        }

        /// <summary>
        /// True only between a finished activation and the start of a write; InstrumentBusy and
        /// Failed leave it false, so a refused write cannot be retried by editing.
        /// </summary>
        public bool CanEdit => State == AllowedUnitState.Ready;

        /// <summary>
        /// False only in Finish; Failed and InstrumentBusy still count as not finished.
        /// </summary>
        public bool IsNotFinished => State != AllowedUnitState.Finish;

        /// <summary>
        /// The units a unit set of the balance can hold: those with a unit code (0 to 20).
        /// </summary>
        public IEnumerable<Unit> AvailableUnits => Converter.UnitsFromBitset(0x1FFFFF);

        public Unit FactoryUnit
        {
            get { return _factoryUnit; }
            set { Set(ref _factoryUnit, value, nameof(FactoryUnit)); }
        }

        public IList<Unit> SelectableUnits
        {
            get { return _selectableUnits; }
            set { Set(ref _selectableUnits, value, nameof(SelectableUnits)); }
        }

        public bool UnitsActive
        {
            get { return _unitsActive; }
            set { Set(ref _unitsActive, value, nameof(UnitsActive)); }
        }

        public bool SelectionMenuEnabled
        {
            get { return _selectionMenuEnabled; }
            set { Set(ref _selectionMenuEnabled, value, nameof(SelectionMenuEnabled)); }
        }

        public Unit AlternativeFactoryUnit
        {
            get { return _alternativeFactoryUnit; }
            set { Set(ref _alternativeFactoryUnit, value, nameof(AlternativeFactoryUnit)); }
        }

        public IList<Unit> AlternativeSelectableUnits
        {
            get { return _alternativeSelectableUnits; }
            set { Set(ref _alternativeSelectableUnits, value, nameof(AlternativeSelectableUnits)); }
        }

        public bool AlternativeUnitsActive
        {
            get { return _alternativeUnitsActive; }
            set { Set(ref _alternativeUnitsActive, value, nameof(AlternativeUnitsActive)); }
        }

        public bool AlternativeSelectionMenuEnabled
        {
            get { return _alternativeSelectionMenuEnabled; }
            set { Set(ref _alternativeSelectionMenuEnabled, value, nameof(AlternativeSelectionMenuEnabled)); }
        }

        /// <summary>
        /// Each unit set reads as its factory unit followed by the units of its menu; a factory
        /// unit the balance keeps as gram (-1) reads as units not active, an empty menu as a menu
        /// not enabled.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Checked before State changes, so a disconnected core leaves State as it was.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            State = AllowedUnitState.Initializing;
            // The list holds the factory unit first and then the bitset units, so the factory unit
            // may also appear among the selectable units. Example: bitset 0 with factory "-1"
            // yields [Gram], giving FactoryUnit Gram, an empty menu, UnitsActive false and
            // SelectionMenuEnabled false.
            var units = (await _balance.GetFactoryAndSelectableUnits(cancellationToken)).ToList();
            FactoryUnit = units[0];
            SelectableUnits = units.Skip(1).ToList();
            // A Gram factory unit and inactive units are both written as -1, so after a read they
            // cannot be told apart.
            UnitsActive = FactoryUnit != Unit.Gram;
            SelectionMenuEnabled = SelectableUnits.Any();

            var alternativeUnits = (await _balance.GetAlternativeFactoryAndSelectableUnits(cancellationToken)).ToList();
            AlternativeFactoryUnit = alternativeUnits[0];
            AlternativeSelectableUnits = alternativeUnits.Skip(1).ToList();
            AlternativeUnitsActive = AlternativeFactoryUnit != Unit.Gram;
            AlternativeSelectionMenuEnabled = AlternativeSelectableUnits.Any();
            // Ready is reached only if both reads succeed; an exception leaves State at
            // Initializing and propagates.
            State = AllowedUnitState.Ready;
        }

        /// <summary>
        /// Switches the balance to service mode and writes both unit sets. A lost connection is
        /// passed on; a balance that refuses ("I") is busy; any other failure fails the task.
        /// </summary>
        public async Task SetUnits()
        {
            try
            {
                State = AllowedUnitState.SwitchingMode;
                // The callback shows AwaitingModeSwitch only for AwaitingApprovedModeSwitch and
                // SwitchingMode for every other manager state; the token comes from the activity's
                // own CancellationTokenSource.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service,
                    state => State = state == BalanceModeManagerState.AwaitingApprovedModeSwitch ? AllowedUnitState.AwaitingModeSwitch : AllowedUnitState.SwitchingMode,
                    CancellationTokenSource.Token);
                State = AllowedUnitState.Updating;
                await _balance.SetFactoryAndSelectableUnits(FactoryUnit, SelectableUnits, UnitsActive, SelectionMenuEnabled, CancellationTokenSource.Token);
                // The main set is written first, so if this second write fails the main set stays
                // changed on the balance.
                await _balance.SetAlternativeFactoryAndSelectableUnits(AlternativeFactoryUnit, AlternativeSelectableUnits, AlternativeUnitsActive, AlternativeSelectionMenuEnabled, CancellationTokenSource.Token);
                State = AllowedUnitState.Finish;
            }
            catch (ConnectorException)
            {
                // State keeps the step it had reached, such as SwitchingMode or Updating.
                throw;
            }
            catch (CommandFailedException exception) when (exception.Response.Data.FirstOrDefault() == "I")
            {
                State = AllowedUnitState.InstrumentBusy;
            }
            catch (Exception exception)
            {
                // Cancellation also lands here and ends as Failed.
                Logger.Error("Setting the allowed units failed.", exception);
                State = AllowedUnitState.Failed;
            }
        }

        public void Finish()
        {
            // Passed only after both unit sets were written; calling Finish without a successful
            // SetUnits gives Failed.
            Result = State == AllowedUnitState.Finish ? ExecutorResult.Passed : ExecutorResult.Failed;
            RaiseCompleted();
        }

        /// <summary>
        /// List&lt;Unit&gt; instances compare by reference, so assigning a new list with equal
        /// units still notifies, while changing a held list in place raises nothing.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            if (propertyName == nameof(State))
            {
                // CanEdit and IsNotFinished have no backing field and derive from State, so their
                // notifications must be raised here.
                RaisePropertyChanged(nameof(CanEdit));
                RaisePropertyChanged(nameof(IsNotFinished));
            }
        }
    }
}
