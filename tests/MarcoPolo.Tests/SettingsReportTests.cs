/*
 * Tests the instrument configuration report through its view model, the way the shell drives it.
 * Program.MakeScreens returns a dictionary that receives a view model for each activity started
 * afterwards, and OpenScreen looks up the report's one. Each program first gets the report right
 * through AllowedToReport. The as-found and as-left settings come either from small XML files
 * written by SettingsFile or from the connected balance. The tests check the report's state, its
 * editable rows, and which as-left rows are flagged as different.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class SettingsReportTests
    {
        /// <summary>
        /// Writes a minimal configuration export into the program's user folder: a header group, an
        /// info group carrying the simulated balance's bridge serial number, and one instrument
        /// setting, the unit, which the tests vary between files.
        /// </summary>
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

        /// <summary>
        /// Starts the menu item with its screen made as the shell makes it.
        /// </summary>
        private static async Task<WeighingSettingsReportActivityViewModel> OpenScreen(Program program, Dictionary<IModel, IViewModel> screens)
        {
            var activity = await program.StartActivityAsync<WeighingSettingsReportActivity>();
            // The dictionary is filled as activities start, so MakeScreens must be called before
            // this; a missing entry makes the indexer throw KeyNotFoundException.
            return (WeighingSettingsReportActivityViewModel)screens[activity];
        }

        private static Program AllowedToReport(string model)
        {
            var program = new Program(model);
            // Grants the DmsSetupReport right by inserting it just before the closing View1 tag of
            // the T1 rights entry; if that tag is absent the string is left unchanged.
            program.Store.RightsManagementData["T1"] = program.Store.RightsManagementData["T1"].Replace("</View1>", "<DmsSetupReport>True</DmsSetupReport></View1>");
            return program;
        }

        [Fact]
        public async Task InstrumentConfigurationReport_ScreenBuildsItsRowsFromTheFileAndAfterReopening()
        {
            using (var program = AllowedToReport("LA204"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();

                var screen = await OpenScreen(program, screens);
                // Assigning the file name loads the file at once; with no validation error the
                // report moves straight to editing a new report.
                screen.AsFoundFileName = SettingsFile(program, "found.xml", "g");
                Assert.Null(screen.GetErrors(nameof(screen.AsFoundFileName)));
                Assert.Equal(BalanceSettingsReportState.EditModeNew, screen.Activity.State);
                // LA204 loaded from the file gives six editable rows, against four for ML204T read
                // from the balance below.
                Assert.Equal(6, screen.EditableItems.Count);
                // Two presses of Proceed take the report from editing to Finished.
                screen.ProceedCommand.Execute();
                screen.ProceedCommand.Execute();
                Assert.Equal(BalanceSettingsReportState.Finished, screen.Activity.State);

                screen = await OpenScreen(program, screens);
                // Checking the as-found-and-as-left option makes the reopened report wait for an
                // as-left file; the switch completes asynchronously, so the test polls for it.
                screen.IsAsFoundAndAsLeftButtonChecked = true;
                await Program.Until(() => screen.Activity.State == BalanceSettingsReportState.AwaitingAsLeftFile);
                // In this state the same AsFoundFileName property takes the as-left file.
                screen.AsFoundFileName = SettingsFile(program, "left.xml", "mg");
                Assert.Null(screen.GetErrors(nameof(screen.AsFoundFileName)));
                Assert.Equal(BalanceSettingsReportState.EditFinalAsLeft, screen.Activity.State);
                Assert.Equal(6, screen.EditableItems.Count);
            }
        }

        [Fact]
        public async Task InstrumentConfigurationReport_ReadFromTheBalance_OpensANewReportOnItsScreen()
        {
            using (var program = AllowedToReport("ML204T"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();

                var screen = await OpenScreen(program, screens);

                // With no file given, the ML204T settings are read from the balance and open a new
                // report directly.
                Assert.Equal(BalanceSettingsReportState.EditModeNew, screen.Activity.State);
                Assert.Equal(ReportMode.ModeNew, screen.Activity.Mode);
                Assert.Equal(4, screen.EditableItems.Count);
            }
        }

        [Fact]
        public async Task InstrumentConfigurationReport_AsLeftSettingsThatDifferFromTheAsFoundOnesAreMarkedOnTheirRows()
        {
            using (var program = AllowedToReport("ML204T"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var screen = await OpenScreen(program, screens);
                // DraftShield's as-found value is set to Yes, so the No entered as its as-left
                // value below differs.
                screen.EditableItems.Single(row => row.Key == "DraftShield").ValueAsFound = "Balance:Yes";
                screen.ProceedCommand.Execute();
                screen.ProceedCommand.Execute();
                // During the service the environment goes from "stable" to "very unstable" and the draft shield is taken off.
                program.Instrument.WeighingSettings[1] = 4;

                screen = await OpenScreen(program, screens);
                screen.IsAsFoundAndAsLeftButtonChecked = true;
                // No file is given here; the reopened report reaches EditFinalAsLeft by itself.
                await Program.Until(() => screen.Activity.State == BalanceSettingsReportState.EditFinalAsLeft);
                var draftShield = screen.EditableItems.Single(row => row.Key == "DraftShield");
                draftShield.ValueAsLeft = "Balance:No";

                var rows = screen.Groups.Single(g => g.Key == SettingsReport.KEY_InstrumentSettings).Items;
                // In the instrument settings group only Environment, changed on the balance, is
                // flagged; DraftShield is flagged too but lies outside that group.
                Assert.Equal(new[] { "Environment" }, rows.Where(row => row.AsLeftValueHasError).Select(row => row.Key));
                Assert.True(draftShield.AsLeftValueHasError);
                // Flagged differences only mark rows; the report can still go on.
                Assert.True(screen.ProceedCommand.CanExecute());
            }
        }
    }
}
