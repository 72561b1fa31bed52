using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow
{
    /// <summary>
    /// Base view for modify module data based activities.
    /// </summary>
    public partial class ModifyModuleDataWorkflowBaseActivityView 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyModuleDataWorkflowBaseActivityView"/> class.
        /// </summary>
        public ModifyModuleDataWorkflowBaseActivityView()
        {
            // Builds the empty UserControl declared in the XAML; derived activities provide the
            // content.
            InitializeComponent();
        }
    }
}
