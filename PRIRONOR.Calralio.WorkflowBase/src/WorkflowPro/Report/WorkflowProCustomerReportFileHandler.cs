using System;
using System.IO;
using System.Threading.Tasks;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
	/// <summary>
	/// Implements IWorkflowProCustomerReportFileHandler, to Manage the Customerreport-file creation and Bin file writing from a WorkflowPro based Workflow
	/// </summary>
	public class WorkflowProCustomerReportFileHandler : CustomerReportBaseFileHandler, IWorkflowProCustomerReportFileHandler
	{
		/// <summary>
		/// Builds the in-progress and final reports; its getTypeOfBINReport value is stored in the
		/// bin file and checked again before the final report is built.
		/// </summary>
		protected readonly IWorkflowProCustomerReportCreator _ReportCreator;
		protected const string REPORT_TYPE_KEY = "ReportType";
		protected bool isTempFileCreated;

		private readonly string OutputPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			@"Synerex Alnolor\LARS III\Export");

		/// <summary>
		/// Static, so every handler shares the device of the most recently constructed one, and
		/// temp file names use that device's Id.
		/// </summary>
		private static IDsmDevice _actualDsmDevice;
		protected ICustomerReport _customerReport;
		/// <summary>
		/// Starts true; only SetNoPermissionToCreateFinalResult clears it, and nothing here sets it
		/// back.
		/// </summary>
		private bool _hasPermissionToCreateFinalReport = true;

		public WorkflowProCustomerReportFileHandler(TypeOfReport typeOfReport, IWorkflowProCustomerReportCreator reportCreator, ICore core, IArmService armService) : base(core, armService)
		{
			_ReportCreator = reportCreator;
			_actualDsmDevice = core.Context.DsmDevice;

			SetActTypeOfCustomerReport(typeOfReport);
		}

		private static readonly ILogger Logger = new Logger();

		public bool HasPermissionToCreateFinalResult()
		{
			return (_hasPermissionToCreateFinalReport);
		}

		public void SetNoPermissionToCreateFinalResult()
		{
			_hasPermissionToCreateFinalReport = false;
		}

		/// <summary>
		/// Creates a Report from the Bin File and Sets the protected Attribute _customerReport
		/// The report ic created for the ActTypeOfCustomerReport
		/// </summary>
		public async Task CreateDefReportXmlAsync()
		{
			await CreateDefReportXmlAsync(GetActTypeOfCustomerReport());
		}

		/// <summary>
		/// Creates a Report from the Bin File and Sets the protected Attribute _customerReport
		/// </summary>
		public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
		{
			// Updates the current report type first, so the later DeleteFile call targets this
			// type's bin file.
			SetActTypeOfCustomerReport(typeOfReport);

			var BinReport = GetActCustomerReport();
			if (BinReport != null)
			{
				var FinalReportType = _ReportCreator.getTypeOfBINReport(typeOfReport);
				// A bin file written for a different report type is left alone: nothing is built,
				// nothing is deleted, and only a debug line is logged.
				if (BinReport.getMetaDataValue(REPORT_TYPE_KEY) == FinalReportType.ToString())
				{
                    //// Create the final Customer report But only if we have the permission for it
					if (_hasPermissionToCreateFinalReport)
					{
						var tmpReport = _ReportCreator.Initialize(typeOfReport);
						var finalReport = await _ReportCreator.AssembleFinalReport(typeOfReport, BinReport, tmpReport);

						var path = GetFinalizedReportPath();
						// The hook runs before WriteFinalReport, so an override sees the assembled
						// report before it is written to the path.
						PerformAdditionalTaskAfterGeneratingReport(typeOfReport, path, finalReport);
						_ReportCreator.WriteFinalReport(typeOfReport, path, finalReport);
						await ExportReportAsync();
					}
					else
					{
						// On missing permission the throw happens before DeleteFile, so the bin
						// file stays on disk.
						throw new InvalidOperationException("Permission to create a report is missing. No Report has been created!");
					}
					//delete the Bin File from the given Customer Report Type
					DeleteFile(GetActTypeOfCustomerReport());
				}
				else
				{
					Logger.Debug("Report type of the BinData doesn't match");
				}
			}
		}

		protected virtual void PerformAdditionalTaskAfterGeneratingReport(TypeOfReport typeOfReport, string path,
			ICustomerReport inReport)
		{
			//Nothing to do in the main class for this function
		}

		/// <summary>
		/// Path format is "&lt;deviceId&gt;_&lt;reportType&gt;.bin" in the export folder; for
		/// example, device 42 with type X gives "42_X.bin". Undefined means use the current report
		/// type.
		/// </summary>
		private string GetTempFilePath(TypeOfReport typeOfReport = TypeOfReport.Undefined)
		{
			if (typeOfReport != TypeOfReport.Undefined)
			{
				return Path.Combine(OutputPath, _actualDsmDevice.Id + "_" + typeOfReport + ".bin");
			}
			else
			{
				return Path.Combine(OutputPath, _actualDsmDevice.Id + "_" + GetActTypeOfCustomerReport() + ".bin");
			}
		}

		/// <summary>
		/// Create the Customer Report Bin file
		/// Try first to delete the existing, then create a new one.
		/// </summary>
		/// <param name="reportType">The output File will be named with the according TypeOfReport</param>
		public override void CreateFile(TypeOfReport reportType)
		{
			
            // Any earlier file is removed so a new workflow run never appends to stale data. A
            // failed delete is ignored and the old file is overwritten below.
            try
            {
                // The path comes from the current report type, not from reportType, so callers
                // must set the current type to match first.
                File.Delete(GetTempFilePath());
				isTempFileCreated = false;
			}
            catch (Exception) { }

			try
			{
				if (!Directory.Exists(OutputPath)) { Directory.CreateDirectory(OutputPath); }

				// Close releases the handle straight away so the serializer can open the same path
				// next.
				File.Create(GetTempFilePath()).Close();

                //create a new Report
                _customerReport = _ReportCreator.GetNewCustomerReportForBinFile(reportType);
				var FinalReportType = _ReportCreator.getTypeOfBINReport(reportType);
				//Add the Report Type as Metadata to the BinReport, so the Bin file knows for what report type it was created
				_customerReport.addMetaData(REPORT_TYPE_KEY, FinalReportType.ToString());

				//Write it into the temporary file
				BinarySerializer.WriteToBinaryFile(GetTempFilePath(), _customerReport, false);

				// Only set after a successful write. Any failure above leaves it false, and
				// AddDataToBinFile then rejects all data.
				isTempFileCreated = true;
			}
			catch (Exception ex)
			{
				Logger.Debug("Could not create the Customer Report Bin file: " + ex);
			}
		}

		/// <summary>
		/// Every call reads the whole bin file, appends one section, and rewrites it, so sections
		/// keep the order in which they were added. Returns false instead of throwing on any
		/// failure.
		/// </summary>
		public bool AddDataToBinFile(BinSection objectToAdd)
		{
			if (isTempFileCreated)
			{
				try
				{
					var tmpReport = BinarySerializer.ReadFromBinaryFile<CustomerReportFunctions.CustomerReport>(GetTempFilePath());
					if (tmpReport != null)
					{
						tmpReport.addItemToMainContent(objectToAdd);
						BinarySerializer.WriteToBinaryFile(GetTempFilePath(), tmpReport, false);
						return true;
					}
					else
					{
						Logger.Debug("Could not add Data to the bin, file, did you forget to set the ReportType or is the Report alreay closed?");
						return false;
					}
				}
				catch (Exception)
				{
					return false;
				}
			}
			else
			{
				Logger.Debug("Bin File is removed already, no data was added");
				return false;
			}

		}
	}
}
