/*
 * Runs the data export step. After initialization it fetches instrument data through
 * IDataExportData, turns it into a FormattedResult, writes that result to an Excel workbook on a
 * worker thread and stores it with the record service. GetFormattedResult builds the sections in a
 * fixed order, and CreateExcelExportFile walks the same items, so the workbook layout follows the
 * record order. State moves through Initializing, Ready, GettingData and ReadyToFinish, and each
 * change raises PropertyChanged, which the view model uses to enable its commands. _recordData is
 * filled by GetData and must be set before the Excel file is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using OfficeOpenXml;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport
{
	public class DataExportActivity : BaseActivity
	{
		#region --- Private fields ----------------------------------------------------------------------------

		private readonly IDataExportData _dataExportData;
		private readonly ICore _core;
		private readonly IRecordService _recordService;
		/// <summary>
		/// Built by GetData and read by CreateExcelExportFile; it stays null until a GetData call
		/// reaches the formatting step.
		/// </summary>
		private FormattedResult _recordData;
		private DataExportActivityState _state;
		private string _resultFileFullPath = string.Empty;
		/// <summary>
		/// Starts true; GetData clears it while fetching and sets it back only when a
		/// ConnectionRequiredException occurs.
		/// </summary>
		private bool _canGetData = true;

		#endregion


		#region --- Public Properties -------------------------------------------------------------------------

		/// <summary>
		/// Localization key for the title; it is also passed to FinishRecord as the record name.
		/// </summary>
		public string ActivityNameTextId
		{
			get { return "Aquarius:DataExportTitle"; }
		}


		public sealed override string Name
		{
			get { return LocalizationManager.Translate(ActivityNameTextId); }
		}


		/// <summary>
		/// Compares the instrument type reported by the export data with the model name of the
		/// connected device, and the ?. operators keep a missing InstrumentInfo, Context or device
		/// from throwing. Example: a type and a model name that are equal give true, which shows as
		/// " (Status Pass)" in the overview.
		/// </summary>
		private bool? ModelDesignationIsOk
		{
			get { return _dataExportData.InstrumentInfo?.Type == _core.Context?.DsmDevice?.ModelName; }
		}


		public DataExportActivityState State
		{
			get { return _state; }

			protected set
			{
				// Only a real change raises PropertyChanged, so setting the same state twice does
				// not make the view model requery its commands.
				if (value != _state)
				{
					_state = value;
					RaisePropertyChanged();
				}
			}
		}


		public string ResultFileFullPath
		{
			get { return _resultFileFullPath; }
			set
			{
				if (value != _resultFileFullPath)
				{
					_resultFileFullPath = value;
					RaisePropertyChanged();
				}
			}
		}


		public bool CanGetData
		{
			get { return _canGetData; }
			set
			{
				if (value != _canGetData)
				{
					_canGetData = value;
					RaisePropertyChanged();
				}
			}
		}

		#endregion


		#region --- Constructors ------------------------------------------------------------------------------

		/// <summary>
		/// All three dependencies are required; a null argument throws ArgumentNullException before
		/// any field is set.
		/// </summary>
		public DataExportActivity(IDataExportData dataExportData, ICore core, IRecordService recordService)
		{
			if (dataExportData == null)
			{
				throw new ArgumentNullException(nameof(dataExportData));
			}

			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}

			if (recordService == null)
			{
				throw new ArgumentNullException(nameof(recordService));
			}

			_dataExportData = dataExportData;
			_core = core;
			_recordService = recordService;
		}

		#endregion


		#region --- Public Methods ----------------------------------------------------------------------------

		/// <summary>
		/// Ready is set only after both the export data and the base class have finished
		/// initializing, because the view model enables data retrieval exactly in the Ready state.
		/// </summary>
		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			State = DataExportActivityState.Initializing;
			await _dataExportData.Initialize(cancellationToken);
			await base.OnInitializeAsync(cancellationToken);
			State = DataExportActivityState.Ready;
		}


		/// <summary>
		/// Fetches, formats, exports and records in sequence, and each step needs the previous
		/// one's output: the Excel file is built from _recordData only after GetFormattedResult has
		/// set it.
		/// </summary>
		public async Task GetData()
		{
			try
			{
				State = DataExportActivityState.GettingData;
				CanGetData = false;
				// Uses the activity's own cancellation token source from the base class, so
				// cancelling the activity stops the fetch.
				await _dataExportData.GetData(CancellationTokenSource.Token);
				_recordData = GetFormattedResult();
				// Building the workbook and writing the file run on a thread-pool thread; the
				// awaited result is the saved file.
				var fileInfo = await Task.Run(() => CreateExcelExportFile());
				// FileInfo.ToString returns the path string the FileInfo was created from, here
				// the path built in CreateExcelExportFile.
				ResultFileFullPath = fileInfo.ToString();
				// Start, AppendPart and FinishRecord are called in this order to store the
				// formatted result as one record, keyed by this type's full name and titled with
				// ActivityNameTextId.
				_recordService.StartRecord(GetType().FullName);
				_recordService.AppendPart(_recordData);
				_recordService.FinishRecord(ActivityNameTextId);
				State = DataExportActivityState.ReadyToFinish;
			}
			catch (ConnectionRequiredException)
			{
				// A missing connection returns the activity to Ready so the command can be
				// retried; the exception is rethrown so the caller can report it.
				State = DataExportActivityState.Ready;
				CanGetData = true;
				throw;
			}
		}


		public void Finish()
		{
			// Result is set before RaiseCompleted so that listeners of the completion see
			// Completed.
			Result = ExecutorResult.Completed;
			RaiseCompleted();
		}

		#endregion

		#region --- Private Methods ---------------------------------------------------------------------------

		/// <summary>
		/// Builds the record as a flat sequence of titles, parameters, table headers and rows; keys
		/// and cell values are translated later, when the Excel file is written.
		/// </summary>
		private FormattedResult GetFormattedResult()
		{
			var recordData = new FormattedResult();


			//Overview
			recordData.AppendTitle(new Title() { Key = "Aquarius:Instrument" });
			// Context and DsmDevice must be set here, because they are read without ?. operators.
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Connect", Value = _core.Context.DsmDevice.ModelName });
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:InstrumentFamily", Value = _dataExportData.InstrumentInfo.Family });
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Interface", Value = _dataExportData.InstrumentInfo.Interface });
			// Appends the status text from StatusFromBool. Example: type X with a matching model
			// gives "X  (Status Pass)" with two spaces, since the status text starts with its own
			// space.
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Type", Value = $"{_dataExportData.InstrumentInfo.Type} {StatusFromBool(ModelDesignationIsOk)}" });
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:LastServiceDate", Value = _dataExportData.LastServiceDate.ToShortDateString() });
			recordData.AppendParameter(new TranslatableParameter() { Key = "Aquarius:NextServiceDate", Value = _dataExportData.NextServiceDate.ToShortDateString() });

			//Systemübersicht
			recordData.AppendTitle(new Title() { Key = "Aquarius:Systemoverview" });
			// The first header key is empty, which leaves the module-type column unlabelled.
			recordData.AppendTableHeader(new TableHeaderFixedEqualWidth
			{
				Keys = new string[6] { "", "Aquarius:Model", "Aquarius:SerialNumber", "Aquarius:InSystem", "Aquarius:Connected", "Aquarius:InDsmDeviceList" }
			});

			// Module types already labelled; the type name is written only in the first row of
			// each type.
			var outputLabel = new List<ModuleType>();

			string moduleType;
			foreach (var aquariusDevice in _dataExportData.AquariusDevices.Modules)
			{
				foreach (var aquariusList in aquariusDevice.Items)
				{
					moduleType = string.Empty;
					// Example: two dDrive items give a first row labelled with the dDrive type
					// text and a second row with an empty first cell.
					if (!outputLabel.Contains(aquariusDevice.ModuleType))
					{
						moduleType = AquariusTableHelper.GetEnumStringName(aquariusDevice.ModuleType);
						outputLabel.Add(aquariusDevice.ModuleType);
					}

					recordData.AppendTableRow(new TableRowFixedEqualWidth
					{
						Values = new string[6]
						{
							moduleType,
							aquariusList.ModelName,
							aquariusList.SerialNumber,
							aquariusList.IsInSystem ? "Aquarius:Ok" : "Aquarius:NotOk",
							aquariusList.IsConnected ? "Aquarius:Yes" : "Aquarius:No",
							aquariusList.IsInDsm ? "Aquarius:Yes" : "Aquarius:No"
						}
					});
				}
			}

			//Komponenten
			recordData.AppendTitle(new Title() { Key = "Aquarius:Components" });
			recordData.AppendTableHeader(new TableHeaderFixedEqualWidth
			{
				Keys = new string[4] { "Aquarius:Name", "Aquarius:SerialNumber", "Aquarius:SwVersion", "Aquarius:HwVersion" }
			});

			foreach (var info in _dataExportData.InstrumentInfo.ModuleInfos)
			{
				recordData.AppendTableRow(new TableRowFixedEqualWidth
				{
					Values = new string[4]
					{
						info.Name,
						info.SerialNumber,
						info.SoftwareVersion,
						info.HardwareVersion
					}
				});

			}

			//Abgleich / Justage
			if (_dataExportData.AdjustmentData.Count > 0)
			{
				// This whole section is left out when AdjustmentData is empty.
				recordData.AppendTitle(new Title() { Key = "Aquarius:AdjustmentsTitle" });
				recordData.AppendTableHeader(new TableHeaderFixedEqualWidth
				{
					Keys = new string[4] { "", "Aquarius:Model", "Aquarius:SerialNumber", "Aquarius:Actual" }
				});

				foreach (ModuleType module in _dataExportData.AdjustmentDataModuleTypes)
				{
					// Property names come from the first list of this module type, so First throws
					// InvalidOperationException if a listed type has no list in AdjustmentData.
					var propertyNames = _dataExportData.AdjustmentData.First(x => x.ModuleData.ModuleType == module).List.Select(x => x.PropertyName);
					// Reset for each module type; it holds the property names already labelled in
					// this type's block.
					List<string> outputAttributName = new List<string>();

					foreach (var propertyName in propertyNames)
					{
						// Scans every adjustment list, of any module type, and emits one row for
						// each list that has the property, so rows are grouped by property name.
						foreach (IDevicePropertiesList propertiesList in _dataExportData.AdjustmentData)
						{
							var moduleTypeName = AquariusTableHelper.GetEnumStringName(propertiesList.ModuleData.ModuleType);
							var listNameWords = propertiesList.Name.Split(' ');
							var serialNumber = string.Empty;

							// The serial number is the second space-separated word of the list
							// name. Example: "Burette 12345" gives "12345", and a one-word name
							// leaves it empty.
							if (listNameWords.Length > 1)
							{
								serialNumber = listNameWords[1];
							}

							// The foreach cast requires every entry to be a
							// SingleStringBaseDeviceProperty; any other entry throws
							// InvalidCastException.
							foreach (SingleStringBaseDeviceProperty singleStringBaseDeviceProperty in propertiesList.List)
							{
								if (singleStringBaseDeviceProperty.PropertyName == propertyName)
								{
									var propertyLabel = string.Empty;
									// Only the first row for a property name carries its label
									// key.
									if (!outputAttributName.Contains(propertyName))
									{
										propertyLabel = singleStringBaseDeviceProperty.PropertyNameKey;
										outputAttributName.Add(propertyName);
									}

									recordData.AppendTableRow(new TableRowFixedEqualWidth
									{
										Values = new[] { propertyLabel, moduleTypeName, serialNumber, singleStringBaseDeviceProperty.CurrentValue }
									});
								}
							}

						}
					}
				}
			}

			//Status und Statistik
			if (_dataExportData.CountersData.Count > 0)
			{
				// Each module becomes a heading line, followed by its counters and a blank line.
				recordData.AppendTitle(new Title() { Key = "Aquarius:StatusAndStatistics" });
				foreach (IDevicePropertiesList module in _dataExportData.CountersData)
				{
					var splitNames = module.Name.Split(' ');
					var key = string.Empty;
					var value = string.Empty;

					// Module types other than dDrive, Burette and dSens keep an empty key.
					switch (module.ModuleData.ModuleType)
					{
						case ModuleType.dDrive:
							key = "Aquarius:CountersDDrive";
							break;
						case ModuleType.Burette:
							key = "Aquarius:CountersBurette";
							break;
						case ModuleType.dSens:
							key = "Aquarius:CountersDSens";
							break;
					}
					// The value is the second word of the module name with a leading space.
					// Example: "dSens 12345" gives " 12345".
					if (splitNames.Length > 1)
					{
						value += $" {splitNames[1]}";
					}

					recordData.AppendParameter(new TranslatableParameter() { Key = key, Value = value });
					
					//results
					foreach (SingleStringBaseDeviceProperty item in module.List)
					{
						recordData.AppendParameter(new TranslatableParameter() { Key = item.PropertyNameKey, Value = item.CurrentValue });
					}

					// An empty parameter separates modules with a blank line.
					recordData.AppendParameter(new TranslatableParameter() { Key = string.Empty });
				}
			}



			return recordData;
		}


		/// <summary>
		/// Writes _recordData to one worksheet, a file title and then one row per item, saves it
		/// under DataExportStoragePath and returns the saved file.
		/// </summary>
		private FileInfo CreateExcelExportFile()
		{
			using (ExcelPackage excelPackage = new ExcelPackage())
			{
				ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("Lars export");
				// row is the cursor for the next row to write; it advances once after every item,
				// and a Title advances it one more time before writing.
				int row = 1;
				int column = 1;

				//Title for the excel pakage
				worksheet.Cells[row++, column].Value = AquariusText.DataExportTitle;

				foreach (var item in _recordData.Items)
				{
					if (item is Title)
					{
						Title title = item as Title;
						// A title with the key "Results" is dropped entirely; continue also skips
						// the row increment, so no empty row is left behind.
						if (title.Key == "Results") //Skip the title "Results"
							continue;
						// Leaves one empty row before each section title. Example: the file title
						// is in row 1, the first section title lands in row 3, and its first entry
						// in row 4.
						row++;
						worksheet.Cells[row, column].Value = LocalizationManager.Translate(title.Key);
					}

					if (item is TranslatableParameter)
					{
						TranslatableParameter param = item as TranslatableParameter;
						// Parameters put the translated key in column A and the raw value in
						// column B.
						worksheet.Cells[row, column].Value = LocalizationManager.Translate(param.Key);
						worksheet.Cells[row, column + 1].Value = param.Value;
					}

					if (item is TableHeaderFixedEqualWidth)
					{
						TableHeaderFixedEqualWidth tableHeader = item as TableHeaderFixedEqualWidth;
						for (int i = 0; i < tableHeader.Keys.Length; i++)
						{
							// Header cells start at column 1 whatever the value of column is.
							worksheet.Cells[row, i + 1].Value = LocalizationManager.Translate(tableHeader.Keys[i]);
						}
					}

					if (item is TableRowFixedEqualWidth)
					{
						TableRowFixedEqualWidth tableRow = item as TableRowFixedEqualWidth;
						for (int i = 0; i < tableRow.Values.Length; i++)
						{
							// Row values also pass through Translate, so keys such as Aquarius:Yes
							// or Aquarius:Ok turn into display text.
							worksheet.Cells[row, i + 1].Value = LocalizationManager.Translate(tableRow.Values[i]);
						}
					}

					row++;
				}

				// Fits every column to its content; 0 is the minimum width passed.
				worksheet.Cells.AutoFitColumns(0);


				// Create folder, if it is not there
				if (!Directory.Exists(AquariusConstants.DataExportStoragePath))
				{
					Directory.CreateDirectory(AquariusConstants.DataExportStoragePath);
				}

				// The file name carries the current date as year-month-day without zero padding
				// and the time as HHmmss.
				var outputFilePath = Path.Combine(
					AquariusConstants.DataExportStoragePath,
					$"DataExport_{DateTime.Now.ToString("yyyy-M-d")}_{DateTime.Now.ToString("HHmmss")}.xlsx");

				// An existing file with the same name is deleted first, so SaveAs writes a new
				// file.
				if (File.Exists(outputFilePath))
				{
					File.Delete(outputFilePath);
				}

				var outputFile = new FileInfo(outputFilePath);
				excelPackage.SaveAs(outputFile);
				return outputFile;
			}
		}

		/// <summary>
		/// Maps null to N/A, and true or false to Pass or Fail; each text starts with a space so it
		/// follows the value it is appended to.
		/// </summary>
		private string StatusFromBool(bool? status)
		{
			if (!status.HasValue)
			{
				return " (Status N/A)";
			}

			return status == true ? " (Status Pass)" : " (Status Fail)";
		}

		#endregion
	}


}
