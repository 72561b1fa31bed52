/*
 * Fills in the DPump cleaning step's identity for the shared module-checklist activity and hands
 * all six injected services, unchanged, to the base constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DPump
{
    /// <summary>
    /// DPump cleaning step. The checklist, report and result handling come from the base activity,
    /// and this class sets only the name, module type and section.
    /// </summary>
    public class DPumpWorkflowCleaningActivity : AquariusModuleChecklistBaseActivity
    {
        /// <summary>
        /// The title comes from the AquariusText resources through the static using, not from a
        /// literal.
        /// </summary>
        public override string Name => DPumpCleaningTitle;
        /// <summary>
        /// This value is what sets this step apart from the DDrive and DSens cleaning steps.
        /// </summary>
        public override ModuleType ModuleType => ModuleType.dPump;
        /// <summary>
        /// This is a fixed identifier with no resource lookup, unlike Name.
        /// </summary>
        protected override string SectionId => @"DPumpCleaning";
        /// <summary>
        /// This is the empty string, so this class supplies no section title text.
        /// </summary>
        protected override string SectionTitle => "";

        /// <summary>
        /// This takes the DPump-specific checklist interface and passes it on with the other five
        /// services, in the same order, adding no checks of its own.
        /// </summary>
        public DPumpWorkflowCleaningActivity(
            IDPumpCleaningList checklist, ICore core, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService,
            IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
