/*
 * Names every test, adjustment and calibration step for the Aquarius devices. Each member links
 * through a Display attribute to a localized title key in AquariusText, and many also carry an
 * English Description. The members fall into three groups: whole-module functional tests and
 * adjustments, the individual EVA checks with their sub-steps, and calibration entries that pair a
 * module-level item with its measuring points. IBaseModuleManager.GetModuleTestSettings takes one
 * of these values together with a serial number to pick a module's settings.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// No member has an explicit value, so the numbers follow declaration order from
    /// MainDeviceFunctionalTest = 0 up to CalibrateReferenceBurette100Percent = 37. Inserting or
    /// reordering a member renumbers every member after it, which changes any value that is stored
    /// or compared as an integer.
    /// </summary>
    public enum AquariusTest
    {
        #region Test and Adjustment execution
        // Sequential test
        #region Test settings
        [Display(Name = "EvaVxTitle", ResourceType = typeof(Properties.AquariusText))]
        MainDeviceFunctionalTest,

        // Mini executors
        [Display(Name = "DDrivesTitle", ResourceType = typeof(Properties.AquariusText))]
        DDriveFunctionalTest,
        [Display(Name = "DSensM143Title", ResourceType = typeof(Properties.AquariusText))]
        DSensFunctionalTest,
        [Display(Name = "BuretteTitle", ResourceType = typeof(Properties.AquariusText))]
        BuretteFunctionalTest,
        [Display(Name = "DSensAdjustment", ResourceType = typeof(Properties.AquariusText))]
        DDriveAdjustment,
        [Display(Name = "DSensAdjustment", ResourceType = typeof(Properties.AquariusText))]
        DSensAdjustment,
        #endregion Test settings

        #region Eva
        // Main tests
        [Display(Name = "InternalStirrerTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Internal stirrer")]
        InternalStirrer,      
        /// <summary>
        /// Usb is 7, one past InternalStirrer at 6, which opens the EVA checks directly after the
        /// six functional test and adjustment entries (0 to 5).
        /// </summary>
        [Display(Name = "UsbTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("USB")]
        Usb,
        [Display(Name = "SensorInputTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Sensor input")]
        SensorInput,
        [Display(Name = "EthernetInterfaceTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Ethernet interface")]    
        EthernetInterface,
        /// <summary>
        /// PowerSupply, Terminal and DPump have no Description attribute, so only their Display key
        /// describes them, and reading a Description for them finds none.
        /// </summary>
        [Display(Name = "PowerSupplyTitle", ResourceType = typeof(Properties.AquariusText))]
        PowerSupply,
        [Display(Name = "TerminalTitle", ResourceType = typeof(Properties.AquariusText))]
        Terminal,
        [Display(Name = "DPumpTitle", ResourceType = typeof(Properties.AquariusText))]
        DPump,
        [Display(Name = "ActorBusTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Actor bus")]
        ActorBus,

        // Parts of main tests
        [Display(Name = "MovePistonTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Move piston to 100%")]
        MovePiston,
        [Display(Name = "PistonForceTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Piston force test")]
        PistonForce,
        [Display(Name = "PistonStrokeTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Piston stroke test")]
        PistonStroke,

        // dDrive 
        [Display(Name = "RfidReaderTestTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("RFID reader test")]
        DDriveRfid,
        // Burette
        [Display(Name = "RinseBuretteTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Rinse burette")]
        RinseBurette,
        /// <summary>
        /// BuretteRfid reuses the RfidReaderTestTitle key of DDriveRfid, so both show the same
        /// title and only the enum value (17 versus 19) tells them apart.
        /// </summary>
        [Display(Name = "RfidReaderTestTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("RFID reader test")]
        BuretteRfid,
        // DSens
        [Display(Name = "SensorCommunicationTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Sensor communication")]
        SensorCommunication,
        [Display(Name = "SensorFunctionalTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Sensor functional test")]
        SensorFunctional,
        [Display(Name = "SensorCableTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Sensor cable test")]
        SensorCable,
        [Display(Name = "PolarizedSensorTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Polarized sensor")]
        PolarizedSensorAdjustment,
        [Display(Name = "PistonHomePositionTitle", ResourceType = typeof(Properties.AquariusText))]
        [Description("Piston home position")]
        PistonHomePositionAdjustment,
        /// <summary>
        /// Accessories is 25, the last EVA entry, and has no Description.
        /// </summary>
        [Display(Name = "AccessoriesTitle", ResourceType = typeof(Properties.AquariusText))]
        Accessories,
        #endregion Eva

        #region Calibration test settings
        /// <summary>
        /// Each calibration block starts with a module-level entry (DDriveCalibration 26,
        /// DSensCalibration 29, BuretteCalibration 31), followed by its measuring points.
        /// </summary>
        [Display(Name = "CalibrateDDriveTitle", ResourceType = typeof(Properties.AquariusText))]
        DDriveCalibration,
        [Display(Name = "CalibrateDDrive65mm", ResourceType = typeof(Properties.AquariusText))]
        CalibrateDDrive65mm,
        [Display(Name = "CalibrateDDrive40mm", ResourceType = typeof(Properties.AquariusText))]
        CalibrateDDrive40mm,

        [Display(Name = "CalibrateDSensTitle", ResourceType = typeof(Properties.AquariusText))]
        DSensCalibration,
        [Display(Name = "CalibrateDSens", ResourceType = typeof(Properties.AquariusText))]
        CalibrateDSens,

        [Display(Name = "CalibrateBuretteTitle", ResourceType = typeof(Properties.AquariusText))]
        BuretteCalibration,
        [Display(Name = "CalibrateBurette10Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateBurette10Percent,
        [Display(Name = "CalibrateBurette50Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateBurette50Percent,
        [Display(Name = "CalibrateBurette100Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateBurette100Percent,
        /// <summary>
        /// The reference-burette points reuse the burette display keys, so
        /// CalibrateReferenceBurette10Percent (35) shows the same title as
        /// CalibrateBurette10Percent (32). The value, not the title, tells which burette is meant.
        /// </summary>
        [Display(Name = "CalibrateBurette10Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateReferenceBurette10Percent,
        [Display(Name = "CalibrateBurette50Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateReferenceBurette50Percent,
        [Display(Name = "CalibrateBurette100Percent", ResourceType = typeof(Properties.AquariusText))]
        CalibrateReferenceBurette100Percent,
        #endregion Calibration test settings
        #endregion Test and Adjustment execution
    }
}
