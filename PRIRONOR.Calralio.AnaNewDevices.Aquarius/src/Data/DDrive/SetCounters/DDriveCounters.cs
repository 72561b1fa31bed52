/*
 * Describes the six dDrive counters as one group of editable device properties. Each entry pairs a
 * CounterIntProperty keyed by a text id with an empty starting string and an address source from
 * AquariusConstants.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SetCounters
{
  public class DDriveCounters : IDDriveCounters
  {
    /// <summary>
    /// The entries appear in the order written here, from piston stroke count to high-temperature
    /// stroke count.
    /// </summary>
    public List<IDevicePropertiesList> DeviceProperties
    {
      get
      {
        // A new list is built on every read, so edits to one returned set are not seen by the next
        // caller. The outer list always holds exactly one DevicePropertiesList.
        return new List<IDevicePropertiesList>()
        {
          new DevicePropertiesList(
            new List<SingleStringBaseDeviceProperty>()
            {
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDrivePistonStrokeCount"), "",
                AquariusConstants.GetDDrivePistonStrokeCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDrivePistonBlockedCount"), "",
                AquariusConstants.GetDDrivePistonBlockedCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDrivePistonMotorCount"), "",
                AquariusConstants.GetDDrivePistonMotorCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDriveValveMoveCount"), "",
                AquariusConstants.GetDDriveValveMoveCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDriveValveBlockedCount"), "",
                AquariusConstants.GetDDriveValveBlockedCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DDrivePistonStrokeHighTempCount"), "",
                AquariusConstants.GetDDrivePistonStrokeHighTempCounterPropertyAddress)
        })
        };
      }
    }
  }
}
