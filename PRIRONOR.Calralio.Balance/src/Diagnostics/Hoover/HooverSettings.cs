using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// holds all settings for LARS_III Hoover
    /// </summary>
    public class HooverSettings : ObservableObject, IHooverSettings, ISharedExtension
    {
        #region private member
        private string _balanceName;
        private string _room;
        private string _floor;
        private string _building;
        private string _city;
        private string _country;
        private string _path;
        /// <summary>
        /// This is the reference value for HasModifications: a Path equal to this counts as
        /// unchanged.
        /// </summary>
        private string _defaultPath = @"C:\LARS_III\Hoover\Data";
        private DoorMode _doorModeValue = DoorMode.AllDraftShields;

        /// <summary>
        /// Field initializers bypass the setter checks. 5 lies within the 1..60 range of
        /// DurationInMinutes, and the volume default of 10 lies within 0..100.
        /// </summary>
        private int _durationInMinutes = 5;

        /// <summary>
        /// Enum.GetValues returns the values ordered by their underlying numeric value, not by
        /// declaration order.
        /// </summary>
        private IList<HooverMode> _hooverModeList  = Enum.GetValues(typeof(HooverMode)).Cast<HooverMode>().ToList();
        private IList<DoorMode> _doorModeList = Enum.GetValues(typeof(DoorMode)).Cast<DoorMode>().ToList();
        private IList<DialWeights> _dialWeightsList = Enum.GetValues(typeof(DialWeights)).Cast<DialWeights>().ToList();
        private IList<HooverStartWeight> _hooverStartWeightList = Enum.GetValues(typeof(HooverStartWeight)).Cast<HooverStartWeight>().ToList();

        private List<string> _countryList;
        private HooverMode _hooverModeValue;
        private DialWeights _dialWeightsValue;
        private HooverStartWeight _hooverStartWeightValue;

        private int _repetitions;
        private int _startDelayInMinutes;
        private int _waitTime;

        private int _frequency;
        private int _rampLength;
        private int _rampsToSum;
        private int _scaleFactor;
        private string _remark = "";
        private string _comment = "";
        private int _weightOnPanTime = 20;
        private int _weightOffPanTime = 20;
        private int _infoSignalVolume = 10;
        private double _samplesPerSecond;

        private int _channels;
        private string _serialNumber;
        private string _tdnr;


        private int _draftShieldOpenDuration;
        #endregion

        /// <summary>
        /// list of all hoover modes
        /// </summary>
        public IList<HooverMode> HooverModeList => _hooverModeList;

        /// <summary>
        /// list of all door modes
        /// </summary>
        public IList<DoorMode> DoorModeList => _doorModeList;

        /// <summary>
        /// list of all dial weights
        /// </summary>
        public IList<DialWeights> DialWeightsList => _dialWeightsList;

        /// <summary>
        /// list of all possible start weights
        /// </summary>
        public IList<HooverStartWeight> HooverStartWeightList => _hooverStartWeightList;

        /// <summary>
        /// Room in the building where the balance is located
        /// </summary>
        public string Room
        {
            get => _room;
            set
            {
                // Validation comes before the assignment, so an invalid value throws and leaves
                // both the field and the listeners unchanged.
                CheckTextLength(value, 1, 30);
                // Letters, digits, blank, underscore and hyphen are allowed in either case. The
                // empty alternative never applies here because the length check has already
                // rejected an empty room.
                if (new Regex("^$|^[ A-Z0-9_-]+$", RegexOptions.IgnoreCase).IsMatch(value) == false) throw new ArgumentException(Text.OnlyLettersAndNumbersPlus);
                
                if (Equals(value, _room)) return;
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        /// <summary>
        /// floor of the building where the balance is located
        /// </summary>
        public string Floor
        {
            get => _floor;
            set
            {
                CheckTextLength(value, 1, 30);
                if (Equals(value, _floor)) return;
                _floor = value;
                RaisePropertyChanged(nameof(Floor));
            }
        }

        /// <summary>
        /// building where the balance is located
        /// </summary>
        public string Building
        {
            get => _building;
            set
            {
                CheckTextLength(value, 1, 30);
                if (Equals(value, _building)) return;
                _building = value;
                RaisePropertyChanged(nameof(Building));
            }
        }

        /// <summary>
        /// free comment to describe hoover mode
        /// Constraints: AlphaNumeric, underscore, blank, hyphen. Maximum length 50 characters.
        /// </summary>
        public string Comment
        {
            get => _comment;
            set
            {
                CheckTextLength(value, 0, 50);
                // The empty alternative lets an empty comment pass. A null comment passes the
                // length check with minimum 0, but Regex.IsMatch then throws
                // ArgumentNullException.
                if (new Regex("^$|^[ A-Z0-9_-]+$", RegexOptions.IgnoreCase).IsMatch(value) == false) throw new ArgumentException(Text.OnlyLettersAndNumbersPlus);

                if (Equals(value, _comment)) return;
                _comment = value;
                RaisePropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// additional remark (free text) for documentation purpose
        /// </summary>
        public string Remark
        {
            get => _remark;
            set
            {
                // The minimum is 0, so empty and null remarks are both accepted.
                CheckTextLength(value, 0, 300);

                if (Equals(value, _remark)) return;
                _remark = value;
                RaisePropertyChanged(nameof(Remark));
            }
        }
        /// <summary>
        /// City where the balance is setup
        /// </summary>
        public string City
        {
            get => _city;
            set
            {
                CheckTextLength(value, 1, 30);
                // This must follow the length check. CheckForNumbers enumerates the string and
                // cannot take null, which the length check rejects first.
                CheckForNumbers(value);
                if (Equals(value, _city)) return;
                _city = value;
                RaisePropertyChanged(nameof(City));
            }
        }

        /// <summary>
        /// Country where the balance is setup
        /// </summary>
        public string Country
        {
            get => _country;
            set
            {
                CheckTextLength(value, 1, 30);
                if (Equals(value, _country)) return;
                _country = value;
                RaisePropertyChanged(nameof(Country));
            }
        }
        /// <summary>
        /// directory where the output file should be stored.
        /// </summary>
        public string Path
        {
            get => _path;
            set
            {
                // Only an empty or null path is rejected. The upper bound is effectively
                // unlimited.
                CheckTextLength(value, 1, int.MaxValue);
                if (Equals(value, _path)) return;
                _path = value;
                RaisePropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// number of repetitions of the current hoover mode
        /// </summary>
        public int Repetitions
        {
            get => _repetitions;
            set
            {
                CheckIntValue(value, 1, 1000);
                if (Equals(value, _repetitions)) return;
                _repetitions = value;
                RaisePropertyChanged(nameof(Repetitions));
            }
        }

        /// <summary>
        /// duration of the hoover mode in minutes
        /// </summary>
        public int DurationInMinutes
        {
            get => _durationInMinutes;
            set
            {
                CheckIntValue(value, 1, 60);
                if (Equals(value, _durationInMinutes)) return;
                _durationInMinutes = value;
                RaisePropertyChanged(nameof(DurationInMinutes));
            }
        }

        /// <summary>
        /// sound volume (0..100) during hoover execution
        /// </summary>
        public int InfoSignalVolume
        {
            get => _infoSignalVolume;
            set
            {
                CheckIntValue(value, 0, 100);
                if (Equals(value, _infoSignalVolume)) return;
                _infoSignalVolume = value;
                RaisePropertyChanged(nameof(InfoSignalVolume));
            }
        }


        /// <summary>
        /// possible delay (in minutes) to start a hoover mode
        /// </summary>
        public int StartDelayInMinutes
        {
            get => _startDelayInMinutes;
            set
            {
                // The range is 0..119, so a start can be delayed by at most 119 minutes.
                CheckIntValue(value, 0, 119);
                if (Equals(value, _startDelayInMinutes)) return;
                _startDelayInMinutes = value;
                RaisePropertyChanged(nameof(StartDelayInMinutes));
            }
        }

        /// <summary>
        /// after each hoover mode the balance has to rest to cool possibly overheated parts.
        /// </summary>
        public int WaitTime
        {
            get => _waitTime;
            set
            {
                CheckIntValue(value,0,360);
                if (Equals(value, _waitTime)) return;
                _waitTime = value;
                RaisePropertyChanged(nameof(WaitTime));
            }
        }

        /// <summary>
        /// name of the balance is displayed in the file name
        /// </summary>
        public string BalanceName
        {
            // BalanceName is not validated. HooverWriter replaces '/' with '-' before putting it
            // into the file name.
            get => _balanceName;
            set
            {
                if (value == _balanceName) return;
                _balanceName = value;
                RaisePropertyChanged(nameof(BalanceName));
            }
        }

        /// <summary>
        /// zero balancing coefficient
        /// </summary>
        public int Frequency
        {
            get => _frequency;
            set
            {
                if (value == _frequency) return;
                _frequency = value;
                RaisePropertyChanged(nameof(Frequency));
            }
        }

        /// <summary>
        /// zero balancing coefficient
        /// </summary>
        public int RampLength
        {
            get => _rampLength;
            set
            {
                if (value == _rampLength) return;
                _rampLength = value;
                RaisePropertyChanged(nameof(RampLength));
            }
        }

        /// <summary>
        /// zero balancing coefficient
        /// </summary>
        public int RampsToSum
        {
            get => _rampsToSum;
            set
            {
                if (value == _rampsToSum) return;
                _rampsToSum = value;
                RaisePropertyChanged(nameof(RampsToSum));
            }
        }

        /// <summary>
        /// zero balancing coefficient
        /// </summary>
        public int ScaleFactor
        {
            get => _scaleFactor;
            set
            {
                if (value == _scaleFactor) return;
                _scaleFactor = value;
                RaisePropertyChanged(nameof(ScaleFactor));
            }
        }

        /// <summary>
        /// time the weight stays on the pan
        /// </summary>
        public int WeightOnPanTime
        {
            get => _weightOnPanTime;
            set
            {
                if (value == _weightOnPanTime) return;
                _weightOnPanTime = value;
                RaisePropertyChanged(nameof(WeightOnPanTime));
            }
        }

        /// <summary>
        /// duration the draft shield stays open
        /// </summary>
        public int DraftShieldOpenDuration
        {
            get => _draftShieldOpenDuration;
            set
            {
                if (value == _draftShieldOpenDuration) return;
                _draftShieldOpenDuration = value;
                RaisePropertyChanged(nameof(DraftShieldOpenDuration));
            }
        }

        /// <summary>
        /// time the weight stays off the pan
        /// </summary>
        public int WeightOffPanTime
        {
            get => _weightOffPanTime;
            set
            {
                if (value == _weightOffPanTime) return;
                _weightOffPanTime = value;
                RaisePropertyChanged(nameof(WeightOffPanTime));
            }
        }

        /// <summary>
        /// number of samples per second
        /// </summary>
        public double SamplesPerSecond
        {
            get => _samplesPerSecond;
            set 
            {
                // Unlike the other setters there is no equality check, so every assignment raises
                // PropertyChanged.
                _samplesPerSecond = value;
                RaisePropertyChanged(nameof(SamplesPerSecond));
            }
        }

        /// <summary>
        /// number of channels
        /// </summary>
        public int Channels
        {
            get => _channels;
            set
            {
                if (value == _channels) return;
                _channels = value;
                RaisePropertyChanged(nameof(Channels));
            }
        }

        /// <summary>
        /// Selected HooverMode Value
        /// </summary>
        public HooverMode HooverModeValue
        {
            get => _hooverModeValue;
            set
            {
                if (value == _hooverModeValue) return;
                _hooverModeValue = value;
                RaisePropertyChanged(nameof(HooverModeValue));
            }
        }

        /// <summary>
        /// Selected doorMode
        /// </summary>
        public DoorMode DoorModeValue
        {
            get => _doorModeValue;
            set
            {
                if (value == _doorModeValue) return;
                _doorModeValue = value;
                RaisePropertyChanged(nameof(DoorModeValue));
            }
        }

        /// <summary>
        /// Selected dial weights
        /// </summary>
        public DialWeights DialWeightsValue
        {
            get => _dialWeightsValue;
            set
            {
                if (value == _dialWeightsValue) return;
                _dialWeightsValue = value;
                RaisePropertyChanged(nameof(DialWeightsValue));
            }
        }

        /// <summary>
        /// Selected start weight
        /// </summary>
        public HooverStartWeight HooverStartWeightValue
        {
            get => _hooverStartWeightValue;
            set
            {
                if (value == _hooverStartWeightValue) return;
                _hooverStartWeightValue = value;
                RaisePropertyChanged(nameof(HooverStartWeightValue));
            }
        }

        /// <summary>
        /// balance's serial number
        /// </summary>
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                if (value == _serialNumber) return;
                _serialNumber = value;
                RaisePropertyChanged(nameof(SerialNumber));
            }
        }

        /// <summary>
        /// balance's TDNR (smallest proper qsystem compatible sytem unit)
        /// </summary>
        public string Tdnr
        {
            get => _tdnr;
            set
            {
                if (value == _tdnr) return;
                _tdnr = value;
                RaisePropertyChanged(nameof(Tdnr));
            }
        }

        /// <summary>
        /// indicates whether the mode modifications exists
        /// </summary>
        public bool HasModifications
        {
            get
            {
                // True as soon as any listed property differs from its reference value: null for
                // the location texts, the first sorted country, Mode1, one repetition and the
                // default directory. Comment, Remark, the durations and the device data are not
                // considered. Reading CountryList here builds the country list on first use.
                if (Room != null || Floor != null || Building != null || City != null || Country != CountryList[0] || HooverModeValue != HooverMode.Mode1 
                    || Repetitions != 1 || Path != _defaultPath)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// list of all countries
        /// </summary>
        public IList<string> CountryList
        {
            get
            {
                // The list is built on first access only and cached for the lifetime of this
                // instance.
                if (_countryList == null)
                {
                    _countryList = GetCountryList();
                }
                return _countryList;
            }
        }

        /// <summary>
        /// throws a ArgumentException if input is to short or to long
        /// </summary>
        /// <param name="inputString">the string that should be checked</param>
        /// <param name="minimumLength">minimum length of the string</param>
        /// <param name="maximumLength">maximum length of the string</param>
        /// <exception cref="ArgumentException">throws a ArgumentException if input is to short</exception>
        /// <exception cref="ArgumentException">throws a ArgumentException if input is to long</exception>
        public static void CheckTextLength(string inputString, int minimumLength, int maximumLength = int.MaxValue)
        {
            if (string.IsNullOrEmpty(inputString) && minimumLength > 0)
                throw new ArgumentException($"{Text.ArgumentExceptionEmptyFieldNotAllowed}");
            // When minimumLength is 0, a null string passes both length checks because comparing a
            // null length yields false. When minimumLength is above 0, the check above has already
            // thrown. Example: ("", 1, 30) gives the empty-field message, and ("abc", 5) gives the
            // minimum message with 5.
            if (inputString?.Length < minimumLength) throw new ArgumentException(string.Format(Text.ArgumentExceptionMinCharacters, minimumLength));
            if (inputString?.Length > maximumLength) throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, maximumLength));
        }

        /// <summary>
        /// throws an ArgumentException if input is to small or to big
        /// </summary>
        /// <param name="input">the input value that should be checked</param>
        /// <param name="minimumValue">lower boundary value for input </param>
        /// <param name="maximumValue">upper boundary value for input</param>
        /// <exception cref="ArgumentException">InputValueMustBeGreater</exception>
        /// <exception cref="ArgumentException">throws an ArgumentException if input is too big</exception>
        private static void CheckIntValue(int input, int minimumValue, int maximumValue)
        {
            // The messages name the first value outside the range, so bounds 1..1000 report 0 and
            // 1001.
            if (input < minimumValue) throw new ArgumentException(string.Format(Text.InputValueMustBeGreater, minimumValue - 1));
            if (input > maximumValue) throw new ArgumentException(string.Format(Text.InputValueMustBeSmaller, maximumValue + 1));
        }

        /// <summary>
        /// exception gets thrown if input contains numbers
        /// </summary>
        /// <param name="input">the string that gets checked if it contains numbers</param>
        /// <exception cref="ArgumentException">InputValueMustNotContainNumbers </exception>
        private static void CheckForNumbers(string input)
        {
            // char.IsDigit also matches Unicode decimal digits of other scripts, not only 0-9.
            if(input.Any(char.IsDigit))

                throw new ArgumentException($"{Text.InputValueMustNotContainNumbers}");
            
        }
        

        /// <summary>
        /// creates a country list which contains all english country names
        /// </summary>
        /// <returns>returns a list with all country names</returns>
        private List<string> GetCountryList()
        {
            var countryList = new List<string>();

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;

                // Some specific cultures carry an LCID that RegionInfo rejects, so the name-based
                // constructor is tried for those. An exception from that second attempt is not
                // caught, and it leaves _countryList null so the next access tries again.
                try
                {
                    region = new RegionInfo(culture.LCID);
                }

                catch
                {
                    region = new RegionInfo(culture.Name);
                }

                // Several cultures map to the same region (de-CH, fr-CH and it-CH give one English
                // name), so each name is added only once.
                if (!countryList.Contains(region.EnglishName))
                    countryList.Add(region.EnglishName);
            }

            // List.Sort with the default comparer orders by the current culture, and
            // HasModifications treats element 0 of this list as the reference country.
            countryList.Sort();
            return countryList;
        }
    }
}
