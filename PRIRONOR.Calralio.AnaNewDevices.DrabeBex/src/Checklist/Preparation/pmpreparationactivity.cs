using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    /// <summary>
    /// Provides functionality for the preparation.
    /// Check if instrument is available and prepare service tools.
    /// </summary>
    public class PmPreparationActivity : PreparationActivity
    {
        /// <summary>
        /// Initializes a new instance of the PmPreparationActivity class.
        /// </summary>
        /// <param name="core">Core access.</param>
        /// <param name="armService">ARM client service access.</param>
        /// <param name="recordService">Needed for saving records.</param>
        public PmPreparationActivity(ICore core, IArmService armService, IRecordService recordService)
            : base(core, armService, recordService)
        {

        }

        /// <summary>
        /// The preventive maintenance variant checks a different rights entry.
        /// </summary>
        protected override string UserRightsNode => "DRM/ApplicationSettings/Application/View1/ServiceDocument115";


        /// <summary>
        /// Called when the activity status reset
        /// </summary>
        protected override void OnReset()
        {
            // Replaces the base items; like them, these have no options.
            _items = new[] {
                              new ChecklistItem("A)", "TalkToCustomer", "DrabeBex:TalkToCustomer", new IChecklistItemOption[0], true),

                              new ChecklistItem("B)", "InformTheCustomer", "DrabeBex:InformTheCustomer", new IChecklistItemOption[0], true),

                              new ChecklistItem("C)", "PrepareWearParts", "DrabeBex:PrepareWearParts", new IChecklistItemOption[0], true),

                              new ChecklistItem("D)", "EnsureCleaningServicePrepared", "DrabeBex:EnsureCleaningServicePrepared", new IChecklistItemOption[0], true)
            };
        }

    }
}
