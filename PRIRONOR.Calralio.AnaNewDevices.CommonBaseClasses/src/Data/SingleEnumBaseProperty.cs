/*
 * Wraps an enum-valued device property for the view, adding its option list, XML attribute name,
 * visibility and selected value on top of the string wrapper. The constructor registers
 * NewSelectedValue and IsVisible against the wrapped property, and both are then read and written
 * through GetProperty and SetProperty. The command forwards its enum argument into the
 * NewSelectedValue setter.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class SingleEnumBaseProperty : SingleStringBaseProperty
    {
        /// <summary>
        /// The _enum property
        /// </summary>
        private readonly EnumBaseProperty _enumProperty;

        /// <summary>
        /// Property returns the same object passed to the constructor, so this cast always succeeds
        /// here.
        /// </summary>
        public ObservableCollection<Enum> EnumList => ((EnumBaseProperty)Property).EnumList;

        public string XmlAttributeName => _enumProperty.XmlAttributeName;

        public DelegateCommand<Enum> UpdateNewSelectedValueCommand { get; }

        public bool IsVisible
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged();
            }
        }

        public Enum NewSelectedValue
        {
            get { return GetProperty<Enum>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged();
            }
        }

        public SingleEnumBaseProperty(EnumBaseProperty property) : base(property)
        {
            _enumProperty = property;

            RegisterProperty<Enum>(Property, nameof(NewSelectedValue));
            RegisterProperty<bool>(_enumProperty, nameof(IsVisible));

            UpdateNewSelectedValueCommand = new DelegateCommand<Enum>(UpdateNewSelectedValue);
        }

        private void UpdateNewSelectedValue(Enum value)
        {
            NewSelectedValue = value;
        }
    }
}
