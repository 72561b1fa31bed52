/*
 * Turns the balance display's state and latest samples into text for the readout view and exposes
 * tare and zero as commands. It subscribes to the display's PropertyChanged and re-raises the
 * matching text properties, so the bound view re-reads DisplayText or TareWeightText. Those
 * getters compute the string on each read. They also set IsInStableSymbolVisible as a side effect,
 * so that flag follows whichever text was read last. Command availability is re-evaluated on every
 * State change and allows action only in DisplayingWeight.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;

// ReSharper disable AsyncVoidMethod
namespace PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay
{
    public class BalanceDisplayViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Shown when a reading fits none of the handled cases, and in states other than
        /// DisplayingWeight and Offline, such as Taring or Zeroing.
        /// </summary>
        private const string Dashes = "---------";
        /// <summary>
        /// These resource texts are read once, when the type is first used.
        /// </summary>
        private static readonly string Underload = Text.Underload;
        private static readonly string Overload = Text.Overload;
        private static readonly string MetricUnits = Text.OnlyMetricUnits;
        private static readonly string OutOfLevel = Text.OutOfLevel;
        private static readonly string NoWeightAvailable = Text.NoValueAvailable;

        private readonly Balance.IndustryBalances.BalanceDisplay.BalanceDisplay _balanceDisplay;
        private bool _isInStableSymbolVisible;

        public string Name => _balanceDisplay.DisplayName;

        public bool IsInStableSymbolVisible
        {
            get { return _isInStableSymbolVisible; }
            // Raises on every assignment, so each read of DisplayText or TareWeightText also sends
            // a notification for this flag.
            private set
            {
                _isInStableSymbolVisible = value;
                RaisePropertyChanged(nameof(IsInStableSymbolVisible));
            }
        }

        public string DisplayText
        {
            get
            {
                // Checks run in a fixed order and the first match wins: missing sample, Underload,
                // Overload, a unit of None, then the weighing range. For example, an overloaded
                // sample shows the overload text even when its unit is None, and a SelfLevel
                // sample whose inclination is not OutsideLimits falls through to dashes.
                switch (_balanceDisplay.State)
                {
                    case BalanceDisplayState.DisplayingWeight:
                        if (_balanceDisplay.CurrentWeight == null)
                        {
                            IsInStableSymbolVisible = false;
                            return NoWeightAvailable;
                        }
                        if (_balanceDisplay.CurrentWeight.LoadRange == LoadRange.Underload)
                        {
                            IsInStableSymbolVisible = false;
                            return Underload;
                        }
                        if (_balanceDisplay.CurrentWeight.LoadRange == LoadRange.Overload)
                        {
                            IsInStableSymbolVisible = false;
                            return Overload;
                        }
                        if (_balanceDisplay.CurrentWeight.DisplayUnit == Unit.None)
                        {
                            IsInStableSymbolVisible = false;
                            return MetricUnits;
                        } 
                        if (_balanceDisplay.CurrentWeight.LoadRange == LoadRange.WeighingRange)
                        {
                            // The flag is the inverse of IsStable. The reading is formatted in its
                            // own display unit, followed by a space and that unit's invariant
                            // abbreviation.
                            IsInStableSymbolVisible = !_balanceDisplay.CurrentWeight.IsStable;
                            // ReSharper disable once StringLiteralTypo
                            return _balanceDisplay.CurrentWeight.Reading.ToString(_balanceDisplay.CurrentWeight.DisplayUnit, true) +
                                   " " +
                                   _balanceDisplay.CurrentWeight.DisplayUnit.LocaleInvariantAbbreviation();
                        }
                        if (_balanceDisplay.CurrentWeight.LoadRange == LoadRange.SelfLevel &&
                            _balanceDisplay.CurrentInclinationState == InclinationState.OutsideLimits)
                        {
                            IsInStableSymbolVisible = false;
                            return OutOfLevel;
                        }
                        IsInStableSymbolVisible = false;
                        return Dashes;
                    // Offline shows the no-value text rather than dashes.
                    case BalanceDisplayState.Offline:
                        IsInStableSymbolVisible = false;
                        return NoWeightAvailable;
                    default:
                        IsInStableSymbolVisible = false;
                        return Dashes;
                }
            }
        }


        public string TareWeightText
        {
            get
            {
                // The tare is shown only while the current weight is in the weighing range; the
                // stable-symbol flag still follows the current weight, not the tare sample.
                switch (_balanceDisplay.State)
                {
                    case BalanceDisplayState.DisplayingWeight:
                        if (_balanceDisplay.CurrentWeight.LoadRange == LoadRange.WeighingRange)
                        {
                            IsInStableSymbolVisible = !_balanceDisplay.CurrentWeight.IsStable;
                            // ReSharper disable once StringLiteralTypo
                            return "T: " +
                                   _balanceDisplay.CurrentTareWeight.Reading.ToString(_balanceDisplay.CurrentTareWeight.DisplayUnit, true) +
                                   " " +
                                   _balanceDisplay.CurrentTareWeight.DisplayUnit.LocaleInvariantAbbreviation();
                        }
                        // Unlike the other branches, this one leaves IsInStableSymbolVisible as it
                        // was.
                        return Dashes;
                    default:
                        IsInStableSymbolVisible = false;
                        return Dashes;
                }
            }
        }

        public DelegateCommand TareCommand { get; }

        public DelegateCommand ZeroCommand { get; }

        public BalanceDisplayViewModel(Balance.IndustryBalances.BalanceDisplay.BalanceDisplay balanceDisplay)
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
        /// A new weight refreshes only the main text and a new tare only the tare text. A State
        /// change refreshes the main text and both commands; an inclination change is not
        /// forwarded.
        /// </summary>
        private void _balanceDisplay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Balance.IndustryBalances.BalanceDisplay.BalanceDisplay.CurrentWeight))
            {
                RaisePropertyChanged(nameof(DisplayText));
            }
            else if (e.PropertyName == nameof(Balance.IndustryBalances.BalanceDisplay.BalanceDisplay.CurrentTareWeight))
            {
                RaisePropertyChanged(nameof(TareWeightText));

            }
            else if (e.PropertyName == nameof(Balance.IndustryBalances.BalanceDisplay.BalanceDisplay.State))
            {
                RaisePropertyChanged(nameof(DisplayText));
                TareCommand.RaiseCanExecuteChanged();
                ZeroCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Exceptions from TareAsync are caught and dropped here, because an exception leaving an
        /// async void method would be rethrown on the synchronization context.
        /// </summary>
        private async void Tare()
        {
            try
            {
                await _balanceDisplay.TareAsync();

            }
            catch (Exception)
            {
                // Ignored
            }

        }

        /// <summary>
        /// Mirrors the guard in BalanceDisplay.TareAsync, so the command is disabled whenever the
        /// call would do nothing.
        /// </summary>
        private bool CanTare()
        {
            return _balanceDisplay.State == BalanceDisplayState.DisplayingWeight;
        }

        /// <summary>
        /// Same handling as Tare, for zeroing.
        /// </summary>
        private async void Zero()
        {
            try
            {
                await _balanceDisplay.ZeroAsync();

            }
            catch (Exception)
            {
                // Ignored
            }

        }

        private bool CanZero()
        {
            return _balanceDisplay.State == BalanceDisplayState.DisplayingWeight;
        }
    }
}
