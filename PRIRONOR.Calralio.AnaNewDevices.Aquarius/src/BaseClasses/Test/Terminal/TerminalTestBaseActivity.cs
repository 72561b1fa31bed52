/*
 * Base activity for the checklist-only Aquarius terminal test. It turns each item list of the
 * terminal checklist into a numbered single-module checklist and can close the device connection.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.ChecklistOnly;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal
{
    public abstract class TerminalTestBaseActivity : ChecklistOnlyTestBaseActivity
    {
        private readonly IMultipleBaseChecklist _checklistItems;

        public override string Name => AquariusText.TerminalTitle;

        protected override AquariusTest TestType => AquariusTest.Terminal;

        protected override string SectionId => "TerminalTest";

        protected override string SectionTitle => "";

        public TerminalTestBaseActivity(IFunctionalTestsTerminalList checklist, ICore core,
            IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(checklist, core, deviceCommunication, recordService)
        {
            _checklistItems = checklist;
        }

        /// <summary>
        /// Creates one checklist per item list, numbered from "1" in the order the lists are read,
        /// so three lists get the ids "1", "2" and "3". All of them share the activity's ModuleData
        /// and the "VisualChecksAndCleaning" id, and each has the last flag set to true.
        /// </summary>
        protected override Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var singleModuleChecklistList = new List<ISingleBaseChecklist>();

            int counter = 1;

            foreach (var checklistItemList in _checklistItems.ChecklistList)
            {
                singleModuleChecklistList.Add(new SingleModuleChecklist(
                        $"{counter++}",
                        checklistItemList,
                        ModuleData,
                        "VisualChecksAndCleaning",
                        "",
                        "",
                        "",
                        true));
            }

            // Nothing is awaited here, so the finished list is returned in a completed task.
            return Task.FromResult(singleModuleChecklistList);
        }

        /// <summary>
        /// Disconnects only while the core reports a connected state, using the activity's
        /// cancellation token. Any exception from the call is swallowed, so the returned task never
        /// faults.
        /// </summary>
        public async Task Disconnect()
        {
            try
            {
                if (Core.CoreState == CoreState.Connected)
                {
                    await DeviceCommunication.DisconnectAsync(CancellationTokenSource.Token);
                }
            }
            catch
            {

            }
        }
    }
}
