/*
 * Lid sensor test view model that passes its activity and core to the executor base view model
 * unchanged.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.LidSensor
{
    using BaseClasses.Executor;

    public class LidSensorTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Constructors and Destructors

        public LidSensorTestActivityViewModel(LidSensorTestActivity activity, ICore core) : base(activity, core) { }

        #endregion
    }
}
