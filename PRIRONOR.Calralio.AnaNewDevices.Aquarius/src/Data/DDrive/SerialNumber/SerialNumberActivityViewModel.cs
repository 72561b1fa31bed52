/*
 * Supplies the dDrive wording for the four texts the shared serial number view model asks for: the
 * general instruction, plus the not-in-DSM, different-customer-id and no-module cases. All four
 * come from AquariusText. The no-module text is the data-activity variant, the same one the dDrive
 * counter view model returns.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SerialNumber
{
  public class SerialNumberActivityViewModel : ModuleSerialNumberBaseActivityViewModel
  {
    protected override string InstructionText
    {
      get
      {
        return AquariusText.SerialNumberInstruction;
      }
    }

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

    public SerialNumberActivityViewModel(SerialNumberActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
      : base(activity, mediaManager, eventNotifier)
    {
    }
  }
}
