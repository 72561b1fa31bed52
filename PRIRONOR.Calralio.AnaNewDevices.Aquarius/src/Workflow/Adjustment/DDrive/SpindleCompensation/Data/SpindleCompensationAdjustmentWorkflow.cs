/*
 * Workflow for spindle compensation adjustment. It takes the spindle compensation chapter factory,
 * so its chapter holds the module definition step followed by the compensation step. It inherits
 * ordered item starting and both CreateChapters overloads unchanged from the adjustment base, and
 * its display name is read from DDrivesTitle.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.Data
{
    public class SpindleCompensationAdjustmentWorkflow : AdjustmentBaseWorkflow, ISpindleCompensationAdjustmentWorkflow, IAquariusBaseWorkflow, ICertificateAsFoundTestBaseWorkflow, IWorkflow, ICompletable, INamed, IInitializable, IDataProducer, INotifyPropertyChanged, IUniqueExtension
    {
        public override string Name => AquariusText.DDrivesTitle;

        public SpindleCompensationAdjustmentWorkflow(ISpindleCompensationAdjustmentTestChapterFactory testChapterFactory)
          : base(testChapterFactory)
        {
        }
    }
}
