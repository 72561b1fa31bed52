/*
 * Feeds InternalRepeatabilityBaseTestResult a series of loaded readings and reads its pass or fail
 * verdict. Run resets the result with a 0.0002 tolerance in grams and passes the number of
 * readings. It then records a zero unloaded sample before each loaded one and returns TestResult
 * after the last pair.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The verdict of the internal repeatability test: the standard deviation of the loaded
    /// readings against the tolerance.
    /// </summary>
    public class RepeatabilityTests
    {
        private static TestResult Run(params decimal[] loaded)
        {
            var result = new InternalRepeatabilityBaseTestResult();
            result.Reset(new Weight(0.0002m, 4), Unit.Gram, 0, loaded.Length);
            result.SetNextMeasurement();
            foreach (decimal gram in loaded)
            {
                result.SetWithoutWeightSample(new WeightSample(new Weight(0m, 4), LoadRange.WeighingRange, true, Unit.Gram));
                result.SetTestWeightSample(new WeightSample(new Weight(gram, 4), LoadRange.WeighingRange, true, Unit.Gram));
            }
            return result.TestResult;
        }

        [Fact]
        public void ReadingsSpreadWithinTheTolerancePass()
        {
            // The readings deviate by -0.0001, 0 and +0.0001 from their 200.0001 mean. The sample
            // standard deviation is 0.0001 g, or about 0.00008 g for the population, and both are
            // within 0.0002 g.
            Assert.Equal(TestResult.Passed, Run(200.0000m, 200.0001m, 200.0002m));
        }

        [Fact]
        public void ReadingsSpreadBeyondTheToleranceFail()
        {
            // The readings deviate by -0.0005, 0 and +0.0005. The sample standard deviation is
            // 0.0005 g, or about 0.00041 g for the population, and both are above 0.0002 g.
            Assert.Equal(TestResult.Failed, Run(200.0000m, 200.0005m, 200.0010m));
        }
    }
}
