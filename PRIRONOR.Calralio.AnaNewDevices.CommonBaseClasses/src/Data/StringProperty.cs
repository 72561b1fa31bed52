namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Concrete Class of the AbstractDataProperty.
    /// </summary>
    public class StringProperty : StringBaseProperty
    {
        /// <summary>
        /// Creates a new Instance of the DevicePropertyString.
        /// </summary>
        /// <param name="propertyName">Status Name of the Property</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="currentValue">The current value.</param>
        public StringProperty(string propertyName, string defaultValue = "", string currentValue = "") : base(propertyName, defaultValue, currentValue)
        {
        }
    }
}
