/*
 * Supplies the default stray light table for EUV models: a single SBW entry with default "3". The
 * table shows only when the current model compatibility is EUV; the base class reads the list
 * through TableValuesDefaultValues after calling InitializeDefaultValues.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
	public class EuvStrayLightValues : StrayLightBaseValues
	{
		private IReadOnlyList<ReferenceMaterialValue> _strayLighDefaultValues;
		protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _strayLighDefaultValues;

		public override string TableTitle => OsmanthusText.ReferenceMaterialEuv;
		protected override bool IsTableVisible => CurrentModelCompatibility == EModelCompatibility.EUV;

		public override EModelCompatibility ModelCompatibility => EModelCompatibility.EUV;

		protected override void InitializeDefaultValues()
		{
			_strayLighDefaultValues = new[]
			{
				new ReferenceMaterialValue(OsmanthusText.SBW,"sbw","3",1),
			};
		}
	}
}
