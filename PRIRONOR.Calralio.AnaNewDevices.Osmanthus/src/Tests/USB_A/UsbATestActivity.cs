/*
 * Runs the USB-A port service test and turns its stored result into record entries. Activation
 * sets the device method name, zero tool files, no data format and an empty comment, then awaits
 * the base activation. AddResultsToRecord loads the result database at the given path, takes its
 * first resource and appends a results title followed by four translatable status parameters.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_A
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class UsbATestActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:UsbATitle";

        /// <summary>
        /// Passed to OsmanthusConstants.GetCertificateTempChartPath, this value gives a chart
        /// subfolder named UsbA under the shared certificate temp path.
        /// </summary>
        protected override OsmanthusTest TestType => OsmanthusTest.UsbA;

        public UsbATestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// Port tests use no reference-material files.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 0;
            // Name of the device method that runs the USB-A port test.
            MethodName = "SANUVEPOTUSA";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";
            // The base activation is awaited only after the four settings above, so they already
            // hold this test's values when it runs.
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Writes the overall USB-A result and then the front, rear 1 and rear 2 sockets, in that
        /// order in the record.
        /// </summary>
        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The cast assumes the first resource is a USB-A test record.
            var measurement = (ServiceOperationTest_UsbARecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });

            // Each value is the key returned by GetKey for the stored status, so the record holds
            // a text key rather than the raw status value.
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:UsbAInterfaceTestOverall",
                Value = measurement.USB_A_interface_test.GetKey()
            });

            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:FrontUsbSocket",
                Value = measurement.Front_USB_port.GetKey()
            });

            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:RearUsb1Socket",
                Value = measurement.Rear_USB_port_1.GetKey()
            });

            // Rear socket 2 is the last entry this method writes.
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:RearUsb2Socket",
                Value = measurement.Rear_USB_port_2.GetKey()
            });
        }
    }
}
