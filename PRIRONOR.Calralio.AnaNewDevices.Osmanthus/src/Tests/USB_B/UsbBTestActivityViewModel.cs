/*
 * View model for the USB-B test; it replaces the on-screen instruction while the test runs and
 * otherwise keeps the base behaviour.
 */
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_B
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class UsbBTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Typed reference to the activity, so the executor state can be read in Instruction.
        /// </summary>
        private UsbBTestActivity _activity;

        public UsbBTestActivityViewModel(UsbBTestActivity activity, ICore core)
            : base(activity, core)
        {
            _activity = activity;
        }

        /// <summary>
        /// Recomputed on each read: in RunningState it shows the common test-is-running text, and
        /// in every other state it returns whatever the base instruction is.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                var state = _activity.OsmanthusExecutorState;

                switch (state)
                {
                    case OsmanthusExecutorState.RunningState:
                        return new Instruction(CommonBaseClassesText.TestIsRunning);
                    default:
                        return base.Instruction;
                }
            }
        }
    }
}
