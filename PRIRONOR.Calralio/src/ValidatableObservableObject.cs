/*
 * Lets a derived view model expose properties backed by public properties on
 * INotifyPropertyChanged model objects, keeping a separate shadow value per property so that
 * rejected input can stay visible. A write stores the shadow and then validates it by pushing it
 * through the model's own setter. Any exception that setter throws becomes an INotifyDataErrorInfo
 * error for that name. Registered dependencies pair two properties: validating one revalidates the
 * other, and a failure of a chosen exception type is copied to it. Model change notifications flow
 * back the other way, reloading shadows and re-raising PropertyChanged; properties must be
 * registered before get, set or dependency calls use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace PRIRONOR.Calralio
{
    public class ValidatableObservableObject : ObservableObject, INotifyDataErrorInfo
    {
        #region INotifyDataErrorInfo members and related
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public bool HasErrors
        {
            // True while any name has an entry; entries are removed rather than emptied, so a key
            // never holds an empty list.
            get { return _errorsByProperty.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name returns the whole dictionary, so enumerating it yields
            // name/message-list pairs rather than strings; an unknown name yields null.
            if (string.IsNullOrEmpty(propertyName))
            {
                return _errorsByProperty;
            }

            if (!_errorsByProperty.ContainsKey(propertyName))
            {
                return null;
            }

            return _errorsByProperty[propertyName];
        }
        #endregion INotifyDataErrorInfo members and related
        #region internal members

        /// <summary>
        /// Non-generic view of Property&lt;TModel, TView&gt; so that entries with different type
        /// arguments can share one dictionary.
        /// </summary>
        private interface IProperty
        {
            void Set(object value);
            object Get();
            void ApplyToModel();
            void ReloadFromModel(bool forceReload);
            bool CheckedForInitialError { get; set; }
        }

        private class Property<TModel, TView> : IProperty
        {
            private readonly object _modelObject;
            /// <summary>
            /// Holds the view-side value, which can differ from the model's value when the model
            /// setter has rejected it.
            /// </summary>
            private object _shadowValue;
            private readonly MethodInfo _getter;
            private readonly MethodInfo _setter;
            private readonly Func<TModel, TView> _getterConverter;
            private readonly Func<TView, TModel> _setterConverter;

            public Property(object modelObject, MethodInfo getter, MethodInfo setter, Func<TModel, TView> getterConverter = null, Func<TView, TModel> setterConverter = null)
            {
                _modelObject = modelObject;
                _getter = getter;
                _setter = setter;
                _getterConverter = getterConverter;
                _setterConverter = setterConverter;

                // Forced, so the shadow starts from the model's current value, converted for the
                // view when a converter is given.
                ReloadFromModel(true);
            }

            public void Set(object value)
            {
                _shadowValue = value;
            }

            public object Get()
            {
                return _shadowValue;
            }

            public void ApplyToModel()
            {
                object value = _shadowValue;
                if (_setterConverter != null)
                {
                    value = _setterConverter((TView)_shadowValue);
                }

                try
                {
                    _setter.Invoke(_modelObject, new[] { value });
                }
                catch (TargetInvocationException exception)
                {
                    if (exception.InnerException != null)
                    {
                        // Rethrows the setter's own exception with its original stack trace, so
                        // Validate and GetProperty record that exception's message and type rather
                        // than the reflection wrapper; the type matters for dependency matching.
                        ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                    }
                }
            }

            /// <summary>
            /// With converters, the current shadow is converted to model form and compared with the
            /// model value, so a view value that maps to the same model value is kept; e.g. if the
            /// converter turns "1.50" into 1.5m and the model holds 1.5m, the shadow stays "1.50"
            /// unless force is set.
            /// </summary>
            public void ReloadFromModel(bool force)
            {
                object modelValue = _getter.Invoke(_modelObject, null);
                if (_setterConverter != null)
                {
                    try
                    {
                        TModel shadowValue = _setterConverter((TView)_shadowValue);

                        if (force || !shadowValue.Equals((TModel)modelValue))
                        {
                            _shadowValue = _getterConverter((TModel)modelValue);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure to convert or compare, including a null converted value,
                        // falls back to loading the model value.
                        _shadowValue = _getterConverter((TModel)modelValue);
                    }
                }
                else if (force || modelValue == null || !modelValue.Equals(_shadowValue))
                {
                    // Without converters the shadow is the model value itself, and a null model
                    // value always overwrites it.
                    _shadowValue = modelValue;
                }
            }

            /// <summary>
            /// Set by the first GetProperty so that the one-time check runs once per property.
            /// </summary>
            public bool CheckedForInitialError { get; set; }
        }

        /// <summary>
        /// Keyed by property name, which must be the same on the view model and on the model
        /// object.
        /// </summary>
        private readonly Dictionary<string, IProperty> _propertiesByName = new Dictionary<string, IProperty>();

        /// <summary>
        /// Each entry pairs two property names with the exception type whose failure is copied
        /// between them; duplicate entries are allowed.
        /// </summary>
        private readonly IList<Tuple<Tuple<string, string>, Type>> _dependencies = new List<Tuple<Tuple<string, string>, Type>>();

        /// <summary>
        /// Each listed property holds exactly one message, because SetError replaces rather than
        /// appends.
        /// </summary>
        private readonly Dictionary<string, IList<string>> _errorsByProperty = new Dictionary<string, IList<string>>();

        #endregion internal members

        #region Interaction with deriving classes

        protected void RegisterProperty<TModel, TView>(INotifyPropertyChanged modelObject, string propertyName, Func<TView, TModel> setterConverter, Func<TModel, TView> getterConverter)
        {
            if (modelObject == null)
            {
                throw new ArgumentNullException("modelObject");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }


            // A name that is already registered is silently ignored, even when the call passes
            // another model object or other converters.
            if (!_propertiesByName.ContainsKey(propertyName))
            {
                // Looked up on the model's runtime type, so properties declared only on a subclass
                // are found too.
                PropertyInfo prop = modelObject.GetType().GetProperty(propertyName);
                if (prop == null)
                {
                    throw new ArgumentException("The model object does not have public property " + propertyName);
                }

                MethodInfo getter = prop.GetMethod;
                if (getter == null || !getter.IsPublic)
                {
                    throw new ArgumentException("Property " + propertyName + " has no public get method");
                }

                MethodInfo setter = prop.SetMethod;
                if (setter == null || !setter.IsPublic)
                {
                    throw new ArgumentException("Property " + propertyName + " has no public set method");
                }

                _propertiesByName.Add(propertyName, new Property<TModel, TView>(modelObject, getter, setter, getterConverter, setterConverter));

                // cleanup before attaching
                modelObject.PropertyChanged -= Model_PropertyChanged;

                // Removing first keeps one subscription per model object when several of its
                // properties are registered; removing a handler that is not attached does nothing.
                modelObject.PropertyChanged += Model_PropertyChanged;
            }
        }

        protected void RegisterProperty<T>(INotifyPropertyChanged modelObject, string propertyName)
        {
            // No converters, so the shadow holds the model value unchanged.
            RegisterProperty<T, T>(modelObject, propertyName, default(Func<T, T>), default(Func<T, T>));
        }

        /// <summary>
        /// Routes StoreProperty calls through SetProperty so they are validated against the model.
        /// </summary>
        protected override void StoreProperty(string propertyName, object value) => SetProperty(propertyName, value);

        protected void SetProperty(string propertyName, object value)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // Null is rejected here, so a property cannot be cleared to null through this path.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!_propertiesByName.ContainsKey(propertyName))
            {
                throw new ArgumentOutOfRangeException("Property " + propertyName + " needs to be registered first.");
            }

            // The shadow is set before validation, so if the model setter throws, the view keeps
            // showing the rejected value while the model keeps its old one. SetProperty raises no
            // PropertyChanged itself; that comes from Model_PropertyChanged when the model reports
            // the change.
            _propertiesByName[propertyName].Set(value);

            Validate(propertyName);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name; T must match the type stored in
        /// the shadow.
        /// </summary>
        protected override T GetProperty<T>([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (!_propertiesByName.ContainsKey(propertyName))
            {
                throw new ArgumentOutOfRangeException("Property " + propertyName + " needs to be registered first.");
            }

            // First time around for this object, try to validate that the model object does have a valid value
            var property = _propertiesByName[propertyName];
            if (!property.CheckedForInitialError)
            {
                // Set before the attempt, so a property whose model value fails is not rechecked
                // on every read.
                property.CheckedForInitialError = true;
                try
                {
                    // Writes the shadow, just loaded from the model, back through the setter, so a
                    // model value that its own setter would reject is reported as an error on
                    // first display.
                    property.ApplyToModel();
                }
                catch (Exception exception)
                {
                    SetError(propertyName, exception.Message);
                }
            }

            return (T)property.Get();
        }

        /// <summary>
        /// A forced reload discards any pending rejected input; each property is then revalidated
        /// with its dependencies, which also clears stale errors.
        /// </summary>
        protected void ResetToModelValues()
        {
            foreach (var modelProperty in _propertiesByName)
            {
                modelProperty.Value.ReloadFromModel(true);
                RaisePropertyChanged(modelProperty.Key);
                Validate(modelProperty.Key);
            }
        }

        /// <summary>
        /// The order of the two names does not matter, because Validate searches both positions. A
        /// null exceptionType never matches a thrown exception, so such a pair is only revalidated
        /// together.
        /// </summary>
        protected void RegisterPropertyDependency(string propertyNameOne, string propertyNameTwo, Type exceptionType)
        {
            if (string.IsNullOrEmpty(propertyNameOne))
            {
                throw new ArgumentNullException("propertyNameOne");
            }

            if (string.IsNullOrEmpty(propertyNameTwo))
            {
                throw new ArgumentNullException("propertyNameTwo");
            }

            if (!_propertiesByName.ContainsKey(propertyNameOne))
            {
                throw new ArgumentOutOfRangeException("Property " + propertyNameOne + " needs to be registered first.");
            }

            if (!_propertiesByName.ContainsKey(propertyNameTwo))
            {
                throw new ArgumentOutOfRangeException("Property " + propertyNameTwo + " needs to be registered first.");
            }

            _dependencies.Add(new Tuple<Tuple<string, string>, Type>(new Tuple<string, string>(propertyNameOne, propertyNameTwo), exceptionType));
        }


        #endregion Interaction with deriving classes

        #region Implementation details

        private void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // An empty name means all properties changed; the list copy keeps the loop valid
                // if a PropertyChanged handler registers a property meanwhile. Reloads are not
                // forced, so equivalent pending input is kept.
                foreach (var modelProperty in _propertiesByName.ToList())
                {
                    modelProperty.Value.ReloadFromModel(false);
                    RaisePropertyChanged(modelProperty.Key);
                }

                return;
            }

            // The sender is not checked, so a matching name from any subscribed model reloads that
            // entry; other names are ignored.
            if (_propertiesByName.ContainsKey(e.PropertyName))
            {
                _propertiesByName[e.PropertyName].ReloadFromModel(false);
                RaisePropertyChanged(e.PropertyName);
            }
        }

        public void SetError(string propertyName, string error)
        {
            if (!_errorsByProperty.ContainsKey(propertyName))
            {
                var errors = new List<string> { error };
                _errorsByProperty.Add(propertyName, errors);
            }
            else
            {
                // Replacing keeps one message per property; ErrorsChanged is raised even when the
                // message is unchanged.
                _errorsByProperty[propertyName].Clear();
                _errorsByProperty[propertyName].Add(error);
            }

            RaiseErrorsChanged(propertyName);
        }

        public void ClearError(string propertyName)
        {
            // Raises ErrorsChanged only when an entry existed, so clearing a valid property raises
            // no event.
            if (_errorsByProperty.ContainsKey(propertyName))
            {
                _errorsByProperty.Remove(propertyName);
                RaiseErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Worked case with a pair (Start, End, typeof(ArgumentException)): if setting Start past
        /// End makes the Start setter throw ArgumentException, both properties get its message.
        /// Fixing End later clears End's error, applies it, then revalidates Start, which clears
        /// Start's error once its shadow is accepted.
        /// </summary>
        public void Validate(string propertyName, bool followDependencies = true)
        {
            try
            {
                // clear the errors.
                ClearError(propertyName);

                _propertiesByName[propertyName].ApplyToModel();

                // also validate all those who depend on this property
                if (followDependencies)
                {
                    var dependentsOne = _dependencies.Where((d) => d.Item1.Item1 == propertyName);
                    foreach (var dependentOne in dependentsOne)
                    {
                        // followDependencies is false on these calls so partners do not revalidate
                        // back and recurse indefinitely; their own failures are caught inside
                        // those calls.
                        Validate(dependentOne.Item1.Item2, false);
                    }

                    var dependentsTwo = _dependencies.Where((d) => d.Item1.Item2 == propertyName);
                    foreach (var dependentTwo in dependentsTwo)
                    {
                        Validate(dependentTwo.Item1.Item1, false);
                    }
                }
            }
            catch (Exception exception)
            {
                // Partners are not revalidated on failure, so any error they already have stays
                // unless it is replaced below.
                SetError(propertyName, exception.Message);

                // propagate the exception to all interested fields
                var dependentsOne = _dependencies.Where((d) => d.Item1.Item1 == propertyName && exception.GetType() == d.Item2);
                // Matching uses GetType(), so the thrown type must equal the registered type
                // exactly; a subclass does not match.
                foreach (var dependentOne in dependentsOne)
                {
                    SetError(dependentOne.Item1.Item2, exception.Message);
                }

                var dependentsTwo = _dependencies.Where((d) => d.Item1.Item2 == propertyName && exception.GetType() == d.Item2);
                foreach (var dependentTwo in dependentsTwo)
                {
                    SetError(dependentTwo.Item1.Item1, exception.Message);
                }
            }
        }

        #endregion Implementation details
    }
}
