using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.ExecutorTester
{
    /// <summary>
    /// Executor tester activity view model
    /// </summary>
    public class ExecutorTesterActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExecutorTesterActivityViewModel(ExecutorTesterActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
