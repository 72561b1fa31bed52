using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;
using OsmanthusInstrument = ProtobufInstrument.Osmanthus;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="AnalyticalProgram{TInstrument}"/>):
    /// Default.xml and the Osmanthus device classes in Extension\Device with the Osmanthus assemblies, the Seven
    /// connector in Extension\Connector, and an Osmanthus stand-in on loopback, reached through the USB connector.
    /// </summary>
    internal sealed class Program : AnalyticalProgram<OsmanthusInstrument>
    {
        public const string SerialNumber = "B812345678";

        static Program()
        {
            WarmUp(typeof(ExecutorBaseActivity), typeof(Device.EasyUv.HomeActivity.HomeActivity), typeof(Device.EasyVis.HomeActivity.HomeActivity),
                typeof(CommonBaseConstants), typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity));
        }

        public Program(string model = "Easy UV")
            : base("lars-", new OsmanthusInstrument(model, SerialNumber, "1.2.0"),
                new[] { typeof(ExecutorBaseActivity), typeof(Device.EasyUv.HomeActivity.HomeActivity), typeof(Device.EasyVis.HomeActivity.HomeActivity) },
                new[] { typeof(CommonBaseConstants), typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity) }, new[] { typeof(Connectors.SevenServiceUsbConnector.ISevenServiceUsbDevice) })
        {
            Store.LocalFolder = BasePath + "DSM";
            SignIn("");
            AddDevice(SerialNumber, model, "Osmanthus");
            Connector = new Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector(Core, Instrument);
            // A pick waits until the executor has closed the activity before it.
            Activation |= ActivationFlags.Enqueue;
            CloseOnDispose = true;
        }

        /// <summary>
        /// Starts the method of a test (after the reference material file is chosen) and waits until the result is
        /// read, as the user does by pressing Start.
        /// </summary>
        public static async Task RunAsync(ExecutorBaseActivity activity)
        {
            Assert.True(SpinWait.SpinUntil(() => activity.OsmanthusExecutorState == OsmanthusExecutorState.SelectConfigFileState, 10000));
            await activity.Proceed();
            Assert.True(SpinWait.SpinUntil(() => activity.OsmanthusExecutorState != OsmanthusExecutorState.RunningState
                                                 && activity.OsmanthusExecutorState != OsmanthusExecutorState.ReadingResultState, 20000));
        }
    }
}
