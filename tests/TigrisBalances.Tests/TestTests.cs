using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LinearityDifferentialTests
    {
        /// <summary>
        /// The 50 g test weight read on each preload step up to 200 g: on the empty pan first, then on each preload, which
        /// is put on in its place and tared. The operator undoes the empty pan's reading in the first step and the preload's
        /// in the second: each is read again, and the test still passes.
        /// </summary>
        [Fact]
        public async Task LinearityDifferential_WithAnUndoInTheFirstAndSecondStep_ReadsTheTestWeightOnEachPreloadStepAndRecordsThePass()
        {
            using (var program = new Program("XP205"))
            {
                program.Store.WeighingConfigurations[0].Configuration.Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 50m, Tolerance = 0.0002m, MaxCap = 200m };
                await program.ConnectAsync();
                var activity = await program.StartAsync<LinearityDifferentialTestActivity>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                var undone = new HashSet<int>();
                await program.RunLinearityDifferentialAsync(activity, 50m, undo: step => step <= 2 && undone.Add(step));

                Assert.Equal(new[] { 1, 2 }, undone);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                var steps = activity.LinTestResult.TestMeasurements.Cast<LinearityDifferentialTestMeasurement>().ToList();
                Assert.Equal(new[] { 0m, 50m, 100m, 150m }, steps.Select(m => m.PreLoadStepWeight.Gram));
                Assert.All(steps, m => Assert.Equal(0m, m.PreLoadWeight.Gram));
                Assert.All(steps, m => Assert.Equal(50m, m.TestWeight.Gram));
                activity.Finish();
                await run;
                Assert.Equal(typeof(LinearityDifferentialTestActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
