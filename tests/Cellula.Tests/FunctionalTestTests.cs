/*
 * Runs the Cellula's diagnostics and interface-test checklists against program.Instrument, whose
 * FaultyParts list decides which checks fail. Each check is a numbered job started on the
 * activity. The test waits until TestIsRunning clears, then calls Program.ReadTheResultAsync
 * before starting the next job, and finally reads each checklist row through RowResult. The cancel
 * tests stop the executor mid-job and check that no file appears in the results filesystem.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    public class FunctionalTestTests
    {
        [Fact]
        public async Task Diagnostics_EachCheckMarksItsRowWithTheResultTheInstrumentWrote()
        {
            using (var program = new Program())
            {
                // A part named in FaultyParts makes its check report a failure; here Fan turns the
                // fan row to Failed.
                program.Instrument.FaultyParts.Add("Fan");
                await program.ConnectAsync();
                var activity = await program.StartAsync<DiagnosticsActivity>();

                await activity.StartDiagnosticsJob(1);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 15000));
                // The previous job's result is read before the next job starts, the same order
                // every multi-job test here keeps.
                await Program.ReadTheResultAsync();
                await activity.StartDiagnosticsJob(2);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 15000));

                Assert.Equal(ExecutorResult.Passed, RowResult(activity.Checklist, CellulaText.BatteryStateReadout));
                Assert.Equal(ExecutorResult.Failed, RowResult(activity.Checklist, CellulaText.FanCheck));
                // After jobs 1 and 2, the battery row passes, the fan row fails, and the light
                // source row still shows NoInfo.
                Assert.Equal(ExecutorResult.NoInfo, RowResult(activity.Checklist, CellulaText.LightSourceCheck));
            }
        }

        [Fact]
        public async Task Diagnostics_CancelledWhileACheckRuns_TheCheckIsCancelledOnTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<DiagnosticsActivity>();

                await activity.StartDiagnosticsJob(1);
                // Cancel is sent right after the job starts. The delay of one MethodDuration plus
                // a second gives an uncancelled job time to end and write its result.
                await program.Executor.CancelAsync();
                await Task.Delay(program.Instrument.MethodDuration + 1000);

                Assert.Empty(program.Instrument.Files[Evteto.EFilesystem.KResults]);
            }
        }

        [Fact]
        public async Task InterfaceTests_AnUndetectedAdapterFailsItsRow_AWorkingReaderPassesItsRow()
        {
            using (var program = new Program())
            {
                // Adapter in FaultyParts fails the adapter detection row, while the RFID row still
                // passes.
                program.Instrument.FaultyParts.Add("Adapter");
                await program.ConnectAsync();
                var activity = await program.StartAsync<InterfaceTestsActivity>();

                await activity.StartInterfaceTestJob(3);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 15000));
                await Program.ReadTheResultAsync();
                await activity.StartInterfaceTestJob(4);
                Assert.True(SpinWait.SpinUntil(() => !activity.TestIsRunning, 15000));

                Assert.Equal(ExecutorResult.Passed, RowResult(activity.Checklist, CellulaText.RfidReadWrite));
                Assert.Equal(ExecutorResult.Failed, RowResult(activity.Checklist, CellulaText.AdapterDetection));
                // A failed row does not put the method executor into an error state; it rests in
                // MethodFinishedState.
                Assert.Equal(MethodExecutorState.MethodFinishedState, activity.MethodExecutor.MethodExecutorState);
            }
        }

        [Fact]
        public async Task InterfaceTests_CancelledWhileACheckRuns_TheCheckIsCancelledOnTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<InterfaceTestsActivity>();

                await activity.StartInterfaceTestJob(3);
                await program.Executor.CancelAsync();
                await Task.Delay(program.Instrument.MethodDuration + 1000);

                // A check that ran on to its end would have written its result file.
                Assert.Empty(program.Instrument.Files[Evteto.EFilesystem.KResults]);
            }
        }

        /// <summary>
        /// The first checked option of the row, as the checklist's report reads it (the view's radio buttons
        /// uncheck the others).
        /// </summary>
        internal static ExecutorResult RowResult(System.Collections.Generic.IEnumerable<IChecklistItem> checklist, string identifier)
        {
            // Single throws if the identifier matches no row or several. First throws if no option
            // is checked, so a row must already hold a result when it is read.
            return checklist.Single(item => item.Identifier == identifier).Options.First(option => option.IsChecked).RelatedResult;
        }
    }
}
