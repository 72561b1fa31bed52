/*
 * Code-behind that loads the module type selection view and passes a checked radio button's module
 * type to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules
{
    public partial class DefineModulesActivityView : ActivityView
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Both casts throw unless the sender is a RadioButton bound to a ModuleType and the
            // view is bound to this step's view model.
            var radioButton = (RadioButton)sender;
            ((DefineModulesActivityViewModel)DataContext).SelectedModuleType = (CommonBaseClasses.Data.ModuleType)radioButton.DataContext;
        }
    }
}
