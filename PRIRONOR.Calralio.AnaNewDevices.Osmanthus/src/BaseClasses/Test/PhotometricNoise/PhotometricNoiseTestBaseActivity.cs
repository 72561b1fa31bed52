/*
 * Sets up a photometric noise test run and turns its result file into a record table. The
 * reference-file flag and activation both keep AmountOfToolFiles in step with RunWithoutRefFile: 0
 * files without a reference file, 1 with one. Activation sets the method name, data format and
 * comment before it hands over to the base activation. AddResultsToRecord loads the result file
 * and reads its first resource as the noise output record. It then appends one results row of
 * wavelength, noise, limit and status.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricNoise
{
    /// <summary>
    /// Photometric noise: the instrument measures the noise (RMS) of the absorbance of the
    /// reference filter the test names (or of air, without a reference material file) and compares
    /// it with the limit.
    /// </summary>
    public abstract class PhotometricNoiseTestBaseActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:PhotometricNoiseTitle";

        public override string ToolText1 => OsmanthusText.PhotometricAccuracy;

        /// <summary>
        /// Without the reference material file no file is sent and the instrument measures air.
        /// </summary>
        public override bool RunWithoutRefFile
        {
            get => base.RunWithoutRefFile;
            set
            {
                base.RunWithoutRefFile = value;
                // The count also changes here, so turning the flag on or off after activation
                // still changes the number of tool files, e.g. true gives 0.
                AmountOfToolFiles = value ? 0 : 1;
            }
        }

        protected PhotometricNoiseTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Recomputed on activation because the flag may have been set before this activity was
            // activated, when the setter's count could have been replaced.
            AmountOfToolFiles = RunWithoutRefFile ? 0 : 1;
            MethodName = "SANUVEPPTPN";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            // The base runs last so it sees the method name, format and tool file count set above.
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The cast throws if the first resource of the file is a different record type.
            var results = ((MFPhotometricNoiseOutputRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0]).main_results;

            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
            // The four values below must match the number of column keys the helper returns for
            // TestType, such as its default wavelength, RMS, limit and result layout.
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth { Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType) });
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
                Values = new[]
                {
                    results.wavelength.GetMergedValueAndUnitString(results.wavelength_unit),
                    results.photometric_noise.GetMergedValueAndUnitString(results.photometric_noise_unit),
                    results.limit.GetMergedValueAndUnitString(results.limit_unit),
                    results.overall_status.GetKey()
                }
            });
        }
    }
}
