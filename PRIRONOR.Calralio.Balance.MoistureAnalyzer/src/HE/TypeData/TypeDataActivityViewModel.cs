/*
 * Type data view model that adds nothing of its own and passes the activity and the media manager
 * to the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.TypeData
{
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        #region Constructors

        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }

        #endregion Constructors
    }
}
