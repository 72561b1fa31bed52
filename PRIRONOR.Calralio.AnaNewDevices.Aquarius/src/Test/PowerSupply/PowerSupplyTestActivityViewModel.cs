using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.PowerSupply
{
    /// <summary>
    /// Activity view model for the power supply test
    /// </summary>
    public class PowerSupplyTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyTestActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        public PowerSupplyTestActivityViewModel(PowerSupplyTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
