using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.SensorInput
{
    /// <summary>
    /// Activity view model for the sensor input test
    /// </summary>
    public class SensorInputTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorInputTestActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        public SensorInputTestActivityViewModel(SensorInputTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
