/*
 * Code-behind for the activity's view; its constructor only builds the component tree declared in
 * the XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Diagnostics.Hoover
{
    public partial class HooverActivityView
    {
        public HooverActivityView()
        {
            InitializeComponent();
        }
    }
}
