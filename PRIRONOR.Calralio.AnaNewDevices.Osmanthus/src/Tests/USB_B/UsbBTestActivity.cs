/*
 * Runs the USB-B test through the shared executor base and writes its single interface result into
 * the record. Activation sets the method name and zero tool files, then awaits the base.
 * AddResultsToRecord loads the stored result file and appends a results title and one translatable
 * parameter.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_B
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class UsbBTestActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:UsbBTitle";

        protected override OsmanthusTest TestType => OsmanthusTest.UsbB;

        public UsbBTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Assigned before the base activation is awaited, so the base already holds these
            // values when it runs.
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPOTUSB";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The first resource must be a USB-B record; an empty list or another record type
            // makes this line throw.
            var measurement = (ServiceOperationTest_UsbBRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });

            // The value is the status key of the interface test, which is translated later in the
            // same way as the title key.
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:PcSocketUsbBTest",
                Value = measurement.USB_B_interface_test.GetKey()
            });
        }
    }
}
