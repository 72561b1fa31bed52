/*
 * Supplies the dPump wording for the shared module counters view model. The three overridden texts
 * cover a module missing from DSM, a module with a different customer ID, and no dPump detected.
 * The constructor forwards everything to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters
{
  public class SetCountersActivityViewModel : ModuleCountersBaseActivityViewModel
  {
    protected override string NotInDsmInstruction => AquariusText.ConnectedDPumpDoesNotExistInDsm;

    protected override string HasDifferentCustomerIdInstruction =>
      AquariusText.ConnectedDPumpHasDifferentCustomerId;

    protected override string NoModuleInstruction => AquariusText.NoDPumpDetected;

    public SetCountersActivityViewModel(SetCountersActivity activity, IMediaManager mediaManager,
      IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
    {
    }
  }
}
