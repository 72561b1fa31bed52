namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// One editable property that tracks unsaved changes and can be reset.
    /// </summary>
    public interface IValidatableDataProperty: IObservableDataProperty
    {
        /// <summary>
        /// Returns the connector has not save data
        /// </summary>
        bool HasUnsavedData { get; }

        /// <summary>
        /// Returns whether the value has validation errors
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Sets the module and his children into same state 
        /// </summary>
        void Reset();


        /// <summary>
        /// Local definied name for a specify propertie
        /// Ex. Vacalve if it addresses Vacalve(1) or Vacalve(2)
        /// </summary>
        string PropertyName { get;  }
    }
}
