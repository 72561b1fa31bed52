/*
 * Loads a type data set asynchronously with cancellation and reports progress as a change-notified
 * integer percentage.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    public interface ITypeDataBaseLoader : INotifyPropertyChanged
    {

        int ProgressPercent { get; }

        Task Load(TypeDataSet typeDataSet, CancellationToken cancellationToken);
    }
}
