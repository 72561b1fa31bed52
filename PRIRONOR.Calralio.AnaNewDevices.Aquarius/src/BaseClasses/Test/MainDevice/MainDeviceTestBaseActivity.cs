/*
 * Runs the Aquarius main device functional test as a single checklist test, built from the
 * instrument type and serial number read from the connected device. GetInitializedTestList creates
 * that test, initializes it and subscribes the base class's property-change handler, then returns
 * it in a one-item list.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice
{
    public abstract class MainDeviceTestBaseActivity : ChecklistTestBaseActivity
    {
        private readonly ITestList _testList;
        private readonly IDeviceCommunication _deviceCommunication;

        public override string ActivityNameTextId => "Aquarius:EvaVxTitle";

        protected override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.dDrive;
        protected override AquariusTest TestType => AquariusTest.MainDeviceFunctionalTest;

        /// <summary>
        /// The connected module manager fills both module-manager parameters of the base, and two
        /// other base parameters are passed as null.
        /// </summary>
        public MainDeviceTestBaseActivity(IMainDeviceTestBaseList testList,
            ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor,
                  null, eventNotifier, recordService, null)
        {
            _testList = testList;
            _deviceCommunication = deviceCommunication;
        }

        protected override async Task<List<IChecklistTest>> GetInitializedTestList(CancellationToken cancellationToken)
        {
            // Both device reads run one after the other, and a failure in either reaches the
            // caller because nothing here catches it.
            string modelName = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceInstrumentTypePropertyAddress);
            string serialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceSerialNumberPropertyAddress);
            // Describes the instrument as Eva module number 1, with the last two arguments fixed
            // at false and an empty string.
            IModuleData moduleData = new ModuleData(modelName, serialNumber, CommonBaseClasses.Data.ModuleType.Eva, 1, false, "");

            var checklistTest = new ChecklistTest.ChecklistTest(_testList, null, moduleData);
            await checklistTest.InitializeAsync(cancellationToken);
            // The handler is attached only after InitializeAsync completes, so changes raised
            // during initialization are not forwarded.
            checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;

            return new List<IChecklistTest>
            {
                checklistTest  
            };
        }
    }
}
