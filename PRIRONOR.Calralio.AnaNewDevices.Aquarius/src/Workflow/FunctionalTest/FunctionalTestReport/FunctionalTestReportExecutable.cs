/*
 * Executable for the functional test report. It owns the report activity, marks the report type as
 * FunctionalTest, and reads the last workflow control from a customer report through
 * AquariusFunctionalTestsReport. When a define-modules workflow completes and can finish, it
 * rebuilds the functional test chapters from the newly defined modules before the base handles
 * completion. The workflow collection goes to the base and is also kept here, so the refresh can
 * reach FunctionalTestsWorkflow.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.FunctionalTestReport
{
    public class FunctionalTestReportExecutable : AquariusReportBaseExecutable
    {
        readonly IActivity _functionalTestReportActivity;
        readonly IFunctionalTestsWorkflowCollection _workflowCollection;

        public override string Name => AquariusText.FunctionalTestSystemTitle;
        protected override TypeOfReport TypeOfReport => TypeOfReport.FunctionalTest;
        protected override IActivity WorkflowActivity => _functionalTestReportActivity;

        public FunctionalTestReportExecutable(IFunctionalTestsWorkflowCollection functionalTestsWorkflowChapters, ICore core, IDsmService dsmService, IArmService armService,
            IDeviceCommunication deviceCommunication, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService) : base(functionalTestsWorkflowChapters, customerReportFileHandler, recordService)
        {
            // Created once and given this executable; WorkflowActivity returns this single
            // instance.
            _functionalTestReportActivity = new FunctionalTestReportActivity(this, core, dsmService, armService, deviceCommunication);

            // Chapters starts as an empty observable collection.
            Chapters = new ObservableCollection<Chapter>();
            _workflowCollection = functionalTestsWorkflowChapters;
        }

        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            // This override and the next both build a fresh generator from the customer report on
            // each call, and neither caches it.
            return new CustomerReportXmlGenerators.AquariusFunctionalTestsReport(customerReport, "").GetLastWorkflowControl();
        }

        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new CustomerReportXmlGenerators.AquariusFunctionalTestsReport(customerReport, "").GetLastWorkflowControlDetails();
        }

        /// <summary>
        /// Because the handler is async void, it can await the chapter refresh. The base handler
        /// then runs only after RefreshChaptersFromDefinedModules and RefreshInactiveChapters are
        /// done. Any other sender, or a define-modules workflow whose CanFinish is false, goes
        /// straight to the base.
        /// </summary>
        protected override async void Workflow_Completed(object sender, EventArgs e)
        {
            if (sender is IDefineModulesWorkflow completedWorkflow && completedWorkflow.CanFinish)
            {
                await _workflowCollection.FunctionalTestsWorkflow.RefreshChaptersFromDefinedModules(CancellationToken.None);
                RefreshInactiveChapters();
            }

            base.Workflow_Completed(sender, e);
        }
    }
}
