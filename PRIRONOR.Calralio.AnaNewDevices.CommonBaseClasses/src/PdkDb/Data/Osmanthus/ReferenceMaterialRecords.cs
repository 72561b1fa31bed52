/*
 * Data classes for the reference material (filter) files and the diagnosis task file of the pdkdb
 * format. Each of the three filter file records pairs a description record with an array of value
 * records, and each value record carries its own model_compatibility.
 * ServiceTool_PhotometricAccuracyFilterRecord takes the _PA description, which adds the method.
 * The diagnosis file holds only its array. Numbers are decfloat values, which can hold no number
 * at all, and the only code with behaviour is ReferenceDiagnosisRecord's copy constructor.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    /// <summary>
    /// Certificate description of a reference material (filter) file.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_DescriptionRecord : GenericRecord, IServiceTool_DescriptionRecord
    {
        public EFilterType filter_type { get; set; }

        public string material_id { get; set; }

        public string username { get; set; }

        public string manufacturer { get; set; }

        public string article_id { get; set; }

        public string serial_id { get; set; }

        public string certificate_id { get; set; }

        /// <summary>
        /// Both dates are plain DateTime values, which hold DateTime.MinValue when unset; nothing
        /// here checks that expired_date lies after certificate_date.
        /// </summary>
        public DateTime certificate_date { get; set; }

        public DateTime expired_date { get; set; }
    }

    /// <summary>
    /// Description of a photometric accuracy filter, which also names the method it certifies.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_DescriptionRecord_PA : ServiceTool_DescriptionRecord
    {
        /// <summary>
        /// The class inherits every description field and adds this one. Only
        /// ServiceTool_PhotometricAccuracyFilterRecord types its description_record as this class;
        /// the wavelength accuracy and stray light files use the base type.
        /// </summary>
        public EPhotometricAccuracyMethod photometric_accuracy_method { get; set; }
    }

    /// <summary>
    /// Certified values of a wavelength accuracy filter for one model compatibility.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReferenceWavelengthAccuracyRecord : GenericRecord, IReferenceBaseRecord
    {
        public EModelCompatibility model_compatibility { get; set; }

        /// <summary>
        /// A decfloat left at its default holds no number (DecimalValue is null), so an unset value
        /// still differs from one that holds 0.
        /// </summary>
        public decfloat sbw { get; set; }

        public decfloat calibration_uncertainty { get; set; }

        /// <summary>
        /// These are plain decfloat numbers, whereas the photometric accuracy record holds one
        /// object per wavelength. An unset array is null, not empty.
        /// </summary>
        public decfloat[] reference_values { get; set; }
    }

    /// <summary>
    /// One certified wavelength of a photometric accuracy filter with its absorbance and its
    /// uncertainty.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReferencePhotometricAccuracyValuesRecord : GenericRecord
    {
        public decfloat wavelength { get; set; }

        public decfloat absorbance { get; set; }

        public decfloat uncertainty { get; set; }
    }

    /// <summary>
    /// Certified values of a photometric accuracy filter for one model compatibility.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReferencePhotometricAccuracyRecord : GenericRecord, IReferenceBaseRecord
    {
        public EModelCompatibility model_compatibility { get; set; }

        public EPhotometricNoiseRMSLimit photometric_noise_rms_limit { get; set; }

        public decfloat sbw { get; set; }

        public ReferencePhotometricAccuracyValuesRecord[] reference_values { get; set; }
    }

    /// <summary>
    /// Certified values of a stray light filter for one model compatibility.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReferenceStrayLigthRecord : GenericRecord, IReferenceBaseRecord
    {
        public EModelCompatibility model_compatibility { get; set; }

        public decfloat sbw { get; set; }

        public decfloat limit { get; set; }

        public decfloat wavelength { get; set; }
    }

    /// <summary>
    /// Diagnosis settings the instrument runs for one model compatibility: a fixed wavelength or a
    /// scan between two wavelengths, with filter position and gain.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReferenceDiagnosisRecord : GenericRecord, IReferenceBaseRecord
    {
        /// <summary>
        /// Declaring the copy constructor removes the implicit parameterless one.
        /// Activator.CreateInstance in PdkDbUtility.LoadPdkDb and XmlSerializer both need a public
        /// parameterless constructor, so this one keeps the class creatable by them.
        /// </summary>
        public ReferenceDiagnosisRecord()
        {
        }

        /// <summary>
        /// Copies the seven properties declared in this class; a null record throws
        /// NullReferenceException on the first read. Every copied member is an enum or the decfloat
        /// struct, so later changes to the copy don't reach the source. Nothing inherited from
        /// GenericRecord is set here.
        /// </summary>
        public ReferenceDiagnosisRecord(ReferenceDiagnosisRecord record)
        {
            model_compatibility = record.model_compatibility;
            diagType = record.diagType;
            diagWavelength = record.diagWavelength;
            diagFilterPos = record.diagFilterPos;
            diagGainDetect = record.diagGainDetect;
            diagScanMinWavelength = record.diagScanMinWavelength;
            diagScanMaxWavelength = record.diagScanMaxWavelength;
        }

        public EModelCompatibility model_compatibility { get; set; }

        public EDiagType diagType { get; set; }

        public decfloat diagWavelength { get; set; }

        public EDiagFilterPos diagFilterPos { get; set; }

        public EDiagGainDetect diagGainDetect { get; set; }

        /// <summary>
        /// Nothing here checks that the minimum lies below the maximum or that either is set, and
        /// the record keeps diagWavelength and both bounds whatever diagType holds.
        /// </summary>
        public decfloat diagScanMinWavelength { get; set; }

        public decfloat diagScanMaxWavelength { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_WavelengthAccuracyFilterRecord : GenericRecord
    {
        /// <summary>
        /// PdkDbUtility writes each record under resources with its class name and finds the class
        /// by that name when loading, so renaming a record class makes files written earlier
        /// unreadable.
        /// </summary>
        public ServiceTool_DescriptionRecord description_record { get; set; }

        public ReferenceWavelengthAccuracyRecord[] reference_values { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_PhotometricAccuracyFilterRecord : GenericRecord
    {
        public ServiceTool_DescriptionRecord_PA description_record { get; set; }

        public ReferencePhotometricAccuracyRecord[] reference_values { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_StrayLightFilterRecord : GenericRecord
    {
        public ServiceTool_DescriptionRecord description_record { get; set; }

        public ReferenceStrayLigthRecord[] reference_values { get; set; }
    }

    /// <summary>
    /// The diagnosis task file: one record per model compatibility.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceTool_DiagnosisRecord : GenericRecord
    {
        /// <summary>
        /// Unlike the three filter files, this file has no description record.
        /// </summary>
        public ReferenceDiagnosisRecord[] reference_values { get; set; }
    }
}
