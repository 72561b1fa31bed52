/*
 * Code-behind for the internal repeatability test activity view; its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    /// <summary>
    /// Interaction logic for InternalRepeatabilityBaseTestActivityView.xaml
    /// </summary>
    public partial class InternalRepeatabilityBaseTestActivityView : ActivityView
    {
        public InternalRepeatabilityBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
