using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
    /// <summary>
    /// Class containing the SetVolumeActivityView view model
    /// </summary>
    public class SetVolumeActivityViewModel : ModifyModuleDataBaseActivityViewModel
    {
        /// <summary>
    /// Gets the checklist service manual number for the current activity
    /// </summary>
    protected override string ChecklistServiceManualNumber
        {
            get
            {
                // This identifier is returned as a fixed literal rather than a localized text
                // resource, so it must match whatever the checklist lookup expects.
                return "ServiceManual";
            }
        }

        /// <summary>
        /// Gets instruction text for the current activity
        /// </summary> 
        protected override string InstructionText
        {
            get
            {
                // Shown while the technician sets the burette volume on a connected module that
                // passed the module checks.
                return AquariusText.SetBuretteVolumeInstruction;
            }
        }

        /// <summary>
        /// Gets the notindsm instruction
        /// </summary>
        protected override string NotInDsmInstruction
        {
            get
            {
                // Shown when the connected burette is not found in DSM; the volume cannot be set
                // for such a module.
                return AquariusText.ConnectedBuretteDoesNotExistInDsm;
            }
        }

        /// <summary>
        /// Gets the Different customer ID instruction
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction
        {
            get
            {
                // Shown when the connected burette belongs to a different customer ID than the
                // current job.
                return AquariusText.ConnectedBuretteHasDifferentCustomerId;
            }
        }

        /// <summary>
        /// Gets the no module instruction
        /// </summary>
        protected override string NoModuleInstruction
        {
            get
            {
                // Shown when no burette is connected; the text is shared with the serial number
                // activity.
                return AquariusText.NoBuretteDetected;
            }
        }

        /// <summary>
        /// Creates a new instance of the SetVolumeActivityViewModel class
        /// </summary>
        /// <param name="activity">Activity owning the view model</param>
        /// <param name="mediaManager">reference to the media manager service</param>
        /// <param name="eventNotifier">reference to event notifier</param>
        public SetVolumeActivityViewModel(SetVolumeActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
