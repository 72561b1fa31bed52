/*
 * Shows the base executor instruction until the activity's executor state reaches
 * MethodFinishedState, then replaces it with a completion message.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data.HistoryExport
{
    public class HistoryExportActivityViewModel : ExecutorBaseActivityViewModel
    {
        private readonly HistoryExportActivity _activity;

        /// <summary>
        /// This is evaluated on every read, so the text shown depends on the executor state at that
        /// moment.
        /// </summary>
        public override Instruction Instruction =>
            _activity.OsmanthusExecutorState == OsmanthusExecutorState.MethodFinishedState
                ? new Instruction(OsmanthusText.ExportIsComplete, OsmanthusText.ToCollectSelectOpenFileFolder, InstructionCharacter.Information)
                : base.Instruction;

        public HistoryExportActivityViewModel(HistoryExportActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;
        }
    }
}
