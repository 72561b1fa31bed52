/*
 * Builds the burette calibration input record by merging fixed calibration parameters with
 * defaults stored on disk. GetInputRecord first calls GetBuretteCalibrationInputRecord. That
 * method loads the first resource of a PdkDb file under the certificate export storage path when
 * the file exists. Otherwise it returns a record with empty sub-records. The burette serial number
 * comes from the constructor, while volume, DDrive serial and balance data come from the loaded
 * record. The test type handed to the base class then picks the relative target volume and the
 * replicate count.
 */
using System;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class BuretteCalibrationSettings : ModuleTestBaseSettings
    {
        /// <summary>
        /// Expression-bodied, so the path is evaluated on each access rather than stored.
        /// </summary>
        private string _path => CommonBaseConstants.CertificateExportStoragePath;
        private string _fullPath => Path.Combine(_path, AquariusConstants.BuretteCalibrationInputtFileName);
        /// <summary>
        /// Written as the burette snr in GetInputRecord; for the burette, only the volume is taken
        /// from the stored defaults.
        /// </summary>
        private readonly string _buretteSerialNumber;

        public BuretteCalibrationSettings(string buretteSerialNumber, AquariusTest testType) :
            base(testType)
        {
            _buretteSerialNumber = buretteSerialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            var defaultInputRecord = GetBuretteCalibrationInputRecord();
            var parameter = new LarsBuretteCalibrationRecord
            {
                burette = new LarsBurette
                {
                    snr = _buretteSerialNumber,
                    volume = defaultInputRecord.Volume,
                    volume_unit = ECommonUnit.eCommonUnit_mL
                },
                ddrive = new LarsDDrive()
                {
                    snr = defaultInputRecord.DDriveSerialNumber
                },
                balance = new LarsBalanceInputRecord
                {
                    snr = defaultInputRecord.BalanceRecord.SerialNumber,
                    info = defaultInputRecord.BalanceRecord.BalanceModel
                }
            };
            // The stored BalanceConnected string is parsed into the enum. Yes marks the balance as
            // connected over USB, and No marks it disconnected. A string that fails to parse, or
            // any other enum value, leaves connected and balance_type at their defaults.
            if (Enum.TryParse(defaultInputRecord.BalanceRecord.BalanceConnected, out BalanceConnected combi))
            {
                if (combi == BalanceConnected.Yes)
                {
                    parameter.balance.connected = true;
                    parameter.balance.balance_type = EBalanceType.eBalanceType_Usb;
                }
                else if (combi == BalanceConnected.No)
                {
                    parameter.balance.connected = false;
                }
            }

            // The target is a percentage, since its unit is set to Percent below. For example,
            // CalibrateBurette50Percent gives 50 with 6 replicates, while
            // CalibrateISOBurette50Percent gives 50 with 10. A test type not listed in the switch
            // leaves both values at 0.
            decimal targetVolume = new decimal();
            long numberOfRep = 0;
            switch (TestType)
            {
                case AquariusTest.CalibrateBurette10Percent:
                case AquariusTest.CalibrateReferenceBurette10Percent:
                case AquariusTest.CalibrateISOBurette10Percent:
                    targetVolume = 10;
                    numberOfRep = 10;
                    break;
                case AquariusTest.CalibrateBurette50Percent:
                case AquariusTest.CalibrateReferenceBurette50Percent:
                    targetVolume = 50;
                    numberOfRep = 6;
                    break;
                case AquariusTest.CalibrateBurette100Percent:
                case AquariusTest.CalibrateReferenceBurette100Percent:
                    targetVolume = 100;
                    numberOfRep = 5;
                    break;
                case AquariusTest.CalibrateISOBurette50Percent:
                    targetVolume = 50;
                    numberOfRep = 10;
                    break;
                case AquariusTest.CalibrateISOBurette100Percent:
                    targetVolume = 100;
                    numberOfRep = 10;
                    break;
            }

            // Only one parameter set is sent, and reset_to_zero is always false.
            parameter.sequence_main_result = new[]
            {
                new LarsBuretteCalibrationParameters
                {
                    number_of_replicates = numberOfRep,
                    rel_target_volume = (decfloat)targetVolume,
                    rel_target_volume_unit = ECommonUnit.eCommonUnit_Percent,
                    reset_to_zero = false
                }
            };

            return parameter;
        }

        protected BuretteCalibrationInputRecord GetBuretteCalibrationInputRecord()
        {
            // Sub-records are created up front so GetInputRecord can read BalanceRecord and its
            // fields without null checks when no file exists.
            var defaultInputRecord = new BuretteCalibrationInputRecord
            {
                Burette10MLDataRecord = new BuretteDataRecord(),
                Burette5MLDataRecord = new BuretteDataRecord(),
                Burette2MLDataRecord = new BuretteDataRecord(),
                BalanceRecord = new BalanceRecord()
            };

            // An existing file replaces these defaults entirely. Its first resource is cast
            // directly, so a file whose first resource is another type makes the cast throw.
            if (File.Exists(_fullPath))
            {
                defaultInputRecord =
                    (BuretteCalibrationInputRecord)PdkDbUtility
                        .LoadPdkDb(_fullPath)
                        .resources[0];
            }

            return defaultInputRecord;
        }
    }
}
