/*
 * Pairs the type data activity with a view model by handing the activity and media manager to the
 * base view model; it adds no behaviour of its own.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Specification;
using System.Configuration.Assemblies;
using System.Diagnostics.Eventing.Reader;
using System.Net.NetworkInformation;

namespace PRIRONOR.Calralio.Balance.OemBalances.TypeData
{
    /// <summary>
    /// The constructor requires a TypeDataActivity, so this view model can only be built for that
    /// activity type.
    /// </summary>
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        /// <summary>
        /// All behaviour comes from the base view model.
        /// </summary>
        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
