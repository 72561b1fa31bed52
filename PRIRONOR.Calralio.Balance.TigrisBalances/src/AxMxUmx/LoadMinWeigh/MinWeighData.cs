/*
 * Holds one min-weigh method: a name, a tolerance, an expansion factor and up to three weighing
 * ranges, each with a tare and a smallest net weight kept as culture-formatted strings. Setters
 * validate input with GetDecimalValue and TestDecimalValues and throw ArgumentException or
 * FormatException before storing, so a rejected value leaves the old one in place. Tares must rise
 * from range to range. The start of each range follows the previous tare through UpdateFromValues.
 * The parameterised constructor and UpdateValues write fields directly without these checks, and
 * UpdateValues also ends the silent skipping of empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PRIRONOR.Calralio.Balance.Weighing;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
    public class MinWeighData : ObservableObject
    {
        #region ExpansionFactorList
        /// <summary>
        /// The expansion factors on offer are all values of the enum;
        /// GetSelectedExpansionFactorForCommand maps the chosen one to a command token.
        /// </summary>
        private IList<ExpansionFactor> _expansionFactorList = Enum.GetValues(typeof(ExpansionFactor)).Cast<ExpansionFactor>().ToList();
        #endregion

        //Used to keep "" from the GUI.
        private bool IgnoreIfNullOrEmpty = true;

        /// <summary>
        /// Upper bound for every tare and smallest net weight, and it raises no change event. While
        /// it is 0, every such value is rejected, because the lower bound of 0.000000001 then
        /// exceeds it.
        /// </summary>
        private decimal _maxCapacity;
        private int _id;
        private string _methodName;
        private string _weighingTolerance;
        private ExpansionFactor _selectedExpansionFactor;
        private int _rangeCount;
        private string _tare1;
        private string _smallestNetWeight1;
        private string _fromValue1;
        private string _tare2;
        private string _smallestNetWeight2;
        private string _fromValue2;
        private string _tare3;
        private string _smallestNetWeight3;
        private string _fromValue3;

        /// <summary>
        /// Id raises no event when set; UpdateValues announces it together with MaxCapacity.
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string MethodName
        {
            get
            {
                return _methodName;
            }
            set
            {
                // A null or empty name throws, and so does any name longer than 20 characters,
                // such as one of 21. An equal name raises no event.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
                }
                if (value.Length > 20)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 20));
                }
                if (value != _methodName)
                {
                    _methodName = value;
                    RaisePropertyChanged("MethodName");
                }
            }
        }

        public string WeighingTolerance
        {
            get
            {
                return _weighingTolerance;
            }
            set
            {
                // Before the first UpdateValues, empty input is dropped silently and the old value
                // stays. Afterwards it reaches GetDecimalValue and throws ArgumentException.
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                // The tolerance must parse, have at most one decimal place and lie between 0.01
                // and 100. For example 0.5 passes, 0.25 fails on decimal places and 150 fails on
                // the maximum.
                TestDecimalValues(value, 0.01M, 100M, 1);
                _weighingTolerance = value;
                RaisePropertyChanged("WeighingTolerance");
            }
        }

        public ExpansionFactor SelectedExpansionFactor
        {
            get
            {
                return _selectedExpansionFactor;
            }
            set
            {
                // Assigning the current factor raises no event.
                if (value != _selectedExpansionFactor)
                {
                    _selectedExpansionFactor = value;
                    RaisePropertyChanged("SelectedExpansionFactor");
                }
            }
        }

        public IList<ExpansionFactor> ExpansionFactorList
        {
            get { return _expansionFactorList; }
            protected set
            {
                // Only an equal list is skipped; unlike the option lists in the settings class,
                // null is stored here.
                if (!Equals(value, _expansionFactorList))
                {
                    _expansionFactorList = value;
                    RaisePropertyChanged("ExpansionFactorList");
                }
            }
        }

        /// <summary>
        /// FromValue setters do no validation. FromValue2 and FromValue3 are written from the tares
        /// by UpdateFromValues, and the constructor sets FromValue1 to the zero string from
        /// GetZeroValue.
        /// </summary>
        public string FromValue1
        {
            get
            {
                return _fromValue1;
            }

            set
            {
                _fromValue1 = value;
                RaisePropertyChanged("FromValue1");
            }
        }

        public string Tare1
        {
            get
            {
                return _tare1;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                // Tare1 must lie between 0.000000001 and MaxCapacity with at most one decimal
                // place, and must be above zero. GetZeroValue here formats zero from the
                // previously stored Tare1, not from the new value.
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                TestTareValue(value, GetZeroValue(), true);

                // The field is stored before UpdateFromValues so that FromValue2 picks up the new
                // tare.
                _tare1 = value;
                UpdateFromValues();
                RaisePropertyChanged("Tare1");
            }
        }

        public string SmallestNetWeight1
        {
            get
            {
                return _smallestNetWeight1;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                // Smallest net weights get the same range and decimal checks as tares, but are not
                // compared with other ranges.
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                _smallestNetWeight1 = value;
                RaisePropertyChanged("SmallestNetWeight1");
            }
        }

        public string FromValue2
        {
            get
            {
                return _fromValue2;
            }

            set
            {
                _fromValue2 = value;
                RaisePropertyChanged("FromValue2");
            }
        }

        public string Tare2
        {
            get
            {
                return _tare2;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                // Tare2 must be greater than Tare1, and an empty Tare1 makes GetDecimalValue
                // throw, so Tare1 has to be set first. For example, with Tare1 at 2.5, a Tare2 of
                // 2.5 throws and 2.6 passes.
                TestTareValue(value, Tare1);

                _tare2 = value;
                // Refreshes FromValue3 from the new Tare2.
                UpdateFromValues();
                RaisePropertyChanged("Tare2");
            }
        }

        public string SmallestNetWeight2
        {
            get
            {
                return _smallestNetWeight2;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                _smallestNetWeight2 = value;
                RaisePropertyChanged("SmallestNetWeight2");
            }
        }

        public string FromValue3
        {
            get
            {
                return _fromValue3;
            }

            set
            {
                _fromValue3 = value;
                RaisePropertyChanged("FromValue3");
            }
        }

        public string Tare3
        {
            get
            {
                return _tare3;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                // Tare3 must be greater than Tare2, checked the same way as Tare2 against Tare1.
                TestTareValue(value, Tare2);

                _tare3 = value;
                UpdateFromValues();
                RaisePropertyChanged("Tare3");
            }
        }

        public string SmallestNetWeight3
        {
            get
            {
                return _smallestNetWeight3;
            }

            set
            {
                if (string.IsNullOrEmpty(value) && IgnoreIfNullOrEmpty)
                {
                    return;
                }

                TestDecimalValues(value, 0.000000001M, MaxCapacity, 1);
                _smallestNetWeight3 = value;
                RaisePropertyChanged("SmallestNetWeight3");
            }
        }

        public decimal MaxCapacity
        {
            get
            {
                return _maxCapacity;
            }
            set
            {
                _maxCapacity = value;
            }
        }

        public WeighingSetting WeighingSettings { get; set; }

        public bool ShowData
        {
            // True for any name other than the empty string; only UpdateValues raises its change
            // event.
            get { return MethodName != ""; }
        }

        public int RangeCount
        {
            get { return _rangeCount; }
            set
            {
                // Raises the event on every assignment, including when the count is unchanged.
                _rangeCount = value;
                RaisePropertyChanged("RangeCount");
            }
        }

        public MinWeighData()
        {
        }

        public MinWeighData(string methodName, string tare1, string smallestNetWeight1,
            string tare2, string smallestNetWeight2,
            string tare3, string smallestNetWeight3, string tolerance)
            : this()
        {
            //replace separator to have a correct current decimal separator
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Every string argument must be non-null, because Replace is called on each one. Only
            // the full stop is replaced, so "1.5" becomes "1,5" under a culture whose decimal
            // separator is a comma.
            _tare1 = tare1.Replace(".", separator);
            _smallestNetWeight1 = smallestNetWeight1.Replace(".", separator);
            _tare2 = tare2.Replace(".", separator);
            _smallestNetWeight2 = smallestNetWeight2.Replace(".", separator);
            _tare3 = tare3.Replace(".", separator);
            _smallestNetWeight3 = smallestNetWeight3.Replace(".", separator);
            _weighingTolerance = tolerance.Replace(".", separator);
            _methodName = methodName;
            // The fields are set before these calls because GetZeroValue reads _tare1, and
            // UpdateFromValues copies Tare1 and Tare2 through the FromValue setters, which raise
            // their events.
            _fromValue1 = GetZeroValue();
            UpdateFromValues();
            // UpdateRangeCount parses the third range and then the second, so every string it
            // reaches must be a non-empty decimal or it throws.
            UpdateRangeCount();
        }

        /// <summary>
        /// Writes fields directly, bypassing every setter check. Change events are raised for the
        /// copied properties afterwards.
        /// </summary>
        public void UpdateValues(MinWeighData newValues)
        {
            // Reads the source through its getters; the expansion factor list is not copied.
            _fromValue1 = newValues.FromValue1;
            _tare1 = newValues.Tare1;
            _smallestNetWeight1 = newValues.SmallestNetWeight1;

            _fromValue2 = newValues.FromValue2;
            _tare2 = newValues.Tare2;
            _smallestNetWeight2 = newValues.SmallestNetWeight2;

            _fromValue3 = newValues.FromValue3;
            _tare3 = newValues.Tare3;
            _smallestNetWeight3 = newValues.SmallestNetWeight3;

            _id = newValues.Id;
            _maxCapacity = newValues.MaxCapacity;
            _methodName = newValues.MethodName;
            _weighingTolerance = newValues.WeighingTolerance;
            _selectedExpansionFactor = newValues.SelectedExpansionFactor;
            _rangeCount = newValues.RangeCount;
            // WeighingSettings is assigned as a reference, so both objects then share the same
            // settings object.
            WeighingSettings = newValues.WeighingSettings;

            RaisePropertyChanged("Id");
            RaisePropertyChanged("FromValue1");
            RaisePropertyChanged("Tare1");
            RaisePropertyChanged("SmallestNetWeight1");
            RaisePropertyChanged("FromValue2");
            RaisePropertyChanged("Tare2");
            RaisePropertyChanged("SmallestNetWeight2");
            RaisePropertyChanged("FromValue3");
            RaisePropertyChanged("Tare3");
            RaisePropertyChanged("SmallestNetWeight3");
            RaisePropertyChanged("MaxCapacity");
            RaisePropertyChanged("MethodName");
            RaisePropertyChanged("WeighingTolerance");
            RaisePropertyChanged("SelectedExpansionFactor");
            RaisePropertyChanged("RangeCount");
            RaisePropertyChanged("WeighingSettings");
            RaisePropertyChanged("ShowData");
            // From here on the setters no longer skip empty input, so emptying a field throws
            // instead of keeping its value.
            IgnoreIfNullOrEmpty = false;
        }

        private void UpdateFromValues()
        {
            // Each range starts where the previous range's tare ends: FromValue2 is Tare1 and
            // FromValue3 is Tare2, both set through setters that raise events.
            FromValue3 = Tare2;
            FromValue2 = Tare1;
        }

        private void UpdateRangeCount()
        {
            // The result is the highest range with a positive tare or smallest net weight. For
            // example, Tare3 and SmallestNetWeight3 of 0 with a Tare2 of 5 gives 2. Because ||
            // short-circuits, the net weight is parsed only when the tare is not positive.
            if (GetDecimalValue(Tare3) > 0 || GetDecimalValue(SmallestNetWeight3) > 0)
            {
                RangeCount = 3;
            }
            else if (GetDecimalValue(Tare2) > 0 || GetDecimalValue(SmallestNetWeight2) > 0)
            {
                RangeCount = 2;
            }
            else
            {
                RangeCount = 1;
            }
        }

        //FromValue1 is alway 0. The amount of decimal places depend on the tare1 value.
        private string GetZeroValue()
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Counts the characters after the separator in the stored Tare1 and returns zero with
            // that many decimal places. With separator "," and Tare1 "12,50", pos is 2 and count
            // is 5 - 3 = 2, so the result is "0,00".
            var tare1 = _tare1 ?? string.Empty;
            int pos = tare1.IndexOf(separator, StringComparison.Ordinal);
            int count = tare1.Length - (pos + separator.Length);

            StringBuilder sb = new StringBuilder();
            sb.Append("0" + separator);
            for (int i = 0; i < count; i++)
            {
                sb.Append("0");
            }
            return sb.ToString();
        }

        private void TestDecimalValues(string value, decimal minValue, decimal maxValue,
            int decimals)
        {
            decimal testValue = GetDecimalValue(value);

            // The fourth element of decimal.GetBits is the flags word, and its third byte holds
            // the scale, the number of stored digits after the point. Trailing zeros count, so 1.5
            // has scale 1 and 1.50 has scale 2.
            if (BitConverter.GetBytes(decimal.GetBits(testValue)[3])[2] > decimals)
            {
                throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, decimals));
            }
            // The checks run in this order: decimal places, then minimum, then maximum; the first
            // failure throws.
            if (testValue < minValue)
            {
                throw new ArgumentException(string.Format(Text.CannotBeEmptyOrZero, minValue));
            }
            if (testValue > maxValue)
            {
                throw new ArgumentException(string.Format(Text.InputValueMustBeSmallerOrEqual, maxValue));
            }
        }

        private void TestTareValue(string value, string reference, bool isTare1 = false)
        {
            decimal testValue = GetDecimalValue(value);
            decimal testReference = GetDecimalValue(reference);

            // A value equal to the reference is rejected too; isTare1 only chooses the message.
            if (testValue <= testReference)
            {
                if (isTare1)
                {
                    throw new ArgumentException(Text.CannotBeEmptyOrZero);
                }
                else
                {
                    throw new ArgumentException(Text.MinWeighTare23Problem);
                }
            }
        }

        public decimal GetDecimalValue(string value)
        {
            // Empty or null input throws ArgumentException, while malformed input throws
            // FormatException below.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format(Text.CannotBeEmptyOrZero));
            }

            string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            decimal decValue;
            // Group separators are refused before TryParse. Where the culture uses the same
            // character for both separators, more than one occurrence fails; otherwise any group
            // separator fails. For example, in en-US "1,000.5" is rejected and "1000.5" gives
            // 1000.5.
            if ((groupSeparator == decimalSeparator && value.Split(new[] { decimalSeparator }, StringSplitOptions.None).Length > 2)
                || (groupSeparator != decimalSeparator && value.Contains(groupSeparator))
                || !decimal.TryParse(value, System.Globalization.NumberStyles.Number, CultureInfo.CurrentCulture, out decValue))
            {
                throw new FormatException(Text.InputValueMustBeDecimal);
            }
            return decValue;
        }

        public string GetSelectedExpansionFactorForCommand()
        {
            // Factors without a case here map to the empty string.
            switch (SelectedExpansionFactor)
            {
                case ExpansionFactor.OneS:
                    return "1sd";
                case ExpansionFactor.TwoS:
                    return "2sd";
                case ExpansionFactor.ThreeS:
                    return "3sd";
                default:
                    return "";
            }
        }
    }
}
