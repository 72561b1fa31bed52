using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Groups several numbered properties under one aggregated name so they are validated, saved
    /// and reset together.
    /// </summary>
    public interface IMultipleValidatableProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns whether the property has errors
        /// </summary>
        bool HasErrors { get; }


        /// <summary>
        /// Returns the connector has not save data
        /// </summary>
        bool HasUnsavedData { get; }

        /// <summary>
        /// Sets the connector and his children into same state 
        /// </summary>
        void Reset();

        /// <summary>
        /// Global aggregated name for different multiple propertie
        /// Ex. Vacalve(1-6)
        /// </summary>
        string PropertyName { get;  }


        /// <summary>
        /// The single properties
        /// </summary>
        IReadOnlyList<IValidatableDataProperty> Properties { get; }
    }
}
