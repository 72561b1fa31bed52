/*
 * View model for the USB-A test activity; it adds nothing of its own and only forwards the
 * activity and core to ExecutorBaseActivityViewModel.
 */
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_A
{
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class UsbATestActivityViewModel : ExecutorBaseActivityViewModel
    {
        public UsbATestActivityViewModel(UsbATestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
