/*
 * Drift test view model that hands the concrete drift activity and core to the shared drift base
 * view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Drift
{
    using BaseClasses.Test.Drift;

    public class DriftTestActivityViewModel : DriftTestBaseActivityViewModel
    {
        #region Constructors and Destructors

        public DriftTestActivityViewModel(DriftTestActivity activity, ICore core) : base(activity, core) { }

        #endregion
    }
}
