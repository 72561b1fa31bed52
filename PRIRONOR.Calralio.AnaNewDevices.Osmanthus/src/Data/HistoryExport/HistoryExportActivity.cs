/*
 * Configures the shared executor for the history export. Activation sets the method name, no tool
 * files, no data class format and an empty comment, and only then runs the base activation.
 * AddResultsToRecord adds a results title and the name of the exported file to the record.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data.HistoryExport
{
    /// <summary>
    /// Exports the instrument's history: the instrument writes it as a csv file, which is copied
    /// into the history export folder (OsmanthusConstants.HistoryExportResultPath).
    /// </summary>
    public class HistoryExportActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:HistoryExportTitle";

        protected override OsmanthusTest TestType => OsmanthusTest.HistoryExport;

        public HistoryExportActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The export method takes no tool files.
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPOTHis";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            // The fields above are set before this call, so the base activation sees this export's
            // values.
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
            // Only the file name is recorded, not the folder. For example, C:\export\h.csv is
            // recorded as h.csv.
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Osmanthus:ResultFile", Value = Path.GetFileName(fullPath) });
        }
    }
}
