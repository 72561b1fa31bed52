/*
 * Sets up the shared burette calibration activity for the ISO 8655 procedure. It passes every
 * service to the base, supplies its own title text id and switches off the reference burette
 * offer. GetInitializedTestList asks the module manager for the name and serial number of each
 * module of ModuleType. For each one it builds a CalibrationChecklistTest against TestList,
 * numbered from 1, initializes it and then subscribes ChecklistTest_PropertyChanged. Tool
 * readiness rests only on the balance data reporting no error, and no extra calibration tools are
 * listed.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655
{
    public class BuretteISO8655CalibrationActivity : BuretteCalibrationBaseActivity
    {
        #region Constructors

        public BuretteISO8655CalibrationActivity(
            ICalibrationToolsDataList calibrationToolsDataList,
            IBalanceServiceTool balanceServiceTool,
            IBuretteISO8655CalibrationList testList,
            IReferenceBuretteCalibrationList referenceBuretteTestList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IBuretteCalibrationDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager,
            IBuretteCalibrationMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService)
            : base(calibrationToolsDataList, balanceServiceTool, testList, referenceBuretteTestList, core,
                  armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, eventNotifier, recordService)
        {
        }

        #endregion

        #region Public Properties

        public override String ActivityNameTextId => "Aquarius:CalibrateISO8655Title";

        #endregion

        #region Protected Properties

        protected override Boolean IsReferenceBuretteOffered => false;

        #endregion

        #region Private Methods

        protected override async Task<List<IChecklistTest>> GetInitializedTestList(CancellationToken cancellationToken)
        {
            List<IChecklistTest> checklistTests = new List<IChecklistTest>();
            Int32 moduleCount = 1;
            // Numbers follow the order the manager returns modules in: 1, 2, 3 and so on.
            foreach (var module in await ModuleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken))
            {
                CalibrationChecklistTest checklistTest =
                    new CalibrationChecklistTest(TestList, null, ModuleManager, module, moduleCount++, true);
                // Subscribing after initialization keeps changes raised during InitializeAsync
                // away from the handler.
                await checklistTest.InitializeAsync(cancellationToken);
                checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;
                checklistTests.Add(checklistTest);
            }
            return checklistTests;
        }

        #endregion

        #region Protected Methods

        public override Boolean CalibrationToolsAreSelected
        {
            // The only readiness check is the balance, since CalibrationTools is empty.
            get { return !BalanceServiceTool.BalanceData.HasError; }
        }

        protected override ICollection<CalibrationToolType> CalibrationTools
        {
            // A new empty collection is returned on every read.
            get { return new Collection<CalibrationToolType>(); }
        }

        #endregion
    }
}
