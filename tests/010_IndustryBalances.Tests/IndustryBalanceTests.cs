using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.MC;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using Xunit;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheIndustrialBalanceAndItsHomeScreenShowsTheTerminalsIdentification()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("IndustryBalances", program.Core.Context.DeviceInfo.Name);
                var device = Assert.IsType<IndustryBalance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                Assert.Equal("T60 220.0000 g", home.InstrumentType);
                Assert.Equal("1.10", home.SwVersion);
                Assert.Equal("10.2.0.7.1", home.Tdnr);
                Assert.Equal(Program.SerialNumber, home.SerialNumber);
                // The device reads the unit from the weights of a reading, the serial number from the components.
                Assert.Equal(Unit.Gram, await device.GetHostUnitAsync(CancellationToken.None));
                Assert.Equal(Program.SerialNumber, await device.GetSerialNumberAsync(CancellationToken.None));
            }
        }

        [Fact]
        public async Task BalanceKnowingNeitherCellIdCommand_FailsTheCellIdRead()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var balance = (IBalance)program.Core.Context.Device;

                await Assert.ThrowsAsync<Sics.SyntaxErrorException>(() => balance.GetCellIdAsync(CancellationToken.None));

                Assert.Contains("XP0361", program.Instrument.ReceivedLines);
                Assert.Contains("XP0305", program.Instrument.ReceivedLines);
            }
        }

        [Fact]
        public void OnlyModelsEndingInAnApprovalMarkAreApproved_AModelIsNeeded()
        {
            var decomposer = new ModelDecomposer();

            Assert.True(decomposer.IsApprovedModel("IB60/A"));
            Assert.True(decomposer.IsApprovedModel("IB60/AC"));
            Assert.False(decomposer.IsApprovedModel("IB60/AX"));
            Assert.Throws<ArgumentNullException>(() => decomposer.IsApprovedModel(""));
        }
    }

    public class BalanceDisplayTests
    {
        private static string Grams(decimal gram) => gram.ToString("F4", CultureInfo.CurrentCulture) + " g";

        private static async Task<BalanceDisplay.BalanceDisplay> StartDisplayAsync(Program program)
        {
            await program.Core.StartToolAsync(typeof(BalanceDisplay.BalanceDisplay).FullName);
            var display = program.Core.RunningTools.OfType<BalanceDisplay.BalanceDisplay>().Single();
            await Program.Until(() => display.CurrentWeight != null);
            return display;
        }

        [Fact]
        public async Task Display_ShowsTheNetAndTareWeightOfTheReading_TareMovesTheLoadIntoTheTare()
        {
            using (var program = new Program())
            {
                program.Instrument.LoadGram = 12.5m;
                await program.ConnectAsync();
                var display = await StartDisplayAsync(program);
                var viewModel = new BalanceDisplayViewModel(display);
                Assert.Equal(Grams(12.5m), viewModel.DisplayText);
                Assert.Equal("T: " + Grams(0m), viewModel.TareWeightText);

                await display.TareAsync();
                await Program.Until(() => display.CurrentTareWeight.Reading.Gram == 12.5m);
                program.Instrument.LoadGram = 15m;
                await Program.Until(() => display.CurrentWeight.Reading.Gram == 2.5m);

                Assert.Equal(Grams(2.5m), viewModel.DisplayText);
                Assert.Equal("T: " + Grams(12.5m), viewModel.TareWeightText);
                Assert.False(viewModel.IsInStableSymbolVisible);
                program.Core.StopTool(typeof(BalanceDisplay.BalanceDisplay).FullName);
                Assert.Equal(ToolState.Stopped, display.ToolState);
            }
        }

        [Fact]
        public async Task Display_LoadOverTheCapacityShowsOverload_BalanceRefusingTheReadingGoesOffline()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var display = await StartDisplayAsync(program);
                var viewModel = new BalanceDisplayViewModel(display);

                program.Instrument.LoadGram = 300m;
                await Program.Until(() => display.CurrentWeight.LoadRange == LoadRange.Overload);
                Assert.Equal(Text.Overload, viewModel.DisplayText);

                program.Instrument.Industrial = false;
                await Program.Until(() => display.State == BalanceDisplayState.Offline);
                Assert.Equal(Text.NoValueAvailable, viewModel.DisplayText);
                Assert.False(viewModel.TareCommand.CanExecute());
                program.Core.StopTool(typeof(BalanceDisplay.BalanceDisplay).FullName);
            }
        }
    }

    public class MassComparatorTests
    {
        [Fact]
        public async Task AsFoundWorkflow_ChainsTheCertificateAndTheFamilysTestsMandatoryRepeatabilityFirst()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var workflow = (McAsFoundTestExecutable)await program.StartExecutableAsync<McAsFoundTestExecutable>();

                var items = workflow.Chapters.Single().Items;
                Assert.IsType<CertificateWorkflowItem>(items[0]);
                Func<Type, string> name = program.Core.GetActivityDisplayName;
                Assert.Equal(new[]
                {
                    name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)),
                    name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)),
                    name(typeof(McEccentricityTestActivity)), name(typeof(McLinearityDifferentialTestActivity)), name(typeof(McSensitivityTestActivity))
                }, items.Skip(1).Select(item => item.Name));
                Assert.Equal(new[] { true, true, false, false, false, false, false }, items.Skip(1).Select(item => item.IsMandatory));
            }
        }

        [Fact]
        public async Task AsLeftWorkflow_OfAnAdjustedBalanceOffersTheTestsAtOnceTheMandatoryOnesNext()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var workflow = (McAsLeftTestExecutable)await program.StartExecutableAsync<McAsLeftTestExecutable>();

                var chapter = workflow.Chapters.Single();
                Assert.Equal(Balance.Properties.Text.AsLeftTestMCWorkflowTitle, chapter.Name);
                Func<Type, string> name = program.Core.GetActivityDisplayName;
                Assert.Equal(new[] { name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)) },
                    chapter.Items.Where(item => item.IsNext).Select(item => item.Name));
                Assert.Equal(new[] { true, true, false, false, false, false, false }, chapter.Items.Select(item => item.IsMandatory));
                Assert.All(chapter.Items, item => Assert.True(workflow.CanStartItem(item)));
            }
        }

        [Fact]
        public async Task CertificateChapter_HoldsTheFinishedTestsInTheChaptersOrderWithTheirResults()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Nothing of the balance workflows asks for the certificate chapter yet: the factory is made with the
                // program's activity factory, which names the items after the device class file.
                ICertificateTestChapterFactory factory = new Report.CertificateReport.McCertificateTestChapterFactory(program.Core, null, program.Core);

                var chapter = factory.CreateTestChapter(new Dictionary<object, ExecutorResult>
                {
                    [MassComparatorTest.McSensitivity] = ExecutorResult.Passed,
                    [MassComparatorTest.McExternalRepeatabilityAbaMandatory] = ExecutorResult.Failed,
                });

                Assert.Equal(new[] { program.Core.GetActivityDisplayName(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity)),
                    program.Core.GetActivityDisplayName(typeof(McCertificateSensitivityTestActivity)) }, chapter.Items.Select(item => item.Name));
                Assert.Equal(ExecutorResult.Failed, chapter.Items[0].Result);
                Assert.Equal(ExecutorResult.Passed, chapter.Items[1].Result);
                Assert.Equal(new[] { true, false }, chapter.Items.Select(item => item.IsMandatory));
                Assert.Empty(factory.CreateTestChapter(new Dictionary<object, ExecutorResult>()).Items);
            }
        }
    }
}
