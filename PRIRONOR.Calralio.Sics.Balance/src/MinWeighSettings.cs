/*
 * Holds one minimum-weighing entry as a set of observable properties. Each setter stores the value
 * and raises a change notification with the property's name, but only when the value differs from
 * the stored one. MinWeighSettingsManager.ProcessResponse fills an instance from one device
 * response line, and SaveMinweighEntryAsync writes its fields back in the same order.
 * MinWeighMinimumWeight, WarnLimit, ErrorLimit and the allowed-range pair are not among the values
 * that SaveMinweighEntryAsync sends.
 */
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class MinWeighSettings : PRIRONOR.Calralio.ValidatableObservableObject, IMinWeighSettings
    {
        /// <summary>
        /// Groups entries: LoadMinWeighSettingsCollectionAsync starts a new group whenever this id
        /// changes between one loaded entry and the next.
        /// </summary>
        private ulong _toleranceProfileId;
        public ulong ToleranceProfileId
        {
            get { return _toleranceProfileId; }
            set
            {
                if (value != _toleranceProfileId)
                {
                    _toleranceProfileId = value;
                    RaisePropertyChanged("ToleranceProfileId");
                }
            }
        }

        /// <summary>
        /// Position of the entry within its tolerance profile; DeleteAllMinWeighDataAsync addresses
        /// entries by this position, from 1 up to the count.
        /// </summary>
        private int _indexOfMinWeighSetting;
        public int IndexOfMinWeighSetting
        {
            get { return _indexOfMinWeighSetting; }
            set
            {
                if (value != _indexOfMinWeighSetting)
                {
                    _indexOfMinWeighSetting = value;
                    RaisePropertyChanged("IndexOfMinWeighSetting");
                }
            }
        }


        private MinWeighType _minWeighType;
        public MinWeighType MinWeighType
        {
            get { return _minWeighType; }
            set
            {
                // Object.Equals compares the enum values without needing an equality operator, so
                // assigning the same type again raises no notification.
                if (!Object.Equals(value, _minWeighType))
                {
                    _minWeighType = value;
                    RaisePropertyChanged("MinWeighType");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string, so the getter returns a non-null value until null is
        /// assigned.
        /// </summary>
        private string _minWeighCertivicateId = "";
        public string MinWeighCertivicateId
        {
            get { return _minWeighCertivicateId; }
            set
            {
                // Strings compare by content, so assigning an equal but separate string raises no
                // notification.
                if (value != _minWeighCertivicateId)
                {
                    _minWeighCertivicateId = value;
                    RaisePropertyChanged("MinWeighCertivicateId");
                }
            }
        }

        private double _minWeighAccurcy;
        public double MinWeighAccurcy
        {
            get { return _minWeighAccurcy; }
            set
            {
                // A difference greater than zero means any change at all counts; a NaN difference
                // compares false, so assigning NaN (or assigning to a NaN field) leaves the stored
                // value unchanged and raises nothing.
                if (Math.Abs(value - _minWeighAccurcy) > 0.0)
                {
                    _minWeighAccurcy = value;
                    RaisePropertyChanged("MinWeighAccurcy");
                }
            }
        }

        private double _minWeighSavetyFactor;
        public double MinWeighSavetyFactor
        {
            get { return _minWeighSavetyFactor; }
            set
            {
                if (Math.Abs(value - _minWeighSavetyFactor) > 0.0)
                {
                    _minWeighSavetyFactor = value;
                    RaisePropertyChanged("MinWeighSavetyFactor");
                }
            }
        }


        /// <summary>
        /// Held as text rather than a number; ProcessResponse sets it to an empty string on every
        /// load.
        /// </summary>
        private string _minWeighMinimumWeight;
        public string MinWeighMinimumWeight
        {
            get { return _minWeighMinimumWeight; }
            set
            {
                if (value != _minWeighMinimumWeight)
                {
                    _minWeighMinimumWeight = value;
                    RaisePropertyChanged("MinWeighMinimumWeight");
                }
            }
        }

        private double _minWeighExpansionFactor;
        public double MinWeighExpansionFactor
        {
            get { return _minWeighExpansionFactor; }
            set
            {
                if (Math.Abs(value - _minWeighExpansionFactor) > 0.0)
                {
                    _minWeighExpansionFactor = value;
                    RaisePropertyChanged("MinWeighExpansionFactor");
                }
            }
        }

        private double _minWeighTareValue;
        public double MinWeighTareValue
        {
            get { return _minWeighTareValue; }
            set
            {
                if (Math.Abs(value - _minWeighTareValue) > 0.0)
                {
                    _minWeighTareValue = value;
                    RaisePropertyChanged("MinWeighTareValue");
                }
            }
        }

        private Unit _minWeighTareUnit;
        public Unit MinWeighTareUnit
        {
            get { return _minWeighTareUnit; }
            set
            {
                // Object.Equals handles the Unit whether it is a value or a reference type, and
                // treats two nulls as equal.
                if (!Object.Equals(value, _minWeighTareUnit))
                {
                    _minWeighTareUnit = value;
                    RaisePropertyChanged("MinWeighTareUnit");
                }
            }
        }


        private double _minWeighValue;
        public double MinWeighValue
        {
            get { return _minWeighValue; }
            set
            {
                if (Math.Abs(value - _minWeighValue) > 0.0)
                {
                    _minWeighValue = value;
                    RaisePropertyChanged("MinWeighValue");
                }
            }
        }

        private Unit _minWeighUnit;
        public Unit MinWeighUnit
        {
            get { return _minWeighUnit; }
            set
            {
                if (!Object.Equals(value, _minWeighUnit))
                {
                    _minWeighUnit = value;
                    RaisePropertyChanged("MinWeighUnit");
                }
            }
        }

        private double _warnLimit;
        public double WarnLimit
        {
            get { return _warnLimit; }
            set
            {
                if (Math.Abs(value - _warnLimit) > 0.0)
                {
                    _warnLimit = value;
                    RaisePropertyChanged("WarnLimit");
                }
            }
        }

        private double _errorLimit;
        public double ErrorLimit
        {
            get { return _errorLimit; }
            set
            {
                if (Math.Abs(value - _errorLimit) > 0.0)
                {
                    _errorLimit = value;
                    RaisePropertyChanged("ErrorLimit");
                }
            }
        }

        /// <summary>
        /// On load this is set to 0.000000001 and MaxAllowedMinWeight is set to the entry's
        /// MinWeighValue, so the pair brackets a range that ends at the loaded minimum weight.
        /// </summary>
        private double _minAllowedMinWeight;
        public double MinAllowedMinWeight
        {
            get { return _minAllowedMinWeight; }
            set
            {
                if (Math.Abs(value - _minAllowedMinWeight) > 0.0)
                {
                    _minAllowedMinWeight = value;
                    RaisePropertyChanged("MinAllowedMinWeight");
                }
            }
        }

        private double _maxAllowedMinWeight;
        public double MaxAllowedMinWeight
        {
            get { return _maxAllowedMinWeight; }
            set
            {
                if (Math.Abs(value - _maxAllowedMinWeight) > 0.0)
                {
                    _maxAllowedMinWeight = value;
                    RaisePropertyChanged("MaxAllowedMinWeight");
                }
            }
        }

    }
}
