using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// The units a weight can be converted into: their size in grams and their abbreviation as
    /// balances and DSM write them.
    /// </summary>
    public static class UnitMethods
    {
        private static readonly Dictionary<Unit, Tuple<string, decimal>> Units = new Dictionary<Unit, Tuple<string, decimal>>
        {
            { Unit.Gram, Tuple.Create("g", 1m) },
            { Unit.Kilogram, Tuple.Create("kg", 1000m) },
            { Unit.Ton, Tuple.Create("t", 1000000m) },
            { Unit.Milligram, Tuple.Create("mg", 0.001m) },
            { Unit.Microgram, Tuple.Create("ug", 0.000001m) },
            { Unit.Carat, Tuple.Create("ct", 0.2m) },
            { Unit.Pound, Tuple.Create("lb", 453.59237m) },
            { Unit.Ounce, Tuple.Create("oz", 28.349523125m) },
            { Unit.TroyOunce, Tuple.Create("ozt", 31.1034768m) },
            { Unit.Grain, Tuple.Create("GN", 0.06479891m) },
            { Unit.Pennyweight, Tuple.Create("dwt", 1.55517384m) },
            { Unit.Momme, Tuple.Create("mom", 3.75m) },
            { Unit.Mesghal, Tuple.Create("msg", 4.6083m) },
            { Unit.TaelHongkong, Tuple.Create("tlh", 37.429m) },
            { Unit.TaelSingapore, Tuple.Create("tls", 37.7994m) },
            { Unit.TaelTaiwan, Tuple.Create("tlt", 37.5m) },
            { Unit.Tical, Tuple.Create("tcl", 16.33m) },
            { Unit.Tola, Tuple.Create("tola", 11.6638038m) },
            { Unit.Baht, Tuple.Create("baht", 15.2m) },
        };

        /// <summary>
        /// Whether weights can be converted into the unit.
        /// </summary>
        public static bool IsSupported(this Unit unit) => Units.ContainsKey(unit);

        public static decimal GramsPerUnit(Unit unit)
        {
            Tuple<string, decimal> entry;
            if (!Units.TryGetValue(unit, out entry))
            {
                throw new UnsupportedUnitException(unit.ToString());
            }
            return entry.Item2;
        }

        /// <summary>
        /// The abbreviation of the unit, the same in every language, e.g. "mg".
        /// </summary>
        public static string LocaleInvariantAbbreviation(Unit unit)
        {
            Tuple<string, decimal> entry;
            return Units.TryGetValue(unit, out entry) ? entry.Item1 : string.Empty;
        }

        /// <summary>
        /// The unit of an abbreviation ("kg", "µg") or a unit name ("Kilogram"); throws
        /// UnsupportedUnitException for any other text.
        /// </summary>
        public static Unit ToUnit(this string unit)
        {
            var text = (unit ?? string.Empty).Trim().Replace("µ", "u");
            foreach (var entry in Units.Where(entry => string.Equals(entry.Value.Item1, text, StringComparison.OrdinalIgnoreCase)))
            {
                return entry.Key;
            }
            Unit named;
            if (Enum.TryParse(text, true, out named) && Units.ContainsKey(named))
            {
                return named;
            }
            throw new UnsupportedUnitException(unit);
        }

        /// <summary>
        /// How many more decimals a value in the unit needs than in grams, e.g. 3 for kilograms.
        /// </summary>
        internal static int DecimalShift(Unit unit) => (int)Math.Ceiling(Math.Log10((double)GramsPerUnit(unit)) - 1e-9);
    }
}
