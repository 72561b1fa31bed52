using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SetCounters
  {
    /// <summary>
    /// Class to handle the Main device counters
    /// </summary>
    public class MainDeviceCounters : IMainDeviceCounters
    {
      #region Device Parameters
      /// <summary>
      /// List of all data properties based on the serial number of Main Device
      /// </summary>
      public List<IDevicePropertiesList> DeviceProperties
      {
        // A new list is built on every get, so callers never share or keep property instances
        // between reads.
        get
        {
          return new List<IDevicePropertiesList>
          {
            new DevicePropertiesList
              (
                // Child menus
                new List<SingleStringBaseDeviceProperty>
                {
                  // Magnetic stirrer rotation number
                  new SingleStringDeviceProperty
                  (
                    new CounterIntProperty("Aquarius:MagneticStirrerRotationNumber"),
                    AquariusConstants.MagneticStirrerRotationNumberPropertyAddress,
                    null,
                    1
                  ),

                  // Magnetic stirrer time in use
                  new SingleStringDeviceProperty
                  (
                    new CounterIntProperty("Aquarius:MagneticStirrerTimeInUse"),
                    AquariusConstants.MagneticStirrerUsageTimePropertyAddress,
                    null,
                    1
                  )
                },
                1,
                null
              )
          };
        }
      }

      #endregion
    }
  }
    #endregion
}
