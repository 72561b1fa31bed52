/*
 * Builds the stray-light reference table: a wavelength selector, a read-only limit derived from
 * it, and table values in which index 0 holds sbw. The constructor creates both properties and
 * subscribes to the wavelength, so that changing it recomputes the limit. InitializeWithNewValues
 * loads sbw and wavelength from a stray-light record, recomputes the limit, then resets. XmlValues
 * writes only sbw and limit; the wavelength itself is not written.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public abstract class StrayLightBaseValues : ReferenceMaterialTable
    {
        #region Properties
        public SingleWavelengthEnumProperty WavelengthEnum { get; private set; }
        public SingleStrayLightLimitProperty Limit { get; private set; }
        #endregion

        #region Constructor
        public StrayLightBaseValues()
        {
            Initialize();
        }
        #endregion Constructor

        #region Methods

        private void Initialize()
        {
            // The wavelength starts on the 340 default of WavelengthEnumProperty, and its XML
            // attribute is "wavelength".
            WavelengthEnum = new SingleWavelengthEnumProperty(new WavelengthEnumProperty(Properties.OsmanthusText.Wavelength, "wavelength"));
            Limit = new SingleStrayLightLimitProperty(new StrayLightLimitProperty(Properties.OsmanthusText.Limit, "limit", true));
            // This subscription must follow the creation of both properties, because the handler
            // dereferences Limit.
            WavelengthEnum.PropertyChanged += WavelengthEnum_PropertyChanged;
        }

        /// <summary>
        /// Any PropertyChanged on the selector triggers a recompute, whatever the property name.
        /// The cast assumes NewSelectedValue holds a WavelengthEnum.
        /// </summary>
        private void WavelengthEnum_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ((StrayLightLimitProperty)Limit.Property).UpdateValue((WavelengthEnum)WavelengthEnum.NewSelectedValue);
        }

        public override void InitializeWithNewValues(CommonBaseClasses.PdkDb.Data.Osmanthus.IReferenceBaseRecord referenceBaseRecord)
        {
            // A record of any other type throws InvalidCastException here. Missing decimals become
            // 0. A wavelength of 0 matches none of 198, 220 or 340, so the current selection
            // stays. The limit is then recomputed directly as well.
            var record = (CommonBaseClasses.PdkDb.Data.Osmanthus.ReferenceStrayLigthRecord)referenceBaseRecord;
            ((ReferenceMaterialBaseValue)TableValues[0].Property).UpdateValues(record.sbw.DecimalValue ?? 0, true);
            ((WavelengthEnumProperty)((SingleStringBaseProperty)WavelengthEnum).Property).UpdateNewSelectedValueFromDecimal(record.wavelength.DecimalValue ?? 0);
            ((StrayLightLimitProperty)Limit.Property).UpdateValue((WavelengthEnum)WavelengthEnum.NewSelectedValue);
            // ResetValues is this class's override, so the wavelength property is reset too, after
            // loading.
            ResetValues();
        }

        public override void UpdateVisibility(CommonBaseClasses.PdkDb.Data.EModelCompatibility modelCompatibility)
        {
            base.UpdateVisibility(modelCompatibility);
            // Runs after the base visibility update, and passes the same compatibility to the
            // wavelength selector.
            WavelengthEnum.UpdateEnumList(modelCompatibility);
        }

        public override void ResetValues()
        {
            base.ResetValues();
            ((SingleStringBaseProperty)WavelengthEnum).Reset();
        }

        public override IReadOnlyDictionary<string, object> XmlValues
        {
            get
            {
                // A new dictionary is built on each read. The "sbw" key takes table row 0.
                return new Dictionary<string, object> {
                    { "sbw", TableValues[0].NewValue},
                    { "limit", Limit.NewValue}
                };
            }
        }
        #endregion
    }
}
