/*
 * An enum property for picking a photometric accuracy method, restricted to the 1A, 2A and Alt
 * methods with 1A as the default. A string selection is parsed into the enum. A string that does
 * not match keeps the current choice.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class PhotometricAccuracyMethodEnumProperty : EnumBaseProperty
    {
        #region Fields
        /// <summary>
        /// Each read returns a new collection holding only these three methods, in this order.
        /// Changes to a returned list do not persist.
        /// </summary>
        private ObservableCollection<Enum> _photometricAccuracyMethodList => new ObservableCollection<Enum>()
        {
            EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_1A,
            EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_2A,
            EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_Alt
        };
        public override ObservableCollection<Enum> EnumList => _photometricAccuracyMethodList;
        #endregion

        #region Constructor
        public PhotometricAccuracyMethodEnumProperty(string propertyName) : base(propertyName, EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_1A, true)
        {
        }

        /// <summary>
        /// Only the source's PropertyName is passed on. The copy therefore starts from the 1A
        /// default, as the other constructor does.
        /// </summary>
        public PhotometricAccuracyMethodEnumProperty(PhotometricAccuracyMethodEnumProperty photometricAccuracyMethodProperty) : this(photometricAccuracyMethodProperty.PropertyName)
        {
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Parsing is case-sensitive. A string that fails to parse leaves NewSelectedValue as it
        /// was.
        /// </summary>
        public override void UpdateNewSelectedValue(string stringValue)
        {
            if (Enum.TryParse(stringValue, out EPhotometricAccuracyMethod photometricAccuracyMethod))
            {
                NewSelectedValue = photometricAccuracyMethod;
            }
        }
        #endregion
    }
}
