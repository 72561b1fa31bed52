/*
 * Checks three parts of the Tigris balance support against a connected program. The first is the
 * load cell balance's terminal detection and model decomposer. The second is the certificate test
 * chapter rebuilt from finished results, and the third is the gate between the load data
 * executable's two steps. Each test only calls objects built from, or handed out by, the program's
 * Core and Executor, and runs no activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Workflow;
using Xunit;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LoadCellBalanceTests
    {
        /// <summary>
        /// A load cell with a terminal of its own: the bridge model the decomposer derives from the model differs from
        /// the model, and the terminal type follows the model's prefix.
        /// </summary>
        [Fact]
        public async Task LoadCell_HasATerminalWhenItsBridgeModelDiffers_ModelsOfOtherFamiliesAreRefused()
        {
            using (var program = new Program("WXSS205"))
            {
                await program.ConnectAsync();
                // On WXSS205 the connected device must be the WxsWxt balance, and HasTerminal must
                // report a terminal for it.
                var balance = Assert.IsType<WxsWxt.Balance>(program.Core.Context.Device);
                var decomposer = new WxsWxt.ModelDecomposer(program.Core);

                Assert.True(await balance.HasTerminal(CancellationToken.None));
                // The mappings are pinned as exact strings. A model of another family, XP205 here,
                // makes GetBridgeModelByBalanceModel throw ArgumentException.
                Assert.Equal("WXS205S", decomposer.GetBridgeModelByBalanceModel("WXSS205"));
                Assert.Equal("WXT205TDU", decomposer.GetBridgeModelByBalanceModel("WXTS205DU"));
                Assert.Equal("JST", decomposer.GetTerminalModelByBalanceModel("WXTJ205"));
                // IsTerminalModelOk refuses SWT as the terminal for WXTP3DU.
                Assert.False(decomposer.IsTerminalModelOk("SWT", "WXTP3DU"));
                Assert.Throws<ArgumentException>(() => decomposer.GetBridgeModelByBalanceModel("XP205"));
            }
        }
    }

    public class CertificateTests
    {
        /// <summary>
        /// The certificate chapter built again from the results of the tests already done: only those, in the
        /// chapter's order, under the names of their tests, with their results.
        /// </summary>
        [Fact]
        public async Task McCertificateChapter_FromFinishedResults_HoldsOnlyTheFinishedTestsWithTheirResults()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var factory = new Report.CertificateReport.McCertificateTestChapterFactory(program.Core, null, program.Core);

                // Results are keyed by test and given here in the reverse of the chapter's order,
                // so the asserts show the chapter applies its own order.
                var chapter = factory.CreateTestChapter(new Dictionary<object, ExecutorResult>
                {
                    [MassComparatorTest.McSensitivity] = ExecutorResult.Failed,
                    [MassComparatorTest.McEccentricity] = ExecutorResult.Accepted,
                    [MassComparatorTest.McExternalRepeatabilityAbaMandatory] = ExecutorResult.Passed
                });

                Assert.Equal(new[] { Text.RepeatabilityAbaMandatory, Text.Eccentricity, Text.Sensitivity }, chapter.Items.Select(item => item.Name));
                // Of the three items, only the mandatory repeatability test is marked mandatory.
                Assert.Equal(new[] { true, false, false }, chapter.Items.Select(item => item.IsMandatory).ToArray());
                Assert.Equal(new[] { ExecutorResult.Passed, ExecutorResult.Accepted, ExecutorResult.Failed }, chapter.Items.Select(item => item.Result).ToArray());
            }
        }
    }

    public class LoadDataTests
    {
        [Fact]
        public async Task LoadData_OffersTheTypeDataOnlyAfterTheLoadCellDataHasPassed()
        {
            using (var program = new Program("XPE205"))
            {
                await program.ConnectAsync();
                // The executable is found among the device's group items by its type's full name
                // and activated as a user activity.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(Workflow.LoadDataExecutable).FullName);
                var executable = (Workflow.LoadDataExecutable)await program.Executor.ActivateExecutableAsync(item, Core.ActivationFlags.IsUserActivity);

                var steps = executable.Chapters.Single().Items;
                // In the Start state only the first of the two steps can start. The type-data step
                // stays closed and the executable cannot finish yet.
                Assert.Equal(2, steps.Count);
                Assert.True(executable.CanStartItem(steps[0]));
                Assert.False(executable.CanStartItem(steps[1]));
                Assert.Equal(LoadDataState.Start, executable.State);
                Assert.False(executable.CanFinish);
            }
        }
    }
}
