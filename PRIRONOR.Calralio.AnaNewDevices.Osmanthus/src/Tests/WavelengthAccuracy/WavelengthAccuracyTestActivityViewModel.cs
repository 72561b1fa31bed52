/*
 * View model for the wavelength accuracy activity; it defines no behaviour of its own and only
 * passes the activity and core to ExecutorBaseActivityViewModel, which supplies the rest.
 */
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.WavelengthAccuracy
{
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class WavelengthAccuracyTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        public WavelengthAccuracyTestActivityViewModel(WavelengthAccuracyTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
