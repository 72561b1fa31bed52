/*
 * A concrete reference-material value that passes its name, XML attribute, default text and
 * decimal limit to ReferenceMaterialBaseValue.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class ReferenceMaterialValue : ReferenceMaterialBaseValue
    {

        #region Constructors
        public ReferenceMaterialValue(string propertyName, string xmlAttributeName, string defaultValue, int maxDecimals)
            : base(propertyName, xmlAttributeName, defaultValue, maxDecimals)
        {

        }

        /// <summary>
        /// Copies the four construction settings from the source. The source's DefaultValue is
        /// used, not its current value.
        /// </summary>
        public ReferenceMaterialValue(ReferenceMaterialValue wavelengthInfo) : this(wavelengthInfo.PropertyName, wavelengthInfo.XmlAttributeName, wavelengthInfo.DefaultValue,
            wavelengthInfo.MaxDecimals)
        {

        }
        #endregion
    }
}
