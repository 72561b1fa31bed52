/*
 * Code-behind for the module checklist view, a plain user control that only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist
{
  /// <summary>
  /// Interaction logic for ModuleChecklistBaseActivityView.xaml
  /// </summary>
  public partial class ModuleChecklistBaseActivityView : UserControl
  {
    public ModuleChecklistBaseActivityView()
    {
      // Builds the elements declared in the XAML.
      InitializeComponent();
    }
  }
}
