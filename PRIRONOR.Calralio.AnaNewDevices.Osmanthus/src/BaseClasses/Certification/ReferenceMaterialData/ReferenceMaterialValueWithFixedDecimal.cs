/*
 * Stores a reference-material value as text with a fixed number of decimals: the NewValue setter
 * checks the input, rewrites it with exactly MaxDecimals places and raises the change
 * notification, and the copy constructor rebuilds an instance from another one's settings.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class ReferenceMaterialValueWithFixedDecimal : ReferenceMaterialBaseValue
    {
        #region NewValue
        public override string NewValue
        {
            get
            {
                return base.NewValue;
            }
            set
            {
                CheckValue(value);

                // With MaxDecimals 2, a value read as 3.5 is stored as "3.50"; the number is
                // formatted with the current culture.
                base.NewValue = GetDecimalValue(value).ToString(String.Format("F{0}", MaxDecimals));
                RaisePropertyChanged("NewValue");
            }
        }
        #endregion

        #region Constructors
        public ReferenceMaterialValueWithFixedDecimal(string propertyName, string xmlAttributeName, string defaultValue, int maxDecimals)
            : base(propertyName, xmlAttributeName, defaultValue, maxDecimals, true)
        {
        }

        public ReferenceMaterialValueWithFixedDecimal(ReferenceMaterialValueWithFixedDecimal wavelengthInfo)
            : this(wavelengthInfo.PropertyName, wavelengthInfo.XmlAttributeName, wavelengthInfo.DefaultValue, wavelengthInfo.MaxDecimals)
        {
        }
        #endregion
    }
}
