/*
 * Stray light table whose title and first value follow the selected model compatibility. The
 * defaults hold one SBW entry. When visibility is updated for a model, the title is announced
 * again and the first table value is set to a fixed figure for EUV or EVIS, or kept at its current
 * new value otherwise.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using System.Collections.Generic;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

    public class StrayLightValues : StrayLightBaseValues
    {
        private IReadOnlyList<ReferenceMaterialValue> _strayLighDefaultValues;

        /// <summary>
        /// The dictionary is built again on every read. CurrentModelCompatibility must be one of
        /// these three keys, or TableTitle throws.
        /// </summary>
        private Dictionary<EModelCompatibility, string> _tableTitle
        {
            get
            {
                return new Dictionary<EModelCompatibility, string>
                {
                    {EModelCompatibility.EUV, OsmanthusText.ReferenceMaterialEuv},
                    {EModelCompatibility.EVIS, OsmanthusText.ReferenceMaterialEvis},
                    {EModelCompatibility.All, OsmanthusText.ReferenceMaterial}
                };
            }
        }

        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _strayLighDefaultValues;

        public override string TableTitle => _tableTitle[CurrentModelCompatibility];
        protected override bool IsTableVisible => true;
        public override EModelCompatibility ModelCompatibility => CurrentModelCompatibility;

        protected override void InitializeDefaultValues()
        {
            _strayLighDefaultValues = new[]
            {
                new ReferenceMaterialValue(OsmanthusText.SBW, "sbw", "4", 1)
            };
        }

        public override void UpdateVisibility(EModelCompatibility modelCompatibility)
        {
            base.UpdateVisibility(modelCompatibility);

            RaisePropertyChanged("TableTitle");

            // For example, switching to EVIS writes "4" into the first value and resets it, while
            // All writes the current NewValue back unchanged.
            if (TableValues.Count > 0)
            {
                string limit;
                switch (CurrentModelCompatibility)
                {
                    case EModelCompatibility.EUV:
                        limit = "3";
                        break;
                    case EModelCompatibility.EVIS:
                        limit = "4";
                        break;
                    default:
                        limit = TableValues[0].NewValue;
                        break;
                }
                ((ReferenceMaterialBaseValue)TableValues[0].Property).UpdateValues(limit, true);
                TableValues[0].Reset();
            }
        }
    }
}
