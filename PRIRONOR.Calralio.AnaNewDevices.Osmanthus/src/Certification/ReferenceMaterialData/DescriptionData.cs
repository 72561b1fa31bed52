/*
 * Holds the editable description fields of a certificate: a read-only filter type, five string
 * fields and a certification and expiry date pair. InitializeData builds a default info for each
 * field and a live property wrapping a new info made from it. InitializeWithNewValues fills the
 * strings and dates from a record by reflection, matching each field's XML attribute name to a
 * property name on the record. UpdateFilterType sets the filter type from an enum's display name.
 * The date pair is kept outside the base string and date lists, so the error, unsaved, default and
 * reset members add it in by hand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using PRIRONOR.Calralio.Style.Converter;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
	public class DescriptionData : CertificateBaseData
	{
		/// <summary>
		/// Default info for the filter type; _filterType wraps a new info built from it, so this
		/// instance keeps the default.
		/// </summary>
		private DescriptionStringInfo _filterTypeDefaultValue;
		private SingleDescriptionStringProperty _filterType;

		/// <summary>
		/// Parallel lists: entry i of _stringInfo is built from entry i of
		/// _stringInfoDefaultValues, and the casts in InitializeData depend on that order.
		/// </summary>
		private IReadOnlyList<StringBaseProperty> _stringInfoDefaultValues;
		private IReadOnlyList<SingleStringProperty> _stringInfo;

		private CertificateDatesProperty _dateInfo;
		private CertificateDatesInfo _dateInfoDefaultValues;
		
		public SingleDescriptionStringProperty FilterType => _filterType;

		protected override IReadOnlyList<StringBaseProperty> StringInfoDefaultValues => _stringInfoDefaultValues;
		/// <summary>
		/// Both date lists are empty because the two certificate dates live in _dateInfo rather
		/// than in the base date list.
		/// </summary>
		protected override IReadOnlyList<CertificateDateInfo> DateInfoDefaultValues => new List<CertificateDateInfo>();

		public override IReadOnlyList<SingleStringProperty> StringInfo => _stringInfo;
		public override IReadOnlyList<SingleDateProperty> DateInfo => new List<SingleDateProperty>();
		public CertificateDatesProperty CertificateDates => _dateInfo;

		/// <summary>
		/// The date pair is not in the base lists, so its errors and unsaved edits are added here;
		/// without this a bad date would not show in HasErrors.
		/// </summary>
		public override bool HasErrors => base.HasErrors || _dateInfo.HasErrors;
		public override bool HasUnsavedData => base.HasUnsavedData || _dateInfo.HasUnsavedData;

		public string UserName { get; set; }
		public string Manufacturer { get; set; }
		public string ArticleId { get; set; }

		protected override void InitializeData()
		{
			// The third argument marks the filter type read-only; its value is set through
			// UpdateFilterType.
			_filterTypeDefaultValue = new DescriptionStringInfo(OsmanthusText.FilterType, "filter_type", true, "");
			_filterType = new SingleDescriptionStringProperty(new DescriptionStringInfo(_filterTypeDefaultValue));

			_stringInfoDefaultValues = new StringBaseProperty[]
			{
				new CertificateStringInfo(OsmanthusText.ReferenceMaterialId, "material_id", ""),
				//manufacturer
				new CertificateStringInfo(OsmanthusText.Manufacturer, "manufacturer", ""),
				//article
				new OsmanthusCertificateStringInfoForFilename(OsmanthusText.ArticleId, "article_id", ""),
				//serial
				new OsmanthusCertificateStringInfoForFilename(OsmanthusText.FilterSerialNumber, "serial_id", ""),
				//certificateId
				new OsmanthusCertificateStringInfoForCertificateId(OsmanthusText.CertificateId, "certificate_id", "")
			};
			// Each cast must match the concrete type at the same index in the defaults array, or
			// an InvalidCastException is thrown here.
			_stringInfo = new[]
			{
				new SingleStringProperty(new CertificateStringInfo((CertificateStringInfo)_stringInfoDefaultValues[0])),
				new SingleStringProperty(new CertificateStringInfo((CertificateStringInfo)_stringInfoDefaultValues[1])),
				new SingleStringProperty(new OsmanthusCertificateStringInfoForFilename((OsmanthusCertificateStringInfoForFilename)_stringInfoDefaultValues[2])),
				new SingleStringProperty(new OsmanthusCertificateStringInfoForFilename((OsmanthusCertificateStringInfoForFilename)_stringInfoDefaultValues[3])),
				new SingleStringProperty(new OsmanthusCertificateStringInfoForCertificateId((OsmanthusCertificateStringInfoForCertificateId)_stringInfoDefaultValues[4])),
			};

			_dateInfoDefaultValues = new CertificateDatesInfo(OsmanthusText.CertificationDate, OsmanthusText.CertificationExpiryDate);
			_dateInfo = new CertificateDatesProperty(new CertificateDatesInfo(_dateInfoDefaultValues));

			// The date pair is subscribed so that its changes raise this object's PropertyChanged.
			_dateInfo.PropertyChanged += Info_PropertyChanged;
		}

		public void InitializeWithNewValues(IServiceTool_DescriptionRecord serviceTool_DescriptionRecord)
		{
			// A null record leaves every field as it was.
			if (serviceTool_DescriptionRecord != null)
			{
				foreach (SingleStringProperty info in StringInfo)
				{
					try
					{
						// The XML attribute name must equal a public property name on the record,
						// e.g. "material_id" is read from a property named material_id; a missing
						// property gives a null value.
						CertificateBaseStringInfo certificateBaseStringInfo = (CertificateBaseStringInfo) info.Property;
						string name = certificateBaseStringInfo.XmlAttributeName;
						object value = serviceTool_DescriptionRecord.GetType().GetProperty(name)?.GetValue(serviceTool_DescriptionRecord);

						// Any exception from the cast or update is swallowed, so one failing field
						// is skipped and the loop goes on to the next.
						certificateBaseStringInfo.UpdateValue((string)value);
						info.Reset();
					}
					catch
					{
						// ignored
					}
				}

				// DateTime.MinValue in the record counts as no date and is passed on as null; a
				// missing property also gives null.
				DateTime? certificateDate = (DateTime?)serviceTool_DescriptionRecord.GetType().GetProperty("certificate_date")?.GetValue(serviceTool_DescriptionRecord);
				if (certificateDate == DateTime.MinValue)
					certificateDate = null;

				DateTime? certificateExpiryDate = (DateTime?)serviceTool_DescriptionRecord.GetType().GetProperty("expired_date")?.GetValue(serviceTool_DescriptionRecord);
				if (certificateExpiryDate == DateTime.MinValue)
					certificateExpiryDate = null;

				_dateInfo.UpdateValues(certificateDate, certificateExpiryDate);
			}
		}

		/// <summary>
		/// The enum is converted with the "Name" parameter under the invariant culture, and the
		/// string result becomes the filter type's NewValue.
		/// </summary>
		public void UpdateFilterType(ReferenceMaterialType referenceMaterialType)
		{
			string name = (string)new EnumToDisplayAttributeConverter().Convert(referenceMaterialType,
				referenceMaterialType.GetType(), "Name", System.Globalization.CultureInfo.InvariantCulture);
			FilterType.NewValue = name;
		}

		private void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(Info_PropertyChanged));
		}

		/// <summary>
		/// Base fields are restored first, then the date pair from its defaults; with resetValues
		/// true the date pair is also reset, as in ResetValues.
		/// </summary>
		public override void InitializeWithDefaultValues(bool resetValues = false)
		{
			base.InitializeWithDefaultValues(resetValues);

			_dateInfo.UpdateValues(_dateInfoDefaultValues, resetValues);
			if (resetValues)
				_dateInfo.Reset();
		}

		public override void ResetValues()
		{
			base.ResetValues();
			_dateInfo.Reset();
		}
	}
}
