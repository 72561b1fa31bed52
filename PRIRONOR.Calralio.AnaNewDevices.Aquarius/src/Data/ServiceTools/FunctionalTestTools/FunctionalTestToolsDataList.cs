/*
 * Manages the serial numbers of six functional test tools, plus a name for two of them, loaded
 * from and saved to a pdkdb file under the certificate export storage path. InitializeData reads
 * the first resource of that file as a FunctionalTestToolDataInputRecord, or starts from an empty
 * record, and builds one grouped property per tool. It must run before HasErrors, HasUnsavedData,
 * ResetValues, Save or GetFunctionalTestToolDataInputRecord, which all walk PropertiesList. Save
 * and GetFunctionalTestToolDataInputRecord write each property's NewValue back into the record
 * property named by its XmlAttributeName.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    public class FunctionalTestToolsDataList : ObservableObject, IFunctionalTestToolsDataList
    {
        #region Properties
        
        /// <summary>
        /// Null until InitializeData; each entry groups one tool's serial number and, for the
        /// multimeter and micrometer, its name.
        /// </summary>
        public IReadOnlyList<IMultipleValidatableProperty> PropertiesList { get; private set; }
        
        public virtual bool HasErrors => PropertiesList.Any(property => property.HasErrors);

        public virtual bool HasUnsavedData => PropertiesList.Any(property => property.HasUnsavedData);

        private string _path => CommonBaseConstants.CertificateExportStoragePath;

        private string _fullPath => Path.Combine(_path, AquariusConstants.FunctionalTestsServiceToolsFileName);

        #endregion

        #region methods

        /// <summary>
        /// Builds one entry per functional test tool, filled from the saved tool file when there
        /// is one. The digital multimeter and the micrometer carry a name beside their serial
        /// number.
        /// </summary>
        public void InitializeData()
        {
            // The file is expected to hold the record as its first resource, the same layout Save
            // writes; a different resource type makes the cast throw.
            var record = File.Exists(_fullPath)
                ? (FunctionalTestToolDataInputRecord)PdkDbUtility.LoadPdkDb(_fullPath).resources[0]
                : new FunctionalTestToolDataInputRecord();

            PropertiesList = new List<IMultipleValidatableProperty>
            {
                Tool("Aquarius:PistonForceTool", SerialNumber(nameof(record.PistonForceTool), record.PistonForceTool)),
                Tool("Aquarius:MicrometerAdapter", SerialNumber(nameof(record.MicrometerAdapter), record.MicrometerAdapter)),
                Tool("Aquarius:HomePositionAdjustmentTool", SerialNumber(nameof(record.HomePositionAdjustmentTool), record.HomePositionAdjustmentTool)),
                Tool("Aquarius:ResistorAdapterBox", SerialNumber(nameof(record.ResistorAdapterBox), record.ResistorAdapterBox)),
                Tool("Aquarius:DigitalMultimeter",
                    new ServiceToolName("Aquarius:DigitalMultimeter", nameof(record.DigitalMultimeterName), 20, record.DigitalMultimeterName ?? "", true),
                    SerialNumber(nameof(record.DigitalMultimeter), record.DigitalMultimeter)),
                Tool("Aquarius:Micrometer",
                    new ServiceToolName("Aquarius:Micrometer", nameof(record.MicrometerName), 20, record.MicrometerName ?? "", true),
                    SerialNumber(nameof(record.Micrometer), record.Micrometer))
            };

            // Each group's change is forwarded as this list's PropertyChanged.
            foreach (var properties in PropertiesList)
            {
                properties.PropertyChanged += Info_PropertyChanged;
            }
        }

        private static ServiceToolSerialNumber SerialNumber(string xmlAttributeName, string value)
        {
            return new ServiceToolSerialNumber("Aquarius:ServiceToolSerialNumber", xmlAttributeName, 10, value ?? "");
        }

        /// <summary>
        /// Wraps every given property in a SingleStringProperty and groups them under the tool's
        /// property name.
        /// </summary>
        private static IMultipleValidatableProperty Tool(string propertyName, params StringBaseProperty[] properties)
        {
            return new MultipleValidatableProperty(propertyName, properties.Select(property => (IValidatableDataProperty)new SingleStringProperty(property)).ToList());
        }

        private void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Info_PropertyChanged));
        }

        public void ResetValues()
        {
            foreach (var propertiesList in PropertiesList)
            {
                propertiesList.Reset();
            }
        }

        /// <summary>
        /// Saves the functional test tools data to pdkdb 
        /// </summary>
        public void Save()
        {
            // The export directory may not exist yet on the first save.
            if (!Directory.Exists(_path)) Directory.CreateDirectory(_path);


            // Starts from a new record, so any record field not backed by a property here is
            // written with its default.
            var data = new FunctionalTestToolDataInputRecord();
            foreach (var singleValidatableProperty in PropertiesList)
            {
                foreach (var dataProperty in singleValidatableProperty.Properties)
                {
                    if (dataProperty is SingleStringProperty property)
                    {
                        if (property.Property is ServiceToolSerialNumber serialNumber)
                        {
                            UpdateServiceToolData(serialNumber.XmlAttributeName, serialNumber.NewValue, data);
                            // A property is either a serial number or a name, so the name check is
                            // skipped once it has matched as a serial number.
                            continue;
                        }

                        if (property.Property is ServiceToolName serviceToolName)
                        {
                            UpdateServiceToolData(serviceToolName.XmlAttributeName, serviceToolName.NewValue , data);
                        }
                    }
                }
            }

            var recordsList = new List<IGenericRecord>()
            {
                data
            };
            // A single-resource pdkdb, the layout InitializeData reads back as resources[0].
            var pdkDbTosave = new pdkdb() { resources = recordsList.ToArray() };
            PdkDbUtility.SavePdkDb(pdkDbTosave, _fullPath);
        }

        private void UpdateServiceToolData(string attributeName, string value, FunctionalTestToolDataInputRecord record)
        {
            var recordType = typeof(FunctionalTestToolDataInputRecord);
            // An attribute name with no matching record property is ignored instead of failing.
            var hasItem = recordType.GetProperties().Any(x => x.Name == attributeName);
            if (hasItem)
            {
                recordType.GetProperty(attributeName)?.SetValue(record, value);
            }
        }


        public void Delete()
        {
        }

        public FunctionalTestToolDataInputRecord GetFunctionalTestToolDataInputRecord()
        {
            var record = new FunctionalTestToolDataInputRecord();
            var recordType = record.GetType();
            foreach (var singleValidatableProperty in PropertiesList)
            {
                foreach (var dataProperty in singleValidatableProperty.Properties)
                {
                    if (dataProperty is SingleStringProperty property)
                    {
                        if (property.Property is ServiceToolSerialNumber serialNumber)
                        {
                            // Same walk as Save, but the record is only returned, not written to
                            // disk; unknown attribute names are skipped by the null-conditional
                            // call.
                            recordType.GetProperty(serialNumber.XmlAttributeName)?.SetValue(record, serialNumber.NewValue);
                            continue;
                        }

                        if (property.Property is ServiceToolName serviceToolName)
                        {
                            recordType.GetProperty(serviceToolName.XmlAttributeName)?.SetValue(record, serviceToolName.NewValue);
                        }
                    }
                }
            }

            return record;
        }
        #endregion
    }

}
