/*
 * Defines the cleaning checklist activity for the dSens module by filling in the hooks of the
 * Aquarius module checklist base: a localized title, the dSens module type, the section id
 * "DSensCleaning" and an empty section title. The injected dSens cleaning list supplies the steps,
 * and every service is handed unchanged to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens
{
    public class DSensCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name
        {
            get { return Properties.AquariusText.DSensCleaningTitle; }
        }

        public override ModuleType ModuleType => ModuleType.dSens;

        protected override string SectionId => "DSensCleaning";

        /// <summary>
        /// Returns an empty string, so this activity supplies no separate section title text.
        /// </summary>
        protected override string SectionTitle => "";

        public DSensCleaningActivity(IDSensCleaningList checklist,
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
