/*
 * One backup entry with change notification, so views can follow its selection, remarks and
 * status.
 */
using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public interface IBackup : INotifyPropertyChanged
    {
        string Name { get; }
        string Directory { get; }
        DateTime Created { get; }
        Status Status { get; }
        string Remarks { get; set; }
        bool Selected { get; set; }
        bool IsSelectable { get; }
        bool IsReadonly { get; }
    }
}
