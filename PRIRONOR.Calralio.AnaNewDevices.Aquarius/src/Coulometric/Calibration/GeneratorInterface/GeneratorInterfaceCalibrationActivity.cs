/*
 * Runs the generator interface calibration with a multimeter as the only calibration tool and
 * exports its result to an Excel workbook. SaveSelectedTools writes the chosen meter's record into
 * a PdkDb input file and caches that meter in _multiMeterData. ExecuteMethod hands the cached
 * meter to the method executor, and CreateExcelExportFile passes it again when it formats the
 * result. The cache is shared state that stays null until SaveSelectedTools has run. After a run,
 * CreateResultFileExport builds the workbook on a worker thread and stores its path on the
 * matching checklist test.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Localization;
    using PRIRONOR.Calralio.Record;
    using OfficeOpenXml;
    using OfficeOpenXml.Style;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class GeneratorInterfaceCalibrationActivity : CalibrationBaseActivity
    {
        private readonly ICore _core;
        private readonly IGeneratorInterfaceCalibrationMethodExecutor _methodExecutor;
        /// <summary>
        /// Meter cached at save time and read by both the method run and the export, so both use
        /// the same meter until the next save.
        /// </summary>
        private MultiMeterData _multiMeterData;

        public override string ActivityNameTextId => "Aquarius:CalibrateGeneratorInterfaceTitle";
        protected override Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType ModuleType => Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType.GeneratorInterface;
        protected override AquariusTest TestType => AquariusTest.GeneratorInterfaceCalibration;

        /// <summary>
        /// Folder for the PdkDb input file; SaveSelectedTools creates it on demand.
        /// </summary>
        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        /// <summary>
        /// Full path of the input file that SaveSelectedTools writes.
        /// </summary>
        private string _fullPath => Path.Combine(_path, AquariusConstants.GeneratorInterfaceCalibrationInputFileName);
        /// <summary>
        /// Folder from which the named result file is read when the export is built.
        /// </summary>
        private string _resultPath => CommonBaseConstants.CertificateTempPath;

        /// <summary>
        /// A new collection is created on every read, and the multimeter is its only tool.
        /// </summary>
        protected override System.Collections.Generic.ICollection<CalibrationToolType> CalibrationTools
            => new System.Collections.ObjectModel.Collection<CalibrationToolType>
            {
                CalibrationToolType.MultiMeter
            };

        /// <summary>
        /// Because the multimeter is the only tool, "all selected" and "some selected" reduce to
        /// the same check.
        /// </summary>
        public override bool CalibrationToolsAreSelected => CalibrationToolsDataList.MultiMeterDataList.IsMultiMeterSelected;
        
        public override bool SomeCalibrationToolsAreSelected => CalibrationToolsDataList.MultiMeterDataList.IsMultiMeterSelected;

        /// <summary>
        /// Passes the dependencies to the base class, with the same module manager filling two base
        /// parameters; core and the executor are also kept as typed fields for this class.
        /// </summary>
        public GeneratorInterfaceCalibrationActivity(
            ICalibrationToolsDataList calibrationToolsDataList,
            IBalanceServiceTool balanceServiceTool,
            IGeneratorInterfaceCalibrationList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IGeneratorInterfaceCalibrationMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            Calralio.Record.IRecordService recordService)
            : base(
                  calibrationToolsDataList,
                  balanceServiceTool,
                  testList,
                  core,
                  armService,
                  deviceCommunication,
                  moduleManager,
                  moduleManager,
                  methodExecutor,
                  eventNotifier,
                  recordService)
        {
            _core = core;
            _methodExecutor = methodExecutor;
        }

        protected override void SaveSelectedTools()
        {
            // The folder must exist before the PdkDb file can be written into it.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // The input file carries only the selected meter's data record.
            var record = new GeneratorInterfaceCalibrationInputRecord
            {
                MultiMeterDataRecord = CalibrationToolsDataList.MultiMeterDataList.GetSelectedMultiMeter().GetMultiMeterDataRecord()
            };

            // Caching the meter here is what makes it available later to ExecuteMethod and the
            // export; if ExecuteMethod runs before this step, it passes null.
            this._multiMeterData = this.CalibrationToolsDataList.MultiMeterDataList.GetSelectedMultiMeter();

            var list = new List<IGenericRecord>();
            list.Add(record);

            // The single record is stored as the only resource of a new pdkdb document at
            // _fullPath.
            PdkDbUtility.SavePdkDb(new pdkdb
            {
                resources = list.ToArray<object>()
            }, _fullPath);
        }

        protected override async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, CancellationToken cancellationToken)
        {
            // Adds the meter cached by SaveSelectedTools to the arguments given to the executor.
            await _methodExecutor.ExecuteMethod(testType, configFileFullPathList, moduleData, this._multiMeterData, cancellationToken);
        }

        /// <summary>
        /// Runs once a result file exists: the workbook is built on the thread pool, and its path
        /// is then stored on the checklist test for testItem if one is found. Because this method
        /// is async void, callers cannot await it or catch its errors. Every failure, including the
        /// one that CreateExcelExportFile rethrows, is logged here and goes no further.
        /// </summary>
        protected override async void CreateResultFileExport(AquariusTest testType, string resultFileName, BaseClasses.ChecklistTest.IChecklistTestItem testItem)
        {
            try
            {
                var fileInfo = await Task.Run(() => CreateExcelExportFile(testType, resultFileName));
                // FileInfo.ToString returns the path the FileInfo was built from, which here is
                // the full file path.
                var fileFullPath = fileInfo.ToString();
                var calibrationTest = GetCalibrationChecklistTest(testItem);

                // With no matching calibration test, the workbook is still saved but its path is
                // not recorded.
                if (calibrationTest != null)
                {
                    calibrationTest.ResultFileFullPath = fileFullPath;
                }
            }
            catch (Exception ex)
            {
                ChecklistTestBaseActivity.Logger.Error(ex);
            }
        }
        
        /// <summary>
        /// Reads the result file named resultFileName from _resultPath, formats it with the DSM
        /// device's serial number and the cached meter, and lays it out on one worksheet. Each
        /// written item fills the current row, and rowIndex advances once per item at the end of
        /// the loop. Items skipped with continue use up no row.
        /// </summary>
        private FileInfo CreateExcelExportFile(AquariusTest testType, string resultFileName)
        {
            try
            {
                var formattedResult = AquariusTableHelper.GetCalibrateGeneratorInterfaceFormattedResult(Path.Combine(_resultPath, resultFileName), this._core.Context.DsmDevice.SerialNumber, this._multiMeterData);

                using (var excelFile = new ExcelPackage())
                {
                    var worksheet = excelFile.Workbook.Worksheets.Add("Lars export");
                    // EPPlus cell rows and columns are 1-based.
                    var rowIndex = 1;
                    var columnIndex = 1;
                    
                    // The heading takes row 1, and rowIndex moves to 2 for the first item.
                    worksheet.Cells[rowIndex++, columnIndex].Value = AquariusText.CalibrationCoulometer0Board;

                    foreach (var item in formattedResult.Items)
                    {
                        // Each item starts writing in column 1.
                        columnIndex = 1;

                        if (item is Record.Title)
                        {
                            var titleItem = item as Record.Title;

                            // Results titles are not written; a Results heading is written instead
                            // above the as-found table further down.
                            if (titleItem.Key == "Results" || titleItem.Key == "Aquarius:Results")
                            {
                                continue;
                            }

                            // One blank row is left before each title; for example, rowIndex 4
                            // puts the title in row 5.
                            rowIndex = rowIndex + 1;
                            worksheet.Cells[rowIndex, columnIndex].Value = LocalizationManager.Translate(titleItem.Key);
                        }
                        if (item is Record.TranslatableParameter)
                        {
                            var param = item as Record.TranslatableParameter;

                            // The overall status is left out of the export.
                            if (param.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }

                            // Both key and value are translated here, unlike the key-only
                            // parameter below, whose value is written as it is.
                            worksheet.Cells[rowIndex, columnIndex].Value = LocalizationManager.Translate(param.Key);
                            worksheet.Cells[rowIndex, columnIndex + 1].Value = LocalizationManager.Translate(param.Value);
                        }
                        if (item is Record.TranslatableParameterKeyOnly)
                        {
                            var param = item as Record.TranslatableParameterKeyOnly;

                            if (param.Key == "Aquarius:OverallStatus")
                            {
                                continue;
                            }

                            worksheet.Cells[rowIndex, columnIndex].Value = LocalizationManager.Translate(param.Key);
                            worksheet.Cells[rowIndex, columnIndex + 1].Value = param.Value;
                        }
                        if (item is Record.TableHeaderFixedEqualWidthBigTextWide)
                        {
                            var boldRow = item as Record.TableHeaderFixedEqualWidthBigTextWide;
                            var boldRowValues = boldRow.Keys;
                            // A header that contains the set-current key marks the start of the
                            // as-found table.
                            var isAsFound = boldRowValues.Contains("Aquarius:SetCurrentMA");

                            // Worked example: entering at row 7, Results goes to row 8, the
                            // as-found label to row 10 and the header itself to row 11, and the
                            // loop then moves on to row 12.
                            if (isAsFound)
                            {
                                rowIndex = rowIndex + 1;
                                worksheet.Cells[rowIndex, columnIndex].Value = AquariusText.Results;

                                rowIndex = rowIndex + 2;
                                worksheet.Cells[rowIndex++, columnIndex].Value = AquariusText.AsFoundLeft;
                            }

                            for (var i = 0; i < boldRowValues.Length; i++)
                            {
                                worksheet.Cells[rowIndex, i + 1].Value = LocalizationManager.Translate(boldRowValues[i]);

                                // In the as-found header the first column is left-aligned and the
                                // rest are right-aligned, matching the right-aligned table values;
                                // other wide headers stay left-aligned.
                                if (isAsFound)
                                {
                                    worksheet.Cells[rowIndex, i + 1].Style.HorizontalAlignment = i == 0 ? ExcelHorizontalAlignment.Left : ExcelHorizontalAlignment.Right;
                                }
                                else
                                {
                                    worksheet.Cells[rowIndex, i + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                                }
                            }
                        }
                        if (item is Record.TableRowFixedEqualWidth)
                        {
                            var row = item as Record.TableRowFixedEqualWidth;
                            var values = row.Values;

                            // Values are written as given, not translated, one per column starting
                            // at column 1, all right-aligned.
                            for (var i = 0; i < values.Length; i++)
                            {
                                worksheet.Cells[rowIndex, i + 1].Value = values[i];
                                worksheet.Cells[rowIndex, i + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                        }
                        // This header variant is translated but keeps the default alignment.
                        if (item is Record.TableHeaderFixedEqualWidthBigText)
                        {
                            var boldRow = item as Record.TableHeaderFixedEqualWidthBigText;
                            var boldRowValues = boldRow.Keys;

                            for (var i = 0; i < boldRowValues.Length; i++)
                            {
                                worksheet.Cells[rowIndex, i + 1].Value = LocalizationManager.Translate(boldRowValues[i]);
                            }
                        }

                        rowIndex++;
                    }

                    // Column widths are fitted to their content after all rows are written.
                    worksheet.Cells.AutoFitColumns();

                    if (!Directory.Exists(AquariusConstants.CalibrationExportStoragePath))
                    {
                        Directory.CreateDirectory(AquariusConstants.CalibrationExportStoragePath);
                    }

                    // The file name is the test type, the date with month and day not zero-padded,
                    // and the time to the second, so two exports within the same second get the
                    // same name.
                    var filePath = Path.Combine(AquariusConstants.CalibrationExportStoragePath, $"{testType.ToString()}_{DateTime.Now.ToString("yyyy-M-d")}_{DateTime.Now.ToString("HHmmss")}.xlsx");

                    // An existing file with that name is deleted first, so the newer export
                    // replaces it.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    FileInfo fileInfo = new FileInfo(filePath);
                    excelFile.SaveAs(fileInfo);

                    return fileInfo;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here and rethrown, so CreateResultFileExport logs it
                // again.
                ChecklistTestBaseActivity.Logger.Error(ex);
                throw;
            }
        }
    }
}
