/*
 * Declares an extension contract that exposes device properties grouped into property lists.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
  /// <summary>
  /// Defines a device property list.
  /// </summary>
  public interface IDevicePropertyList: IUniqueExtension
  {
    /// <summary>
    /// Get-only, but the returned List itself stays mutable for any caller.
    /// </summary>
    List<DevicePropertiesList> DeviceProperties { get; }
  }
}
