/*
 * Holds the editable state of a min-weigh settings screen: the MinWeighData entries, the weighing
 * settings, the next test date and the option lists that selectors bind to. Each option list
 * starts with every value of its enum. SelectedMinWeighData is one fixed instance created in the
 * constructor. Choosing another entry copies that entry's values into it through
 * UpdateSelectedMinWeighData, so bindings to the selected entry never need to be reattached.
 * Changes are announced by raising events with property names as strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
    public class LoadMinWeighDataSettings : ObservableObject
    {
        /// <summary>
        /// Its setter raises the change event on every assignment, even when the same object is
        /// assigned again.
        /// </summary>
        private WeighingSetting _weighingSettings;
        private string _currentNextMinWeighTestDate;
        private DateTime _nextMinWeighTestDate;

        #region WeighingModeList
        /// <summary>
        /// Each option list starts as all values of its enum in the order Enum.GetValues returns
        /// them; the setters below may replace it.
        /// </summary>
        private IList<WeighingMode> _weighingModeList = Enum.GetValues(typeof(WeighingMode)).Cast<WeighingMode>().ToList();
        #endregion

        #region ValueReleaseList
        private IList<ValueRelease> _valueReleaseList = Enum.GetValues(typeof(ValueRelease)).Cast<ValueRelease>().ToList();
        #endregion

        #region EnvironmentModeList
        private IList<EnvironmentMode> _environmentModeList = Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>().ToList();
        #endregion

        #region AutoZeroList
        private IList<AutoZero> _autoZeroList = Enum.GetValues(typeof(AutoZero)).Cast<AutoZero>().ToList();
        #endregion

        #region ReadabilityList
        private IList<Readability> _readabilityList = Enum.GetValues(typeof(Readability)).Cast<Readability>().ToList();
        #endregion

        private ObservableCollection<MinWeighData> _minWeighDataList;
        /// <summary>
        /// Readonly and never replaced; only its values change, through UpdateSelectedMinWeighData.
        /// </summary>
        private readonly MinWeighData _selectedMinWeighData;

        public ObservableCollection<MinWeighData> MinWeighDataList
        {
            get
            {
                return _minWeighDataList;
            }
            set
            {
                _minWeighDataList = value;
                // Raises the event even when the same collection is assigned again.
                // CanCreateNewMinWeigh and HasExistingMinWeigh are computed on read and get no
                // event of their own.
                RaisePropertyChanged("MinWeighDataList");
            }
        }

        public WeighingSetting WeighingSettings
        {
            get
            {
                return _weighingSettings;
            }
            set
            {
                _weighingSettings = value;
                RaisePropertyChanged("WeighingSettings");
            }
        }

        public MinWeighData SelectedMinWeighData
        {
            get
            {
                return _selectedMinWeighData;
            }
        }

        /// <summary>
        /// Copies every field of the given entry into the fixed instance and raises its change
        /// events. From then on, that instance validates empty input instead of skipping it.
        /// </summary>
        public void UpdateSelectedMinWeighData(MinWeighData value)
        {
            _selectedMinWeighData.UpdateValues(value);
        }

        public LoadMinWeighDataSettings()
        {
            _selectedMinWeighData = new MinWeighData();
        }

        /// <summary>
        /// Plain text with no validation, unlike NextMinWeighTestDate.
        /// </summary>
        public string CurrentNextMinWeighTestDate
        {
            get
            {
                return _currentNextMinWeighTestDate;
            }
            set
            {
                if (value != _currentNextMinWeighTestDate)
                {
                    _currentNextMinWeighTestDate = value;
                    RaisePropertyChanged("CurrentNextMinWeighTestDate");
                }
            }
        }

        public DateTime NextMinWeighTestDate
        {
            get
            {
                return _nextMinWeighTestDate;
            }
            set
            {
                // The accepted range runs from the start of today up to the fixed upper bound. A
                // value outside it throws ArgumentException before the field changes, and an equal
                // value raises no event.
                if (value < DateTime.Today)
                {
                    throw new ArgumentException(Text.DateInThePastNotAllowed);
                }
                if (value > new DateTime(2099, 12, 31))
                {
                    throw new ArgumentException(Text.DateCannotExceed2099);
                }
                if (value != _nextMinWeighTestDate)
                {
                    _nextMinWeighTestDate = value;
                    RaisePropertyChanged("NextMinWeighTestDate");
                }
            }
        }

        public IList<WeighingMode> WeighingModeList
        {
            get { return _weighingModeList; }
            set
            {
                // This setter and the four that follow ignore null and any value that Equals
                // treats as the current list, so the event fires only for a real replacement.
                if (!Equals(value, _weighingModeList))
                {
                    if (value != null)
                    {
                        _weighingModeList = value;
                        RaisePropertyChanged("WeighingModeList");
                    }
                }
            }
        }

        public IList<ValueRelease> ValueReleaseList
        {
            get { return _valueReleaseList; }
            set
            {
                if (!Equals(value, _valueReleaseList))
                {
                    if (value != null)
                    {
                        _valueReleaseList = value;
                        RaisePropertyChanged("ValueReleaseList");
                    }
                }
            }
        }

        public IList<EnvironmentMode> EnvironmentModeList
        {
            get { return _environmentModeList; }
            set
            {
                if (!Equals(value, _environmentModeList))
                {
                    if (value != null)
                    {
                        _environmentModeList = value;
                        RaisePropertyChanged("EnvironmentModeList");
                    }
                }
            }
        }

        public IList<AutoZero> AutoZeroList
        {
            get { return _autoZeroList; }
            set
            {
                if (!Equals(value, _autoZeroList))
                {
                    if (value != null)
                    {
                        _autoZeroList = value;
                        RaisePropertyChanged("AutoZeroList");
                    }
                }
            }
        }

        public IList<Readability> ReadabilityList
        {
            get { return _readabilityList; }
            set
            {
                if (!Equals(value, _readabilityList))
                {
                    if (value != null)
                    {
                        _readabilityList = value;
                        RaisePropertyChanged("ReadabilityList");
                    }
                }
            }
        }

        public IList<int> RangeCountList
        {
            // Returns a new list on every read; these are the counts that MinWeighData.RangeCount
            // can take.
            get { return new List<int> { 1, 2, 3 }; }
        }

        public bool CanCreateNewMinWeigh
        {
            get
            {
                if (MinWeighDataList != null)
                {
                    // True when some entry has exactly the empty string as its name; false when
                    // the list is null.
                    return MinWeighDataList.Any(x => x.MethodName == string.Empty);
                }
                return false;
            }
        }

        public bool HasExistingMinWeigh
        {
            get
            {
                if (MinWeighDataList != null)
                {
                    // True when some entry's name is anything other than the empty string; a null
                    // list gives false.
                    return MinWeighDataList.Any(x => x.MethodName != string.Empty);
                }
                return false;
            }
        }
    }
}
