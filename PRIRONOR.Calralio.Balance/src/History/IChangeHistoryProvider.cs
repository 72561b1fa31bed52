/*
 * A history provider that also tells whether loading is done, lets loading be cancelled, and
 * raises property change notifications.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    public interface IChangeHistoryProvider : IHistoryProvider, IUniqueExtension, INotifyPropertyChanged
    {
        bool Loaded { get; }

        void CancelLoading();
    }
}
