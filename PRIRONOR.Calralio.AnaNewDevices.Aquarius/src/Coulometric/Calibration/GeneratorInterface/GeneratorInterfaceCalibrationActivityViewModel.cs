/*
 * Supplies generator-interface texts to the shared calibration view model and turns on the
 * multimeter list, since the multimeter is the only tool this calibration uses.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

    public class GeneratorInterfaceCalibrationActivityViewModel : CalibrationBaseActivityViewModel
    {
        public override bool ShowMultiMeterList => true;

        protected override string CalibrationInstruction => AquariusText.GeneratorInterfaceCalibrationInstruction;
        /// <summary>
        /// The missing-from-DSM and different-customer-id texts reuse the same generator-electrode
        /// strings as the adjustment view model.
        /// </summary>
        protected override string ModuleNotInDsmInstruction => AquariusText.ConnectedGeneratorElectrodeDoesNotExistInDsm;
        protected override string ModuleHasDifferentCustomerIdInstruction => AquariusText.ConnectedGeneratorElectrodeHasDifferentCustomerId;

        public GeneratorInterfaceCalibrationActivityViewModel(GeneratorInterfaceCalibrationActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
