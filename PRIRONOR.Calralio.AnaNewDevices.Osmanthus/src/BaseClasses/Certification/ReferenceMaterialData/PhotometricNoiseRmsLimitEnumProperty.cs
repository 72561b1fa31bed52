/*
 * Offers every value of EPhotometricNoiseRMSLimit as a choice for the filter's RMS limit, starts
 * at ePhotometricNoiseRMSLimit_0A, and accepts a new selection as text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// Selects the RMS limit of the photometric noise test the filter is certified for.
    /// </summary>
    public class PhotometricNoiseRmsLimitEnumProperty : EnumBaseProperty
    {
        /// <summary>
        /// A new collection is built on each read.
        /// </summary>
        public override ObservableCollection<Enum> EnumList =>
            new ObservableCollection<Enum>(Enum.GetValues(typeof(EPhotometricNoiseRMSLimit)).Cast<Enum>());

        public PhotometricNoiseRmsLimitEnumProperty(string propertyName)
            : base(propertyName, EPhotometricNoiseRMSLimit.ePhotometricNoiseRMSLimit_0A, true)
        {
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            // Text that does not parse, such as an empty string, leaves the selection unchanged.
            // Enum.TryParse also accepts a number, even one that matches no member.
            if (Enum.TryParse(stringValue, out EPhotometricNoiseRMSLimit limit))
            {
                NewSelectedValue = limit;
            }
        }
    }
}
