/*
 * Manages the data behind a test equipment file: certificate fields plus either the temperature or
 * the conductivity resistor table. InitializeData either loads defaults into all three parts, or
 * reads a file and fills the certificate and the table matching its tool type, setting
 * TestEquipmentType to suit. TestEquipmentType then decides which parts GenerateXml hands to the
 * XML generator and how GetFileName builds the output name. ResetInternal returns everything to
 * defaults and the type to DigitalVoltmeter.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.DSM;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class TestEquipmentDataManagementActivity : DataManagementBaseActivity
    {
        #region Fields

        private readonly CertificateData _certificateData;

        private readonly TemperatureResistorData _temperatureResistorData;

        private readonly ConductivityResistorData _conductivityResistorData;

        private readonly IDsmSession _dsmSession;

        private readonly TestEquipmentXmlGenerator _xmlGenerator;

        /// <summary>
        /// Selects which resistor table, if any, goes into the output and the file name;
        /// DigitalVoltmeter means certificate data only.
        /// </summary>
        private TestEquipmentType _testEquipmentType;

        #endregion

        #region Properties

        public override string Name => AnaSevenText.ServiceToolConfigurationFilesTitle;

        public override string[] FileSignatures => SevenDirectConstants.ServiceToolFileSignatures;

        public TestEquipmentType TestEquipmentType
        {
            get => _testEquipmentType;
            // Raises PropertyChanged only when the value actually changes, so assigning the same
            // type again raises nothing.
            set
            {
                if (value != _testEquipmentType)
                {
                    _testEquipmentType = value;
                    RaisePropertyChanged(nameof(TestEquipmentType));
                }
            }
        }

        public CertificateData CertificateData => _certificateData;

        public TemperatureResistorData TemperatureResistorData => _temperatureResistorData;

        public ConductivityResistorData ConductivityResistorData => _conductivityResistorData;
        #endregion

        #region Construction and Destruction

        public TestEquipmentDataManagementActivity(
            CertificateData certificateData,
            TemperatureResistorData temperatureResistorData,
            ConductivityResistorData conductivityResistorData,
            IDsmSession dsmSession,
            TestEquipmentXmlGenerator xmlGenerator)
        {
            // Only the session is checked for null; the other dependencies are stored as given and
            // used later without checks.
            if (dsmSession == null)
            {
                throw new ArgumentNullException(nameof(dsmSession));
            }

            _certificateData = certificateData;
            _temperatureResistorData = temperatureResistorData;
            _conductivityResistorData = conductivityResistorData;
            _dsmSession = dsmSession;
            _xmlGenerator = xmlGenerator;
        }

        protected override void Initialize()
        {
            // Calls Initialize on the certificate and on both tables, so this throws if any of
            // them was passed as null.
            _certificateData.Initialize();
            _temperatureResistorData.Initialize();
            _conductivityResistorData.Initialize();
        }

        #endregion

        #region Private Method Implementations

        protected override void InitializeData(TestEquipmentManagmentDataFunction function, string fullPath = "")
        {
            switch (function)
            {
                case TestEquipmentManagmentDataFunction.CreateNew:
                    // Both tables are reset, whatever the current TestEquipmentType is.
                    _certificateData.InitializeWithDefaultValues(false);
                    _temperatureResistorData.InitializeWithDefaultValues();
                    _conductivityResistorData.InitializeWithDefaultValues();
                    break;
                case TestEquipmentManagmentDataFunction.Edit:
                    // Expects the file's first resource to be a ServiceToolRecord. A file without
                    // one makes the cast or the index throw, and nothing here catches it.
                    var pdkDb = PdkDbUtility.LoadPdkDb(fullPath);
                    var record = (ServiceToolRecord)((object[])pdkDb.resources)[0];
                    _certificateData.InitializeWithNewValues(record);
                    // Starts from DigitalVoltmeter so that a tool type other than temperature or
                    // resistance leaves the certificate-only type. Only the matching table is
                    // loaded, and the other table keeps its previous values.
                    TestEquipmentType = TestEquipmentType.DigitalVoltmeter;
                    if (record.tool_type == EServiceTool.eServiceTool_Temperature)
                    {
                        _temperatureResistorData.InitializeWithNewValues(record.table_values);
                        TestEquipmentType = TestEquipmentType.MeterCalibrationKit;
                    }
                    else if (record.tool_type == EServiceTool.eServiceTool_Resistance)
                    {
                        _conductivityResistorData.InitializeWithNewValues(record.table_values);
                        TestEquipmentType = TestEquipmentType.CalibrationKitConductivity;
                    }
                    break;
            }
        }

        protected override void GenerateXml()
        {
            IEnumerable<object> dataToProcess = GetDataToProcess();
            // The user's display name from the session goes to the XML generator together with
            // NewFileName and OutputPath.
            _xmlGenerator.GenerateXml(dataToProcess, TestEquipmentType, _dsmSession.User.DisplayName, NewFileName, OutputPath);
        }

        private IEnumerable<object> GetDataToProcess()
        {
            // Certificate data always comes first; at most one table follows, chosen by
            // TestEquipmentType, and DigitalVoltmeter adds none.
            List<object> dataToProcess = new List<object>
            {
                CertificateData
            };
            switch (TestEquipmentType)
            {
                case TestEquipmentType.MeterCalibrationKit:
                    dataToProcess.Add(TemperatureResistorData);
                    break;
                case TestEquipmentType.CalibrationKitConductivity:
                    dataToProcess.Add(ConductivityResistorData);
                    break;
            }

            return dataToProcess;
        }

        protected override string GetFileName()
        {
            StringBuilder sb = new StringBuilder();
            // The name is the serial number, then the signature for the tool type mapped from
            // TestEquipmentType, then, for DigitalVoltmeter only, the certificate number and an
            // underscore, then the last service date as yyyy_MM_dd, then .xml. For serial S1 and
            // certificate C2 on a voltmeter, this gives S1, the signature, C2_, the date and .xml.
            sb.Append(GetCertificateStringValueByName(AnaSevenText.SerialNumber));

            EServiceTool type = SevenDirectConstants.ServiceToolTypeFromTestEquipmentType[TestEquipmentType];

            sb.Append(SevenDirectConstants.ServiceToolFileNameSignature[type]);
            if (TestEquipmentType == TestEquipmentType.DigitalVoltmeter)
            {
                sb.Append(GetCertificateStringValueByName(AnaSevenText.CertificateNumber) + "_");
            }

            sb.Append(GetCertificateDateString());
            sb.Append(".xml");
            return sb.ToString();
        }

        private string GetCertificateStringValueByName(string propertyName)
        {
            try
            {
                // If no field has that name, First throws and an empty string is returned, so that
                // part is left out of the name.
                return CertificateData.StringInfo.First(x => x.PropertyName == propertyName).NewValue;
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetCertificateDateString()
        {
            try
            {
                // A missing date gives null, which StringBuilder.Append adds as nothing. Any
                // exception, such as absent date data, gives an empty string.
                return CertificateData.CertificateDates.LastServiceDate?.ToString("yyyy_MM_dd");
            }
            catch
            {
                return string.Empty;
            }
        }

        protected override void ResetInternal()
        {
            // Unlike CreateNew, this also returns the type to DigitalVoltmeter and passes true to
            // the certificate reset.
            TestEquipmentType = TestEquipmentType.DigitalVoltmeter;
            CertificateData.InitializeWithDefaultValues(true);
            TemperatureResistorData.InitializeWithDefaultValues();
            ConductivityResistorData.InitializeWithDefaultValues();
        }

        #endregion
    }
}
