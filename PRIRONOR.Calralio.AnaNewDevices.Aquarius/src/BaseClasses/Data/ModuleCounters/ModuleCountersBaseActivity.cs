/*
 * Base for activities that set or reset module counters. It fixes the text key of the activity
 * name and passes all constructor dependencies unchanged to the inherited module workflow
 * activity.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters
{
    public abstract class ModuleCountersBaseActivity : ModifyModuleDataWorkflowBaseActivity
    {
        public override string ActivityNameTextId => "Aquarius:SetResetCountersTitle";

        public ModuleCountersBaseActivity(IDeviceProperties propertyList, IConnectedModuleManager connectedModuleManager,
            IDefinedBaseModuleManager moduleManager, ICore core,
            IDeviceCommunication deviceCommunication, Record.IRecordService recordService, IArmService armService) :
            base(propertyList, connectedModuleManager, moduleManager, core, deviceCommunication, recordService, armService) { }

        /// <summary>
        /// After the inherited run, completion is raised here whenever the state has reached
        /// ReadyToFinish, so reaching that state closes the activity from this same call.
        /// </summary>
        public override async Task Execute()
        {
            await base.Execute();
            if (State == ModifyMultipleData.ModifyMultipleDataState.ReadyToFinish)
                RaiseCompleted();
        }

    }
}
