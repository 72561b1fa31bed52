/*
 * Base activity for a baseline flatness test that runs through the executor base activity. On
 * activation it clears the tool file count, sets the method name, data format and comment, and
 * only then runs the base activation. AddResultsToRecord loads the PDK database file at the given
 * path and takes its first resource as a baseline flatness output record. It then appends a
 * results title, a header row whose column keys depend on TestType, and one result row to the
 * formatted result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.BaselineFlatness
{
    public abstract class BaselineFlatnessTestBaseActivity: ExecutorBaseActivity
    {

        /// <summary>
        /// Localization key of the activity title.
        /// </summary>
        public override string ActivityNameTextId { get { return "Osmanthus:BaselineFlatnessTitle"; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="core">Serves as backlink to core and is needed to register DeviceCommunication</param>
        /// <param name="deviceCommunication">Represents used DeviceCommunication</param>
        /// <param name="recordService">Service to save record to db</param>
        public BaselineFlatnessTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// Executed after the data spots for input and output are set.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // These settings are assigned before the base call, so anything the base activation
            // reads from them already holds this test's values.
            AmountOfToolFiles = 0;

            MethodName = "SANUVEPPTBF";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// This method depends on the execution serialization, this may be the same or device dependent
        /// </summary>
        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // Only resource 0 is used. An empty resource list, or a first resource that is not an
            // MFBaselineFlatnessOutputRecord, throws here and no title or rows are added.
            var pdkDbResult = (MFBaselineFlatnessOutputRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            var title = new Title
            {
                Key = "Activities:Results"
            };
            formattedResult.AppendTitle(title);

            var tableHeader = new TableHeaderFixedEqualWidth
            {
                Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType)
            };
            formattedResult.AppendTableHeader(tableHeader);

            //table rows
            var tableRow = new TableRowFixedEqualWidth()
            {
                Values = new[]
                {
                    $"190 - 1000 {OsmanthusTableHelper.GetEnumStringName(EOsmanthusCommonUnit.eCommonUnit_nm)}",
                    OsmanthusTableHelper.GetMergedValueAndUnitString(
                        pdkDbResult.main_results.max_deviation,
                        pdkDbResult.main_results.max_deviation_unit),
                    $"± {OsmanthusTableHelper.GetMergedValueAndUnitString(pdkDbResult.main_results.limit, pdkDbResult.main_results.limit_unit)}",
                    pdkDbResult.main_results.overall_status.GetKey()

                }
            };
            // The row's four values are the wavelength range written as 190 to 1000 nm, the max
            // deviation with its unit, the limit with its unit prefixed by ±, and the localization
            // key of the overall status.
            formattedResult.AppendTableRow(tableRow);
        }
    }
}
