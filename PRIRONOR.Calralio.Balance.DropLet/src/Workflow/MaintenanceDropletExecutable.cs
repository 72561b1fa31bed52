/*
 * Maintenance workflow for the droplet balance that ties a Preventive customer report file to the
 * workflow's lifecycle. Construction creates the MaintenanceActivity dashboard, sets the report
 * handler's active type to Preventive and hooks the dashboard's Completed event. InitializeAsync
 * creates the Preventive file before base initialization, and both dashboard completion and
 * CancelAsync delete it. The record step is CreateSmartCheckReportActivity, and the base is told
 * that a record activity exists.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.DropLet.CreateSmartCheckReport;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class MaintenanceDropletExecutable : MaintenanceExecutable
    {
        /// <summary>
        /// Used by the constructor, initialization, cancellation and the dashboard handler. The
        /// constructor calls it without a null check, so it must not be null.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        public override string Name
        {
            get
            {
                return Calralio.Balance.Properties.Text.MaintenanceWorkflowTitle;
            }
        }

        protected override Type CreateRecordActivity
        {
            get
            {
                return typeof (CreateSmartCheckReportActivity);
            }
        }

        public MaintenanceDropletExecutable(IRecordService recordService, IActivityFactory activityFactory,
            ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
            IAsFoundTestWorkflow asFoundTestWorkflow, IAsLeftTestWorkflow asLeftTestWorkflow,
            IServiceDataWorkflow serviceDataWorkflow, ICustomerReportFileHandler customerReportFileHandler,
            ICore core, IDsmService dsmService, IMediaManager mediaManager, IBalance balance) :
            base(
                recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow, asLeftTestWorkflow,
                serviceDataWorkflow, core, dsmService, mediaManager, balance, hasCreateRecordActivity)
        {
            // The Completed handler hooked below deletes the Preventive file when the dashboard
            // completes.
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, balance);
            DashBoard.Completed += _dashBoard_Completed;

            _customerReportFileHandler = customerReportFileHandler;
            _customerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport.Preventive);
        }

        void _dashBoard_Completed(object sender, EventArgs e)
        {
            _customerReportFileHandler.DeleteFile(TypeOfReport.Preventive);
        }

        public override async Task InitializeAsync()
        {
            // The file is created before any base initialization work runs.
            _customerReportFileHandler.CreateFile(TypeOfReport.Preventive);
            await base.InitializeAsync();
        }

        public override async Task CancelAsync()
        {
            // The file is deleted before base cancellation runs.
            _customerReportFileHandler.DeleteFile(TypeOfReport.Preventive);
            await base.CancelAsync();
        }

        /// <summary>
        /// As a static field it is initialized before any instance exists, so it already holds true
        /// when passed to the base constructor.
        /// </summary>
        private static bool hasCreateRecordActivity = true;
    }

    enum LoadDataState
    {
        Initialized,
        CellDataLoaded,
        TypeDataLoaded,
    }
}
