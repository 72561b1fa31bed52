namespace PRIRONOR.Calralio.AnaNewDevices.Cellula
{
    using System.Collections.Generic;
    using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;

    /// <summary>
    /// Constants for cellula
    /// </summary>
    public class CellulaConstants
    {
        /// <summary>
        /// Gets the Serialnumber Property Address.
        /// </summary>
        public static string SerialNumberPropertyAddress
        {
            // These getters return fixed strings that the device matches exactly, including case,
            // so renaming a property here does not rename it on the instrument.
            get { return "Setup.Device.InstrumentSNR"; }
        }

        /// <summary>
        /// Gets the Device Model Name Property Address.
        /// </summary>
        public static string InstrumentTypePropertyAddress
        {
            get { return "Setup.Device.InstrumentType"; }
        }

        /// <summary>
        /// Gets the Software Version of Instrument for Cell Count And Viability.
        /// </summary>
        public static string SWApplicationVersionCellCountAndViabilityAddress
        {
            // The CCV and CC addresses come in pairs, one for cell count with viability and one
            // for cell count alone; code that reads one of a pair usually needs the other.
            get { return "Setup.Device.SWApplicationCCV"; }
        }

        /// <summary>
        /// Gets the Software Version of Instrument for Cell Count.
        /// </summary>
        public static string SWApplicationVersionCellCountAddress
        {
            get { return "Setup.Device.SWApplicationCC"; }
        }

        /// <summary>
        /// Gets the Algo Version of Instrument for Cell Count And Viability.
        /// </summary>
        public static string SWAlgoVersionCellCountAndViabilityAddress
        {
            get { return "Setup.Device.SWAlgorithmCCV"; }
        }

        /// <summary>
        /// Gets the Algo Version of Instrument for Cell Count.
        /// </summary>
        public static string SWAlgoVersionCellCountAddress
        {
            get { return "Setup.Device.SWAlgorithmCC"; }
        }

        /// <summary>
        /// Gets the Software Platform Version of cellula.
        /// </summary>
        public static string SWPlatformVersionAddress
        {
            get { return "Setup.Device.SWPlatform"; }
        }

        /// <summary>
        /// Gets the Last Service Date Property Address.
        /// </summary>
        public static string LastServiceDatePropertyAddress
        {
            // The service date and service life addresses start with Service rather than
            // Setup.Device, so they belong to a different branch of the device's property tree.
            get { return "Service.LastServiceDate"; }
        }

        /// <summary>
        /// Gets the Next Service Date Property Address.
        /// </summary>
        public static string NextServiceDatePropertyAddress
        {
            get { return "Service.NextServiceDate"; }
        }

        /// <summary>
        /// Gets the Service Life Property Address.
        /// </summary>
        public static string ServiceLifePropertyAddress
        {
            get { return "Service.ServiceLife"; }
        }

        /// <summary>
        /// Gets the Free Memory Available Property Address.
        /// </summary>
        public static string FreeMemoryAvailableAddress
        {
            // Free and total memory are read separately; a free-memory percentage needs both, for
            // example 300 free of 1000 total gives 30%.
            get { return "Setup.Device.FreeMemory"; }
        }

        /// <summary>
        /// Gets the Total Memory Available Property Address.
        /// </summary>
        public static string TotalMemoryAvailableAddress
        {
            get { return "Setup.Device.TotalMemory"; }
        }

        /// <summary>
        /// Gets the Total number of measurements Property Address.
        /// </summary>
        public static string TotalNumberMeasurementAddress
        {
            get { return "Setup.Device.TotalNumberMeasurements"; }
        }

        /// <summary>
        /// Gets the Total working time of device Property Address.
        /// </summary>
        public static string TotalWorkingTimeOfDeviceAddress
        {
            get { return "Setup.Device.TotalWorkingTimeDevice"; }
        }

        /// <summary>
        /// Gets the Total working time of battery Property Address.
        /// </summary>
        public static string TotalWorkingTimeOfBatteryAddress
        {
            get { return "Setup.Device.TotalWorkingTimeBattery"; }
        }

        /// <summary>
        /// Gets the Total number of full charging cycles Property Address.
        /// </summary>
        public static string TotalNumberOfFullChargingCyclesAddress
        {
            get { return "Setup.Device.TotalNumberFullChargingCycles"; }
        }

        /// <summary>
        /// Gets the Number of stored measurements Property Address.
        /// </summary>
        public static string NumberOfMeasurementsStoredAddress
        {
            get { return "Setup.Device.NumberMeasurementsStored"; }
        }

        /// <summary>
        /// Gets the Method Name.
        /// </summary>
        public static Dictionary<CellulaTest, string> MethodName
        {
            get
            {
                // A new dictionary is built on every read, so callers may modify the result
                // without affecting later reads, but each access allocates. Indexing with a
                // CellulaTest that has no entry throws KeyNotFoundException; use TryGetValue for
                // tests not listed here.
                return new Dictionary<CellulaTest, string>()
                {
                    {
                        CellulaTest.Concentration_1_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.Concentration_2_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.Concentration_3_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.Concentration_4_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.Concentration_5_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.Concentration_6_Test, "SANCACDPVKSlide"
                    },
                    {
                        CellulaTest.BatteryStateReadout, "SANCACDDiaBat"
                    },
                    {
                        CellulaTest.FanCheck, "SANCACDDiaFan"
                    },
                    {
                        CellulaTest.MemoryAvailabilityCheck, "SANCACDDiaMem"
                    },
                    {
                        CellulaTest.MicroscopeSensorCheck, "SANCACDDiaMSCh"
                    },
                    {
                        CellulaTest.LightSourceCheck, "SANCACDDiaLS"
                    },
                    {
                        CellulaTest.UsbCPortCheck, "SANCACDFunUSB"
                    },
                    {
                        CellulaTest.WiFiModuleCheck, "SANCACDFunWIFI"
                    },
                    {
                        CellulaTest.RfidReaderCheck, "SANCACDFunRFID"
                    },
                    {
                        CellulaTest.AdapterDetectionCheck, "SANCACDFunAdD"
                    },
                    {
                        CellulaTest.SampleCarrierDetection, "SANCACDFunSCD"
                    },
                    {
                        CellulaTest.MicroscopeSensorCleanlinessCheck, "SANCACDDiaMSCl"
                    },
                };
            }
        }

        /// <summary>
        /// Gets characters that are not allowed to be there in a filename.
        /// </summary>
        public static char[] InvalidCharacters
        {
            get
            {
                // A new array is returned on every read, so a caller that alters its copy does not
                // change what other callers see. The list holds both quote characters and the
                // ampersand, which Path.GetInvalidFileNameChars does not, so it is not
                // interchangeable with that method.
                return new char[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' };
            }
        }
    }
}
