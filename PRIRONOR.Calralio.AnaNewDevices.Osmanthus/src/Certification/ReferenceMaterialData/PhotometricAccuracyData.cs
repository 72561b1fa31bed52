/*
 * Holds the photometric-accuracy reference-material data: an EUV table, an EVIS table and three
 * selectable enum properties. The constructor builds the selectables, sets the model-compatibility
 * default to EUV and hooks change events before creating the copy command. Default loads and
 * resets run the base first and then reset every selectable. Loading a record takes its noise RMS
 * limit before the base call. CopyEuvValues pushes the EUV table's values into the EVIS table,
 * adding EVIS rows when EUV has more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class PhotometricAccuracyData
        : ReferenceMaterialBaseData
    {
        #region properties

        /// <summary>
        /// The order is fixed in Initialize: method at index 0, model compatibility at 1, noise
        /// limit at 2. The private accessors cast by these positions, so reordering the array
        /// breaks them.
        /// </summary>
        public IReadOnlyList<SingleEnumBaseProperty> PhotometricAccuracySelectableProperties { get; private set; }

        private PhotometricAccuracyMethodEnumProperty _photometricAccuracyMethodProperty =>
            (PhotometricAccuracyMethodEnumProperty)
            PhotometricAccuracySelectableProperties[0].
                Property;

        public EPhotometricAccuracyMethod PhotometricAccuracyMethod =>
            (EPhotometricAccuracyMethod) _photometricAccuracyMethodProperty.NewSelectedValue;

        private PhotometricNoiseRmsLimitEnumProperty _noiseRmsLimitEnumProperty =>
            (PhotometricNoiseRmsLimitEnumProperty)PhotometricAccuracySelectableProperties[2].Property;

        public EPhotometricNoiseRMSLimit PhotometricNoiseRmsLimit =>
            (EPhotometricNoiseRMSLimit) _noiseRmsLimitEnumProperty.NewSelectedValue;

        #endregion properties

        #region Commands

        public DelegateCommand CopyEuvValuesCommand { get; }

        #endregion
        #region ctor

        public PhotometricAccuracyData()
        {
            Initialize();
            // Initialize runs first so the selectable properties exist before the command is
            // built.
            CopyEuvValuesCommand = new DelegateCommand(CopyEuvValues);
        }
        #endregion ctor

        #region private methods

        /// <summary>
        /// Sets the base's ModelCompatibility default to EUV and wraps the method and noise-limit
        /// enum properties. Info_PropertyChanged is subscribed to those two only;
        /// ModelCompatibility joins the array without a handler here.
        /// </summary>
        private void Initialize()
        {
            ((EnumBaseProperty)ModelCompatibility.Property).UpdateDefaultValue(EModelCompatibility.EUV);
            var photometricAccuracyMethodProperty =
                new SingleEnumProperty(new PhotometricAccuracyMethodEnumProperty(
                                                                                 OsmanthusText.PhotometricAccuracyMethod));
                                                                               
            var noiseRmsLimitEnumProperty = new SinglePhotometricNoiseRmsLimitEnumProperty(
                                                                                           new
                                                                                           PhotometricNoiseRmsLimitEnumProperty(
                                                                                                                                OsmanthusText
                                                                                                                                    .
                                                                                                                                    PhotometricNoiseRmsLimit));
                                                                                

            PhotometricAccuracySelectableProperties = new SingleEnumBaseProperty[]
                                                      {
                                                          photometricAccuracyMethodProperty, ModelCompatibility,
                                                          noiseRmsLimitEnumProperty,
                                                      };

            photometricAccuracyMethodProperty.PropertyChanged += Info_PropertyChanged;
            noiseRmsLimitEnumProperty.PropertyChanged         += Info_PropertyChanged;
        }

        #endregion private methods


        #region public interface

        protected override void InitializeTableValues()
        {
            // EUV must stay at index 0 and EVIS at 1, because CopyEuvValues reads the tables by
            // those positions.
            ReferenceMaterialTable = new ReferenceTableWithRemovableValues[] {new EuvPhotometricValues(),new EvisPhotometricValues()};
        }

        public override void InitializeWithDefaultValues(bool resetValues = false)
        {
            base.InitializeWithDefaultValues(resetValues);

            // Runs after the base load and covers all three selectables, ModelCompatibility
            // included.
            foreach (var propertySelectableSelected in PhotometricAccuracySelectableProperties)
            {
                propertySelectableSelected.Reset();
            }
        }

        public override void InitializeWithNewValues(IReferenceBaseRecord[] referenceBaseRecord)
        {
            // An empty array returns before the base call, leaving every value as it was. A null
            // array throws on Length.
            if (referenceBaseRecord.Length < 1)
            {
                return;
            }
            
            // Only the first record is used, and it must be a ReferencePhotometricAccuracyRecord
            // or the cast throws InvalidCastException. The noise limit is set before the base
            // loads the rest. The accuracy method is not read from the record; it can be set
            // through UpdatePhotometricAccuracyMethod.
            var record = (ReferencePhotometricAccuracyRecord) referenceBaseRecord[0]; 
            _noiseRmsLimitEnumProperty.NewSelectedValue = record.photometric_noise_rms_limit;


            base.InitializeWithNewValues(referenceBaseRecord);
        }

        public void UpdatePhotometricAccuracyMethod(EPhotometricAccuracyMethod method)
        {
            // Writes through the property at index 0 of the selectable array.
            _photometricAccuracyMethodProperty.NewSelectedValue = method;
        }

        public override void ResetValues()
        {
            base.ResetValues();

            // Same order as InitializeWithDefaultValues: base reset first, then every selectable.
            foreach (var propertySelectableSelected in PhotometricAccuracySelectableProperties)
            {
                propertySelectableSelected.Reset();
            }
        }

        public void CopyEuvValues()
        {
            // copy EUV values to EVIS table 
            var euvTable = (PhotometricAccuracyBaseValues)ReferenceMaterialTable[0];
            // Both tables must be PhotometricAccuracyBaseValues or the casts throw. Of the fixed
            // values, only index 0 is copied: the EUV NewValue goes into the EVIS property, and
            // the EVIS entry is then reset.
            var evisTable = (PhotometricAccuracyBaseValues)ReferenceMaterialTable[1];


            ((ReferenceMaterialBaseValue) evisTable.TableValues[0].Property).UpdateValues(euvTable.TableValues[0].NewValue, true);
            evisTable.TableValues[0].Reset();

            // For example, with 7 EUV rows and the 5 default EVIS rows, AddWavelength runs for i =
            // 5 and 6. If EVIS has more rows than EUV, its extra rows are left as they are.
            for (var i = 0; i < euvTable.RemovableTableValues.Count; i++)
            {
                // The lines below read EVIS row i, so this relies on AddWavelength appending a
                // row.
                if (evisTable.RemovableTableValues.Count <= i)
                {
                    evisTable.AddWavelength();
                }

                var euvValue = (PhotometricWavelengthValue) euvTable.RemovableTableValues[i].Property;
                var evisValue = (PhotometricWavelengthValue) evisTable.RemovableTableValues[i].Property;

                // Copies the EUV row into the EVIS row, then resets that row, the same order as
                // for the fixed value.
                evisValue.InitializeWithNewValues(euvValue, true);
                evisValue.ResetValues();
            }
        }
        #endregion public interface
    }
}
