/*
 * Builds a pdkdb document holding one filter record for a reference material and saves it in the
 * output folder. GenerateXml picks the record class from the tool type and then walks the data
 * items. A DescriptionData item replaces the record with a new one that carries the description,
 * and each value-data item fills reference_values through its matching converter. The converters
 * keep only visible tables and rows and copy named values onto record properties by reflection,
 * storing numeric strings as decfloat. The file name and folder are held in fields while the call
 * runs.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    public class ReferenceMaterialXmlGenerator
    {
        //Member for SaveAs filename
        private string _fileName;
        private string _outputPath;
        /// <summary>
        /// Both fields must be set before this is read, which GenerateXml does first.
        /// </summary>
        private string _fullPath => Path.Combine(_outputPath, _fileName);

        /// <summary>
        /// Value items are expected to match toolType, because the record is cast to the record
        /// class chosen for that type. Items of any other type are ignored.
        /// </summary>
        public void GenerateXml(IEnumerable<object> data, ReferenceMaterialType toolType, string userName, string fileName, string outputPath)
        {
            _fileName = fileName;
            _outputPath = outputPath;
            var pdkDb = new pdkdb();

            GenericRecord record;

            // The default branch covers stray light and every other tool type, so a record exists
            // even when data holds no DescriptionData.
            switch (toolType)
            {
                case ReferenceMaterialType.WavelengthAccuracy:
                    {
                        record = new ServiceTool_WavelengthAccuracyFilterRecord();
                    }
                    break;
                case ReferenceMaterialType.PhotometricAccuracy:
                    {
                        record = new ServiceTool_PhotometricAccuracyFilterRecord();
                    }
                    break;
                default:
                    {
                        record = new ServiceTool_StrayLightFilterRecord();
                    }
                    break;
            }

            foreach (var xmlData in data)
            {
                // The type match is exact, so subclasses of these data types are skipped. A
                // DescriptionData item builds a new record and discards any reference_values set
                // by earlier items, so it has to come before the value items.
                if (xmlData.GetType() == typeof(DescriptionData))
                {
                    switch (toolType)
                    {
                        case ReferenceMaterialType.WavelengthAccuracy:
                            {
                                record = new ServiceTool_WavelengthAccuracyFilterRecord
                                {
                                    description_record = GetDescriptionRecordFromDescriptionData((DescriptionData)xmlData, toolType, userName) as ServiceTool_DescriptionRecord
                                };
                                break;
                            }
                        case ReferenceMaterialType.PhotometricAccuracy:
                            {
                                record = new ServiceTool_PhotometricAccuracyFilterRecord
                                {
                                    description_record = GetDescriptionRecordFromDescriptionData((DescriptionData)xmlData, toolType, userName) as ServiceTool_DescriptionRecord_PA
                                };
                                break;
                            }
                        default:
                            {
                                record = new ServiceTool_StrayLightFilterRecord
                                {
                                    description_record = GetDescriptionRecordFromDescriptionData((DescriptionData)xmlData, toolType, userName) as ServiceTool_DescriptionRecord
                                };
                                break;
                            }
                    }
                }

                if (xmlData.GetType() == typeof(WavelengthAccuracyData))
                {
                    (record as ServiceTool_WavelengthAccuracyFilterRecord).reference_values =
                        GetWavelengthAccuracyRecordFromWavelengthAccuracyData((WavelengthAccuracyData)xmlData).ToArray();
                }
                if (xmlData.GetType() == typeof(PhotometricAccuracyData))
                {
                    var param = (ServiceTool_PhotometricAccuracyFilterRecord)record;
                    // This writes onto the description record, so it relies on description_record
                    // being in place when the photometric data is processed.
                    param.description_record.photometric_accuracy_method = ((PhotometricAccuracyData)xmlData).PhotometricAccuracyMethod;                    
                    param.reference_values =
                        GetPhotometricAccuracyRecordFromPhotometricAccuracyData((PhotometricAccuracyData)xmlData).ToArray();
                }
                if (xmlData.GetType() == typeof(StrayLightData))
                {
                    (record as ServiceTool_StrayLightFilterRecord).reference_values =
                        GetStrayLigthRecordFromStrayLightData((StrayLightData)xmlData).ToArray();
                }
            }

            // Only the single record is saved, and resources takes it as an object array.
            var records = new List<IGenericRecord>();
            records.Add(record);
            pdkDb.resources = records.ToArray<object>();

            // Creates the folder when it is missing, so SavePdkDb can write to the combined path.
            if (!Directory.Exists(_outputPath))
            {
                Directory.CreateDirectory(_outputPath);
            }
            PdkDbUtility.SavePdkDb(pdkDb, _fullPath);
        }

        /// <summary>
        /// The PhotometricAccuracy type gets ServiceTool_DescriptionRecord_PA, which matches the
        /// cast at the call site. All other types get the plain class.
        /// </summary>
        private IServiceTool_DescriptionRecord GetDescriptionRecordFromDescriptionData(
            DescriptionData data, ReferenceMaterialType toolType, string userName)
        {
            IServiceTool_DescriptionRecord record;
            if (toolType == ReferenceMaterialType.PhotometricAccuracy)
            {
                record = new ServiceTool_DescriptionRecord_PA();
            }
            else
            {
                record = new ServiceTool_DescriptionRecord();
            }

            record.filter_type = OsmanthusConstants.FilterTypeFromReferenceMaterialType[toolType];
            record.username = userName;
            
            // Each string info supplies one key/value pair, and keys that are not property names
            // on the description interface are dropped.
            foreach (var keyValuePair in data.StringInfo)
            {
                UpdateDescriptionRecord(((ICertificateInfo)keyValuePair.Property).XmlValue, record);
            }
            // Dates are copied only when present, and a missing date leaves the record's own value
            // as it is.
            if (data.CertificateDates.LastServiceDate.HasValue)
            {
                record.certificate_date = data.CertificateDates.LastServiceDate.Value;
            }
            if (data.CertificateDates.NextServiceDate.HasValue)
            {
                record.expired_date = data.CertificateDates.NextServiceDate.Value;
            }

            return record;
        }
        
        private void UpdateDescriptionRecord(KeyValuePair<string, dynamic> pair, IServiceTool_DescriptionRecord record)
        {
            var recordType = typeof(IServiceTool_DescriptionRecord);
            // Properties are looked up on IServiceTool_DescriptionRecord, not on the runtime
            // class, so a property defined only on the concrete class is never reached. The value
            // is assigned as it is, and SetValue throws if its type does not fit the property.
            bool hasProperty = recordType.GetProperties().Any(x => x.Name == pair.Key);
            if (hasProperty)
            {
                recordType.GetProperty(pair.Key)?.SetValue(record, pair.Value);
            }
        }
        
        private IEnumerable<ReferenceWavelengthAccuracyRecord> GetWavelengthAccuracyRecordFromWavelengthAccuracyData(WavelengthAccuracyData data)
        {
            var wavelengthAccuracyRecords = new List<ReferenceWavelengthAccuracyRecord>();
            // Only visible tables become records.
            var visibleTable = data.ReferenceMaterialTable.Where(x => x.IsVisible);

            foreach (var wavelengthAccuracy in visibleTable)
            {
                var record = new ReferenceWavelengthAccuracyRecord();
                var values = (WavelengthAccuracyBaseValues)wavelengthAccuracy;
                var referenceValues = new List<decfloat>();

                record.model_compatibility = values.ModelCompatibility;

                foreach (var pair in values.XmlValues)
                {
                    UpdateRecord(pair, record);
                }

                // Visible removable values become the reference_values array in enumeration order,
                // each converted from its DecimalValue to decfloat.
                foreach (var property in values.RemovableTableValues.Where(x => x.IsVisible))
                {
                    referenceValues.Add(new decfloat(((ReferenceMaterialBaseValue)property.Property).DecimalValue));
                }

                record.reference_values = referenceValues.ToArray();

                wavelengthAccuracyRecords.Add(record);
            }
            return wavelengthAccuracyRecords;
        }

        /// <summary>
        /// Uses the runtime type of record, so it serves every record class, and keys that name no
        /// property are ignored. When the value is a string that decimal.TryParse accepts under the
        /// current culture, a decfloat is stored; otherwise the original value is stored. For
        /// example, "4" becomes decfloat 4, while "n/a" or a non-string value is set unchanged.
        /// </summary>
        private void UpdateRecord(KeyValuePair<string, dynamic> pair, object record)
        {
            Type type = record.GetType();
            bool hasProperty = type.GetProperties().Any(x => x.Name == pair.Key);
            if (hasProperty)
            {
                decimal value;
                var result = decimal.TryParse(pair.Value as string, out value);
                dynamic newValue = new decfloat(value);
                type.GetProperty(pair.Key)?.SetValue(record, result ? newValue : pair.Value);
            }
        }

        private IEnumerable<ReferencePhotometricAccuracyRecord> GetPhotometricAccuracyRecordFromPhotometricAccuracyData(PhotometricAccuracyData data)
        {
            var photoMetricAccuracyRecords = new List<ReferencePhotometricAccuracyRecord>();
            var visibleTables = data.ReferenceMaterialTable.Where(x => x.IsVisible);

            foreach (var photometricAccuracy in visibleTables)
            {
                var record = new ReferencePhotometricAccuracyRecord();
                var values = (PhotometricAccuracyBaseValues)photometricAccuracy;
                var tables = new List<ReferencePhotometricAccuracyValuesRecord>();

                record.model_compatibility = values.ModelCompatibility;
                // The noise limit comes from the whole data set, so every visible table carries
                // the same value.
                record.photometric_noise_rms_limit = data.PhotometricNoiseRmsLimit;

                foreach (var pair in values.XmlValues)
                {
                    UpdateRecord(pair, record);
                }

                // Each visible removable row becomes one values record, filled by reflection from
                // the XmlValue of each of its wavelength details.
                foreach (var table in values.RemovableTableValues.Where(x => x.IsVisible))
                {
                    var itemRecord = new ReferencePhotometricAccuracyValuesRecord();
                    foreach (var property in ((PhotometricWavelengthValue)table.Property).WavelengthDetails)
                    {
                        UpdateRecord(((ReferenceMaterialBaseValue)property.Property).XmlValue, itemRecord);
                    }
                    tables.Add(itemRecord);
                }

                record.reference_values = tables.ToArray();
                photoMetricAccuracyRecords.Add(record);
            }
            return photoMetricAccuracyRecords;
        }

        private IEnumerable<ReferenceStrayLigthRecord> GetStrayLigthRecordFromStrayLightData(StrayLightData data)
        {
            var strayLightRecords = new List<ReferenceStrayLigthRecord>();
            var visibleTable = data.ReferenceMaterialTable.Where(x => x.IsVisible);

            foreach (var strayLight in visibleTable)
            {
                var record = new ReferenceStrayLigthRecord();
                var values = (StrayLightBaseValues)strayLight;

                record.model_compatibility = values.ModelCompatibility;
                // The wavelength comes from the selected entry of the wavelength enum, converted
                // to decfloat.
                record.wavelength = (decfloat)((WavelengthEnumProperty)values.WavelengthEnum.Property).DecimalValue;

                foreach (var pair in values.XmlValues)
                {
                    UpdateRecord(pair, record);
                }

                strayLightRecords.Add(record);
            }

            // A single table marked for all models is split into an EUV record and an EVIS copy.
            // Only limit, sbw and wavelength are copied, so other values set through XmlValues
            // stay on the EUV record alone. StrayLightData.InitializeWithNewValues reverses this
            // by reading several records as All.
            if (strayLightRecords.Count == 1 && 
                strayLightRecords[0].model_compatibility == EModelCompatibility.All)
            {
                strayLightRecords[0].model_compatibility = EModelCompatibility.EUV;

                var uv = strayLightRecords[0];
                var uvVis = new ReferenceStrayLigthRecord
                {
                    model_compatibility = EModelCompatibility.EVIS,
                    limit = uv.limit,
                    sbw = uv.sbw,
                    wavelength = uv.wavelength
                };

                strayLightRecords.Add(uvVis);
            }

            return strayLightRecords;
        }
    }
}
