/*
 * Code-behind for the create-record view; the constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.CreateRecord
{
    /// <summary>
    /// Interaction logic for CreateRecordBaseActivityView.xaml
    /// </summary>
    public partial class CreateRecordBaseActivityView : ActivityView
    {
        public CreateRecordBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
