/*
 * Narrows the Tigris maintenance workflow so the minimum weigh data chapter appears only when the
 * balance reports a terminal. The terminal check runs in the state initialization hook and stores
 * its answer in _hasTerminal. The four chapter insert and open overrides then call their base
 * versions only when that flag is true, and otherwise do nothing.
 */
using System;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Workflow
{
    /// <summary>
    ///     Tigris workflow for Maintenance which loads minimum weigh data only for balances with terminal.
    /// </summary>
    public class MaintenanceExecutable : TigrisBalances.Workflow.MaintenanceExecutable
    {
        /// <summary>
        /// Defaults to false, so every gated override skips its base work until the terminal query
        /// completes with true.
        /// </summary>
        private bool _hasTerminal;

        public MaintenanceExecutable(
            IRecordService recordService,
            IActivityFactory activityFactory,
            ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
            IAsFoundTestWorkflow asFoundTestWorkflow,
            IAsLeftTestWorkflow asLeftTestWorkflow,
            IServiceDataWorkflow serviceDataWorkflow,
            ICore core,
            IDsmService dsmService,
            IMediaManager mediaManager,
            IBalance balance) : base(recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow,
            asLeftTestWorkflow, serviceDataWorkflow, core, dsmService, mediaManager, balance, false)
        {

        }

        /// <summary>
        /// Because the method is async void, the caller continues once the await yields, and
        /// _hasTerminal is set only when HasTerminal completes.
        /// </summary>
        protected override async void InitializeLoadMinWeighDataState()
        {
            _hasTerminal = await ((Balance)Balance).HasTerminal(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Without a terminal, nothing is inserted at index and item is ignored.
        /// </summary>
        protected override void InsertLoadMinWeighDataUpcomingChapter(int index, string item)
        {
            if (_hasTerminal)
            {
                base.InsertLoadMinWeighDataUpcomingChapter(index, item);
            }
        }

        /// <summary>
        /// Chapter opening by index is skipped when no terminal was found.
        /// </summary>
        protected override void SetChaptersIsOpenByIndex()
        {
            if (_hasTerminal)
            {
                base.SetChaptersIsOpenByIndex();
            }
        }

        /// <summary>
        /// This uses the same gate as the upcoming-chapter insert, so the chapter and its upcoming
        /// entry are added together or not at all.
        /// </summary>
        protected override void InsertLoadMinWeighDataChapter()
        {
            if (_hasTerminal)
            {
                base.InsertLoadMinWeighDataChapter();
            }
        }

        /// <summary>
        /// Chapter opening by name is skipped too when no terminal was found.
        /// </summary>
        protected override void SetChaptersIsOpenByName()
        {
            if (_hasTerminal)
            {
                base.SetChaptersIsOpenByName();
            }
        }
    }
}
