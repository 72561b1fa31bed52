/*
 * Builds the DDrive piston calibration input record from three sources: the serial number given to
 * the constructor, micrometer and adapter data loaded from a PdkDb file, and parameters fixed by
 * test type. GetInputRecord calls GetDDriveCalibrationInputRecord first. When the file under the
 * certificate export storage path is missing, the micrometer fields are read from newly created
 * sub-records instead.
 */
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class DDriveCalibrationSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;

        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        private string _fullPath => Path.Combine(_path, AquariusConstants.DDriveCalibrationInputFileName);

        public DDriveCalibrationSettings(string serialNumber, AquariusTest testType) : base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            var defaultInputRecord = GetDDriveCalibrationInputRecord();
            var parameter = new LarsDDrivePistonCalibrationRecord
            {
                ddrive = new LarsDDrive()
                {
                    snr = _serialNumber
                },
                micrometer = new LarsMicrometer()
                {
                    snr = defaultInputRecord.MicrometerDataRecord.MicrometerRecord.SerialNumber,
                    info = defaultInputRecord.MicrometerDataRecord.MicrometerRecord.Model
                },
                micrometer_adapter_snr = defaultInputRecord.MicrometerAdaptorDataRecord.MicrometerAdapterRecord.SerialNumber
            };
            // Stroke length in mm depends on the test type: CalibrateDDrive65mm gives 65 and
            // CalibrateDDrive40mm gives 40. Any other type leaves it at 0.
            decimal strokeLength = new decimal();
            switch (TestType)
            {
                case AquariusTest.CalibrateDDrive65mm:
                    strokeLength = (decimal)65.0;
                    break;
                case AquariusTest.CalibrateDDrive40mm:
                    strokeLength = (decimal)40.0;
                    break;
            }


            parameter.sequence_main_result = new[]
            {
                new LarsDDrivePistonCalibrationParameters
                {
                    // Replicate count and relative stroke are the same for both test types; only
                    // stroke_length varies.
                    number_of_replicates = 50,
                    relative_stroke = (decfloat)(decimal)10.00,
                    relative_stroke_unit = ECommonUnit.eCommonUnit_Percent,
                    stroke_length = (decfloat)strokeLength,
                    stroke_length_unit = ECommonUnit.eCommonUnit_mm,
                }
            };

            return parameter;
        }

        private DDriveCalibrationInputRecord GetDDriveCalibrationInputRecord()
        {
            // The outer data records are created up front so the fallback record does not hold
            // null data records when no file exists.
            var defaultInputRecord = new DDriveCalibrationInputRecord
            {
                MicrometerDataRecord = new MicrometerDataRecord(),
                MicrometerAdaptorDataRecord = new MicrometerAdaptorDataRecord()
            };

            // An existing file replaces this fallback. Its first resource is cast to
            // DDriveCalibrationInputRecord, so the file must hold that type first.
            if (File.Exists(_fullPath))
            {
                defaultInputRecord =
                    (DDriveCalibrationInputRecord)PdkDbUtility
                        .LoadPdkDb(_fullPath)
                        .resources[0];
            }

            return defaultInputRecord;
        }
    }
}
