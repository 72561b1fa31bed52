using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    /// <summary>
    /// Class containing the SerialNumberActivityView view model
    /// </summary>
    public class SerialNumberActivityViewModel : ModuleSerialNumberBaseActivityViewModel
    {
        /// <summary>
        /// Gets the instruction text
        /// </summary>
        protected override string InstructionText
        {
            get
            {
                // Shown while the technician enters the burette glass serial number.
                return AquariusText.SerialNumberInstruction;
            }
        }

        /// <summary>
        /// Gets the not in dsm instruction text
        /// </summary>
        protected override string NotInDsmInstruction
        {
            get
            {
                // Uses the same burette texts as the set volume activity, so changing a resource
                // changes both activities.
                return AquariusText.ConnectedBuretteDoesNotExistInDsm;
            }
        }

        /// <summary>
        /// Gets the has different customer id instruction text
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction
        {
            get
            {
                return AquariusText.ConnectedBuretteHasDifferentCustomerId;
            }
        }

        /// <summary>
        /// Gets the no module instruction text
        /// </summary>
        protected override string NoModuleInstruction
        {
            get
            {
                // Shown when no burette is connected.
                return AquariusText.NoBuretteDetected;
            }
        }

        /// <summary>
        /// Creates a new instance of the SerialNumberActivityViewModel class
        /// </summary>
        /// <param name="activity">Activity owning the view model</param>
        /// <param name="mediaManager">Reference to media manager</param>
        /// <param name="eventNotifier">event notifier enabling event spectation</param>
        public SerialNumberActivityViewModel(SerialNumberActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
