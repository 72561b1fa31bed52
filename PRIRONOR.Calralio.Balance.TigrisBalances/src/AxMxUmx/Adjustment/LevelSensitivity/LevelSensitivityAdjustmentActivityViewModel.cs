/*
 * Supplies the instruction shown for the level-sensitivity adjustment on these models. The getter
 * checks the activity's error state first and its run state second. It substitutes a fixed
 * empty-pan instruction for a set of run states and otherwise returns the base instruction. The
 * constructor passes the activity, notifier and media manager through unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity
{
    /// <summary>
    /// For these models, states that need an empty pan show a dedicated pan instruction.
    /// </summary>
    public class LevelSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivityViewModel
    {
        #region Interface implementation

        #region IBaseView

        /// <summary>
        /// Recomputed on every read from the current ErrorState and Activity.State, so it follows
        /// the activity without caching anything. The empty-pan case builds a new Instruction
        /// object on each read.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // Zero-failure error states take priority and keep the base instruction even when
                // the state would ask to empty the pan.
                switch (ErrorState)
                {
                    // For example, with the activity in ZeroFailed and ErrorState set to
                    // ZeroFailedFactory, this case returns the base instruction and the empty-pan
                    // text is not shown.
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.ErrorState.TooManyZeroRetriesFailed:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.ErrorState.ZeroFailedLinearity:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.ErrorState.ZeroFailedFactory:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.ErrorState.ZeroFailedLevelSensitivity:
                        return base.Instruction;
                }
                // Leveling off, taring, zero failure and range or zero retries all need an empty
                // weighing pan.
                switch (Activity.State)
                {
                    // Reached only when the error state is not one of the four above. Any other
                    // error state still falls into this switch.
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentState.LevelOff:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentState.GotoTareMc:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentState.ZeroFailed:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentState.GotoRangeRetryStart:
                    case PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentState.GotoZeroRetryStart:
                        return new Instruction(Text.EmptyWeighingPanInstructionWindowMc);
                    // All run states not listed above, whatever the error state, get the base
                    // instruction.
                    default:
                        return base.Instruction;
                }
            }
        }

        #endregion

        #endregion Interface implementation
        
        #region Constructors

        /// <summary>
        /// The activity parameter is typed as the AxMxUmx subclass, so this view model can only be
        /// built around that type, even though the base receives it as the shared activity type.
        /// </summary>
        public LevelSensitivityAdjustmentActivityViewModel(LevelSensitivityAdjustmentActivity activity, 
            IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }

        #endregion Constructors
    }
}
