/*
 * Reads counter values from the connected DDrive, burette and DPump modules and turns them into
 * label/value pairs with a header for each group. The three property lists come in through the
 * constructor; Initialize then refreshes each module in turn through the one IDeviceCommunication
 * and rebuilds that module's counter list. The public counter lists and headers stay null until
 * Initialize has run. A property that fails to read is skipped, and its display value is whatever
 * CurrentValue it already held. Only the first properties list of each module feeds the display,
 * read by fixed position.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
  public class StatusAndStatistics
  {
    /// <summary>
    /// Only deviceCommunication is checked for null; the three lists are stored as given.
    /// </summary>
    private readonly IDeviceCommunication _deviceCommunication;
    /// <summary>
    /// Each of the three counter lists pairs a localization key with the raw CurrentValue string
    /// and is replaced on every Initialize call.
    /// </summary>
    public List<Tuple<string, string>> DDriveCounters;
    public List<Tuple<string, string>> BuretteCounters;
    public List<Tuple<string, string>> DPumpCounters;
    private readonly List<IDevicePropertiesList> _dDriveProperties;
    private readonly List<IDevicePropertiesList> _buretteProperties;
    private readonly List<IDevicePropertiesList> _dPumpProperties;
    /// <summary>
    /// The headers hold localization keys, not translated text, and are set when Initialize runs.
    /// </summary>
    public string CountersdDriveHeader { get; set; }
    public string CountersBuretteHeader { get; set; }
    public string CountersdPumpHeader { get; set; }

    #region constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="StatusAndStatistics" /> class.
    /// </summary>
    public StatusAndStatistics(
      List<IDevicePropertiesList> dDrivePropertiesLists,
      List<IDevicePropertiesList> burettePropertyList,
      List<IDevicePropertiesList> dPumpPropertyList,
      IDeviceCommunication        deviceCommunication)
    {
      if (deviceCommunication == null)
      {
        throw new ArgumentNullException(nameof(deviceCommunication));
      }

      _deviceCommunication = deviceCommunication;

      // A null DDrive or burette list makes Initialize throw; only the DPump list handles null.
      _dDriveProperties  = dDrivePropertiesLists;
      _buretteProperties = burettePropertyList;
      _dPumpProperties   = dPumpPropertyList;
    }
    #endregion

    /// <summary>
    /// The modules are read one after another, and each await finishes before the next module
    /// starts. An exception from building the DDrive counters stops the burette and DPump reads.
    /// </summary>
    public async Task Initialize(CancellationToken cancellationToken)
    {
      await InitDDrive(cancellationToken);
      await InitBurette(cancellationToken);
      await InitDPump(cancellationToken);
    }

    private async Task InitDDrive(CancellationToken cancellationToken)
    {
      CountersdDriveHeader = "Aquarius:CountersDDrive";

      foreach (var propertiesList in _dDriveProperties)
      {
        foreach (var list in propertiesList.List)
        {
          try
          {
            // Each property is read by its address and written back into the same object, so the
            // tuples below pick up the new values.
            list.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken,
                                                                                     list.PropertyAddress));
          }
          catch
          {
            // The bare catch also catches cancellation, so a cancelled token makes every later
            // read fail and be skipped instead of ending the loop.
            continue;
          }
        }
      }

      // Only list 0 is displayed, at positions 0 to 5; fewer than six properties, or an empty
      // outer list, throws ArgumentOutOfRangeException. Later lists are still read from the device
      // but are not shown.
      DDriveCounters = new List<Tuple<string, string>>
                       {
                           new Tuple<string, string>("Aquarius:PistonStroke",
                                                     _dDriveProperties[0]
                                                       .List[0]
                                                       .CurrentValue),
                           new Tuple<string, string>("Aquarius:PistonBlocked",
                                                     _dDriveProperties[0]
                                                       .List[1]
                                                       .CurrentValue),
                           new Tuple<string, string>("Aquarius:PistonMotor",
                                                     _dDriveProperties[0]
                                                       .List[2]
                                                       .CurrentValue),
                           new Tuple<string, string>("Aquarius:ValveMove",
                                                     _dDriveProperties[0]
                                                       .List[3]
                                                       .CurrentValue),
                           new Tuple<string, string>("Aquarius:ValveBlocked",
                                                     _dDriveProperties[0]
                                                       .List[4]
                                                       .CurrentValue),
                           new Tuple<string, string>("Aquarius:PistonStrokeHighTemp",
                                                     _dDriveProperties[0]
                                                       .List[5]
                                                       .CurrentValue)
                       };
    }

    private async Task InitBurette(CancellationToken cancellationToken)
    {
      CountersBuretteHeader = "Aquarius:CountersBurette";

      foreach (var propertiesList in _buretteProperties)
      {
        foreach (var list in propertiesList.List)
        {
          try
          {
            list.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken,
                                                                                     list.PropertyAddress));
          }
          catch
          {
            continue;
          }
        }
      }

      // The burette list uses its own positions: valve counters at 0 and 1, piston counters at 2
      // and 3, the reverse of the DDrive order. It needs at least four properties.
      BuretteCounters = new List<Tuple<string, string>>
                        {
                            new Tuple<string, string>("Aquarius:ValveMove",
                                                      _buretteProperties[0]
                                                        .List[0]
                                                        .CurrentValue),
                            new Tuple<string, string>("Aquarius:ValveBlocked",
                                                      _buretteProperties[0]
                                                        .List[1]
                                                        .CurrentValue),
                            new Tuple<string, string>("Aquarius:PistonStroke",
                                                      _buretteProperties[0]
                                                        .List[2]
                                                        .CurrentValue),
                            new Tuple<string, string>("Aquarius:PistonBlocked",
                                                      _buretteProperties[0]
                                                        .List[3]
                                                        .CurrentValue)
                        };
    }

    private async Task InitDPump(CancellationToken cancellationToken)
    {
      CountersdPumpHeader = "Aquarius:CountersDPump";

      // A null DPump list skips all device reads but still yields six counter entries below.
      if (_dPumpProperties != null)
      {
        foreach (var propertiesList in _dPumpProperties)
        {
          foreach (var list in propertiesList.List)
          {
            try
            {
              list.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken,
                                                                                       list.PropertyAddress));
            }
            catch
            {
              continue;
            }
          }
        }
      }

      // The leading space separates the number from the unit, so "12" becomes "12" followed by a
      // space and the translated seconds abbreviation.
      string seconds = " " + LocalizationManager.Translate(Text.SecondsAbbreviation);

      // When _dPumpProperties is null, the ?. stops the whole chain and gives null. The two count
      // entries then hold null, and the four time entries hold only the seconds suffix, because
      // null concatenates as an empty string. A non-null but empty list still throws.
      DPumpCounters = new List<Tuple<string, string>>
                      {
                          new Tuple<string, string>("Aquarius:DPumpPump",
                                                    _dPumpProperties?[0]
                                                      .List[0]
                                                      .CurrentValue),
                          new Tuple<string, string>("Aquarius:DPumpDrain",
                                                    _dPumpProperties?[0]
                                                      .List[1]
                                                      .CurrentValue),
                          new Tuple<string, string>("Aquarius:DPumpPumpTime",
                                                    _dPumpProperties?[0]
                                                      .List[2]
                                                      .CurrentValue + seconds),
                          new Tuple<string, string>("Aquarius:DPumpDrainTime",
                                                    _dPumpProperties?[0]
                                                      .List[3]
                                                      .CurrentValue + seconds),
                          new Tuple<string, string>("Aquarius:DPumpPumpMaxTime",
                                                    _dPumpProperties?[0]
                                                      .List[4]
                                                      .CurrentValue + seconds),
                          new Tuple<string, string>("Aquarius:DPumpDrainMaxTime",
                                                    _dPumpProperties?[0]
                                                      .List[5]
                                                      .CurrentValue + seconds)
                      };
    }
  }
}
