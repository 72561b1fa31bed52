/*
 * One selectable module entry with model, serial number and a settable software version. Flags
 * cover system, connection, Dsm presence, selection, multiple selection, mandatory and enabled.
 */
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public interface IAquariusModule : INotifyPropertyChanged
    {
        string ModelName { get; }
        string SerialNumber { get; }
        string SoftwareVersion { get; set; }
        bool IsInSystem { get; }
        bool IsConnected { get; }
        bool IsInDsm { get; }
        bool IsSelected { get; set; }
        bool IsMultipleSelectionAllowed { get; }
        bool IsMandatory { get; }
        bool IsEnabled { get; }
    }
}
