/*
 * View model for the system check activity; it adds no behaviour of its own and only passes the
 * activity and core to ExecutorBaseActivityViewModel.
 */
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SystemCheck
{
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class SystemCheckTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        public SystemCheckTestActivityViewModel(SystemCheckTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
