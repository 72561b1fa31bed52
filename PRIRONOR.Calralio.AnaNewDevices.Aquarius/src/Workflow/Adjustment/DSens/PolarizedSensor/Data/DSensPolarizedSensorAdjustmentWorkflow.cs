/*
 * Workflow for the polarized sensor adjustment of DSens modules, with its display name read from
 * DSensM143Title. It is built with the DSens chapter factory, so its chapter holds the module
 * definition step followed by the sensor adjustment step. The adjustment base lets the second step
 * start only after the first has passed, and supplies both CreateChapters overloads unchanged.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.Data
{
    public class DSensPolarizedSensorAdjustmentWorkflow : AdjustmentBaseWorkflow, IDSensPolarizedSensorAdjustmentWorkflow, IAquariusBaseWorkflow, ICertificateAsFoundTestBaseWorkflow, IWorkflow, ICompletable, INamed, IInitializable, IDataProducer, INotifyPropertyChanged, IUniqueExtension
    {
        public override string Name => AquariusText.DSensM143Title;

        public DSensPolarizedSensorAdjustmentWorkflow(IDSensTestChapterFactory testChapterFactory)
          : base(testChapterFactory)
        {
        }
    }
}
