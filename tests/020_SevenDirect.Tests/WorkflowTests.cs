using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.SevenDirectMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestResistivity;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    public class WorkflowTests
    {
        [Fact]
        public async Task Maintenance_Prepared_ItsLastTestIsTheResistivityInputsTest()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((94.98m, 1.0000m));
                await program.ConnectAsync();
                var maintenance = (SevenDirectMaintenanceExecutable)await program.StartExecutableAsync<SevenDirectMaintenanceExecutable>();
                var preparation = (Activities.Maintenance.MaintenanceReport.Preparation.PreparationActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Single().Items.Single());
                preparation.Proceed();

                // The SD20/SD50 variant's inputs test, handed to the maintenance by the device container.
                Assert.IsType<InputsTestResistivityActivity>(((Workflow.ActivityWorkflowItem)maintenance.Chapters.Last().Items.Last()).CreateActivity());
            }
        }

        [Fact]
        public async Task Certification_PreparedWithTheToolFiles_OffersTheAsFoundTestsAndReportsTheirResults()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                await program.ConnectAsync();
                var certification = (SevenDirectCertificateReportExecutable)await program.StartExecutableAsync<SevenDirectCertificateReportExecutable>();
                var preparationItem = certification.Chapters.Single().Items.Single();
                // The instrument's firmware (1.0.3) keeps a next service date: that step is queued.
                Assert.True(SpinWait.SpinUntil(() => certification.UpcomingChapters.Contains("Set service date"), 10000));
                Assert.Equal(new[] { "As found test", "Define next steps", "As left test", "Create certificate", "Set service date" }, certification.UpcomingChapters);

                var preparation = (PreparationActivity)await program.StartItemAsync(certification, preparationItem);
                // The meter calibration kit's file is not there yet.
                Assert.Equal(PreparationActivityState.MissingFileError, preparation.State);
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                preparation = (PreparationActivity)await program.StartItemAsync(certification, preparationItem);
                preparation.Proceed();

                // The tests of the as-found test chapter, named as the menu names them.
                Assert.Equal(new[] { "pH mV input", "pH temp NTC 30kΩ", "Temp input" }, certification.Chapters.Last().Items.Select(item => item.Name));
                var test = (PhMvInputActivity)await program.StartItemAsync(certification, certification.Chapters.Last().Items[0]);
                ToolFiles.Select(test, ToolFiles.Voltmeter);
                await test.Proceed();
                ToolFiles.WaitForMethod(test);
                await test.Proceed();

                Assert.Equal(ExecutorResult.Passed, certification.Chapters.Last().Items[0].Result);
                Assert.Contains(program.Store.ServiceEvents, e => e.SerialNumber == Program.SerialNumber);
            }
        }
    }
}
