/*
 * Holds minimum-weighing group settings as observable properties: a tolerance, a safety factor, a
 * certificate name and a replaceable collection of per-entry settings. Each setter stores the
 * value and raises PropertyChanged only when it differs from the current one.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.MinWeigh;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class MinWeighGroup : ObservableObject, IMinWeighGroup
    {
        public double WeighingTolerance
        {
            get { return _weighingTolerance; }
            set
            {
                // The change test uses Math.Abs of the difference; assigning NaN stores nothing
                // and raises nothing, since any comparison with NaN is false, while 0.1 over 0.0
                // differs and raises.
                if (Math.Abs(value - _weighingTolerance) > 0)
                {
                    _weighingTolerance = value;
                    RaisePropertyChanged(nameof(WeighingTolerance));
                }
            }
        }



        public double SafetyFactor
        {
            get { return _safetyFactor; }
            set
            {
                if (Math.Abs(value - _safetyFactor) > 0)
                {
                    _safetyFactor = value;
                    RaisePropertyChanged(nameof(SafetyFactor));
                }
            }
        }


        public string MinWeighCertivicateIdName
        {
            get { return _minWeighCertivicateIdName; }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing; null is
                // accepted and differs from the initial empty name.
                if (value != _minWeighCertivicateIdName)
                {
                    _minWeighCertivicateIdName = value;
                    RaisePropertyChanged(nameof(MinWeighCertivicateIdName));
                }
            }
        }

        private string _minWeighCertivicateIdName = "";

        public ObservableCollection<IMinWeighSettings> MinWeighSettingsList
        {
            get { return _minWeighSettings; }
            set
            {
                // Compared by reference: only a different collection instance raises; adding or
                // removing items inside the current one does not raise this property's change.
                if (value != _minWeighSettings)
                {
                    _minWeighSettings = value;
                    RaisePropertyChanged(nameof(MinWeighSettingsList));
                }
            }
        }

        private ObservableCollection<IMinWeighSettings> _minWeighSettings = new ObservableCollection<IMinWeighSettings>();
        private double _weighingTolerance;
        private double _safetyFactor;
    }
}
