namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Device string based property.
    /// </summary>
    public class DeviceStringProperty : DeviceStringBaseProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStringProperty" /> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        public DeviceStringProperty(string propertyNameKey)
            : base(propertyNameKey)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStringProperty" /> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        /// <param name="defaultValue">Default value.</param>
        public DeviceStringProperty(string propertyNameKey, string defaultValue)
            : base(propertyNameKey, defaultValue)
        {
        }
    }
}
