/*
 * Holds one min-weigh method: a name, a tolerance, an expansion factor and up to three ranges,
 * each with a tare and a smallest net weight, all kept as strings in the current culture's number
 * format. Setters parse and validate input before storing it, and throw ArgumentException or
 * FormatException without changing the field. Tares must rise strictly from range to range. Each
 * range's start value is derived from the previous range's tare. The parameterized constructor and
 * UpdateValues assign fields directly and skip these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    public class MinWeighData : ObservableObject
    {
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

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string MethodName
        {
            get { return _methodName; }
            set
            {

                // Null and empty names are rejected, but a whitespace-only name passes; names over
                // 20 characters are rejected. Both checks run before the equality test.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);

                if (value.Length > 20)
                    throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxCharacters, 20));

                if (value != _methodName)
                {
                    _methodName = value;
                    RaisePropertyChanged("MethodName");
                }
            }
        }

        public string WeighingTolerance
        {
            get { return _weighingTolerance; }
            set
            {
                // Tolerance must lie between 0.01 and 100 with at most two decimal places. With a
                // "." separator, "0.5" passes and "0.005" fails the decimal-place test.
                TestDecimalValues(value, 0.01M, 100, 2);

                _weighingTolerance = value;
                RaisePropertyChanged("WeighingTolerance");
            }
        }

        public ExpansionFactor SelectedExpansionFactor
        {
            get { return _selectedExpansionFactor; }
            set
            {
                if (value != _selectedExpansionFactor)
                {
                    _selectedExpansionFactor = value;
                    RaisePropertyChanged("SelectedExpansionFactor");
                }
            }
        }

        /// <summary>
        /// Filled with every ExpansionFactor value when each instance is created; the protected
        /// setter replaces it only with a different list instance.
        /// </summary>
        private IList<ExpansionFactor> _expansionFactorList = Enum.GetValues(typeof(ExpansionFactor)).Cast<ExpansionFactor>().ToList();

        public IList<ExpansionFactor> ExpansionFactorList
        {
            get { return _expansionFactorList; }
            protected set
            {
                if (!Equals(value, _expansionFactorList))
                {
                    _expansionFactorList = value;
                    RaisePropertyChanged("ExpansionFactorList");
                }
            }
        }

        public string FromValue1
        {
            get { return _fromValue1; }
            set
            {
                _fromValue1 = value;
                RaisePropertyChanged("FromValue1");
            }
        }

        public string Tare1
        {
            get { return _tare1; }
            set
            {
                // Range is 0.000000001 up to MaxCapacity. MaxCapacity stays 0 unless set, and in
                // that case every positive tare fails the upper bound.
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);
                // The zero string compares as 0, so Tare1 must be strictly positive; a failure
                // reports CannotBeEmptyOrZero rather than the tare-order message.
                TestTareValue(value, GetZeroValue(), true);

                _tare1 = value;

                // Runs after the field is stored, so FromValue2 receives the new Tare1.
                UpdateFromValues();
                RaisePropertyChanged("Tare1");
            }
        }

        public string SmallestNetWeight1
        {
            get { return _smallestNetWeight1; }
            set
            {
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);

                _smallestNetWeight1 = value;
                RaisePropertyChanged("SmallestNetWeight1");
            }
        }
        public string FromValue2
        {
            get { return _fromValue2; }
            set
            {
                _fromValue2 = value;
                RaisePropertyChanged("FromValue2");
            }
        }

        public string Tare2
        {
            get { return _tare2; }
            set
            {
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);

                // Tare2 must be strictly greater than Tare1: with Tare1 "10", a Tare2 of "10"
                // throws MinWeighTare23Problem and "10.5" passes. A null or empty Tare1 makes the
                // parse of the reference throw first.
                TestTareValue(value, Tare1);

                _tare2 = value;
                UpdateFromValues();
                RaisePropertyChanged("Tare2");
            }
        }

        public string SmallestNetWeight2
        {
            get { return _smallestNetWeight2; }
            set
            {
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);

                _smallestNetWeight2 = value;
                RaisePropertyChanged("SmallestNetWeight2");
            }
        }

        public string FromValue3
        {
            get { return _fromValue3; }
            set
            {
                _fromValue3 = value;
                RaisePropertyChanged("FromValue3");
            }
        }

        public string Tare3
        {
            get { return _tare3; }
            set
            {
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);

                TestTareValue(value, Tare2);

                _tare3 = value;
                UpdateFromValues();
                RaisePropertyChanged("Tare3");
            }
        }

        public string SmallestNetWeight3
        {
            get { return _smallestNetWeight3; }
            set
            {
                TestDecimalValues(value, 0.000000001M, MaxCapacity, 9);

                _smallestNetWeight3 = value;
                RaisePropertyChanged("SmallestNetWeight3");

            }
        }

        public decimal MaxCapacity
        {
            get { return _maxCapacity; }
            set { _maxCapacity = value; }
        }

        public WeighingSetting WeighingSettings { get; set; }

        public bool ShowData { get { return MethodName != ""; } }

        public int RangeCount
        {
            get { return _rangeCount; }
            set
            {
                _rangeCount = value;
                RaisePropertyChanged("RangeCount");
            }
        }

        public MinWeighData()
        {

        }

        public MinWeighData(string methodName, string tare1, string smallestNetWeight1, string tare2, string smallestNetWeight2, string tare3, string smallestNetWeight3, string tolerance) : this()
        {
            // Input strings are expected with "." as the decimal mark and are rewritten to the
            // current separator. In a culture using ",", "0.0100" becomes "0,0100". A null
            // argument makes Replace throw.
            var decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            _tare1 = tare1.Replace(".", decimalSeperator);
            _smallestNetWeight1 = smallestNetWeight1.Replace(".", decimalSeperator);
            _tare2 = tare2.Replace(".", decimalSeperator);
            _smallestNetWeight2 = smallestNetWeight2.Replace(".", decimalSeperator);
            _tare3 = tare3.Replace(".", decimalSeperator);
            _smallestNetWeight3 = smallestNetWeight3.Replace(".", decimalSeperator);

            _weighingTolerance = tolerance.Replace(".", decimalSeperator);
            _methodName = methodName;
            // A zero carrying Tare1's decimal count. For a Tare1 of "1,250" in a "," culture, this
            // gives "0,000".
            _fromValue1 = GetZeroValue();

            UpdateFromValues();

            // Each tare or weight that is read must parse. Unused ranges are expected as zero
            // strings, because an empty string makes GetDecimalValue throw.
            UpdateRangeCount();
        }

        /// <summary>
        /// Copies every field from newValues without validation and without recomputing RangeCount.
        /// Notifications are raised only after all fields are assigned, so listeners never see a
        /// half-copied object. ShowData is included because it derives from MethodName.
        /// </summary>
        public void UpdateValues(MinWeighData newValues)
        {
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
            WeighingSettings = newValues.WeighingSettings;

            RaisePropertyChanged("FromValue1");
            RaisePropertyChanged("Tare1");
            RaisePropertyChanged("SmallestNetWeight1");
            RaisePropertyChanged("FromValue2");
            RaisePropertyChanged("Tare2");
            RaisePropertyChanged("SmallestNetWeight2");
            RaisePropertyChanged("FromValue3");
            RaisePropertyChanged("Tare3");
            RaisePropertyChanged("SmallestNetWeight3");

            RaisePropertyChanged("Id");
            RaisePropertyChanged("MaxCapacity");
            RaisePropertyChanged("MethodName");
            RaisePropertyChanged("WeighingTolerance");
            RaisePropertyChanged("SelectedExpansionFactor");
            RaisePropertyChanged("RangeCount");
            RaisePropertyChanged("WeighingSettings");
            RaisePropertyChanged("ShowData");
        }

        /// <summary>
        /// A range starts where the previous range's tare lies. With tares "10" and "50",
        /// FromValue2 becomes "10" and FromValue3 becomes "50". The property setters are used, so
        /// both raise PropertyChanged.
        /// </summary>
        private void UpdateFromValues()
        {
            FromValue3 = Tare2;
            FromValue2 = Tare1;
        }

        private void UpdateRangeCount()
        {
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

        /// <summary>
        /// Builds the zero string from the stored _tare1, not from a value that is about to be set.
        /// With a "." separator and a _tare1 of "12.345", the separator offset is 2, so 6 - (2 + 1)
        /// = 3 zeros follow, giving "0.000".
        /// </summary>
        private string GetZeroValue()
        {
            string decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var tare1 = _tare1 ?? string.Empty;
            var decimaloffset = tare1.IndexOf(decimalSeperator, StringComparison.Ordinal);
            var numberofdecimals = tare1.Length - (decimaloffset + decimalSeperator.Length);
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("0" + decimalSeperator);
            for (int i = 0; i < numberofdecimals; i++)
            {
                stringBuilder.Append("0");
            }
            return stringBuilder.ToString();
        }

        private void TestDecimalValues(string value, decimal minValue, decimal maxValue, int decimals)
        {
            decimal decimalValue = GetDecimalValue(value);

            // Element 3 of decimal.GetBits is the flags word, and byte 2 of its little-endian
            // bytes is the scale, meaning the count of decimal digits. Parsing keeps trailing
            // zeros, so "1.250" has scale 3 and fails a two-place limit.
            if (BitConverter.GetBytes(decimal.GetBits(decimalValue)[3])[2] > decimals)
            {
                throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, decimals));
            }
            // Checked in order: decimal places first, then the minimum, then the maximum, so one
            // input reports only the first rule it breaks.
            if (decimalValue < minValue)
                throw new ArgumentException(String.Format(Text.CannotBeEmptyOrZero, minValue));

            if (decimalValue > maxValue)
                throw new ArgumentException(String.Format(Text.InputValueMustBeSmallerOrEqual, maxValue));
        }


        /// <summary>
        /// The value must be strictly greater than the reference, so an equal value fails. isTare1
        /// only selects which message is thrown.
        /// </summary>
        private void TestTareValue(string value, string reference, bool isTare1 = false)
        {
            decimal decimalValue = GetDecimalValue(value);
            decimal decimalReference = GetDecimalValue(reference);

            if (decimalValue <= decimalReference)
            {
                if (isTare1)
                    throw new ArgumentException(Text.CannotBeEmptyOrZero);
                throw new ArgumentException(Text.MinWeighTare23Problem);
            }
        }

        /// <summary>
        /// Null or empty input throws ArgumentException; text that is not a plain decimal throws
        /// FormatException.
        /// </summary>
        public decimal GetDecimalValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(string.Format(Text.CannotBeEmptyOrZero));

            var decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var thousandSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;


            decimal decValue;

            // Group separators are refused. Where the two separators differ, any group separator
            // fails, so in en-US "1,000.5" is rejected and "1000.5" gives 1000.5. Where they are
            // the same character, more than one occurrence fails. NumberStyles.Number still
            // accepts a sign, so "-5" parses here and is rejected later by the minimum check.
            if ((decimalSeperator == thousandSeperator && value.Split(new[] { thousandSeperator }, StringSplitOptions.None).Length > 2) ||
                        (decimalSeperator != thousandSeperator && value.Contains(thousandSeperator)) || !decimal.TryParse(value,
                            NumberStyles.Number, CultureInfo.CurrentCulture, out decValue))
            {
                throw new FormatException(Text.InputValueMustBeDecimal);
            }
            return decValue;
        }

        /// <summary>
        /// Maps each expansion factor to its command token; any other enum value yields an empty
        /// string.
        /// </summary>
        public string GetSelectedExpansionFactorForCommand()
        {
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
