/*
 * Runs the system check through the shared executor base and turns its stored result into record
 * entries. OnActivateAsync sets the method name and tool-file count, then hands activation to the
 * base class. AddResultsToRecord later reads the saved result file and appends a results title
 * plus four initialization statuses as translatable parameters. When cancellation raises an
 * exception, the device connection is closed and any error from that step is swallowed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SystemCheck
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class SystemCheckTestActivity : ExecutorBaseActivity
    {
        /// <summary>
        /// Kept as a field so the cancel handler can disconnect the device.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;
        public override string ActivityNameTextId => "Osmanthus:SystemCheckTitle";

        protected override OsmanthusTest TestType => OsmanthusTest.SystemCheck;

        public SystemCheckTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            _deviceCommunication = deviceCommunication;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Zero tool files, unlike the wavelength accuracy test, which sets one. All four
            // values are assigned before the base activation is awaited, so they already hold when
            // it runs.
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPOTIni";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // Takes the first resource of the loaded database as an init record; an empty resource
            // list or a different record type makes this line throw.
            var measurement = (ServiceOperationTest_InitRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });

            // Parameters appear in the order they are appended; each value is the key of a status,
            // so translation happens through the key rather than here.
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:FilterInitialization",
                Value = measurement.Filter_initialization.GetKey()
            });

            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:WavelengthMotorInitialization",
                Value = measurement.Wavelength_motor_initialization.GetKey()
            });

            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:WavelengthCalibration",
                Value = measurement.Wavelength_calibration.GetKey()
            });

            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:LightSourceInitialization",
                Value = measurement.Light_source_initialization.GetKey()
            });
        }

        protected override async Task OnCancelAsyncException()
        {
            // Errors from disconnecting are ignored, so cleanup after a cancellation cannot raise
            // a second exception; the token comes from the base class's CancellationTokenSource.
            try
            {
                await _deviceCommunication.DisconnectAsync(CancellationTokenSource.Token);
            }
            catch
            {
                // ignored
            }
        }
    }
}
