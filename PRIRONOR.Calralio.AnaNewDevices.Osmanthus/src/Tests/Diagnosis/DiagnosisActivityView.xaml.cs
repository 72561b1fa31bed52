/*
 * Code-behind for the diagnosis activity view; the constructor only loads its XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis
{
    public partial class DiagnosisActivityView : ActivityView
    {
        public DiagnosisActivityView()
        {
            InitializeComponent();
        }
    }
}
