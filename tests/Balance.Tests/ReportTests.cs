/*
 * Builds, suspends, resumes and exports the parameter settings report with
 * BalanceSettingsReportActivity, reading settings XML files written into a per-instance temp
 * folder. The constructor creates that folder and the one DSM device that GetDsmDevices returns.
 * Each CreateActivity call wires a new activity to that device list and to an IArmService whose
 * AddServiceFileAsync records uploads. It also gives the activity a SettingsReportFileHandler on
 * the same folder, so a report saved by one activity is found by the next. SettingsFile writes a
 * minimal export holding a header, an info group and one Unit item. Dispose deletes the folder
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The parameter settings report from the balance's exported settings files: built as found,
    /// suspended, resumed with the as-left file and exported to DSM.
    /// </summary>
    public sealed class ReportTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so suspended reports left by
        /// other instances are not picked up.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "002report" + Guid.NewGuid().ToString("N"));
        private readonly RecordSpy _records = new RecordSpy();
        private readonly List<string> _uploaded = new List<string>();
        /// <summary>
        /// The field is read when GetDsmDevices is called and when CreateActivity runs, so a test
        /// can replace it before CreateActivity, as DeviceUnknownToDsmGetsNoReport does.
        /// </summary>
        private IDsmDevice[] _dsmDevices;

        public ReportTests()
        {
            Directory.CreateDirectory(_folder);
            // The serial number B123 matches the BridgeSerialNumber item that SettingsFile writes.
            var device = Fake<IDsmDevice>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_Id"] = a => 42L,
                ["get_SerialNumber"] = a => "B123",
                ["get_ModelName"] = a => "XS205",
                ["get_DsmCustomer"] = a => Fake<IDsmCustomer>.Create(new Dictionary<string, Func<object[], object>> { ["get_Id"] = b => "C1" }),
            });
            _dsmDevices = new[] { device };
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private string SettingsFile(string name, string unit)
        {
            string path = Path.Combine(_folder, name);
            // Only the Unit value differs between files, so the as-found and as-left values of the
            // single InstrumentSettings item show which file each value came from.
            File.WriteAllText(path, "<BalanceConfiguration>" +
                "<Group Key=\"BalanceConfigurationExportHeader\" Label=\"Header\"><Item Key=\"Date\" Label=\"Date\" Value=\"2024-01-01\" /></Group>" +
                "<Group Key=\"BalanceInfoHeader\" Label=\"Info\"><Item Key=\"BridgeSerialNumber\" Label=\"SN\" Value=\"B123\" /></Group>" +
                "<Group Key=\"InstrumentSettings\" Label=\"Settings\"><Item Key=\"Unit\" Label=\"Unit\" Value=\"" + unit + "\" /></Group>" +
                "</BalanceConfiguration>");
            return path;
        }

        private BalanceSettingsReportActivity CreateActivity()
        {
            // FirstOrDefault gives null when the list is empty, and the context then reports no
            // DSM device.
            var device = _dsmDevices.FirstOrDefault();
            var user = Fake<IDsmUser>.Create(new Dictionary<string, Func<object[], object>> { ["get_TechnicianId"] = a => "T1", ["get_DisplayName"] = a => "Tech" });
            var session = Fake<IDsmSession>.Create(new Dictionary<string, Func<object[], object>> { ["get_User"] = a => user });
            var context = Fake<IContext>.Create(new Dictionary<string, Func<object[], object>> { ["get_DsmDevice"] = a => device });
            var core = Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_Context"] = a => context, ["get_Session"] = a => session });
            // The rights data sets DmsSetupReport to True. AddServiceFileAsync stores its fourth
            // argument and reports success, so the number of entries in _uploaded equals the
            // number of uploads.
            var arm = Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetRightsManagementDataAsync"] = a => Task.FromResult("<DRM><ApplicationSettings><Application><View1><DmsSetupReport>True</DmsSetupReport></View1></Application></ApplicationSettings></DRM>"),
                ["GetServiceDocumentTypeAsync"] = a => Task.FromResult(new ServiceDocumentType()),
                ["AddServiceFileAsync"] = a => { _uploaded.Add((string)a[3]); return Task.FromResult(true); },
            });
            var dsm = Fake<IDsmService>.Create(new Dictionary<string, Func<object[], object>> { ["GetDsmDevices"] = a => Task.FromResult(_dsmDevices) });
            return new BalanceSettingsReportActivity(core, arm, _records, new FileReportCreator(), Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()), dsm)
            {
                FileHandler = new SettingsReportFileHandler(_folder),
            };
        }

        private static async Task Open(SettingsReportActivity activity)
        {
            await activity.ActivateAsync();
            await activity.ActivatedAsync();
        }

        /// <summary>
        /// Single throws unless the InstrumentSettings group appears exactly once and holds exactly
        /// one item, so this helper also checks the shape of the report.
        /// </summary>
        private static SettingsItem Unit(SettingsReportActivity activity) =>
            activity.Report.Groups.Single(g => g.Key == SettingsReport.KEY_InstrumentSettings).Items.Single();

        [Fact]
        public async Task ReportSuspendedAsFoundIsExportedWithTheAsLeftSettings()
        {
            var asFound = CreateActivity();
            await Open(asFound);
            asFound.AsFoundFileName = SettingsFile("found.xml", "g");
            // With only the as-found file set, SaveReport leaves a suspended report in the folder
            // for the next activity.
            asFound.SaveReport();

            var asLeft = CreateActivity();
            await Open(asLeft);
            // The second activity finds that suspended report and opens in ModeResume.
            Assert.Equal(BalanceSettingsReportState.ModeResume, asLeft.State);
            // The as-left file is assigned only after switching to AsFoundAndAsLeft mode.
            asLeft.Mode = ReportMode.AsFoundAndAsLeft;
            asLeft.SwitchReport();
            asLeft.AsLeftFileName = SettingsFile("left.xml", "mg");
            // The export uploads once, finishes one record and, as the last assertion shows,
            // leaves no suspended report to resume.
            await asLeft.ExportReport(true);

            Assert.Equal(new[] { "g", "mg" }, new[] { Unit(asLeft).ValueAsFound, Unit(asLeft).ValueAsLeft });
            Assert.Equal(BalanceSettingsReportState.ReadyToFinish, asLeft.State);
            Assert.Single(_uploaded);
            Assert.Equal(1, _records.Finished);
            Assert.Null(asLeft.LoadSuspendedReport());
        }

        [Fact]
        public async Task FileThatIsNotASettingsExportIsRefused()
        {
            var activity = CreateActivity();
            await Open(activity);
            string path = Path.Combine(_folder, "other.xml");
            File.WriteAllText(path, "<Something />");

            // The setter itself throws for XML that is not a settings export, and the state stays
            // at AwaitingAsFoundFile.
            var error = Assert.Throws<ArgumentException>(() => activity.AsFoundFileName = path);

            Assert.Equal(Properties.Text.TheSelectedFileIsNotValid, error.Message);
            Assert.Equal(BalanceSettingsReportState.AwaitingAsFoundFile, activity.State);
        }

        [Fact]
        public async Task DeviceUnknownToDsmGetsNoReport()
        {
            // An empty list set before CreateActivity means DSM returns no device and the context
            // has no device either.
            _dsmDevices = new IDsmDevice[0];
            var activity = CreateActivity();

            await Open(activity);

            Assert.Equal(BalanceSettingsReportState.DeviceNotInDsm, activity.State);
            Assert.Null(activity.Report);
        }
    }
}
