using System.Windows.Controls;

namespace PRIRONOR.Calralio.Style.Controls
{
    /// <summary>
    /// The base of every activity view. Its DataContext is the view model of the activity it shows.
    /// </summary>
    public class ActivityView : UserControl
    {
    }
}
