/*
 * Gathers the data for a main-device data export. Initialize expands each configured property list
 * into one list per connected module of that list's type. GetData then reads the instrument info,
 * the last and next service dates, the system overview and the current value of every collected
 * property from the connected device. Initialize must run before GetData, because GetData only
 * refreshes lists that Initialize added. The adjustment and counter views are filtered by name
 * prefix from those same lists and are recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport.Data
{
  public class DataExportData : IDataExportData, IUniqueExtension
  {
    private readonly ISystemOverview _systemOverview;
    private readonly IDataExportProperties _dataExportProperties;
    private readonly IConnectedModuleManager _moduleManager;
    private readonly IDeviceCommunication _deviceCommunication;
    private readonly ICore _core;

    public IInstrumentInfo InstrumentInfo { get; private set; }

    public DateTime LastServiceDate { get; private set; }

    public DateTime NextServiceDate { get; private set; }

    public IAquariusDevices AquariusDevices => _systemOverview.AquariusDevices;

    public IReadOnlyList<IDevicePropertiesList> PropertiesToExport => _propertiesToExport;

    /// <summary>
    /// Depends on the names built in InitializeDevicePropertiesList, where each list keeps its
    /// source list's name as a prefix. A list lands here only when that source name starts with
    /// AdjustmentsTitle.
    /// </summary>
    public IReadOnlyList<IDevicePropertiesList> AdjustmentData =>
      PropertiesToExport.Where(x => x.Name.StartsWith(AquariusText.AdjustmentsTitle)).ToList();

    /// <summary>
    /// Gives one entry per module type, even when several modules of that type have adjustment
    /// lists.
    /// </summary>
    public IReadOnlyList<ModuleType> AdjustmentDataModuleTypes =>
      AdjustmentData.Select(x => x.ModuleData.ModuleType).Distinct().ToList();

    public IReadOnlyList<IDevicePropertiesList> CountersData =>
      PropertiesToExport.Where(x => x.Name.StartsWith(AquariusText.CountersTitle)).ToList();

    /// <summary>
    /// Backing list for PropertiesToExport. It is only appended to, so the views above see every
    /// addition.
    /// </summary>
    private List<IDevicePropertiesList> _propertiesToExport { get; } =
      new List<IDevicePropertiesList>();

    public DataExportData(ISystemOverview systemOverview, IDataExportProperties dataExportProperties,
      IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication, ICore core)
    {
      if (systemOverview == null)
        throw new ArgumentNullException(nameof(systemOverview));
      if (dataExportProperties == null)
        throw new ArgumentNullException(nameof(dataExportProperties));
      if (moduleManager == null)
        throw new ArgumentNullException(nameof(moduleManager));
      if (deviceCommunication == null)
        throw new ArgumentNullException(nameof(deviceCommunication));
      if (core == null)
        throw new ArgumentNullException(nameof(core));

      _systemOverview = systemOverview;
      _dataExportProperties = dataExportProperties;
      _moduleManager = moduleManager;
      _deviceCommunication = deviceCommunication;
      _core = core;
    }

    /// <summary>
    /// The module manager is initialized first because InitializeDevicePropertiesList asks it for
    /// the modules of each type. Each call appends a full new set of lists, so calling this twice
    /// leaves every list in twice.
    /// </summary>
    public async Task Initialize(CancellationToken cancellationToken)
    {
      await _moduleManager.Initialize(cancellationToken);
      await InitializeProperties(cancellationToken);
    }

    public async Task GetData(CancellationToken cancellationToken)
    {
      if (_core.CoreState != CoreState.Connected)
        throw new ConnectionRequiredException();

      InstrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);

      // The result is unboxed to DateTime. Any other type raises InvalidCastException and null
      // raises NullReferenceException, and in either case the date keeps its earlier value.
      LastServiceDate =
        (DateTime) await _deviceCommunication.GetProperty(cancellationToken,
          AquariusConstants.LastServiceDatePropertyAddress);

      NextServiceDate =
        (DateTime) await _deviceCommunication.GetProperty(cancellationToken,
          AquariusConstants.NextServiceDatePropertyAddress);

      // AquariusDevices reads straight from the system overview, so after this line it reflects
      // the current call.
      await _systemOverview.Initialize(cancellationToken);
      await UpdatePropertyValues(cancellationToken);
    }

    private async Task InitializeProperties(CancellationToken cancellationToken)
    {
      foreach (IDevicePropertiesList pl in _dataExportProperties.DeviceProperties)
      {
        List<IDevicePropertiesList> data = await InitializeDevicePropertiesList(pl, cancellationToken);
        _propertiesToExport.AddRange(data);
      }
    }

    /// <summary>
    /// Builds one list per module of the source list's module type, each carrying that module's
    /// data and a running index that starts at 1. For example, modules A1 and B2 under a source
    /// list named Counters give "Counters A1" with index 1 and "Counters B2" with index 2. With no
    /// modules the result is empty.
    /// </summary>
    private async Task<List<IDevicePropertiesList>> InitializeDevicePropertiesList(
      IDevicePropertiesList propertiesList, CancellationToken cancellationToken)
    {
      var propertiesToModify =
        new List<IDevicePropertiesList>();
      // Get Data Module Names and Serial Numbers
      ICollection<IModuleData> moduleCollection =
        await _moduleManager.GetModuleNamesAndSerialNumbersAsync(propertiesList.ModuleData.ModuleType,
          cancellationToken);
      var index = 1;
      foreach (IModuleData md in moduleCollection)
      {
        // Create Module Properties List
        var moduleProperties = new DevicePropertiesList(propertiesList.List, index++, md)
        {
          Name = $"{propertiesList.Name} {md.SerialNumber}"
        };

        propertiesToModify.Add(moduleProperties);
      }

      return propertiesToModify;
    }

    private async Task UpdatePropertyValues(CancellationToken cancellationToken)
    {
      if (_core.CoreState != CoreState.Connected)
        throw new ConnectionRequiredException();

      // Each property is read from its own address and then Reset. Any exception from the read or
      // the update is swallowed, so a failing property keeps its previous value, is not Reset, and
      // the loop moves on to the next one. A cancellation raised inside the loop is caught the
      // same way and does not end the method.
      foreach (var devicePropertiesBaseList in PropertiesToExport)
      foreach (SingleStringBaseDeviceProperty property in devicePropertiesBaseList.List)
        try
        {
          property.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken,
            property.PropertyAddress));
          property.Reset();
        }
        catch
        {
          // ignored
        }
    }
  }
}
