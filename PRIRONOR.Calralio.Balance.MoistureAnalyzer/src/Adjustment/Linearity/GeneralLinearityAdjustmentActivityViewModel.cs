/*
 * Replaces the general linearity view model's instruction for HE-model devices while the balance
 * is being emptied, and defers to the base in every other case. The flag is taken once from the
 * activity's isHEDevice result at construction.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity
{
    public class GeneralLinearityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivityViewModel
    {
        private bool _isHEDevice;
        public GeneralLinearityAdjustmentActivityViewModel( GeneralLinearityAdjustmentActivity activity, IEventNotifier eventNotifier )
            : base( activity, eventNotifier )
        {
            _isHEDevice = activity.isHEDevice() ;
        }

        public override Instruction Instruction
        {
            get
            {
                // Unlike the eccentricity view model, this check does not look for an error
                // instruction first. The empty-pan text is paired with the start-adjustment
                // prompt.
                if( _isHEDevice && LinearityState.EmptyingBalance == Activity.State )
                {
                    return new Instruction(MoistureAnalyzerText.EmptyWeighingPanAndCloseInstruction, Text.StartAdjustmentInstruction);
                }
                return base.Instruction;
            }
        }
    }
}
