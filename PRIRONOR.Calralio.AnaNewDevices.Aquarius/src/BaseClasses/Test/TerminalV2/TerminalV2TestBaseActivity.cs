/*
 * Binds the checklist test base to terminal modules with fixed values for the name resource key,
 * ModuleType.Terminal and AquariusTest.TerminalV2. Its constructor takes eight dependencies
 * instead of eleven: a single IConnectedModuleManager fills both module manager slots of the base,
 * and null fills the functional test tool data and manual checklist slots. The class is abstract,
 * so a concrete terminal test derives from it and supplies the eight dependencies.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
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
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2
{
    /// <summary>
    /// Base for the TerminalV2 test; it needs no manual checklist and no functional test tool data.
    /// </summary>
    public abstract class TerminalV2TestBaseActivity : ChecklistTestBaseActivity
    {
        public override string ActivityNameTextId
        {
            // Unlike TestType, the key has no V2 in it; it is a literal, so it must match the
            // resource entry exactly.
            get { return "Aquarius:TerminalTitle"; }
        }
        
        /// <summary>
        /// Protected override without sealed, so a derived class may replace it.
        /// </summary>
        protected override ModuleType ModuleType
        {
            get { return ModuleType.Terminal; }
        }
        protected override AquariusTest TestType
        {
            // The only value here that names the V2 variant; ModuleType stays plain Terminal.
            get { return AquariusTest.TerminalV2; }
        }

        /// <summary>
        /// One connected module manager fills both manager parameters of the base, and null is
        /// passed for the tool data and the manual checklist.
        /// </summary>
        public TerminalV2TestBaseActivity(ITerminalV2TestBaseList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager, IMethodExecutor methodExecutor, IEventNotifier eventNotifier, IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor, null, eventNotifier, recordService, null)
        { }
    }
}
