/*
 * Defines the additional as left photometric noise variant, which differs from the plain check
 * only in its test identifier. Its title and everything else come from the shared base. Its view
 * model does not override the run without reference file option, unlike the plain check's view
 * model, so it keeps whatever the common executor view model provides.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricNoise;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseAdditionalAsLeft
{
    /// <summary>
    /// Additional as left photometric noise variant that uses the same cAbs 2.0 filter as the plain
    /// check.
    /// </summary>
    public class PhotometricNoiseAdditionalAsLeftTestActivity : PhotometricNoiseTestBaseActivity
    {
        /// <summary>
        /// This identifier is the only value separating this check from the plain one.
        /// </summary>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricNoiseAdditionalAsLeft;

        /// <summary>
        /// This matches the plain check's filter type, but it is declared separately, so the two
        /// can drift apart if only one is changed.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy;

        #region Construction and Destruction

        /// <summary>
        /// The dependencies pass straight to the base with no setup of its own.
        /// </summary>
        public PhotometricNoiseAdditionalAsLeftTestActivity(ICore core, IDeviceCommunication deviceCommunication,
                                                            IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }
        #endregion
    }
}
