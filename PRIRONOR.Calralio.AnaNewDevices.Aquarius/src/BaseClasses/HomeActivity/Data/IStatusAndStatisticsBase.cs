/*
 * Status and statistics that Initialize sets up asynchronously, then exposes counters in an
 * ObservableCollection so bound views see items added or removed.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    public interface IStatusAndStatisticsBase : INotifyPropertyChanged, IUniqueExtension
    {
        Task Initialize(CancellationToken cancellationToken);
        ObservableCollection<IDevicePropertiesList> CountersList { get; }
    }
}
