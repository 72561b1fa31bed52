/*
 * Runs the Cellula's slide concentration test against program.Instrument, whose Slide property
 * decides which slide the count sees. Slide builds a slide with fixed lot, expiry, reference
 * concentration and tolerance, and only the test name varies. The tests start a concentration job
 * and wait for TestIsRunning to clear. Then they read the checklist result, the per-repetition
 * results and the slide data, or else cancel mid-run and check that no result file was written.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    public class PerformanceTestTests
    {
        /// <summary>
        /// Reference 100000 with Tolerance 10; the six counts asserted below, from 99500 to 100500,
        /// all pass against these values.
        /// </summary>
        private static ProtobufInstrument.Cellula.PvkSlide Slide(string testName) => new ProtobufInstrument.Cellula.PvkSlide
        {
            TestName = testName, SerialNumber = "S-0042", LotNumber = "L-7", ExpiryYear = 2030, ExpiryMonth = 5, ReferenceConcentration = 100000, Tolerance = 10
        };

        [Fact]
        public async Task TestWithSlides_SixCountsWithinTheSlidesTolerancePassTheConcentrationAndKeepTheRawData()
        {
            using (var program = new Program())
            {
                // A slide named for 1E5 matches Concentration_1_Test. The 1E6 slide used in a
                // later test does not match and is flagged as the wrong package.
                program.Instrument.Slide = Slide("PV_Test_Slide_1E5");
                await program.ConnectAsync();
                var activity = await program.StartAsync<TestWithSlidesActivity>();

                await activity.StartConcentrationJob(CellulaTest.Concentration_1_Test);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 60000), activity.MethodExecutor.MethodExecutorState.ToString());

                Assert.Equal(ExecutorResult.Passed, activity.GetResult(CellulaText.Concentration_1, activity.Checklist));
                // The counts step by 200 from 99500 to 100500, one per repetition, and each has
                // OverallState true.
                Assert.Equal(new[] { "99500", "99700", "99900", "100100", "100300", "100500" }, activity.SlideTestResultsCollection.Select(result => result.Total));
                Assert.All(activity.SlideTestResultsCollection, result => Assert.True(result.OverallState));
                var slide = activity.SlideTestDataCollection.Single();
                // Id is the slide's TestName, and ExpiryDate joins ExpiryMonth and ExpiryYear as
                // month, " - ", year.
                Assert.Equal(("PV_Test_Slide_1E5", "L-7", "5 - 2030"), (slide.Id, slide.LotNumber, slide.ExpiryDate));
            }
        }

        [Fact]
        public async Task TestWithSlides_CancelledWhileTheSlideIsCounted_TheCountIsCancelledOnTheInstrument()
        {
            using (var program = new Program())
            {
                program.Instrument.Slide = Slide("PV_Test_Slide_1E5");
                await program.ConnectAsync();
                var activity = await program.StartAsync<TestWithSlidesActivity>();

                await activity.StartConcentrationJob(CellulaTest.Concentration_1_Test);
                // Cancel is sent right after the start. Waiting one MethodDuration plus a second
                // gives an uncancelled count time to write its result file.
                await program.Executor.CancelAsync();
                await Task.Delay(program.Instrument.MethodDuration + 1000);

                Assert.Empty(program.Instrument.Files[Evteto.EFilesystem.KResults]);
            }
        }

        [Fact]
        public async Task TestWithSlides_ASlideOfAnotherConcentrationGivesNoResult()
        {
            using (var program = new Program())
            {
                // With the wrong concentration, the executor's result is Failed and
                // WrongSlidePackageDetected is set. The checklist row stays None because no result
                // is taken into it.
                program.Instrument.Slide = Slide("PV_Test_Slide_1E6");
                await program.ConnectAsync();
                var activity = await program.StartAsync<TestWithSlidesActivity>();

                await activity.StartConcentrationJob(CellulaTest.Concentration_1_Test);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 60000));

                Assert.True(activity.WrongSlidePackageDetected);
                Assert.Equal(ExecutorResult.Failed, activity.MethodExecutor.Result);
                Assert.Equal(ExecutorResult.None, activity.GetResult(CellulaText.Concentration_1, activity.Checklist));
            }
        }

        [Fact]
        public async Task TestWithSlides_WithoutASlideTheInstrumentWritesNoResultAndTheRunEndsInError()
        {
            using (var program = new Program())
            {
                // No Slide is set, so the executor ends in ErrorState with result Error, and the
                // row stays None.
                await program.ConnectAsync();
                var activity = await program.StartAsync<TestWithSlidesActivity>();

                await activity.StartConcentrationJob(CellulaTest.Concentration_2_Test);
                Assert.True(SpinWait.SpinUntil(() => activity.MethodExecutor.MethodExecutorState == MethodExecutorState.ErrorState, 60000));

                Assert.Equal(ExecutorResult.Error, activity.MethodExecutor.Result);
                Assert.Equal(ExecutorResult.None, activity.GetResult(CellulaText.Concentration_2, activity.Checklist));
            }
        }
    }
}
