using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    /// <summary>
    /// Extends WorkflowBaseProExecutable functionality to support report generation and exporting within self-executable workflows.
    /// This class incorporates capabilities such as initializing workflows, interacting with customer report file handlers,
    /// and enabling execution of workflows independent of certain organizational restrictions (such as requiring to be wrapped within an activity instance).
    /// Additionally, it manages asynchronous report generation tasks, enhancing workflow execution capabilities with report creation support.
    /// </summary>
    public abstract class WorkflowBaseProReportExecutable : WorkflowBaseProExecutable
    {
        private IWorkflowProCustomerReportFileHandler _CustomerReportFileHandler;
        protected IArmService _ArmService;
        protected ICore _Core;
        protected string _ReportUserRightsNode;
        protected Instruction _MissingCreateReportPermissionInstruction;

        protected IWorkflowProCustomerReportFileHandler CustomerReportFileHandler
        {
            get { return _CustomerReportFileHandler; }
            // Can only be set once; a second assignment throws, so a workflow never switches files
            // partway through.
            set
            {
                if (_CustomerReportFileHandler == null)
                {
                    _CustomerReportFileHandler = value;
                }
                else
                {
                    throw new Exception("Error: CustomerReportFileHandler can not be replaced!");
                }
            }
        }

        protected readonly ILogger Logger = new Logger();

        protected WorkflowBaseProReportExecutable(string WorkFlowName, ICore core, IArmService armService, IRecordService recordService, IActivityFactory activityFactory)
            : base(WorkFlowName, recordService, activityFactory)
        {
            _CustomerReportFileHandler = null;
            _ArmService = armService;
            _Core = core;
        }

        /// <summary>
        /// Assigns the user rights node and an instruction to handle cases where report creation permission is missing.
        /// If the user lacks permission to create a report, extra functionality will be processed within the workflow.
        /// </summary>
        protected void SetCreateReportUserRight(string reportUserRightsNode, Instruction missingCreateReportPermissionInstruction)
        {
            _ReportUserRightsNode = reportUserRightsNode;
            _MissingCreateReportPermissionInstruction = missingCreateReportPermissionInstruction;
        }

        public override async Task InitializeAsync()
        {
            if (_CustomerReportFileHandler == null)
            {
                throw new Exception("Error: CustomerReportFileHandler must be set first!");
            }

            // Must run before WasSuspended is used below: on a fresh start it creates the bin file
            // that the Started sections are written into.
            InitializeCustomerReportFileHandler();
            if (_CustomerReportFileHandler.WasSuspended())
            {
                InitializeRestartedWorkflow();
                // A resumed run keeps its existing bin file and records ReStarted rather than a
                // new Started section.
                _workflow.writeWorkflowStateInBinFile(_CustomerReportFileHandler, BinSectionState.ReStarted);
            }
            else
            {
                _CustomerReportFileHandler.AddDataToBinFile(
                                            new BinSection(this, BinSectionState.Started));
                _workflow.writeWorkflowStateInBinFile(_CustomerReportFileHandler, BinSectionState.Started);
            }

            if ((_ReportUserRightsNode != null) && (_MissingCreateReportPermissionInstruction != null))
            {
                var doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                // The resolver is set to null above, so external entities in the rights XML are
                // not resolved.
                doc.LoadXml(await _ArmService.GetRightsManagementDataAsync(_Core.Session.User.TechnicianId, ServiceTools.Workflow));
                var entry = doc.SelectSingleNode(_ReportUserRightsNode);
                // A missing node counts as no permission, and so does the exact text "False". Any
                // other text, even "false", grants permission.
                if ((entry == null) || (entry.InnerText == "False"))
                {
                    this.CustomerReportFileHandler.SetNoPermissionToCreateFinalResult();
                    this.Workflow.SetNoPermissionToCreateFinalResult();
                    this.Workflow.updateWorkflowInstruction(_MissingCreateReportPermissionInstruction);
                }
            }
            else
            {
                Logger.Debug("No ReportPermission has been set");
            }
            // Base initialization runs last, after the bin file and the permission state are
            // already set up.
            await base.InitializeAsync();
        }

        protected void InitializeRestartedWorkflow()
        {
            _workflow.InitializeAfterRestart(_CustomerReportFileHandler);
        }

        protected virtual void InitializeCustomerReportFileHandler()
        {
            if ((_CustomerReportFileHandler == null) || (_CustomerReportFileHandler.GetActTypeOfCustomerReport() == TypeOfReport.Undefined))
            {
                throw new Exception("Error: WorkflowBaseProReportExecutable requires an CustomerReportFileHandler before Initialisation");
            }
            if (!_CustomerReportFileHandler.WasSuspended())
            {
                //If it is the start of the workflow, we have to delete old unended entries
                _CustomerReportFileHandler.CreateFile(_CustomerReportFileHandler.GetActTypeOfCustomerReport());

            }
        }

        public override void StartItem(IWorkflowItem item)
        {
            // The handler goes to the base first. Report activities then get it too, so they can
            // write their own sections.
            base.StartItem(item, _CustomerReportFileHandler);
            if (_CustomerReportFileHandler != null)
            {
                var reportActivity = CurrentActivity as IReportActivity;
                if (null != reportActivity)
                {
                    reportActivity.SetCustomerReportFileHandler(_CustomerReportFileHandler);
                }
            }
        }

        protected override bool FinalizeWorkflow()
        {
            // Closed is written before base finalization, which may build the report and delete
            // the bin file.
            _workflow.writeWorkflowStateInBinFile(_CustomerReportFileHandler, BinSectionState.Closed);
            return base.FinalizeWorkflow();
        }
    }
}
