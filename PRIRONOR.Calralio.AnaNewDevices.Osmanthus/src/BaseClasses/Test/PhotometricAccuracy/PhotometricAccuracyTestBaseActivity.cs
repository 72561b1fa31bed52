/*
 * Sets up the photometric accuracy run and reports its result, on top of the executor base
 * activity. It follows the same steps as the drift activity but asks for one tool file. The
 * results table holds one row per entry in the output list instead of a single summary row.
 * Activation assigns the method settings before awaiting the base activation. The result step
 * loads the output database at the given path, reads its first resource and builds a title, a
 * header and the rows.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricAccuracy
{
    /// <summary>
    /// Photometric accuracy: the instrument measures the absorbance of the reference filter the
    /// test names at each of its certified wavelengths and compares it with the certified value.
    /// </summary>
    public abstract class PhotometricAccuracyTestBaseActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:PhotometricAccuracyTitle";

        protected PhotometricAccuracyTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // One tool file, where the drift test uses zero. This and the other settings are
            // assigned before the base activation runs.
            AmountOfToolFiles = 1;
            MethodName = "SANUVEPPTPA";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // If the first resource is not a photometric accuracy output record, the cast throws
            // InvalidCastException.
            var results = ((MFPhotometricAccuracyOutputRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0]).main_results;

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth { Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType) });
            // A null output list counts as empty, so the table then has only its header and no
            // rows, instead of throwing.
            foreach (var value in results.output_list ?? new PhotometricAccuracyOutputRecord[0])
            {
                // Six columns per wavelength. Reference, measured and deviation all use the
                // entry's value_unit. The limit gets a leading "± " to show it is a tolerance on
                // both sides: a limit of 0.01 is written as "± 0.01" with its unit.
                formattedResult.AppendTableRow(new TableRowFixedEqualWidth
                {
                    Values = new[]
                    {
                        value.wavelength.GetMergedValueAndUnitString(value.wavelength_unit),
                        value.reference_value.GetMergedValueAndUnitString(value.value_unit),
                        value.measured_value.GetMergedValueAndUnitString(value.value_unit),
                        value.deviation.GetMergedValueAndUnitString(value.value_unit),
                        $"± {value.limit.GetMergedValueAndUnitString(value.value_unit)}",
                        value.indiv_status.GetKey()
                    }
                });
            }
        }
    }
}
