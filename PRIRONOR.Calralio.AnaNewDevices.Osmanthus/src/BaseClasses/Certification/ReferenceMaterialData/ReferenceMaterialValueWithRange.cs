/*
 * A concrete reference-material value with a numeric range. Name, XML attribute, default, min,
 * max, decimal limit and visibility are all passed straight to the base class.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class ReferenceMaterialValueWithRange : ReferenceMaterialBaseValueWithRange
    {
        #region Constructors
        public ReferenceMaterialValueWithRange(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue, decimal maxValue,
            int maxDecimals, bool isVisible = true) : base(propertyName, xmlAttributeName, defaultValue, minValue, maxValue, maxDecimals, isVisible)
        {

        }

        /// <summary>
        /// Rebuilds from all seven of the source's settings, including IsVisible.
        /// </summary>
        public ReferenceMaterialValueWithRange(ReferenceMaterialValueWithRange wavelengthValue) : this(wavelengthValue.PropertyName, wavelengthValue.XmlAttributeName,
            wavelengthValue.DefaultValue, wavelengthValue.MinValue, wavelengthValue.MaxValue, wavelengthValue.MaxDecimals, wavelengthValue.IsVisible)
        {

        }
        #endregion
    }
}
