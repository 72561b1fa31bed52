/*
 * Detects which instrument family and model is attached and reports its option boards, usage
 * counters and last stored fatal error, then drives the oven's target temperature, temperature
 * readout and fan. Live detection reads the device's option bitmask and sensor test channels.
 * parseDiagnosticsResults does the same from a prepared diagnostics record, though its KF branch
 * and its software-version fallback still query the device. Device calls throw
 * CDeviceAdapterException, which each method catches and finalizes. Failures come back as a
 * DrabeBexError, a fallback enum value or an INVALID_VALUE constant. The oven methods share
 * receiverThread, which setTargetTemperatureAndSlope creates on first use, so it must run before
 * the methods that wait on that thread or reset its temperature-reached flag.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        public DrabeBexError getLastStoredError()
        {
            // Without a connection, the method returns early with NoConnection and never touches
            // the device.
            DrabeBexError err = new DrabeBexError(); //default error code: OK

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // The device's fatal-error fields are cast one by one onto the ModernTimes enums,
                // keeping their numeric values, and attached as a fatal error rather than a plain
                // error code.
                ModernTimesFatalError values = device.getLastStoredError();
                DrabeBexFatalError lastErr = new DrabeBexFatalError();

                lastErr.code = (EModernTimes_ErrorReason)values.m_reason;
                lastErr.source = (EModernTimes_ErrorSource)values.m_source;
                lastErr.detail = (EModernTimes_ErrorDetail)values.m_details;

                err.setFatalError(lastErr);
            }
            catch (CDeviceAdapterException ex)
            {
                // Adapter failures are turned into an error from the exception message; finalize
                // is called after the message has been copied into err.
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }

        // convert device type for LARS - for LARS we need to double check the rack type
        private EDrabeBexDeviceTypesLars convertDeviceTypeToLARSFormat(EModernTimes_DeviceType type)
        {
            // Only the KF_250_Pro, KF_250, PX_250 and PX_250H branches query the rack, so other
            // types cost no device call here.
            EModernTimes_RackType rackType = EModernTimes_RackType.eModernTimes_RackType_None;
            // Example: a KF_250_Pro with a 10 mL compact rack maps to KF_250_Pro_10, and the
            // 6-position 10 mL rack maps to KF_250_Six. An unrecognised rack falls back to the 20
            // mL variant.
            if (type == EModernTimes_DeviceType.KF_250_Pro)
            {
                rackType = getRackType();
                switch (rackType)
                {
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_5mL:
                        return EDrabeBexDeviceTypesLars.KF_250_Pro_5;
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL:
                        return EDrabeBexDeviceTypesLars.KF_250_Pro_10;
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_20mL:
                        return EDrabeBexDeviceTypesLars.KF_250_Pro_20;
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                        return EDrabeBexDeviceTypesLars.KF_250_Six;
                    default:
                        return EDrabeBexDeviceTypesLars.KF_250_Pro_20;
                }
            }
            else if (type == EModernTimes_DeviceType.KF_250)
            {
                // A plain KF_250 has only two LARS variants, so every rack other than the
                // 6-position one maps to KF_250.
                rackType = getRackType();
                switch (rackType)
                {
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL:
                        return EDrabeBexDeviceTypesLars.KF_250;
                    case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                        return EDrabeBexDeviceTypesLars.KF_250_Six;
                    default:
                        return EDrabeBexDeviceTypesLars.KF_250;
                }
            }
            else if (type == EModernTimes_DeviceType.PX_250)
            {
                // Unrecognised PX racks default to the 46-position variant, for PX_250 here and
                // for PX_250H below.
                rackType = getRackType();
                switch (rackType)
                {
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_22:
                        return EDrabeBexDeviceTypesLars.PX_250_22;
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_36:
                        return EDrabeBexDeviceTypesLars.PX_250_36;
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_46:
                        return EDrabeBexDeviceTypesLars.PX_250_46;
                    default:
                        return EDrabeBexDeviceTypesLars.PX_250_46;
                }
            }
            else if (type == EModernTimes_DeviceType.PX_250H)
            {
                rackType = getRackType();
                switch (rackType)
                {
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_22:
                        return EDrabeBexDeviceTypesLars.PX_250H_22;
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_36:
                        return EDrabeBexDeviceTypesLars.PX_250H_36;
                    case EModernTimes_RackType.eModernTimes_PX_Rack_250_46:
                        return EDrabeBexDeviceTypesLars.PX_250H_46;
                    default:
                        return EDrabeBexDeviceTypesLars.PX_250H_46;
                }
            }
            else
            {
                // Any other type is cast by its numeric value, so the result is the LARS member
                // with the same underlying number, not a looked-up equivalent.
                return (EDrabeBexDeviceTypesLars)type;
            }
        }

        private EDrabeBexDeviceFamily convertDeviceTypeToFamily(EModernTimes_DeviceType deviceType)
        {
            // Each listed type belongs to exactly one family. Types not listed, including
            // NOF_TYPES, give Undefined.
            switch (deviceType)
            {
                case EModernTimes_DeviceType.Flex:
                case EModernTimes_DeviceType.Pro:
                case EModernTimes_DeviceType.Max:
                case EModernTimes_DeviceType.GT_250:
                    return EDrabeBexDeviceFamily.GT;

                case EModernTimes_DeviceType.KF_250:
                case EModernTimes_DeviceType.KF_250_Pro:
                case EModernTimes_DeviceType.KF_420:
                    return EDrabeBexDeviceFamily.KF;

                case EModernTimes_DeviceType.PX_Single:
                case EModernTimes_DeviceType.PX_250:
                case EModernTimes_DeviceType.PX_250H:
                case EModernTimes_DeviceType.PX_420:
                    return EDrabeBexDeviceFamily.PX;

                default:
                    return EDrabeBexDeviceFamily.Undefined;
            }
        }

        public bool isKFTypeDetected()
        {
            ModernTimesOptions options = new ModernTimesOptions();

            try
            {
                // getOptions fills the passed options object in place; the catch below zeroes
                // board and count fields so later checks see no boards.
                device.getOptions(options);
            }
            catch (CDeviceAdapterException ex)
            {
                options.m_boardInSlot0 = 0;
                options.m_boardInSlot1 = 0;
                options.m_boardRevisionInSlot0 = 0;
                options.m_boardRevisionInSlot1 = 0;
                options.m_nofCoverUps = 0;
                options.m_nofPumps = 0;
                options.m_nofStirrers = 0;
                ex.finalize();
            }

            // The KF fallback applies only when the option bit is clear. It requires software
            // version "1.00" or "1.0", and the RFID inventory read at index 0 must equal the fixed
            // KF tag.
            if ((options.m_availableOptions & 0x20) > 0) //Function Option Board 2
            {
                return true;
            }
            else
            {
                string swVersion = getSoftwareVersion();
                if ((swVersion == "1.00") || (swVersion == "1.0"))
                {
                    string kfRFIDTag = readRfidInventory(0);
                    if (kfRFIDTag == "KF00000000000000")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool isPXTypeDetected()
        {
            ModernTimesOptions options = new ModernTimesOptions();
            try
            {
                device.getOptions(options);
            }
            catch (CDeviceAdapterException ex)
            {
                options.m_boardInSlot0 = 0;
                options.m_boardInSlot1 = 0;
                options.m_boardRevisionInSlot0 = 0;
                options.m_boardRevisionInSlot1 = 0;
                options.m_nofCoverUps = 0;
                options.m_nofPumps = 0;
                options.m_nofStirrers = 0;
                ex.finalize();
            }

            // PX detection uses only the option bitmask, with no software-version or RFID
            // fallback.
            return ((options.m_availableOptions & 0x80) > 0); //PX Function Board
        }

        public bool isGTTypeDetected()
        {
            ModernTimesOptions options = new ModernTimesOptions();

            try
            {
                device.getOptions(options);
            }
            catch (CDeviceAdapterException ex)
            {
                options.m_boardInSlot0 = 0;
                options.m_boardInSlot1 = 0;
                options.m_boardRevisionInSlot0 = 0;
                options.m_boardRevisionInSlot1 = 0;
                options.m_nofCoverUps = 0;
                options.m_nofPumps = 0;
                options.m_nofStirrers = 0;
                ex.finalize();
            }

            // GT is detected by exclusion: any PX or KF evidence, checked with the same rules as
            // isPXTypeDetected and isKFTypeDetected, makes this return false.
            if ((options.m_availableOptions & 0x80) > 0) //PX Function Board
            {
                return false;
            }

            if ((options.m_availableOptions & 0x20) > 0) //Function Option Board 2
            {
                return false;
            }
            else
            {
                string swVersion = getSoftwareVersion();
                if ((swVersion == "1.00") || (swVersion == "1.0"))
                {
                    string kfRFIDTag = readRfidInventory(0);
                    if (kfRFIDTag == "KF00000000000000")
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool isKFProDetected()
        {
            bool oneWireEmpty = true;

            // The one-wire check reports through the ref flag and its returned error; KF Pro is
            // reported only when the bus is not empty and the check raised no error.
            DrabeBexError err = checkRackSensorDriverBoardOneWireEmpty(ref oneWireEmpty);

            if ((oneWireEmpty == false) && (err.isSet() == false))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool isRackDriveAvailable()
        {
            try
            {
                // Both sensor test channels must read exactly 1. Any other value, or an adapter
                // exception, means no rack drive.
                return ((device.getSensorValueTest(28u) == 1) && (device.getSensorValueTest(33u) == 1));
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool isArmAvailable()
        {
            try
            {
                // True if either channel pair reads 1 on both channels; isArmAvailable(towerId)
                // below checks the two pairs one at a time.
                return (((device.getSensorValueTest(29u) == 1) && (device.getSensorValueTest(34u) == 1)) ||
                    ((device.getSensorValueTest(31u) == 1) && (device.getSensorValueTest(36u) == 1)));
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool isArmAvailable(EDrabeBexTower towerId)
        {
            try
            {
                // Only TowerB selects the second channel pair. Every other tower value checks the
                // first pair.
                if (towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    return ((device.getSensorValueTest(31u) == 1) && (device.getSensorValueTest(36u) == 1));
                }
                else
                {
                    return ((device.getSensorValueTest(29u) == 1) && (device.getSensorValueTest(34u) == 1));
                }
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool isTowerAvailable()
        {
            try
            {
                // Same either-pair rule as isArmAvailable, applied to the tower channel pairs.
                return (((device.getSensorValueTest(30u) == 1) && (device.getSensorValueTest(35u) == 1)) ||
                    ((device.getSensorValueTest(32u) == 1) && (device.getSensorValueTest(37u) == 1)));
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool isTowerAvailable(EDrabeBexTower towerId)
        {
            try
            {
                // As for the arm, every tower id other than TowerB checks the first channel pair.
                if (towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    return ((device.getSensorValueTest(32u) == 1) && (device.getSensorValueTest(37u) == 1));
                }
                else
                {
                    return ((device.getSensorValueTest(30u) == 1) && (device.getSensorValueTest(35u) == 1));
                }
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool isRFIDRackManagerAvailable()
        {
            try
            {
                // Reads as true only when the channel value is exactly 1; exceptions count as not
                // available.
                return (device.getSensorValueTest(201u) == 1); //onewireSlaveDetected
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        private DrabeBexOptions getOptions()
        {
            // Builds a DrabeBexOptions from one getOptions query. The public is...Available and
            // getOptionBoardSlot methods each call this and so each query the device afresh.
            ModernTimesOptions options = new ModernTimesOptions();

            try
            {
                device.getOptions(options);
            }
            catch (CDeviceAdapterException ex)
            {
                options.m_boardInSlot0 = 0;
                options.m_boardInSlot1 = 0;
                options.m_boardRevisionInSlot0 = 0;
                options.m_boardRevisionInSlot1 = 0;
                options.m_nofCoverUps = 0;
                options.m_nofPumps = 0;
                options.m_nofStirrers = 0;
                ex.finalize();
            }

            // Board flags start false so a zeroed or unknown slot code leaves them unset.
            DrabeBexOptions opt = default(DrabeBexOptions);
            opt.functionOptionBoard1_available = false;
            opt.functionOptionBoard2_available = false;
            opt.dataOptionBoard_available = false;

            switch (options.m_boardInSlot0)
            {
                case 1: /**< Function Option Board 1 */
                    opt.functionOptionBoard1_available = true;
                    break;
                case 2: /**< Data Option Board */
                    opt.dataOptionBoard_available = true;
                    break;
                case 0:	/**< not available */
                default:
                    break;
            }

            // Slot 1 is read after slot 0 so it can see slot 0's result. Example: slot0=1 and
            // slot1=1 sets both Function Option Board 1 and 2. Slot0=0 and slot1=1 sets only board
            // 1, and slot0=2 and slot1=1 sets the data board and board 1.
            switch (options.m_boardInSlot1)
            {
                case 1: /**< Function Option Board 1 */
                    //in just one slot -> "original board"
                    if (opt.functionOptionBoard1_available == true)
                    {
                        opt.functionOptionBoard2_available = true;
                    }
                    opt.functionOptionBoard1_available = true;
                    break;
                case 2: /**< Data Option Board */
                    opt.dataOptionBoard_available = true;
                    break;
                case 0:	/**< not available */
                default:
                    break;
            }

            opt.hardwareRevisionSlot0 = (uint)options.m_boardRevisionInSlot0;
            opt.hardwareRevisionSlot1 = (uint)options.m_boardRevisionInSlot1;

            // The raw slot codes are also kept as enums, so callers can see codes that the
            // switches above treat as not available.
            opt.boardInSlot0 = (EModernTimes_BoardInSlot)options.m_boardInSlot0;
            opt.boardInSlot1 = (EModernTimes_BoardInSlot)options.m_boardInSlot1;

            opt.nrOfCoverUps = (uint)options.m_nofCoverUps;
            opt.nrOfStirrers = (uint)options.m_nofStirrers;
            // The raw pump count is halved with integer division: 4 gives 2 pumps, and 5 also
            // gives 2.
            opt.nrOfPumps = (uint)(options.m_nofPumps / 2);

            // These three flags come from separate bits of the bitmask, so several can be set at
            // once, independent of the slot switches above.
            if ((options.m_availableOptions & 0x20) > 0) //kf board available
            {
                opt.kfBoard_available = true;
            }
            else
            {
                opt.kfBoard_available = false;
            }

            if ((options.m_availableOptions & 0x40) > 0) //Oven Power Board
            {
                opt.ovenPowerBoard_available = true;
            }
            else
            {
                opt.ovenPowerBoard_available = false;
            }

            if ((options.m_availableOptions & 0x80) > 0) //PX Function Board
            {
                opt.pxFunctionBoard_available = true;
            }
            else
            {
                opt.pxFunctionBoard_available = false;
            }

            return opt;
        }

        public bool isFunctionOptionBoard1Available()
        {
            return getOptions().functionOptionBoard1_available;
        }


        public bool isFunctionOptionBoard2Available()
        {
            return getOptions().functionOptionBoard2_available;
        }

        public bool isDataOptionBoardAvailable()
        {
            return getOptions().dataOptionBoard_available;
        }

        public EModernTimes_BoardInSlot getOptionBoardSlot0()
        {
            return getOptions().boardInSlot0;
        }

        public EModernTimes_BoardInSlot getOptionBoardSlot1()
        {
            return getOptions().boardInSlot1;
        }

        public bool isOvenPowerBoardAvailable()
        {
            return getOptions().ovenPowerBoard_available;
        }

        private bool isPXHeatingUnitAvailable()
        {
            return false;
        }

        private bool isRackSize250()
        {
            // On PX devices the rack counts as 250-size when there is no RFID rack manager.
            // Otherwise it is 250-size exactly when KF is detected.
            if (isPXTypeDetected())
            {
                return !(isRFIDRackManagerAvailable());
            }
            else
            {
                return isKFTypeDetected();
            }
        }

        private bool isKFProAllowed(ref DrabeBexError err)
        {
            bool oneWireEmpty = true;
            // err is replaced by the one-wire check's result; the WrongType error below is set on
            // that same object.
            err = checkRackSensorDriverBoardOneWireEmpty(ref oneWireEmpty);

            if (oneWireEmpty)
            {
                // An empty one-wire bus rejects KF Pro; the method returns true only when the bus
                // is not empty.
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, "Invalid type for this configuration!", "KF Flex vs. KF Pro");
            }

            return !oneWireEmpty;
        }

        private bool isKFFlexAllowed(ref DrabeBexError err)
        {
            bool isFlexAllowed = false;
            // The ref flag passed to the check is the one-wire-empty flag itself, so this returns
            // true when the bus is empty, the opposite of isKFProAllowed.
            err = checkRackSensorDriverBoardOneWireEmpty(ref isFlexAllowed);

            if (isFlexAllowed == false)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, "Invalid type for this configuration!", "KF Flex vs. KF Pro");
            }

            return isFlexAllowed;
        }

        public EDrabeBexDeviceFamily detectDeviceFamily()
        {
            try
            {
                // Each detector queries the device's options separately, so this makes at least
                // two getOptions calls.
                bool hasKFType = isKFTypeDetected();
                bool hasPXType = isPXTypeDetected();

                bool[] boolarray = new bool[2] { hasKFType, hasPXType };
                // If both KF and PX are detected, the result is Undefined. If neither is, the
                // device is taken to be GT.
                if (boolarray.Count(x => x) > 1) //more than one type detected
                {
                    return EDrabeBexDeviceFamily.Undefined;
                }
                else
                {
                    if (!hasKFType && !hasPXType)
                    {
                        return EDrabeBexDeviceFamily.GT;
                    }
                    else
                    {
                        if (hasKFType)
                        {
                            return EDrabeBexDeviceFamily.KF;
                        }
                        else if (hasPXType)
                        {
                            return EDrabeBexDeviceFamily.PX;
                        }
                        else
                        {
                            return EDrabeBexDeviceFamily.Undefined;
                        }
                    }
                }
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return EDrabeBexDeviceFamily.Undefined;
            }
        }

        private EDrabeBexDeviceFamily getDeviceFamilyFromRackType(DrabeBexRackType rack)
        {
            // Only KF and PX rack families map to their own device families; Water, Dual, Standard
            // and any other family all give GT.
            switch (rack.family)
            {
                case EModernTimes_RackFamily.eModernTimesRackFamily_KF:
                    return EDrabeBexDeviceFamily.KF;

                case EModernTimes_RackFamily.eModernTimesRackFamily_PX:
                    return EDrabeBexDeviceFamily.PX;

                default:
                    return EDrabeBexDeviceFamily.GT;
            }
        }

        public EModernTimes_RackFamily getRackFamilyFromRackType(EModernTimes_RackType rackType)
        {
            EModernTimes_RackFamily result;
            // Rack types not listed, such as None, fall into the Standard family.
            switch (rackType)
            {
                case EModernTimes_RackType.eModernTimes_Water_Rack_1_18_100mL:
                case EModernTimes_RackType.eModernTimes_Water_Rack_2_29_100mL:
                case EModernTimes_RackType.eModernTimes_Water_Rack_3_61_80mL:
                    result = EModernTimes_RackFamily.eModernTimesRackFamily_Water;
                    break;
                case EModernTimes_RackType.eModernTimes_RackSegment_100mL_250mL:
                    result = EModernTimes_RackFamily.eModernTimesRackFamily_Dual;
                    break;
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_5mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_20mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                    result = EModernTimes_RackFamily.eModernTimesRackFamily_KF;
                    break;
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_46:
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_36:
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_22:
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_72:
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_92:
                case EModernTimes_RackType.eModernTimes_PX_Rack_Single:
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_60:
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_32:
                    result = EModernTimes_RackFamily.eModernTimesRackFamily_PX;
                    break;
                default:
                    result = EModernTimes_RackFamily.eModernTimesRackFamily_Standard;
                    break;
            }

            return result;
        }

        public EModernTimes_DeviceType detectDeviceType()
        {
            try
            {
                // The family decides which hardware probes are used for the model. An Undefined
                // family, or an adapter exception, yields NOF_TYPES as the "no type" result.
                switch (detectDeviceFamily())
                {
                    case EDrabeBexDeviceFamily.GT:

                        // Within GT, any arm on either tower makes it a Pro; otherwise it is a
                        // Flex.
                        if (isArmAvailable())
                            return EModernTimes_DeviceType.Pro;
                        else
                            return EModernTimes_DeviceType.Flex;

                    case EDrabeBexDeviceFamily.KF:

                        if (isKFProDetected())
                            return EModernTimes_DeviceType.KF_250_Pro;
                        else
                            return EModernTimes_DeviceType.KF_250;

                    case EDrabeBexDeviceFamily.PX:

                        // The PX checks run in order: no rack drive means PX_Single, checked
                        // before the RFID rack manager. An RFID rack manager then means PX_420,
                        // and the heating-unit check picks PX_250H; PX_250 is the remaining case.
                        bool pxRackDriveAvailable = isRackDriveAvailable();
                        if (!pxRackDriveAvailable)
                            return EModernTimes_DeviceType.PX_Single;

                        else if (isRFIDRackManagerAvailable())
                            return EModernTimes_DeviceType.PX_420;
                        else if (isPXHeatingUnitAvailable())
                            return EModernTimes_DeviceType.PX_250H;
                        else
                            return EModernTimes_DeviceType.PX_250;

                    default:
                        return EModernTimes_DeviceType.NOF_TYPES;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return EModernTimes_DeviceType.NOF_TYPES;
            }
        }

        public DrabeBexPXFunctionBoardInfo getPXFunctionBoardInfo()
        {
            DrabeBexPXFunctionBoardInfo boardInfo = new DrabeBexPXFunctionBoardInfo();
            try
            {
                // Board details are read only when the PX board bit is set. Otherwise chipId,
                // hwRevision and boardType keep the defaults of a new DrabeBexPXFunctionBoardInfo.
                boardInfo.pxFunctionBoardAvailable = isPXTypeDetected();
                if (boardInfo.pxFunctionBoardAvailable == true)
                {
                    // If a later read throws, the catch returns boardInfo with the fields read so
                    // far already filled in.
                    boardInfo.chipId = device.getChannelOneWireUid(70);
                    boardInfo.hwRevision = device.getSensorValueTest(250);
                    boardInfo.boardType = device.getSensorValueTest(254);
                }

                return boardInfo;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return boardInfo;
            }
        }


        public DrabeBexHWConfig parseDiagnosticsResults(DrabeBexDiagnosticsResults diag)
        {
            DrabeBexHWConfig config = new DrabeBexHWConfig();
            // The family is worked out twice, once here and again inside
            // parseDiagnostics_deviceType. The software-version and RFID fallback can therefore
            // query the device twice.
            config.deviceFamily = parseDiagnostics_deviceFamily(diag);
            config.deviceType = parseDiagnostics_deviceType(diag);

            return config;
        }

        private EDrabeBexDeviceFamily parseDiagnostics_deviceFamily(DrabeBexDiagnosticsResults diag)
        {
            // KF is tested first, so a record with both the KF and PX board flags set is classed
            // as KF.
            if (diag.kfBoard_available)
                return EDrabeBexDeviceFamily.KF;

            if (diag.pxFunctionBoard_available)
                return EDrabeBexDeviceFamily.PX;

            if (diag.kfBoard_available && diag.pxFunctionBoard_available)
                return EDrabeBexDeviceFamily.Undefined;

            // Without either board flag, the live-device fallback from isKFTypeDetected is used:
            // software version "1.00" or "1.0" plus the fixed KF RFID tag means KF, and anything
            // else is GT.
            string swVersion = getSoftwareVersion();
            if ((swVersion == "1.00") || (swVersion == "1.0"))
            {
                string kfRFIDTag = readRfidInventory(0);
                if (kfRFIDTag == "KF00000000000000")
                {
                    return EDrabeBexDeviceFamily.KF;
                }
            }

            return EDrabeBexDeviceFamily.GT;
        }

        private EModernTimes_DeviceType parseDiagnostics_deviceType(DrabeBexDiagnosticsResults diag)
        {
            switch (parseDiagnostics_deviceFamily(diag))
            {
                case EDrabeBexDeviceFamily.GT:

                    if (parseDiagnostics_isArmAvailable(diag))
                        return EModernTimes_DeviceType.Pro;
                    else
                        return EModernTimes_DeviceType.Flex;

                case EDrabeBexDeviceFamily.KF:

                    // The KF Pro check is not in the diagnostics record, so this branch queries
                    // the live one-wire bus through isKFProDetected.
                    if (isKFProDetected())
                        return EModernTimes_DeviceType.KF_250_Pro;
                    else
                        return EModernTimes_DeviceType.KF_250;

                case EDrabeBexDeviceFamily.PX:

                    // Same order as detectDeviceType's PX branch, with each probe replaced by its
                    // diagnostics-record counterpart.
                    bool pxRackDriveAvailable = parseDiagnostics_isRackDriveAvailable(diag);
                    if (!pxRackDriveAvailable)
                        return EModernTimes_DeviceType.PX_Single;

                    else if (parseDiagnostics_isRFIDRackManagerAvailable(diag))
                        return EModernTimes_DeviceType.PX_420;
                    else if (parseDiagnostics_isPXHeatingUnitAvailable(diag))
                        return EModernTimes_DeviceType.PX_250H;
                    else
                        return EModernTimes_DeviceType.PX_250;

                default:
                    return EModernTimes_DeviceType.NOF_TYPES;
            }
        }

        private bool parseDiagnostics_isRackDriveAvailable(DrabeBexDiagnosticsResults diag)
        {
            // The rack drive needs both the X-axis driver and the X-axis expander flags.
            return (diag.L6470_X_available && diag.PCA9575_X_available);
        }

        private bool parseDiagnostics_isTowerAvailable(DrabeBexDiagnosticsResults diag)
        {
            // True when either Z pair is complete. The tower overload below picks Z2 for TowerB
            // and Z1 for all other values.
            return ((diag.L6470_Z1_available && diag.PCA9575_Z1_available) ||
                (diag.L6470_Z2_available && diag.PCA9575_Z2_available));
        }

        private bool parseDiagnostics_isTowerAvailable(DrabeBexDiagnosticsResults diag, EDrabeBexTower towerId)
        {
            switch (towerId)
            {
                case EDrabeBexTower.eDrabeBexTower_TowerB:
                    return (diag.L6470_Z2_available && diag.PCA9575_Z2_available);

                default: //TowerA
                    return (diag.L6470_Z1_available && diag.PCA9575_Z1_available);
            }
        }

        private bool parseDiagnostics_isArmAvailable(DrabeBexDiagnosticsResults diag)
        {
            // Arm detection mirrors the tower check using the Y1 and Y2 pairs; a GT record with
            // either pair complete is classed as Pro.
            return ((diag.L6470_Y1_available && diag.PCA9575_Y1_available) ||
                (diag.L6470_Y2_available && diag.PCA9575_Y2_available));
        }

        private bool parseDiagnostics_isArmAvailable(DrabeBexDiagnosticsResults diag, EDrabeBexTower towerId)
        {
            switch (towerId)
            {
                case EDrabeBexTower.eDrabeBexTower_TowerB:
                    return (diag.L6470_Y2_available && diag.PCA9575_Y2_available);

                default: //TowerA
                    return (diag.L6470_Y1_available && diag.PCA9575_Y1_available);
            }
        }

        private bool parseDiagnostics_isRFIDRackManagerAvailable(DrabeBexDiagnosticsResults diag)
        {
            return diag.rfidRackManager_available;
        }

        private bool parseDiagnostics_isPXHeatingUnitAvailable(DrabeBexDiagnosticsResults diag)
        {
            return false;
        }

        public DrabeBexError getExpFwVersion(string fwVersionFile, bool includePrefix, ref string expFwVersion)
        {
            DrabeBexError err = new DrabeBexError();
            // The stream is passed to parseFwVersionFile and closed after parsing. Only the first
            // line is read.
            FileStream fstrm = File.OpenRead(fwVersionFile);

            if (fstrm == null)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError,
                    "Version Check File", "Could not open Version Check File.");
                return err;
            }

            // The family, and so the field taken from the version file, comes from live detection
            // on the connected device.
            EDrabeBexDeviceFamily deviceFamily = detectDeviceFamily();
            err = parseFwVersionFile(fstrm, deviceFamily, ref expFwVersion);
            fstrm.Close();

            if (!includePrefix)
            {
                // Without the prefix, the first fwVersionFilePrefix.Length characters are dropped.
                // The parsed value must be at least that long, or Substring throws.
                expFwVersion = expFwVersion.Substring(fwVersionFilePrefix.Length);
            }

            return err;
        }


        public string getFwFileVersion(string updateFile)
        {
            try
            {
                FirmwareInformation info = device.getFirmwareFileVersion(updateFile);
                // The minor version is padded to two digits: major 2 with minor 5 gives "2.05",
                // and minor 12 gives "2.12". Adapter failures give an empty string.
                return info.majorVersion.ToString() + "." + info.minorVersion.ToString("D2");
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return "";
            }
        }

        private DrabeBexError parseFwVersionFile(FileStream fstrm, EDrabeBexDeviceFamily deviceFamily, ref string fileContent)
        {
            DrabeBexError err = new DrabeBexError();
            // The reader decodes the file as ASCII and wraps the caller's stream, which the caller
            // closes.
            StreamReader sr = new StreamReader(fstrm, Encoding.ASCII);

            if (sr == null)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError,
                    "Version Check File", "Could not read Version Check File.");
                return err;
            }

            // The first line is split on '|'. The GT/default field is index 0, KF index 1 and PX
            // index 2, so the PX case needs at least three fields.
            string[] items = sr.ReadLine().Split('|');

            switch (deviceFamily)
            {
                case EDrabeBexDeviceFamily.KF:
                    fileContent = items[1];
                    break;

                case EDrabeBexDeviceFamily.PX:
                    fileContent = items[2];
                    break;

                // GT and Undefined families both take the first field.
                default:
                    fileContent = items[0];
                    break;
            }

            return err;
        }

        public int getOperatingHours()
        {
            try
            {
                // Each counter getter reads one sensor test channel and returns INVALID_VALUE_INT
                // on adapter failure, so callers must check for that value rather than an error
                // object.
                return device.getSensorValueTest(48u);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        public int getNrOfLiftCycles()
        {
            try
            {
                return device.getSensorValueTest(260u);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        public int getNrOfArmCycles()
        {
            try
            {
                return device.getSensorValueTest(261u);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        public int getNrOfRackMovements()
        {
            try
            {
                return device.getSensorValueTest(264u);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        public DrabeBexPXStats getDeviceStats_PX()
        {
            DrabeBexPXStats stat = new DrabeBexPXStats();
            // Non-PX devices get a WrongType error with the PX function board detail and no
            // counters filled in.
            if (detectDeviceFamily() != EDrabeBexDeviceFamily.PX)
            {
                stat.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                return stat;
            }
            // Each counter is read on its own, so any of them can be INVALID_VALUE_INT while the
            // others hold real values.
            stat.operatingHours = getOperatingHours();
            stat.nrOfLiftCycles = getNrOfLiftCycles();
            stat.nrOfArmCycles = getNrOfArmCycles();
            stat.nrOfRackMovements = getNrOfRackMovements();
            stat.pxValveStats = getAllPXValveStats();
            stat.pxPumpStats = getAllPXPumpStats();

            return stat;
        }


        public DrabeBexError resetNrOfLiftCycles()
        {   
            DrabeBexError err = new DrabeBexError();
            try
            {
                // Each reset writes 0 to its counter's own write channel, which is a different
                // number from the channel its getter reads. Failures are reported through err from
                // the exception message.
                device.setSensorValueTest(373u, 0);
                return err;
            }
            catch (CDeviceAdapterException ex)
            {     
                err.handleException(ex.Message);
                ex.finalize();
                return err;
            }
        }

        public DrabeBexError resetNrOfArmCycles()
        {
            DrabeBexError err = new DrabeBexError();
            try
            {
                device.setSensorValueTest(374u, 0);
                return err;
            }
            catch (CDeviceAdapterException ex)
            {   
                err.handleException(ex.Message);
                ex.finalize();
                return err;
            }
        }

        public DrabeBexError resetNrOfRackMovements()
        {  
            DrabeBexError err = new DrabeBexError();
            try
            {
                device.setSensorValueTest(377u, 0);
                return err;
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
                return err;
            }
        }

        //dummy function - use it to check if the dll is up to date
        public DrabeBexError dummyFunction(float targetTemp)
        {
            // Only the connection state is checked; targetTemp is not used.
            DrabeBexError err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }
            return err;
        }

        public DrabeBexError setTargetTemperatureAndSlope(float targetTemp, float slope)
        {
            DrabeBexError err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // The receiver thread is created and its events registered on first use.
                // waitForTargetTemperatureReached, stopOven, isOvenTemperatureReached and
                // startOvenFan use it without creating it, so this method must be called first.
                if (receiverThread == null)
                {
                    receiverThread = new ReceiverThread(device);
                    registerReceiverThreadEvts();
                }

                // The reached flag is cleared before the new command goes out, so a flag left over
                // from an earlier target is not read as reaching this one.
                receiverThread.resetOvenTemperatureReachedFlag();

                device.setTargetTemperatureAndSlope(targetTemp, slope);
                // rackTestPos is passed as the wait argument, the position where
                // waitForTargetTemperatureReached passes its timeout.
                ModernTimesMessage rcvdMsg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTargetTemperatureAndSlope, rackTestPos);

                uint[] expectedparams = new uint[2];

                // Expected reply parameters are tenths, truncated by the uint cast: 120.5 degrees
                // gives 1205 and a slope of 2.0 gives 20, while 37.25 gives 372.
                expectedparams[0] = (uint)(targetTemp * 10);
                expectedparams[1] = (uint)(slope * 10);

                // When the reply does not match, a fatal error recorded by the receiver thread
                // takes precedence; only without one is the failure reported as a timeout.
                if (!checkReceivedMsg(rcvdMsg, 418u, expectedparams))
                {
                    if (receiverThread.isFatalError()) // fatal error occurs
                    {
                        err.setFatalError(receiverThread.getFatalError());
                        return err;
                    }

                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTargetTemperatureAndSlope);
                }
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }

        public DrabeBexError waitForTargetTemperatureReached(int timeoutMS)
        {
            DrabeBexError err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // Blocks up to timeoutMS for the oven-reached notification and checks it against
                // message code 503 with IGNORE_PARAM as its one expected parameter.
                ModernTimesMessage rcvdMsg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifOvenTemperatureReached, timeoutMS);

                uint[] expectedparams = new uint[1];

                expectedparams[0] = IGNORE_PARAM;

                if (!checkReceivedMsg(rcvdMsg, 503u, expectedparams))
                {
                    // As in setTargetTemperatureAndSlope, a fatal error wins over the timeout
                    // error.
                    if (receiverThread.isFatalError()) // fatal error occurs
                    {
                        err.setFatalError(receiverThread.getFatalError());
                        return err;
                    }

                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifOvenTemperatureReached);
                }
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }

        public DrabeBexError getCurrentTemperature(ref float temperature)
        {
            DrabeBexError err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            // temperature is set to 0 before the read, so on adapter failure the caller gets 0
            // along with the error rather than its old value.
            temperature = 0.0f;

            try
            {
                temperature = device.getTemperature();
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }

        public float getCurrentTemperatureDirect()
        {
            if (!connectionstate.connected)
            {
                return INVALID_VALUE;
            }

            try
            {
                // The oven test command value is divided by 1000: a raw 25500 gives 25.5. Without
                // a connection, or on failure, the result is INVALID_VALUE.
                return (float)device.getOvenTestCommand(1u) / 1000.0f;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE;
            }
        }

        public DrabeBexError stopOven()
        {
            DrabeBexError err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }
            try
            {
                // The reached flag is cleared before stopping, so isOvenTemperatureReached reads
                // false afterwards until a new notification arrives.
                receiverThread.resetOvenTemperatureReachedFlag();            
                device.stopOven();            
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }

        public bool isOvenTemperatureReached()
        {
            return (receiverThread.isOvenTemperatureReached());
        }

        public bool isTemperatureWithinLimits(float expectedTemp, float realTemp)
        {
            // The bound is inclusive and symmetric. Example: expected 100 and real 98.5 differ by
            // 1.5, which passes only if TOL.maxTemperatureDeviation is at least 1.5.
            return ((Math.Abs(expectedTemp - realTemp)) <= (TOL.maxTemperatureDeviation));
        }

        public DrabeBexError startOvenFan()
        {
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // Sets channel 60 to speed 100 with a third argument of 0, then waits for the
                // set-channel-speed reply with rackTestPos as the wait argument.
                device.setChannelSpeed(60u, 100, 0);
                // The received message is not checked, so only an adapter exception makes this
                // return an error.
                receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
            }
            return err;
        }
    }
}
