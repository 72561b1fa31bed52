/*
 * View model for the burette calibration activity; it hands the activity and media manager to its
 * base and adds no members.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public class BuretteCalibrationActivityViewModel : BuretteCalibrationBaseActivityViewModel
    {
        public BuretteCalibrationActivityViewModel(BuretteCalibrationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
