/*
 * Additional as-left variant of the photometric noise test run without reference tool files; it
 * builds on PhotometricNoiseTestBaseActivity and changes only the test type, title key and tool
 * file count.
 */
#region Using Directives

using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricNoise;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFileAdditionalAsLeft
{
    public class PhotometricNoiseNoRefFileAdditionalAsLeftTestActivity : PhotometricNoiseTestBaseActivity
    {
        /// <summary>
        /// Uses the same title key as the plain no-reference-file test, so both activities show the
        /// same name; between the two, only TestType tells them apart.
        /// </summary>
        public override string ActivityNameTextId { get; } = "Osmanthus:PhotometricNoiseNoRefFileTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricNoiseNoRefFileAdditionalAsLeft;

        #region Construction and Destruction

        public PhotometricNoiseNoRefFileAdditionalAsLeftTestActivity(ICore core, IDeviceCommunication deviceCommunication,
                                                                     IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// AmountOfToolFiles is zeroed after the base activation completes, so whatever count the
        /// base sets is replaced by 0.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            AmountOfToolFiles = 0;
        }

        #endregion
    }
}
