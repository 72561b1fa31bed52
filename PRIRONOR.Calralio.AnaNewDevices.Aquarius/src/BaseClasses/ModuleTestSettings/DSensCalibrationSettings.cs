/*
 * Builds the input record for a sensor calibration run. The sensor's serial number comes from the
 * constructor. Serial numbers and model data for the resistor box and the multimeter come from a
 * pdkdb file in the certificate export folder, if that file exists. The record is given a fixed
 * three-step polarization sequence. The base class writes the result to the import file or returns
 * it as test settings.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.IO;
using CommonBaseConstants = PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CommonBaseConstants;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class DSensCalibrationSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;
        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        /// <summary>
        /// Rebuilt on each read from the export folder and the input file name constant.
        /// </summary>
        private string _fullPath => Path.Combine(this._path, AquariusConstants.DSensCalibrationInputtFileName);
        
        public DSensCalibrationSettings(string serialNumber, AquariusTest testType) : base(testType)
        {
            this._serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            DSensCalibrationInputRecord dSensCalibrationInputRecord = this.GetDSensCalibrationInputRecord();
           
            // When the input file is missing, these values come from newly created, empty data
            // records.
            LarsPolarizedDSensCalibrationRecord record = new LarsPolarizedDSensCalibrationRecord()
            {
                resistor_adapter_box_snr = dSensCalibrationInputRecord.ResistorBoxDataRecord.ResistorBoxRecord.SerialNumber,
                sensor = new LarsSensor { snr = this._serialNumber },
                dvm = new LarsDvm
                {
                    snr = dSensCalibrationInputRecord.MultiMeterDataRecord.MultiMeterRecord.SerialNumber,
                    model = dSensCalibrationInputRecord.MultiMeterDataRecord.MultiMeterRecord.Model,
                    info = dSensCalibrationInputRecord.MultiMeterDataRecord.MultiMeterRecord.Supplier
                }
            };

            // Three steps with the same mode, 10 replicates and delay of 5000 each, differing only
            // in polarization value: -2000, 0, then 2000.
            record.sequence_calibration_parameters = new LarsSensorCalibrationParameters[]
            {
                new LarsSensorCalibrationParameters
                {
                    polarization_mode = ESensorPolarizationMode.eSensorPolarizationMode_Ipol,
                    polarization_value = -2000,
                    number_of_replicates = 10,
                    delay = 5000
                },
                new LarsSensorCalibrationParameters
                {
                    polarization_mode = ESensorPolarizationMode.eSensorPolarizationMode_Ipol,
                    polarization_value = 0,
                    number_of_replicates = 10,
                    delay = 5000
                },
                new LarsSensorCalibrationParameters
                {
                    polarization_mode = ESensorPolarizationMode.eSensorPolarizationMode_Ipol,
                    polarization_value = 2000,
                    number_of_replicates = 10,
                    delay = 5000
                },
            };

            return record;
        }
        
        /// <summary>
        /// Returns empty data records unless the input file exists, in which case it returns the
        /// file's contents.
        /// </summary>
        private DSensCalibrationInputRecord GetDSensCalibrationInputRecord()
        {
            DSensCalibrationInputRecord inputRecord = new DSensCalibrationInputRecord
            {
                ResistorBoxDataRecord = new ResistorBoxDataRecord(),
                MultiMeterDataRecord = new MultiMeterDataRecord()
            };

            if (File.Exists(this._fullPath))
            {
                pdkdb pdkdb = PdkDbUtility.LoadPdkDb(this._fullPath);
                // The file must hold a DSensCalibrationInputRecord as its first resource. An empty
                // resource array, or a different type, makes the index or the cast throw.
                inputRecord = (DSensCalibrationInputRecord)((object[])pdkdb.resources)[0];
            }

            return inputRecord;
        }

    }
}
