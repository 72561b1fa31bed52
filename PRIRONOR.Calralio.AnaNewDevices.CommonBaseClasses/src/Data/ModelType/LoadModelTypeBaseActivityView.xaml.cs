/*
 * Code-behind of the view for the model-type loading activity; it only builds its XAML content.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType
{
    public partial class LoadModelTypeBaseActivityView : ActivityView
    {
	    public LoadModelTypeBaseActivityView()
	    {
		    InitializeComponent();
	    }
	}
}
