/*
 * Base activity for DPump module checklist tests, built on the Aquarius module checklist activity,
 * which fixes its name, module type and report section ID. It also provides Disconnect, which the
 * view model's DisconnectCommand calls to end device communication.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Properties;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;
using balanceText = PRIRONOR.Calralio.Balance.Properties.Text;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DPump
{
    public abstract class DPumpTestBaseActivity : AquariusModuleChecklistBaseActivity
    {
        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        public override string Name
        {
            get { return Text.DPumpTitle; }
        }

        public override ModuleType ModuleType
        {
            get { return ModuleType.dPump; }
        }

        protected override string SectionId
        {
            get { return @"DPumpTest"; }
        }

        protected override string SectionTitle
        {
            get { return ""; }
        }

        /// <summary>
        /// Passes every dependency straight to the module checklist base; the checklist source must
        /// be a DPump functional test list.
        /// </summary>
        public DPumpTestBaseActivity(IFunctionalTestDPumpList checklist, ICore core, IDeviceCommunication deviceCommunication, IAquariusBaseModuleManager moduleManager, IRecordService recordService, IArmService armService) : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }

        /// <summary>
        /// Disconnects only while the core reports Busy; in any other state nothing is sent. Any
        /// exception inside the try, including from the state check, is swallowed, so callers never
        /// see a failure and cannot tell whether the disconnect succeeded.
        /// </summary>
        public async Task Disconnect()
        {
            try
            {
                if (Core.CoreState == CoreState.Busy)
                {
                    // Uses the activity's cancellation token, so cancelling through that source
                    // also cancels the disconnect.
                    await DeviceCommunication.DisconnectAsync(CancellationTokenSource.Token);
                }
            }
            catch
            {
                //do nothing
            }
        }

    }
}
