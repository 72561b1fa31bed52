using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Interaktionslogik für HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : ActivityView
    {
        #region Constructors

        /// <summary>
        ///     Initialisiert ein neues Objekt vom Typ <see cref="HomeActivityView" />.
        /// </summary>
        public HomeActivityView()
        {
            // Loads the XAML markup of this view.
            InitializeComponent();
        }

        #endregion
    }
}
