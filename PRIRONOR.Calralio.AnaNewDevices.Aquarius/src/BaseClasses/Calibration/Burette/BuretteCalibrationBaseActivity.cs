/*
 * Runs a burette calibration as a calibration activity. Initialization reads the burette volume
 * and D-drive serial number from the module manager. Proceeding from tool selection writes a pdkdb
 * input file holding the selected reference burette and balance records, builds the checklist
 * tests and prepares a map of result file names for each test. As results arrive,
 * CreateResultFileExport records each file name, and once a checklist has all of them it builds an
 * Excel workbook from the XML results on a background task. CanTestItemStart enforces the 10%,
 * 50%, 100% order, and SaveSelectedTools must run before ExecuteMethod or the export, because it
 * captures the balance and burette data both use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OfficeOpenXml;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette
{
    /// <summary>
    /// Abstract; derived classes supply the remaining members and may turn off the reference
    /// burette data through IsReferenceBuretteOffered.
    /// </summary>
    public abstract class BuretteCalibrationBaseActivity : CalibrationBaseActivity
    {
        public override string ActivityNameTextId => "Aquarius:CalibrateBuretteTitle";

        protected override ModuleType ModuleType => ModuleType.Burette;

        protected override AquariusTest TestType => AquariusTest.BuretteCalibration;

        private string _path => CommonBaseConstants.CertificateExportStoragePath;

        /// <summary>
        /// Location of the pdkdb input file that SaveSelectedTools writes, inside the certificate
        /// export storage folder.
        /// </summary>
        private string _fullPath => Path.Combine(_path, AquariusConstants.BuretteCalibrationInputtFileName);
        /// <summary>
        /// Folder against which the result file names stored in _resultFileList are combined when
        /// the Excel export reads them back.
        /// </summary>
        private string _resultPath => CommonBaseConstants.CertificateTempPath;

        /// <summary>
        /// Each read creates a new collection holding only BuretteVolume, which is
        /// CalibrationToolType.None until OnInitializeAsync has read the volume.
        /// </summary>
        protected override ICollection<CalibrationToolType> CalibrationTools => new Collection<CalibrationToolType> { BuretteVolume };

        /// <summary>
        /// When false, SaveSelectedTools leaves the placeholder record in the slot for the burette
        /// size instead of the selected reference burette's data, but still sets the volume.
        /// </summary>
        protected virtual bool IsReferenceBuretteOffered => true;
        /// <summary>
        /// Both conditions are required: the burette for the detected volume is selected and the
        /// balance data reports no error.
        /// </summary>
        public override bool CalibrationToolsAreSelected => CalibrationToolsDataList.BuretteDataList.IsBuretteSelected(BuretteVolume) && !BalanceServiceTool.BalanceData.HasError;

        /// <summary>
        /// Looser than CalibrationToolsAreSelected: true as soon as either the burette is selected
        /// or the balance holds unsaved data.
        /// </summary>
        public override bool SomeCalibrationToolsAreSelected => CalibrationToolsDataList.BuretteDataList.IsBuretteSelected(BuretteVolume) || BalanceServiceTool.BalanceData.HasUnsavedData;

        protected ITestList TestList => _testList;

        protected IBuretteCalibrationDefinedModuleManager ModuleManager => _moduleManager;

        /// <summary>
        /// Written only in OnInitializeAsync; if the module manager call fails it keeps its
        /// previous value, initially None.
        /// </summary>
        public CalibrationToolType BuretteVolume { get; private set; } = CalibrationToolType.None;

        /// <summary>
        /// Keyed by checklist test, then by test type; an empty string means that test has no
        /// result file yet. InitializeResultsStorage adds the keys, CreateResultFileExport fills
        /// values and ResetTest empties them again.
        /// </summary>
        private Dictionary<ICalibrationChecklistTest, Dictionary<AquariusTest, string>> _resultFileList = new Dictionary<ICalibrationChecklistTest, Dictionary<AquariusTest, string>>();

        /// <summary>
        /// Stays empty if initialization fails before the serial number is read; it is copied into
        /// the input record as is.
        /// </summary>
        private string _dDriveSerialNumber = string.Empty;

        private readonly ICore _core;
        private readonly ITestList _testList;
        /// <summary>
        /// Used for the single reference burette checklist test and chosen as the export's test
        /// list when the results contain CalibrateReferenceBurette10Percent.
        /// </summary>
        private readonly ITestList _referenceBuretteTestList;
        private readonly IBuretteCalibrationDefinedModuleManager _moduleManager;
        private readonly IBuretteCalibrationMethodExecutor _methodExecutor;

        /// <summary>
        /// Captured in SaveSelectedTools and null before it; ExecuteMethod and the Excel export
        /// both read it.
        /// </summary>
        private BalanceData _balanceData;
        /// <summary>
        /// The selected burette for BuretteVolume, captured together with _balanceData in
        /// SaveSelectedTools.
        /// </summary>
        private BuretteData _buretteData;

        /// <summary>
        /// Everything except the reference burette list is also handed to the base class; local
        /// copies are kept for direct use in this class.
        /// </summary>
        public BuretteCalibrationBaseActivity(ICalibrationToolsDataList calibrationToolsDataList, IBalanceServiceTool balanceServiceTool, ITestList testList,
            IReferenceBuretteCalibrationList referenceBuretteTestList, ICore core, IArmService armService, IDeviceCommunication deviceCommunication, IBuretteCalibrationDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager, IBuretteCalibrationMethodExecutor methodExecutor, IEventNotifier eventNotifier, IRecordService recordService)
            : base(calibrationToolsDataList, balanceServiceTool, testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, eventNotifier, recordService)
        {
            _core = core;
            _testList = testList;
            _referenceBuretteTestList = referenceBuretteTestList;
            _moduleManager = moduleManager;
            _methodExecutor = methodExecutor;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Checked before any state change, so a core that is not idle leaves the activity
            // untouched and throws.
            if (_core.CoreState != CoreState.Idle)
            {
                throw new ConnectionRequiredException();
            }

            State = CalibrationActivityState.Initializing;
            CalibrationToolsDataList.InitializeData();
            // Changes to the tool selection and, below, to the balance data are both routed to
            // Data_PropertyChanged.
            CalibrationToolsDataList.PropertyChanged += Data_PropertyChanged;

            BalanceServiceTool.InitializeData();
            BalanceServiceTool.PropertyChanged += Data_PropertyChanged;

            // Any failure in the module manager calls is swallowed; the missing-tools check below
            // then decides whether the activity goes to Error.
            try
            {
                await _moduleManager.Initialize(cancellationToken);

                BuretteVolume = await _moduleManager.GetBuretteVolume(cancellationToken);
                _dDriveSerialNumber = await _moduleManager.GetDDriveSerialNumber(cancellationToken);

                // Presets the balance connection choice to Select, but only if such a property
                // exists and is a SingleEnumProperty.
                if (BalanceServiceTool.BalanceData.Properties.FirstOrDefault(x => x.PropertyName == AquariusText.BalanceConnected) is SingleEnumProperty property)
                {
                    property.NewSelectedValue = BalanceConnected.Select;
                }
            }
            catch
            {
                // Ignore and continue
            }

            // The result is reported through MissingCalibrationToolError plus the Error state
            // rather than by throwing.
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

        public override async Task Proceed()
        {
            // Only the tool selection step is handled here; every other state is passed to the
            // base class.
            switch (State)
            {
                case CalibrationActivityState.SelectingCalibrationTools:
                    State = CalibrationActivityState.SavingSelectedTools;

                    // Order matters: SaveSelectedTools captures the balance and burette data and
                    // writes the input file, the tests are then built and handed to
                    // UpdateChecklistTests, and InitializeResultsStorage reads ChecklistTests, so
                    // it must follow that update.
                    SaveSelectedTools();
                    var initializedTestList = await GetInitializedTestList(CancellationTokenSource.Token);
                    UpdateChecklistTests(initializedTestList);

                    InitializeResultsStorage();
                    State = CalibrationActivityState.Calibrating;
                    break;
                default:
                    await base.Proceed();
                    break;
            }
        }

        protected override void SaveSelectedTools()
        {
            // The export folder may not exist yet; the input file is written into it below.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // All three burette sizes always get a record with a reference burette record and
            // three certificate records, and Volume starts at 0, so the file is complete even
            // though at most one size is filled in below.
            var resource = new BuretteCalibrationInputRecord
            {
                Burette10MLDataRecord = new BuretteDataRecord
                {
                    ReferenceBuretteRecord = new ReferenceBuretteRecord(),
                    BuretteCertificateRecord = new BuretteCertificateRecord[]
                    {
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord()
                    }
                },
                Burette5MLDataRecord = new BuretteDataRecord
                {
                    ReferenceBuretteRecord = new ReferenceBuretteRecord(),
                    BuretteCertificateRecord = new BuretteCertificateRecord[]
                    {
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord()
                    }
                },
                Burette2MLDataRecord = new BuretteDataRecord
                {
                    ReferenceBuretteRecord = new ReferenceBuretteRecord(),
                    BuretteCertificateRecord = new BuretteCertificateRecord[]
                    {
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord(),
                        new BuretteCertificateRecord()
                    }
                },
                Volume = new decfloat(0),
                DDriveSerialNumber = _dDriveSerialNumber
            };

            // Example: for ReferenceBurette5ML with IsReferenceBuretteOffered true, the 5 mL slot
            // gets the selected burette's record and Volume becomes 5, while the 10 mL and 2 mL
            // slots keep placeholders. Any other value, including None, leaves Volume at 0.
            switch (BuretteVolume)
            {
                case CalibrationToolType.ReferenceBurette10ML:

                    if (IsReferenceBuretteOffered)
                    {
                        resource.Burette10MLDataRecord = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(CalibrationToolType.ReferenceBurette10ML).GetBuretteDataRecord();
                    }

                    resource.Volume = new decfloat(10);

                    break;
                case CalibrationToolType.ReferenceBurette5ML:

                    if (IsReferenceBuretteOffered)
                    {
                        resource.Burette5MLDataRecord = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(CalibrationToolType.ReferenceBurette5ML).GetBuretteDataRecord();
                    }

                    resource.Volume = new decfloat(5);

                    break;
                case CalibrationToolType.ReferenceBurette2ML:

                    if (IsReferenceBuretteOffered)
                    {
                        resource.Burette2MLDataRecord = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(CalibrationToolType.ReferenceBurette2ML).GetBuretteDataRecord();
                    }

                    resource.Volume = new decfloat(2);
                    break;
                default:
                    break;
            }

            // The balance record is added whatever the burette volume is.
            resource.BalanceRecord = BalanceServiceTool.BalanceData.GetBalanceRecord();

            // Kept in fields so that ExecuteMethod and CreateExcelExportFile use the same balance
            // and burette objects chosen here.
            _balanceData = BalanceServiceTool.BalanceData;
            _buretteData = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(BuretteVolume);

            var list = new List<IGenericRecord>();
            list.Add(resource);

            // The input file holds exactly one resource, the record built above.
            var pdkdb = new pdkdb
            {
                resources = list.ToArray(),
            };

            PdkDbUtility.SavePdkDb(pdkdb, _fullPath);
        }

        /// <summary>
        /// Returns the reference burette test first, numbered 1, then one test per module of
        /// ModuleType, numbered again from 1. Each test is initialized before its change handler is
        /// attached and it is added.
        /// </summary>
        protected override async Task<List<IChecklistTest>> GetInitializedTestList(CancellationToken cancellationToken)
        {
            List<IChecklistTest> checklistTests = new List<IChecklistTest>();
            ICollection<IModuleData> moduleList = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);

            List<IModuleData> calibrationTools = new List<IModuleData>();
            // The reference burette's serial number comes from the selected burette's data record,
            // so a burette must be selected for BuretteVolume before this runs.
            BuretteDataRecord buretteData = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(BuretteVolume).GetBuretteDataRecord();
            calibrationTools.Add(new ModuleData(AquariusText.ReferenceBurette, buretteData.ReferenceBuretteRecord.SerialNumber, ModuleType.ReferenceBurette, 1));

            int count = 1;

            // The list always holds exactly that one reference burette entry.
            foreach (IModuleData calibrationTool in calibrationTools)
            {
                var checklistTest = new CalibrationChecklistTest(_referenceBuretteTestList, null, _moduleManager, calibrationTool, count++, true);
                await checklistTest.InitializeAsync(cancellationToken);
                checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;
                checklistTests.Add(checklistTest);
            }

            int moduleCount = 1;

            foreach (IModuleData module in moduleList)
            {
                var checklistTest = new CalibrationChecklistTest(_testList, null, _moduleManager, module, moduleCount++, true);
                await checklistTest.InitializeAsync(cancellationToken);
                checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;
                checklistTests.Add(checklistTest);
            }

            return checklistTests;
        }

        /// <summary>
        /// Can be called again without loss: missing checklist tests and test types are added with
        /// an empty file name, and existing entries keep their values. Items that are not
        /// ICalibrationChecklistTest are skipped.
        /// </summary>
        private void InitializeResultsStorage()
        {
            foreach (var checklistTest in ChecklistTests)
            {
                var calibrationChecklistTest = checklistTest as ICalibrationChecklistTest;

                if (calibrationChecklistTest != null)
                {
                    if (!_resultFileList.ContainsKey(calibrationChecklistTest))
                    {
                        _resultFileList.Add(calibrationChecklistTest, new Dictionary<AquariusTest, string>());
                    }

                    foreach (var testItem in calibrationChecklistTest.Checklist)
                    {
                        var testType = testItem.TestType;

                        if (!_resultFileList[calibrationChecklistTest].ContainsKey(testType))
                        {
                            _resultFileList[calibrationChecklistTest].Add(testType, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when every test type registered for that checklist has a non-empty file name;
        /// the checklist must already have been added by InitializeResultsStorage.
        /// </summary>
        private bool CanProduceResultExcelFile(ICalibrationChecklistTest calibrationChecklistTest) => _resultFileList[calibrationChecklistTest].Values.All(x => x != string.Empty);

        /// <summary>
        /// Passes on the balance and burette data captured in SaveSelectedTools, so the selected
        /// tools must have been saved first.
        /// </summary>
        protected override async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, CancellationToken cancellationToken)
        {
            await _methodExecutor.ExecuteMethod(testType, configFileFullPathList, moduleData, _balanceData, _buretteData, cancellationToken);
        }

        /// <summary>
        /// Example: with 10%, 50% and 100% tests registered, the first two calls only store names;
        /// the third makes every value non-empty and the workbook is built. A null FileInfo becomes
        /// an empty path.
        /// </summary>
        protected override async void CreateResultFileExport(AquariusTest testType, string resultFileName, IChecklistTestItem testItem)
        {
            var calibrationChecklistTest = GetCalibrationChecklistTest(testItem);

            if (calibrationChecklistTest == null)
            {
                return;
            }

            // A result for a checklist test that was never registered is not stored.
            if (_resultFileList.ContainsKey(calibrationChecklistTest))
            {
                _resultFileList[calibrationChecklistTest][testType] = resultFileName;
            }

            if (CanProduceResultExcelFile(calibrationChecklistTest))
            {
                // The workbook is built on a thread pool task and the checklist's result path is
                // set when it completes.
                calibrationChecklistTest.ResultFileFullPath = (await Task.Run(() => CreateExcelExportFile(_resultFileList[calibrationChecklistTest])))?.ToString() ?? string.Empty;
            }
        }


        /// <summary>
        /// Emptying the stored file name makes CanProduceResultExcelFile false again until the test
        /// produces a new result.
        /// </summary>
        protected override void ResetTest(IChecklistTestItem testItem)
        {
            base.ResetTest(testItem);
            var calibrationChecklistTest = GetCalibrationChecklistTest(testItem);

            if (calibrationChecklistTest != null)
            {
                _resultFileList[calibrationChecklistTest][testItem.TestType] = string.Empty;
            }
        }

        /// <summary>
        /// Returns null when fewer than three result names are present or the chosen test list is
        /// not an IBuretteCalibrationBaseList. Any exception is logged and rethrown to the awaiting
        /// caller.
        /// </summary>
        private FileInfo CreateExcelExportFile(Dictionary<AquariusTest, string> resultFiles)
        {
            try
            {
                if (resultFiles.Count < 3)
                {
                    return null;
                }

                // The presence of the reference burette 10% result selects reference burette mode,
                // which decides the test list, the title, the extra certificate section, the
                // column header and the file name.
                var isCalibrateReferenceBurette10Percent = resultFiles.ContainsKey(AquariusTest.CalibrateReferenceBurette10Percent);
                var testList = isCalibrateReferenceBurette10Percent ? _referenceBuretteTestList as IBuretteCalibrationBaseList : _testList as IBuretteCalibrationBaseList;

                if (testList == null)
                {
                    return null;
                }

                // The header part of the sheet is built from the 10% result file, with the device
                // serial number and the captured balance and burette data.
                string xmlResultPath10Percent = Path.Combine(_resultPath, resultFiles[testList.TenPercentTestType]);
                var formattedResult10Percent = AquariusTableHelper.GetCalibrateBuretteFormattedResult(AquariusTest.CalibrateBurette10Percent, xmlResultPath10Percent, _core.Context.DsmDevice.SerialNumber, _balanceData, _buretteData);

                using (ExcelPackage excelPackage = new ExcelPackage())
                {
                    var excelSheet = excelPackage.Workbook.Worksheets.Add("Lars export");
                    // Row and column are a write cursor; column stays 1 and values go into the
                    // next columns to its right.
                    var row = 1;
                    var column = 1;

                    excelSheet.Cells[row++, column].Value = isCalibrateReferenceBurette10Percent ? AquariusText.CalibrationReferenceBurette : AquariusText.CalibrationBurette;

                    // Each item is written according to its type and normally advances the row by
                    // one; a continue skips both the write and that advance. Items keyed
                    // "Aquarius:OverallStatus" or "10%" and the Results titles are dropped.
                    foreach (var parameter in formattedResult10Percent.Items)
                    {
                        if (parameter is Title)
                        {
                            var title = parameter as Title;

                            if (title.Key == "Results" || title.Key == "Aquarius:Results")
                            {
                                continue;
                            }

                            // A title is preceded by a blank row and, with the advance at the end
                            // of the loop, followed by the next item on the row below it.
                            row++;
                            excelSheet.Cells[row, column].Value = LocalizationManager.Translate(title.Key);
                        }

                        if (parameter is TranslatableParameter)
                        {
                            var translatableParameter = parameter as TranslatableParameter;

                            if (translatableParameter.Key == "Aquarius:OverallStatus" || translatableParameter.Key == "10%")
                            {
                                continue;
                            }

                            excelSheet.Cells[row, column].Value = LocalizationManager.Translate(translatableParameter.Key);
                            excelSheet.Cells[row, column + 1].Value = LocalizationManager.Translate(translatableParameter.Value);
                        }

                        if (parameter is TranslatableParameterKeyOnly)
                        {
                            var keyOnlyParameter = parameter as TranslatableParameterKeyOnly;

                            if (keyOnlyParameter.Key == "Aquarius:OverallStatus" || keyOnlyParameter.Key == "10%")
                            {
                                continue;
                            }

                            // The volume value is split on a space into number and unit, for
                            // example "10.00 mL" gives "10.00" in column 2 and "mL" in column 3.
                            // Any other shape writes only the key.
                            if (keyOnlyParameter.Key == "Aquarius:Volume")
                            {
                                excelSheet.Cells[row, column].Value = LocalizationManager.Translate(keyOnlyParameter.Key);
                                var splitString = keyOnlyParameter.Value.Split(' ');

                                if (splitString.Length == 2)
                                {
                                    excelSheet.Cells[row, column + 1].Value = splitString[0];
                                    excelSheet.Cells[row, column + 2].Value = splitString[1];
                                }
                            }
                            else
                            {
                                excelSheet.Cells[row, column].Value = LocalizationManager.Translate(keyOnlyParameter.Key);
                                excelSheet.Cells[row, column + 1].Value = keyOnlyParameter.Value;
                            }
                        }

                        // Table header and table row items are not written and do not move the
                        // cursor.
                        if (!(parameter is TableHeaderFixedEqualWidthBigText) && !(parameter is TableRowFixedEqualWidth))
                        {
                            row++;
                        }
                    }

                    // Reference burette mode adds the certificate number, the last calibration
                    // date and one table row per certificate record of the selected burette.
                    if (isCalibrateReferenceBurette10Percent)
                    {
                        var selectedBurette = CalibrationToolsDataList.BuretteDataList.GetSelectedBurette(BuretteVolume);
                        var referenceBuretteRecord = selectedBurette.ReferenceBuretteData.GetReferenceBuretteRecord();
                        var BuretteCertificateRecordList = selectedBurette.BuretteCertificateDataList.GetBuretteCertificateRecords();

                        row++;
                        excelSheet.Cells[row++, column].Value = AquariusText.ReferenceBurette;
                        excelSheet.Cells[row, column].Value = AquariusText.CertificateNumber;
                        excelSheet.Cells[row++, column + 1].Value = referenceBuretteRecord.CertificateNumber;
                        excelSheet.Cells[row, column].Value = AquariusText.LastCalibrationDate;
                        excelSheet.Cells[row, column + 1].Value = referenceBuretteRecord.LastCertificationDate.ToShortDateString();

                        row += 2;
                        excelSheet.Cells[row, column].Value = AquariusText.PartialVolumePercent;
                        excelSheet.Cells[row, column + 1].Value = AquariusText.NominalValueML;
                        excelSheet.Cells[row, column + 2].Value = AquariusText.CalibratedVolumeML;
                        excelSheet.Cells[row++, column + 3].Value = AquariusText.UncertaintyUL;

                        foreach (var buretteCertificateRecord in BuretteCertificateRecordList)
                        {
                            excelSheet.Cells[row, column].Value = buretteCertificateRecord.PartialVolume;
                            excelSheet.Cells[row, column + 1].Value = buretteCertificateRecord.NominalValue;
                            excelSheet.Cells[row, column + 2].Value = buretteCertificateRecord.MeasuredValue;
                            excelSheet.Cells[row++, column + 3].Value = buretteCertificateRecord.Uncertainty;
                        }
                    }

                    // Each of the 10%, 50% and 100% blocks present writes a label row, a column
                    // header row and one row per test point with its 1-based index and weight,
                    // separated by blank rows.
                    row++;
                    excelSheet.Cells[row, column].Value = AquariusText.Results;
                    row += 2;

                    if (resultFiles.ContainsKey(testList.TenPercentTestType))
                    {
                        var testType = testList.TenPercentTestType;
                        string xmlResultPath = Path.Combine(_resultPath, resultFiles[testType]);
                        var testPoints = GetResultValues(xmlResultPath);

                        excelSheet.Cells[row++, column].Value = "10%";
                        excelSheet.Cells[row++, column + 1].Value = isCalibrateReferenceBurette10Percent ? AquariusText.RefBuretteG : AquariusText.SeriesBuretteG;
                        for (int i = 0; i < testPoints.Length; i++)
                        {
                            excelSheet.Cells[row, column].Value = i + 1;
                            excelSheet.Cells[row++, column + 1].Value = testPoints[i].weight;
                        }

                        row++;
                    }

                    if (resultFiles.ContainsKey(testList.FiftyPercentTestType))
                    {
                        var testType = testList.FiftyPercentTestType;
                        string xmlResultPath = Path.Combine(_resultPath, resultFiles[testType]);
                        var testPoints = GetResultValues(xmlResultPath);

                        excelSheet.Cells[row++, column].Value = "50%";
                        excelSheet.Cells[row++, column + 1].Value = isCalibrateReferenceBurette10Percent ? AquariusText.RefBuretteG : AquariusText.SeriesBuretteG;
                        for (int i = 0; i < testPoints.Length; i++)
                        {
                            excelSheet.Cells[row, column].Value = i + 1;
                            excelSheet.Cells[row++, column + 1].Value = testPoints[i].weight;
                        }

                        row++;
                    }

                    if (resultFiles.ContainsKey(testList.OneHundredPercentTestType))
                    {
                        var testType = testList.OneHundredPercentTestType;
                        string xmlResultPath = Path.Combine(_resultPath, resultFiles[testType]);
                        var testPoints = GetResultValues(xmlResultPath);

                        excelSheet.Cells[row++, column].Value = "100%";
                        excelSheet.Cells[row++, column + 1].Value = isCalibrateReferenceBurette10Percent ? AquariusText.RefBuretteG : AquariusText.SeriesBuretteG;
                        for (int i = 0; i < testPoints.Length; i++)
                        {
                            excelSheet.Cells[row, column].Value = i + 1;
                            excelSheet.Cells[row++, column + 1].Value = testPoints[i].weight;
                        }
                    }

                    // Column widths are fitted only after all cells are filled, so every value is
                    // measured.
                    excelSheet.Cells.AutoFitColumns();

                    if (!Directory.Exists(AquariusConstants.CalibrationExportStoragePath))
                    {
                        Directory.CreateDirectory(AquariusConstants.CalibrationExportStoragePath);
                    }

                    var testName = isCalibrateReferenceBurette10Percent ? "CalibrateReferenceBurette" : "CalibrateBurette";
                    // The name uses the local date with month and day without leading zeros and
                    // the time as six digits, so two exports in the same second share a name and
                    // the earlier file is deleted first.
                    string excelResultPath = Path.Combine(AquariusConstants.CalibrationExportStoragePath, $"{testName}_{DateTime.Now.ToString("yyyy-M-d")}_{DateTime.Now.ToString("HHmmss")}.xlsx");

                    if (File.Exists(excelResultPath))
                    {
                        File.Delete(excelResultPath);
                    }

                    var fileInfo = new FileInfo(excelResultPath);
                    excelPackage.SaveAs(fileInfo);

                    return fileInfo;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Takes the first resource of the result file, cast to LarsBuretteCalibrationRecord, and
        /// returns the test points of its first main result; another resource type makes the cast
        /// throw.
        /// </summary>
        private LarsBuretteCalibrationTestPoint[] GetResultValues(string resultFullPath)
        {
            var pdkdb = PdkDbUtility.LoadPdkDb(resultFullPath);
            var calibration = (LarsBuretteCalibrationRecord)pdkdb.resources[0];
            var testItemData = calibration.sequence_main_result[0];

            return testItemData.test_point;
        }

        /// <summary>
        /// A null item returns true. Each 10% test may start until it is finished; a 50% test also
        /// needs its matching 10% test finished, and a 100% test needs both 10% and 50%. A finished
        /// item and any other test type return false.
        /// </summary>
        public bool CanTestItemStart(IChecklistTestItem checklistTestItem)
        {
            if (checklistTestItem == null)
            {
                return true;
            }

            // Only the 50% and 100% cases use the checklist test, to look up their prerequisite
            // items.
            var calibrationChecklistTest = GetCalibrationChecklistTest(checklistTestItem);
            var testType = checklistTestItem.TestType;

            switch (testType)
            {
                case AquariusTest.CalibrateBurette10Percent:
                case AquariusTest.CalibrateReferenceBurette10Percent:
                case AquariusTest.CalibrateISOBurette10Percent:
                    if (checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateReferenceBurette50Percent:
                    // Example: CalibrateReferenceBurette50Percent with the reference 10% test
                    // Finished and itself not Finished returns true; while the 10% test is still
                    // unfinished it returns false.
                    if (calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateReferenceBurette10Percent).Result == ExecutorResult.Finished && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateBurette50Percent:
                    if (calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateBurette10Percent).Result == ExecutorResult.Finished && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateISOBurette50Percent:
                    if (calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateISOBurette10Percent).Result == ExecutorResult.Finished && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateReferenceBurette100Percent:
                    // First throws if the checklist lacks the 10% or 50% item, so a 100% test
                    // assumes both are in the same checklist.
                    var calibrateReferenceBuretteTestItem = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateReferenceBurette10Percent);
                    var calibrateReferenceBurette50Percent = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateReferenceBurette50Percent);

                    if (calibrateReferenceBuretteTestItem.Result == ExecutorResult.Finished
                        && calibrateReferenceBurette50Percent.Result == ExecutorResult.Finished
                        && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateBurette100Percent:
                    var calibrateBuretteTestItem = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateBurette10Percent);
                    var calibrateBurette50Percent = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateBurette50Percent);

                    if (calibrateBuretteTestItem.Result == ExecutorResult.Finished
                        && calibrateBurette50Percent.Result == ExecutorResult.Finished
                        && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
                case AquariusTest.CalibrateISOBurette100Percent:
                    var calibrateISOBuretteTestItem = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateISOBurette10Percent);
                    var calibrateISOBurette50Percent = calibrationChecklistTest.Checklist.First(x => x.TestType == AquariusTest.CalibrateISOBurette50Percent);

                    if (calibrateISOBuretteTestItem.Result == ExecutorResult.Finished
                        && calibrateISOBurette50Percent.Result == ExecutorResult.Finished
                        && checklistTestItem.Result != ExecutorResult.Finished)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
}
