/*
 * Code-behind for the combined external repeatability test view; its constructor only loads the
 * XAML layout.
 */
using System.CodeDom.Compiler;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    public partial class ExternalRepeatabilityCombinedBaseTestActivityView : ActivityView
    {
        public ExternalRepeatabilityCombinedBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
