using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Tests
{
    public class LinearityUndoTests
    {
        /// <summary>
        /// The linearity differential test from the tests menu, 50 g on each preload step up to 200 g: the operator undoes
        /// the preload's reading in the third step, for which the balance's tare is preset to the test weights still on the
        /// pan; the step is read again and the test passes and is recorded.
        /// </summary>
        [Fact]
        public async Task LinearityDifferential_WithAnUndoInTheThirdStep_PresetsTheTareAndRecordsThePass()
        {
            using (var program = new Program())
            {
                McCertificateTestTests.Configure(program, null, new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 50m, Tolerance = 0.0002m, MaxCap = 200m });
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var activity = await program.StartAsync<LinearityDifferentialTestActivity>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                var undone = new HashSet<int>();
                await program.RunLinearityDifferentialAsync(activity, 50m, undo: step => step == 3 && undone.Add(step));

                Assert.Equal(new[] { 3 }, undone);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                activity.Finish();
                await run;
                Assert.Equal(typeof(LinearityDifferentialTestActivity).FullName, records.Texts.Single()[0]);
            }
        }
    }
}
