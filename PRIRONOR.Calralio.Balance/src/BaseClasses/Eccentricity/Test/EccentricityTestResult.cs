/*
 * Eccentricity test result that adds an EccTestResult value to the base result. Reset clears the
 * base data, returns this value to Undetermined and notifies all bindings.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test
{
    public class EccentricityTestResult : EccentricityBaseResult, IEccentricityTestResult
    {
        public EccTestResult EccTestResult { get; set; }

        public override void Reset(Weight toleranceWeight, int numberOfMeasurements)
        {
            base.Reset(toleranceWeight, numberOfMeasurements);
            EccTestResult = EccTestResult.Undetermined;
            RaiseAllPropertiesChanged();
        }
    }
}
