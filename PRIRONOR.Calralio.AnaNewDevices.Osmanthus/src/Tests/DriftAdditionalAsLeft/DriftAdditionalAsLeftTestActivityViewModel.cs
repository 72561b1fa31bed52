/*
 * View model for the DriftAdditionalAsLeft test: it passes its activity and core to the shared
 * drift base view model, which supplies all behaviour.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.DriftAdditionalAsLeft
{
    using BaseClasses.Test.Drift;

    public class DriftAdditionalAsLeftTestActivityViewModel : DriftTestBaseActivityViewModel
    {
        #region Constructors and Destructors

        public DriftAdditionalAsLeftTestActivityViewModel(DriftAdditionalAsLeftTestActivity activity,
            ICore core) : base(activity, core) { }

        #endregion
    }
}
