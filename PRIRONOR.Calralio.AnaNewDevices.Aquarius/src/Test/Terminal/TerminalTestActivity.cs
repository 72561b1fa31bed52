/*
 * Terminal test activity that describes the module under test by the connected DSM device's serial
 * number, which is read once at construction.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal
{
    public class TerminalTestActivity : TerminalTestBaseActivity
    {
        #region Properties

        protected override ModuleData ModuleData { get; }

        #endregion


        public TerminalTestActivity(IFunctionalTestsTerminalList checklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base (checklist, core, deviceCommunication, recordService)
        {
            // The get-only ModuleData can be assigned only here, so core.Context.DsmDevice must
            // already be available when the activity is built. The module type is Terminal, with
            // empty strings in the first and last positions.
            ModuleData = new ModuleData("", core.Context.DsmDevice.SerialNumber, CommonBaseClasses.Data.ModuleType.Terminal, 1, false, "");
        }
    }
}
