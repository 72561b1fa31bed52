#region Using Directives

using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;

#endregion
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTestsReport
{
    /// <summary>
    /// Activity showing the report of the functional tests.
    /// </summary>
    public class FunctionalTestsReportActivity : DrabeBexBaseWorkflowExecutableActivity
    {
        
        #region ******************** Properties ********************

        /// <summary>
        /// Gets the user rights node.
        /// </summary>
        protected override string UserRightsNode => "DRM/ApplicationSettings/Application/View1/ServiceDocument116";

        #endregion ******************** Properties ********************


        #region ******************** Constructor ********************
        /// <summary>
        /// Initializes a new instance of the FunctionalTestsReportActivity class.
        /// </summary>
        public FunctionalTestsReportActivity(FunctionalTestsReportExecutable executable, ICore core, IDrabeBexCommunication drabeBexCommunication, IDsmService dsmService, IArmService armService)
            : base(executable, core, drabeBexCommunication, dsmService, armService)
        {
        }


        #endregion ******************** Constructor ********************

      
    }
}
