/*
 * Checks that a reference burette stored through the calibration tools activity is offered by the
 * burette calibration workflow. The test creates a 10 mL reference burette with serial RB0001 and
 * confirms that the tool input file in the certificate export folder contains that serial. It then
 * finds the burette calibration executable among the device info's items and runs the
 * define-modules step followed by the calibration step. The calibration must settle on the 10 mL
 * volume and list exactly one 10 mL burette with that serial.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public async Task BuretteCalibration_OffersTheStoredReferenceBuretteOfTheDefinedBurettesVolume()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var tools = await program.StartAsync<ManageCalibrationToolsActivity>();
                tools.CalibrationToolType = CalibrationToolType.ReferenceBurette10ML;
                tools.ActivityFunction = CalibrationToolManagmentDataFunction.CreateNew;
                // Proceed is called once after the tool type and function are chosen, and again
                // after the first two properties of the new entry are filled. The file check below
                // relies on the second call having stored the entry.
                tools.Proceed();
                var burette = tools.CalibrationToolsDataList.BuretteDataList.SelectedBurette.ReferenceBuretteData;
                ((SingleStringBaseProperty)burette.Properties[0]).NewValue = "RB0001";
                ((SingleStringBaseProperty)burette.Properties[1]).NewValue = "C-17";
                tools.Proceed();
                var file = Path.Combine(CommonBaseConstants.CertificateExportStoragePath, AquariusConstants.CalibrationToolBuretteInputFileName);
                Assert.Contains("RB0001", File.ReadAllText(file));

                // The executable is looked up by its full type name across the items of all
                // groups. Single throws unless exactly one item has that type.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items)
                    .Single(i => i.Type == typeof(Workflow.Burette.BuretteCalibration.BuretteCalibrationExecutable).FullName);
                var executable = (WorkflowExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
                var steps = executable.Chapters.Single().Items;
                // The steps run in order: the first step defines the modules, and the second one
                // calibrates with them.
                executable.StartItem(steps[0]);
                var defineModules = (DefineModulesBaseActivity)executable.CurrentActivity;
                // Waits up to ten seconds for WorkflowTests.Modules to return the modules the
                // define-modules activity read, before calling Proceed on it.
                Assert.True(SpinWait.SpinUntil(() => WorkflowTests.Modules(defineModules) != null, 10000));
                defineModules.Proceed();

                executable.StartItem(steps[1]);
                var calibration = (BuretteCalibrationBaseActivity)executable.CurrentActivity;
                // The calibration first has to leave Initializing. It is then expected to be
                // selecting tools for the 10 mL volume, the same type as the burette created
                // above.
                Assert.True(SpinWait.SpinUntil(() => calibration.State != CalibrationActivityState.Initializing, 10000));
                Assert.Equal((CalibrationToolType.ReferenceBurette10ML, CalibrationActivityState.SelectingCalibrationTools), (calibration.BuretteVolume, calibration.State));
                Assert.Equal("RB0001", calibration.CalibrationToolsDataList.BuretteDataList.List10ML.Single().ReferenceBuretteData.SerialNumber);
            }
        }
    }
}
