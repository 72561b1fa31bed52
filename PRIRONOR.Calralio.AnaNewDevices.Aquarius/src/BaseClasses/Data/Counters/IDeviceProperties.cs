/*
 * Exposes a mutable List of device property lists for counters.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    public interface IDeviceProperties : IUniqueExtension
    {
        List<IDevicePropertiesList> DeviceProperties { get; }
    }
}
