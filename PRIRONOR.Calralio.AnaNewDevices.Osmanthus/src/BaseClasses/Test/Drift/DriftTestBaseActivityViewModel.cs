/*
 * Chooses the instruction shown for a drift test from the activity's current executor state. While
 * the device is being prepared or a config file is being selected, it shows the
 * DriftTestTakes30Mins and ClickStartToStartTheTest texts. In every other state it returns the
 * base instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Drift
{
    public abstract class DriftTestBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        /// <summary>
        /// Kept as the typed activity so OsmanthusExecutorState can be read on each Instruction
        /// access.
        /// </summary>
        private readonly DriftTestBaseActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                // The state is read fresh on every get, so the shown text follows state changes.
                var state = _activity.OsmanthusExecutorState;

                switch (state)
                {
                    case OsmanthusExecutorState.PreparingDeviceBeforeExecuting:
                    case OsmanthusExecutorState.SelectConfigFileState:
                        return new Instruction(OsmanthusText.DriftTestTakes30Mins,
                            Calralio.AnaNewDevices.CommonBaseClasses.Properties.CommonBaseClassesText
                                .ClickStartToStartTheTest);
                    default:
                        return base.Instruction;
                }
            }
        }

        public DriftTestBaseActivityViewModel(DriftTestBaseActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;
        }
    }
}
