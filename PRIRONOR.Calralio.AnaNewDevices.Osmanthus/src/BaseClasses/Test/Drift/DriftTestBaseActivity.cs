/*
 * Sets up the drift run and reports its result, on top of the executor base activity. Activation
 * sets the method settings and then hands over to the base activation. The base is given zero tool
 * files. The result step loads the output database at the given path, takes its first resource as
 * a drift output record and writes a results title, a header and one row. The settings must be
 * assigned before the base activation is awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Drift
{
    /// <summary>
    /// Photometric drift: the instrument measures the change of the absorbance of air over the
    /// test duration (about 30 minutes) and compares it with the limit; no reference material is
    /// needed.
    /// </summary>
    public abstract class DriftTestBaseActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:DriftTitle";

        protected DriftTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Assigned before awaiting the base activation, so these values are already in place
            // when it runs.
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPPTPD";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // If the first resource is not a drift output record, the cast throws
            // InvalidCastException. An empty resources array also throws.
            var results = ((MFPhotometricDriftOutputRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0]).main_results;

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
            // The header keys depend on TestType, so the four row values below must follow that
            // column order.
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth { Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType) });
            // Exactly one row: duration with its unit name, measured drift, limit, and the overall
            // status key. For example, a duration of 30 is written as "30", a space, then the name
            // of its unit.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
                Values = new[]
                {
                    $"{results.duration} {OsmanthusTableHelper.GetEnumStringName(results.duration_unit)}",
                    results.photometric_drift.GetMergedValueAndUnitString(results.photometric_drift_unit),
                    results.limit.GetMergedValueAndUnitString(results.limit_unit),
                    results.overall_status.GetKey()
                }
            });
        }
    }
}
