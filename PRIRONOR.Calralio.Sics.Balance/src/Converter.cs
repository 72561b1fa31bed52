using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
	/// <summary>
	///     This class serves as an converter for the sics commands and internal data structures.
	/// </summary>
	public static class Converter
	{
		/// <summary>
		///     Gets <see cref="CalibrationType" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="CalibrationType" />.</param>
		/// <returns>The <see cref="CalibrationType" /> instance associated with the id.</returns>
		public static CalibrationType CalibrationTypeFromId(int id)
		{
			// Calibration codes start at 1, not 0 as the other tables do; 0 is rejected.
			switch (id)
			{
				case 1: return CalibrationType.External;
				case 2: return CalibrationType.Internal;
				case 3: return CalibrationType.Adjustment;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="CalibrationType" /> instance.
		/// </summary>
		/// <param name="calibrationType">The <see cref="CalibrationType" />.</param>
		/// <returns>The id for the passed <see cref="CalibrationType" />.</returns>
		public static int IdFromCalibrationType(CalibrationType calibrationType)
		{
			// Each IdFrom method must return the same code that the matching FromId method
			// accepts, so a setting survives the round trip to the device and back.
			switch (calibrationType)
			{
				case CalibrationType.External: return 1;
				case CalibrationType.Internal: return 2;
				case CalibrationType.Adjustment: return 3;

				// Throws for any value not listed, including a value cast from an out-of-range
				// integer.
				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets <see cref="WeighingMode" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="WeighingMode" />.</param>
		/// <returns>The <see cref="WeighingMode" /> instance associated with the id.</returns>
		public static WeighingMode WeighingModeFromId(int id)
		{
			// Codes 0 to 4 are accepted; any other code throws ArgumentOutOfRangeException.
			switch (id)
			{
				case 0: return WeighingMode.AlibiMemory;
				case 1: return WeighingMode.FastDosing;
				case 2: return WeighingMode.Dosing;
				case 3: return WeighingMode.Analytical;
				case 4: return WeighingMode.Optimum;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="WeighingMode" /> instance.
		/// </summary>
		/// <param name="weighingMode">The <see cref="WeighingMode" />.</param>
		/// <returns>The id for the passed <see cref="WeighingMode" />.</returns>
		public static int IdFromWeighingMode(WeighingMode weighingMode)
		{
			switch (weighingMode)
			{
				case WeighingMode.AlibiMemory: return 0;
				case WeighingMode.FastDosing: return 1;
				case WeighingMode.Dosing: return 2;
				case WeighingMode.Analytical: return 3;
				case WeighingMode.Optimum: return 4;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets <see cref="EnvironmentMode" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="EnvironmentMode" />.</param>
		/// <returns>The <see cref="EnvironmentMode" /> instance associated with the id.</returns>
		public static EnvironmentMode EnvironmentalConditionFromId(int id)
		{
			// Codes 0 to 5 run in order from VeryGood to Extreme.
			switch (id)
			{
				case 0: return EnvironmentMode.VeryGood;
				case 1: return EnvironmentMode.Good;
				case 2: return EnvironmentMode.Medium;
				case 3: return EnvironmentMode.Bad;
				case 4: return EnvironmentMode.VeryBad;
				case 5: return EnvironmentMode.Extreme;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="EnvironmentMode" /> instance.
		/// </summary>
		/// <param name="environmentMode">The <see cref="EnvironmentMode" />.</param>
		/// <returns>The id for the passed <see cref="EnvironmentMode" />.</returns>
		public static int IdFromEnvironmentalCondition(EnvironmentMode environmentMode)
		{
			switch (environmentMode)
			{
				case EnvironmentMode.VeryGood: return 0;
				case EnvironmentMode.Good: return 1;
				case EnvironmentMode.Medium: return 2;
				case EnvironmentMode.Bad: return 3;
				case EnvironmentMode.VeryBad: return 4;
				case EnvironmentMode.Extreme: return 5;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets <see cref="ValueRelease" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="ValueRelease" />.</param>
		/// <returns>The <see cref="ValueRelease" /> instance associated with the id.</returns>
		public static ValueRelease WeighingValueReleaseFromId(int id)
		{
			// Codes 0 to 4 are accepted. The order here is not the order of the names, so keep
			// both directions in step.
			switch (id)
			{
				case 0: return ValueRelease.Dynamic;
				case 1: return ValueRelease.Normal;
				case 2: return ValueRelease.Special;
				case 3: return ValueRelease.Static;
				case 4: return ValueRelease.Fine;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="ValueRelease" /> instance.
		/// </summary>
		/// <param name="valueRelease">The <see cref="ValueRelease" />.</param>
		/// <returns>The id for the passed <see cref="ValueRelease" />.</returns>
		public static int IdFromWeighingValueRelease(ValueRelease valueRelease)
		{
			switch (valueRelease)
			{
				case ValueRelease.Dynamic: return 0;
				case ValueRelease.Normal: return 1;
				case ValueRelease.Special: return 2;
				case ValueRelease.Static: return 3;
				case ValueRelease.Fine: return 4;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets <see cref="AutoZero" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="AutoZero" />.</param>
		/// <returns>The <see cref="AutoZero" /> instance associated with the id.</returns>
		public static AutoZero AutoZeroStateFromId(int id)
		{
			switch (id)
			{
				// On is code 0 and Off is code 1, the reverse of the usual boolean encoding; keep
				// IdFromAutoZeroState in step with this.
				case 0: return AutoZero.On;
				case 1: return AutoZero.Off;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="AutoZero" /> instance.
		/// </summary>
		/// <param name="autoZero">The <see cref="AutoZero" />.</param>
		/// <returns>The id for the passed <see cref="AutoZero" />.</returns>
		public static int IdFromAutoZeroState(AutoZero autoZero)
		{
			switch (autoZero)
			{
				case AutoZero.On: return 0;
				case AutoZero.Off: return 1;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets <see cref="Readability" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="Readability" />.</param>
		/// <returns>The <see cref="Readability" /> instance associated with the id.</returns>
		public static Readability ReadabilityFromId(int id)
		{
			// Codes 0 to 9 are accepted; Custom is code 9.
			switch (id)
			{
				case 0: return Readability.OneTenThousandth;
				case 1: return Readability.OneHundredThousandth;
				case 2: return Readability.Exactly;
				case 3: return Readability.Analytical;
				case 4: return Readability.R20D;
				case 5: return Readability.Semimikro;
				case 6: return Readability.Super;
				case 7: return Readability.Wide;
				case 8: return Readability.Counting;
				case 9: return Readability.Custom;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="Readability" /> instance.
		/// </summary>
		/// <param name="readability">The <see cref="Readability" />.</param>
		/// <returns>The id for the passed <see cref="Readability" />.</returns>
		public static int IdFromReadability(Readability readability)
		{
			switch (readability)
			{
				case Readability.OneTenThousandth: return 0;
				case Readability.OneHundredThousandth: return 1;
				case Readability.Exactly: return 2;
				case Readability.Analytical: return 3;
				case Readability.R20D: return 4;
				case Readability.Semimikro: return 5;
				case Readability.Super: return 6;
				case Readability.Wide: return 7;
				case Readability.Counting: return 8;
				case Readability.Custom: return 9;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Decodes a unit mask where bit n set means unit code n is enabled. Example: 0x0000000B
		/// (bits 0, 1 and 3) yields Milligram, Gram and Kilogram, in that order, because bits are
		/// scanned from 0 upward. A zero mask yields an empty list.
		/// </summary>
		public static IEnumerable<Unit> UnitsFromBitset(uint bitset)
		{
			// The result is built completely before returning, so an unknown bit throws on the
			// call itself rather than partway through enumeration.
			var units = new List<Unit>();
			for (var i = 0; i < 32; i++)
			{
				// Shifting right by i and taking the remainder modulo 2 tests bit i of the
				// unsigned value; with a uint the shift never drags in a sign bit, so bit 31 reads
				// correctly.
				if ((bitset >> i) % 2 == 1)
				{
					switch (i)
					{
						case 0:
							units.Add(Unit.Milligram);
							break;
						case 1:
							units.Add(Unit.Gram);
							break;
						case 2:
							units.Add(Unit.Decagram);
							break;
						case 3:
							units.Add(Unit.Kilogram);
							break;
						case 4:
							units.Add(Unit.Carat);
							break;
						case 5:
							units.Add(Unit.Pound);
							break;
						case 6:
							units.Add(Unit.OunceTroy);
							break;
						case 7:
							units.Add(Unit.Ounce);
							break;
						case 8:
							units.Add(Unit.Pennyweight);
							break;
						case 9:
							units.Add(Unit.Grain);
							break;
						case 10:
							units.Add(Unit.Baht);
							break;
						case 11:
							units.Add(Unit.Tael);
							break;
						case 12:
							units.Add(Unit.Mesghal);
							break;
						case 13:
							units.Add(Unit.Tical);
							break;
						case 14:
							units.Add(Unit.Tola);
							break;
						case 15:
							units.Add(Unit.Momme);
							break;
						case 16:
							units.Add(Unit.Percent);
							break;
						case 17:
							units.Add(Unit.PercentNtep);
							break;
						case 18:
							units.Add(Unit.Concentration);
							break;
						case 19:
							units.Add(Unit.Counts);
							break;
						case 20:
							units.Add(Unit.Promille);
							break;
						// Bits 25 to 31 exist only in the mask form; UnitFromId and IdFromUnit
						// stop at code 20 and reject these units.
						case 25:
							units.Add(Unit.Milner);
							break;
						case 26:
							units.Add(Unit.PennyweightNtep);
							break;
						case 27:
							units.Add(Unit.User1);
							break;
						case 28:
							units.Add(Unit.User2);
							break;
						case 29:
							units.Add(Unit.User3);
							break;
						case 30:
							units.Add(Unit.User4);
							break;
						case 31:
							units.Add(Unit.User5);
							break;

						// Bits 21 to 24 have no unit, so any of them set makes the whole decode
						// throw rather than return a partial list.
						default: throw new ArgumentOutOfRangeException();
					}
				}
			}

			return units;
		}

		/// <summary>
		///     Gets <see cref="Unit" /> instance from the given id.
		/// </summary>
		/// <param name="unitId">The id of the <see cref="Unit" />.</param>
		/// <returns>The <see cref="Unit" /> instance associated with the id.</returns>
		public static Unit UnitFromId(int unitId)
		{
			// Single-unit codes cover only 0 to 20, matching the low bits of the mask. The units
			// at mask bits 25 to 31 have no single code here and are rejected.
			switch (unitId)
			{
				case 0: return Unit.Milligram;
				case 1: return Unit.Gram;
				case 2: return Unit.Decagram;
				case 3: return Unit.Kilogram;
				case 4: return Unit.Carat;
				case 5: return Unit.Pound;
				case 6: return Unit.OunceTroy;
				case 7: return Unit.Ounce;
				case 8: return Unit.Pennyweight;
				case 9: return Unit.Grain;
				case 10: return Unit.Baht;
				case 11: return Unit.Tael;
				case 12: return Unit.Mesghal;
				case 13: return Unit.Tical;
				case 14: return Unit.Tola;
				case 15: return Unit.Momme;
				case 16: return Unit.Percent;
				case 17: return Unit.PercentNtep;
				case 18: return Unit.Concentration;
				case 19: return Unit.Counts;
				case 20: return Unit.Promille;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the id for the <see cref="Unit" /> instance.
		/// </summary>
		/// <param name="unit">The <see cref="Unit" />.</param>
		/// <returns>The id for the passed <see cref="Unit" />.</returns>
		public static int IdFromUnit(Unit unit)
		{
			// Must stay the exact inverse of UnitFromId; Milner, PennyweightNtep and User1 to
			// User5 reach the default and throw.
			switch (unit)
			{
				case Unit.Milligram: return 0;
				case Unit.Gram: return 1;
				case Unit.Decagram: return 2;
				case Unit.Kilogram: return 3;
				case Unit.Carat: return 4;
				case Unit.Pound: return 5;
				case Unit.OunceTroy: return 6;
				case Unit.Ounce: return 7;
				case Unit.Pennyweight: return 8;
				case Unit.Grain: return 9;
				case Unit.Baht: return 10;
				case Unit.Tael: return 11;
				case Unit.Mesghal: return 12;
				case Unit.Tical: return 13;
				case Unit.Tola: return 14;
				case Unit.Momme: return 15;
				case Unit.Percent: return 16;
				case Unit.PercentNtep: return 17;
				case Unit.Concentration: return 18;
				case Unit.Counts: return 19;
				case Unit.Promille: return 20;

				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Gets the bitset for the <see cref="Unit" /> instances.
		/// </summary>
		/// <param name="units">The <see cref="Unit" /> instances.</param>
		/// <returns>The bitset for the passed <see cref="Unit" /> instances.</returns>
		public static uint BitsetFromUnits(IEnumerable<Unit> units)
		{
			// Starts at zero, so an empty sequence gives an empty mask. Units are combined with
			// OR, so a repeated unit sets the same bit once and order does not matter.
			uint bitset = 0;
			foreach (var unit in units)
			{
				switch (unit)
				{
					case Unit.Milligram:
						// Each unit's bit position here must match the case index used in
						// UnitsFromBitset, or a round trip through the mask changes the units.
						bitset |= 1; // 2^0
						break;
					case Unit.Gram:
						bitset |= 2; // 2^1
						break;
					case Unit.Decagram:
						bitset |= 4; // 2^2
						break;
					case Unit.Kilogram:
						bitset |= 8; // 2^3
						break;
					case Unit.Carat:
						bitset |= 16; // 2^4
						break;
					case Unit.Pound:
						bitset |= 32; // 2^5
						break;
					case Unit.OunceTroy:
						bitset |= 64; // 2^6
						break;
					case Unit.Ounce:
						bitset |= 128; // 2^7
						break;
					case Unit.Pennyweight:
						bitset |= 256; // 2^8
						break;
					case Unit.Grain:
						bitset |= 512; // 2^9
						break;
					case Unit.Baht:
						bitset |= 1024; // 2^10
						break;
					case Unit.Tael:
						bitset |= 2048; // 2^11
						break;
					case Unit.Mesghal:
						bitset |= 4096; // 2^12
						break;
					case Unit.Tical:
						bitset |= 8192; // 2^13
						break;
					case Unit.Tola:
						bitset |= 16384; // 2^14
						break;
					case Unit.Momme:
						bitset |= 32768; // 2^15
						break;
					case Unit.Percent:
						bitset |= 65536; // 2^16
						break;
					case Unit.PercentNtep:
						bitset |= 131072; // 2^17
						break;
					case Unit.Concentration:
						bitset |= 262144; // 2^18
						break;
					case Unit.Counts:
						bitset |= 524288; // 2^19
						break;
					case Unit.Promille:
						bitset |= 1048576; // 2^20
						break;
					case Unit.Milner:
						bitset |= 33554432; // 2^25
						break;
					case Unit.PennyweightNtep:
						bitset |= 67108864; // 2^26
						break;
					case Unit.User1:
						bitset |= 134217728; // 2^27
						break;
					case Unit.User2:
						bitset |= 268435456; // 2^28
						break;
					case Unit.User3:
						bitset |= 536870912; // 2^29
						break;
					case Unit.User4:
						bitset |= 1073741824; // 2^30
						break;
					case Unit.User5:
						// 2^31 is the highest bit of a uint and does not fit in an int; the bitset
						// is uint for this reason.
						bitset |= 2147483648; // 2^31
						break;

					// Any unit outside the mask table throws and the mask built so far is
					// discarded.
					default: throw new ArgumentOutOfRangeException();
				}
			}

			return bitset;
		}

		/// <summary>
		///     Gets the <see cref="MinWeighType" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="MinWeighType" /></param>
		/// <returns>The <see cref="MinWeighType" /> instance associated with the id.</returns>
		public static MinWeighType MinWeighTypeFromId(int id)
		{
			// Falls out of the switch for unknown codes and throws after it, which behaves the
			// same as a default case.
			switch (id)
			{
				case 0: return MinWeighType.None;
				case 1: return MinWeighType.Standard;
				case 2: return MinWeighType.Formula;
				case 3: return MinWeighType.Dynamic;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		///     Gets the id for the <see cref="MinWeighType" /> instance.
		/// </summary>
		/// <param name="minWeighType">The <see cref="MinWeighType" />.</param>
		/// <returns>The id for the passed <see cref="MinWeighType" />.</returns>
		public static int IdFromMinWeighType(MinWeighType minWeighType)
		{
			// Values not listed leave the switch and throw, so a MinWeighType cast from an
			// arbitrary number is rejected.
			switch (minWeighType)
			{
				case MinWeighType.None: return 0;
				case MinWeighType.Standard: return 1;
				case MinWeighType.Formula: return 2;
				case MinWeighType.Dynamic: return 3;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		///     Gets <see cref="Application" /> instance from the given id.
		/// </summary>
		/// <param name="id">The id of the <see cref="Application" />.</param>
		/// <returns>The <see cref="Application" /> instance associated with the id.</returns>
		public static Application ApplicationFromId(int id)
		{
			// Codes 0 to 27 are accepted. There is no IdFromApplication here, so this mapping
			// works in one direction only.
			switch (id)
			{
				case 0: return Application.Standard;
				case 1: return Application.Pipette;
				case 2: return Application.InvertedWeighing;
				case 3: return Application.DensityLiquids;
				case 4: return Application.DenistySolids;
				case 5: return Application.DensityKit;
				case 6: return Application.Totalization;
				case 7: return Application.PercentWeighing;
				case 8: return Application.FormulationSample;
				case 9: return Application.FormulationStandard;
				case 10: return Application.Anticheck;
				case 11: return Application.ChequeDivider;
				case 12: return Application.ParticleSize;
				case 13: return Application.Concentration;
				case 14: return Application.UserProgramA;
				case 15: return Application.UserProgramB;
				case 16: return Application.UserProgramC;
				case 17: return Application.UserProgramD;
				case 18: return Application.DensityMeasurements;
				case 19: return Application.NptIsopycnometry;
				case 20: return Application.NptSlidingWeights;
				case 21: return Application.NptPhysicalPuritySolids;
				case 22: return Application.NptPhysicalPurityLiquids;
				case 23: return Application.NptApplicationPackA1;
				case 24: return Application.NptApplicationPackB1;
				case 25: return Application.NptApplicationPackC1;
				case 26: return Application.NptGeneral;
				case 27: return Application.NptGlass;

				default: throw new ArgumentOutOfRangeException();
			}
		}
	}
}
