/*
 * Supplies the dDrive wording for the three texts the shared counter view model asks for: the
 * not-in-DSM, different-customer-id and no-module cases. Each text is read from AquariusText.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SetCounters
{
  public class SetCountersActivityViewModel : ModuleCountersBaseActivityViewModel
  {
    protected override string NotInDsmInstruction
    {
      get
      {
        return AquariusText.ConnectedDDriveDoesNotExistInDsm;
      }
    }

    protected override string HasDifferentCustomerIdInstruction
    {
      get
      {
        return AquariusText.ConnectedDDriveHasDifferentCustomerId;
      }
    }

    protected override string NoModuleInstruction
    {
      get
      {
        return AquariusText.NoDDriveDetectedDataActivity;
      }
    }

    /// <summary>
    /// The constructor takes the concrete dDrive SetCountersActivity, so this view model can pair
    /// only with that activity.
    /// </summary>
    public SetCountersActivityViewModel(SetCountersActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
      : base(activity, mediaManager, eventNotifier)
    {
    }
  }
}
