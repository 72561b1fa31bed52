/*
 * Drives the report step of the single-module functional test. The constructor creates the report
 * activity with this executable as its owner, starts with an empty chapter list and keeps the
 * workflow collection. The last workflow control and its details are read from a customer report
 * through the single-module functional tests report generator. When a finished workflow is a
 * define-modules workflow that can finish, the chapters are rebuilt from the defined modules
 * before the base completion handler runs.
 */
using System;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport
{
    public class FunctionalTestReportExecutable : AquariusReportBaseExecutable
    {
        private readonly IActivity _functionalTestReportActivity;
        /// <summary>
        /// The same collection object that is given to the base; it is used to reach the functional
        /// tests workflow when the modules have been defined.
        /// </summary>
        private readonly ISingleModuleFunctionalTestsWorkflowCollection _workflowCollection;

        public override string Name
        {
            get
            {
                return AquariusText.SingleModuleFunctionalTestTitle;
            }
        }

        protected override TypeOfReport TypeOfReport
        {
            get { return TypeOfReport.AQUARIUS_SINGLE_MODULE_FUNCTIONAL_TEST; }
        }

        protected override IActivity WorkflowActivity
        {
            get { return _functionalTestReportActivity; }
        }

        public FunctionalTestReportExecutable(ISingleModuleFunctionalTestsWorkflowCollection functionalTestsWorkflowChapters, 
            ICore core, IDsmService dsmService, IArmService armService, 
            IDeviceCommunication deviceCommunication, 
            IAquariusSingleModuleCustomerReportFileHandler customerReportFileHandler, 
            IRecordService recordService) 
            : base(functionalTestsWorkflowChapters, customerReportFileHandler, recordService)
        {
            _functionalTestReportActivity = new FunctionalTestReportActivity(this, core, dsmService, armService, deviceCommunication);
            Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();
            _workflowCollection = functionalTestsWorkflowChapters;
        }

        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            return new CustomerReportXmlGenerators.AquariusSingleModuleFunctionalTestsReport(customerReport).GetLastWorkflowControl();
        }

        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new CustomerReportXmlGenerators.AquariusSingleModuleFunctionalTestsReport(customerReport).GetLastWorkflowControlDetails();
        }

        /// <summary>
        /// As async void, callers cannot await it. When the refresh branch runs,
        /// base.Workflow_Completed runs only after the refresh and RefreshInactiveChapters have
        /// finished; for any other sender, or one that cannot finish, it runs at once.
        /// </summary>
        protected override async void Workflow_Completed(object sender, EventArgs e)
        {
            var currentWorkflow = sender as IDefineModulesWorkflow;
            if (currentWorkflow != null && currentWorkflow.CanFinish)
            {
                // A newly constructed CancellationToken can never be cancelled, so this refresh
                // cannot be stopped from here.
                await _workflowCollection.FunctionalTestsWorkflow.RefreshChaptersFromDefinedModules(new System.Threading.CancellationToken());
                RefreshInactiveChapters();
            }

            base.Workflow_Completed(sender, e);
        }
    }
}
