/*
 * Moisture-analyzer view model that hands its activity and media manager unchanged to the shared
 * base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TypeData
{
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
