using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    /// <summary>
    /// This class provides the test node/device diagnosis values for Main PDK and all shelves. These values are needed for test set up and test execution.
    /// </summary>
    public abstract class DiagnosisBaseData : ReferenceMaterialBaseData, IDiagnosisData, IUniqueExtension
    {
        /// <summary>
        /// Assumes the first reference material table is a DiagnosisBaseValues; any other type
        /// makes the cast throw.
        /// </summary>
        public DiagnosisBaseValues Values => (DiagnosisBaseValues)ReferenceMaterialTable[0];

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filterPositionEnumTexts">Texts for the filter position enum.</param>
        public DiagnosisBaseData(IFilterPositionEnumTexts filterPositionEnumTexts)
        {
            //initialize the filter position enum texts in the values
            Values.UpdateFilterPositionEnumTexts(filterPositionEnumTexts);
        }

        /// <summary>
        /// Interface implementation for IDiagnosisData to initialize with new diagnosis values.
        /// </summary>
        /// <param name="referenceBaseRecord">Contains the wanted diagnosis values.</param>
        public override void InitializeWithNewValues(IReferenceBaseRecord[] referenceBaseRecord)
        {
            // Fewer than two records (main and at least one shelf) leaves all values unchanged.
            if (referenceBaseRecord.Length < 2)
            {
                return;
            }

            //base properties
            ModelCompatibility.NewSelectedValue = Values.ModelCompatibility;

            //main and shelf PDK record
            for (var i = 0; i < referenceBaseRecord.Length; i++)
            {
                var record = referenceBaseRecord[i];
                // Every record with a matching model compatibility is applied in order, so with
                // duplicates the last match wins.
                if (Values.ModelCompatibility == record.model_compatibility)
                {
                    Values.InitializeWithNewValues(record);
                }
            }
        }
    }
}
