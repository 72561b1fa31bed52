using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.InternalStirrer
{
    /// <summary>
    /// Activity view model for the internal stirrer
    /// </summary>
    public class InternalStirrerTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalStirrerTestActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        public InternalStirrerTestActivityViewModel(InternalStirrerTestActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
