/*
 * Describes the dDrive serial number as one editable device property. A SerialNumberProperty keyed
 * by a text id is paired with an empty starting string and an address source from
 * AquariusConstants, and placed in a single-entry list. The getter builds new objects on every
 * read.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SerialNumber
{
  public class DDriveSerialNumber : IDDriveSerialNumber
  {
    public List<IDevicePropertiesList> DeviceProperties
    {
      get
      {
        return new List<IDevicePropertiesList>()
        {
          new DevicePropertiesList(
            new List<SingleStringBaseDeviceProperty>() 
            { 
              new SingleStringDeviceProperty(new SerialNumberProperty("Aquarius:SerialNumber"), "", AquariusConstants.GetDDriveSerialNumberPropertyAddress)
            }
          )
        };
      }
    }
  }
}
