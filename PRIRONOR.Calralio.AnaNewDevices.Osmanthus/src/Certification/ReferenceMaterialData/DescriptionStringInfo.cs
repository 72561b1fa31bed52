/*
 * String field info with a read-only flag that turns off the base value check, since
 * CheckValueNeeded returns false. The second constructor builds a new info from an existing one,
 * passing its DefaultValue as the starting value.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
	public class DescriptionStringInfo : CertificateBaseStringInfo
	{
		public bool IsReadonly { get; }

		protected override bool CheckValueNeeded
		{
			get { return false; }
		}

		public DescriptionStringInfo(string propertyName, string xmlAttributeName, bool isReadonly, string propertyValue = "")
			: base(propertyName, xmlAttributeName, propertyValue)
		{
			IsReadonly = isReadonly;
		}

		public DescriptionStringInfo(DescriptionStringInfo descriptionStringInfo)
			: this(descriptionStringInfo.PropertyName, descriptionStringInfo.XmlAttributeName, descriptionStringInfo.IsReadonly, descriptionStringInfo.DefaultValue)
		{
		}
	}
}
