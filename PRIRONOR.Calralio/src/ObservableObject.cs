using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Base for models and view models that notify property changes. Properties may keep their
    /// value here: GetProperty and SetProperty called from a property's accessors use that
    /// property's name. A derived class that keeps the values elsewhere overrides GetProperty and
    /// StoreProperty.
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(GetPropertyName(property));
        }

        /// <summary>
        /// A null property name tells listeners that all properties changed.
        /// </summary>
        protected void RaiseAllPropertiesChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// The stored value, or the type's default while none was set.
        /// </summary>
        protected virtual T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            object value;
            return _values.TryGetValue(propertyName, out value) ? (T)value : default(T);
        }

        protected T GetProperty<T>(Expression<Func<T>> property)
        {
            return GetProperty<T>(GetPropertyName(property));
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            StoreProperty(propertyName, value);
        }

        protected void SetProperty<T>(Expression<Func<T>> property, T value)
        {
            StoreProperty(GetPropertyName(property), value);
        }

        /// <summary>
        /// Keeps the value and raises PropertyChanged when it differs from the one kept before.
        /// </summary>
        protected virtual void StoreProperty(string propertyName, object value)
        {
            object oldValue;
            if (_values.TryGetValue(propertyName, out oldValue) && Equals(oldValue, value))
            {
                return;
            }

            _values[propertyName] = value;
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not name a property.", "property");
            }

            return member.Member.Name;
        }
    }
}
