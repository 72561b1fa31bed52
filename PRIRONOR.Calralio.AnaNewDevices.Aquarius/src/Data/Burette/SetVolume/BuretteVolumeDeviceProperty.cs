/*
 * Presents the burette volume as a choice among three BuretteVolume values, while reporting int as
 * its property type. Text input is mapped to an enum through its display name. When the text
 * cannot be matched, the value falls back to None. CheckEnumValue then rejects None with a
 * localized ArgumentException, so an unset choice cannot pass validation.
 */
using System;
using System.Collections.ObjectModel;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
  public class BuretteVolumeDeviceProperty : DeviceEnumBaseProperty
  {
    public override Type PropertyType
    {
      get
      {
        return typeof(int);
      }
    }

    public override ObservableCollection<Enum> EnumList
    {
      get 
      {
        return _buretteVolumeList;
      }
    }

    /// <summary>
    /// Builds a new collection on each read, so callers never share one instance of the choice
    /// list.
    /// </summary>
    private ObservableCollection<Enum> _buretteVolumeList
    {
      get
      {
        return new ObservableCollection<Enum>
        {
          BuretteVolume.TwoML,
          BuretteVolume.FiveML,
          BuretteVolume.TenML
        };
      }
    }

    public BuretteVolumeDeviceProperty(string propertyName, BuretteVolume defaultValue)
      :base(propertyName, defaultValue)
    {
    }

    public override void UpdateNewSelectedValue(string stringValue)
    {
      try
      {
        // None is the fallback. An empty or unknown string leaves None in place instead of
        // throwing, and the later check in CheckEnumValue reports it.
        BuretteVolume selectedItem = BuretteVolume.None;
        try // Don't throw exception is string is empty
        {
          selectedItem = GetEnumFromDisplayName<BuretteVolume>(stringValue);
        }
        catch
        {
        }
        NewSelectedValue = selectedItem;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Only CurrentValue is set here; the default keeps the value given to the constructor.
    /// </summary>
    public override void UpdateCurrentAndDefaultValue(string value)
    {
      CurrentValue = value;
    }

    protected override void CheckEnumValue(Enum value)
    {
      // If None is selected throw an exception
      if((BuretteVolume)value == BuretteVolume.None)
      {
        throw new ArgumentException(AquariusText.SelectVolume);
      }
    }
  }
}
