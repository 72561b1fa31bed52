/*
 * Tests the record-creation step and the report step with a file handler whose calls are only
 * logged into _calls. CreateDefReportXmlAsync logs "create" and, on request, returns a faulted
 * task. AddDataToFile logs the HasRemark and Remark values of the section it gets, as
 * "HasRemark:Remark". The tests compare this log with the states and results of the activity and
 * its view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Tests;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using Xunit;

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// The last step of a service: the report (record) is created from the customer report file.
    /// </summary>
    public class CreateRecordTests
    {
        /// <summary>
        /// Call log of the handler, new for each test.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        /// <summary>
        /// With creationFails set, the create call returns a task faulted with
        /// InvalidOperationException instead of a completed one.
        /// </summary>
        private ICustomerReportFileHandler Files(bool creationFails = false) => Fake<ICustomerReportFileHandler>.Create(new Dictionary<string, Func<object[], object>>
        {
            { "CreateDefReportXmlAsync", a => { _calls.Add("create"); return creationFails ? Task.FromException(new InvalidOperationException()) : Task.FromResult(0); } },
            { "AddDataToFile", a => { _calls.Add(((BinSection)a[0]).GetValueAsString("HasRemark") + ":" + ((BinSection)a[0]).GetValueAsString("Remark")); return null; } },
        });

        [Fact]
        public async Task RecordIsCreated()
        {
            var activity = new CreateRecordBaseActivity(Files());
            var viewModel = new CreateRecordBaseActivityViewModel(activity);
            var completed = false;
            activity.Completed += (s, e) => completed = true;

            // Proceeding takes two calls: the first creates the report and the second finishes the
            // step.
            await activity.ProceedAsync();
            Assert.Equal(new[] { "create" }, _calls);
            Assert.Equal(CreateRecordState.Created, activity.State);
            Assert.Equal(ExecutorResult.Success, activity.Result);
            Assert.Equal(InstructionCharacter.CheckMark, viewModel.Instruction.Character);
            Assert.True(viewModel.ProceedCommand.CanExecute());

            // The second call raises Completed and leaves nothing to proceed to.
            await activity.ProceedAsync();
            Assert.True(completed);
            Assert.Equal(CreateRecordState.Finished, activity.State);
            Assert.False(viewModel.ProceedCommand.CanExecute());
        }

        [Fact]
        public async Task FailedCreationIsShownAndStillFinishes()
        {
            var activity = new CreateRecordBaseActivity(Files(creationFails: true));
            var viewModel = new CreateRecordBaseActivityViewModel(activity);

            // The faulted task is not rethrown here. The failure shows as CreatingFailed, an Error
            // result and a cross, and the button offers Finish.
            await activity.ProceedAsync();

            Assert.Equal(CreateRecordState.CreatingFailed, activity.State);
            Assert.Equal(ExecutorResult.Error, activity.Result);
            Assert.Equal(InstructionCharacter.Cross, viewModel.Instruction.Character);
            Assert.Equal(Calralio.Properties.Text.Finish, viewModel.ProceedLabel);
        }

        [Fact]
        public async Task ReportStepWithoutPermissionOnlyKeepsTheRemarkAndFails()
        {
            var activity = new CreateReportActivity();
            activity.SetCustomerReportFileHandler(Files());
            // setConfiguration returns true only for a CreateReportActivityConfiguration; any
            // other object gives false.
            Assert.True(activity.setConfiguration(new CreateReportActivityConfiguration { HasPermission = false, IsRemarkVisible = true }));
            Assert.False(activity.setConfiguration(new object()));
            activity.Remark = "Door left open";
            // A 301-character remark is refused with ArgumentException, and the earlier remark is
            // still the one written.
            Assert.Throws<ArgumentException>(() => activity.Remark = new string('x', 301));

            // Without permission, proceeding writes only the remark section (HasRemark True) and
            // never calls create, and the step fails.
            await activity.ProceedAsync();

            Assert.Equal(new[] { "True:Door left open" }, _calls);
            Assert.Equal(ExecutorResult.Failed, activity.Result);
        }
    }
}
