/*
 * Declares the record types for the Osmanthus method result files: each MF output record holds a
 * main results record, and the baseline flatness, photometric noise and photometric drift records
 * also hold a list of chart sections. The wavelength and photometric accuracy results nest one
 * output record per reference wavelength, each with its own status, beside an overall status. The
 * classes hold only auto-properties; the snake_case property names become the element names, and
 * the XmlType and XmlRoot attributes place them in no namespace.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    /// <summary>
    /// Result file of the baseline flatness method: the main results and the charts it drew.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFBaselineFlatnessOutputRecord : GenericRecord, IOutputRecordWithCharts
    {
        public BaselineFlatnessMainResultsRecord main_results { get; set; }

        /// <summary>
        /// A null list writes no element, while an empty array writes an empty element.
        /// </summary>
        public ChartSectionRecord[] chart_section_list { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class PhotometricNoiseMainResultsRecord : GenericRecord, IPhotometricNoiseMainResultsRecord
    {
        /// <summary>
        /// A short, so a duration above 32767, such as 40000, cannot be read into it; duration_unit
        /// gives its unit.
        /// </summary>
        public short duration { get; set; }

        public EOsmanthusCommonUnit duration_unit { get; set; }

        public decfloat wavelength { get; set; }

        public EOsmanthusCommonUnit wavelength_unit { get; set; }

        /// <summary>
        /// The measured noise and its limit each have their own unit field, so the two values need
        /// not share a unit.
        /// </summary>
        public decfloat photometric_noise { get; set; }

        public EOsmanthusCommonUnit photometric_noise_unit { get; set; }

        public decfloat limit { get; set; }

        public EOsmanthusCommonUnit limit_unit { get; set; }

        /// <summary>
        /// An enum value type is never null, so it is always written, with the enum's default if it
        /// was never set.
        /// </summary>
        public EStatus overall_status { get; set; }
    }

    /// <summary>
    /// Result file of the photometric noise methods (with or without reference filter).
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFPhotometricNoiseOutputRecord : GenericRecord, IOutputRecordWithCharts
    {
        public PhotometricNoiseMainResultsRecord main_results { get; set; }

        public ChartSectionRecord[] chart_section_list { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class PhotometricDriftMainResultsRecord : GenericRecord, IPhotometricDriftMainResultsRecord
    {
        /// <summary>
        /// Same fields as the noise results apart from wavelength, with the drift value listed
        /// first.
        /// </summary>
        public decfloat photometric_drift { get; set; }

        public EOsmanthusCommonUnit photometric_drift_unit { get; set; }

        public short duration { get; set; }

        public EOsmanthusCommonUnit duration_unit { get; set; }

        public decfloat limit { get; set; }

        public EOsmanthusCommonUnit limit_unit { get; set; }

        public EStatus overall_status { get; set; }
    }

    /// <summary>
    /// Result file of the photometric drift method.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFPhotometricDriftOutputRecord : GenericRecord, IOutputRecordWithCharts
    {
        public PhotometricDriftMainResultsRecord main_results { get; set; }

        public ChartSectionRecord[] chart_section_list { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class StrayLightMainResultsRecord : GenericRecord, IMainResultsRecord
    {
        /// <summary>
        /// Like the noise results but without a duration: one stray light value at one wavelength,
        /// with its limit.
        /// </summary>
        public decfloat wavelength { get; set; }

        public EOsmanthusCommonUnit wavelength_unit { get; set; }

        public decfloat stray_light { get; set; }

        public EOsmanthusCommonUnit stray_light_unit { get; set; }

        public decfloat limit { get; set; }

        public EOsmanthusCommonUnit limit_unit { get; set; }

        public EStatus overall_status { get; set; }
    }

    /// <summary>
    /// Result file of the stray light method.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFStrayLightOutputRecord : GenericRecord
    {
        /// <summary>
        /// No chart list and no IOutputRecordWithCharts, unlike the noise, drift and flatness
        /// output records.
        /// </summary>
        public StrayLightMainResultsRecord main_results { get; set; }
    }

    /// <summary>
    /// One reference wavelength of the wavelength accuracy method: the wavelength the instrument
    /// found and its deviation from the certified value.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class WavelengthAccuracyOutputRecord : GenericRecord
    {
        /// <summary>
        /// Only the found wavelength and its deviation are kept; the certified value itself is not
        /// stored in this record.
        /// </summary>
        public decfloat wavelength { get; set; }

        public EOsmanthusCommonUnit wavelength_unit { get; set; }

        public decfloat deviation { get; set; }

        public EOsmanthusCommonUnit deviation_unit { get; set; }

        /// <summary>
        /// Status of this wavelength alone; WavelengthAccuracyMainResultsRecord.overall_status
        /// holds the overall one.
        /// </summary>
        public EStatus indiv_status { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class WavelengthAccuracyMainResultsRecord : GenericRecord, IMainResultsRecord
    {
        /// <summary>
        /// One record per reference wavelength, in array order; a null array writes no element.
        /// </summary>
        public WavelengthAccuracyOutputRecord[] output_list { get; set; }

        public EStatus overall_status { get; set; }
    }

    /// <summary>
    /// Result file of the wavelength accuracy method.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFWavelengthAccuracyOutputRecord : GenericRecord
    {
        public WavelengthAccuracyMainResultsRecord main_results { get; set; }
    }

    /// <summary>
    /// One reference wavelength of the photometric accuracy methods: the certified and the
    /// measured absorbance, their deviation and the permitted deviation.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class PhotometricAccuracyOutputRecord : GenericRecord
    {
        public decfloat wavelength { get; set; }

        public EOsmanthusCommonUnit wavelength_unit { get; set; }

        /// <summary>
        /// value_unit is the only unit field for the reference, measured, deviation and limit
        /// values, where the other records pair each value with its own unit.
        /// </summary>
        public decfloat reference_value { get; set; }

        public decfloat measured_value { get; set; }

        public decfloat deviation { get; set; }

        public decfloat limit { get; set; }

        public EOsmanthusCommonUnit value_unit { get; set; }

        public EStatus indiv_status { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class PhotometricAccuracyMainResultsRecord : GenericRecord, IMainResultsRecord
    {
        /// <summary>
        /// Same shape as the wavelength accuracy results: per-wavelength records plus an overall
        /// status.
        /// </summary>
        public PhotometricAccuracyOutputRecord[] output_list { get; set; }

        public EStatus overall_status { get; set; }
    }

    /// <summary>
    /// Result file of the photometric accuracy methods.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MFPhotometricAccuracyOutputRecord : GenericRecord
    {
        public PhotometricAccuracyMainResultsRecord main_results { get; set; }
    }

    /// <summary>
    /// Result file of the baseline adjustment method, as DarkcurrentResultsRecord is that of the
    /// dark current adjustment.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class BaselineResultsRecord : GenericRecord
    {
        /// <summary>
        /// Carries no values or charts, only the outcome status.
        /// </summary>
        public EStatus overall_status { get; set; }
    }
}
