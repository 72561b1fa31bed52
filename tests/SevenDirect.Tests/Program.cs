using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Tests.Harness;
using SevenDirectInstrument = ProtobufInstrument.SevenDirect;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="AnalyticalProgram{TInstrument}"/>):
    /// Default.xml and SevenDirect.xml in Extension\Device with the SevenDirect assembly, the Seven connector in
    /// Extension\Connector, and a SevenDirect stand-in on loopback, reached through the USB connector.
    /// </summary>
    internal sealed class Program : AnalyticalProgram<SevenDirectInstrument>
    {
        public const string SerialNumber = "B012345678";
        public const string Model = "SevenDirect SD20";

        static Program()
        {
            WarmUp(typeof(Activities.HomeActivity.HomeActivity), typeof(CommonBaseConstants), typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity));
        }

        public Program(string firmware = "1.0.3")
            : base("lars-", new SevenDirectInstrument(Model, SerialNumber, firmware), new[] { typeof(Activities.HomeActivity.HomeActivity) },
                new[] { typeof(CommonBaseConstants), typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity) }, new[] { typeof(Connectors.SevenServiceUsbConnector.ISevenServiceUsbDevice) })
        {
            Store.LocalFolder = BasePath + "DSM";
            SignIn("<ServiceDocument101>True</ServiceDocument101><ServiceDocument103>True</ServiceDocument103>", "<SignatureFile>ada-tech.png</SignatureFile>");
            AddDevice(SerialNumber, Model, "SevenDirect");
            Connector = new Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector(Core, Instrument);
            // A screen that has just completed is still handing back to the home screen: a pick waits for that.
            Activation |= ActivationFlags.Enqueue;
            CloseOnDispose = true;
        }

        /// <summary>
        /// Starts the menu item of that executable, as the shell's menu does.
        /// </summary>
        public Task<IExecutable> StartExecutableAsync<T>() where T : IExecutable
        {
            return StartAsync<IExecutable>(typeof(T));
        }

        /// <summary>
        /// Starts a step of the running workflow, as its dashboard does, and waits until the step's screen is open: the
        /// executor reports its current activity once that is activated.
        /// </summary>
        public async Task<IActivity> StartItemAsync(Workflow.WorkflowExecutable workflow, Workflow.IWorkflowItem item)
        {
            SpinWait.SpinUntil(() => Executor.CurrentActivity == workflow.CurrentActivity, 10000);
            var opened = new System.Collections.Concurrent.ConcurrentBag<IActivity>();
            System.ComponentModel.PropertyChangedEventHandler reported = (sender, e) =>
            {
                if (e.PropertyName == nameof(Executor.CurrentActivity))
                {
                    opened.Add(Executor.CurrentActivity);
                }
            };
            Executor.PropertyChanged += reported;
            workflow.StartItem(item);
            var activity = workflow.CurrentActivity;
            for (int wait = 0; wait < 500 && !System.Linq.Enumerable.Contains(opened, activity); wait++)
            {
                await Task.Delay(20);
            }

            Executor.PropertyChanged -= reported;
            return activity;
        }
    }
}
