/*
 * Runs the Mc as-left test workflow and decides, chapter by chapter, which items are marked next.
 * Test chapters are recognised by their localized names. Each unfinished or Bad mandatory item
 * that can start is marked in them, unless a non-certificate mandatory item has already passed.
 * The adjustments chapter marks only its last startable item, and chapters with other names are
 * left untouched.
 */
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc
{
    public class McAsLeftTestExecutable : AsLeftTestBaseExecutable
    {
        public McAsLeftTestExecutable(
            IMcAsLeftTestWorkflow asLeftTestWorkflow,
            IRecordService recordService)
            : base(asLeftTestWorkflow, recordService)
        {
            DashBoard = new McAsLeftTestActivity(this);
        }
        protected override void UpdateIsNext()
        {
            foreach (var chapter in Chapters)
            {
                // nextSet is reset for each chapter, so each adjustments chapter gets its own
                // single next item.
                bool nextSet = false;
                if (chapter.Name == PRIRONOR.Calralio.Balance.Properties.Text.AsLeftTestMCWorkflowTitle || chapter.Name == PRIRONOR.Calralio.Balance.Properties.Text.AsLeftTestsAfterAdjustments)
                {
                    // The flag is true when any mandatory non-certificate item is Good. One passed
                    // test is enough, and then no item in the chapter is marked next.
                    bool certificatePerformed = chapter.MandatoryItems.Any(x => x.GetType() != typeof(CertificateWorkflowItem) && x.Result == ExecutorResult.Good);
                    foreach (var item in chapter.MandatoryItems)
                    {
                        if (CanStartItem(item) && (item.Result == ExecutorResult.Bad ||
                                                    item.Result == ExecutorResult.Aborted ||
                                                    item.Result == ExecutorResult.NotPerformed ||
                                                    item.Result == ExecutorResult.NotStarted) &&
                                                   !certificatePerformed)
                        {
                            item.IsNext = true;
                        }
                        else
                        {
                            item.IsNext = false;
                        }
                    }
                }
                if (chapter.Name == Text.Adjustments)
                {
                    // Walking backwards, the first startable item found is the last one in order.
                    // For example, if items 1 and 2 of items 0 to 3 can start, only item 2 is
                    // marked.
                    for (var i = (chapter).Items.Count - 1; i >= 0; i--)
                    {
                        if (!nextSet && CanStartItem(chapter.Items[i]))
                        {
                            chapter.Items[i].IsNext = true;
                            nextSet = true;
                        }
                        else
                        {
                            chapter.Items[i].IsNext = false;
                        }
                    }
                }
            }
        }
    }
}
