/*
 * View model for the straylight test; the constructor forwards the typed activity and core to the
 * executor base view model, which supplies all behaviour.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Straylight
{
    public class StraylightTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public StraylightTestActivityViewModel(StraylightTestActivity activity, ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
