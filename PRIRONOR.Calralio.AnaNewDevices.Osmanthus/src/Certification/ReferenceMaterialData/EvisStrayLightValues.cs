/*
 * Supplies the default of the EVIS stray-light reference-material table to the
 * StrayLightBaseValues base: one SBW entry with default text "4", built in
 * InitializeDefaultValues. No removable rows are declared here. The table always reports EVIS as
 * its compatibility and is visible only while the base's CurrentModelCompatibility is EVIS.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class EvisStrayLightValues
        : StrayLightBaseValues
    {
        #region private members

        /// <summary>
        /// Null until InitializeDefaultValues assigns it, so TableValuesDefaultValues returns null
        /// before then.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialValue>  _strayLighDefaultValues;

        #endregion

        #region non-public interface

        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues
            => _strayLighDefaultValues;
        #endregion non-public interface



        #region public interface

        public override string TableTitle => OsmanthusText.ReferenceMaterialEvis;

        protected override bool IsTableVisible
            => CurrentModelCompatibility == EModelCompatibility.EVIS;

        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EVIS;

        #endregion public interfaces

        #region overridden methods

        protected override void InitializeDefaultValues()
        {
            // Each call replaces the list with a fresh one-element array.
            _strayLighDefaultValues = new[]
                                      {
                                          new ReferenceMaterialValue(OsmanthusText.SBW, "sbw", "4", 1),
                                      };
        }

        #endregion
    }
}
