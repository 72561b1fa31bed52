using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    /// <summary>
    /// Helper class to build user interface for MinWeigh data
    /// </summary>
    public class LoadMinWeighDataSettings : ObservableObject
    {
        private WeighingSetting _weighingSettings;
        private ObservableCollection<MinWeighData> _minWeighDataList;
        private MinWeighData _selectedMinWeighData = new MinWeighData();
        private string _currentNextMinWeighTestDate;
        /// <summary>
        /// Starts at DateTime.MinValue, a value the setter itself would reject as past.
        /// </summary>
        private DateTime _nextMinWeighTestDate;

        /// <summary>
        /// Each option list starts with every value of its enum, in declaration order.
        /// </summary>
        private IList<WeighingMode> _weighingModeList =
            Enum.GetValues(typeof(WeighingMode)).Cast<WeighingMode>().ToList();

        private IList<ValueRelease> _valueReleaseList =
            Enum.GetValues(typeof(ValueRelease)).Cast<ValueRelease>().ToList();

        private IList<EnvironmentMode> _environmentModeList =
            Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>().ToList();

        private IList<AutoZero> _autoZeroList =
            Enum.GetValues(typeof(AutoZero)).Cast<AutoZero>().ToList();

        private IList<Readability> _readabilityList =
            Enum.GetValues(typeof(Readability)).Cast<Readability>().ToList();

        /// <summary>
        /// Collection containing item names of weigh settings which can be saved
        /// </summary>
        public ObservableCollection<MinWeighData> MinWeighDataList
        {
            get { return _minWeighDataList; }
            set
            {
                _minWeighDataList = value;
                // Only this name is raised, so bindings to CanCreateNewMinWeigh and
                // HasExistingMinWeigh are not told when the list changes.
                RaisePropertyChanged("MinWeighDataList");
            }
        }

        /// <summary>
        /// Selected weighing mode, which defines the used load type and load path
        /// </summary>
        public WeighingSetting WeighingSettings
        {
            get { return _weighingSettings; }
            set
            {
                _weighingSettings = value;
                RaisePropertyChanged("WeighingSettings");
            }
        }

        /// <summary>
        /// Selected method item name with the set of methods to be chosen and evaluated
        /// </summary>
        public MinWeighData SelectedMinWeighData
        {
            get { return _selectedMinWeighData; }
            set
            {
                // The field keeps the instance created at its declaration and is never null; the
                // setter does not swap the reference but passes the value to UpdateValues on that
                // instance, so anything bound to it sees the same object.
                _selectedMinWeighData.UpdateValues(value);
                RaisePropertyChanged("SelectedMinWeighData");
            }
        }

        public string CurrentNextMinWeighTestDate
        {
            get { return _currentNextMinWeighTestDate; }
            set
            {
                if (value != _currentNextMinWeighTestDate)
                {
                    _currentNextMinWeighTestDate = value;
                    RaisePropertyChanged("CurrentNextMinWeighTestDate");
                }
            }
        }

        /// <summary>
        /// Next MinWeight test performance date
        /// </summary>
        public DateTime NextMinWeighTestDate
        {
            get { return _nextMinWeighTestDate; }
            set
            {
                // DateTime.Today is midnight, so any time today passes. Both checks run before
                // assignment, so a rejected value leaves the stored date unchanged.
                if (value < DateTime.Today)
                    throw new ArgumentException(Text.DateInThePastNotAllowed);
                // The bound is midnight on 31 Dec 2099, so 31 Dec 2099 10:00 is rejected while 31
                // Dec 2099 00:00 is accepted.
                if (value > new DateTime(2099, 12, 31))
                    throw new ArgumentException(Text.DateCannotExceed2099);
                if (value != _nextMinWeighTestDate)
                {
                    _nextMinWeighTestDate = value;
                    RaisePropertyChanged("NextMinWeighTestDate");
                }
            }
        }

        /// <summary>
        /// List of possible weighing modes (depends on loads and measuring ranges)
        /// </summary>
        public IList<WeighingMode> WeighingModeList
        {
            get { return _weighingModeList; }
            set
            {
                // A null list is ignored and the previous list kept. For List<T>, Equals compares
                // references, so a new list with the same items still replaces the old one and
                // raises the notification.
                if (!Equals(value, _weighingModeList) && value != null)
                {
                    _weighingModeList = value;
                    RaisePropertyChanged("WeighingModeList");
                }
            }
        }

        /// <summary>
        /// List of possible options for value release behavior
        /// </summary>
        public IList<ValueRelease> ValueReleaseList
        {
            get { return _valueReleaseList; }
            set
            {
                if (!Equals(value, _valueReleaseList) && value != null)
                {
                    _valueReleaseList = value;
                    RaisePropertyChanged("ValueReleaseList");
                }
            }
        }

        /// <summary>
        /// List of possible environment modes
        /// </summary>
        public IList<EnvironmentMode> EnvironmentModeList
        {
            get { return _environmentModeList; }
            set
            {
                if (!Equals(value, _environmentModeList) && value != null)
                {
                    _environmentModeList = value;
                    RaisePropertyChanged("EnvironmentModeList");
                }
            }
        }

        /// <summary>
        /// List of possible options for auto zero
        /// </summary>
        public IList<AutoZero> AutoZeroList
        {
            get { return _autoZeroList; }
            set
            {
                if (!Equals(value, _autoZeroList) && value != null)
                {
                    _autoZeroList = value;
                    RaisePropertyChanged("AutoZeroList");
                }
            }
        }

        /// <summary>
        /// List of possible readability values for the balance
        /// </summary>
        public IList<Readability> ReadabilityList
        {
            get { return _readabilityList; }
            set
            {
                if (!Equals(value, _readabilityList) && value != null)
                {
                    _readabilityList = value;
                    RaisePropertyChanged("ReadabilityList");
                }
            }
        }

        /// <summary>
        /// List of possible range counts
        /// </summary>
        public IList<int> RangeCountList
        {
            // A new list is built on every read and never reported as changed.
            get { return new List<int> {1, 2, 3}; }
        }

        /// <summary>
        /// Enabled if there is an item name without any data (can be used to add data)
        /// </summary>
        public bool CanCreateNewMinWeigh
        {
            get
            {
                // With no list, neither creating nor editing is offered. An entry whose MethodName
                // is empty counts as a free slot.
                if (MinWeighDataList != null)
                    return MinWeighDataList.Any(x => x.MethodName == string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Enabled if there are some item names with data
        /// </summary>
        public bool HasExistingMinWeigh
        {
            get
            {
                // A null MethodName is not equal to string.Empty, so such an entry counts as
                // existing data.
                if (MinWeighDataList != null)
                    return MinWeighDataList.Any(x => x.MethodName != string.Empty);
                return false;
            }
        }
    }
}
