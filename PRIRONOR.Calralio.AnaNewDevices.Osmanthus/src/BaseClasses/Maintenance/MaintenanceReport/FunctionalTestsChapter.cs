/*
 * Groups functional-test workflow items by section and reports the chapter as passed when no item
 * blocks it, otherwise falling back to the base chapter result.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport
{
    public class FunctionalTestsChapter : Chapter
    {
        public IReadOnlyList<IWorkflowItem> NoHeaderItems
        {
            // Each read builds a new list, and the cast throws InvalidCastException if any item is
            // not a FunctionalTestBaseActivityWorkflowItem.
            get { return Items.Where(x => ((FunctionalTestBaseActivityWorkflowItem)x).SectionId == FunctionalTestSection.NoHeader).ToList(); }
        }

        public IReadOnlyList<IWorkflowItem> FunctionalTestItems
        {
            get { return Items.Where(x => ((FunctionalTestBaseActivityWorkflowItem)x).SectionId == FunctionalTestSection.FunctionalTests).ToList(); }
        }

        public override ExecutorResult Result
        {
            get
            {
                // An item blocks only if it failed, or is mandatory and neither passed nor
                // terminated; an empty Items list yields Passed.
                if (Items.All(item => !(item.IsMandatory || item.Result == ExecutorResult.Failed) || item.Result == ExecutorResult.Passed || item.Result == ExecutorResult.TerminatedApplication))
                {
                    return ExecutorResult.Passed;
                }

                return base.Result;
            }
        }
    }
}
