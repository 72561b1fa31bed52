using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Resources;

namespace PRIRONOR.Calralio.Localization
{
    /// <summary>
    /// Makes the translatable key of an enum value from its Display attribute: "Name:Resource"
    /// when the attribute's resource type is registered with the LocalizationManager under Name.
    /// </summary>
    public static class EnumToTranslatableKey
    {
        /// <summary>
        /// Without a registered resource type the value's display text is returned, and without a
        /// Display attribute its name; a null value gives null.
        /// </summary>
        public static string GetKey(this Enum value)
        {
            if (value == null)
            {
                return null;
            }

            FieldInfo field = value.GetType().GetField(value.ToString());
            DisplayAttribute display = field?.GetCustomAttribute<DisplayAttribute>();
            if (display == null || display.Name == null)
            {
                return value.ToString();
            }

            if (display.ResourceType == null)
            {
                return display.Name;
            }

            var resourceManager = display.ResourceType
                .GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?
                .GetValue(null) as ResourceManager;
            string registeredName = resourceManager == null ? null : LocalizationManager.GetRegisteredName(resourceManager);
            if (registeredName != null)
            {
                return registeredName + ":" + display.Name;
            }

            try
            {
                return display.GetName();
            }
            catch (InvalidOperationException)
            {
                // The resource type offers no public text of that name.
                return display.Name;
            }
        }
    }
}
