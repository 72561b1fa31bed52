/*
 * Builds a pdkdb document holding a single ServiceToolRecord from a mixed sequence of certificate
 * and test-equipment data objects, and saves it under a caller-given folder and file name; two
 * static builders return filled-in example documents instead. GenerateXml routes each input item
 * by its runtime type: a CertificateData item produces the record itself, and any subclass of
 * TestEquipmentBaseData supplies the record's table_values rows. Both mappings work through
 * reflection, where each source property yields a key/value pair whose key is matched against a
 * record property name and pairs with no matching property are ignored. The target folder and file
 * name live in fields set at the start of each GenerateXml call.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class TestEquipmentXmlGenerator
    {
        private string _fileName;
        private string _outputPath;

        /// <summary>
        /// Joined only when saving, after GenerateXml has set both fields; before that both are
        /// null and Path.Combine would throw. A rooted file name replaces the folder, as
        /// Path.Combine returns the rooted part alone.
        /// </summary>
        private string _fullPath
        {
            get
            {
                return Path.Combine(_outputPath, _fileName);
            }
        }

        /// <summary>
        /// With an empty sequence, a blank ServiceToolRecord is still written. A null element in
        /// data throws on GetType.
        /// </summary>
        public void GenerateXml(IEnumerable<object> data, TestEquipmentType toolType, string userName, string fileName, string outputPath)
        {
            _fileName = fileName;
            _outputPath = outputPath;

            pdkdb xmlTmpValue = new pdkdb();
            ServiceToolRecord serviceToolRecord = new ServiceToolRecord();

            foreach (object dataToTransform in data)
            {
                // Exact type match, so a type derived from CertificateData is not treated as
                // certificate data here.
                if (dataToTransform.GetType() == typeof(CertificateData))
                {
                    // Replaces the record built so far, so table_values are kept only if the
                    // certificate item comes before the test-equipment item in data; with two
                    // certificate items, the later one wins.
                    serviceToolRecord = GetServiceToolRecordFromCertificateData((CertificateData)dataToTransform, toolType, userName);
                }

                // IsSubclassOf is false for TestEquipmentBaseData itself, so only derived types
                // match. Each matching item overwrites table_values, so the last one in data wins.
                if (dataToTransform.GetType().IsSubclassOf(typeof(TestEquipmentBaseData)))
                {
                    var valuesRecords = GetServiceValuesRecordFromTestEquipmentData((TestEquipmentBaseData)dataToTransform);
                    serviceToolRecord.table_values = valuesRecords.ToArray();
                }
            }

            // The resources array always holds exactly this one record, whatever data contained.
            List<IGenericRecord> resources = new List<IGenericRecord>();
            resources.Add(serviceToolRecord);
            xmlTmpValue.resources = resources.ToArray();

            // The folder is created before saving, so a missing output folder does not fail the
            // save.
            if (!Directory.Exists(_outputPath))
            {
                Directory.CreateDirectory(_outputPath);
            }

            // The document goes to PdkDbUtility.SavePdkDb together with the combined folder and
            // file name.
            PdkDbUtility.SavePdkDb(xmlTmpValue, _fullPath);
        }

        /// <summary>
        /// Creates a PdkDb item that only contains voltmeter example data.
        /// </summary>
        /// <returns>
        /// The PdkDb item with the example data.
        /// </returns>
        public static pdkdb CreatePdkDbVoltmeterExample()
        {
            pdkdb xmlTmpValue = new pdkdb();

            ServiceToolRecord serviceToolRecord = new ServiceToolRecord();
            serviceToolRecord.pk = "Servicetool_voltmeter";
            serviceToolRecord.article_id = "MetraHit";
            serviceToolRecord.manufacturer = "Examplefirm";
            serviceToolRecord.certificate_date = new DateTime(2020, 2, 20);
            // The expiry date is derived as exactly two years after the certificate date, keeping
            // day and time.
            serviceToolRecord.expired_date = serviceToolRecord.certificate_date.AddYears(2);
            serviceToolRecord.certificate_id = "X31502FH";
            // This example sets no table_values and leaves appversion unset, unlike
            // CreatePdkDbExample.
            serviceToolRecord.tool_type = EServiceTool.eServiceTool_Voltmeter;
            serviceToolRecord.username = "Jane Example";
            serviceToolRecord.serial_id = "CC281010C";
            List<IGenericRecord> resources = new List<IGenericRecord>();
            resources.Add(serviceToolRecord);
            xmlTmpValue.resources = resources.ToArray();

            return xmlTmpValue;
        }

        /// <summary>
        /// Creates a PdkDb item that only contains meter calibration kit example data.
        /// </summary>
        /// <returns>
        /// The PdkDb item with the example data.
        /// </returns>
        public static pdkdb CreatePdkDbExample()
        {
            pdkdb xmlTmpValue;
            var serviceToolRecord = new ServiceToolRecord();
            // Each row pairs a nominal value with a certified value in kOhm, for NTC 30 kOhm and
            // Pt1000 sensors at several temperatures; the decimal literals are cast to decfloat.
            var values = new List<ServiceValuesRecord>
                             {
                                 new ServiceValuesRecord
                                     {
                                         resistor_designation = "NTC 30 kOhm, 0°C",
                                         resistor_type = EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
                                         nominal_value = (decfloat)94.980m,
                                         certified_value = (decfloat)94.9840m,
                                         unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                     },
                                  new ServiceValuesRecord()
                                     {
                                         resistor_designation = "NTC 30 kOhm, 25°C",
                                         resistor_type = EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
                                         nominal_value = (decfloat)30.000m,
                                         certified_value = (decfloat)29.9870m,
                                         unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                     },
                                  new ServiceValuesRecord()
                                     {
                                         resistor_designation = "NTC 30 kOhm, 50°C",
                                         resistor_type = EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
                                         nominal_value = (decfloat)10.969m,
                                         certified_value = (decfloat)10.9720m,
                                         unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                     },
                                  new ServiceValuesRecord()
                                     {
                                         resistor_designation = "NTC 30 kOhm, 75°C",
                                         resistor_type = EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
                                         nominal_value = (decfloat)4.528m,
                                         certified_value = (decfloat)4.5710m,
                                         unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                     },
                                 new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 0°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.0000m,
                                        certified_value = (decfloat)1.00210m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },
                                new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 0°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.0000m,
                                        certified_value = (decfloat)1.00210m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },
                                 new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 25°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.0000m,
                                        certified_value = (decfloat)1.00210m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },
                                new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 50°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.0974m,
                                        certified_value = (decfloat)1.0976m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },
                                new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 75°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.2899m,
                                        certified_value = (decfloat)1.2901m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },
                                new ServiceValuesRecord
                                    {
                                        resistor_designation = "Pt1000, 100°C",
                                        resistor_type = EServiceTemperatureType.eServiceTemperatureType_PT1000,
                                        nominal_value = (decfloat)1.3851m,
                                        certified_value = (decfloat)1.1360m,
                                        unit = EServiceResistorUnit.eServiceResistorUnit_kOhm
                                    },

                             };




            serviceToolRecord.pk = "Servicetool_calibkit_meter_51302410";
            serviceToolRecord.article_id = "51302410";
            serviceToolRecord.manufacturer = "ExamplefirmGroup";
            // Includes a time of day, which AddYears on the next line carries over to the expiry
            // date.
            serviceToolRecord.certificate_date = new DateTime(2021, 6, 1, 7, 47, 00);
            serviceToolRecord.expired_date = serviceToolRecord.certificate_date.AddYears(2);
            serviceToolRecord.certificate_id = "BC2035HN";
            serviceToolRecord.tool_type = EServiceTool.eServiceTool_Temperature;
            serviceToolRecord.username = "muster-2";
            serviceToolRecord.serial_id = "SN1234";
            serviceToolRecord.table_values = values.ToArray();

            // Unlike the voltmeter example, this document also carries an appversion value.
            xmlTmpValue = new pdkdb { appversion = "1.0" };

            List<IGenericRecord> resources = new List<IGenericRecord>();
            resources.Add(serviceToolRecord);
            xmlTmpValue.resources = resources.ToArray();

            return xmlTmpValue;
        }

        /// <summary>
        /// Builds a fresh record, so nothing from an earlier record carries over. String properties
        /// are applied before date properties, so if both produced the same key, the date value
        /// would win.
        /// </summary>
        private ServiceToolRecord GetServiceToolRecordFromCertificateData(CertificateData data, TestEquipmentType toolType, string userName)
        {
            var serviceToolRecord = new ServiceToolRecord();

            // tool_type must be set first, because the pk lookup on the next line is keyed by it.
            serviceToolRecord.tool_type = SevenDirectConstants.ServiceToolTypeFromTestEquipmentType[toolType];
            serviceToolRecord.pk = SevenDirectConstants.ServiceToolName[serviceToolRecord.tool_type];
            serviceToolRecord.username = userName;

            var strings = data.StringInfo;
            foreach (var entry in strings)
            {
                // XmlValue is unboxed to a string/object pair; a value of any other type throws
                // InvalidCastException here.
                var propertyXmlValue = (KeyValuePair<string, object>)((ICertificateInfo)entry.Property).XmlValue;

                UpdateServiceToolRecord(propertyXmlValue, serviceToolRecord);
            }

            // DateInfo builds new properties on every read from the certificate's current last and
            // next service dates, so the values written are those at the time of this call.
            var dates = data.DateInfo;
            foreach (var entry in dates)
            {
                var propertyXmlValue = (KeyValuePair<string, object>)((ICertificateInfo)entry.Property).XmlValue;

                UpdateServiceToolRecord(propertyXmlValue, serviceToolRecord);
            }

            return serviceToolRecord;
        }

        /// <summary>
        /// Sets one record property by reflection. The key must equal a public property name
        /// exactly and case-sensitively; for example ("manufacturer", value) sets
        /// record.manufacturer, while a key with no such property is silently ignored.
        /// </summary>
        private void UpdateServiceToolRecord(KeyValuePair<string, object> pair, ServiceToolRecord record)
        {
            var type = typeof(ServiceToolRecord);

            if (type.GetProperties().Any(x => x.Name == pair.Key))
            {
                var prop = type.GetProperty(pair.Key);
                prop?.SetValue(record, pair.Value);
            }
        }

        /// <summary>
        /// Produces one ServiceValuesRecord per TestEquipmentInfo entry, in the same order, each
        /// filled from that entry's XmlValues pairs.
        /// </summary>
        private IEnumerable<ServiceValuesRecord> GetServiceValuesRecordFromTestEquipmentData(TestEquipmentBaseData data)
        {
            var retValues = new List<ServiceValuesRecord>();

            foreach (var testEquipment in data.TestEquipmentInfo)
            {
                var testValuesRecord = new ServiceValuesRecord();

                // The cast requires every entry's Property to be a TestEquipmentStringInfo; any
                // other type throws InvalidCastException.
                var testEquipmentMappingProperties = (((TestEquipmentStringInfo)testEquipment.Property).XmlValues);
                foreach(var testEquipmentProperty in testEquipmentMappingProperties)
                {
                    UpdateServiceValuesRecord(testEquipmentProperty, testValuesRecord);
                }
                    retValues.Add(testValuesRecord);
            }

            return retValues;
        }

        /// <summary>
        /// Sets one values-record property by reflection, preferring a numeric form: a string value
        /// that parses as a decimal is stored as a decfloat, anything else is stored unchanged.
        /// Keys without a matching property are ignored.
        /// </summary>
        private void UpdateServiceValuesRecord(KeyValuePair<string, object> pair, ServiceValuesRecord record)
        {
            var type = typeof(ServiceValuesRecord);

            if (type.GetProperties().Any(x => x.Name == pair.Key))
            {
                decfloat tryParsedReturn;
                // The as-cast gives null for non-string values, so TryParse fails and the raw
                // value is used. Parsing uses the current culture, so "94.980" becomes 94.980 only
                // where '.' is the decimal separator.
                var canParse = decimal.TryParse(pair.Value as string, out var retValue);

                // Built even when parsing failed, then holding zero, but only used when canParse
                // is true.
                tryParsedReturn = new decfloat(retValue);
                
                var prop = type.GetProperty(pair.Key);
                prop?.SetValue(record, canParse ? tryParsedReturn : pair.Value);
            }
        }
    }
}
