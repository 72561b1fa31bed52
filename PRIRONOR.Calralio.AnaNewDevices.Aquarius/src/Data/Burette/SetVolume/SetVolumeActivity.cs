/*
 * Lets the user change the burette volume through the shared modify-module-data flow and logs the
 * change. After base initialization, a single property is renamed to the localized burette volume
 * label. With no properties at all, NoBuretteError is set and the state moves to Error.
 * CreateRecord looks up each property list's module in the ARM service under the current DSM
 * customer. Only when the device is found does it write a record holding a title and the current
 * and new volumes.
 */
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
  public class SetVolumeActivity : ModifyModuleDataBaseActivity
  {
    public override string ActivityNameTextId
    {
      get
      {
        return "Aquarius:SetBuretteVolumeTitle";
      }
    }

    /// <summary>
    /// Set only by OnInitializeAsync when there is nothing to modify; otherwise it stays false.
    /// </summary>
    public bool NoBuretteError
    {
      get;
      private set;
    }

    protected override ModuleType ModuleType
    {
      get
      {
        return ModuleType.Burette;
      }
    }

    /// <summary>
    /// Kept from the constructor because CreateRecord needs the customer context, the record writer
    /// and the ARM lookup after the base has received them.
    /// </summary>
    private ICore _core;
    private IRecordService _recordService;
    private IArmService _armService;

    public SetVolumeActivity(ISetVolumeProperties propertyList, 
      IConnectedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) 
      : base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
    {
      _core = core;
      _recordService = recordService;
      _armService = armService;
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
      await base.OnInitializeAsync(cancellationToken);
      // The rename applies only when exactly one property is present; with two or more, the names
      // stay as the base set them.
      if(PropertiesToModify.Count == 1)
      {
        PropertiesToModify[0].Name = AquariusText.BuretteVolume;
      }

      if(PropertiesToModify.Count == 0)
      {
        NoBuretteError = true;
        State = ModifyMultipleDataState.Error;
      }
    }

    /// <summary>
    /// Awaited by Execute, so any exception here is returned to the caller.
    /// </summary>
    protected override async Task CreateRecord()
    {
      // Entries that are not IDevicePropertiesList are skipped, because only that type exposes the
      // ModuleData serial number needed for the lookup.
      foreach (IDevicePropertiesBaseList list in PropertiesToModify)
      {
        IDevicePropertiesList devicePropertyList = list as IDevicePropertiesList;
        if (devicePropertyList != null)
        {
          string customerId = _core.Context.DsmDevice.DsmCustomer.Id;
          Device device = null;
          try
          {
            device =
              await _armService.GetDeviceAsync(customerId, devicePropertyList.ModuleData.SerialNumber);
          }
          catch
          {
            // If a module does not exist in customers on arm, we don't want to crash on activity start.
          }

          if (device != null)
          {
            // StartRecord, AppendPart and FinishRecord run in that order for each found device, so
            // two matching lists produce two separate records.
            _recordService.StartRecord(this.GetType().FullName);
            FormattedResult record = new FormattedResult();
            record.AppendTitle(new Title()
            {
              Key = ActivityNameTextId
            });

            // Each property adds a current/new pair; with the single volume property, the record
            // holds two parameters.
            foreach (var property in list.List)
            {
              record.AppendParameter(new TranslatableParameter()
              {
                Key = "Aquarius:CurrentBuretteVolumeML",
                Value = property.CurrentValue
              });

              record.AppendParameter(new TranslatableParameter()
              {
                Key = "Aquarius:NewBuretteVolumeML",
                Value = property.NewValue
              });
            }
            _recordService.AppendPart(record);
            _recordService.FinishRecord(device, null);
          }
        }
      }
    }
  }
}
