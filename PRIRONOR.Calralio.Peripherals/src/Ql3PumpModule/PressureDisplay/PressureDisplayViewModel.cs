/*
 * Turns the PressureDisplay state into the text to show and a flag for the stable symbol. It
 * listens for CurrentPressure and State changes and raises DisplayText changed. The DisplayText
 * getter then sets IsInStableSymbolVisible as a side effect. So the symbol flag updates only when
 * something reads DisplayText.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PressureDisplay
{
    public class PressureDisplayViewModel : ObservableObject, IViewModel
    {
        private static readonly string NoPressureAvailable = "";
        private const string Dashes = "---------";

        private readonly PressureDisplay _pressureDisplay;
        private bool _isInStableSymbolVisible;

        public string Name => _pressureDisplay.DisplayName;

        public bool IsInStableSymbolVisible
        {
            get => _isInStableSymbolVisible;
            private set
            {
                // Raises the change on every assignment, even if the value is the same, so each
                // read of DisplayText notifies the symbol binding.
                _isInStableSymbolVisible = value;
                RaisePropertyChanged(nameof(IsInStableSymbolVisible));
            }
        }

        public string DisplayText
        {
            get
            {
                // DisplayingPressure with a null pressure gives blank text, and "" from a failed
                // read gives the no-value text. A real value is shown with the symbol. Offline
                // gives blank text, and None falls through to the dashes.
                switch (_pressureDisplay.State)
                {
                    case PressureDisplayState.DisplayingPressure:
                    {
                        if (_pressureDisplay.CurrentPressure == null)
                        {
                            IsInStableSymbolVisible = false;
                            return NoPressureAvailable;
                        }

                        if (_pressureDisplay.CurrentPressure == "")
                        {
                            IsInStableSymbolVisible = false;
                            return Balance.Properties.Text.NoValueAvailable;
                        }

                        IsInStableSymbolVisible = true;
                        return _pressureDisplay.CurrentPressure;

                    }
                    case PressureDisplayState.Offline:
                        IsInStableSymbolVisible = false;
                        return NoPressureAvailable;
                    default:
                        IsInStableSymbolVisible = false;
                        return Dashes;
                }
            }
        }

        public PressureDisplayViewModel(PressureDisplay pressureDisplay)
        {
            if (pressureDisplay == null)
            {
                throw new ArgumentNullException(nameof(pressureDisplay));
            }
            _pressureDisplay = pressureDisplay;

            _pressureDisplay.PropertyChanged += _pressureDisplay_PropertyChanged;
        }

        /// <summary>
        /// Changes to the inclination state are not forwarded, because DisplayText does not depend
        /// on it.
        /// </summary>
        private void _pressureDisplay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_pressureDisplay.CurrentPressure):
                    RaisePropertyChanged(nameof(DisplayText));
                    break;
                case nameof(_pressureDisplay.State):
                    RaisePropertyChanged(nameof(DisplayText));
                    break;
            }
        }
    }
}
