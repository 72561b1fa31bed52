/*
 * View model for the D-drive calibration activity. It turns on the micrometer and micrometer
 * adaptor lists and supplies the D-drive text resources for the calibration instruction and for
 * the messages about the connected module missing from DSM or having a different customer id.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public class DDriveCalibrationActivityViewModel : CalibrationBaseActivityViewModel
    {
        /// <summary>
        /// Both lists are shown because the activity needs one micrometer and one adaptor selected.
        /// </summary>
        public override bool ShowMicrometerList => true;
        public override bool ShowMicrometerAdaptorList => true;

        protected override string CalibrationInstruction => AquariusText.DDriveCalibrationInstruction;
        protected override string ModuleNotInDsmInstruction => AquariusText.ConnectedDDriveDoesNotExistInDsm;
        protected override string ModuleHasDifferentCustomerIdInstruction => AquariusText.ConnectedDDriveHasDifferentCustomerId;

        public DDriveCalibrationActivityViewModel(DDriveCalibrationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
