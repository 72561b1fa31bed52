/*
 * Sets up the shared calibration view model for dSens: the resistor box and multimeter lists are
 * both shown, and the calibration, module-not-in-DSM and different-customer-id instruction texts
 * come from dSens resources, while all other behaviour is inherited.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public class DSensCalibrationActivityViewModel : CalibrationBaseActivityViewModel
    {
        public override bool ShowResistorBoxList => true;
        public override bool ShowMultiMeterList => true;

        protected override string CalibrationInstruction => AquariusText.DSensCalibrationInstruction;
        protected override string ModuleNotInDsmInstruction => AquariusText.ConnectedDSensDoesNotExistInDsm;
        protected override string ModuleHasDifferentCustomerIdInstruction => AquariusText.ConnectedDSensHasDifferentCustomerId;

        public DSensCalibrationActivityViewModel(DSensCalibrationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
