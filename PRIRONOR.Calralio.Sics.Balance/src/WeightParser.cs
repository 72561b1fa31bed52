/*
 * Turns the tokens of a SICS weight response into a WeightSample. Token 0 is the status: "+", "-"
 * and "I" return a sample with no weight at once. "S" marks the reading stable, and "D" lets it
 * continue as unstable. Otherwise the response needs exactly a number and a unit. The number is
 * parsed with the invariant culture and its decimal places are counted from the text. It is then
 * converted to grams, with the decimal places shifted to match.
 */
using System;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public static class WeightParser
	{
		public static WeightSample Parse(Response response)
		{
			// Sample return messages for the SI command, no weighing = "S OL g", tare = "S 0 g", weight = "S 49.3996 g"
			if (response.Data.Count < 1)
			{
				// Invalid result
				throw new ResponseParsingException();
			}

			bool stable = false;
			bool overload = false;
			bool underload = false;
			bool noWeight = false;
			switch (response.Data[0])
			{
				case "S":
					stable = true;
					break;
				case "+":
					overload = true;
					break;
				case "-":
					underload = true;
					break;
				case "I":
					noWeight = true;
					break;
				case "D":
					break;
				default:
					throw new ResponseParsingException("Unknown response status " + response.Data[0]);
			}

			if (underload)
				return new WeightSample(null, LoadRange.UnderLoad, false, Unit.Default);

			if (overload)
				return new WeightSample(null, LoadRange.OverLoad, false, Unit.Default);

			if (noWeight)
				return new WeightSample(null, LoadRange.NoWeighingAvailable, false, Unit.Default);

			// The count is checked only after the status, so overload, underload and no-weight
			// replies need just the status token.
			if (response.Data.Count != 3)
			{
				// Invalid result
				throw new ResponseParsingException();
			}

			// data[1] - weight
			// data[2] - unit
			decimal value;
			if (!decimal.TryParse(response.Data[1], NumberStyles.Number, CultureInfo.InvariantCulture, out value))
			{
				// Can't parse result
				throw new ResponseParsingException();
			}

			// Count digits after separator
			int sepIndex = response.Data[1].IndexOf(".", StringComparison.InvariantCulture);
			int displayDecimalPlaces = 0;
			if (sepIndex >= 0)
			{
				// For "49.3996", sepIndex is 2 and the length is 7, giving 7 - 3 = 4 places. A
				// value with no "." gets 0 places.
				displayDecimalPlaces = response.Data[1].Length - (sepIndex + 1);
			}

			decimal weightValue = 0;
			int weightDecimalPlaces = 0;

			// Determine unit
			Unit weightUnit;
			switch (response.Data[2])
			{
				case "g":
					weightUnit = Unit.g;
					break;
				case "kg":
					weightUnit = Unit.kg;
					break;
				case "t":
					weightUnit = Unit.t;
					break;
				case "mg":
					weightUnit = Unit.mg;
					break;
				case "µg":
				case "ug":
					weightUnit = Unit.ug;
					break;
				case "ct":
					weightUnit = Unit.ct;
					break;
				default:
					weightUnit = Unit.None;
					break;
			}

			// An unrecognised unit token gives a sample with no weight, but it keeps the stable
			// flag.
			if (weightUnit == Unit.None)
			{
				return new WeightSample(null, LoadRange.InLoadRange, stable, weightUnit);
			}

			switch (weightUnit)
			{
				case Unit.g:
					weightValue = value;
					weightDecimalPlaces = displayDecimalPlaces;
					weightUnit = Unit.g;
					break;

				case Unit.kg:
					// For "1.234 kg", the gram value is 1234 with 3 - 3 = 0 decimal places. The
					// places can become negative, e.g. -3 for "5 kg".
					weightValue = value * 1000; // decimal 1000
					weightDecimalPlaces = displayDecimalPlaces - 3;
					weightUnit = Unit.kg;
					break;

				case Unit.t:
					weightValue = value * 1000000; // decimal 1000000
					weightDecimalPlaces = displayDecimalPlaces - 6;
					weightUnit = Unit.t;
					break;

				case Unit.mg:
					// For "12.5 mg", the gram value is 0.0125 with 1 + 3 = 4 decimal places.
					weightValue = value / 1000; // decimal 1000
					weightDecimalPlaces = displayDecimalPlaces + 3;
					weightUnit = Unit.mg;
					break;

				case Unit.ug:
					weightValue = value / 1000000; // decimal 1000000
					weightDecimalPlaces = displayDecimalPlaces + 6;
					weightUnit = Unit.ug;
					break;

				case Unit.ct:
					// One carat is 0.2 g, so "2.5 ct" becomes 0.5 g. The place count is kept
					// unchanged.
					weightValue = value / 5; // decimal 5
					weightDecimalPlaces = displayDecimalPlaces;
					weightUnit = Unit.ct;
					break;
			}

			// The Weight holds both the gram value with its places and the value exactly as
			// displayed with its places.
			var weight = new Weight(weightValue, weightDecimalPlaces, value, displayDecimalPlaces);

			// The unit passed here is the unit read from the response, not grams.
			return new WeightSample(weight, LoadRange.InLoadRange, stable, weightUnit);
		}
	}
}
