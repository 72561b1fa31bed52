using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Serial number check step; the base class supplies all of its behaviour.
    /// </summary>
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="core">Provides balance services.</param>
        /// <param name="balance">Balance instance.</param>
        /// <param name="modeManager">Balance mode manager.</param>
        /// <param name="recordService">Record service instance.</param>
        public SerialNumberActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService)
            : base(core, balance, modeManager, recordService)
        {
        }

    }
}
