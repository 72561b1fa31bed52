/*
 * Binds the checklist test base to burette modules by overriding three properties with fixed
 * values: a name resource key, ModuleType.Burette and AquariusTest.BuretteFunctionalTest. The
 * constructor adds no logic and passes all eleven dependencies to the base in the order it
 * receives them, including a burette-specific manual checklist. The class is abstract, so a
 * concrete burette test must derive from it and supply these dependencies.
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
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette;
using Activity = PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette
{
    /// <summary>
    /// Base for the burette functional test activity; it uses both a test list and a manual
    /// checklist.
    /// </summary>
    public abstract class BuretteTestBaseActivity : ChecklistTestBaseActivity
    {
        /// <summary>
        /// Resource key for the activity name; it must match an existing text entry.
        /// </summary>
        public override string ActivityNameTextId
        {
            // The key is a string literal, so a misspelled or renamed entry is not caught when
            // building.
            get { return "Aquarius:BuretteTitle"; }
        }

        /// <summary>
        /// Declared protected override without sealed, so a derived class may replace this value
        /// again.
        /// </summary>
        protected override ModuleType ModuleType
        {
            get { return ModuleType.Burette; }
        }

        /// <summary>
        /// Returns a constant just like ModuleType; the two are set independently, so nothing in
        /// this class checks that they belong together.
        /// </summary>
        protected override AquariusTest TestType
        {
            // Each get returns the same enum value and reads no state, so the value is fixed for
            // the instance's whole life.
            get { return AquariusTest.BuretteFunctionalTest; }
        }


        /// <summary>
        /// Forwards every dependency unchanged; the manual checklist is passed where DSens passes
        /// null.
        /// </summary>
        public BuretteTestBaseActivity(IBuretteTestBaseList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IAquariusBaseModuleManager moduleManager, IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor, IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, IRecordService recordService, IBuretteChecklist manualChecklist)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService, manualChecklist)
        { }

    }

}
