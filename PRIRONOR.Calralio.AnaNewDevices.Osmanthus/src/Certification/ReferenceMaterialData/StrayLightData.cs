/*
 * Stray light data with a single table. Loading maps more than one record to All, which matches
 * the EUV/EVIS split ReferenceMaterialXmlGenerator makes when saving, and fills the table from the
 * first record only.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using global::System.Collections.Generic;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    public class StrayLightData : ReferenceMaterialBaseData
    {
        protected override void InitializeTableValues()
        {
            ReferenceMaterialTable = new[]
            {
                new StrayLightValues() as StrayLightBaseValues
            };
        }

        public override void InitializeWithNewValues(IReferenceBaseRecord[] referenceBaseRecord)
        {
            // The array must hold at least one record, because the first one is always read.
            if (referenceBaseRecord.Length > 1) //because 300_GT and 660_GT
            {
                ModelCompatibility.NewSelectedValue = CommonBaseClasses.PdkDb.Data.EModelCompatibility.All;
            }
            else
            {
                ModelCompatibility.NewSelectedValue = referenceBaseRecord[0].model_compatibility;
            }

            IReferenceBaseRecord baseRecord = referenceBaseRecord[0];

            ReferenceMaterialTable[0].InitializeWithNewValues(baseRecord);
        }
    }
}
