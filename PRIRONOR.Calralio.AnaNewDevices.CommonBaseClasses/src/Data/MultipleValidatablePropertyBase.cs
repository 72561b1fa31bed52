/*
 * Groups several validatable properties under one name. The group has unsaved data or errors when
 * any child does, and Reset resets every child. Each child's change event is relayed as changes of
 * HasUnsavedData and HasErrors, so bound views recompute both.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class MultipleValidatablePropertyBase : ObservableObject, IMultipleValidatableProperty
    {
        #region Variables
        //To be compatible with the MVVM coding structure implemented in RavenX5 (we expose "HasUnSavedData", "HasErrors" and "PropertyName" and have a reset function).
        private readonly IReadOnlyList<IValidatableDataProperty> _properties;
        #endregion

        #region Properties
        public string PropertyName { get; }

        /// <summary>
        /// With an empty list, both HasUnsavedData and HasErrors are false.
        /// </summary>
        public virtual bool HasUnsavedData => Properties.Any(property => property.HasUnsavedData);

        public virtual bool HasErrors => Properties.Any(property => property.HasErrors);

        /// <summary>
        /// An override changes what the aggregates and Reset read, but change events still come
        /// only from the list passed to the constructor.
        /// </summary>
        public virtual IReadOnlyList<IValidatableDataProperty> Properties => _properties;
        #endregion
        #region Constructor
        public MultipleValidatablePropertyBase(string propertyName, IReadOnlyList<IValidatableDataProperty> properties)
        {
            PropertyName = propertyName;

            _properties = properties;

            // A null list throws here, since it is enumerated without a check.
            foreach (var info in _properties)
            {
                info.PropertyChanged += Info_PropertyChanged;
            }
        }
        #endregion
        #region Functions (Public)

        public virtual void Reset()
        {
            foreach (var property in Properties)
            {
                property.Reset();
            }
        }
        #endregion
        #region Functions (Private)
        /// <summary>
        /// Any child change, whatever the property name, re-raises both aggregates.
        /// </summary>
        private void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raise that a property in this collection has changed
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaisePropertyChanged(nameof(HasErrors));
        }
        #endregion
    }
}
