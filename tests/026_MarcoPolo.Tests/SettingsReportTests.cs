using System.IO;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class SettingsReportTests
    {
        private static string SettingsFile(Program program, string name, string unit)
        {
            string path = Path.Combine(program.UserFolder, name);
            File.WriteAllText(path, "<BalanceConfiguration>" +
                "<Group Key=\"BalanceConfigurationExportHeader\" Label=\"Header\"><Item Key=\"Date\" Label=\"Date\" Value=\"2026-01-01\" /></Group>" +
                "<Group Key=\"BalanceInfoHeader\" Label=\"Info\"><Item Key=\"BridgeSerialNumber\" Label=\"SN\" Value=\"" + Program.SerialNumber + "\" /></Group>" +
                "<Group Key=\"InstrumentSettings\" Label=\"Settings\"><Item Key=\"Unit\" Label=\"Unit\" Value=\"" + unit + "\" /></Group>" +
                "</BalanceConfiguration>");
            return path;
        }

        private static async Task<WeighingSettingsReportActivityViewModel> OpenScreen(Program program)
        {
            var activity = await program.StartActivityAsync<WeighingSettingsReportActivity>();
            return new WeighingSettingsReportActivityViewModel(activity, program.Container.GetInstance<IMediaManager>(), program.Container.GetInstance<IEventNotifier>());
        }

        [Fact]
        public async Task InstrumentConfigurationReport_ScreenBuildsItsRowsFromTheFileAndAfterReopening()
        {
            using (var program = new Program("LA204"))
            {
                program.Store.RightsManagementData["T1"] = program.Store.RightsManagementData["T1"].Replace("</View1>", "<DmsSetupReport>True</DmsSetupReport></View1>");
                await program.ConnectAsync();

                var screen = await OpenScreen(program);
                screen.AsFoundFileName = SettingsFile(program, "found.xml", "g");
                Assert.Null(screen.GetErrors(nameof(screen.AsFoundFileName)));
                Assert.Equal(BalanceSettingsReportState.EditModeNew, screen.Activity.State);
                Assert.Equal(6, screen.EditableItems.Count);
                screen.ProceedCommand.Execute();
                screen.ProceedCommand.Execute();
                Assert.Equal(BalanceSettingsReportState.Finished, screen.Activity.State);

                screen = await OpenScreen(program);
                screen.IsAsFoundAndAsLeftButtonChecked = true;
                await Program.Until(() => screen.Activity.State == BalanceSettingsReportState.AwaitingAsLeftFile);
                screen.AsFoundFileName = SettingsFile(program, "left.xml", "mg");
                Assert.Null(screen.GetErrors(nameof(screen.AsFoundFileName)));
                Assert.Equal(BalanceSettingsReportState.EditFinalAsLeft, screen.Activity.State);
                Assert.Equal(6, screen.EditableItems.Count);
            }
        }
    }
}
