using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SerialNumber
  {
    /// <summary>
    /// View Model class for getting and setting the Main Device serial number for the activity
    /// </summary>
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
      /// <summary>
      /// All behavior comes from the base view model; this class only ties it to the main device
      /// activity.
      /// </summary>
      public SerialNumberActivityViewModel(SerialNumberActivity activity)
        : base(activity)
      {
      }
    }
  }

  #endregion
}
