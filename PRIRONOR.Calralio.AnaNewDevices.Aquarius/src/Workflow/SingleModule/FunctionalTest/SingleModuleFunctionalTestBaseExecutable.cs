/*
 * Base executable for Aquarius functional test workflows. It reports as AQUARIUS_FUNCTIONAL_TEST,
 * starts with an empty chapter list and reads the last workflow control and its details through
 * the functional tests report generator.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    public abstract class SingleModuleFunctionalTestBaseExecutable : AquariusReportBaseExecutable
    {
        protected override TypeOfReport TypeOfReport
        {
            get { return TypeOfReport.AQUARIUS_FUNCTIONAL_TEST; }
        }

        public SingleModuleFunctionalTestBaseExecutable(IAquariusBaseWorkflowCollection workflowCollection, ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService):base(workflowCollection, customerReportFileHandler, recordService)
        {
            Chapters = new ObservableCollection<Chapter>();
        }

        /// <summary>
        /// Lets the base start the item first, then clears IsRemarkForInternalUseOnly on whichever
        /// activity is current afterwards; when there is none, nothing more happens.
        /// </summary>
        public override void StartItem(IWorkflowItem item)
        {
            base.StartItem(item);
            if (CurrentActivity != null)
            {
                CurrentActivity.IsRemarkForInternalUseOnly = false;
            }
        }

        /// <summary>
        /// Each call wraps the customer report in a new generator object.
        /// </summary>
        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            return new AquariusFunctionalTestsReport(customerReport).GetLastWorkflowControl();
        }


        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new AquariusFunctionalTestsReport(customerReport).GetLastWorkflowControlDetails();
        }
    }
}
