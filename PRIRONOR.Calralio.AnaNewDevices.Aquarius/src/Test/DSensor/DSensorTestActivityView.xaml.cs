/*
 * Code-behind for the DSensor test view; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor
{
    /// <summary>
    /// Interaktionslogik für DSensorTestActivityView.xaml
    /// </summary>
    public partial class DSensorTestActivityView : UserControl
    {
        public DSensorTestActivityView()
        {
            InitializeComponent();
        }
    }
}
