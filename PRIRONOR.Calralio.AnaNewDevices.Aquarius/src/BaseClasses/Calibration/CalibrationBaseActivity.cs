/*
 * Base for calibration activities: it initializes the calibration tool list and balance tool,
 * verifies that the tool types a derived class requires exist, builds one checklist test per
 * connected module and then advances through states when Proceed is called. State goes from
 * Initializing to SelectingCalibrationTools or Error, then through SavingSelectedTools to
 * Calibrating. Changes in either tool object are re-raised as a change of
 * CalibrationToolsDataList. Derived classes supply the required tool types, the selection checks
 * and how the selection is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public abstract class CalibrationBaseActivity : ChecklistTestBaseActivity
    {
        private readonly ICalibrationToolsDataList _calibrationToolsDataList;
        private readonly IBalanceServiceTool _balanceServiceTool;
        private readonly ITestList _testList;
        private readonly IAquariusBaseModuleManager _moduleManager;
        private CalibrationActivityState _state;

        /// <summary>
        /// Set during initialization when a required calibration tool type is absent; the activity
        /// then sits in the Error state.
        /// </summary>
        public bool MissingCalibrationToolError { get; protected set; }

        protected abstract ICollection<CalibrationToolType> CalibrationTools { get; }
        public abstract bool CalibrationToolsAreSelected { get; }
        public abstract bool SomeCalibrationToolsAreSelected { get; }

        protected override bool RequiresResultFileExport
        {
            get { return true; }
        }

        public ICalibrationToolsDataList CalibrationToolsDataList
        {
            get { return _calibrationToolsDataList; }
        }

        public IBalanceServiceTool BalanceServiceTool
        {
            get { return _balanceServiceTool; }
        }

        public CalibrationActivityState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Because && binds tighter than ||, this is true once the activity is past
                // initialization and tool selection and not in Error, or whenever some tools are
                // already selected in any state.
                return State != CalibrationActivityState.Initializing && State != CalibrationActivityState.SelectingCalibrationTools && State != CalibrationActivityState.Error || SomeCalibrationToolsAreSelected;
            }
        }

        public CalibrationBaseActivity(ICalibrationToolsDataList calibrationToolsDataList, IBalanceServiceTool balanceServiceTool, ITestList testList, ICore core, PRIRONOR.Calralio.DSM.Arm.V1.IArmService armService, IDeviceCommunication deviceCommunication, IAquariusBaseModuleManager moduleManager, IConnectedModuleManager connectedModuleManager, IMethodExecutorBase methodExecutor, IEventNotifier eventNotifier, IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList: null, eventNotifier: eventNotifier, recordService: recordService)
        {
            // Only the two tool dependencies held here are checked; the rest are handed to the
            // base constructor, which receives no functional test tool list.
            if (calibrationToolsDataList == null)
            {
                throw new ArgumentNullException("calibrationToolsDataList");
            }

            if (balanceServiceTool == null)
            {
                throw new ArgumentNullException("balanceServiceTool");
            }

            _calibrationToolsDataList = calibrationToolsDataList;
            _balanceServiceTool = balanceServiceTool;
            _testList = testList;
            _moduleManager = moduleManager;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            State = CalibrationActivityState.Initializing;

            // Both tool objects are initialized and their change events subscribed before base
            // initialization runs.
            _calibrationToolsDataList.InitializeData();
            _calibrationToolsDataList.PropertyChanged += Data_PropertyChanged;
            _balanceServiceTool.InitializeData();
            _balanceServiceTool.PropertyChanged += Data_PropertyChanged;

            await base.OnInitializeAsync(cancellationToken);

            // Tool availability is checked only after base initialization; a missing tool routes
            // to Error, from which Proceed only completes the activity.
            if (CalibrationToolsAreMissing())
            {
                MissingCalibrationToolError = true;
                State = CalibrationActivityState.Error;
            }
            else
            {
                State = CalibrationActivityState.SelectingCalibrationTools;
            }
        }

        protected bool CalibrationToolsAreMissing()
        {
            // Returns true at the first required type not found; with an empty CalibrationTools
            // collection nothing is missing and the result is false.
            foreach (var tool in CalibrationTools)
            {
                if (!_calibrationToolsDataList.HasCalibrationToolType(tool))
                {
                    return true;
                }
            }

            return false;
        }

        protected void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("CalibrationToolsDataList");
        }

        protected async override Task<List<IChecklistTest>> GetInitializedTestList(CancellationToken cancellationToken)
        {
            List<IChecklistTest> checklistTests = new List<IChecklistTest>();

            var moduleDataList = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);
            // Modules are numbered from 1 in enumeration order, and only the first test is
            // expanded because the list is still empty when it is created; three modules give
            // numbers 1, 2, 3 with only module 1 expanded.
            int moduleCount = 1;
            foreach (var module in moduleDataList)
            {
                var checklistTest = new CalibrationChecklistTest(_testList, null, _moduleManager, module, moduleCount++, checklistTests.Count < 1);
                await checklistTest.InitializeAsync(cancellationToken);

                checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;

                checklistTests.Add(checklistTest);
            }

            return checklistTests;
        }

        public virtual Task Proceed()
        {
            // SelectingCalibrationTools saves the selection and moves to Calibrating, Calibrating
            // finishes, Error raises completion, and any other state is ignored. The work runs
            // synchronously and the returned task is already complete.
            switch (State)
            {
                case CalibrationActivityState.SelectingCalibrationTools:
                    // SavingSelectedTools is raised as a change before SaveSelectedTools runs, so
                    // listeners see the intermediate state; if saving throws, the state stays at
                    // SavingSelectedTools.
                    State = CalibrationActivityState.SavingSelectedTools;
                    SaveSelectedTools();
                    State = CalibrationActivityState.Calibrating;
                    break;
                case CalibrationActivityState.Calibrating:
                    Finish();
                    break;
                case CalibrationActivityState.Error:
                    RaiseCompleted();
                    break;
            }

            return Task.FromResult(0);
        }

        protected abstract void SaveSelectedTools();

        protected override void ResetTest(IChecklistTestItem testItem)
        {
            // Clearing the path on a CalibrationChecklistTest also re-evaluates its
            // OpenResultFileCommand, which then cannot execute; items that belong to no
            // calibration test are left alone.
            var checklistTest = GetCalibrationChecklistTest(testItem);
            if (checklistTest != null)
            {
                checklistTest.ResultFileFullPath = string.Empty;
            }
        }

        protected ICalibrationChecklistTest GetCalibrationChecklistTest(IChecklistTestItem testItem)
        {
            // Returns the first checklist test that implements ICalibrationChecklistTest and whose
            // Checklist contains the item, or null when none does.
            foreach (var checklistTest in ChecklistTests)
            {
                var calibrationChecklistTest = checklistTest as ICalibrationChecklistTest;
                if (calibrationChecklistTest != null && checklistTest.Checklist.Contains(testItem))
                {
                    return calibrationChecklistTest;
                }
            }

            return null;
        }
    }
}
