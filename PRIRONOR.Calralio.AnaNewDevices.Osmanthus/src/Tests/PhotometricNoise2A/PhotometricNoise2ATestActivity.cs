/*
 * Defines the 2A photometric noise variant by giving the shared base its own title key, test
 * identifier and filter type. It is the only noise variant here that overrides the title. Its
 * filter type is the 2A accuracy type, not the plain accuracy type used by the plain and
 * additional as left checks.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.PhotometricNoise;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise2A
{
    /// <summary>
    /// Photometric noise variant with its own title, using the photometric linearity check filter
    /// type.
    /// </summary>
    public class PhotometricNoise2ATestActivity : PhotometricNoiseTestBaseActivity
    {
        /// <summary>
        /// This is a localization key in the Osmanthus namespace. The other noise variants keep the
        /// inherited title.
        /// </summary>
        public override string ActivityNameTextId { get; } = "Osmanthus:PhotometricNoise2ATitle";
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricNoise2A;

        /// <summary>
        /// This is the only noise variant in these files that asks for the 2A accuracy filter type.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy2A;

        #region Construction and Destruction

        /// <summary>
        /// The dependencies pass straight to the base with no extra setup.
        /// </summary>
        public PhotometricNoise2ATestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }
        #endregion
    }
}
