using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Localization;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Base class for the Aquarius device properties.
    /// </summary>
    public abstract class DeviceBaseProperty : StringBaseProperty
    {
        /// <summary>
        /// Gets the expected property type.
        /// </summary>
        public virtual Type PropertyType { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public bool IsReadOnly { get; }

        /// <summary>
        /// Property key identifier, use for exporting/importing when string might be locale dependent.
        /// </summary>
        public string PropertyNameKey { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBaseProperty"/> class.
        /// </summary>
        /// <param name="propertyNameKey">Name of the property as found in the tables.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="currentValue">Current value.</param>
        /// <param name="propertyType">Expected property type.</param>
        /// <param name="isReadOnly"> If all user interface controls will be shielded.  Determined by Version, Restriction, and Licensing. </param>
        public DeviceBaseProperty(string propertyNameKey, string defaultValue, string currentValue, Type propertyType, bool isReadOnly = false)
            : base(LocalizationManager.Translate(propertyNameKey), defaultValue, currentValue)
        {
            // The display name is translated once at construction; PropertyNameKey keeps the
            // untranslated key so that export and import do not depend on the locale.
            PropertyType = propertyType;
            PropertyNameKey = propertyNameKey;
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Updates the current and default value.
        /// </summary>
        /// <param name="value">The value.</param>
        public virtual void UpdateCurrentAndDefaultValue(string value)
        {
            // CurrentValue, NewValue and the default all end up equal, so the property shows no
            // pending change after this call.
            CurrentValue = value;
            NewValue = value;
            SetDefaultValue(value);
        }
    }
}
