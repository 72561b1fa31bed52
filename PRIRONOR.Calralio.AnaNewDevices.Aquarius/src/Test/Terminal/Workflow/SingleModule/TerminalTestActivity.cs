/*
 * Single-module terminal test activity that reads the terminal's serial number from the device,
 * not from the DSM device context. GetInitializedChecklist fills the ModuleData backing field
 * first and only then lets the base build the checklist.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal.Workflow.SingleModule
{
    public class TerminalTestActivity : TerminalTestBaseActivity
    {
        #region Properties

        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// ModuleData is null until GetInitializedChecklist has run, because the backing field is
        /// assigned only there.
        /// </summary>
        protected override ModuleData ModuleData => _moduleData;

        private ModuleData _moduleData;

        #endregion


        public TerminalTestActivity(IFunctionalTestsTerminalList checklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base (checklist, core, deviceCommunication, recordService)
        {
            _deviceCommunication = deviceCommunication;
        }

        protected override async Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            // The property value is cast to string, so a non-string result throws
            // InvalidCastException. The cancellation token is passed to the device read.
            var moduleSerialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.TerminalSnrPropertyAddress);
            _moduleData = new ModuleData("", moduleSerialNumber, CommonBaseClasses.Data.ModuleType.Terminal, 1, false, "");
            return await base.GetInitializedChecklist(cancellationToken);
        }
    }
}
