/*
 * Defines the burette cleaning step of the maintenance workflow as a module checklist activity. It
 * supplies only the display name, the Burette module type, the section id "BuretteCleaning" and an
 * empty section title. Checklist handling, device communication, module lookup, recording and the
 * arm service are all left to AquariusModuleChecklistBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.Burette
{
    public class BuretteWorkflowCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name => BuretteCleaningTitle;
        public override ModuleType ModuleType => ModuleType.Burette;
        protected override string SectionId => @"BuretteCleaning";
        protected override string SectionTitle => "";

        /// <summary>
        /// The constructor passes every dependency to the base unchanged and adds no checks of its
        /// own, so any null handling rests with the base constructor.
        /// </summary>
        public BuretteWorkflowCleaningActivity(
            IBuretteCleaningList checklist, ICore core, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService,
            IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
