/*
 * Builds the generator interface calibration record from two sources: the coul board serial given
 * to the constructor and a multimeter serial read from a stored PdkDb file. GetInputRecord calls
 * GetGeneratorInterfaceCalibrationInputRecord. That method returns the file's first resource when
 * the file exists under the certificate export storage path, and otherwise a record with a newly
 * created multimeter data record. Temperature limits and the five measurement steps are fixed in
 * code and do not depend on the test type.
 */
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class
        GeneratorInterfaceCalibrationSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;

        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        private string _fullPath => Path.Combine(_path, AquariusConstants.GeneratorInterfaceCalibrationInputFileName);

        public GeneratorInterfaceCalibrationSettings(string serialNumber, AquariusTest testType) : base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            var defaultInputRecord = GetGeneratorInterfaceCalibrationInputRecord();
            // Temperature limits are fixed here at -274 to 100 °C, a wider range than the 10 to 30
            // °C in the adjustment limits file.
            return new LarsCoulGeneratorCalibrationRecord
            {
                coul_board = new LarsCoulBoard()
                {
                    snr = _serialNumber
                },
                dvm = new LarsDvm()
                {
                    snr = defaultInputRecord.MultiMeterDataRecord.MultiMeterRecord.SerialNumber
                },
                temperature_limit = new LarsCoulGeneratorTemperatureLimitsRecord()
                {
                    lower_temperature_limit = (decfloat)(decimal)-274.0,
                    lower_temperature_limit_unit = ECommonUnit.eCommonUnit_Centigrade,
                    upper_temperature_limit = (decfloat)(decimal)100,
                    upper_temperature_limit_unit = ECommonUnit.eCommonUnit_Centigrade,
                },
                sequence_main_result = new[]
                {
                    new LarsCoulGeneratorCalibrationParameters()
                    {
                        // The five steps cover 0, 100, 200, 300 and 400 mA in rising order, each
                        // with 10 replicates, delay 1000, break 0 and interval 500. The adjustment
                        // settings use the same timing but start at 100 mA.
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent0mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorCalibrationParameters()
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent100mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorCalibrationParameters()
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent200mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorCalibrationParameters()
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent300mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorCalibrationParameters()
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent400mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },

                }
            };
        }

        private GeneratorInterfaceCalibrationInputRecord GetGeneratorInterfaceCalibrationInputRecord()
        {
            // Only the multimeter data record is created up front, since it is the sole part
            // GetInputRecord reads.
            var defaultInputRecord = new GeneratorInterfaceCalibrationInputRecord
            {
                MultiMeterDataRecord = new MultiMeterDataRecord()
            };

            // An existing file replaces this fallback. Its first resource is cast to
            // GeneratorInterfaceCalibrationInputRecord, so the file must hold that type first.
            if (File.Exists(_fullPath))
            {
                defaultInputRecord =
                    (GeneratorInterfaceCalibrationInputRecord)PdkDbUtility
                        .LoadPdkDb(_fullPath)
                        .resources[0];
            }

            return defaultInputRecord;
        }
    }
}
