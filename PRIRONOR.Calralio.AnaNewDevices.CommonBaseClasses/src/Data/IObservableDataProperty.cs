using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// A data property (a string, number or date of a form) whose changes can be observed.
    /// </summary>
    public interface IObservableDataProperty : INotifyPropertyChanged
    {
    }
}
