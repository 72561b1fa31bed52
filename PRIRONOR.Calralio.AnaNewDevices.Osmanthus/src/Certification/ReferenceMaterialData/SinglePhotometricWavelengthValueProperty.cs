/*
 * Wraps a PhotometricWavelengthValue for binding and exposes its error flag, unsaved-data flag and
 * wavelength details straight from the wrapped value. Every change on the wrapped value is raised
 * again under one fixed name, and Reset hands over to the wrapped value's ResetValues.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using global::System.Collections.Generic;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    public class SinglePhotometricWavelengthValueProperty : SingleReferenceMaterialValueBaseProperty
    {
        private readonly PhotometricWavelengthValue _photometricWavelengthValue;

        public bool HasErrors => _photometricWavelengthValue.HasErrors;
        public bool HasUnsavedData => _photometricWavelengthValue.HasUnsavedData;

        public IReadOnlyList<SingleReferenceMaterialValueProperty> WavelengthDetails => _photometricWavelengthValue.WavelengthDetails;

        public SinglePhotometricWavelengthValueProperty(PhotometricWavelengthValue referenceMaterialBaseValue) :
            base(referenceMaterialBaseValue)
        {
            _photometricWavelengthValue = referenceMaterialBaseValue;
            _photometricWavelengthValue.PropertyChanged += PhotometricWavelengthValue_PropertyChanged;
        }

        private void PhotometricWavelengthValue_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Listeners get this fixed name rather than the name of the property that changed, so
            // they must refresh everything they read from this wrapper.
            this.RaisePropertyChanged("PhotometricWavelengthValue_PropertyChanged");
        }

        public override void Reset()
        {
            _photometricWavelengthValue.ResetValues();
        }
    }
}
