/*
 * Defines the cleaning checklist activity for the dPump module by filling in the hooks of the
 * Aquarius module checklist base: a localized title, the dPump module type, the section id
 * "DPumpCleaning" and an empty section title. The injected dPump cleaning list supplies the steps,
 * and every service is handed unchanged to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    public class DPumpCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name
        {
            get { return Properties.AquariusText.DPumpCleaningTitle; }
        }

        public override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.dPump;

        protected override string SectionId => "DPumpCleaning";

        /// <summary>
        /// Returns an empty string, so this activity supplies no separate section title text.
        /// </summary>
        protected override string SectionTitle => "";

        public DPumpCleaningActivity(IDPumpCleaningList checklist,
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
