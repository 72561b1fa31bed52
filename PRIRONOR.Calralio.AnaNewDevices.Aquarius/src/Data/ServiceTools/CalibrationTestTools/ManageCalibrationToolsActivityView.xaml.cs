/*
 * Code-behind that copies a checked radio button's DataContext, a function value, into the view
 * model's ActivityFunction.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public partial class ManageCalibrationToolsActivityView : ActivityView
    {
        public ManageCalibrationToolsActivityView()
        {
            InitializeComponent();
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Throws InvalidCastException unless the sender is a RadioButton and the DataContext
            // has the expected types.
            var radioButton = (RadioButton)sender;
            ((ManageCalibrationToolsActivityViewModel)DataContext).ActivityFunction = 
                (CalibrationToolManagmentDataFunction)radioButton.DataContext;
        }
    }
}
