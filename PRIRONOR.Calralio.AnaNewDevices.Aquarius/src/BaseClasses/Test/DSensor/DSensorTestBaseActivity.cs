/*
 * Base activity for DSens functional tests, built on the checklist test activity. It fixes the
 * activity name text ID, the module type as dSens and the test type as DSensFunctionalTest. The
 * constructor forwards every dependency to the base in the same order and passes null as the last
 * base argument.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Properties;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;
using balanceText = PRIRONOR.Calralio.Balance.Properties.Text;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor;
using Activity = PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor
{
    public abstract class DSensorTestBaseActivity : ChecklistTestBaseActivity
    {
        public override string ActivityNameTextId
        {
            get { return "Aquarius:DSensM143Title"; }
        }

        /// <summary>
        /// Module type the base activity uses for this test, fixed to dSens.
        /// </summary>
        protected override ModuleType ModuleType
        {
            get { return ModuleType.dSens; }
        }

        protected override AquariusTest TestType
        {
            get { return AquariusTest.DSensFunctionalTest; }
        }

        /// <summary>
        /// Takes a DSensor test list as the checklist source; all other services are handed to the
        /// base unchanged.
        /// </summary>
        public DSensorTestBaseActivity(IDSensorTestBaseList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IAquariusBaseModuleManager moduleManager, IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor, IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService, null)
        { }
    }

}
