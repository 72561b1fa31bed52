using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// Base class for certificate data (not service history).
    /// </summary>
    public abstract class CertificateBaseData : ObservableObject
    {
        /// <summary>
        /// Default values for string properties.
        /// </summary>
        protected abstract IReadOnlyList<StringBaseProperty> StringInfoDefaultValues { get; }

        /// <summary>
        /// Default values for date properties.
        /// </summary>
        protected abstract IReadOnlyList<CertificateDateInfo> DateInfoDefaultValues { get; }

        /// <summary>
        /// String properties info.
        /// </summary>
        public abstract IReadOnlyList<SingleStringProperty> StringInfo { get; }

        /// <summary>
        /// Date properties info.
        /// </summary>
        public abstract IReadOnlyList<SingleDateProperty> DateInfo { get; }

        /// <summary>
        /// Initializes certificate data information.
        /// </summary>
        protected abstract void InitializeData();

        /// <summary>
        /// Gets a value indicating whether there are any data errors.
        /// </summary>
        public virtual bool HasErrors => StringInfo.Any(x => x.HasErrors) || DateInfo.Any(x => x.HasErrors);

        /// <summary>
        /// Gets a value indicating whether there are any unsaved data values.
        /// </summary>
        public virtual bool HasUnsavedData => StringInfo.Any(x => x.HasUnsavedData) || DateInfo.Any(x => x.HasUnsavedData);

        /// <summary>
        /// Initializes test certificate.
        /// </summary>
        public void Initialize()
        {
            // Derived data must be created first, because the subscriptions below iterate the
            // lists it fills.
            InitializeData();

            foreach (var stringProperty in StringInfo)
            {
                // Any change in a single property is forwarded as a change of this object, so that
                // HasErrors and HasUnsavedData are read again. Calling Initialize twice subscribes
                // the handlers twice.
                stringProperty.PropertyChanged += Info_PropertyChanged;
            }

            foreach (var dateProperty in DateInfo)
            {
                dateProperty.PropertyChanged += Info_PropertyChanged;
            }
        }

        /// <summary>
        /// Initializes properties with default values.
        /// </summary>
        /// <param name="resetValues">True if the properties should also be reset.</param>
        public virtual void InitializeWithDefaultValues(bool resetValues = false)
        {
            // Defaults are matched by index, so StringInfoDefaultValues must hold at least as many
            // entries, in the same order, as StringInfo. The cast requires every property to be a
            // CertificateBaseStringInfo.
            for (var i = 0; i < StringInfo.Count; i++)
            {
                ((CertificateBaseStringInfo)StringInfo[i].Property).UpdateValue(StringInfoDefaultValues[i].DefaultValue);

                if (resetValues)
                {
                    StringInfo[i].Reset();
                }
            }

            // The same index-matching and cast rules apply to DateInfo against
            // DateInfoDefaultValues.
            for (var i = 0; i < DateInfo.Count; i++)
            {
                ((CertificateDateInfo)DateInfo[i].Property).UpdateValue(DateInfoDefaultValues[i].DefaultValue);

                if (resetValues)
                {
                    DateInfo[i].Reset();
                }
            }
        }

        /// <summary>
        /// Used to raise PropertyChanged event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">PropertyChangedEventArgs.</param>
        private void Info_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The event is raised without a specific property name, so listeners cannot tell which
            // property changed.
            RaisePropertyChanged();
        }
        
        /// <summary>
        /// Resets all values
        /// </summary>
        public virtual void ResetValues()
        {
            foreach (var info in StringInfo)
            {
                info.Reset();
            }
            
            foreach (var info in DateInfo)
            {
                info.Reset();
            }
        }
    }
}
