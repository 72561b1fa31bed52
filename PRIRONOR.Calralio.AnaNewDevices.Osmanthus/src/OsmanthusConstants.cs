/*
 * Central lookups for the Osmanthus device module: dotted property-address strings, two model
 * display names, mappings between reference-material kinds, filter types and file-name fragments,
 * and output folder paths. Each member declared with => is evaluated again on every access. So
 * each dictionary, array and path is built fresh each time, and changes made to one returned
 * instance are not seen by the next caller. ReferenceMaterialFileSignatures is built from
 * ReferenceMaterialFileNameSignature, so editing a fragment there changes both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus
{
    public static class OsmanthusConstants
    {
        /// <summary>
        /// Property addresses are dot-separated paths; the device-setup values sit under
        /// Setup.Device, while the two service dates below sit under Service.
        /// </summary>
        public static string SerialNumberPropertyAddress => "Setup.Device.InstrumentSNR";
        public static string LampUsagePropertyAddress => "Setup.Device.LampUsage";
        public static string OpticalUntiIdPropertyAddress => "Setup.Device.OpticalUnitSNR";
        public static string FilterInitializationPropertyAddress => "Setup.Device.FilterInitialization";
        public static string GratingInitializationPropertyAddress => "Setup.Device.GratingInitialization";
        public static string WavelengthCalibrationPropertyAddress => "Setup.Device.WavelengthCalibration";
        public static string LightSourceInitializationPropertyAddress => "Setup.Device.LightSourceInitialization";
        public static string LastServiceDatePropertyAddress => "Service.LastServiceDate";
        public static string NextServiceDatePropertyAddress => "Service.NextServiceDate";
        public static string DarkCurrentAdjustmentPropertyAddress => "Setup.Device.DarkCurrentAdjustment";
        public static string BaselineAdjustmentPropertyAddress => "Setup.Device.BaselineAdjustment";
        public static string LidStatusPropertyAddress => "Setup.Device.LidStatus";
        public static string BarcodePropertyAddress => "Setup.Device.Barcode";
        public static string SampleHolderPositionPropertyAddress => "Setup.Device.SampleHolderPosition";
        public static string FilterPositionPropertyAddress => "Setup.Device.FilterPosition";
        public static string CurrentWavelengthPropertyAddress => "Setup.Device.CurrentWavelength";
        public static string CurrentSampleEnergyPropertyAddress => "Setup.Device.CurrentSampleEnergy";
        public static string CurrentReferenceEnergyPropertyAddress => "Setup.Device.CurrentReferenceEnergy";
        /// <summary>
        /// Unlike the members around them, these two are plain static fields rather than
        /// expression-bodied properties; OsmanthusModelType reads their current values each time it
        /// is built.
        /// </summary>
        public static string EasyUv = "Easy UV";
        public static string EasyVis = "Easy VIS";
        /// <summary>
        /// The photometric accuracy fragment already contains a wildcard, so when used in a search
        /// pattern it also covers the 1A and 2A fragments listed after it.
        /// </summary>
        public static Dictionary<EFilterType, string> ReferenceMaterialFileNameSignature =>
            new Dictionary<EFilterType, string>
            {
                {EFilterType.eFilterType_WavelengthAccuracy, "_Servicetool_WA_"},
                {EFilterType.eFilterType_PhotometricAccuracy, "_Servicetool_PA_*_"},
                {EFilterType.eFilterType_StrayLight, "_Servicetool_SL_"},
                {EFilterType.eFilterType_PhotometricAccuracy1A, "_Servicetool_PA_1A_"},
                {EFilterType.eFilterType_PhotometricAccuracy2A, "_Servicetool_PA_2A_"}
            };

        /// <summary>
        /// Holds only three keys; indexing it with any other ReferenceMaterialType throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ReferenceMaterialType, EFilterType> FilterTypeFromReferenceMaterialType =>
            new Dictionary<ReferenceMaterialType, EFilterType>
            {
                {ReferenceMaterialType.WavelengthAccuracy, EFilterType.eFilterType_WavelengthAccuracy},
                {ReferenceMaterialType.PhotometricAccuracy, EFilterType.eFilterType_PhotometricAccuracy},
                {ReferenceMaterialType.StrayLight, EFilterType.eFilterType_StrayLight}
            };

        /// <summary>
        /// Wraps each fragment into a file search pattern, e.g. the wavelength entry becomes
        /// "*_Servicetool_WA_*.xml" and the photometric entry "*_Servicetool_PA_*_*.xml", which
        /// also matches "x_Servicetool_PA_1A_y.xml".
        /// </summary>
        public static string[] ReferenceMaterialFileSignatures =>
            new[]
            {
                $"*{ReferenceMaterialFileNameSignature[EFilterType.eFilterType_WavelengthAccuracy]}*.xml",
                $"*{ReferenceMaterialFileNameSignature[EFilterType.eFilterType_PhotometricAccuracy]}*.xml",
                $"*{ReferenceMaterialFileNameSignature[EFilterType.eFilterType_StrayLight]}*.xml"
            };

        /// <summary>
        /// UvVisModelList.None maps to an empty string and the other two members map to the
        /// display-name fields above.
        /// </summary>
        public static Dictionary<UvVisModelList, string> OsmanthusModelType =>
            new Dictionary<UvVisModelList, string>
            {
                {UvVisModelList.None, ""},
                {UvVisModelList.EasyUv, EasyUv},
                {UvVisModelList.EasyVis, EasyVis}
            };

        /// <summary>
        /// Per-test subfolder of the shared certificate temp path, named after the enum member,
        /// e.g. OsmanthusTest.SystemCheck gives CertificateTempPath\SystemCheck.
        /// </summary>
        public static string GetCertificateTempChartPath(OsmanthusTest testType) => Path.Combine(CommonBaseConstants.CertificateTempPath, testType.ToString());

        /// <summary>
        /// Resolved under the current user's roaming application-data folder; the relative part is
        /// written with Windows backslash separators.
        /// </summary>
        public static string DiagnoseResultPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Contoso Instruments\\DSM\\LARS III\\Diagnosis");

        public static string HistoryExportResultPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Contoso Instruments\\DSM\\LARS III\\History_File");
    }
}
