using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.EthernetInterface
{
    /// <summary>
    /// Activity view model for the EthernetInterface test
    /// </summary>
    public class EthernetInterfaceTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetInterfaceTestActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        public EthernetInterfaceTestActivityViewModel(EthernetInterfaceTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
