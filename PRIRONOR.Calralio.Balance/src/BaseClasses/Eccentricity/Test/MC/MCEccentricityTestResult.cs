using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
  /// <summary>
  /// Result of the mass comparator eccentricity test; the maximum absolute deviation of the
  /// finished steps decides pass or fail.
  /// </summary>
  public class McEccentricityTestResult: EccentricityBaseResult
  {

    #region Results
    /// <summary>
    /// Gets the absolute maximum value of the measured deviation (|F1 - F2|)
    /// </summary>
    [XmlIgnore]
    public Weight EccentricityDeviationAbs
    {
      get
      {
        // Needs at least two finished steps; position 1 is excluded, and steps without a deviation
        // contribute null.
        if(BaseTestMeasurements.Count(m => m.IsFinished) >= 2)
          return BaseTestMeasurements.Where(m => m.IsFinished && m.Position > 1).Select( m => ((McEccentricityTestMeasurement)m).DeviationAbs).Max();
        return null;
      }
    }
    #endregion

    #region TestResult
    public override TestResult TestResult
    {
      get
      {
        if (EccentricityDeviationAbs == null)
          return TestResult.Undetermined;

        // The rounded deviation is compared, so a raw value just above the tolerance can still
        // pass.
        if (EccentricityDeviationAbs.RoundedValue <= ToleranceWeight.Gram)
          return TestResult.Passed;
        
        return TestResult.Failed;
      }
    }
 
    /// <summary>
    /// The actual result of the enhanced eccentricity test
    /// </summary>
    public EccTestResult EccTestResult { get; set; }
    #endregion

    #region Methods
    #region Public Methods

    public void SetNewMeasurement(int position)
    {
      // The new measurement is also appended to the list, which the reference lookups below depend
      // on.
      PendingMeasurement = new McEccentricityTestMeasurement(position);
      AddTestMeasurement(PendingMeasurement);
    }

    /// <summary>
    /// Takes the current weight sample and applies it to the pending measurement.
    /// </summary>
    /// <param name="currentWeightSample">Current Sample received from BalanceService</param>
    public void SetPendingMeasurement(IWeightSample currentWeightSample, decimal? temperature)
    {
      // References are taken by list offset from the pending measurement, which must be the last
      // entry: the first is two back and the second three back.
      Weight firstRefWeight = PendingMeasurement.Position > 1 ? BaseTestMeasurements[BaseTestMeasurements.Count - 2].MeasurementWeight : null;
      Weight secondRefWeight = PendingMeasurement.Position > 2 ? BaseTestMeasurements[BaseTestMeasurements.Count - 3].MeasurementWeight : null;

      ((McEccentricityTestMeasurement) PendingMeasurement).SetTestWeightWeighing(currentWeightSample, firstRefWeight, secondRefWeight, ToleranceWeight, temperature);
    }

    /// <summary>
    /// Resets all of the values to a default value and clears the list of measurements.
    /// </summary>
    /// <param name="toleranceWeight">Tolerance weight of the test</param>
    public override void Reset(Weight toleranceWeight, int numberOfMeasurements)
    {
      // The base reset runs first; afterwards every property is raised so the bindings reload.
      base.Reset(toleranceWeight, numberOfMeasurements);
      EccTestResult = EccTestResult.Undetermined;
      RaiseAllPropertiesChanged();
    }
    #endregion
    #endregion
  }
}
