/*
 * View model for setting the main device counters, passing the activity and event notifier
 * straight to the shared base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SetCounters
  {
    /// <summary>
    /// Class to set Counters values view model
    /// </summary>
    public class SetCountersActivityViewModel : SetCountersBaseActivityViewModel
    {
      /// <summary>
      /// Both instruction texts are empty strings here, so the base view model receives no text for
      /// either case.
      /// </summary>
      protected override string NotInDsmInstruction
      {
        get { return string.Empty; }
      }

      protected override string HasDifferentCustomerIdInstruction
      {
        get { return string.Empty; }
      }

      public SetCountersActivityViewModel(SetCountersActivity activity, IEventNotifier eventNotifier)
        : base(activity, eventNotifier)
      {
      }
    }
  }

  #endregion
}
