/*
 * Passes the activity and media manager to TypeDataBaseActivityViewModel and adds no members of
 * its own.
 */
using System.Windows;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TypeData
{
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        { }
    }
}
