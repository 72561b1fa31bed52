/*
 * Lists test, adjustment and calibration steps and burette volumes, each labelled through Display
 * attributes. DisplayAttribute.GetName() returns the AquariusText resource property named by Name,
 * and nameof turns a misspelled key into a compile error rather than a failed lookup at runtime.
 * No AquariusTest member sets a number, so values run from 0 in declaration order.
 */
using PRIRONOR.Calralio.Workflow;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    /// <summary>
    /// There is no None member, so default(AquariusTest) is MainDeviceFunctionalTest (0), a real
    /// test, and an unset field reads as that test. Adding or moving a member changes the number of
    /// every member after it, for example TerminalV2 is 50 as declared. That matters anywhere these
    /// values are stored or compared as integers.
    /// </summary>
    public enum AquariusTest
    {
        // Functional Tests
        [Display(Name = nameof(AquariusText.EvaVxTitle), ResourceType = typeof(AquariusText))]
        MainDeviceFunctionalTest,
        [Display(Name = nameof(AquariusText.DDrivesTitle), ResourceType = typeof(AquariusText))]
        DDriveFunctionalTest,
        [Display(Name = nameof(AquariusText.DSensM143Title), ResourceType = typeof(AquariusText))]
        DSensFunctionalTest,
        [Display(Name = nameof(AquariusText.BuretteTitle), ResourceType = typeof(AquariusText))]
        BuretteFunctionalTest,
        [Display(Name = nameof(AquariusText.DSensAdjustment), ResourceType = typeof(AquariusText))]
        DDriveAdjustment,
        
        [Display(Name = nameof(AquariusText.DSensAdjustment), ResourceType = typeof(AquariusText))]
        DSensAdjustment,
        [Display(Name = nameof(AquariusText.InternalStirrerTitle), ResourceType = typeof(AquariusText))]
        InternalStirrer,
        [Display(Name = nameof(AquariusText.UsbTitle), ResourceType = typeof(AquariusText))]
        Usb,
        [Display(Name = nameof(AquariusText.SensorInputTitle), ResourceType = typeof(AquariusText))]
        SensorInput,
        [Display(Name = nameof(AquariusText.EthernetInterfaceTitle), ResourceType = typeof(AquariusText))]
        EthernetInterface,
        [Display(Name = nameof(AquariusText.PowerSupplyTitle), ResourceType = typeof(AquariusText))]
        PowerSupply,
        /// <summary>
        /// Shares TerminalTitle with TerminalV2, so both display the same text and only their
        /// values, 11 and 50, tell them apart.
        /// </summary>
        [Display(Name = nameof(AquariusText.TerminalTitle), ResourceType = typeof(AquariusText))]
        Terminal,

        [Display(Name = nameof(AquariusText.DPumpTitle), ResourceType = typeof(AquariusText))]
        DPump,

        [Display(Name = nameof(AquariusText.ActorBusTitle), ResourceType = typeof(AquariusText))]
        ActorBus,
        
        [Display(Name = nameof(AquariusText.MovePistonTitle), ResourceType = typeof(AquariusText))]
        MovePiston,
        [Display(Name = nameof(AquariusText.PistonForceTitle), ResourceType = typeof(AquariusText))]
        PistonForce,
        [Display(Name = nameof(AquariusText.PistonStrokeTitle), ResourceType = typeof(AquariusText))]
        PistonStroke,
        /// <summary>
        /// Uses the same RfidReaderTestTitle text as BuretteRfid, which is 19; this member is 17.
        /// </summary>
        [Display(Name = nameof(AquariusText.RfidReaderTestTitle), ResourceType = typeof(AquariusText))]
        DDriveRfid,
        [Display(Name = nameof(AquariusText.RinseBuretteTitle), ResourceType = typeof(AquariusText))]
        RinseBurette,
        [Display(Name = nameof(AquariusText.RfidReaderTestTitle), ResourceType = typeof(AquariusText))]
        BuretteRfid,

        // Sensor Test Tests
        [Display(Name = nameof(AquariusText.SensorCommunicationTitle), ResourceType = typeof(AquariusText))]
        SensorCommunication,
        [Display(Name = nameof(AquariusText.SensorFunctionalTitle), ResourceType = typeof(AquariusText))]
        SensorFunctional,
        [Display(Name = nameof(AquariusText.SensorCableTitle), ResourceType = typeof(AquariusText))]
        SensorCable,
        [Display(Name = nameof(AquariusText.SensorCableAdditionalTitle), ResourceType = typeof(AquariusText))]
        SensorCableAdditional,

        // Adjustment Test Tests
        [Display(Name = nameof(AquariusText.PolarizedSensorTitle), ResourceType = typeof(AquariusText))]
        PolarizedSensorAdjustment,
        [Display(Name = nameof(AquariusText.PistonHomePositionTitle), ResourceType = typeof(AquariusText))]
        PistonHomePositionAdjustment,

        // Accessories Test Tests
        [Display(Name = nameof(AquariusText.AccessoriesTitle), ResourceType = typeof(AquariusText))]
        Accessories,

        // Calibration
        [Display(Name = nameof(AquariusText.CalibrateDDriveTitle), ResourceType = typeof(AquariusText))]
        DDriveCalibration,
        /// <summary>
        /// CalibrateDDrive65mm and CalibrateDDrive40mm follow DDriveCalibration (27) as 28 and 29,
        /// each with its own text key.
        /// </summary>
        [Display(Name = nameof(AquariusText.CalibrateDDrive65mm), ResourceType = typeof(AquariusText))]
        CalibrateDDrive65mm,
        [Display(Name = nameof(AquariusText.CalibrateDDrive40mm), ResourceType = typeof(AquariusText))]
        CalibrateDDrive40mm,
        [Display(Name = nameof(AquariusText.CalibrateDSensTitle), ResourceType = typeof(AquariusText))]
        DSensCalibration,
        [Display(Name = nameof(AquariusText.CalibrateDSens), ResourceType = typeof(AquariusText))]
        CalibrateDSens,
        [Display(Name = nameof(AquariusText.CalibrateBuretteTitle), ResourceType = typeof(AquariusText))]
        BuretteCalibration,
        /// <summary>
        /// CalibrateBurette10Percent starts the first of three parallel percentage sets: standard
        /// 33 to 35, reference 36 to 38 and ISO 39 to 41. All three sets reuse the same
        /// CalibrateBurette10Percent, 50Percent and 100Percent keys, so a displayed label cannot
        /// show which set a step belongs to.
        /// </summary>
        [Display(Name = nameof(AquariusText.CalibrateBurette10Percent), ResourceType = typeof(AquariusText))]
        CalibrateBurette10Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette50Percent), ResourceType = typeof(AquariusText))]
        CalibrateBurette50Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette100Percent), ResourceType = typeof(AquariusText))]
        CalibrateBurette100Percent,

        // Reference Calibration
        [Display(Name = nameof(AquariusText.CalibrateBurette10Percent), ResourceType = typeof(AquariusText))]
        CalibrateReferenceBurette10Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette50Percent), ResourceType = typeof(AquariusText))]
        CalibrateReferenceBurette50Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette100Percent), ResourceType = typeof(AquariusText))]
        CalibrateReferenceBurette100Percent,

        // ISO Test
        [Display(Name = nameof(AquariusText.CalibrateBurette10Percent), ResourceType = typeof(AquariusText))]
        CalibrateISOBurette10Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette50Percent), ResourceType = typeof(AquariusText))]
        CalibrateISOBurette50Percent,
        [Display(Name = nameof(AquariusText.CalibrateBurette100Percent), ResourceType = typeof(AquariusText))]
        CalibrateISOBurette100Percent,

        // Generator Electrode
        [Display(Name = nameof(AquariusText.GeneratorElectrodeInterfaceTest), ResourceType = typeof(AquariusText))]
        GeneratorElectrodeInterface,
        [Display(Name = nameof(AquariusText.GeneratorElectrodeFunctionalTest), ResourceType = typeof(AquariusText))]
        GeneratorElectrodeFunctional,
        /// <summary>
        /// Shares the GeneratorElectrodeFunctionalTest label with GeneratorElectrodeFunctional
        /// above, as value 44 against 43.
        /// </summary>
        [Display(Name = nameof(AquariusText.GeneratorElectrodeFunctionalTest), ResourceType = typeof(AquariusText))]
        GeneratorElectrodeFunctionalTest,
        [Display(Name = nameof(AquariusText.GeneratorInterfaceTitle), ResourceType = typeof(AquariusText))]
        GeneratorInterfaceAdjustment,
        [Display(Name = nameof(AquariusText.GeneratorElectrodeAdjustment), ResourceType = typeof(AquariusText))]
        GeneratorElectrodeAdjustment,
        [Display(Name = nameof(AquariusText.CalibrateGeneratorInterfaceTitle), ResourceType = typeof(AquariusText))]
        CalibrateGeneratorInterface,
        /// <summary>
        /// Has the same CalibrateGeneratorInterfaceTitle label as CalibrateGeneratorInterface
        /// above, and only the values 48 and 47 keep them distinct.
        /// </summary>
        [Display(Name = nameof(AquariusText.CalibrateGeneratorInterfaceTitle), ResourceType = typeof(AquariusText))]
        GeneratorInterfaceCalibration,


        [Display(Name = nameof(AquariusText.GeneratorInterfaceCable), ResourceType = typeof(AquariusText))]
        GeneratorInterfaceCable,
        /// <summary>
        /// This is the last member, 50, so appending new members after it leaves every existing
        /// value unchanged.
        /// </summary>
        [Display(Name = nameof(AquariusText.TerminalTitle), ResourceType = typeof(AquariusText))]
        TerminalV2
    }

    /// <summary>
    /// Each named volume's value equals its size in millilitres, so (int)BuretteVolume.FiveML is 5
    /// and casting 10 gives TenML. None is 0, the default, and shows the SelectVolume prompt text.
    /// Casting a number without a member, such as 3, still compiles and yields an unnamed value,
    /// which Enum.IsDefined reports as false.
    /// </summary>
    public enum BuretteVolume
    {
        [Display(Name = nameof(AquariusText.SelectVolume), ResourceType = typeof(AquariusText))]
        None,
        [Display(Name = nameof(AquariusText.TwoML), ResourceType = typeof(AquariusText))]
        TwoML = 2,
        [Display(Name = nameof(AquariusText.FiveML), ResourceType = typeof(AquariusText))]
        FiveML = 5,
        [Display(Name = nameof(AquariusText.TenML), ResourceType = typeof(AquariusText))]
        TenML = 10
    }
}
