/*
 * Runs manual and service operations on the instrument's rack, arms and tower lifts, and hardware
 * checks on the smart sensor, beaker detection and rack type. Most public methods first check
 * connectionstate.connected. They then send a command through device and wait on receiverThread
 * for a specific message id, validating the reply with checkReceivedMsg or waitForDeviceMsg.
 * Failures come back as DrabeBexError values rather than exceptions: each CDeviceAdapterException
 * is caught and finalized, and where an error is returned it is filled through handleException.
 * resetMechanics is the shared way back to a known mechanical state before and after multi-step
 * sequences. Positions and checks are chosen per detectDeviceFamily (GT, KF or PX) and, for some
 * PX moves, per detectDeviceType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        #region ManOp

        /// <summary>
        /// Waits up to timeout_ms for a smart-sensor-triggered notification and checks it against
        /// the given tower. A returned error with no code set means the notification arrived and
        /// passed the check. The connection is tested before the tower id, so a disconnected call
        /// with a bad tower reports NoConnection.
        /// </summary>
        public DrabeBexError checkSmartSensor(EDrabeBexTower towerId, int timeout_ms = 5000)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            
            if (towerId != EDrabeBexTower.eDrabeBexTower_TowerA &&
                towerId != EDrabeBexTower.eDrabeBexTower_TowerB)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                return error;
            }

            // get smart sensor event with wait
            DeviceAdapter.ModernTimesMessage msgRcvd = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifSmartSensTriggered, timeout_ms);
            // The tower id is the only expected parameter handed to checkReceivedMsg together with
            // the received message.
            UInt32[] msgParams = { (uint)towerId };

            // check for timeout
            if (!checkReceivedMsg(msgRcvd, 500, msgParams))
            {
                // A fatal error held by the receiver thread outranks the sensor-value error and
                // returns at once, so clearBuffer below is not reached on this path.
                if (receiverThread.isFatalError())
                {
                    error.setFatalError(receiverThread.getFatalError());
                    return error;
                }
                // Otherwise the error carries the received command and length as detail text, and
                // execution falls through to clearBuffer.
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, msgRcvd.cmd.ToString(), msgRcvd.length.ToString());
            }

            // Reached on success and on the sensor-value failure, but not on the early returns
            // above.
            clearBuffer();
            return error;
        }


        /// <summary>
        /// Convenience form: always resets mechanics first and takes rack position 1 through the
        /// default argument.
        /// </summary>
        public DrabeBexError checkBeakerDetection(EDrabeBexTower towerId)
        {
            return checkBeakerDetectionReset(towerId, true);
        }

        /// <summary>
        /// Sequence: optional reset, tower validation, tower presence, rack and arm positioning,
        /// lowering the tower to check vial detection, a PX-only beaker sensor check with one
        /// adjustment retry, and a final reset when reset is true. The first failure met is the one
        /// reported. Adapter exceptions become the error through handleException.
        /// </summary>
        public DrabeBexError checkBeakerDetectionReset(
            EDrabeBexTower towerId, 
            bool reset,
            UInt32 rackPos = 1)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                //reset device before start
                if (reset)
                {
                    // The reset result replaces the fresh error object; if the reset fails nothing
                    // else runs and no final reset is tried.
                    error = resetMechanics();
                    if (error.isSet())
                    {
                        return error;
                    }
                }

                // Validation comes after the reset, so with reset true an invalid tower id still
                // causes a full mechanics reset before InvalidParam is returned.
                if (towerId != EDrabeBexTower.eDrabeBexTower_TowerA &&
                    towerId != EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                    return error;
                }

                // check for existence/presence
                if (device.getTowerType((uint)towerId).m_bTowerAvailable == false)
                {
                    // An unavailable tower ends the check with NotPresent; no final reset or
                    // clearBuffer follows this return.
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Tower", "");
                    return error;
                }

                // for PX: move rack and arm into correct position
                EDrabeBexDeviceFamily DevFam = detectDeviceFamily();
                // PX always positions rack and arm; KF does so only when a reset was requested,
                // and GT never. Example: KF with reset false goes straight to the tower move.
                if ((reset && DevFam == EDrabeBexDeviceFamily.KF) |
                    DevFam == EDrabeBexDeviceFamily.PX)
                {
                    // The rack move's result becomes error and is then passed by ref to the arm
                    // move, so one object gathers a failure from either step.
                    error = moveRackToPosition(rackPos);
                    moveArmToVialPosition(ref error);
                    if (error.isSet())
                    {
                        // On failure the mechanics are reset whatever the reset flag says, and the
                        // reset's own result is dropped so the positioning error is what the
                        // caller sees.
                        resetMechanics();
                        return error;
                    }
                }

                // move lift to position & check
                if (!moveTowerDownAndCheckVialDetecion(towerId, 30000, ref error))
                {
                    // A reset after a failed tower move happens only when requested. Its error
                    // replaces the original only if the tower move left error unset. Example:
                    // tower move fails with error set and the reset also fails, so the tower-move
                    // error is returned.
                    if (reset)
                    {
                        DrabeBexError secondError = resetMechanics();
                        if (!error.isSet())
                        {
                            error = secondError;
                        }
                    }
                    return error;
                }

                // Fixed 500 ms pause after the tower move, before any further sensor reading or
                // reset.
                Thread.Sleep(500);

                // The detailed check runs only on PX and only when error is still unset after the
                // tower move.
                if (DevFam == EDrabeBexDeviceFamily.PX && !error.isSet())
                {
                    // check vial detection sensors in detail
                    EModernTimes_LiftPositionId tappingPointLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                    // On failure this returns straight away, which skips both the final
                    // resetMechanics and clearBuffer.
                    if (!moveTowerToRelPositionAndCheck(towerId, tappingPointLars, 30000, ref error))
                    {
                        return error;
                    }

                    // beaker detection sensor
                    if (!getBeakerDetectionSensorDirect(towerId))
                    {
                        // try to set adjustment further inside  
                        int posAfter = 0;
                        // With the sensor inactive, the tower motor goes to
                        // addMaxAllowedAdjOffsetLARS_PX with clamping on and a present rack
                        // allowed. The sensor is then read again. Still inactive gives
                        // BeakerDetection with NoBeakerDetected. Now active gives AdjustmentValue
                        // with PositionTooHigh. Either way the check fails: a beaker found only
                        // after the extra offset still counts as an error.
                        error = gotoTestPosition(getMotorId(towerId), addMaxAllowedAdjOffsetLARS_PX(towerId), true, true, ref posAfter);
                        // A failed adjustment move returns without the final reset or clearBuffer.
                        if (error.isSet())
                        {
                            return error;
                        }

                        // second check
                        if (!getBeakerDetectionSensorDirect(towerId))
                        {
                            // beaker not fully screwed in 
                            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_BeakerDetection,
                                EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection,
                                EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_BeakerDetectionSensor);

                        }
                        else
                        {
                            // beaker but wrong position
                            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, 
                                EDrabeBexErrorSource.eDrabeBexErrorSource_TowerAdjustment, 
                                EDrabeBexErrorDetail.eDrabeBexErrorDetail_TowerAdjustment_PositionTooHigh);
                        }
                    }
                }

                // The final reset's error is adopted only when nothing earlier failed, so a beaker
                // or adjustment error is never replaced by the reset result.
                if (reset)
                {
                    DrabeBexError secondError = resetMechanics();
                    if (secondError.isSet() && !error.isSet())
                    {
                        error = secondError;
                    }
                }

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // The exception text becomes the error, finalize is called on the exception, and
                // flow goes on to clearBuffer.
                error.handleException(e.Message);
                e.finalize();
            }


            // Reached on success, after the final reset and after an adapter exception; the
            // returns inside the try bypass it.
            clearBuffer();
            return error;
        }

        /// <summary>
        /// Reads the tower's beaker detection test sensor directly; only a raw value of exactly 1
        /// counts as detected. TowerB selects its own sensor and every other value selects
        /// TowerA's. An adapter exception is swallowed and reported as not detected, so callers
        /// cannot tell a communication failure from a missing beaker.
        /// </summary>
        private bool getBeakerDetectionSensorDirect(EDrabeBexTower towerId)
        {
            try
            {
                EModernTimes_SensorStateTest sensorId = (towerId == EDrabeBexTower.eDrabeBexTower_TowerB) ? (EModernTimes_SensorStateTest.BeakerDetectionTowerB) : (EModernTimes_SensorStateTest.BeakerDetectionTowerA);
                if (device.getSensorValueTest((uint)sensorId) != 1)
                {
                    return false;
                }
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends a device reset and waits first for InitDevice, then for Ready. No reset is
        /// attempted when the instrument type is still TYPE_NONE or the device is in
        /// UnrecoverableError.
        /// </summary>
        public DrabeBexError resetMechanics()
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (getInstrumentInfo().deviceType == EModernTimes_DeviceType.TYPE_NONE ||
                getDeviceState() == EModernTimes_State.UnrecoverableError)
            {
                // In those two states the stored last error is returned instead of a new one.
                return getLastError();
            }

            // Fixed 500 ms pause; clearBuffer is then called before the reset command is sent and
            // again after both waits succeed.
            Thread.Sleep(500);

            clearBuffer();
            try
            {
                device.resetDevice();
                // The empty array means the waits are given no expected parameters to match.
                UInt32[] msgParams = { };
                // The waits run one after the other: InitDevice must arrive within 5000 ms before
                // the 25000 ms wait for Ready starts. A full reset can therefore take about 30.5 s
                // including the pause.
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdInitDevice, 5000, msgParams, ref error))
                {
                    // A failed wait returns the filled error without the closing clearBuffer.
                    return error;
                }

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdReady, 25000 , msgParams, ref error))
                {
                    return error;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
            }

            clearBuffer();
            return error;
        }

        #endregion


        #region Rack


        /// <summary>
        /// Checks that a rack is present and that its type can be written. It reads the type,
        /// writes a different one, reads it back and finally writes the original type again. The
        /// types excluded below return early without any write.
        /// </summary>
        public DrabeBexRackResults checkRackDetection()
        {
            DrabeBexRackResults result = new DrabeBexRackResults();
            result.error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                // With no connection both flags are false and a default rack type marked RackWrong
                // is supplied, so callers can read rackType.valid on every failure path.
                result.success = false;
                result.readwrite = false;
                result.rackType = new DrabeBexRackType();
                result.rackType.valid = EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return result;
            }

            // Both flags start true; each failure below clears them.
            result.success = true;
            result.readwrite = true;

            try
            {
                // check if rack is present & valid
                EModernTimes_RackPresentState rackPresent = (EModernTimes_RackPresentState)device.getRackPresent();
                switch (rackPresent)
                {
                    case EModernTimes_RackPresentState.eModernTimesRackPresentState_Ok:
                        {
                            // check rack information
                            DeviceAdapter.ModernTimesRackType typeRaw = device.getRackType();
                            DeviceAdapter.ModernTimesRackInfo firstInfo = device.getRackInfo(0);
                            // The raw type and rack info page 0 together build the
                            // DrabeBexRackType whose type is restored at the end.
                            result.rackType = new DrabeBexRackType(typeRaw, firstInfo);

                            // release racks and 2.9/3.0 racks can't be written -> return
                            int typeValue = (int)result.rackType.type;
                            // Inclusive ranges 15–18 and 23–30 are left untouched. Example: type
                            // 16 returns here with no write; type 19 goes on to the write test.
                            if ((typeValue >= 15 && typeValue <= 18) ||
                                (typeValue >= 23 && typeValue <= 30))
                            {
                                return result;
                            }

                            // ordinary rack, can be overwritten with different type
                            // choose one type that is different than the original one
                            int secondType = (int)EModernTimes_RackType.eModernTimes_RackType_560mL3;
                            if (secondType == (int)result.rackType.type)
                            {
                                secondType = (int)EModernTimes_RackType.eModernTimes_RackType_560mL4;
                            }

                            // set rack type to different value
                            device.setRackType(secondType);
                            // A fixed 3000 ms wait replaces any confirmation message before the
                            // buffer is cleared and the type is read back.
                            Thread.Sleep(3000);
                            clearBuffer();

                            // check if rack type is correctly updated
                            DrabeBexRackType anotherRackType = new DrabeBexRackType(
                                                                    device.getRackType(), 
                                                                    device.getRackInfo(0));
                            // The read-back type must equal the written one, otherwise
                            // DataMismatch. After the break the restore step below runs in both
                            // cases.
                            if (secondType != (int)anotherRackType.type)
                            {
                                result.success = false;
                                result.readwrite = false;
                                result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Rack Type", "");
                            }
                            break;
                        }

                    // No rack present: nothing was written, so this returns before the restore
                    // step.
                    case EModernTimes_RackPresentState.eModernTimesRackPresentState_None:
                        result.success = false;
                        result.readwrite = false;
                        result.rackType = new DrabeBexRackType();
                        result.rackType.valid = EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                        result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Rack", "");
                        return result;

                    // Any other presence state is reported as Internal, with the state name as
                    // detail.
                    default:
                        result.success = false;
                        result.readwrite = false;
                        result.rackType = new DrabeBexRackType();
                        result.rackType.valid = EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                        result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Internal, "Rack Data", rackPresent.ToString());
                        return result;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // After an adapter exception, flow continues to the restore step below with the
                // flags already cleared.
                result.success = false;
                result.readwrite = false;
                result.error.handleException(e.Message);
                e.finalize();
            }


            // set rack type to original type again
            try
            {
                // Writes back the type read before the test, then pauses for rackTestPos
                // milliseconds and clears the buffer. It runs after a passing or mismatching write
                // test and after an adapter exception above.
                device.setRackType((int)result.rackType.type);
                Thread.Sleep(rackTestPos);
                clearBuffer();
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // A failed restore marks the whole result as failed, even if the write test itself
                // passed.
                result.success = false;
                result.error.handleException(e.Message);
                result.readwrite = false;
                e.finalize();
            }
            return result;
        }

        /// <summary>
        /// Writes a rack type, waits up to 2000 ms for the SetRackType message, pauses, and with
        /// check true verifies the result. The rack must be present: getRackPresent returning 0
        /// gives NotPresent before anything is written.
        /// </summary>
        public DrabeBexError setRackType(EModernTimes_RackType rackType, bool check = true)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                if (device.getRackPresent() == 0)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Rack", "");
                    return error;
                }

                device.setRackType((int)rackType);
                DeviceAdapter.ModernTimesMessage msgRcvd = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetRackType, 2000);
                UInt32[] msgParams = { (uint)rackType };

                // If the confirmation check fails, only a device error found by
                // deviceErrorOccurred stops the method. Otherwise it goes on to the pause and
                // verification, which then decide the outcome.
                if (!checkReceivedMsg(msgRcvd, 405, msgParams))
                {
                    if (deviceErrorOccurred(ref error))
                    {
                        return error;
                    }
                }

                // Pause of rackTestPos milliseconds before the buffer is cleared and the rack is
                // checked.
                Thread.Sleep(rackTestPos);
                clearBuffer();

                if (check)
                {
                    // 2.9/3.0 - Rack checking
                    if (rackType.HasRfid())
                    {
                        // For types with an RFID tag the tag bytes are compared and that result
                        // replaces error. Other types are read back with getRackType, where no
                        // connection, no rack or an adapter exception all read as None and so
                        // count as a mismatch.
                        error = compareRfidContent_rack(rackType);
                    }
                    else
                    {
                        if (rackType != getRackType())
                        {
                            error.setError(
                                EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch,
                                EDrabeBexErrorSource.eDrabeBexErrorSource_FunctionBoard_Generic,
                                EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackInfo_FunctionBoard);
                            return error;
                        }
                    }
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
            }
            return error;
        }

        /// <summary>
        /// Returns None when disconnected, when getRackPresent reports 0 or when the adapter
        /// throws, so None also stands for "could not read".
        /// </summary>
        public EModernTimes_RackType getRackType()
        {
            if (!connectionstate.connected)
            {
                return EModernTimes_RackType.eModernTimes_RackType_None;
            }

            try
            {
                if (device.getRackPresent() == 0)
                {
                    return EModernTimes_RackType.eModernTimes_RackType_None;
                }
                // The raw m_type is cast straight to the enum, so values the enum does not define
                // pass through unchanged.
                return (EModernTimes_RackType)device.getRackType().m_type;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return EModernTimes_RackType.eModernTimes_RackType_None;
            }
        }


        /// <summary>
        /// Reads from RFID page 0 as many bytes as getExpectedRfidContent_rack builds and compares
        /// the first four in order. The first difference sets the detail: byte 0 gives
        /// LayoutUnknown, byte 1 DataMismatch, and bytes 2 or 3 ChecksumError. Example: a tag that
        /// differs only in byte 3 reports ChecksumError.
        /// </summary>
        private DrabeBexError compareRfidContent_rack(EModernTimes_RackType rType)
        {
            DrabeBexError error = new DrabeBexError();

            uint rackInfoPageNo = 0;
            try
            {
                // read rack RFID tag
                List<byte> expectedContent = getExpectedRfidContent_rack(rType);
                List<byte> actualContent = device.readRfidDirect(rackInfoPageNo, 0, (uint)expectedContent.Count);

                // The comparison stops at the first differing byte, so only one detail is ever
                // reported.
                for (int i = 0; i < 4; i++)
                {
                    if (actualContent[i] != expectedContent[i])
                    {
                        EDrabeBexErrorDetail detail;
                        switch (i)
                        {
                            case 0:
                                {
                                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_LayoutUnknown;
                                    break;
                                }
                            case 1:
                                {
                                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_DataMismatch;
                                    break;
                                }
                            case 2:
                            case 3:
                                {
                                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_RackRFID_ChecksumError;
                                    break;
                                }
                            default:
                                {
                                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown;
                                    break;
                                }
                        }
                        error.setError(
                            EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_RFID_Rack,
                            detail);
                        return error;
                    }
                }
                // All four bytes equal: the error is returned with no code set.
                return error;
            }
            catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
                return error;
            }
        }

        /// <summary>
        /// Builds the expected four-byte tag: marker 1, the rack type value, then a CRC-16 CCITT
        /// over those two bytes. The (byte) cast keeps only the low 8 bits of the type value. Only
        /// the first two bytes from BitConverter.GetBytes are stored; their order follows the
        /// machine's byte order, which puts the low byte first on little-endian hosts. Example:
        /// type 5 gives 1, 5, then the two CRC bytes.
        /// </summary>
        private List<byte> getExpectedRfidContent_rack(EModernTimes_RackType rType)
        {
            List<byte> outContent = new List<byte>(4);

            // type
            outContent.Add((byte)1);

            // rack type numeral value
            outContent.Add((byte)rType);

            // CRC
            byte[] crcB = BitConverter.GetBytes(Checksum.Crc16.Compute_CRC16_CCITT_RB(new byte[] { outContent[0], outContent[1] }, 2));

            outContent.Add(crcB[0]);
            outContent.Add(crcB[1]);

            return outContent;
        }


        #endregion

        #region OperationMode

        /// <summary>
        /// Short form: clamps the target, refuses non-rack motors while a rack is present, and
        /// discards the reached position.
        /// </summary>
        public DrabeBexError gotoTestPosition(uint motorId, int testPos)
        {
            int posAfter = 0;
            return gotoTestPosition(motorId, testPos, true, false, ref posAfter);
        }

        /// <summary>
        /// Drives one motor to an absolute position. It confirms the move in three stages:
        /// GotoAbsPosition acknowledgement, AbsPositionReached, and a GetAbsPosition query whose
        /// answer fills posAfter. Only motor ids 0–4 are accepted; any other id returns
        /// InvalidParam before anything is sent.
        /// </summary>
        public DrabeBexError gotoTestPosition(uint motorId, int testPos, bool bLars, bool bRackAllowed, ref int posAfter)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            // limits by max-pos
            int maxPos = 0;
            // Limits per motor: 0 uses rackFullturnPos, 1 and 3 use POS.armMax, 2 and 4 use
            // POS.towerBlock.
            switch (motorId)
            {
                case 0:
                    {
                        maxPos = rackFullturnPos;
                        break;
                    }
                case 1:
                case 3:
                    {
                        maxPos = POS.armMax;
                        break;
                    }
                case 2:
                case 4:
                    {
                        maxPos = POS.towerBlock;
                        break;
                    }
                default:
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Motor", "Invalid Motor Drive selected.");
                        return error;
                    }
            }

            // Clamping happens only with bLars. Example: motor 1 with testPos -50 goes to 0, and a
            // value above POS.armMax goes to POS.armMax. Without bLars the caller's value is sent
            // unchanged.
            if (bLars)
            {
                if (testPos < 0)
                {
                    testPos = 0;
                }
                if (testPos > maxPos)
                {
                    testPos = maxPos;
                }
            }

            try
            {
                // check if rotation allowed by rack-presence 
                if (motorId > 0 && !bRackAllowed && device.getRackPresent() != 0)
                {
                    // Motors other than 0 are refused while a rack is present unless bRackAllowed
                    // is true; motor 0 is never blocked by this check.
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackPresent, "Rack", "Rack must not be present.");
                    return error;
                }

                // disable vial-adjustment
                device.setSensorValueTest(89, 1);

                // goto position
                device.gotoTestPosition(motorId, testPos);

                // Test value 89 was set to 1 just before the move. Every failure return before the
                // position query sets it back to 0 first.
                DeviceAdapter.ModernTimesMessage msgRcvd = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition, rackTestPos);
                // Expected parameters are the motor and the clamped target, so a clamped move is
                // matched against the clamped value and not the caller's.
                UInt32[] msgParams = { motorId, (uint)testPos };
                // A failed check is classified in a fixed order: a fatal receiver error first,
                // then a command rejection, and otherwise a timeout that names the awaited
                // message.
                if (!checkReceivedMsg(msgRcvd, 394, msgParams))
                {
                    // FATAL-ERROR
                    if (receiverThread.isFatalError())
                    {
                        device.setSensorValueTest(89, 0);
                        error.setFatalError(receiverThread.getFatalError());
                        return error;
                    }

                    // CMD_REJECTION
                    if (receiverThread.isCmdRejectionError())
                    {
                        device.setSensorValueTest(89, 0);
                        error.setCmdRejectionError(receiverThread.getCmdRejectionError());
                        return error;
                    }

                    // TIMEOUT
                    device.setSensorValueTest(89, 0);
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition);
                    return error;
                }

                // check feedback by motor control boards
                msgRcvd = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached, 30000);
                msgParams = new UInt32[] { motorId, (uint) testPos };

                if (!checkReceivedMsg(msgRcvd, 470, msgParams))
                {
                    // FATAL-ERROR
                    if (receiverThread.isFatalError())
                    {
                        device.setSensorValueTest(89, 0);
                        error.setFatalError(receiverThread.getFatalError());
                        return error;
                    }

                    // CMD_REJECTION
                    if (receiverThread.isCmdRejectionError())
                    {
                        device.setSensorValueTest(89, 0);
                        error.setCmdRejectionError(receiverThread.getCmdRejectionError());
                        return error;
                    }

                    // TIMEOUT
                    device.setSensorValueTest(89, 0);
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached);
                    return error;
                }

                // enable vial-adjustment
                device.setSensorValueTest(89, 0);
                // Test value 89 is already back at 0 once the move is confirmed, so failures of
                // the position query below need no restore.
                device.getAbsPosition(motorId);
                msgRcvd = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, rackTestPos);
                // IGNORE_PARAM in the second slot lets the reply match whatever position the
                // device reports.
                msgParams = new UInt32[] { motorId, IGNORE_PARAM };
                if (!checkReceivedMsg(msgRcvd, 395, msgParams))
                {
                    // FATAL-ERROR
                    if (receiverThread.isFatalError())
                    {
                        error.setFatalError(receiverThread.getFatalError());
                        return error;
                    }

                    // CMD_REJECTION
                    if (receiverThread.isCmdRejectionError())
                    {
                        error.setCmdRejectionError(receiverThread.getCmdRejectionError());
                        return error;
                    }

                    // TIMEOUT
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition);
                    return error;
                }
                // posAfter is written only when all three stages pass; every earlier return leaves
                // the caller's value untouched.
                posAfter = device.getReceivedAbsPosition(motorId);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // An adapter exception anywhere in the sequence becomes the returned error and
                // posAfter stays unchanged.
                error.handleException(e.Message);
                e.finalize();
            }

            return error;
        }

        /// <summary>
        /// Returns only success or failure and discards the cause. manOpRack reports the cause as
        /// an DrabeBexError instead.
        /// </summary>
        public Boolean turnRackDrive(Boolean backward)
        {
            // Sends a motor test command to motor 0 with magnitude 30000, negated for backward.
            // The unchecked cast turns -30000 into 4294937296 as the raw uint. The lift rotation
            // check applies only on PX here, whereas manOpRack applies it for every family.
            Boolean result = true;
            if (!connectionstate.connected)
            {
                return false;
            }

            int move = 30000;
            if (backward == true)
            {
                move *= -1;
            }

            if ((detectDeviceFamily() == EDrabeBexDeviceFamily.PX) && (!checkLiftPosistion_isRotationAllowed(EDrabeBexTower.eDrabeBexTower_TowerA)))
            {
                return false;
            }

            try
            {
                // No reply is awaited after the 100 ms pause, so true only means that sending
                // raised no adapter exception.
                device.sendMotorTestCommand(0, 11, (uint)move);
                Thread.Sleep(100);
                clearBuffer();
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sends test command 2 with value 0 to motor 0. As in turnRackDrive, true means only that
        /// no adapter exception occurred.
        /// </summary>
        public Boolean stopRackDrive()
        {
            Boolean result = true;
            if (!connectionstate.connected)
            {
                return false;
            }

            try
            {
                device.sendMotorTestCommand(0, 2, 0);
                Thread.Sleep(100);
                clearBuffer();
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same rack drive command as turnRackDrive, but the tower A lift check runs for every
        /// device family. A failed check returns SoftwareRejection that names MotorTestCommand.
        /// </summary>
        public DrabeBexError manOpRack(Boolean backward)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            int move = 30000;
            if (backward)
            {
                move *= -1;
            }

            if (!checkLiftPosistion_isRotationAllowed(EDrabeBexTower.eDrabeBexTower_TowerA))
            {
                error.setError(
                    EDrabeBexErrorCode.eDrabeBexErrorCode_SoftwareRejection,
                    EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand,
                    "Lift in wrong position for this command.");

                return error;
            }

            try
            {
                device.sendMotorTestCommand(0, 11, (uint)move);
                Thread.Sleep(100);
                clearBuffer();
            }
            catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
                return error;
            }

            return error;
        }

        /// <summary>
        /// Lowers the tower to a family-specific vial or test position and then resets the
        /// mechanics. GT uses DownTest without a prior reset; KF and PX reset first and ignore that
        /// result. Unknown families return InvalidParam before any motion.
        /// </summary>
        public DrabeBexError manOpTower(EDrabeBexTower tower)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (tower != EDrabeBexTower.eDrabeBexTower_TowerA && tower != EDrabeBexTower.eDrabeBexTower_TowerB)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", tower.ToString());
                return error;
            }

            // get vial pos lars for current device
            EDrabeBexDeviceFamily DevFam = detectDeviceFamily();
            EModernTimes_LiftPositionId vialPosLars;
            switch (DevFam)
            {
                case EDrabeBexDeviceFamily.GT:
                    vialPosLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionDownTest;
                    break;
                case EDrabeBexDeviceFamily.KF:
                    resetMechanics();
                    vialPosLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial;
                    break;
                case EDrabeBexDeviceFamily.PX:
                    resetMechanics();
                    vialPosLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                    break;
                default:
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown device family", "Device family could not be detected. Check installed hardware.");
                    return error;
            }

            try
            {
                // An adapter exception while sending returns the error before any message is
                // awaited.
                device.moveLiftToPosition((uint)tower, (uint)vialPosLars, 0);
            }
            catch (CDeviceAdapterException e)
            {
                error.handleException(e.Message);
                e.finalize();
                return error;
            }

            // The same expected parameters serve both waits; the third slot is ignored.
            UInt32[] msgParams = { (uint)tower, (uint)vialPosLars, IGNORE_PARAM };

            // MoveLiftToPosition
            if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos, msgParams, ref error))
            {
                // The acknowledgement must arrive within rackTestPos milliseconds, and arrival at
                // the position within 30000 ms after that.
                return error;
            }

            // LiftToPositionReached
            if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, 30000, msgParams, ref error))
            {
                return error;
            }

            // extra: check for end pos
            error = resetMechanics();

            return error;
        }

        /// <summary>
        /// Moves the arm fully out and back home, with resets around the moves. There is no
        /// connection check here; the one in manOpArmPos supplies NoConnection. Only PX resets
        /// before moving, and the result of every reset in this method is ignored.
        /// </summary>
        public DrabeBexError manOpArm(EDrabeBexTower tower)
        {
            DrabeBexError error = new DrabeBexError();

            EDrabeBexDeviceFamily DevFam = detectDeviceFamily();
 
            if (DevFam == EDrabeBexDeviceFamily.PX)
            {
                resetMechanics();
            }

            error = manOpArmPos(EDrabeBexArmPositionLARS.armPos_MaxOut, tower);
            // If the move out fails, a reset follows on non-PX devices only, and the move-out
            // error is returned.
            if (error.isSet())
            {
                if (DevFam != EDrabeBexDeviceFamily.PX)
                {
                    resetMechanics();
                }
                return error;
            }

            // The home move's error is returned; the closing reset runs whatever that result is.
            error = manOpArmPos(EDrabeBexArmPositionLARS.armPos_Home, tower);

            // extra: check for end pos
            resetMechanics();
            return error;
        }

        public DrabeBexError manOpBeakerPos(uint beakerPos)
        {
            return manOpBeakerPos(beakerPos, EDrabeBexTower.eDrabeBexTower_TowerA);
        }

        /// <summary>
        /// Validates the tower with isValid, then moves the rack to an absolute beaker position
        /// with a 30000 ms limit. The helper fills error by ref, and armFollows and direction are
        /// passed through unchanged.
        /// </summary>
        public DrabeBexError manOpBeakerPos(uint beakerPos, EDrabeBexTower towerId, bool armFollows = true, uint direction = 0)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (!isValid(towerId))
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                return error;
            }

            // start move rack to abs position
            moveRackToAbsBeakerPositionAndCheck(towerId, beakerPos, 30000, ref error, armFollows, direction);

            return error;
        }

        /// <summary>
        /// Same as manOpBeakerPos but with a relative beaker offset; direction is passed before the
        /// timeout here.
        /// </summary>
        public DrabeBexError manOpRelBeakerPos(uint relBeakerPos, EDrabeBexTower towerId, bool armFollows = true, uint direction = 0)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (!isValid(towerId))
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                return error;
            }

            // start move rack to rel position
            moveRackToRelPositionAndCheck(towerId, relBeakerPos, direction, 30000, ref error, armFollows);

            return error;
        }

        public DrabeBexError manOpTowerPos(EDrabeBexTowerPositionLARS towerPos)
        {
            return manOpTowerPos(towerPos, EDrabeBexTower.eDrabeBexTower_TowerA);
        }

        /// <summary>
        /// Maps a generic tower position to the device family's lift position id, then moves the
        /// tower there with a 30000 ms limit. Home and Rotate map the same way on all three
        /// families. Drain, VialDetect and PressureRelease exist only on PX; requesting them on GT
        /// or KF returns InvalidParam.
        /// </summary>
        public DrabeBexError manOpTowerPos(EDrabeBexTowerPositionLARS towerPos, EDrabeBexTower towerId)
        {
            DrabeBexError error = new DrabeBexError();
            EModernTimes_LiftPositionId posLars;

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (!isValid(towerId))
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                return error;
            }

            // get vial pos lars for current device
            EDrabeBexDeviceFamily DevFam = detectDeviceFamily();
            EModernTimes_DeviceType DevTyp = detectDeviceType();
            switch (DevFam)
            {
                case EDrabeBexDeviceFamily.GT:
                    switch (towerPos)
                    {
                        case EDrabeBexTowerPositionLARS.towerPos_Home:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Rotate:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotate;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Lowest:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionDownTest;
                            break;
                        default:
                            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown Tower Position", towerPos.ToString());
                            return error;
                    }
                    break;
                case EDrabeBexDeviceFamily.KF:
                    switch (towerPos)
                    {
                        case EDrabeBexTowerPositionLARS.towerPos_Home:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Rotate:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotate;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Lowest:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial;
                            break;
                        default:
                            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown Tower Position", towerPos.ToString());
                            return error;
                    }
                    break;
                case EDrabeBexDeviceFamily.PX:
                    switch (towerPos)
                    {
                        case EDrabeBexTowerPositionLARS.towerPos_Home:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome;
                            
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Rotate:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotate;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_Lowest: 
                            // On a PX_420 without an OK rack the lowest position is DownTest;
                            // every other PX uses PX_Vial. The rack state is read only for PX_420,
                            // because && stops early. Example: PX_420 with no rack moves to
                            // DownTest.
                            if (DevTyp == EModernTimes_DeviceType.PX_420 && 
                                getRackPresentState(ref error) != EModernTimes_RackPresentState.eModernTimesRackPresentState_Ok)
                            {
                                posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionDownTest;
                            }
                            else
                            {
                                posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                            }
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_PXDrain:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Drain;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_PXVialDetect:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_VialDetect;
                            break;
                        case EDrabeBexTowerPositionLARS.towerPos_PXPressureRelease:
                            posLars = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_PressureRelease;
                            break;
                        default:
                            error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown Tower Position", towerPos.ToString());
                            return error;
                    }
                    break;
                default:
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown device family", "Device family could not be detected. Check installed hardware.");
                    return error;
            }

            // start move tower to rel position
            moveTowerToRelPositionAndCheck(towerId, posLars, 30000, ref error);

            return error;
        }

        public DrabeBexError manOpArmPos(EDrabeBexArmPositionLARS armPos, bool overridePositionIfRejected = false)
        {
            return manOpArmPos(armPos, EDrabeBexTower.eDrabeBexTower_TowerA, overridePositionIfRejected);
        }

        /// <summary>
        /// Moves the arm of one tower: tower A drives motor 1 and tower B motor 3. KF and GT accept
        /// only Home (position 0) and MaxOut (POS.armMax) through gotoTestPosition, after the lift
        /// rotation check. PX uses relative ids for Home, PXVial and Init, and an absolute MaxOut.
        /// </summary>
        public DrabeBexError manOpArmPos(EDrabeBexArmPositionLARS armPos, EDrabeBexTower towerId, bool overridePositionIfRejected = false)
        {
            DrabeBexError error = new DrabeBexError();
            EModernTimes_ArmPositionId posLars = EModernTimes_ArmPositionId.eModernTimes_ArmPositionUndefined;
            int maxPosLars = 0;
            UInt32 motorId = 0;

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            switch (towerId)
            {
                case EDrabeBexTower.eDrabeBexTower_TowerA:
                    motorId = 1;
                    break;
                case EDrabeBexTower.eDrabeBexTower_TowerB:
                    motorId = 3;
                    break;

                default:
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                    return error;
            }

            EDrabeBexDeviceFamily DevFam = detectDeviceFamily();
            EModernTimes_DeviceType DevTyp = detectDeviceType();

            if (DevFam == EDrabeBexDeviceFamily.KF ||
                DevFam == EDrabeBexDeviceFamily.GT)
            {
                switch (armPos)
                {
                    case EDrabeBexArmPositionLARS.armPos_Home:
                        maxPosLars = 0;
                        break;
                    case EDrabeBexArmPositionLARS.armPos_MaxOut:
                        maxPosLars = POS.armMax;
                        break;

                    default:
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown Arm Position", armPos.ToString());
                        return error;
                }

                if (!checkLiftPosistion_isRotationAllowed(EDrabeBexTower.eDrabeBexTower_TowerA))
                {
                    error.setError(
                        EDrabeBexErrorCode.eDrabeBexErrorCode_SoftwareRejection,
                        EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition,
                        "Lift in wrong position for this command.");

                    return error;
                }

                // This short gotoTestPosition form clamps the target and fails when a rack is
                // present.
                error = gotoTestPosition(motorId, maxPosLars);

                return error;
            }
            else if (DevFam == EDrabeBexDeviceFamily.PX)
            {
                // check if vial presence checking has to be overruled
                if ((armPos == EDrabeBexArmPositionLARS.armPos_PXVial) & overridePositionIfRejected && !isMoveArmToPXVialPossible())
                {
                    // PXVial falls back to MaxOut only when override is requested and
                    // isMoveArmToPXVialPossible returns false. That method is called only when the
                    // first two conditions hold. With override false the PXVial move is tried as
                    // asked.
                    armPos = EDrabeBexArmPositionLARS.armPos_MaxOut;
                }

                switch (armPos)
                {
                    case EDrabeBexArmPositionLARS.armPos_Home:
                        posLars = EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Home;
                        moveArmToRelPositionAndCheck(towerId, posLars, 30000, ref error);
                        return error;

                    case EDrabeBexArmPositionLARS.armPos_PXVial:
                        posLars = EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Vial;
                        moveArmToRelPositionAndCheck(towerId, posLars, 30000, ref error);
                        return error;

                    case EDrabeBexArmPositionLARS.armPos_MaxOut:
                        // The MaxOut target is POS.armMaxPX420 for PX_420 and POS.armMaxPX for
                        // every other PX device.
                        if (DevTyp == EModernTimes_DeviceType.PX_420)
                        {
                            maxPosLars = POS.armMaxPX420;
                        }
                        else
                        {
                            maxPosLars = POS.armMaxPX;
                        }
                        moveArmToAbsPositionAndCheck(towerId, (uint)maxPosLars, 30000, ref error);
                        return error;

                    case EDrabeBexArmPositionLARS.armPos_Init:
                        posLars = EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Init;
                        moveArmToRelPositionAndCheck(towerId, posLars, 30000, ref error);
                        return error;

                    default:
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown Arm Position", armPos.ToString());
                        return error;
                }
            }
            else
            {
                // Reached when the family is neither GT, KF nor PX; no motor is moved.
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Unknown device family", "Device family could not be detected. Check installed hardware.");
                return error;
            }
        }

        #endregion

    }


}
