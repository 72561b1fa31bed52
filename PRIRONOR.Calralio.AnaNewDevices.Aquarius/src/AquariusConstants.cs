/*
 * Holds the string keys that the Aquarius service tooling uses to identify tests, modules, service
 * tools, device properties, test methods, XML input files and export folders. Most of it is fixed
 * literals. Per-unit property addresses are built by putting a unit number into a fixed dotted
 * template, so GetBurettePistonStrokeCounterPropertyAddress(2) gives
 * "Device.Burette2.PistonStrokeCounter". The properties that return dictionaries and paths use
 * expression bodies, so every read builds a new instance that callers can change without affecting
 * anyone else. The other state is the public static fields, which any assignment changes for every
 * reader.
 */
using System.Collections.Generic;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius
{
    /// <summary>
    /// A static-only holder: every member is reached through the class name, and no instance state
    /// is used anywhere.
    /// </summary>
    public class AquariusConstants
    {
        /// <summary>
        /// Identifier used to look up the module-definition table; the code here only defines the
        /// key.
        /// </summary>
        public const string DefineModulesTableId = "DefineModulesData";

        /// <summary>
        /// Identifiers for checks and tests. The value of each one matches its constant name except
        /// BuretteCheck, whose value starts with "D", so compare stored data against the value and
        /// not the member name.
        /// </summary>
        public const string EvaTerminalTests = "EvaTerminalTests";
        public const string EvaMainBoardInterfaceTests = "EvaMainBoardInterfaceTests";
        public const string EvaDeviceBoardInterfaceTests = "EvaDeviceBoardInterfaceTests";
        public const string EvaInternalStirrerTests = "EvaInternalStirrerTests";
        public const string EvaSensorCableTests = "EvaSensorCableTests";
        public const string DDriveCheck = "DDriveCheck";
        public const string DDrivePistonStroke = "DDrivePistonStroke";
        public const string DSensSensorCommunicationTest = "DSensSensorCommunicationTest";
        public const string DSensPolarizedSensorFunctionalTest = "DSensPolarizedSensorFunctionalTest";
        public const string BuretteCheck = "DBuretteCheck";
        public const string DPumpCheck = "DPumpCheck";

        // EVA instrument names
        public static string EvaV1 = "EVA V1";
        /// <summary>
        /// These are plain static fields and not const, so an assignment at runtime changes the
        /// name returned by later reads, including the dictionary built by AquariusModelType.
        /// </summary>
        public static string EvaV3 = "EVA V3";
        public static string EvaC1 = "EVA C1";
        public static string EvaC3 = "EVA C3";

        /// <summary>
        /// Filled once when the type initializes, in the order V1, V3, C1, C3. It copies the string
        /// references at that moment, so later assignments to EvaV1 through EvaC3 do not change the
        /// array.
        /// </summary>
        public static string[] EvaModelNames = { EvaV1, EvaV3, EvaC1, EvaC3 };

        // Module names
        public const string ModuleInfoEva = "Instrument";
        /// <summary>
        /// Display names for module kinds. Some differ from their member names, for example the
        /// dPump module is "Pump" and the generator interface is "Coulometer Board", so match on
        /// these values exactly.
        /// </summary>
        public const string ModuleInfoTerminal = "Terminal";
        public const string ModuleInfoDDrive = "dDrive";
        public const string ModuleInfoBurette = "Burette";
        public const string ModuleInfoDPump = "Pump";
        public const string ModuleInfoDSens = "Sensor";
        public const string ModuleInfoGeneratorElectrode = "Generator Electrode";
        public const string ModuleInfoGeneratorInterface = "Coulometer Board";

        /// <summary>
        /// Known product names per module kind, used as lookup lists. Most hold a single entry.
        /// Because these are mutable arrays on public fields, any caller can replace or edit the
        /// entries for everyone.
        /// </summary>
        public static string[] DDriveNames = { "dDrive" };
        /// <summary>
        /// Three burette sizes in increasing volume order: 2, 5 and 10 mL.
        /// </summary>
        public static string[] BuretteNames = { "Burette 2 mL", "Burette 5 mL", "Burette 10 mL" };
        public static string[] DSensNames = { "dSens M143" };
        public static string[] DPumpNames = { "dPump KF" };
        public static string[] SolventManagerNames = { "Solvent manager" };
        public static string[] GeneratorElectrodeNames = { "Generator Electrode" };
        /// <summary>
        /// Board names recorded for the instrument; the order here is the order a caller iterating
        /// the array will see.
        /// </summary>
        public static string[] BoardNamesForRecord = { "Mainboard", "DeviceBoard", "Backplane" };

        // Service tools assistant
        public const string SensorInterfaceTester = "SensorInterfaceTester";
        /// <summary>
        /// Keys for the external tools that a service assistant may ask for during a procedure.
        /// </summary>
        public const string Micrometer = "Micrometer";
        public const string MicrometerAdapter = "MicrometerAdapter";
        public const string ForceTestTool = "ForceTestTool";
        public const string HomePositionTool = "HomePositionTool";
        public const string DigitalMultimeter = "DigitalMultimeter";
        public const string ResistorAdapterBox = "ResistorAdapterBox";

        /// <summary>
        /// Dotted property addresses on the instrument. Each getter returns the same literal on
        /// every call, and the first segment groups the properties, such as Setup, Service,
        /// Counters or Device.
        /// </summary>
        public static string MainDeviceSerialNumberPropertyAddress { get { return @"Setup.Device.InstrumentSNR"; } }
        public static string MainDeviceInstrumentTypePropertyAddress { get { return @"Setup.Device.InstrumentType"; } }
        public static string MainDeviceFirmwareVersionPropertyAddress { get { return @"Setup.Device.InstrumentFW"; } }
        /// <summary>
        /// The Service.Paired addresses sit next to the Setup.Device ones for instrument type and
        /// serial number, so the two sets can be read and compared.
        /// </summary>
        public static string InstrumentTypeFactoryPropertyAddress { get { return @"Service.Paired.InstrumentType"; } }
        public static string InstrumentSnrFactoryPropertyAddress { get { return @"Service.Paired.InstrumentSNR"; } }
        public static string TerminalSnrPropertyAddress { get { return @"Setup.Device.TerminalSNR"; } }
        /// <summary>
        /// Addresses for service dates and service life; the formats of their values are not set
        /// here.
        /// </summary>
        public static string LastServiceDatePropertyAddress { get { return @"Service.LastDate"; } }
        public static string NextServiceDatePropertyAddress { get { return @"Service.NextDate"; } }
        public static string ServiceLifePropertyAddress { get { return @"Service.ServiceLife"; } }

        public static string ServiceContactPropertyAddress { get { return @"Service.Contact"; } }

        /// <summary>
        /// Usage counter addresses under the Counters group, including LabX, temperature extremes,
        /// power cycles and the strip printer.
        /// </summary>
        public static string LabXPropertyAddress { get { return @"Counters.LabX"; } }

        /// <summary>
        /// Terminal and mainboard each have a min/max temperature pair with the same path pattern,
        /// differing only in the middle segment.
        /// </summary>
        public static string TerminalMinTempPropertyAddress { get { return "Counters.Terminal.MinTemp"; } }

        public static string TerminalMaxTempPropertyAddress { get { return "Counters.Terminal.MaxTemp"; } }

        public static string MainBoardMinTempPropertyAddress { get { return "Counters.Mainboard.MinTemp"; } }

        public static string MainBoardMaxTempPropertyAddress { get { return "Counters.Mainboard.MaxTemp"; } }

        public static string PowerOnOffPropertyAddress { get { return "Counters.PowerOnOff"; } }

        public static string StripPrinterPropertyAddress { get { return "Counters.StripPrinter"; } }

        /// <summary>
        /// These addresses hold how many units of each kind exist. Their values are the valid range
        /// for the numbered Get…PropertyAddress methods below.
        /// </summary>
        public static string DDriveNumberPropertyAddress { get { return "Device.DDrive.Number"; } }

        public static string BuretteNumberPropertyAddress { get { return "Device.Burette.Number"; } }

        public static string DSensNumberPropertyAddress { get { return "Device.Sensor.Number"; } }

        public static string DPumpNumberPropertyAddress { get { return "Device.Pump.Number"; } }

        /// <summary>
        /// The generator electrode count uses the CoulometerElectrode segment, the same one used by
        /// GetGeneratorElectrodeSerialNumberPropertyAddress.
        /// </summary>
        public static string GeneratorElectrodeNumberPropertyAddress { get { return "Device.CoulometerElectrode.Number"; } }

        /// <summary>
        /// Both magnetic stirrer counters sit under Device.MagStirrer; this one has no per-unit
        /// number.
        /// </summary>
        public static string MagneticStirrerRotationNumberPropertyAddress { get { return "Device.MagStirrer.RotationNumber"; } }
        public static string MagneticStirrerUsageTimePropertyAddress { get { return "Device.MagStirrer.UsageTime"; } }

        public static string InitialOperationPropertyAddress { get { return "Service.InitialOperation"; } }

        /// <summary>
        /// A single-segment address with no group prefix, unlike every other property address here.
        /// </summary>
        public static string FactoryResetPropertyAddress { get { return "FactoryReset"; } }

        /// <summary>
        /// Keys for manual confirmation checks, each one a statement the technician confirms; each
        /// value equals its constant name.
        /// </summary>
        public const string TouchFunctionalityWorks = "TouchFunctionalityWorks";

        public const string DisplayWorksWithoutErrors = "DisplayWorksWithoutErrors";

        public const string StatusLightWorks = "StatusLightWorks";

        public const string NoExcessiveNoise = "NoExcessiveNoise";

        public const string LeakageTestSuccessful = "LeakageTestSuccessful";

        public const string ValveTestSuccessful = "ValveTestSuccessful";

        public const string FillAndDrainTestSuccessful = "FillAndDrainTestSuccessful";

        /// <summary>
        /// Built anew on every read. Only None, EvaV1 and EvaV3 have entries, with None mapped to
        /// an empty string. Indexing with any other AquariusModel value throws
        /// KeyNotFoundException, so use TryGetValue where other models can occur.
        /// </summary>
        public static Dictionary<AquariusModel, string> AquariusModelType =>
            new Dictionary<AquariusModel, string>
            {
                {
                    AquariusModel.None, string.Empty
                },
                {
                    AquariusModel.EvaV1, EvaV1
                },
                {
                    AquariusModel.EvaV3, EvaV3
                }
            };

        #region Service Tools Config

        /// <summary>
        /// Maps each test to the method name run on the instrument, and is rebuilt on every read.
        /// Several tests share one method name: both dDrive calibration lengths, the two sensor
        /// cable tests, Terminal and TerminalV2, and all nine burette calibration points. A reverse
        /// lookup from method name to test is therefore not unique, and a test missing from the map
        /// throws when indexed.
        /// </summary>
        public static Dictionary<AquariusTest, string> MethodName => new Dictionary<AquariusTest, string>
        {
            {
                AquariusTest.InternalStirrer, "SANTiEVAFTSTIR"
            },
            {
                AquariusTest.Usb, "SANTiEVAFTUSB"
            },
            {
                AquariusTest.SensorInput, "SANTiEVAFTSENS"
            },
            {
                AquariusTest.EthernetInterface, "SANTiEVAFTLAN"
            },
            {
                AquariusTest.PowerSupply, "SANTiEVAFTPow"
            },
            {
                AquariusTest.Terminal, "SANTiEVAFTTERM"
            },
            {
                AquariusTest.ActorBus, "SANTiEVAFTACT"
            },
            {
                AquariusTest.MovePiston, "SANTidDrFTMP"
            },
            {
                AquariusTest.PistonForce, "SANTidDrFTPF"
            },
            {
                AquariusTest.PistonStroke, "SANTidDrFTPS"
            },
            {
                AquariusTest.DDriveRfid, "SANTidDrFTRFID"
            },
            {
                AquariusTest.RinseBurette, "SANTiBurFTRNSS"
            },
            {
                AquariusTest.BuretteRfid, "SANTiBurFTRFID"
            },
            {
                AquariusTest.SensorCommunication, "SANTidSeFTCOM"
            },
            {
                AquariusTest.SensorFunctional, "SANTidSeFTPol"
            },
            {
                AquariusTest.SensorCable, "SANTidSeFTCbl"
            },
            {
                AquariusTest.SensorCableAdditional, "SANTidSeFTCbl"
            },
            {
                AquariusTest.PolarizedSensorAdjustment, "SANTidSeAdjPol"
            },
            {
                AquariusTest.PistonHomePositionAdjustment, "SANTidDrAdjHom"
            },
            {
                AquariusTest.CalibrateDDrive65mm, "SANTidDrCePC"
            },
            {
                AquariusTest.CalibrateDDrive40mm, "SANTidDrCePC"
            },
            {
                AquariusTest.CalibrateDSens, "SANTidSeCePolC"
            },
            {
                AquariusTest.CalibrateBurette10Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateBurette50Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateBurette100Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateReferenceBurette10Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateReferenceBurette50Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateReferenceBurette100Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateISOBurette10Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateISOBurette50Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.CalibrateISOBurette100Percent, "SANTiBurCeBCS"
            },
            {
                AquariusTest.GeneratorElectrodeInterface, "SANTiCouFTGen"
            },
            {
                AquariusTest.GeneratorElectrodeFunctional, "SANTiCouFTEle"
            },
            {
                AquariusTest.GeneratorInterfaceAdjustment, "SANTiCouAdjGen"
            },
            {
                AquariusTest.CalibrateGeneratorInterface, "SANTiCouCeGen"
            },
            {
                AquariusTest.GeneratorInterfaceCable, "SANTiCouFTCbl"
            },
            {
                AquariusTest.TerminalV2, "SANTiEVAFTTERM"
            },
        };

        #endregion

        #region Rfid Devices

        /// <summary>
        /// Covers only dDrive numbers 1 and 2, and holds the same strings that
        /// GetDDriveSerialNumberPropertyAddress builds for those numbers. The method accepts any
        /// int.
        /// </summary>
        public static Dictionary<int, string> DDriveSerialNumber =>
            new Dictionary<int, string>
            {
                {
                    1, @"Device.DDrive1.SerialNumber"
                },
                {
                    2, @"Device.DDrive2.SerialNumber"
                }
            };


        #endregion
        /// <summary>
        /// No range check on the number: 3 gives "Device.DDrive3.SerialNumber", and 0 or a negative
        /// number is put into the path as is. Callers should stay within the count read from
        /// DDriveNumberPropertyAddress.
        /// </summary>
        public static string GetDDriveSerialNumberPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.SerialNumber";
        }


        /// <summary>
        /// Same template as the serial number, with Id as the last segment.
        /// </summary>
        public static string GetDDriveIdPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.Id";
        }

        /// <summary>
        /// dDrive usage counters all follow "Device.DDrive{n}.&lt;Counter&gt;", with separate
        /// counters for piston strokes, blocked pistons and motor use.
        /// </summary>
        public static string GetDDrivePistonStrokeCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonStrokeCounter";
        }

        public static string GetDDrivePistonBlockedCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonBlockedCounter";
        }

        public static string GetDDrivePistonMotorCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonMotorCounter";
        }

        /// <summary>
        /// Valve counters for a dDrive; burettes have valve counters with the same last segments
        /// under their own Burette{n} prefix.
        /// </summary>
        public static string GetDDriveValveMoveCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.ValveMoveCounter";
        }

        public static string GetDDriveValveBlockedCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.ValveBlockedCounter";
        }

        /// <summary>
        /// The last segment puts HighTemp after Counter, "PistonStrokeCounterHighTemp", while the
        /// method name puts it before, so do not build this path from the method name.
        /// </summary>
        public static string GetDDrivePistonStrokeHighTempCounterPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonStrokeCounterHighTemp";
        }

        /// <summary>
        /// Adjustment values stored per dDrive: piston force, spindle compensation and piston home
        /// position.
        /// </summary>
        public static string GetDDrivePistonForceAdjustmentPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonForceAdjustment";
        }

        public static string GetDDriveSpindleCompensationAdjustmentPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.SpindleCompensationAdjustment";
        }

        public static string GetDDrivePistonHomeAdjustmentPropertyAddress(int dDriveNumber)
        {
            return $"Device.DDrive{dDriveNumber}.PistonHomeAdjustment";
        }
        // Burette
        
        public static string GetBuretteSerialNumberPropertyAddress(int buretteNumber)
        {
            // Burette addresses follow "Device.Burette{n}.<Property>", so burette 1 gives
            // "Device.Burette1.SerialNumber". The number is not checked against
            // BuretteNumberPropertyAddress.
            return $"Device.Burette{buretteNumber}.SerialNumber";
        }

        /// <summary>
        /// Volume is stored per burette, next to the fixed size names in BuretteNames.
        /// </summary>
        public static string GetBuretteVolumePropertyAddress(int buretteNumber)
        {
            return $"Device.Burette{buretteNumber}.Volume";
        }

        public static string GetBuretteValveMoveCounterPropertyAddress(int buretteNumber)
        {
            return $"Device.Burette{buretteNumber}.ValveMoveCounter";
        }

        public static string GetBuretteValveBlockedCounterPropertyAddress(int buretteNumber)
        {
            return $"Device.Burette{buretteNumber}.ValveBlockedCounter";
        }

        /// <summary>
        /// Burette piston counters use the same last segments as the dDrive piston counters,
        /// differing only in the prefix.
        /// </summary>
        public static string GetBurettePistonStrokeCounterPropertyAddress(int buretteNumber)
        {
            return $"Device.Burette{buretteNumber}.PistonStrokeCounter";
        }

        public static string GetBurettePistonBlockedCounterPropertyAddress(int buretteNumber)
        {
            return $"Device.Burette{buretteNumber}.PistonBlockedCounter";
        }

        // Sensor
        public static string GetDSensorSerialNumberPropertyAddress(int dSensorNumber)
        {
            // Sensor addresses use the Sensor{n} segment, matching DSensNumberPropertyAddress with
            // the number placed after "Sensor".
            return $"Device.Sensor{dSensorNumber}.SerialNumber";
        }

        public static string GetDSensorActiveTimePropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.ActiveTime";
        }

        /// <summary>
        /// Offset/gain pairs for the DAC adjustment, one pair ending in IPol and one ending in
        /// UPol. Each pair is read and written per sensor number.
        /// </summary>
        public static string GetDSensorDacAdjOffsetIPolPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.DacAdjOffsetIPol";
        }

        public static string GetDSensorDacAdjGainIPolPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.DacAdjGainIPol";
        }

        public static string GetDSensorDacAdjOffsetUPolPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.DacAdjOffsetUPol";
        }
        public static string GetDSensorDacAdjGainUPolPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.DacAdjGainUPol";
        }

        /// <summary>
        /// Offset/gain pairs for the ADC measurement, one ending in Umeas and one ending in Imeas,
        /// set up like the DAC pairs above.
        /// </summary>
        public static string GetDSensorAdcOffsetUmeasPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.AdcOffsetUmeas";
        }

        public static string GetDSensorAdcGainUmeasPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.AdcGainUmeas";
        }

        public static string GetDSensorAdcOffsetImeasPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.AdcOffsetImeas";
        }

        public static string GetDSensorAdcGainImeasPropertyAddress(int dSensorNumber)
        {
            return $"Device.Sensor{dSensorNumber}.AdcGainImeas";
        }

        // Dosing unit
        public static string GetDPumpSerialNumberPropertyAddress(int dPumpNumber)
        {
            // Pump addresses use the Pump{n} segment, the same as the Number, counter and time
            // addresses below.
            return $"Device.Pump{dPumpNumber}.SerialNumber";
        }

        // Generator Electrode
        public static string GetGeneratorElectrodeSerialNumberPropertyAddress(int generatorElectrodeNumber)
        {
            // The generator electrode is addressed as CoulometerElectrode{n}, so 1 gives
            // "Device.CoulometerElectrode1.SerialNumber".
            return $"Device.CoulometerElectrode{generatorElectrodeNumber}.SerialNumber";
        }

        // Generator Interface
        public static string GetGeneratorInterfaceSerialNumberPropertyAddress(int coulometerBoardNumber)
        {
            // The generator interface is addressed as CoulometerBoard{n}, matching the "Coulometer
            // Board" display name in ModuleInfoGeneratorInterface.
            return $"Device.CoulometerBoard{coulometerBoardNumber}.SerialNumber";
        }

        /// <summary>
        /// Returns the same literal as DPumpNumberPropertyAddress, so either can be used to read
        /// the pump count.
        /// </summary>
        public static string GetDPumpNumber()
        {
            return "Device.Pump.Number";
        }

        /// <summary>
        /// Pump and drain each have a counter, an accumulated time and a maximum time, all
        /// following "Device.Pump{n}.&lt;Property&gt;".
        /// </summary>
        public static string GetDPumpPumpCounter(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.PumpCounter";
        }

        public static string GetDPumpDrainCounter(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.DrainCounter";
        }

        public static string GetDPumpPumpTime(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.PumpTime";
        }

        public static string GetDPumpDrainTime(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.DrainTime";
        }

        /// <summary>
        /// Maximum-time addresses; the units of the stored values are not set here.
        /// </summary>
        public static string GetDPumpPumpMaxTime(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.PumpMaxTime";
        }

        public static string GetDPumpDrainMaxTime(int dPumpNumber)
        {
            return $"Device.Pump{dPumpNumber}.DrainMaxTime";
        }

        /// <summary>
        /// Bare XML file names with no directory part; callers must combine them with a folder.
        /// </summary>
        public static string FunctionalTestsServiceToolsFileName => "ServiceToolDataInputRecord.xml";

        public static string CalibrationServiceToolsFileName => "CalibrationToolDataInputRecord.xml";
         
        public static string CalibrationToolBuretteInputFileName => "CalibrationToolBuretteInputRecord.xml";

        public static string CalibrationToolMultiMeterInputFileName => "CalibrationToolMultiMeterInputRecord.xml";

        public static string CalibrationToolMicrometerInputFileName => "CalibrationToolMicrometerInputRecord.xml";

        public static string CalibrationToolMicrometerAdaptorInputFileName => "CalibrationToolMicrometerAdaptorInputRecord.xml";

        public static string CalibrationToolResistorBoxInputFileName => "CalibrationToolResistorBoxInputRecord.xml";

        public static string DDriveCalibrationInputFileName => "DDriveCalibrationInputRecord.xml";

        /// <summary>
        /// Combined from CommonBaseConstants.CertificateExportStoragePath each time it is read, so
        /// any change to the base path is picked up on the next access.
        /// </summary>
        public static string CalibrationExportStoragePath => Path.Combine(CommonBaseConstants.CertificateExportStoragePath, "Calibration");
        
        /// <summary>
        /// A sibling folder to the calibration export, under the same base path.
        /// </summary>
        public static string DataExportStoragePath => Path.Combine(CommonBaseConstants.CertificateExportStoragePath, "DataExport");

        /// <summary>
        /// The double "t" in this member name, and in BuretteCalibrationInputtFileName, is part of
        /// the identifier callers must use; the file names themselves are spelled normally.
        /// </summary>
        public static string DSensCalibrationInputtFileName => "DSensCalibrationInputRecord.xml";

        public static string BuretteCalibrationInputtFileName => "BuretteCalibrationInputRecord.xml";

        /// <summary>
        /// The last of the calibration input record file names, for the generator interface.
        /// </summary>
        public static string GeneratorInterfaceCalibrationInputFileName => "GeneratorInterfaceCalibrationInputRecord.xml";

        // characters that invalid in file names Windows
        public static char[] InvalidCharacters => (new[]
        {
            '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>',
        });
    }
}
