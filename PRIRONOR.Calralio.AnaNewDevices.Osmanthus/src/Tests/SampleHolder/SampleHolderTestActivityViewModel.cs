/*
 * View model for the sample holder test; the constructor passes the typed activity and core to the
 * executor base view model, which supplies all behaviour.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SampleHolder
{
    public class SampleHolderTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public SampleHolderTestActivityViewModel(SampleHolderTestActivity activity, ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
