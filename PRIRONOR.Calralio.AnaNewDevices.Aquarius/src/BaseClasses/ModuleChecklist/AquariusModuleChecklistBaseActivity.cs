/*
 * Gives the Aquarius checklist activities a base class that requires an Aquarius-specific module
 * manager and leaves all checklist behaviour to the shared module checklist base.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist
{
    public abstract class AquariusModuleChecklistBaseActivity : ModuleChecklistBaseActivity
    {
        /// <summary>
        /// The constructor only narrows the module manager parameter to IAquariusBaseModuleManager
        /// and passes every argument on unchanged, so any derived activity must be built with an
        /// Aquarius manager.
        /// </summary>
        public AquariusModuleChecklistBaseActivity(
            IMultipleBaseChecklist checklistItems,
            ICore core,
            IDeviceCommunication deviceCommunication,
            IAquariusBaseModuleManager moduleManager,
            IRecordService recordService,
            IArmService armService)
            : base(checklistItems, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
