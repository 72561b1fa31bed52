/*
 * Fills in the DSens cleaning step's identity for the shared module-checklist activity and hands
 * all six injected services, unchanged, to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DSens
{
    /// <summary>
    /// DSens cleaning step. The checklist, report and result handling come from the base activity,
    /// and this class sets only the name, module type and section.
    /// </summary>
    public class DSensWorkflowCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        /// <summary>
        /// The title comes from the AquariusText resources through the static using, not from a
        /// literal.
        /// </summary>
        public override string Name => DSensCleaningTitle;
        /// <summary>
        /// This value is what sets this step apart from the DDrive and DPump cleaning steps.
        /// </summary>
        public override ModuleType ModuleType => ModuleType.dSens;
        /// <summary>
        /// This is a fixed identifier with no resource lookup, unlike Name.
        /// </summary>
        protected override string SectionId => @"DSensCleaning";
        /// <summary>
        /// This is the empty string, so this class supplies no section title text.
        /// </summary>
        protected override string SectionTitle => "";

        /// <summary>
        /// This takes the DSens-specific checklist interface and passes it on with the other five
        /// services, in the same order, adding no checks of its own.
        /// </summary>
        public DSensWorkflowCleaningActivity(
            IDSensCleaningList checklist, ICore core, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService,
            IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
