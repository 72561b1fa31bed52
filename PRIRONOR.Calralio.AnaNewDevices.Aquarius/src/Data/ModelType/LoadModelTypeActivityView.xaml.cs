/*
 * Code-behind for the load model type view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    /// <summary>
    /// Interaction logic for LoadModelTypeActivityView.xaml
    /// </summary>
    public partial class LoadModelTypeActivityView : UserControl
    {
        public LoadModelTypeActivityView()
        {
            InitializeComponent();
        }
    }
}
