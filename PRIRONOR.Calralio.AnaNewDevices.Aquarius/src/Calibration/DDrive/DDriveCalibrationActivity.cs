/*
 * Drives the D-drive calibration on top of CalibrationBaseActivity, with a micrometer and a
 * micrometer adaptor as the calibration tools. SaveSelectedTools writes the selected tools to a
 * pdkdb input file and caches the selected micrometer, which ExecuteMethod hands to the D-drive
 * method executor. After a test, CreateResultFileExport builds an Excel workbook from the
 * formatted result on a background task and stores the saved file's path on the matching checklist
 * test. SaveSelectedTools must run before ExecuteMethod and the export; otherwise the micrometer
 * data they use is null or comes from an earlier selection.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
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
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public class DDriveCalibrationActivity : CalibrationBaseActivity
    {
        /// <summary>
        /// Kept so the Excel export can read the connected device's serial number.
        /// </summary>
        private readonly ICore _core;
        private readonly IDDriveCalibrationMethodExecutor _methodExecutor;
        /// <summary>
        /// The cached selected micrometer. It is set only in SaveSelectedTools and read by
        /// ExecuteMethod and CreateExcelExportFile.
        /// </summary>
        private MicrometerData _micrometerData;
        /// <summary>
        /// These paths are evaluated on each access. The input file goes to the certificate export
        /// folder, and result file names are combined with the certificate temp folder.
        /// </summary>
        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        private string _fullPath => Path.Combine(_path, AquariusConstants.DDriveCalibrationInputFileName);
        private string _resultPath => CommonBaseConstants.CertificateTempPath;

        public override string ActivityNameTextId => "Aquarius:CalibrateDDriveTitle";
        protected override ModuleType ModuleType => ModuleType.dDrive;
        protected override AquariusTest TestType => AquariusTest.DDriveCalibration;
        /// <summary>
        /// Counts as fully selected only when both tools are chosen; the next property is true when
        /// at least one of them is.
        /// </summary>
        public override bool CalibrationToolsAreSelected => CalibrationToolsDataList.MicrometerDataList.IsMicrometerSelected && CalibrationToolsDataList.MicrometerAdaptorDataList.IsMicrometerAdaptorSelected;
        public override bool SomeCalibrationToolsAreSelected => CalibrationToolsDataList.MicrometerDataList.IsMicrometerSelected || CalibrationToolsDataList.MicrometerAdaptorDataList.IsMicrometerAdaptorSelected;
        /// <summary>
        /// Builds a new collection on each access, listing the two tool types this activity uses.
        /// </summary>
        protected override ICollection<CalibrationToolType> CalibrationTools
            => new System.Collections.ObjectModel.Collection<CalibrationToolType>
            {
                CalibrationToolType.Micrometer,
                CalibrationToolType.MicrometerAdaptor
            };

        public DDriveCalibrationActivity(
            ICalibrationToolsDataList calibrationToolsDataList,
            IBalanceServiceTool balanceServiceTool,
            IDDriveCalibrationList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager,
            IDDriveCalibrationMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService)
            : base(calibrationToolsDataList, balanceServiceTool, testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, eventNotifier, recordService)
        {
            _core = core;
            _methodExecutor = methodExecutor;
        }

        /// <summary>
        /// Persists the micrometer and adaptor selection as one DDriveCalibrationInputRecord in a
        /// pdkdb file at the certificate export path.
        /// </summary>
        protected override void SaveSelectedTools()
        {
            // Creates the target folder first, so the save below has a directory to write into.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // Each record comes from the item currently selected in its list.
            var dataRecord = new DDriveCalibrationInputRecord()
            {
                MicrometerDataRecord = CalibrationToolsDataList.MicrometerDataList.GetSelectedMicrometer().GetMicrometerDataRecord(),
                MicrometerAdaptorDataRecord = CalibrationToolsDataList.MicrometerAdaptorDataList.GetSelectedMicrometerAdaptor().GetMicrometerAdaptorDataRecord()
            };

            // Keeps the same selected micrometer in a field, so the method run and the Excel
            // export use it without querying the list again.
            _micrometerData = CalibrationToolsDataList.MicrometerDataList.GetSelectedMicrometer();
            var recordList = new List<IGenericRecord> { dataRecord };
            // Wraps the record in a one-element resources array of a pdkdb root and saves it under
            // the fixed input file name.
            PdkDbUtility.SavePdkDb(new pdkdb { resources = recordList.ToArray() }, _fullPath);
        }

        /// <summary>
        /// Forwards to the D-drive executor, adding the micrometer cached by SaveSelectedTools to
        /// the base arguments.
        /// </summary>
        protected override async Task ExecuteMethod(
          AquariusTest testType,
          List<string> configFileFullPathList,
          IModuleData moduleData,
          CancellationToken cancellationToken)
        {
            await _methodExecutor.ExecuteMethod(testType, configFileFullPathList, moduleData, _micrometerData, cancellationToken);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it: the export finishes later on its
        /// own. Any failure, including one rethrown by CreateExcelExportFile, is logged here and
        /// does not reach the caller.
        /// </summary>
        protected override async void CreateResultFileExport(AquariusTest testType, string resultFileName, IChecklistTestItem testItem)
        {
            try
            {
                // Workbook creation runs on a thread-pool task, off the calling thread.
                var fileInfo = await Task.Run(() => { return CreateExcelExportFile(testType, resultFileName); });
                // FileInfo.ToString returns the path the FileInfo was created with, which here is
                // the export folder combined with the file name.
                var relativeExportFilePath = fileInfo.ToString();
                // If no checklist test matches the item, the export file is still written but its
                // path is not recorded.
                var currentCalibrationTest = GetCalibrationChecklistTest(testItem);
                if (currentCalibrationTest != null)
                {
                    currentCalibrationTest.ResultFileFullPath = relativeExportFilePath;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Builds one worksheet from the D-drive formatted result by walking its items in order
        /// with a running row cursor. Titles, key-value parameters, table headers and table rows
        /// each fill cells starting at column 1, and each item that is not skipped uses up at least
        /// one row. The workbook is saved in the calibration export folder under a name made from
        /// the test type and the current local time.
        /// </summary>
        private FileInfo CreateExcelExportFile(AquariusTest testType, string resultFileName)
        {
            try
            {
                // The formatted result is built from the result file under the temp folder, the
                // device serial number and the cached micrometer.
                var result = AquariusTableHelper.GetCalibrateDDriveFormattedResult(Path.Combine(_resultPath, resultFileName), _core.Context.DsmDevice.SerialNumber, _micrometerData);
                using (var package = new ExcelPackage())
                {
                    var worksheet = package.Workbook.Worksheets.Add("Lars export");
                    // Row 1 holds the sheet heading; the post-increment then moves the cursor to
                    // row 2 for the first item.
                    int row = 1;
                    int column = 1;
                    worksheet.Cells[row++, column].Value = Properties.AquariusText.CalibrationDDrive;
                    foreach (var item in result.Items)
                    {
                        column = 1;
                        // Items are matched by type with separate if statements, so an item that
                        // matches none of them still moves the cursor down one row at the end of
                        // the loop.
                        if (item is Title title)
                        {
                            // Results titles are skipped with continue, which also skips the final
                            // row increment, so they take up no rows.
                            if (title.Key == "Results" || title.Key == "Aquarius:Results")
                            {
                                continue;
                            }
                            // Leaves a blank row before each other title, so a title takes two
                            // rows: with the cursor at 2, the title is written on row 3 and the
                            // next item starts on row 4.
                            row++;
                            worksheet.Cells[row, column].Value = LocalizationManager.Translate(title.Key);
                        }

                        if (item is TranslatableParameter translatableParameter)
                        {
                            // Overall status entries are skipped in both parameter forms and get
                            // no row.
                            if (translatableParameter.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }
                            // Both the key and the value are translated, into columns 1 and 2.
                            worksheet.Cells[row, column].Value = LocalizationManager.Translate(translatableParameter.Key);
                            worksheet.Cells[row, column + 1].Value = LocalizationManager.Translate(translatableParameter.Value);
                        }

                        if (item is TranslatableParameterKeyOnly translatableParameterKeyOnly)
                        {
                            if (translatableParameterKeyOnly.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }
                            // The stroke length key opens the results block: the cursor jumps two
                            // rows, the Results heading is written, and the cursor jumps two more.
                            // With the cursor at 10, the heading lands on row 12 and the stroke
                            // length on row 14.
                            if (translatableParameterKeyOnly.Key == "Aquarius:StrokeLengthMm")
                            {
                                row += 2;
                                worksheet.Cells[row, column].Value = Properties.AquariusText.Results;
                                row += 2;
                            }
                            worksheet.Cells[row, column].Value = LocalizationManager.Translate(translatableParameterKeyOnly.Key);
                            // Unlike the translatable parameter, the value here is written as it
                            // is, without translation.
                            worksheet.Cells[row, column + 1].Value = translatableParameterKeyOnly.Value;
                        }

                        if (item is TableHeaderFixedEqualWidthBigText header)
                        {
                            // A six-column header gets an as-found label on its own row first,
                            // which pushes the header down one row.
                            if (header.Keys.Length == 6)
                            {
                                worksheet.Cells[row++, column].Value = Properties.AquariusText.AsFoundLeft;
                            }
                            // Each translated header key goes on the current row, in columns 1
                            // onward.
                            for (int i = 0; i < header.Keys.Length; i++)
                            {
                                worksheet.Cells[row, i + 1].Value = LocalizationManager.Translate(header.Keys[i]);
                            }
                        }

                        // Table row values are written untranslated into columns 1 to n of the
                        // current row.
                        if (item is TableRowFixedEqualWidth values)
                        {
                            for (int i = 0; i < values.Values.Length; i++)
                            {
                                worksheet.Cells[row, i + 1].Value = values.Values[i];
                            }
                        }
                        row++;
                    }
                    // Sizes every column to fit its content, with a minimum width of 0.
                    worksheet.Cells.AutoFitColumns(0);

                    if (!Directory.Exists(AquariusConstants.CalibrationExportStoragePath))
                    {
                        Directory.CreateDirectory(AquariusConstants.CalibrationExportStoragePath);
                    }

                    // The name joins the test type with the local date, written year-month-day
                    // without zero padding, and the time as HHmmss. Two exports of the same test
                    // within the same second therefore get the same name.
                    string exportFileName = Path.Combine(AquariusConstants.CalibrationExportStoragePath, $"{testType.ToString()}_{DateTime.Now.ToString("yyyy-M-d")}_{DateTime.Now.ToString("HHmmss")}.xlsx");
                    // An existing file with the same name is deleted, so SaveAs writes a fresh
                    // file.
                    if (File.Exists(exportFileName))
                    {
                        File.Delete(exportFileName);
                    }

                    // The workbook is saved to this FileInfo, which is then returned to
                    // CreateResultFileExport.
                    var exportFile = new FileInfo(exportFileName);
                    package.SaveAs(exportFile);
                    return exportFile;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the awaiting export method logs it a second
                // time in its own catch.
                Logger.Error(ex);
                throw;
            }
        }
    }
}
