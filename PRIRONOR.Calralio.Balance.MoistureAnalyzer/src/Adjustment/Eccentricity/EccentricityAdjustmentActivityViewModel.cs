/*
 * Adapts the shared eccentricity adjustment view model so that HE-model devices show their own
 * instruction while the pan is being emptied. The constructor checks the device once and caches
 * the answer. Every read of Instruction then uses that cached flag and falls back to the base
 * instruction in all other cases.
 */
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivityViewModel : EccentricityAdjustmentBaseActivityViewModel
    {
        /// <summary>
        /// Set only in the constructor, so a later change of the connected device is not seen here.
        /// </summary>
        private bool _isHEDevice;
        public EccentricityAdjustmentActivityViewModel(EccentricityAdjustmentActivity activity, IEventNotifier eventNotifier,IMediaManager mediaManager)
            :base( activity, eventNotifier, mediaManager )
        {
            _isHEDevice = activity.isHEDevice();
        }

        public override Instruction Instruction
        {
            get
            {
                if( _isHEDevice)
                {
                    // For HE devices a pending error instruction takes precedence over the
                    // emptying-pan text.
                    if( InstructionErrorState != null)
                    {
                        return InstructionErrorState;
                    }
                    if ( EccentricityState.EmptyingBalance == Activity.State )
                    {
                        return new Instruction(MoistureAnalyzerText.EmptyWeighingPanAndCloseInstruction, PRIRONOR.Calralio.Balance.Properties.Text.ConfirmWithNextInstruction);
                    }
                }
                // Non-HE devices, and HE devices in any state other than EmptyingBalance, get the
                // base instruction.
                return base.Instruction;
            }
        }
    }
}
