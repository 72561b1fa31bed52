using System.Windows;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.TypeData
{
    /// <summary>
    /// TypeData view model for X_precision balances.
    /// </summary>
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDataActivityViewModel"/> class.
        /// </summary> 
        /// <param name="activity">The current activity.</param>
        /// <param name="mediaManager">The media manager.</param>
        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
