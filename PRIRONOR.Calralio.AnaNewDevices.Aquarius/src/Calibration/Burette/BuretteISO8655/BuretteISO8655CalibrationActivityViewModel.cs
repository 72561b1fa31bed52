/*
 * Reuses the burette calibration view model for the ISO 8655 activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655
{
    public class BuretteISO8655CalibrationActivityViewModel : BuretteCalibrationBaseActivityViewModel
    {
        public BuretteISO8655CalibrationActivityViewModel(BuretteISO8655CalibrationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }

        /// <summary>
        /// All three burette list flags (10ML, 5ML, 2ML) are constant false, so the base view model
        /// never shows these lists for this activity.
        /// </summary>
        public override bool ShowBuretteList10ML
        {
            get { return false; }
        }

        public override bool ShowBuretteList5ML 
        {
            get { return false; }
        }

        public override bool ShowBuretteList2ML
        {
            get { return false; }
        }
    }
}
