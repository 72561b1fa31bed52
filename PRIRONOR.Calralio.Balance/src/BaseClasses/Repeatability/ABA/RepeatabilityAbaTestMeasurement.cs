/*
 * A single row of an ABA repeatability test. Each instance holds either an A or a B weight
 * reading, chosen from its sample ID, plus temperature, difference and standard-deviation fields.
 * The measurement type fixes the sample ID and whether the row counts as official.
 * GetNextReadingType gives the A/B/second-A reading order. Undo and ClearMeasurement remove
 * readings and their dependent values.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
	public class RepeatabilityAbaTestMeasurement : RepeatabilityBaseMeasurement
	{
		private Weight _actualStdDeviation;
		private bool _isActualStdDeviationNa;
		private bool _isTemperatureNa;

		/// <summary>
		/// One slot is filled per instance, so either reading marks the row finished.
		/// </summary>
		public override bool IsFinished
		{
			get { return AReading != null || BReading != null; }
		}

		public int Number { get; private set; }

		public IWeightSample AReading { get; private set; }
		public IWeightSample BReading { get; private set; }

		public Weight Difference { get; set; }

		public bool IsActualStdDeviationNa
		{
			get { return _isActualStdDeviationNa; }
			set
			{
				_isActualStdDeviationNa = value;
				RaisePropertyChanged( "IsActualStdDeviationNa" );
			}
		}

		public Weight ActualStdDeviation
		{
			get { return _actualStdDeviation; }
			set
			{
				_actualStdDeviation = value;
				RaisePropertyChanged( "ActualStdDeviation" );
			}
		}

		public Decimal? Temperature { get; private set; }

		public bool IsTemperatureNa
		{
			get { return _isTemperatureNa; }
			set
			{
				_isTemperatureNa = value;
				RaisePropertyChanged("IsTemperatureNa");
			}
		}

		public bool IsTestSecondA
		{
			// C and CLast are second-A readings of the test, and the Cpretest types are their
			// pre-weighing counterparts.
			get { return Type == MeasurementType.C || Type == MeasurementType.CLast; }
		}

		public bool IsPretestSecondA
		{
			get { return Type == MeasurementType.Cpretest || Type == MeasurementType.CpretestLast; }
		}

		public bool IsSecondA
		{
			get { return IsTestSecondA || IsPretestSecondA; }
		}
		public bool IsOfficialtest
		{
			// True for A, B, C, CLast and CpretestLast. False for Apretest, Bpretest, Cpretest and
			// None.
			get { return Type == MeasurementType.CLast || Type == MeasurementType.CpretestLast || Type == MeasurementType.A || Type == MeasurementType.B || Type == MeasurementType.C; }
		}

		public virtual bool IsEmpty
		{
			get { return AReading == null && BReading == null; }
		}

		protected void SetAReading( IWeightSample weightSample )
		{
			AReading = weightSample;
			// The timestamp follows the last reading set and is cleared when a null reading is
			// set.
			Timestamp = weightSample == null ? (DateTime?)null : DateTime.Now;
			RaisePropertyChanged( "AReading" );
			RaisePropertyChanged( "Timestamp" );
		}

		protected void SetBReading( IWeightSample weightSample )
		{
			BReading = weightSample;
			Timestamp = weightSample == null ? (DateTime?)null : DateTime.Now;
			RaisePropertyChanged( "BReading" );
			RaisePropertyChanged( "Timestamp" );
		}

		internal void SetReadingTestWeightSample( IWeightSample testWeight, decimal? temperature )
		{
			// IDs for A, C, CLast and all pretest A/C types contain "A", such as "3A" or
			// "P1A/P2A". IDs for B and Bpretest, such as "3B" or "P2B", do not, so they fill
			// BReading.
			if (SampleId.Contains("A"))
			{
				SetAReading(testWeight);
			}
			else
			{
				SetBReading(testWeight);
				
			}
			Temperature = temperature;
			RaisePropertyChanged( "Temperature" );
			// A null temperature marks the temperature as not available.
			IsTemperatureNa = temperature == null;
		}

		public virtual void Undo()
		{
			// AReading is removed before BReading, one per call, and Difference is cleared with
			// it. Once both are empty, the temperature values reset.
			if ( AReading != null )
			{
				SetAReading( null );
				Difference = null;
			}
			else if ( BReading != null )
			{
				SetBReading( null );
				Difference = null;
			}
			if ( AReading == null && BReading == null )
			{
				Temperature = null;
				RaisePropertyChanged( "Temperature" );
				IsTemperatureNa = false;
				RaisePropertyChanged("IsTemperatureNa");
			}
		}

		/// <summary>
		/// Get next measurement. Every single measurement has two readings. After final A a
		/// B reading will be taken.
		/// </summary>
		/// <returns>A reading or B reading respectively</returns>
		public static MeasurementType GetNextReadingType(MeasurementType value)
		{
			// Test order: None→A→B→C→B→C…, and CLast→None. Pretests cycle
			// Apretest→Bpretest→Cpretest→Bpretest…, and CpretestLast leads into the test's B. This
			// method never returns CLast or CpretestLast.
			switch (value)
			{
				case MeasurementType.None:
					return MeasurementType.A;
				case MeasurementType.A:
					return MeasurementType.B;
				case MeasurementType.B:
					return MeasurementType.C;
				case MeasurementType.C:
					return MeasurementType.B;
				case MeasurementType.CLast:
					return MeasurementType.None;
				case MeasurementType.Apretest:
					return MeasurementType.Bpretest;
				case MeasurementType.Bpretest:
					return MeasurementType.Cpretest;
				case MeasurementType.Cpretest:
					return MeasurementType.Bpretest;
				case MeasurementType.CpretestLast:
					return MeasurementType.B;
				default:
					return MeasurementType.None;
			}
		}

		/// <summary>
		/// Examples: C with number 3 gives "2A/3A", Cpretest 2 gives "P1A/P2A", CpretestLast 2
		/// gives "P2A/1A". Types not listed, such as None, give an empty string.
		/// </summary>
		private string ComposeSampleId( int number, MeasurementType measureType )
		{
			string res = string.Empty;
			switch (measureType)
			{
				case MeasurementType.Apretest:
					res = "P" + number + "A";
					break;
				case MeasurementType.Bpretest:
					res = "P" + number + "B";
					break;
				case MeasurementType.Cpretest:
					res = "P"+(number-1)+"A/P" + number + "A";
					break;
				case MeasurementType.CpretestLast:
					res = "P" + number + "A/1A";
					break;
				case MeasurementType.A:
					res = number + "A";
					break;
				case MeasurementType.B:
					res = number + "B";
					break;
				case MeasurementType.C:
					res = (number - 1) + "A/" + number + "A";
					break;
				case MeasurementType.CLast:
					res = number + "A";
					break;
			}
			return res;
		}

		internal RepeatabilityAbaTestMeasurement( int number, MeasurementType measureType )
			: base( MeasurementType.Test, "" )
		{
			Type = measureType;
			Number = number;
			SampleId = ComposeSampleId( number, measureType );
		}

		public virtual void ComputeDifference(Weight firstA, Weight valueB, Weight secondA)
		{
			if (firstA == null || valueB == null || secondA == null)
				return;
			// Difference = B − (A1 + A2)/2 in grams, with one more decimal than this row's A
			// reading, so AReading must be set. For A1 100.0000, B 100.0003 and A2 100.0001, it
			// gives 0.00025 at 5 decimals.
			Difference = new Weight((valueB.Gram - (firstA.Gram + secondA.Gram) / 2), AReading.Reading.Decimals + 1);
			RaisePropertyChanged("Difference");
		}

		/// <summary>
		/// Backing fields are reset directly, with no per-property events, and a single
		/// all-properties change is raised at the end.
		/// </summary>
		internal void ClearMeasurement()
		{
			Type = MeasurementType.None;
			AReading = null;
			BReading = null;
			Timestamp = null;
			Temperature = null;
			Difference = null;
			_actualStdDeviation = null;
			_isActualStdDeviationNa = false;
			_isTemperatureNa = false;
			RaiseAllPropertiesChanged();
		}

	}
}
