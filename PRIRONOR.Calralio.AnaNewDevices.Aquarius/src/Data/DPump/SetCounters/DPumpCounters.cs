/*
 * Lists the dPump counters as one device property list of six integer counter properties, each
 * tied to its address from AquariusConstants. The six are the pump and drain counts, the pump and
 * drain times, and the pump and drain maximum times. SetCountersActivity takes an IDPumpCounters,
 * the interface this class implements, so these definitions reach the shared counters workflow
 * through that parameter.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters
{
  public class DPumpCounters : IDPumpCounters, IDeviceProperties, IUniqueExtension
  {
    /// <summary>
    /// Like the serial number list, this is rebuilt on every read, so each caller gets its own
    /// property objects. The six entries appear in the order written here.
    /// </summary>
    public List<IDevicePropertiesList> DeviceProperties =>
      new List<IDevicePropertiesList>
      {
        new DevicePropertiesList(new List<SingleStringBaseDeviceProperty>
        {
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpPump"), "",
            AquariusConstants.GetDPumpPumpCounter, 1),
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpDrain"), "",
            AquariusConstants.GetDPumpDrainCounter, 1),
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpPumpTime"), "",
            AquariusConstants.GetDPumpPumpTime, 1),
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpDrainTime"), "",
            AquariusConstants.GetDPumpDrainTime, 1),
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpPumpMaxTime"), "",
            AquariusConstants.GetDPumpPumpMaxTime, 1),
          new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:DPumpDrainMaxTime"), "",
            AquariusConstants.GetDPumpDrainMaxTime, 1)
        }, 1, null)
      };
  }
}
