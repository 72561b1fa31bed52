/*
 * Runs the as-found test workflow, creating its dashboard activity and adjusting which item is
 * marked next. After the base logic sets the next markers, the first item of the first chapter
 * loses its marker if it is a certificate item that has already been performed.
 */
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    public class AsFoundTestExecutable : AsFoundTestBaseExecutable
    {
        public AsFoundTestExecutable(
            IAsFoundTestWorkflow asFoundTestWorkflow,
            IRecordService recordService)
            : base(asFoundTestWorkflow, recordService)
        {
            DashBoard = new AsFoundTestActivity(this);
        }

        protected override void UpdateIsNext()
        {
            base.UpdateIsNext();
            // First() throws if there are no chapters or the first chapter has no items;
            // CertificatePerformed is compared with true because it can be null.
            if (Chapters.First().Items.First() is CertificateWorkflowItem tmp && tmp.CertificatePerformed == true && tmp.IsNext)
            {
                tmp.IsNext = false;
            }
        }
    }
}
