/*
 * Photometric noise test variant that runs with no reference tool files: it reuses
 * PhotometricNoiseTestBaseActivity and changes only the title key, the test type and the tool file
 * count.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFile
{
    public class PhotometricNoiseNoRefFileTestActivity : PhotometricNoiseTestBaseActivity
    {
        public override string ActivityNameTextId { get; } = "Osmanthus:PhotometricNoiseNoRefFileTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricNoiseNoRefFile;

        #region Construction and Destruction

        public PhotometricNoiseNoRefFileTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// The base activation runs first and AmountOfToolFiles is set to 0 only afterwards, so any
        /// count the base assigns during activation is replaced; moving the line before the await
        /// could let the base overwrite it.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            AmountOfToolFiles = 0;
        }

        #endregion
    }
}
