/*
 * Code-behind for the HE temperature test view, holding only a constructor that builds it from
 * markup.
 */
using System.Windows;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.DryerUnit.TemperatureTest
{
    /// <summary>
    /// Interaction logic for TemperatureTestActivityView
    /// </summary>
    public partial class TemperatureTestActivityView
    {
        public TemperatureTestActivityView()
        {
            // Named elements from the XAML stay null until this call has run.
            InitializeComponent();
        }
    }
}
