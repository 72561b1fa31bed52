/*
 * Defines the cleaning checklist activity for the burette module by filling in the hooks of the
 * Aquarius module checklist base: a localized title, the Burette module type, the section id
 * "BuretteCleaning" and an empty section title. The injected burette cleaning list supplies the
 * steps, and every service is handed unchanged to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette
{
    public class BuretteCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name
        {
            get { return Properties.AquariusText.BuretteCleaningTitle; }
        }

        public override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.Burette;

        protected override string SectionId => "BuretteCleaning";

        /// <summary>
        /// Returns an empty string, so this activity supplies no separate section title text.
        /// </summary>
        protected override string SectionTitle => "";

        public BuretteCleaningActivity(IBuretteCleaningList checklist,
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
