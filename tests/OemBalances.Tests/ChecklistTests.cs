/*
 * Drives OEM module activities end to end. Each test builds a program for one model, connects it,
 * finds the activity's menu item by the type's full name and activates it as a user activity. It
 * then answers or sets the activity as a user would. Finally it checks the result together with
 * what the record processor or the instrument object received.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.OemBalances.Checklist;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class ChecklistTests
    {
        [Fact]
        public async Task CleaningAndInspection_ModuleStepsDoneOrNotApplicable_PassesAndRecordsEachStep()
        {
            using (var program = new Program("JALRATO"))
            {
                var records = new RecordTexts();
                // The processor is added before connecting, so it also receives records written
                // while the program connects.
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                // Single fails the test if no group lists the checklist or if more than one group
                // does, so the lookup also proves the menu offers it exactly once.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(CleaningAndInspectionActivity).FullName);
                var checklist = (CleaningAndInspectionActivity)await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);

                await checklist.StartAsync();
                var steps = checklist.Checklist.ToList();
                // Every step is first answered with its first option.
                steps.ForEach(step => step.Options.First().IsChecked = true);
                // The seventh step (index 6) is then switched to its last option. The expected
                // record below has Balance:NA right after Balance:CheckDraftShieldOem, and the
                // checklist must still pass.
                steps[6].Options.First().IsChecked = false;
                steps[6].Options.Last().IsChecked = true;
                await checklist.Finish();

                Assert.Equal(ExecutorResult.Passed, checklist.Result);
                // Last takes the newest record whose first text is the activity's full type name.
                // SkipWhile then jumps to a step's label, and Take pairs that label with the
                // answer text that follows it.
                var record = records.Texts.Last(texts => texts[0] == typeof(CleaningAndInspectionActivity).FullName);
                Assert.Equal(new[] { "Balance:RemovePartsJalrato", "Balance:ChecklistResultDone" }, record.SkipWhile(text => text != "Balance:RemovePartsJalrato").Take(2));
                Assert.Equal(new[] { "Balance:CheckDraftShieldOem", "Balance:NA", "Balance:CheckACPowerAdapterOem", "Balance:ChecklistResultDone" },
                    record.SkipWhile(text => text != "Balance:CheckDraftShieldOem").Take(4));
            }
        }

        /// <summary>
        /// Runs once for each OEM model. The module must start unlocked, and after the activity
        /// finishes with the lock set, the instrument's lock value must read 1.
        /// </summary>
        [Theory]
        [InlineData("CALDANOR")]
        [InlineData("JALRATO")]
        [InlineData("PBK")]
        [InlineData("SELDEVEX")]
        [InlineData("TORDEVIO")]
        [InlineData("WMF")]
        [InlineData("WMS")]
        public async Task ServiceMenuLock_ReadsTheModulesLockAndLocksItsServiceMenu(string model)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(Inspection.ServiceMenuLockActivity).FullName);
                var activity = (Inspection.ServiceMenuLockActivity)await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
                Assert.Equal(ServiceMenuLock.Unlocked, activity.ServiceMenuLock);

                activity.ServiceMenuLock = ServiceMenuLock.Locked;
                await activity.Finish();

                // This activity reports Completed, not Passed, when it finishes.
                Assert.Equal(ExecutorResult.Completed, activity.Result);
                Assert.Equal(1, program.Instrument.ServiceMenuLock);
            }
        }
    }
}
