/*
 * Wraps a DateProperty model in a validatable view model. The constructor registers NewValue with
 * the base class against the model, and HasUnsavedData compares the view model's NewValue with the
 * model's DefaultValue.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class SingleDateBaseProperty : ValidatableObservableObject, IValidatableDataProperty
    {
        private readonly DateProperty _property;

        public string PropertyName
        {
            get
            {
                return _property.PropertyName;
            }
        }

        /// <summary>
        /// A null against a date counts as unsaved, two nulls as saved, and two dates as unsaved
        /// only when they differ.
        /// </summary>
        public bool HasUnsavedData
        {
            get
            {
                var newValue = NewValue;
                var defaultValue = _property.DefaultValue;

                if (newValue.HasValue != defaultValue.HasValue)
                {
                    return true;
                }
                else if (!newValue.HasValue)
                {
                    return false;
                }

                return newValue.Value != defaultValue.Value;
            }
        }

        public DateProperty Property { get { return _property; } }

        public DateTime? NewValue
        {
            get
            {
                return GetProperty<DateTime?>(nameof(NewValue));
            }
            set
            {
                SetProperty(nameof(NewValue), value);
                //We need to raise the property changed event to be able to update the UI
                RaisePropertyChanged("NewValue");
            }
        }

        public SingleDateBaseProperty(DateProperty dateInfo)
        {
            if (dateInfo == null)
            {
                throw new ArgumentNullException(nameof(dateInfo));
            }

            _property = dateInfo;
            RegisterProperty<DateTime?>(_property, nameof(NewValue));
        }

        /// <summary>
        /// Without a default, the model is first set to the current time, which runs CheckValue,
        /// and pushed to the view model. It is then reset to null and pushed again, so the view
        /// model passes through a non-null value first. With a default, only the final reset and
        /// push run.
        /// </summary>
        public void Reset()
        {
            if (!Property.DefaultValue.HasValue)
            {
                _property.NewValue = DateTime.Now;
                ResetToModelValues();
            }
            _property.Reset();
            ResetToModelValues();
        }
    }
}
