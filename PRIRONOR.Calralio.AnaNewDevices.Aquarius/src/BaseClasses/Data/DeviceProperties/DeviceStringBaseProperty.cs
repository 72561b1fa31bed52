namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Device string based property.  Normally use the <see cref="DeviceStringProperty"/> instead of this class, unless you requrie  setting
    /// the member  <see cref="DeviceBaseProperty.IsReadOnly"/> in the constructor.
    /// </summary>
    public abstract class DeviceStringBaseProperty : DeviceBaseProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStringBaseProperty" /> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        public DeviceStringBaseProperty(string propertyNameKey)
            : base(propertyNameKey, "0", "0", typeof(string))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStringBaseProperty" /> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        /// <param name="defaultValue">Default value.</param>
        public DeviceStringBaseProperty(string propertyNameKey, string defaultValue)
            : base(propertyNameKey, defaultValue, "0", typeof(string))
        {
        }
    }
}
