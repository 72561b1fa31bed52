using System;
using System.Globalization;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// A weight: its value in grams with the number of decimals it was read or entered with (a
    /// balance with a readability of 0.1 mg gives 4 decimals in grams), the unit it came in and,
    /// for a weight read from a balance, the value the balance displayed.
    /// </summary>
    public class Weight : IComparable<Weight>, IComparable, IEquatable<Weight>
    {
        public static readonly Weight Zero = new Weight(0m, 0);

        /// <summary>
        /// The resolutions a weight can be entered with, as the number of its decimals in grams.
        /// </summary>
        public enum Resolution
        {
            HighResolution = 9
        }

        private readonly decimal _gram;
        private readonly decimal? _originalValue;

        /// <summary>
        /// A weight in grams; the decimals are those the value is written with.
        /// </summary>
        public Weight(decimal gram)
            : this(gram, ScaleOf(gram))
        {
        }

        public Weight(decimal gram, int decimals)
        {
            _gram = gram;
            Decimals = decimals;
            Unit = Unit.Gram;
        }

        /// <summary>
        /// A weight given in a unit, e.g. 1.5 kg; its decimals in grams follow from the decimals
        /// of the value.
        /// </summary>
        public Weight(decimal value, Unit unit)
        {
            _gram = value * UnitMethods.GramsPerUnit(unit);
            Decimals = ScaleOf(value) - UnitMethods.DecimalShift(unit);
            Unit = unit;
        }

        /// <summary>
        /// A weight read from a balance: the value in grams with its decimals, and the value and
        /// decimals the balance displayed.
        /// </summary>
        public Weight(decimal gram, int decimals, decimal originalValue, int originalDecimals)
            : this(gram, decimals)
        {
            _originalValue = originalValue;
            OriginalDecimals = originalDecimals;
        }

        public decimal Gram => _gram;

        public decimal Kilogram => _gram / 1000m;

        public decimal Milligram => _gram * 1000m;

        public decimal Microgram => _gram * 1000000m;

        /// <summary>
        /// The decimals of the value in grams; negative for a weight coarser than a gram.
        /// </summary>
        public int Decimals { get; }

        public Unit Unit { get; }

        /// <summary>
        /// The value in the unit the weight came in.
        /// </summary>
        public decimal Value => InUnit(Unit);

        /// <summary>
        /// The value the balance displayed, or the value in the weight's unit.
        /// </summary>
        public decimal OriginalValue => _originalValue ?? Value;

        public int OriginalDecimals { get; }

        /// <summary>
        /// The value in grams rounded to the weight's decimals.
        /// </summary>
        public decimal RoundedValue => RoundTo(_gram, Decimals);

        public decimal InUnit(Unit unit) => _gram / UnitMethods.GramsPerUnit(unit);

        public Weight Abs() => new Weight(Math.Abs(_gram), Decimals);

        /// <summary>
        /// Whether the weight lies within the tolerance around the center, both ends included.
        /// </summary>
        public bool IsInRange(Weight center, Weight tolerance) => Math.Abs(_gram - center._gram) <= Math.Abs(tolerance._gram);

        /// <summary>
        /// The number of decimals a value in the unit needs to show a weight of the given
        /// decimals in grams, e.g. 4 decimals in grams are 7 in kilograms and 1 in milligrams.
        /// </summary>
        public static int DecimalsInUnit(int gramDecimals, Unit unit) => Math.Max(0, gramDecimals + UnitMethods.DecimalShift(unit));

        /// <summary>
        /// The value in the unit, rounded to the weight's decimals in that unit when
        /// useDecimals is set.
        /// </summary>
        public string ToString(Unit unit, bool useDecimals)
        {
            var value = InUnit(unit);
            return useDecimals
                ? RoundTo(value, DecimalsInUnit(Decimals, unit)).ToString("F" + DecimalsInUnit(Decimals, unit), CultureInfo.CurrentCulture)
                : value.ToString(CultureInfo.CurrentCulture);
        }

        public string ToString(Unit unit) => ToString(unit, true);

        /// <summary>
        /// The value in the unit, followed after a space by the unit's abbreviation when addSpace is set.
        /// </summary>
        public string ToString(Unit unit, bool useDecimals = true, bool addSpace = true)
        {
            return addSpace ? ToString(unit, useDecimals) + " " + unit.LocaleInvariantAbbreviation() : ToString(unit, useDecimals);
        }

        public override string ToString() => ToString(Unit, true) + " " + Unit.LocaleInvariantAbbreviation();

        /// <summary>
        /// Reads a weight written as a value followed by an optional unit, e.g. "100.0012 g";
        /// without a unit the value is in grams.
        /// </summary>
        public static Weight FromString(string text, IFormatProvider formatProvider = null)
        {
            var parts = (text ?? throw new ArgumentNullException(nameof(text))).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Length > 2)
            {
                throw new FormatException(text);
            }
            return FromString(parts[0], parts.Length == 2 ? parts[1].ToUnit() : Unit.Gram, formatProvider);
        }

        /// <summary>
        /// Reads a value in the given unit.
        /// </summary>
        public static Weight FromString(string text, Unit unit, IFormatProvider formatProvider = null)
        {
            var value = decimal.Parse(text.Trim(), NumberStyles.Float, formatProvider ?? CultureInfo.CurrentCulture);
            return new Weight(value, unit);
        }

        public int CompareTo(Weight other) => other == null ? 1 : _gram.CompareTo(other._gram);

        public int CompareTo(object obj) => CompareTo(obj as Weight);

        public bool Equals(Weight other) => !ReferenceEquals(other, null) && _gram == other._gram;

        public override bool Equals(object obj) => Equals(obj as Weight);

        public override int GetHashCode() => _gram.GetHashCode();

        public static Weight operator +(Weight a, Weight b) => new Weight(a._gram + b._gram, Math.Max(a.Decimals, b.Decimals));

        public static Weight operator -(Weight a, Weight b) => new Weight(a._gram - b._gram, Math.Max(a.Decimals, b.Decimals));

        public static Weight operator -(Weight a) => new Weight(-a._gram, a.Decimals);

        public static Weight operator *(Weight a, decimal factor) => new Weight(a._gram * factor, a.Decimals);

        public static Weight operator *(decimal factor, Weight a) => a * factor;

        public static Weight operator /(Weight a, decimal divisor) => new Weight(a._gram / divisor, a.Decimals);

        public static decimal operator /(Weight a, Weight b) => a._gram / b._gram;

        public static bool operator ==(Weight a, Weight b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(Weight a, Weight b) => !(a == b);

        public static bool operator <(Weight a, Weight b) => a._gram < b._gram;

        public static bool operator >(Weight a, Weight b) => a._gram > b._gram;

        public static bool operator <=(Weight a, Weight b) => a._gram <= b._gram;

        public static bool operator >=(Weight a, Weight b) => a._gram >= b._gram;

        private static int ScaleOf(decimal value) => (decimal.GetBits(value)[3] >> 16) & 0xFF;

        private static decimal RoundTo(decimal value, int decimals)
        {
            if (decimals >= 0)
            {
                return Math.Round(value, Math.Min(decimals, 28), MidpointRounding.AwayFromZero);
            }
            var step = (decimal)Math.Pow(10, -decimals);
            return Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
        }
    }

    /// <summary>
    /// Statistics over series of weights, and the abbreviation of a unit.
    /// </summary>
    public static class WeighingExtensions
    {
        public static string LocaleInvariantAbbreviation(this Unit unit) => UnitMethods.LocaleInvariantAbbreviation(unit);

        /// <summary>
        /// The mean of the weights, with the largest of their decimals; null for no weights.
        /// </summary>
        public static Weight Average(this System.Collections.Generic.IEnumerable<Weight> weights)
        {
            var list = weights.Where(w => w != null).ToList();
            return list.Count == 0 ? null : new Weight(list.Average(w => w.Gram), list.Max(w => w.Decimals));
        }

        /// <summary>
        /// The sample standard deviation of the weights; null for fewer than two weights.
        /// </summary>
        public static Weight StandardDeviation(this System.Collections.Generic.IEnumerable<Weight> weights)
        {
            var list = weights.Where(w => w != null).ToList();
            if (list.Count < 2)
            {
                return null;
            }
            var mean = list.Average(w => w.Gram);
            var variance = list.Sum(w => (w.Gram - mean) * (w.Gram - mean)) / (list.Count - 1);
            return new Weight((decimal)Math.Sqrt((double)variance), list.Max(w => w.Decimals));
        }
    }
}
