/*
 * Holds a named nullable date with a default and a current value that starts at the default.
 * Setting NewValue runs the CheckValue hook and raises a change notification, while Reset and
 * SetDefaultValue go back to the default silently.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class DateProperty : ObservableObject, IObservableDataProperty
    {
        private DateTime? _newValue;

        public string PropertyName { get; }

        public DateTime? DefaultValue { get; private set; }

        public DateTime? NewValue
        {
            get
            {
                return _newValue;
            }
            set
            {
                // An override that throws rejects the value and keeps the old one.
                CheckValue(value);

                _newValue = value;
                RaisePropertyChanged(nameof(NewValue));
            }
        }

        public DateProperty(string propertyName, DateTime? defaultValue = null)
        {
            PropertyName = propertyName;

            DefaultValue = defaultValue;
            _newValue = defaultValue;
        }

        protected virtual void CheckValue(DateTime? value)
        {
        }

        public void Reset()
        {
            _newValue = DefaultValue;
        }

        protected void SetDefaultValue(DateTime? value)
        {
            DefaultValue = value;
            Reset();
        }
    }
}
