/*
 * Records one weighing at a numbered position, where odd positions 1 to 9 count as center
 * readings. SetTestWeightWeighing stores the reading as a center or off-center weight and marks
 * the step done. From the third reading on, a center reading computes the deviation of the
 * previous reading from the mean of the readings on either side of it. The step is marked Failed
 * when that absolute deviation exceeds the tolerance. Each call also records the local time and an
 * optional temperature.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
  public class McEccentricityTestMeasurement: EccentricityBaseMeasurement
  {
    /// <summary>
    /// Determines whether related temp value is NA or has no data
    /// </summary>
    private bool _isTemperatureNa;

    /// <summary>
    /// Absolute value of the Deviation from the expected value
    /// </summary>
    public Weight DeviationAbs
    {
      get;
      protected set;
    }

    /// <summary>
    /// Translation keys exist only for positions 3, 5, 7 and 9. Every other position gives an empty
    /// key.
    /// </summary>
    public string PanLocationKey
    {
      get
      {
        switch (Position)
        {
          case 3:
            return "Balance:Leftfront";
          case 5:
            return "Balance:Leftrear";
          case 7:
            return "Balance:Rightrear";
          case 9:
            return "Balance:Rightfront";
          default:
            return string.Empty;
        }
      }
    }

    public string PanLocation
    {
      get
      {
        return LocalizationManager.Translate(PanLocationKey);
      }
    }

    public bool IsCenterPosition
    {
      get { return Position == 1 || Position ==3 || Position == 5 || Position == 7 || Position == 9;}
    }

    /// <summary>
    /// The center and off-center weights share MeasurementWeight. Each getter returns it only for
    /// its own kind of position and null otherwise.
    /// </summary>
    public Weight CenterWeight
    {
      get { return IsCenterPosition ? MeasurementWeight : null; }
      private set
      {
        MeasurementWeight = value;
        RaisePropertyChanged("CenterWeight");
      }
    }

    public Weight OffCenterWeight
    {
      get
      {
        return !IsCenterPosition ? MeasurementWeight : null;
      }
      private set
      {
        MeasurementWeight = value;
        RaisePropertyChanged("OffCenterWeight");
      }
    }

    public decimal? Temperature { get; private set; }

    public bool IsTemperatureNa
    {
      get
      {
        return _isTemperatureNa;
      }
      private set
      {
        _isTemperatureNa = value;
        RaisePropertyChanged("IsTemperatureNa");
      }
    }

    #region Constructor
    public McEccentricityTestMeasurement(int position): base(position)
    {
      StepState = EnumStepState.InProgress;
      Position = position;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Updates the values of the eccentricity test measurement.
    /// </summary>
    /// <param name="testWeightWeighing"></param>
    /// <param name="firstRefWeight"></param>
    /// <param name="secondRefWeight"></param>
    /// <param name="toleranceWeight"></param>
    internal void SetTestWeightWeighing(IWeightSample testWeightWeighing, Weight firstRefWeight, Weight secondRefWeight, Weight toleranceWeight, decimal? temperature)
    {

      TestWeightWeighing = testWeightWeighing;
      if (IsCenterPosition)
        CenterWeight = TestWeightWeighing.Reading;
      else
        OffCenterWeight = TestWeightWeighing.Reading;

      DisplayUnit = TestWeightWeighing.DisplayUnit;
      RaisePropertyChanged("DisplayUnit");

      StepState = EnumStepState.Done;

      // The second reference is null for positions 1 and 2, so no deviation exists yet. An
      // off-center reading keeps its existing deviation values.
      if (secondRefWeight != null)
      {
        if (IsCenterPosition)
        {
          // Example with 4 decimals: center 100.0000 g, off-center 100.0004 g, then center
          // 100.0002 g gives a mean of 100.0001 g. The deviation is 0.0003 g, stored with 5
          // decimals.
          Deviation = new Weight(firstRefWeight.Gram - (secondRefWeight.Gram + TestWeightWeighing.Reading.Gram) / 2, testWeightWeighing.Reading.Decimals + 1);
          RaisePropertyChanged("Deviation");

          DeviationAbs = new Weight( Math.Abs(firstRefWeight.Gram - (secondRefWeight.Gram + TestWeightWeighing.Reading.Gram) / 2), testWeightWeighing.Reading.Decimals + 1);
          if (DeviationAbs > toleranceWeight)
            StepState = EnumStepState.Failed;
        }
      }
      else
      {
        Deviation = DeviationAbs = null;
      }
        RaisePropertyChanged("StepState");

      // The timestamp uses local time, not UTC.
      Timestamp = testWeightWeighing == null ? (DateTime?)null : DateTime.Now;
      RaisePropertyChanged("Timestamp");

      Temperature = temperature;
      RaisePropertyChanged("Temperature");
      // True when no temperature was supplied, so the view can show it as not available.
      IsTemperatureNa = !temperature.HasValue;
    }


    /// <summary>
    /// Writes the field directly, so no IsTemperatureNa notification is raised here, then lets the
    /// base class clear the shared measurement values.
    /// </summary>
    internal override void ClearMeasurement()
    {
      _isTemperatureNa = false;
      Temperature = null;
      base.ClearMeasurement();
    }
    #endregion
  }
}
