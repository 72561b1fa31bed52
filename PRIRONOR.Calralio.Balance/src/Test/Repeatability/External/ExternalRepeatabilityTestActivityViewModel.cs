/*
 * Binds ExternalRepeatabilityTestActivity to the shared external repeatability view model; the
 * constructor only forwards the activity, event notifier and media manager, and the class adds no
 * members of its own.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.External
{
    /// <summary>
    /// View model for External Repeatability test service activity.
    /// </summary>
    public class ExternalRepeatabilityTestActivityViewModel : ExternalRepeatabilityBaseTestActivityViewModel
    {
        public ExternalRepeatabilityTestActivityViewModel(ExternalRepeatabilityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
