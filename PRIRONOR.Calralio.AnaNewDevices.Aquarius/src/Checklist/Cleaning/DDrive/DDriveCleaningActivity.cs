/*
 * Defines the cleaning checklist activity for the dDrive module by filling in the hooks of the
 * Aquarius module checklist base: a localized title, the dDrive module type, the section id
 * "DDriveCleaning" and an empty section title. The injected dDrive cleaning list supplies the
 * steps, and every service is handed unchanged to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DDrive
{
    public class DDriveCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name
        {
            get { return Properties.AquariusText.DDriveCleaningTitle; }
        }

        public override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.dDrive;

        protected override string SectionId => "DDriveCleaning";

        /// <summary>
        /// Returns an empty string, so this activity supplies no separate section title text.
        /// </summary>
        protected override string SectionTitle => "";

        public DDriveCleaningActivity(IDDriveCleaningList checklist,
                                     ICore core,
                                     IDeviceCommunication deviceCommunication,
                                     IConnectedModuleManager moduleManager,
                                     IRecordService recordService,
                                     IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
