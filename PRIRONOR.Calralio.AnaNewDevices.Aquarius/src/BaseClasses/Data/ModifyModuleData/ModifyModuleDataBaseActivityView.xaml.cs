using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData
{
  /// <summary>
  /// Interaction logic for ModifyModuleDataBaseActivityView.xaml.
  /// </summary>
  public partial class ModifyModuleDataBaseActivityView : UserControl
  {
    /// <summary>
    /// Creates a new instance of the <see cref="ModifyModuleDataBaseActivityView"/> class.
    /// </summary>
    public ModifyModuleDataBaseActivityView()
    {
      // Loads the XAML for this control.
      this.InitializeComponent();
    }
  }
}
