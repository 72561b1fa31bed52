/*
 * Declares the DDrive visual check activity, which only fills in identity values and hands every
 * dependency to AquariusModuleChecklistBaseActivity, where the checklist work is done.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DDrive
{
    /// <summary>
    /// Visual checks for DDrive modules, with the module type selected by ModuleType.
    /// </summary>
    public class DDriveVisualChecksActivity : AquariusModuleChecklistBaseActivity
    {
        /// <summary>
        /// The display name is read from AquariusText on each access, not taken from a literal.
        /// </summary>
        public override string Name => AquariusText.DDriveVisualChecksTitle;
        /// <summary>
        /// Choosing dDrive is what sets this activity apart from the DPump and DSens activities,
        /// which share the same base class and constructor shape.
        /// </summary>
        public override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.dDrive;

        /// <summary>
        /// The section id must be unique among the activities.
        /// </summary>
        protected override string SectionId => "DDriveVisualChecks";
        /// <summary>
        /// The section title is empty. The SectionId above equals the prefix of the item ids in
        /// DDriveVisualChecksList.
        /// </summary>
        protected override string SectionTitle => "";

        /// <summary>
        /// The checklist parameter is typed IDDriveVisualChecksList, which DDriveVisualChecksList
        /// implements. No field is kept here, and the base receives every argument.
        /// </summary>
        public DDriveVisualChecksActivity(IDDriveVisualChecksList checklist, ICore core,
            IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager, IRecordService recordService, IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {

        }
    }
}
