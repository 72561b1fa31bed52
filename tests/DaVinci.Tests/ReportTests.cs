/*
 * The test writes a minimal balance settings XML into the tools path, named after a bridge serial
 * number, and gives it to the settings report activities as their as-found file. A file for
 * another serial number is refused and leaves the activity with no report. A matching file builds
 * the report, which can then be exported to the DSM store.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;
using BalanceSettingsReportState = PRIRONOR.Calralio.Balance.Report.SettingsReport.BalanceSettingsReportState;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// The balance's exported settings file, made for the bridge of that serial number.
        /// </summary>
        private static string SettingsFile(Program program, string bridgeSerialNumber)
        {
            // The file name is the serial number plus ".xml", in the deployment's tools path.
            string path = Path.Combine(program.DeploymentInfo.ToolsPath, bridgeSerialNumber + ".xml");
            // The file has three groups: an export header, an info group holding the bridge serial
            // number, and one instrument setting whose value is mg.
            File.WriteAllText(path, "<BalanceConfiguration>" +
                "<Group Key=\"BalanceConfigurationExportHeader\" Label=\"Header\"><Item Key=\"Date\" Label=\"Date\" Value=\"2024-01-01\" /></Group>" +
                "<Group Key=\"BalanceInfoHeader\" Label=\"Info\"><Item Key=\"BridgeSerialNumber\" Label=\"SN\" Value=\"" + bridgeSerialNumber + "\" /></Group>" +
                "<Group Key=\"InstrumentSettings\" Label=\"Settings\"><Item Key=\"Unit\" Label=\"Unit\" Value=\"mg\" /></Group>" +
                "</BalanceConfiguration>");
            return path;
        }

        [Fact]
        public async Task InstrumentConfigurationReport_IsBuiltFromTheBridgesSettingsFile_AFileOfAnotherBridgeIsRefused()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<WeighingSettingsReportActivity>();
                // The activity starts without a report, before any file is given.
                Assert.Equal(BalanceSettingsReportState.NoReportAvailable, activity.State);

                // The setter throws on a serial mismatch, sets the error state and leaves the
                // state at NoReportAvailable.
                var error = Assert.Throws<ArgumentException>(() => { activity.AsFoundFileName = SettingsFile(program, "B000000001"); });
                Assert.Equal(Balance.Properties.Text.TheSelectedFileDoesNotMatchDevice, error.Message);
                Assert.Equal(ErrorState.MismatchSerialNumber, activity.ErrorState);
                Assert.Equal(BalanceSettingsReportState.NoReportAvailable, activity.State);

                // A file with the program's own serial number is accepted.
                activity.AsFoundFileName = SettingsFile(program, Program.SerialNumber);

                Assert.Equal(ErrorState.NoError, activity.ErrorState);
                Assert.Equal(BalanceSettingsReportState.AsFoundReportAvailable, activity.State);
                Assert.Equal("mg", activity.Report.Groups.Single(g => g.Key == "InstrumentSettings").Items.Single().ValueAsFound);
                // The file has no EnvironmentalConditions group, yet the report has one, so the
                // report's groups do not come from the file alone.
                var antiStaticKit = activity.Report.Groups.Single(g => g.Key == "EnvironmentalConditions").Items.Single(i => i.Key == "AntiStaticKit");
                Assert.Contains("Balance:InternalAndExternal", antiStaticKit.ValueOptions);
            }
        }

        [Fact]
        public async Task ParameterSettingsReport_IsExportedToDsmAsTheInstrumentConfiguration()
        {
            using (var program = new Program())
            {
                // The document type is registered in the store before connecting so that the
                // export has a target.
                program.Store.ServiceDocumentTypes.Add("InstrumentConfig");
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<DaVinciBalanceSettingsReportActivity>();
                activity.AsFoundFileName = SettingsFile(program, Program.SerialNumber);

                await activity.ExportReport(true);

                Assert.Equal(BalanceSettingsReportState.ReadyToFinish, activity.State);
                // The stored key is built from the customer id, the serial number, the document
                // type, and a file named after that type.
                Assert.Contains(@"C1\" + Program.SerialNumber + @"\InstrumentConfig\InstrumentConfig.xml", program.Store.Files.Keys);
            }
        }
    }
}
