/*
 * Defines the plain photometric noise check by giving the shared photometric noise base two
 * values: the test identifier and the reference filter type. Its view model keeps this activity so
 * it can read the executor state when deciding whether the user may proceed without a reference
 * file.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricNoise;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise
{
    /// <summary>
    /// Photometric noise check that uses a cAbs 2.0 reference filter; everything else comes from
    /// the shared photometric noise base.
    /// </summary>
    public class PhotometricNoiseTestActivity : PhotometricNoiseTestBaseActivity
    {
        /// <summary>
        /// This identifier is what separates the check from the additional as left variant, which
        /// uses the same filter type.
        /// </summary>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricNoise;

        /// <summary>
        /// The additional as left variant declares the same filter type separately, so changing it
        /// here leaves that variant unchanged.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy;

        #region Construction and Destruction

        /// <summary>
        /// The dependencies pass straight to the base with no setup of its own.
        /// </summary>
        public PhotometricNoiseTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }
        #endregion
    }
}
