/*
 * Concrete form of the abstract SingleEnumBaseDeviceProperty. Its constructor hands every argument
 * unchanged to that base, and it adds no members, so all behavior comes from the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public class SingleEnumDeviceProperty : SingleEnumBaseDeviceProperty
    {
        public SingleEnumDeviceProperty(DeviceEnumBaseProperty property,
                                   string propertyAddress, GetModulePropertyAddressMethod propertyAddressMethod = null,
                                   int moduleNumber = 1)
            : base(property, propertyAddress, propertyAddressMethod, moduleNumber)
        {
        }
    }
}
