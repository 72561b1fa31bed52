/*
 * Supplies default table values for EUV models on the photometric accuracy page: one SBW entry and
 * five wavelength entries. The table shows only when the current model compatibility is EUV. The
 * base class calls InitializeDefaultValues and reads the two lists through
 * TableValuesDefaultValues and RemovableTableValuesDefaultValues, the latter holding the
 * wavelength entries.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
	public class EuvPhotometricValues : PhotometricAccuracyBaseValues
	{
		private IReadOnlyList<ReferenceMaterialValue> _photometricInfoDefaultValues;
		private IReadOnlyList<PhotometricWavelengthValue> _photometricWavelengthDefaultValues;

		protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _photometricInfoDefaultValues;
		protected override IReadOnlyList<ReferenceMaterialBaseValue> RemovableTableValuesDefaultValues => _photometricWavelengthDefaultValues;
		public override string TableTitle => OsmanthusText.ReferenceMaterialEuv;

		protected override bool IsTableVisible => CurrentModelCompatibility == EModelCompatibility.EUV;

		public override EModelCompatibility ModelCompatibility => EModelCompatibility.EUV;
		
		protected override void InitializeDefaultValues()
		{
			_photometricInfoDefaultValues = new[]
			{
				new ReferenceMaterialValue(OsmanthusText.SBW,"sbw","3",1),
			};

			// All five wavelength entries share the XML name "reference_values" and differ only in
			// the number formatted into their label (1 to 5) and their default value, 440.1 up to
			// 635.1.
			_photometricWavelengthDefaultValues = new[]
			{
				new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 1), "reference_values", "440.1", 190, 1000,1,4,true),
				new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 2), "reference_values", "465.5", 190, 1000,1,4,true),
				new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 3), "reference_values", "546.1", 190, 1000,1,4,true),
				new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 4), "reference_values", "590.6", 190, 1000,1,4,true),
				new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 5), "reference_values", "635.1", 190, 1000,1,4,true),
			};
		}
	}
}
