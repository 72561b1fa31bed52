/*
 * Chooses the prompt shown for an adjustment step from the activity's current executor state. The
 * getter reads the state on every access and caches nothing.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment
{
    public abstract class AdjustmentBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Fields
        private readonly ExecutorBaseActivity _activity;
        #endregion

        #region Properties
        public override Instruction Instruction
        {
            get
            {
                // Preparing and config-file selection share the start prompt. Running pairs a
                // status line with a pointer to the instrument terminal. Finished inserts the
                // activity's Name into the result text and marks the instruction Ok.
                switch (_activity.OsmanthusExecutorState)
                {
                    case OsmanthusExecutorState.PreparingDeviceBeforeExecuting:
                    case OsmanthusExecutorState.SelectConfigFileState:
                        return new Instruction(CommonBaseClassesText.ClickStartToStartTheAdjustment);
                    case OsmanthusExecutorState.RunningState:
                        return new Instruction(CommonBaseClassesText.AdjustmentIsRunning, CommonBaseClassesText.FollowInstructionsOnTheInstrumentTerminal);
                    case OsmanthusExecutorState.MethodFinishedState:
                        return new Instruction(string.Format(CommonBaseClassesText.ResultFileForAdjustmentReceived, _activity.Name),
                            CommonBaseClassesText.ClickFinishToComplete, InstructionCharacter.Ok);
                }

                // Any state not listed above falls back to the base class instruction.
                return base.Instruction;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The activity is kept so the Instruction getter can read its state and name later.
        /// </summary>
        public AdjustmentBaseActivityViewModel(ExecutorBaseActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;
        }
        #endregion
    }
}
