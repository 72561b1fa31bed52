/*
 * Runs the wavelength accuracy test through the shared executor base, using one reference-material
 * file of the wavelength accuracy filter type, and turns the stored output into a results table.
 * Activation sets the method name and tool-file count, then awaits the base. AddResultsToRecord
 * loads the result file, writes a header from the table helper, and adds one row for each output
 * entry.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.WavelengthAccuracy
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedType.Global
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class WavelengthAccuracyTestActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:WavelengthAccuracyTitle";

        protected override OsmanthusTest TestType => OsmanthusTest.WavelengthAccuracy;

        /// <summary>
        /// The tool text and filter type describe the single reference material that the tool-file
        /// count below asks for.
        /// </summary>
        public override string ToolText1 => OsmanthusText.WavelengthAccuracy;

        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_WavelengthAccuracy;

        public WavelengthAccuracyTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }


        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // One tool file, matching the single reference material declared above; set before the
            // base activation is awaited.
            AmountOfToolFiles = 1;
            MethodName = "SANUVEPPTWA";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The first resource must be a wavelength accuracy output record; otherwise the cast
            // throws.
            var measurement = (MFWavelengthAccuracyOutputRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });

            // Row counter; it is pre-incremented, so the first row's label key is
            // Osmanthus:Wavelength1 and the second's is Osmanthus:Wavelength2.
            var count = 0;
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth
            {
                Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType)
            });
            foreach (WavelengthAccuracyOutputRecord item in measurement.main_results.output_list)
            {
                // When either the wavelength or the deviation value is null, the cell shows ">"
                // followed by 2.5 merged with the deviation unit instead of a measured deviation.
                var deviation = item.wavelength.DecimalValue != null && item.deviation.DecimalValue != null
                    ? OsmanthusTableHelper.GetMergedValueAndUnitString(item.deviation, item.deviation_unit)
                    : $">{OsmanthusTableHelper.GetMergedValueAndUnitString((decfloat)2.5m, item.deviation_unit)}";

                // Each row has four cells: the label key, the wavelength with its unit, the
                // deviation text and the entry's status key.
                formattedResult.AppendTableRow(new TableRowFixedEqualWidth
                {
                    Values = new[]
                    {
                        $"Osmanthus:Wavelength{++count}",
                        OsmanthusTableHelper.GetMergedValueAndUnitString(item.wavelength, item.wavelength_unit),
                        deviation,
                        item.indiv_status.GetKey()
                    }
                });
            }
        }
    }
}
