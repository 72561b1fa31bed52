/*
 * Supplies the preparation step with the reference-material files it looks for, each pairing a
 * display title with the file-name signature registered for its filter type.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.Report.Preparation
{
    public class PreparationFileList : IPreparationFileList, IUniqueExtension
    {
        #region Properties
        /// <summary>
        /// A new list is built on every read, always in this order of four entries; each signature
        /// is looked up in OsmanthusConstants by EFilterType, so an entry added here needs a
        /// matching signature there.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> FileSignatures => new List<KeyValuePair<string, string>>()
         {
            new KeyValuePair<string, string>(OsmanthusText.PhotometricAccuracy1ATitle, OsmanthusConstants.ReferenceMaterialFileNameSignature[EFilterType.eFilterType_PhotometricAccuracy1A]),
            new KeyValuePair<string, string>(OsmanthusText.PhotometricAccuracy2ATitle, OsmanthusConstants.ReferenceMaterialFileNameSignature[EFilterType.eFilterType_PhotometricAccuracy2A]),
            new KeyValuePair<string, string>(OsmanthusText.WavelengthAccuracy, OsmanthusConstants.ReferenceMaterialFileNameSignature[EFilterType.eFilterType_WavelengthAccuracy]),
            new KeyValuePair<string, string>(OsmanthusText.StrayLight, OsmanthusConstants.ReferenceMaterialFileNameSignature[EFilterType.eFilterType_StrayLight])
         };
        #endregion
    }
}
