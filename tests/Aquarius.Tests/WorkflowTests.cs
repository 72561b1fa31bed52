/*
 * Drives Aquarius menu workflows end to end against the instrument that Program sets up. Each test
 * builds a Program, connects, and finds its menu item among the device info groups. It activates
 * that item through the executor as a WorkflowExecutable and then walks its chapters with
 * StartItem, casting CurrentActivity to the expected activity type. Activities load their data off
 * the test thread, so every step polls with SpinWait for up to ten seconds before reading. The
 * Modules helper is shared by the tests that pass through the module definition step.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// The menu entry of a module's counters is its workflow: the module defined in the first step gets its
        /// counters set in the second.
        /// </summary>
        [Theory]
        [InlineData("Aquarius:DDriveSetResetCountersTitle", ModuleType.dDrive, Program.DDrive, "Device.DDrive1.PistonStrokeCounter")]
        [InlineData("Aquarius:BuretteSetResetCountersTitle", ModuleType.Burette, Program.Burette, "Device.Burette1.PistonStrokeCounter")]
        [InlineData("Aquarius:DPumpSetResetCountersTitle", ModuleType.dPump, Program.Pump, "Device.Pump1.PumpCounter")]
        public async Task SetCounters_TheModuleDefinedInTheFirstStepGetsItsCountersReset(string menuEntry, ModuleType moduleType, string serialNumber, string counter)
        {
            using (var program = new Program())
            {
                // The counter is set on the instrument before connecting, so the value read in the
                // second step is this non-zero one and the reset to 0 is visible.
                program.Instrument.Properties[counter] = new Evteto.MProperty { ValueInt32 = 4711 };
                await program.ConnectAsync();
                // Single throws if the display name is missing or appears in more than one group,
                // so the three InlineData entries must each name exactly one menu entry.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.DisplayName == menuEntry);
                var executable = (WorkflowExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
                // A counters workflow has one chapter: step 0 defines the modules and step 1 edits
                // their counters.
                var steps = executable.Chapters.Single().Items;

                executable.StartItem(steps[0]);
                // The cast fails if starting step 0 did not make the module definition activity
                // current.
                var defineModules = (DefineModulesBaseActivity)executable.CurrentActivity;
                // Modules stay null until the activity has looked up the connected devices;
                // polling avoids reading a half-built list.
                Assert.True(SpinWait.SpinUntil(() => Modules(defineModules) != null, 10000));
                var module = Modules(defineModules).Single(list => list.ModuleType == moduleType).Items.Single();
                // The module of the given type is expected to be the one with the serial number
                // registered in Program, and to be preselected.
                Assert.Equal((serialNumber, true), (module.SerialNumber, module.IsSelected));
                // Proceed is called before step 1 is started, because the counters step works on
                // the modules chosen here.
                defineModules.Proceed();

                executable.StartItem(steps[1]);
                var counters = (ModifyModuleDataWorkflowBaseActivity)executable.CurrentActivity;
                // PropertiesToModify is read only in the Ready state, after the current counter
                // values have been fetched.
                Assert.True(SpinWait.SpinUntil(() => counters.State == ModifyMultipleDataState.Ready, 10000));
                // A single group of properties is expected, and the counter is picked by its
                // property address, which is the same key the instrument's Properties table uses.
                var count = counters.PropertiesToModify.Single().List.Single(property => property.PropertyAddress == counter);
                Assert.Equal("4711", count.CurrentValue);
                count.NewValue = "0";
                // Execute lives on the counters subclass, so the workflow base type is cast down
                // to call it.
                await ((BaseClasses.Data.ModuleCounters.ModuleCountersBaseActivity)counters).Execute();

                // Reading the instrument's property shows that the new value "0" was written
                // through to the device as an Int32 of 0.
                Assert.Equal(0, program.Instrument.Properties[counter].ValueInt32);
                Assert.Equal(ExecutorResult.Completed, steps[1].Result);
            }
        }

        /// <summary>
        /// The dDrive counters from their menu entry: the chapter and the steps the workflow's dashboard shows have their names.
        /// </summary>
        [Fact]
        public async Task SetCounters_TheDashboardNamesItsChapterAndSteps()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.DisplayName == "Aquarius:DDriveSetResetCountersTitle");
                var executable = (WorkflowExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);

                // Prepend puts each chapter's own name before its step names, so a single
                // Assert.All checks chapters and steps alike.
                Assert.All(executable.Chapters.SelectMany(chapter => chapter.Items.Select(step => step.Name).Prepend(chapter.Name)), name => Assert.NotEmpty(name));
            }
        }

        [Fact]
        public async Task FunctionalTests_TheTestChapterHoldsTheTestsOfTheDefinedModulesOnly()
        {
            using (var program = new Program())
            {
                // The technician has the right the report asks for.
                program.Store.RightsManagementData["T1"] = program.Store.RightsManagementData["T1"].Replace("</View1>", "<ServiceDocument114>True</ServiceDocument114></View1>");
                await program.ConnectAsync();
                // The report is found by its executable type name rather than by a display name.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items)
                    .Single(i => i.Type == typeof(Workflow.FunctionalTest.FunctionalTestReport.FunctionalTestReportExecutable).FullName);
                // The dashboard is shown (the executor's current activity changes) once it has looked up the device and the rights.
                var dashboardShown = false;
                // The handler is attached before activation so that the switch of CurrentActivity
                // is not missed; the |= keeps the flag true once it has been seen.
                program.Executor.PropertyChanged += (sender, e) => dashboardShown |= e.PropertyName == nameof(program.Executor.CurrentActivity)
                    && program.Executor.CurrentActivity is Workflow.FunctionalTest.FunctionalTestReport.FunctionalTestReportActivity;
                // Enqueue is passed together with IsUserActivity, as Program also adds it to its
                // own activation flags.
                var executable = (WorkflowExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
                Assert.True(SpinWait.SpinUntil(() => dashboardShown, 10000));

                // Before any modules are defined, the report has one chapter holding one step, the
                // module definition.
                executable.StartItem(executable.Chapters.Single().Items.Single());
                var defineModules = (DefineModulesBaseActivity)executable.CurrentActivity;
                Assert.True(SpinWait.SpinUntil(() => Modules(defineModules) != null, 10000));
                // Deselecting dSens should leave it out of the test chapter built later.
                Modules(defineModules).Single(list => list.ModuleType == ModuleType.dSens).Items.Single().IsSelected = false;
                defineModules.Proceed();
                // Proceeding on the definition step adds the second chapter, the preparation.
                Assert.True(SpinWait.SpinUntil(() => executable.Chapters.Count == 2, 10000));

                executable.StartItem(executable.Chapters[1].Items.Single());
                ((CommonBaseClasses.Certification.CertificateReport.Preparation.AnaNewDevicesPreparationBaseActivity)executable.CurrentActivity).Proceed();
                // Proceeding on the preparation adds the third chapter, which holds the tests.
                Assert.True(SpinWait.SpinUntil(() => executable.Chapters.Count == 3, 10000));

                // Main unit, terminal, dDrive and burette are mandatory, the dPump test optional; the deselected dSens has none.
                Assert.Equal(new[] { true, true, true, true, false }, executable.Chapters[2].Items.Select(test => test.IsMandatory));
            }
        }

        /// <summary>
        /// Gives null while the activity's device data is not yet available, so that callers can
        /// poll until it is.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<BaseClasses.Workflow.DefineModules.Data.IModuleList> Modules(DefineModulesBaseActivity activity)
        {
            try
            {
                // The null-conditional covers an AquariusDevices that is still null.
                return activity.AquariusDevices?.Modules;
            }
            catch (System.NullReferenceException)
            {
                // A NullReferenceException raised while reading the device data is treated the
                // same as no data yet, which keeps SpinUntil polling instead of failing.
                return null;
            }
        }
    }
}
