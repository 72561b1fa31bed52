/*
 * Binds the checklist test base to dDrive modules: three fixed overrides give the name resource
 * key, ModuleType.dDrive and AquariusTest.DDriveFunctionalTest. The constructor forwards its
 * eleven parameters to the base in the same order without checking them, so a null argument
 * reaches the base unchanged. It has the same shape as the burette base and differs only in the
 * constant values and in the interface types of the test list and manual checklist. Being
 * abstract, it needs a derived class to be instantiated.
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
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive;
using Activity = PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive
{
    /// <summary>
    /// Base for the DDrive functional test activity; unlike DSens, it also takes a manual
    /// checklist.
    /// </summary>
    public abstract class DDriveTestBaseActivity : ChecklistTestBaseActivity
    {
        /// <summary>
        /// Resource key for the activity name; it must match an existing text entry.
        /// </summary>
        public override string ActivityNameTextId
        {
            // The key reads DDrivesTitle with a plural s; as a string literal it must match the
            // resource entry exactly, and a mismatch is not caught when building.
            get { return "Aquarius:DDrivesTitle"; }
        }

        /// <summary>
        /// Protected override without sealed, so a derived class may return a different module
        /// type.
        /// </summary>
        protected override ModuleType ModuleType
        {
            get { return ModuleType.dDrive; }
        }

        /// <summary>
        /// Set independently of ModuleType; nothing here ties the two constants together, so
        /// changing one means checking the other.
        /// </summary>
        protected override AquariusTest TestType
        {
            get { return AquariusTest.DDriveFunctionalTest; }
        }

        /// <summary>
        /// The manual checklist is forwarded to the base, which combines it with the automated test
        /// list.
        /// </summary>
        public DDriveTestBaseActivity(IDDriveTestBaseList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IAquariusBaseModuleManager moduleManager, IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor,IFunctionalTestToolsDataList functionalTestToolDataList , IEventNotifier eventNotifier, IRecordService recordService, IDDriveChecklist manualChecklist)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor,functionalTestToolDataList, eventNotifier, recordService, manualChecklist)
        { }
    }
}
