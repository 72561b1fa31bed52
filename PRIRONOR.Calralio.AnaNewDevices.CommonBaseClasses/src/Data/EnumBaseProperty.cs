using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Abstract Data Object.
    /// </summary>
    public abstract class EnumBaseProperty : StringBaseProperty
    {
        /// <summary>
        /// The New selected value
        /// </summary>
        private Enum _newSelectedValue;

        /// <summary>
        /// The _is visible
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// The _is visible default
        /// </summary>
        private bool _isVisibleDefault;

        /// <summary>
        /// List of possible enum Values 
        /// </summary>
        public abstract ObservableCollection<Enum> EnumList { get; }

        /// <summary>
        /// Called from the NewValue setter and from Reset, so an implementation must map any string
        /// that NewValue can take back onto an enum member; a string it cannot map ends the
        /// assignment before the base value changes.
        /// </summary>
        public abstract void UpdateNewSelectedValue(string stringValue);

        /// <summary>
        /// Name of the Property in the XML File.
        /// </summary>
        /// <value>
        /// The name of the XML attribute.
        /// </value>
        public virtual string XmlAttributeName => "";

        /// <summary>
        /// Typed view of NewValue; assigning it also writes NewValue as the enum's ToString(), so
        /// the two stay in step.
        /// </summary>
        public Enum NewSelectedValue
        {
            get => _newSelectedValue;

            set
            {
                // Calls Equals on the field, which the constructor fills from the default value,
                // so a null default fails here on the first assignment.
                if (!_newSelectedValue.Equals(value))
                {
                    // Check validity of value. It must be element of EnumList (if EnumList is defined).
                    CheckEnumValue(value);

                    _newSelectedValue = value;
                    // Goes through the overriding NewValue setter, so CheckValue and
                    // UpdateNewSelectedValue run again for this value.
                    NewValue = value.ToString();

                    RaisePropertyChanged();
                }
            }
        }

        public override string NewValue
        {
            get => base.NewValue;

            set
            {
                // Runs before base.NewValue, which calls CheckValue again when CheckValueNeeded is
                // true, so a check must be able to run twice on the same value.
                CheckValue(value);
                UpdateNewSelectedValue(value);

                base.NewValue = value;
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The current value starts empty and the new value starts as the default's ToString(); the
        /// default visibility is kept so that Reset can restore it.
        /// </summary>
        public EnumBaseProperty(string propertyName, Enum enumDefaultSelectedValue, bool isVisible = true) : base(propertyName, enumDefaultSelectedValue.ToString(),"")
        {
            _newSelectedValue = enumDefaultSelectedValue;
            IsVisible = isVisible;
            _isVisibleDefault = isVisible;

        }

        /// <summary>
        /// Updates the default value.
        /// </summary>
        /// <param name="enumDefaultSelectedValue">The enum default selected value.</param>
        public void UpdateDefaultValue(Enum enumDefaultSelectedValue)
        {
            SetDefaultValue(enumDefaultSelectedValue.ToString());
        }

        /// <summary>
        /// Updates the default visibility.
        /// </summary>
        /// <param name="enumDefaultVisibility">if set to <c>true</c> [enum default visibility].</param>
        public void UpdateDefaultVisibility (bool enumDefaultVisibility)
        {
            _isVisibleDefault = enumDefaultVisibility;
        }

        /// <summary>
        /// Visibility is restored first; base.Reset only writes the field and raises no change, so
        /// UpdateNewSelectedValue is needed to bring the typed value back to the default.
        /// </summary>
        public override void Reset()
        {
            IsVisible = _isVisibleDefault;
            base.Reset();

            UpdateNewSelectedValue(NewValue);
        }

        protected virtual void CheckEnumValue(Enum value)
        {
        }

    }
}
