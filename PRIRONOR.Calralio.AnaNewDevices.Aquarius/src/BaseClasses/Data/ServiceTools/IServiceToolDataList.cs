/*
 * Service tool data that InitializeData sets up and that can then be saved or deleted, with flags
 * for errors and unsaved changes.
 */
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools
{
    public interface IServiceToolDataList : INotifyPropertyChanged, IUniqueExtension
    {
        bool HasErrors { get; }
        bool HasUnsavedData { get; }

        void InitializeData();
        void Save();
        void Delete();
    }
}
