/*
 * Turns a BalanceDisplay's state into one display text, a stability flag, and tare and zero
 * commands for binding. It listens to the display's PropertyChanged: it re-raises DisplayText when
 * CurrentWeight or State changes, and re-queries both commands when State changes.
 * IsInStableSymbolVisible is set as a side effect of reading DisplayText, so it updates only when
 * a binding reads that text.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Tools
{
    public class BalanceDisplayViewModel : ObservableObject, IViewModel
    {
        private static readonly string Underload = Text.Underload;
        private static readonly string Overload = Text.Overload;
        /// <summary>
        /// Shown for Taring, Zeroing, and any sample whose load range matches none of the earlier
        /// cases.
        /// </summary>
        private const string Dashes = "---------";
        private static readonly string MetricUnits = Text.OnlyMetricUnits;
        private static readonly string OutOfLevel = Text.OutOfLevel;
        private static readonly string NoWeightAvailable = Text.NoValueAvailable;

        private readonly BalanceDisplay _balanceDisplay;
        private bool _isInStableSymbolVisible;

        public string Name => _balanceDisplay.DisplayName;

        public bool IsInStableSymbolVisible
        {
            get { return _isInStableSymbolVisible; }
            private set
            {
                _isInStableSymbolVisible = value; RaisePropertyChanged("IsInStableSymbolVisible");
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins: no sample, underload, overload, no display
        /// unit, normal reading, out of level, and otherwise dashes. Underload and overload
        /// therefore take priority over a missing unit. A normal sample shows its reading formatted
        /// for the display unit, then a space and the unit abbreviation.
        /// </summary>
        public string DisplayText
        {
            get
            {
                switch (_balanceDisplay.State)
                {
                    case BalanceDisplayState.DisplayingWeight:
                        if(_balanceDisplay.CurrentWeight == null)
                        {
                            IsInStableSymbolVisible = false;
                            return NoWeightAvailable;
                        }
                        if(_balanceDisplay.CurrentWeight.LoadRange == LoadRange.Underload)
                        {
                            IsInStableSymbolVisible = false;
                            return Underload;
                        }
                        if(_balanceDisplay.CurrentWeight.LoadRange == LoadRange.Overload)
                        {
                            IsInStableSymbolVisible = false;
                            return Overload;
                        }
                        if(_balanceDisplay.CurrentWeight.DisplayUnit == Unit.None)
                        {
                            IsInStableSymbolVisible = false;
                            return MetricUnits;
                        }
                        if(_balanceDisplay.CurrentWeight.LoadRange == LoadRange.Normal)
                        {
                            // The symbol is shown while the reading is unstable, so IsStable false
                            // gives true.
                            IsInStableSymbolVisible = !_balanceDisplay.CurrentWeight.IsStable;
                            return  _balanceDisplay.CurrentWeight.Reading.ToString(_balanceDisplay.CurrentWeight.DisplayUnit, true) + " " 
                                + _balanceDisplay.CurrentWeight.DisplayUnit.LocaleInvariantAbbreviation();
                        }
                        // Out of level appears only when the sample has no load range and the
                        // balance reports its inclination outside limits; any other such sample
                        // shows dashes.
                        if(_balanceDisplay.CurrentWeight.LoadRange == LoadRange.IsNotAvailable && _balanceDisplay.CurrentInclinationState == InclinationState.OutsideLimits)
                        {
                            IsInStableSymbolVisible = false;
                            return OutOfLevel;
                        }
                        IsInStableSymbolVisible = false;
                        return Dashes;
                    case BalanceDisplayState.Offline:
                        IsInStableSymbolVisible = false;
                        return NoWeightAvailable;
                    default:
                        IsInStableSymbolVisible = false;
                        return Dashes;
                }
            }
        }

        public DelegateCommand TareCommand { get; }
        public DelegateCommand ZeroCommand { get; }

        public BalanceDisplayViewModel(BalanceDisplay balanceDisplay)
        {
            if (balanceDisplay == null)
            {
                throw new ArgumentNullException(nameof(balanceDisplay));
            }

            _balanceDisplay = balanceDisplay;
            _balanceDisplay.PropertyChanged += _balanceDisplay_PropertyChanged;

            TareCommand = new DelegateCommand(Tare, CanTare);
            ZeroCommand = new DelegateCommand(Zero, CanZero);
        }

        /// <summary>
        /// Only CurrentWeight and State matter here; other notifications from the display, such as
        /// inclination or ToolState, are ignored.
        /// </summary>
        private void _balanceDisplay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentWeight":
                    RaisePropertyChanged("DisplayText");
                    break;
                case "State":
                    RaisePropertyChanged("DisplayText");
                    // Tare and zero depend only on State, so this is the only place their
                    // availability is re-queried.
                    TareCommand.RaiseCanExecuteChanged();
                    ZeroCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Async void because DelegateCommand takes a plain Action. A failed tare is caught and
        /// dropped so it cannot escape the void method, and BalanceDisplay has already restored
        /// DisplayingWeight.
        /// </summary>
        private async void Tare()
        {
            try
            {
                await _balanceDisplay.TareAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same condition as TareAsync, so the command is disabled while taring, zeroing
        /// or offline.
        /// </summary>
        private bool CanTare()
        {
            return _balanceDisplay.State == BalanceDisplayState.DisplayingWeight;
        }

        /// <summary>
        /// Mirrors Tare, but for zeroing.
        /// </summary>
        private async void Zero()
        {
            try
            {
                await _balanceDisplay.ZeroAsync();
            }
            catch (Exception)
            {
            }
        }

        private bool CanZero()
        {
            return _balanceDisplay.State == BalanceDisplayState.DisplayingWeight;
        }
    }
}
