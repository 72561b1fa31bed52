using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BarcodeReader
{
	/// <summary>
	/// Represents the Barcode Reader test steps and parameters.
	/// </summary>
	/// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor.ExecutorBaseActivity" />
	public class BarcodeReaderTestActivity : ExecutorBaseActivity
	{
		/// <summary>
		/// Gets the text id of the activity name.
		/// </summary>
		/// <value>The text id of the activity name.</value>
		override public string ActivityNameTextId
		{
			get
			{
				return "Osmanthus:BarcodeReaderTitle";
			}
		}

		/// <summary>
		/// Gets the type of the test.
		/// </summary>
		/// <value>
		/// The type of the test.
		/// </value>
		protected override OsmanthusTest TestType
		{
			get
			{
				return OsmanthusTest.BarcodeReader;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BarcodeReaderTestActivity"/> class.
		/// </summary>
		/// <param name="core">The core api.</param>
		/// <param name="deviceCommunication">An instance of <see cref="IDeviceCommunication"/>.</param>
		/// <param name="recordService">The record service.</param>
		public BarcodeReaderTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
		{
		}

		/// <summary>
		/// Called when the activity is activated.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			// This step sends no tool files to the device, so the count is reset before the base
			// class runs.
			AmountOfToolFiles = 0;
			MethodName = "SANUVEPOTBCR";

			// The returned data is parsed in AddResultsToRecord, not through a data class format.
			ActualDataClassFormat = DataClassFormat.NoFormat;

			MethodComment = "";

			// The fields above must be set before the base call, which uses them to start the
			// method on the device.
			await base.OnActivateAsync(cancellationToken);
		}

		/// <summary>
		/// Add activity specific results to the record.
		/// </summary>
		/// <param name="formattedResult">
		/// The formatted result to add the results to.
		/// </param>
		/// <param name="fullPath">
		/// The full file path of a temporary file the derived class
		/// may put specific results into.
		/// </param>
		protected override void AddResultsToRecord(
			FormattedResult formattedResult,
			string fullPath)
		{
			// The file at fullPath is loaded after the device run; a file with no resources makes
			// the index below throw.
			var data = PdkDbUtility.LoadPdkDb(fullPath);
			// Only the first resource is read, and it must be a
			// ServiceOperationTest_QrReaderRecord or the cast throws.
			var resource = (ServiceOperationTest_QrReaderRecord)((object[])data.resources)[0];

			formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
			// The outcome is stored as a translation key, so the report shows it in the reader's
			// language.
			formattedResult.AppendParameter(new TranslatableParameter
			{
				Key = "Osmanthus:InternalBarcodeReaderTest",
				Value = EnumToTranslatableKey.GetKey(resource.QR_reader_test)
			});
		}
	}
}
