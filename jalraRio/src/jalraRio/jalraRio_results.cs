/*
 * Value-type containers for diagnostics and pump self-test results, plus rack and tower
 * descriptions built from DeviceAdapter interop data. Being structs, copies duplicate the value
 * fields but share reference members such as the error object and the valve dictionary. The
 * default DrabeBexDiagnosticsResults leaves those references null until initialize is called. The
 * rack and tower constructors cast raw adapter integers straight to the library's enums.
 */
using System;

using DeviceAdapter;

namespace jalraRio
{
    public struct DrabeBexDiagnosticsResults
    {
        public bool success;
        public DrabeBexError error;

        public bool L6470_X_available;
        public bool L6470_Y1_available;
        public bool L6470_Y2_available;
        public bool L6470_Z1_available;
        public bool L6470_Z2_available;
        
        public bool PCA9575_X_available;
        public bool PCA9575_Y1_available;
        public bool PCA9575_Y2_available;
        public bool PCA9575_Z1_available;
        public bool PCA9575_Z2_available;

        public DrabeBexRackType rackType;
        public DrabeBexTowerType towerAType;
        public DrabeBexTowerType towerBType;

        public bool functionOptionBoard1_available;
        public bool functionOptionBoard2_available;
        public bool dataOptionBoard_available;

        public UInt32 nrOfStirrers;
        public UInt32 nrOfPumps;
        public UInt32 nrOfCoverUps;

        public UInt32 hardwareRevisionSlot0;
        public UInt32 hardwareRevisionSlot1;

        public EModernTimes_BoardInSlot boardInSlot0;
        public EModernTimes_BoardInSlot boardInSlot1;

        public bool kfBoard_available;
        public bool ovenPowerBoard_available;
        public bool pxFunctionBoard_available;

        public bool pxHeatingUnit_available;
        public bool rfidRackManager_available;
        public bool pxFillPump_available;
        public bool pxRinsePump_available;
        public bool pxDryPump_available;

        /// <summary>
        /// Null in a default instance until initialize creates an empty dictionary.
        /// </summary>
        public System.Collections.Generic.Dictionary<EDrabeBexPXValve, bool> pxValves_available;

        public DrabeBexPXFunctionBoardInfo pxFunctionBoard;        
         
        public bool pxPressureSensor_available;

        /// <summary>
        /// Must be called on the variable itself. Invoked on a copy, such as a value returned from
        /// a property or method, it fills only that copy and leaves the original's references null.
        /// </summary>
        internal void initialize()
        {
            error = new DrabeBexError();
            pxValves_available = new System.Collections.Generic.Dictionary<EDrabeBexPXValve, bool>();
        }
    }

    public struct DrabeBexPumpResults
    {
        /// <summary>
        /// The bool argument is never read; its value makes no difference. This constructor starts
        /// every flag at true and every voltage at 0, so a check must clear flags on failure. By
        /// contrast, new DrabeBexPumpResults() gives all-false flags and a null error.
        /// </summary>
        public DrabeBexPumpResults(bool val)
        {
            this.success                     = true;
            this.error                       = new DrabeBexError();
            
            this.pumpAPresent                = false;
            this.pumpBPresent                = false;
            
            this.voltageA0                   = 0;
            this.voltageA0_success           = true;
            
            this.voltageA50                  = 0;
            this.voltageA50_success          = true;
            
            this.voltageA100                 = 0;
            this.voltageA100_success         = true;
            
            this.voltageB0                   = 0;
            this.voltageB0_success           = true;
           
            this.voltageB100                 = 0;
            this.voltageB100_success         = true;
            
            this.oneWire                     = true;
            
            this.voltageSPR0                 = 0;
            this.voltageSPR0_success         = true;
            
            this.voltageSPR50                = 0;
            this.voltageSPR50_success        = true;
            
            this.voltageSPR100               = 0;
            this.voltageSPR100_success       = true;
        }
        public bool success;
        public DrabeBexError error;

        public bool pumpAPresent;
        public bool pumpBPresent;

        // PUMP A
        // PUMP A - 0%
        public Int32 voltageA0;
        public bool  voltageA0_success;

        // PUMP A - 50%
        public Int32 voltageA50;
        public bool  voltageA50_success;

        // PUMP A - 100%
        public Int32 voltageA100;
        public bool  voltageA100_success;

        // PUMP B
        // PUMP B - 0%
        public Int32 voltageB0;
        public bool  voltageB0_success;

        // PUMP B - 100%
        public Int32 voltageB100;
        public bool  voltageB100_success;

        // ONEWIRE
        public bool oneWire;

        // SPR (work-pump)
        // SPR (work-pump) - 0%
        public Int32 voltageSPR0;
        public bool  voltageSPR0_success;

        // SPR (work-pump) - 50%
        public Int32 voltageSPR50;
        public bool  voltageSPR50_success;

        // SPR (work-pump) - 100%
        public Int32 voltageSPR100;
        public bool  voltageSPR100_success;
    }

    public struct DrabeBexRackType
    {
        /// <summary>
        /// The enum casts do no range checking. An unexpected device value stays as an undefined
        /// enum value, which GetDescription maps to "Unknown" and HasRfid treats as an RFID rack.
        /// The beaker counts come from the device's rack info, not from the rack names.
        /// </summary>
        public DrabeBexRackType(DeviceAdapter.ModernTimesRackType type, DeviceAdapter.ModernTimesRackInfo info)
        {
            this.uid                    = type.m_uid;
            this.type                   = (EModernTimes_RackType)type.m_type;
            this.family                 = (EModernTimes_RackFamily)type.m_family;
            this.valid                  = (EModernTimes_RackValid)type.m_valid;
            this.nrOfBeakers            = info.m_numberOfBeakers;
            this.nrOfReachableBeakers   = info.m_numberOfReachableBeakers;
            this.nrOfRows               = info.m_numberOfRows;
            this.beakerVolume           = info.m_beakerVolume;
            this.beakerHeight           = info.m_beakerHeight;
            this.nrOfBeakersRfid        = info.m_nNumberOfBeakersForRFID;
            this.nrOfBeakersBarcode     = info.m_nNumberOfBeakersForBarcode;
            this.rackDataStatus         = (EModernTimes_RackDataStatus)info.m_eRackDataStatus;
        }

        public string uid;
        public EModernTimes_RackType type;
        public EModernTimes_RackFamily family;
        public EModernTimes_RackValid valid;
        public Int32 nrOfBeakers;
        public Int32 nrOfReachableBeakers;
        public Int32 nrOfRows;
        public UInt32 beakerVolume;
        public UInt32 beakerHeight;
        public Int32 nrOfBeakersRfid;
        public Int32 nrOfBeakersBarcode;
        public EModernTimes_RackDataStatus rackDataStatus;
    }

    public struct DrabeBexTowerType
    {
        /// <summary>
        /// Availability, type and orientation are copied as reported; the enum casts are unchecked
        /// here as well.
        /// </summary>
        public DrabeBexTowerType(DeviceAdapter.ModernTimesTowerTypeInfo type)
        {
            this.towerAvailable     = type.m_bTowerAvailable;
            this.towerType          = (EModernTimes_TowerType)type.m_towerType;
            this.towerOrientation   = (EModernTimes_TowerOrientation)type.m_towerOrientation;
        }
        public bool towerAvailable;
        public EModernTimes_TowerType towerType;
        public EModernTimes_TowerOrientation towerOrientation;
    }
}
