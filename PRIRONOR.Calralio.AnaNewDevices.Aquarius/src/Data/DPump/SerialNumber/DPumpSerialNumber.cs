/*
 * Describes the dPump serial number as a single device property list. The list holds one
 * serial-number property, which is read from the address that
 * AquariusConstants.GetDPumpSerialNumberPropertyAddress supplies.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SerialNumber
{
  public class DPumpSerialNumber : IDPumpSerialNumber, IDeviceProperties, IUniqueExtension
  {
    /// <summary>
    /// The getter is expression-bodied, so every read builds new list and property objects. A value
    /// stored on one returned instance is not seen through the next read.
    /// </summary>
    public List<IDevicePropertiesList> DeviceProperties =>
      new List<IDevicePropertiesList>()
      {
        new DevicePropertiesList(new List<SingleStringBaseDeviceProperty>
        {
          new SingleStringDeviceProperty(new SerialNumberProperty("Aquarius:SerialNumber"), "",
            AquariusConstants.GetDPumpSerialNumberPropertyAddress, 1)
        }, 1, null)
      };
  }
}
