/*
 * Concrete form of SingleStringBaseDeviceProperty that adds nothing. It forwards the property, its
 * address, an optional address method and a module number that defaults to 1.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public class SingleStringDeviceProperty : SingleStringBaseDeviceProperty
    {
        public SingleStringDeviceProperty(DeviceBaseProperty property,
            string propertyAddress,
            GetModulePropertyAddressMethod propertyAddressMethod = null,
            int moduleNumber = 1)
            : base(property, propertyAddress, propertyAddressMethod, moduleNumber)
        {
        }
    }
}
