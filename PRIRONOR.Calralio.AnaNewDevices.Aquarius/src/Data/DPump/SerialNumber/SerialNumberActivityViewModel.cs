/*
 * Adapts the shared module serial number view model to the dPump. The four overridden properties
 * give the base class the dPump-specific instruction texts. The constructor passes the serial
 * number activity, media manager and event notifier straight to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SerialNumber
{
  public class SerialNumberActivityViewModel : ModuleSerialNumberBaseActivityViewModel
  {
    protected override string InstructionText => AquariusText.SerialNumberInstruction;

    protected override string NotInDsmInstruction => AquariusText.ConnectedDPumpDoesNotExistInDsm;

    protected override string HasDifferentCustomerIdInstruction =>
      AquariusText.ConnectedDPumpHasDifferentCustomerId;

    protected override string NoModuleInstruction => AquariusText.NoDPumpDetected;

    public SerialNumberActivityViewModel(SerialNumberActivity activity, IMediaManager mediaManager,
      IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
    {
    }
  }
}
