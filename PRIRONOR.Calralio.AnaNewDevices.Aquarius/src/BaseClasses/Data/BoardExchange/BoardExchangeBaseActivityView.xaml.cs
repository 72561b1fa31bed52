/*
 * Code-behind for the board exchange view; the constructor only builds the XAML-defined element
 * tree.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange
{
    public partial class BoardExchangeBaseActivityView : ActivityView
    {
        public BoardExchangeBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
