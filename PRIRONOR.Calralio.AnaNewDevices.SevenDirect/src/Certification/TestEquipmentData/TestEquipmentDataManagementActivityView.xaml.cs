/*
 * Code-behind for the test equipment management view. When a radio button is checked, its data
 * context becomes the view model's selected function.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
  /// <summary>
  /// Interaction logic for TestEquipmentDataManagementActivityView.xaml
  /// </summary>
  public partial class TestEquipmentDataManagementActivityView
  {
    public TestEquipmentDataManagementActivityView()
    {
      InitializeComponent();
    }

    private void OnChecked(object sender, RoutedEventArgs e)
    {
      // Both casts throw InvalidCastException if the sender or either data context holds another
      // type.
      var rb = (RadioButton)sender;
      var context = (TestEquipmentDataManagementActivityViewModel)DataContext;
      context.ActivityFunction = (TestEquipmentManagmentDataFunction)rb.DataContext;
    }
  }
}
