/*
 * Prepares a generator interface adjustment. GetInputRecord pairs the coul board serial from the
 * constructor with the digital multimeter serial from the base class's service tool data, plus a
 * fixed list of four adjustment steps. CreateConfigFilesAndGetFileNames writes an adjustment
 * limits file to the certificate temp path and returns it first, followed by the base class's
 * files. Nothing here is read from a file; all parameters and limits are constants in code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class GeneratorInterfaceAdjustmentSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;

        public GeneratorInterfaceAdjustmentSettings(string serialNumber, AquariusTest testType) :
            base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            var serviceToolDataInputRecord = GetServiceToolDataInputRecord();
            return new LarsCoulGeneratorAdjustmentInputRecord
            {
                coul_board_snr = _serialNumber,
                dvm_snr = serviceToolDataInputRecord.DigitalMultimeter,
                adjustment_parameters = new[]
                {
                    new LarsCoulGeneratorAdjustmentInputParameter
                    {
                        // The four steps cover 100, 200, 300 and 400 mA in rising order, all with
                        // the same timing: 10 replicates, delay 1000, break 0 and interval 500.
                        // Unlike the calibration settings, there is no 0 mA step.
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent100mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorAdjustmentInputParameter
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent200mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorAdjustmentInputParameter
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent300mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    },
                    new LarsCoulGeneratorAdjustmentInputParameter
                    {
                        generator_current_mode = ELarsCoulGeneratorCurrent.eLarsCoulGeneratorCurrent_CoulGeneratorCurrent400mA,
                        number_of_replicates = 10,
                        delay_time = 1000,
                        break_time = 0,
                        interval = 500
                    }
                }
            };
        }

        public override List<string> CreateConfigFilesAndGetFileNames()
        {
            // The limits file is created before the base list is appended, so it is always the
            // first entry returned.
            List<string> listOfGeneratedConfigFiles = new List<string>
            {
                CreateAdjustmentLimits()
            };
            listOfGeneratedConfigFiles.AddRange(base.CreateConfigFilesAndGetFileNames());
            return listOfGeneratedConfigFiles;
        }

        private string CreateAdjustmentLimits()
        {

            // The limits set a temperature range of 10 to 30 °C. They also cap the relative
            // standard deviation at 0.00005 and the adjustment tolerance at 0.05, both without a
            // unit.
            var adjustmentLimits = new LarsCoulGeneratorAdjustmentLimitsRecord()
            {
                dummy_key = "",
                lower_temperature_limit = (decfloat)10,
                lower_temperature_limit_unit = ECommonUnit.eCommonUnit_Centigrade,
                upper_temperature_limit = (decfloat)30,
                upper_temperature_limit_unit = ECommonUnit.eCommonUnit_Centigrade,
                max_rel_std_dev = (decfloat)(decimal)0.00005,
                max_rel_std_dev_unit = ECommonUnit.eCommonUnit_None,
                max_adjustment_tolerance = (decfloat)(decimal)0.05,
                max_adjustment_tolerance_unit = ECommonUnit.eCommonUnit_None
            };
            pdkdb resource = new pdkdb()
            {
                resources = new List<IGenericRecord> { adjustmentLimits }.ToArray()
            };
            // Same file name and temp folder as the DDrive piston force limits, so whichever save
            // runs later replaces the earlier file.
            string generatedFile = Path.Combine(CommonBaseConstants.CertificateTempPath, "import_limits.xml");
            // The temp folder is created if absent so SavePdkDb has a directory to write into.
            if (!Directory.Exists(CommonBaseConstants.CertificateTempPath))
            {
                Directory.CreateDirectory(CommonBaseConstants.CertificateTempPath);
            }
            PdkDbUtility.SavePdkDb(resource, generatedFile);

            return generatedFile;
        }
    }
}
