/*
 * Gives the device-type activity its own string property type, passing name, default and current
 * value straight to StringBaseProperty.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    public class DeviceTypeProperty : StringBaseProperty
    {
        public DeviceTypeProperty(string propertyName, string defaultValue, string currentValue) : base(propertyName, defaultValue, currentValue)
        {

        }
    }
}
