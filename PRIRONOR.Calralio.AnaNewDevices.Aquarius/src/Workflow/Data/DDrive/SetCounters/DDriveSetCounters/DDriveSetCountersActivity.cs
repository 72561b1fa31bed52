/*
 * DDrive set-counters activity with no behaviour of its own; it only passes the executable that
 * created it to the single-module functional-test base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DDriveSetCounters
{
    public class DDriveSetCountersActivity : SingleModuleFunctionalTestBaseActivity
    {
        #region Constructors

        public DDriveSetCountersActivity(DDriveSetCountersExecutable executable)
            : base(executable)
        {
        }

        #endregion
    }
}
