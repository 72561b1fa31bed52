/*
 * Code-behind for the differential linearity test activity view; the constructor only loads the
 * XAML-defined layout through InitializeComponent, and the behaviour lives in the view model.
 */
using System.Windows;

using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Markup;

using Prism.Commands;

using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential
{
    /// <summary>
    /// Interaction logic for LinearityDifferentialBaseTestActivityView.xaml
    /// </summary>
    public partial class LinearityDifferentialBaseTestActivityView : ActivityView, IComponentConnector
    {
        public LinearityDifferentialBaseTestActivityView()
        {
            InitializeComponent();

        }
    }
}
