/*
 * Describes the four burette counters as one group of editable device properties. Each entry pairs
 * a CounterIntProperty keyed by a text id with an empty starting string and an address source from
 * AquariusConstants. The getter builds new objects on every read, so changes made to one returned
 * list are not seen by the next caller.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetCounters
{
  public class BuretteCounters : IBuretteCounters
  {
    public List<IDevicePropertiesList> DeviceProperties
    {
      get
      {
        // The outer list always holds a single DevicePropertiesList, and all four counters sit
        // inside it.
        return new List<IDevicePropertiesList>()
        {
          new DevicePropertiesList(
            new List<SingleStringBaseDeviceProperty>() 
            { 
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:BuretteValveMoveCount"), "",
                AquariusConstants.GetBuretteValveMoveCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:BuretteValveBlockedCount"), "",
                AquariusConstants.GetBuretteValveBlockedCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:BurettePistonStrokeCount"), "",
                AquariusConstants.GetBurettePistonStrokeCounterPropertyAddress),
              new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:BurettePistonBlockedCount"), "",
                AquariusConstants.GetBurettePistonBlockedCounterPropertyAddress)
            }
          )
        };
      }
    }
  }
}
