/*
 * Runs service and maintenance operations against the connected device through the device adapter:
 * a hardware diagnostics sweep, a USB drive test, reading and writing production info and service
 * dates, setting the device type, firmware update and status queries. Almost every public method
 * first checks connectionstate.connected, then calls into device and turns any
 * CDeviceAdapterException into a DrabeBexError or a zeroed result, calling finalize on the
 * exception. Configuration writes pause with Thread.Sleep between steps, and tower writes wait for
 * a confirming device message. Setting the device type from a Lars code, and updating firmware
 * with reconnect, both disconnect, wait ten seconds, then retry connect on the saved port up to 20
 * times, 500 ms apart, and check the outcome through getInstrumentInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        public DrabeBexDiagnosticsResults runDiagnostics()
        {
            // Builds a snapshot of the connected hardware. How failures are handled depends on the
            // section. If the driver and expander chip probe fails, the method returns early with
            // all chip flags false and no rack, tower or option data. If a rack or tower read
            // fails, only that part is marked wrong or unavailable. If the options read fails, the
            // option values are zeroed and the error is recorded, but the run continues.
            DrabeBexDiagnosticsResults diag = new DrabeBexDiagnosticsResults();
            // initialize runs before any field is set, so even the early returns below hand back a
            // result built on its defaults.
            diag.initialize();

            // Without a connection no hardware is touched; the result carries success false and
            // NoConnection.
            if (!connectionstate.connected) {
                diag.success = false;
                diag.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return diag;
            }
            // Despite this line, the flag can still become true below when either option slot
            // reports a Data board.
            diag.dataOptionBoard_available = false; //currently always false, as there is no board making use of it --> create new Lars type

            // success starts true and is cleared only by a failing chip probe; later sections
            // record problems in their own fields or in diag.error instead.
            diag.success = true;

            //get all available L6470s
            try {
                // Each chip counts as present when getSensorValueTest returns nonzero for a fixed
                // index. The indices are not in field order: Y2 reads 31 while Z1 reads 30, and
                // the expander flags below follow the same swap with 36 and 35.
                diag.L6470_X_available = device.getSensorValueTest(28) != 0;
                diag.L6470_Y1_available = device.getSensorValueTest(29) != 0;
                diag.L6470_Y2_available = device.getSensorValueTest(31) != 0;
                diag.L6470_Z1_available = device.getSensorValueTest(30) != 0;
                diag.L6470_Z2_available = device.getSensorValueTest(32) != 0;

                //get all available PCA9575s
                diag.PCA9575_X_available = device.getSensorValueTest(33) != 0;
                diag.PCA9575_Y1_available = device.getSensorValueTest(34) != 0;
                diag.PCA9575_Y2_available = device.getSensorValueTest(36) != 0;
                diag.PCA9575_Z1_available = device.getSensorValueTest(35) != 0;
                diag.PCA9575_Z2_available = device.getSensorValueTest(37) != 0;

            } catch (CDeviceAdapterException e) {
                // An exception can occur after some flags were already set from earlier reads.
                // Every chip flag is therefore cleared explicitly, so the caller never sees a
                // partly filled set. Rack, tower and option data are skipped in this case.
                diag.error.handleException(e.Message);
                diag.success = false;
                diag.L6470_X_available = false;
                diag.L6470_Y1_available = false;
                diag.L6470_Y2_available = false;
                diag.L6470_Z1_available = false;
                diag.L6470_Z2_available = false;
                diag.PCA9575_X_available = false;
                diag.PCA9575_Y1_available = false;
                diag.PCA9575_Y2_available = false;
                diag.PCA9575_Z1_available = false;
                diag.PCA9575_Z2_available = false;
                e.finalize();
                return diag;
            }


            // Default rack and tower objects are created first, so that each catch below has an
            // object whose valid or towerAvailable field it can set.
            diag.rackType = new DrabeBexRackType();
            diag.towerAType = new DrabeBexTowerType();
            diag.towerBType = new DrabeBexTowerType();


            try {
                // getRackPresent must return exactly 1 before the rack type and the rack info at
                // index 0 are read. Any other return value, or an exception, marks the rack as
                // wrong.
                if (device.getRackPresent() != 1) {
                    diag.rackType.valid=EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                } else {
                    diag.rackType = new DrabeBexRackType(device.getRackType(), device.getRackInfo(0));
                }
            } catch (CDeviceAdapterException e) {
                diag.rackType.valid=EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                e.finalize();
            }


            try {
                // getTowerType takes index 0 for tower A and 1 for tower B. A failure only marks
                // that tower unavailable, and the next read still runs.
                diag.towerAType = new DrabeBexTowerType(device.getTowerType(0));
            } catch (CDeviceAdapterException e) {
                diag.towerAType.towerAvailable = false;
                e.finalize();
            }


            try {
                diag.towerBType = new DrabeBexTowerType(device.getTowerType(1));
            } catch (CDeviceAdapterException e) {
                diag.towerBType.towerAvailable = false;
                e.finalize();
            }

            //get all available options
            ModernTimesOptions mtOp = new ModernTimesOptions();
            try {
                // getOptions fills mtOp in place, so mtOp is the single source for every slot,
                // count and option bit used below.
                device.getOptions(mtOp);
            }
            catch (CDeviceAdapterException e) {
                // After a failure, the slot, revision and count fields are all zeroed, so the code
                // below sees board value 0 in both slots and no cover-ups, pumps or stirrers.
                // m_availableOptions keeps whatever value the freshly constructed object holds.
                mtOp.m_boardInSlot0 = 0;
                mtOp.m_boardInSlot1 = 0;
                mtOp.m_boardRevisionInSlot0 = 0;
                mtOp.m_boardRevisionInSlot1 = 0;
                mtOp.m_nofCoverUps = 0;
                mtOp.m_nofPumps = 0;
                mtOp.m_nofStirrers = 0;
                diag.error.handleException(e.Message);
                e.finalize();
            }

            // Slot 0 only sets flags; a value matching none of the cases leaves both function
            // flags and the data flag unchanged.
            switch (mtOp.m_boardInSlot0) {
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Function: diag.functionOptionBoard1_available = true; break;
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Data: diag.dataOptionBoard_available = true; break;
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Empty: break;
            }
            switch (mtOp.m_boardInSlot1) {
                // functionOptionBoard2_available is set only when slot 0 already produced a
                // function board. With Function in both slots, flags 1 and 2 are both true. With
                // Function only in slot 1, just flag 1 is true.
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Function: 
                    if(diag.functionOptionBoard1_available)
                        diag.functionOptionBoard2_available = true;
                    diag.functionOptionBoard1_available = true; 
                    break;
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Data: diag.dataOptionBoard_available = true; break;
                case (int)EModernTimes_BoardInSlot.eModernTimesBoardInSlot_Empty: break;
            }
            // The raw int fields are copied by cast to uint and to EModernTimes_BoardInSlot
            // without range checks.
            diag.hardwareRevisionSlot0 = (uint)mtOp.m_boardRevisionInSlot0;
            diag.hardwareRevisionSlot1 = (uint)mtOp.m_boardRevisionInSlot1;
            diag.boardInSlot0 = (EModernTimes_BoardInSlot)mtOp.m_boardInSlot0;
            diag.boardInSlot1 = (EModernTimes_BoardInSlot)mtOp.m_boardInSlot1;
            diag.nrOfCoverUps = (uint)mtOp.m_nofCoverUps;
            diag.nrOfStirrers = (uint)mtOp.m_nofStirrers;
            // The division is integer division, so a raw count of 4 gives 2 and a raw count of 5
            // also gives 2.
            diag.nrOfPumps = (uint)(mtOp.m_nofPumps / 2); //conversion due to change from Lars to Hardware
            
            // Each option is a bit in m_availableOptions. A nonzero AND with the option's bit
            // value counts as present.
            if ((mtOp.m_availableOptions & (int)EModernTimes_AvailableOption.eModernTimesAvailable_KF_FunctionBoard) > 0)
                diag.kfBoard_available = true;
            else
                diag.kfBoard_available = false;
            if ((mtOp.m_availableOptions & (int)EModernTimes_AvailableOption.eModernTimesAvailable_KF_OvenPowerBoard) > 0)
                diag.ovenPowerBoard_available = true;
            else
                diag.ovenPowerBoard_available = false;

            // The PX detections run only when the PX function board bit is set. Otherwise every PX
            // field except pxFunctionBoard_available keeps its initialized value.
            // detectAllPXValves receives diag.error by ref, so it works on the same error object
            // as the rest of the run.
            if ((mtOp.m_availableOptions & (int)EModernTimes_AvailableOption.eModernTimesAvailable_PX_FunctionBoard) > 0) {
                diag.pxFunctionBoard_available = true;
                diag.pxFunctionBoard = getPXFunctionBoardInfo();
                diag.rfidRackManager_available = isRFIDRackManagerAvailable();
                diag.pxPressureSensor_available = isPXPressureSensorAvailable();
                diag.pxFillPump_available = detectPXPump(EDrabeBexPXPump.eDrabeBexPXFillPump);
                diag.pxRinsePump_available = detectPXPump(EDrabeBexPXPump.eDrabeBexPXRinsePump);
                diag.pxDryPump_available = detectPXPump(EDrabeBexPXPump.eDrabeBexPXDryPump);
                diag.pxValves_available = detectAllPXValves(ref diag.error);
            } else {
                diag.pxFunctionBoard_available = false;
            }
            


            return diag;
        }

        /// <summary>
        /// Starts a test of all usb ports and returns if there are any that we do not want to have
        /// </summary>
        /// <returns></returns>
        public DrabeBexUsbResults runUsbTest()
        {
            // Probes drive letters A to Z through the adapter and keeps every letter for which
            // testUSBPorts does not return -1, together with its raw result at the same list
            // position. success starts true here and is cleared only by the drive count check or
            // an adapter exception.
            DrabeBexUsbResults usbResults = new DrabeBexUsbResults
            {
                error = new DrabeBexError(),
                success = true,
                nrOfDrivesTested = 0,
                driveLetter = new List<char>(),
                result = new List<uint>()
            };

            //count of drives whose test result is 0
            uint nrUnsecDrives = 0;

            try {
                //test all letters in ASCII table from letter A to letter Z
                for (int letterCnt = 0x41; letterCnt <= 0x5A; letterCnt++) {
                    // Each letter is passed as its ASCII code cast to sbyte. This fits because the
                    // largest code, 0x5A, is 90. A return of -1 means the letter is skipped
                    // entirely.
                    int res = device.testUSBPorts((sbyte)(letterCnt));
                    if (res != -1) {
                        //successfully tested port, i.e. an USB drive is plugged in

                        usbResults.driveLetter.Add((char)letterCnt);
                        // Any result other than -1 is stored, and only a result of exactly 0 adds
                        // to nrUnsecDrives.
                        usbResults.result.Add((uint)res);
                        usbResults.nrOfDrivesTested++;
                        if (res == 0)
                            nrUnsecDrives++;

                    }
                }


                //for correct assembly usb test we want to have at least two drives with test result 0
                if(nrUnsecDrives < 2) {
                    // For example, three drives with results 0, 3 and 0 give nrOfDrivesTested 3
                    // and two zero results, so success stays true. A single drive with result 0
                    // fails with NotPresent.
                    usbResults.success = false;
                    usbResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "USB", "less than 2 Sticks found");
                }

            } catch(CDeviceAdapterException e) {
                // An exception part way through the letters leaves the lists holding the drives
                // recorded so far, but success is false.
                usbResults.success = false;
                usbResults.error.handleException(e.Message);
                e.finalize();
            }


            return usbResults;
        }

        public void stop()
        {
            // Stops all device activity, then calls emergencyStop on the receiver thread, then
            // pauses for rackTestPos milliseconds. An adapter exception at any step skips the
            // remaining steps and is not reported to the caller.
            try {
                device.stopAll();
                receiverThread.emergencyStop();
                Thread.Sleep(rackTestPos);
            } catch (CDeviceAdapterException e) {
                e.finalize();
            }
        }


        public unsafe DrabeBexProductionInfo getProductionInfo()
        {
            // Reads the production site, year and calendar week through pointer parameters, which
            // is why the method is unsafe. The three values are locals on the stack, so their
            // addresses can be taken without fixed.
            DrabeBexProductionInfo prod = new DrabeBexProductionInfo();

            // Without a connection the result has year 0, week 0 and an empty site string.
            if (!connectionstate.connected) {
                prod.calendarWeek = 0;
                prod.year = 0;
                prod.productionSite = "";
                return prod;
            }

            try {
                int prodSite = 0, year = 0, calweek = 0;
                device.getProductionInfo(&prodSite, &year, &calweek);
                // Only site code 1 maps to "MTANA"; every other code becomes "none".
                if (prodSite == 1)
                    prod.productionSite = "MTANA";
                else
                    prod.productionSite = "none";
                prod.year = year;
                prod.calendarWeek = calweek;
            } catch (CDeviceAdapterException e) {
                // On an adapter exception the result keeps whatever the new DrabeBexProductionInfo
                // held, and nothing signals the failure.
                e.finalize();
            }
            return prod;
        }

        public DrabeBexError setProductionInfo(DrabeBexProductionInfo info)
        {
            // Writes production info using the reverse of getProductionInfo's site mapping. Only
            // the exact string "MTANA" sends site 1; anything else, including null, sends 0.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            int value = 0;

            if (info.productionSite == "MTANA") value = 1;

            // The year must lie in 2000..2999 inclusive and is checked before the week. A bad year
            // is therefore the one reported when both values are invalid.
            if (info.year < 2000 || info.year > 2999) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Year", info.year.ToString());
                return error;
            }

            // Week values 0 through 55 inclusive are accepted; for example, 56 or -1 returns
            // InvalidParam with the value as text.
            if (info.calendarWeek < 0 || info.calendarWeek > 55) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Calendar Week", info.calendarWeek.ToString());
                return error;
            }

            try
            {
                device.setProductionInfo(value, info.year, info.calendarWeek);
            } catch (CDeviceAdapterException e) {
                error.handleException(e.Message);
                e.finalize();
            }

            return error;
        }

        private unsafe string getServiceDate(bool next)
        {
            // Returns an empty string both when not connected and when the adapter call fails, so
            // callers cannot tell those cases apart from the result.
            if (!connectionstate.connected) return "";

            try
            {
                uint rawDate = 0;
                //0 = last service date, 1 = next service date
                int dateType = 0;

                if (next) dateType = 1;
                // dateType and rawDate are stack locals passed by address. The adapter reads
                // dateType and writes the raw number into rawDate.
                device.getServiceDate(&dateType, &rawDate);
                // D8 pads the number to eight digits. A dot is then inserted at index 2 and, in
                // the already lengthened string, at index 5. For example, 12345678 gives
                // "12.345678" and then "12.34.5678". Only the format changes; the digits are not
                // checked as a date.
                return rawDate.ToString("D8").Insert(2, ".").Insert(5, ".");
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return "";
            }
        }

        private DrabeBexError setServiceDate(bool next, string strDate)
        {
            // Accepts exactly the format getServiceDate produces, such as "12.34.5678": ten
            // characters, with the first dot at index 2 and the last dot at index 5. Other
            // characters are checked only by the number conversion below. A null strDate is not
            // guarded.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (strDate.Length != 10) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Date", strDate);
                return error;
            }

            if (strDate.IndexOf('.') != 2) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Date", strDate);
                return error;
            }

            if (strDate.LastIndexOf('.') != 5) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Date", strDate);
                return error;
            }

            // Removing index 5 before index 2 keeps the second dot at its expected position.
            // Removing index 2 first would move the later dot to index 4. "12.34.5678" becomes
            // "12345678".
            strDate = strDate.Remove(5, 1);
            strDate = strDate.Remove(2, 1);

            try
            {
                //0 = last service date, 1 = next service date
                int dateType = 0;
                if (next) dateType = 1;
                // The eight remaining characters are parsed as a uint; eight decimal digits always
                // fit, since 99999999 is below uint.MaxValue.
                device.setServiceDate(dateType, Convert.ToUInt32(strDate));
                Thread.Sleep(rackTestPos);
                // After the pause, deviceErrorOccurred fills error through ref if the device
                // reported a problem with the write.
                if (deviceErrorOccurred(ref error))
                    return error;
            } catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
            }
            catch (FormatException)
            {
                // ToUInt32 throws this for non-digit content such as "ab.cd.efgh". The reported
                // value is the string with its dots already removed.
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Date", strDate);
            }

            return error;
        }


        public string getNextServiceDate()
        {
            // true selects the next service date (dateType 1); getLastServiceDate passes false for
            // the last one (dateType 0).
            return getServiceDate(true);
        }

        public string getLastServiceDate()
        {
            return getServiceDate(false);
        }

        public DrabeBexError setNextServiceDate(string date)
        {
            // Both setters share the validation and dot removal of setServiceDate and differ only
            // in the dateType sent.
            return setServiceDate(true, date);
        }

        public DrabeBexError setLastServiceDate(string date)
        {
            return setServiceDate(false, date);
        }

        /// <summary>
        /// Sets the device type from Lars
        /// set the device type according to the given value. Translates the Lars code from Lars to the _DevicePlatform.
        /// Is used to prepare the machine for the getInstrumentInfo()
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public DrabeBexError setDeviceTypeFromLARS(EDrabeBexDeviceTypesLars type)
        {
            // Maps a Lars device code to a device type and, for KF and PX variants, also a rack
            // type, and writes them. It then forces a reconnect to confirm the device now reports
            // the same code. The basic codes are cast directly to EModernTimes_DeviceType, so the
            // two enums must share numeric values for those members. Only the KF head checks
            // return early; every other path, including the default error, goes on to disconnect
            // and reconnect.
            DrabeBexError error = new DrabeBexError();
            switch (type) {
                case EDrabeBexDeviceTypesLars.Untypified:
                case EDrabeBexDeviceTypesLars.Flex:
                case EDrabeBexDeviceTypesLars.Pro:
                case EDrabeBexDeviceTypesLars.Max:
                case EDrabeBexDeviceTypesLars.PX_420:
                    error = setDeviceType((EModernTimes_DeviceType)type);
                    break;

                case EDrabeBexDeviceTypesLars.KF_250: //250 INKA flex or LP
                    bool hsNotAvailable = false;
                    // checkRackSensorDriverBoardOneWireEmpty reports through its ref flag. KF_250
                    // and KF_250_Six require the flag to come back true, and the KF_250_Pro
                    // variants require it to come back false. The check's own error object is
                    // replaced by setDeviceType's result.
                    error = checkRackSensorDriverBoardOneWireEmpty(ref hsNotAvailable);
                    if (hsNotAvailable) {
                        error = setDeviceType((EModernTimes_DeviceType)type);
                    } else {
                        // A mismatch returns immediately, so the device keeps its connection and
                        // no reconnect happens.
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "invalid type for this configuration", "KF Flex vs. KF Pro");
                        return error;
                    }
                    break;
                case EDrabeBexDeviceTypesLars.KF_250_Six: //250 INKA flex or LP six position
                    bool hsNotAvailable1 = false;
                    error = checkRackSensorDriverBoardOneWireEmpty(ref hsNotAvailable1);
                    if (hsNotAvailable1) {
                        error = setDeviceType((EModernTimes_DeviceType)type);
                    } else {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "invalid type for this configuration", "KF Flex vs. KF Pro");
                        return error;
                    }
                    // The sequence is: write the type as the direct cast of the Lars code, then
                    // set the six-position compact rack, then write KF_250 again only if the rack
                    // write raised no error.
                    error = setRackType(EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.KF_250);
                    break;
                case EDrabeBexDeviceTypesLars.KF_250_Pro_5: //250 compact 5 mL rack with HS
                    bool hsAvailable = true;
                    error = checkRackSensorDriverBoardOneWireEmpty(ref hsAvailable);
                    if (!hsAvailable) {
                        error = setDeviceType((EModernTimes_DeviceType)type);
                    } else {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "invalid type for this configuration", "KF Flex vs. KF Pro");
                        return error;
                    }
                    // The three Pro variants follow the same sequence and differ only in rack
                    // volume: 5, 10 or 20 mL. Each ends by writing KF_250_Pro when the rack write
                    // succeeded.
                    error = setRackType(EModernTimes_RackType.eModernTimes_KF_Rack_Compact_5mL, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.KF_250_Pro);
                    break;
                case EDrabeBexDeviceTypesLars.KF_250_Pro_10: //250 compact 10 mL rack with HS
                    bool hsAvailable2 = true;
                    error = checkRackSensorDriverBoardOneWireEmpty(ref hsAvailable2);
                    if (!hsAvailable2) {
                        error = setDeviceType((EModernTimes_DeviceType)type);
                    } else {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "invalid type for this configuration", "KF Flex vs. KF Pro");
                        return error;
                    }
                    error = setRackType(EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.KF_250_Pro);
                    break;
                case EDrabeBexDeviceTypesLars.KF_250_Pro_20: //250 compact 20 mL rack with HS
                    bool hsAvailable3 = true;
                    error = checkRackSensorDriverBoardOneWireEmpty(ref hsAvailable3);
                    if (!hsAvailable3) {
                        error = setDeviceType((EModernTimes_DeviceType)type);
                    } else {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "invalid type for this configuration", "KF Flex vs. KF Pro");
                        return error;
                    }
                    error = setRackType(EModernTimes_RackType.eModernTimes_KF_Rack_Compact_20mL, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.KF_250_Pro);
                    break;
                case EDrabeBexDeviceTypesLars.PX_Single:
                    // PX codes set the rack first and write the device type only when the rack
                    // write succeeded. The plain and H variants share rack types for 22, 36 and 46
                    // and differ only in the device type written.
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_Single, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_Single);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250_22:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_22, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250_36:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_36, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250_46:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_46, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250H_22:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_22, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250H);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250H_36:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_36, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250H);
                    break;
                case EDrabeBexDeviceTypesLars.PX_250H_46:
                    error = setRackType(EModernTimes_RackType.eModernTimes_PX_Rack_250_46, true);
                    if (!error.isSet())
                        error = setDeviceType(EModernTimes_DeviceType.PX_250H);
                    break;
                default:
                    // The error is set, but the method still continues to the reconnect below.
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Device Type", "invalid type");
                    break;
            }

            //save port name
            string connectedComPortName = m_connectedComPortName;

            // The port name is copied before disconnect, so the same port can be reopened
            // afterwards.
            disconnect();
            // A ten-second wait precedes the first attempt. Then up to 20 attempts run 500 ms
            // apart, so the whole sequence can take about 20 seconds before NoConnection is
            // returned.
            Thread.Sleep(10000);

            int i = 0;
            do
            {
                if (connect(connectedComPortName))
                {
                    DrabeBexInstrumentInfo instrumentInfo = getInstrumentInfo();

                    // The first successful connect decides the outcome. If the reported Lars code
                    // matches the request, the device's current error state is returned; otherwise
                    // DataMismatch is returned without further attempts.
                    if (instrumentInfo.deviceTypeLars == type)
                        return getLastError();
                    else
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Device Type", "Failed to set device type!");
                        return error;
                    }
                }

                Thread.Sleep(500);
                i++;
            } while (i < 20);

            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
            return error;
        }

        /// <summary>
        /// Sets the device type from Lars
        /// set the device type according to the given value. Translates the Lars code from Lars to the _DevicePlatform.
        /// Is used to prepare the machine for the getInstrumentInfo()
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="rackType"></param>
        /// <returns></returns>
        private DrabeBexError setDeviceTypeFromLARS(EDrabeBexDeviceTypesLars deviceType, EModernTimes_RackType rackType)
        {
            // Writes the rack first for PX device codes, passing true as setRackType's second
            // argument, then delegates to the single-argument overload. That overload performs its
            // own mapping, writes and reconnect. Basic and KF_250 codes skip the rack write here.
            DrabeBexError error = new DrabeBexError();
            switch (deviceType)
            {
                case EDrabeBexDeviceTypesLars.Untypified:
                case EDrabeBexDeviceTypesLars.Flex:
                case EDrabeBexDeviceTypesLars.Pro:
                case EDrabeBexDeviceTypesLars.Max:
                case EDrabeBexDeviceTypesLars.KF_250:
                    break;
                case EDrabeBexDeviceTypesLars.PX_Single:
                case EDrabeBexDeviceTypesLars.PX_250:
                case EDrabeBexDeviceTypesLars.PX_250H:
                case EDrabeBexDeviceTypesLars.PX_420:
                    error = setRackType(rackType, true);
                    break;
                default:
                    // Codes outside the listed cases go through without an error only if their
                    // numeric value is 100 through 103 inclusive; any other value stops with
                    // DataMismatch before delegating.
                    if ((int)deviceType < 100 || (int)deviceType > 103)
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Device Type", "invalid type");
                    break;
            }

            if (!error.isSet())
                error = setDeviceTypeFromLARS(deviceType);

            return error;
        }
        /// <summary>
        /// Sets the device type
        ///
        /// set the device type according to the given value.
        /// Possible types are:
        ///     Flex
        ///     Pro
        ///     Max
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public DrabeBexError setDeviceType(EModernTimes_DeviceType type)
        {
            // This overload always passes bLars true, so it rejects the Test type.
            return setDeviceType(type, true);
        }

        /// <summary>
        /// Sets deviceType to the given value
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bLars">if set to true, the Test type is rejected</param>
        /// <returns></returns>
        public DrabeBexError setDeviceType(EModernTimes_DeviceType type, bool bLars)
        {
            // Maps the requested type to a platform, a tower type and primary and secondary tower
            // orientations. It writes the tower settings first and the device type last. Every
            // case uses the DrabeBex platform, and only Pro and Max use oriented towers. Types not
            // listed, and Test when bLars is true, return InvalidParam before anything is written.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            EModernTimes_DevicePlatform ePlatformType;
            EModernTimes_DeviceType eDeviceType;
            
            EModernTimes_TowerType eTowerType;
            EModernTimes_TowerOrientation eOrientationPrimary;
            EModernTimes_TowerOrientation eOrientationSecondary;
            switch (type)
            {
                case EModernTimes_DeviceType.Untypified:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.Untypified;
                        eTowerType = EModernTimes_TowerType.Untypified;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
               case EModernTimes_DeviceType.Flex:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.Flex;
                        eTowerType = EModernTimes_TowerType.Flex;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
                case EModernTimes_DeviceType.Pro:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.Pro;
                        eTowerType = EModernTimes_TowerType.Pro_Max;
                        eOrientationPrimary=EModernTimes_TowerOrientation.Right;
                        eOrientationSecondary=EModernTimes_TowerOrientation.Left;
                    }
                    break;
                case EModernTimes_DeviceType.Max:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.Max;
                        eTowerType = EModernTimes_TowerType.Pro_Max;
                        eOrientationPrimary = EModernTimes_TowerOrientation.Right;
                        eOrientationSecondary = EModernTimes_TowerOrientation.Left;
                    }
                    break;
                case EModernTimes_DeviceType.KF_250:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.KF_250;
                        eTowerType = EModernTimes_TowerType.KF;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;

                        // KF_250 requires isKFFlexAllowed and KF_250_Pro requires isKFProAllowed.
                        // When these refuse they fill error through ref, and the method returns
                        // before any tower is written.
                        if (!isKFFlexAllowed(ref error))
                            return error;
                    }
                    break;
                case EModernTimes_DeviceType.KF_250_Pro:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.KF_250_Pro;
                        eTowerType = EModernTimes_TowerType.KF;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;

                        if (!isKFProAllowed(ref error))
                            return error;
                    }
                    break;
                case EModernTimes_DeviceType.PX_Single:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.PX_Single;
                        eTowerType = EModernTimes_TowerType.PX;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
                case EModernTimes_DeviceType.PX_250:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.PX_250;
                        eTowerType = EModernTimes_TowerType.PX;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
                case EModernTimes_DeviceType.PX_250H:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.PX_250H;
                        eTowerType = EModernTimes_TowerType.PX;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
                case EModernTimes_DeviceType.PX_420:
                    {
                        ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                        eDeviceType = EModernTimes_DeviceType.PX_420;
                        eTowerType = EModernTimes_TowerType.PX;
                        eOrientationPrimary = EModernTimes_TowerOrientation.None;
                        eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    }
                    break;
                case EModernTimes_DeviceType.Test:
                    // Test is accepted only with bLars false. It then uses an Untypified tower, so
                    // the tower confirmations below are skipped for it.
                    if (bLars) {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Type", type.ToString());
                        return error;
                    }
                    ePlatformType = EModernTimes_DevicePlatform.DrabeBex;
                    eDeviceType = EModernTimes_DeviceType.Test;
                    eTowerType = EModernTimes_TowerType.Untypified;
                    eOrientationPrimary = EModernTimes_TowerOrientation.None;
                    eOrientationSecondary = EModernTimes_TowerOrientation.None;
                    break;
               
                default:
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Type", type.ToString());
                    return error;
            }

            try
            {
                //Tower Orientation
                ModernTimesTowerTypeInfo towerTypeInfo = new ModernTimesTowerTypeInfo();
                // Tower B's presence decides the write sequence. With tower B present, index 0
                // gets the secondary orientation and index 1 the primary one. Without it, index 0
                // alone gets the primary orientation. For Pro this gives tower 0 Left and tower 1
                // Right when both exist, and tower 0 Right when it is alone.
                if (device.getTowerType(1).m_bTowerAvailable)
                {
                    //tower B available
                    towerTypeInfo.m_bTowerAvailable = true;
                    towerTypeInfo.m_towerType = (int)eTowerType;
                    towerTypeInfo.m_towerOrientation = (int)eOrientationSecondary;
                    device.setTowerType(0, towerTypeInfo);
                    // For any tower type except Untypified, the code waits, with a timeout
                    // argument of 5000, for a SetTowerType message carrying the tower index, tower
                    // type and orientation. If that fails, it pauses, clears the buffer and
                    // returns the error that waitForDeviceMsg filled.
                    if (eTowerType != EModernTimes_TowerType.Untypified)
                        if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, 5000, new uint[] { 0, (uint)towerTypeInfo.m_towerType, (uint)towerTypeInfo.m_towerOrientation }, ref error))
                        {
                            Thread.Sleep(rackTestPos);
                            clearBuffer();
                            return error;
                        }
                    Thread.Sleep(rackTestPos);

                    // The same towerTypeInfo is reused for index 1, so only the orientation
                    // changes between the two writes.
                    towerTypeInfo.m_towerOrientation = (int)eOrientationPrimary;
                    device.setTowerType(1, towerTypeInfo);
                    if (eTowerType != EModernTimes_TowerType.Untypified)
                        if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, 5000, new uint[] { 1, (uint)towerTypeInfo.m_towerType, (uint)towerTypeInfo.m_towerOrientation }, ref error))
                        {
                            Thread.Sleep(rackTestPos);
                            clearBuffer();
                            return error;
                        }
                    Thread.Sleep(rackTestPos);
                }
                else
                {
                    //tower B not available
                    towerTypeInfo.m_bTowerAvailable = true;
                    towerTypeInfo.m_towerType = (int)eTowerType;
                    towerTypeInfo.m_towerOrientation = (int)eOrientationPrimary;
                    device.setTowerType(0, towerTypeInfo);
                    if (eTowerType != EModernTimes_TowerType.Untypified)
                        if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, 5000, new uint[] { 0, (uint)towerTypeInfo.m_towerType, (uint)towerTypeInfo.m_towerOrientation }, ref error))
                        {
                            Thread.Sleep(rackTestPos);
                            clearBuffer();
                            return error;
                        }
                    Thread.Sleep(rackTestPos);
                }

                //Device type
                device.setDeviceType((uint)ePlatformType, (uint)eDeviceType);
                // No confirming message is awaited for the device-type write, only this fixed
                // pause. It is reached only after every tower write before it succeeded.
                Thread.Sleep(rackTestPosFI);
            }
            catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
            }

            return error;
        }


        /// <summary>
        /// updates SP firmware with given file if current firmware wasn't already updated
        /// </summary>
        /// <param name="updateFileName">Filename with Path. If only filename is given, the service directory is used as source path</param>
        /// <param name="reconnect">boolean variable, default false. Reconnect automatically to CCB (DrabeBex) after successful update</param>
        /// <returns></returns>
        public DrabeBexError updateFirmware(string updateFileName, bool reconnect = false)
        {
            // Passes checkVersion false and an empty version-file name, so the file is flashed
            // without comparing versions.
            return updateFirmware(updateFileName, "", false, reconnect);
        }
        public DrabeBexError updateFirmware(string updateFileName, string fwVersionFile, bool checkVersion = true, bool reconnect = false) //fwVersionFile is filename with Path
        {
            // Can check the update file's version against an expected line, runs the adapter
            // update, then can reconnect and confirm the new version. The expected line must start
            // with fwVersionFilePrefix and end with the version getFwFileVersion reads from the
            // update file. For example, with prefix P and expected line "P1.2.3", currentFwVersion
            // is "1.2.3". An update file of version "1.2.3" passes, while "1.2.4" fails with a
            // Wrong Version number error.
            DrabeBexError error = new DrabeBexError();

            //check if still connected
            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            //check if updateFileName is not empty
            if (updateFileName == null || updateFileName == "")
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError, "Update File", "Filename not set");
                return error;
            }

            //get firmware version
            try
            {
                // The file version is read even when checkVersion is false, but it is used only in
                // the comparison below.
                string currentFwFileVersion = getFwFileVersion(updateFileName);
                string currentFwVersion = "";
                //get last FW version from Version file   or check if already updated
                if (checkVersion)
                {
                    string expectedFw = "";

                    //no file is set -> default file from the update directory
                    error = getExpFwVersion(fwVersionFile, true, ref expectedFw);

                    // This substring is computed before the prefix check. A line shorter than the
                    // prefix gives an empty expected version.
                    currentFwVersion = expectedFw.Length >= fwVersionFilePrefix.Length ? expectedFw.Substring(fwVersionFilePrefix.Length) : "";

                    //no item with fwVersionFilePrefix is found -> error
                    if (expectedFw.StartsWith(fwVersionFilePrefix) == false)
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError, "Version Check File", "Wrong File Content. Please check Version Check File.");
                        return error;
                    }
                    else if (expectedFw.EndsWith(currentFwFileVersion) == false) //checks if activeFwInfo contains current firmware version we want to install
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError, "Version", "Wrong Version number: " + currentFwFileVersion + " (Expected: " + currentFwVersion + ").");
                        return error;
                    }
                }

                // When the adapter reports failure, deviceErrorOccurred first tries to fill error
                // with the device's own error. The generic update error is set only if it finds
                // none.
                if (device.updateFirmware(updateFileName, false) == false)
                {
                    if (!deviceErrorOccurred(ref error))
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_FwUpdateError, "Update Error", "Error during update process.");
                    }

                    return error;
                }

                if (reconnect)
                {
                    //save port name
                    string connectedComPortName = m_connectedComPortName;

                    disconnect();
                    Thread.Sleep(10000);

                    int i = 0;
                    do
                    {
                        if (connect(connectedComPortName))
                        {
                            // An attempt counts only if connect succeeds and getInstrumentInfo
                            // reports no error. Otherwise the loop waits 500 ms and tries again.
                            DrabeBexInstrumentInfo instrumentInfo = getInstrumentInfo();

                            if (!instrumentInfo.error.isSet())
                            {
                                if (checkVersion)
                                {
                                    // With checkVersion, the reported softwareVersion must equal
                                    // the expected version exactly. Without it, any clean read
                                    // returns the current error object at once.
                                    if (instrumentInfo.softwareVersion == currentFwVersion)
                                        return getLastError();
                                    else
                                    {
                                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Instrument Firmware", "Failed to update instrument firmware!");
                                        return error;
                                    }
                                }
                                else
                                    return error;
                            }
                        }

                        Thread.Sleep(500);
                        i++;
                    } while (i < 20);
                    
                    // Reached after 20 attempts without a clean instrument-info read.
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                }

            } catch (CDeviceAdapterException e) {
                error.handleException(e.Message);
                e.finalize();
            }

            return error;
        }

        public DrabeBexUpdateState getUpdateState()
        {
            // Both fields stay 0 when not connected or when either read fails. A failure reading
            // percent therefore also discards a state already read.
            DrabeBexUpdateState state = new DrabeBexUpdateState();
            state.state = 0;
            state.percent = 0;

            if (!connectionstate.connected)
                return state;

            try
            {
                state.state = device.getUpdateState();
                state.percent = device.getUpdatePercent();
            } catch (CDeviceAdapterException e)
            {
                e.finalize();
                state.state = 0;
                state.percent = 0;
                return state;
            }

            return state;
        }

        public DrabeBexLongtermResults getLongtermtestResults()
        {
            // Reads five counters through getSensorValueTest with fixed indices. When not
            // connected, or on any adapter error, every counter is 0 and success is false. Values
            // read before a failing call are overwritten with 0.
            DrabeBexLongtermResults res = new DrabeBexLongtermResults();
            res.error = new DrabeBexError();
            if (!connectionstate.connected) {
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                res.success = false;
                res.nrOfCycles = 0;
                res.time = 0;
                res.nrOfStarts = 0;
                res.result = 0;
                res.nrOfOvenCycles = 0;

                return res;
            }
            res.success = true;
            try
            {
                res.result = device.getSensorValueTest(45);
                res.nrOfCycles = device.getSensorValueTest(46);
                res.time = (uint)device.getSensorValueTest(47);
                res.nrOfStarts = (uint)device.getSensorValueTest(20); //start counter from flash
                res.nrOfOvenCycles = (uint)device.getSensorValueTest(132); 
            } catch (CDeviceAdapterException e) {


                res.error.handleException(e.Message);
                e.finalize();
                res.success = false;
                res.nrOfCycles = 0;
                res.time = 0;
                res.nrOfStarts = 0;
                res.result = 0;
                res.nrOfOvenCycles = 0;
            }

            return res;
        }


        public DrabeBexError getLastError()
        {
            // The device's stored fatal error is read only while the device state is Initilizing
            // or Service; in any other state the error is returned as constructed. getState can be
            // called twice, once for each comparison.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            
            try
            {
                if (device.getState() == (int)EModernTimes_State.Initilizing || device.getState() == (int)EModernTimes_State.Service)
                {
                    ModernTimesFatalError err = device.getLastError();
                    DrabeBexFatalError fatal = new DrabeBexFatalError();
                    // The raw reason, source and details ints are cast straight to their enums,
                    // without range checks.
                    fatal.code = (EModernTimes_ErrorReason)err.m_reason;
                    fatal.source = (EModernTimes_ErrorSource)err.m_source;
                    fatal.detail = (EModernTimes_ErrorDetail)err.m_details;

                    error.setFatalError(fatal);
                }
            } catch(CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
            }

            return error;
        }

        public EModernTimes_State getDeviceState()
        {
            // NotAvailable covers both a missing connection and an adapter exception. The local
            // error object is filled but not returned, so the result alone cannot tell these two
            // cases apart.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected) {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return EModernTimes_State.NotAvailable;
            }
            
            try
            {
                // Any raw state value is cast to EModernTimes_State unchecked, so an unknown value
                // passes through as is.
                return (EModernTimes_State)device.getState();
            } catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
                return EModernTimes_State.NotAvailable;
            }
        }
    }
}
