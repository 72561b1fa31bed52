/*
 * Burette calibration activity that adds nothing to its base class. The constructor passes every
 * injected dependency straight on to BuretteCalibrationBaseActivity, so all behaviour comes from
 * that base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public class BuretteCalibrationActivity : BuretteCalibrationBaseActivity
    {
        /// <summary>
        /// The base call forwards all twelve parameters in the order they are declared. The burette
        /// test list, the reference burette test list, the burette module manager and the burette
        /// method executor are the parts typed for burettes; the rest are shared services.
        /// </summary>
        public BuretteCalibrationActivity(
            ICalibrationToolsDataList calibrationToolsDataList,
            BaseClasses.Calibration.IBalanceServiceTool balanceServiceTool,
            IBuretteCalibrationList testList,
            IReferenceBuretteCalibrationList referenceBuretteTestList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IBuretteCalibrationDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager,
            IBuretteCalibrationMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService)
            : base(calibrationToolsDataList, balanceServiceTool, testList, referenceBuretteTestList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, eventNotifier, recordService)
        {
        }
    }
}
