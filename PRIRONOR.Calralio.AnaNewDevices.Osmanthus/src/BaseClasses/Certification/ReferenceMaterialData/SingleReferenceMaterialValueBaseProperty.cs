/*
 * Wraps a ReferenceMaterialBaseValue as a table row and exposes its XML name, its unit and its
 * visibility. Visibility is registered through RegisterProperty against the wrapped value's
 * IsVisible.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// A reference material value as a table row shows it; the view identifies the row by Id.
    /// </summary>
    public abstract class SingleReferenceMaterialValueBaseProperty : SingleStringBaseProperty
    {
        private readonly ReferenceMaterialBaseValue _property;

        /// <summary>
        /// Each instance gets a new GUID, so every copied row has its own Id.
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Hides the base Property with the narrower type, so callers reach UpdateValues without a
        /// cast.
        /// </summary>
        public new ReferenceMaterialBaseValue Property => _property;

        public string XmlAttributeName => _property.XmlAttributeName;

        public string Unit => _property.Unit;

        public bool IsVisible
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Raised here every time, whether or not SetProperty found a change.
                RaisePropertyChanged();
            }
        }

        protected SingleReferenceMaterialValueBaseProperty(ReferenceMaterialBaseValue property) : base(property)
        {
            _property = property;
            RegisterProperty<bool>(_property, nameof(IsVisible));
        }
    }

    public class SingleStrayLightLimitProperty : SingleReferenceMaterialValueBaseProperty
    {
        public SingleStrayLightLimitProperty(StrayLightLimitProperty property) : base(property)
        {
        }
    }
}
