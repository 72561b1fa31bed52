/*
 * Drives a dSens calibration that uses a resistor box and a multimeter: it checks which tools are
 * selected, saves the chosen tools to an input file, runs the method through the dSens executor
 * and turns the result into an Excel sheet. SaveSelectedTools is the only place that fills the
 * cached multimeter and resistor box fields, and both ExecuteMethod and the Excel export read
 * them, so until it has run those calls pass null. The export runs on a worker task, reads the
 * formatted result from the temp result file, writes rows in item order, saves a timestamped
 * workbook and stores its path on the matching checklist test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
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
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public class DSensCalibrationActivity : CalibrationBaseActivity
    {
        private readonly ICore _core;
        private readonly IDSensCalibrationMethodExecutor _methodExecutor;
        /// <summary>
        /// Both tool fields are set only in SaveSelectedTools and are handed to the executor and to
        /// the report helper; they are null before that call.
        /// </summary>
        private MultiMeterData _multiMeterData;
        private ResistorBoxData _resistorBoxData;
        public override string ActivityNameTextId => "Aquarius:CalibrateDSensTitle";
        protected override ModuleType ModuleType => ModuleType.dSens;
        protected override AquariusTest TestType => AquariusTest.DSensCalibration;
        /// <summary>
        /// Folder for the saved tool input file; SaveSelectedTools creates it when it is missing.
        /// </summary>
        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        private string _fullPath => Path.Combine(_path, AquariusConstants.DSensCalibrationInputtFileName);
        /// <summary>
        /// Folder from which the result file named by the caller is read when the Excel export is
        /// built.
        /// </summary>
        private string _resultPath => CommonBaseConstants.CertificateTempPath;

        /// <summary>
        /// A new collection is built on each read, so changes a caller makes to it do not persist.
        /// </summary>
        protected override ICollection<CalibrationToolType> CalibrationTools => new Collection<CalibrationToolType>
        {
            CalibrationToolType.ResistorBox,
            CalibrationToolType.MultiMeter
        };

        /// <summary>
        /// Requires both the resistor box and the multimeter, whereas
        /// SomeCalibrationToolsAreSelected below is true when either one is selected.
        /// </summary>
        public override bool CalibrationToolsAreSelected
        {
            get
            {
                return CalibrationToolsDataList.ResistorBoxDataList.IsResistorBoxSelected &&
                       CalibrationToolsDataList.MultiMeterDataList.IsMultiMeterSelected;
            }
        }

        public override bool SomeCalibrationToolsAreSelected
        {
            get
            {
                return CalibrationToolsDataList.ResistorBoxDataList.IsResistorBoxSelected ||
                       CalibrationToolsDataList.MultiMeterDataList.IsMultiMeterSelected;
            }
        }

        /// <summary>
        /// Core and executor are also kept here: the core supplies the device serial number for the
        /// export, and the executor field has the dSens type whose ExecuteMethod accepts the tool
        /// data.
        /// </summary>
        public DSensCalibrationActivity(ICalibrationToolsDataList calibrationToolsDataList,
            IBalanceServiceTool balanceServiceTool, IDSensCalibrationList testList, ICore core,
            IArmService armService, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IConnectedModuleManager connectedModuleManager,
            IDSensCalibrationMethodExecutor methodExecutor, IEventNotifier eventNotifier, Record.IRecordService recordService)
            : base(calibrationToolsDataList, balanceServiceTool, testList, core, armService, deviceCommunication,
                moduleManager, connectedModuleManager, methodExecutor, eventNotifier, recordService)
        {
            _core = core;
            _methodExecutor = methodExecutor;
        }

        protected override void SaveSelectedTools()
        {
            // The folder is made first so that the input file path below has an existing parent.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // The record holds the record forms of the selected resistor box and multimeter; the
            // same selections are then cached as data objects for the run and the report.
            var dSensCalibrationInputRecord = new DSensCalibrationInputRecord
            {
                ResistorBoxDataRecord = CalibrationToolsDataList.ResistorBoxDataList.GetSelectedResistorBox()
                    .GetResistorBoxDataRecord(),
                MultiMeterDataRecord = CalibrationToolsDataList.MultiMeterDataList.GetSelectedMultiMeter()
                    .GetMultiMeterDataRecord()
            };

            _multiMeterData = CalibrationToolsDataList.MultiMeterDataList.GetSelectedMultiMeter();
            _resistorBoxData = CalibrationToolsDataList.ResistorBoxDataList.GetSelectedResistorBox();

            var records = new List<IGenericRecord> { dSensCalibrationInputRecord };

            // Writes a pdkdb whose resources array holds this single record to the fixed input
            // file name under _path.
            PdkDbUtility.SavePdkDb(new pdkdb { resources = records.ToArray() }, _fullPath);
        }

        protected override async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList,
            IModuleData moduleData, CancellationToken cancellationToken)
        {
            // Passes the tool data cached by SaveSelectedTools along with the base arguments,
            // because the overridden signature has no place for them.
            await _methodExecutor.ExecuteMethod(testType, configFileFullPathList, moduleData, _multiMeterData,
                _resistorBoxData, cancellationToken);
        }

        /// <summary>
        /// Because this is async void, no caller can await it or catch its errors, so each failure
        /// is caught and logged here and the checklist item's result path is left unchanged.
        /// </summary>
        protected override async void CreateResultFileExport(AquariusTest testType, string resultFileName, IChecklistTestItem testItem)
        {
            try
            {
                // The workbook is built on a pool thread, so this method returns to its caller
                // before the file exists; fileInfo.ToString() gives the full path the file was
                // created with.
                var fileInfo =
                    await Task.Run(() => CreateExcelExportFile(testType, resultFileName));
                string filePath = fileInfo.ToString();

                // When no calibration checklist test is found for the item, the file is still
                // written but its path is not recorded.
                ICalibrationChecklistTest targetTestItem = GetCalibrationChecklistTest(testItem);
                if (targetTestItem != null)
                {
                    targetTestItem.ResultFileFullPath = filePath;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Rows are written top to bottom with recIndex as the cursor; each handled item moves it
        /// down one row through the increment at the end of the loop, while items skipped by
        /// continue leave it unchanged. Errors are logged and rethrown, so CreateResultFileExport
        /// logs them a second time.
        /// </summary>
        private FileInfo CreateExcelExportFile(AquariusTest testType, string resultFileName)
        {
            try
            {
                // Reads the result file from the temp folder and formats it with the device serial
                // number and the cached tool data, using the same helper the executor uses for its
                // formatted result.
                var lars3Result = AquariusTableHelper.GetCalibrateDSensFormattedResult(Path.Combine(_resultPath, resultFileName), _core.Context.DsmDevice.SerialNumber, _multiMeterData, _resistorBoxData);
                using (var package = new ExcelPackage())
                {
                    var worksheet = package.Workbook.Worksheets.Add("Lars export");
                    int recIndex = 1;
                    int colIndex = 1;

                    // Row 1 holds the sheet caption; recIndex is 2 afterwards.
                    worksheet.Cells[recIndex++, colIndex].Value = AquariusText.CalibrationDSens;

                    foreach (var obj in lars3Result.Items)
                    {
                        colIndex = 1;
                        if (obj is Title)
                        {
                            Title title = obj as Title;

                            // Result titles are dropped without advancing the row; the Results
                            // caption appears instead above the wide header whose keys include
                            // "2000".
                            if (title.Key == "Results" || title.Key == "Aquarius:Results")
                            {
                                continue;
                            }
                            // Leaves one blank row before each title: with the cursor at 2, the
                            // title lands on row 3 and the next item starts on row 4.
                            recIndex++;
                            worksheet.Cells[recIndex, colIndex].Value = LocalizationManager.Translate(title.Key);
                        }

                        if (obj is TranslatableParameter)
                        {
                            TranslatableParameter translatableParameter = obj as TranslatableParameter;

                            if (translatableParameter.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }

                            // The translated key goes in column A and its translated value in
                            // column B of the same row.
                            worksheet.Cells[recIndex, colIndex].Value =
                                LocalizationManager.Translate(translatableParameter.Key);
                            worksheet.Cells[recIndex, colIndex + 1].Value =
                                LocalizationManager.Translate(translatableParameter.Value);
                        }

                        if (obj is TranslatableParameterKeyOnly)
                        {
                            TranslatableParameterKeyOnly translatableParameter = obj as TranslatableParameterKeyOnly;

                            if (translatableParameter.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }

                            worksheet.Cells[recIndex, colIndex].Value =
                                LocalizationManager.Translate(translatableParameter.Key);
                            // Unlike the branch above, the value is written as given, without
                            // translation.
                            worksheet.Cells[recIndex, colIndex + 1].Value = translatableParameter.Value;
                        }

                        if (obj is TableHeaderFixedEqualWidthBigTextWide)
                        {
                            TableHeaderFixedEqualWidthBigTextWide tableHeader =
                                obj as TableHeaderFixedEqualWidthBigTextWide;

                            // Only a header whose keys contain "2000" gets the Results block: with
                            // the cursor at 5, Results goes on row 6, row 7 stays blank,
                            // AsFoundLeft goes on row 8, the header goes on row 9 and the next
                            // item starts on row 10.
                            bool containKey = tableHeader.Keys.Contains("2000");
                            if (containKey)
                            {
                                recIndex++;
                                worksheet.Cells[recIndex, colIndex].Value = AquariusText.Results;

                                recIndex = recIndex + 2;
                                worksheet.Cells[recIndex++, colIndex].Value = AquariusText.AsFoundLeft;
                            }

                            for (int i = 0; i < tableHeader.Keys.Length; i++)
                            {
                                worksheet.Cells[recIndex, i + 1].Value =
                                    LocalizationManager.Translate(tableHeader.Keys[i]);
                                worksheet.Cells[recIndex, i + 1].Style.HorizontalAlignment =
                                    ExcelHorizontalAlignment.Center;
                            }

                            if (containKey)
                            {
                                // For that header the cells of the header row are merged in pairs:
                                // A-B, C-D and E-F.
                                worksheet.Cells[recIndex, colIndex, recIndex, colIndex + 1].Merge = true;
                                worksheet.Cells[recIndex, colIndex + 2, recIndex, colIndex + 3].Merge = true;
                                worksheet.Cells[recIndex, colIndex + 4, recIndex, colIndex + 5].Merge = true;
                            }
                        }

                        if (obj is TableRowFixedEqualWidth)
                        {
                            TableRowFixedEqualWidth tableRow = obj as TableRowFixedEqualWidth;

                            for (int i = 0; i < tableRow.Values.Length; i++)
                            {
                                // Row values fill the columns from A onwards without translation
                                // or styling.
                                worksheet.Cells[recIndex, i + 1].Value = tableRow.Values[i];
                            }
                        }

                        if (obj is TableHeaderFixedEqualWidthBigText)
                        {
                            TableHeaderFixedEqualWidthBigText tableHeader = obj as TableHeaderFixedEqualWidthBigText;
                            for (int i = 0; i < tableHeader.Keys.Length; i++)
                            {
                                worksheet.Cells[recIndex, i + 1].Value = LocalizationManager.Translate(tableHeader.Keys[i]);
                            }
                        }

                        // Each item that was not skipped moves the cursor down one row.
                        recIndex++;
                    }

                    // Fits every column to its content with no minimum width.
                    worksheet.Cells.AutoFitColumns(0);

                    if (!Directory.Exists(AquariusConstants.CalibrationExportStoragePath))
                        Directory.CreateDirectory(AquariusConstants.CalibrationExportStoragePath);

                    // The name joins the test type, the day as yyyy-M-d (month and day unpadded)
                    // and the time as HHmmss, so two exports made in the same second share one
                    // name.
                    string filePath = Path.Combine(AquariusConstants.CalibrationExportStoragePath,
                        $"{testType.ToString()}_{DateTime.Now.ToString("yyyy-M-d")}_" +
                        $"{DateTime.Now.ToString("HHmmss")}.xlsx");

                    // An older file with the same name is deleted first, so the newest export
                    // takes its place.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    var file = new FileInfo(filePath);

                    package.SaveAs(file);

                    // The FileInfo is returned after the package is saved, and the using block
                    // then disposes the package.
                    return file;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }
    }
}
