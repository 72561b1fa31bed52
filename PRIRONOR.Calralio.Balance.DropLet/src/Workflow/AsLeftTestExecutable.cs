/*
 * Runs the as-left test as an executable. Its dashboard activity also gets the media manager and
 * balance, and it adjusts next-item marking for a certificate item at the head of the list.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PRIRONOR.Calralio.Balance.Workflow;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class AsLeftTestExecutable : AsLeftTestBaseExecutable
    {
        private readonly IAsLeftTestBaseWorkflow _workflow;

        public AsLeftTestExecutable(IAsLeftTestWorkflow asLeftTestWorkflow, IRecordService recordService, IMediaManager mediaManager, IBalance balance) : base(asLeftTestWorkflow, recordService)
        {
            _workflow = asLeftTestWorkflow;

            DashBoard = new AsLeftTestActivity(this, mediaManager, balance);
        }

        protected override void UpdateIsNext()
        {
            base.UpdateIsNext();

            // After the base pass marks the next item, a certificate item in the first slot of the
            // first chapter that was already performed is unmarked, so it is not offered again.
            if (Chapters.First().Items.First() is CertificateWorkflowItem certificateItem && certificateItem.CertificatePerformed == true)
            {
                if (certificateItem.IsNext)
                {
                    certificateItem.IsNext = false;
                }
            }
        }

        public override bool HasUnsavedData => (CurrentActivity != null && CurrentActivity.HasUnsavedData) || _workflow.HasUnsavedData;
    }
}
