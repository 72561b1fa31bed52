/*
 * Drives the rack, lift and arm of a two-tower device, reads back positions and sensors, and runs
 * accessory tests on cover-ups, barcode readers and RFID readers. Each move sends a command
 * through device and then calls waitForDeviceMsg twice: first for the message echoing the command,
 * bounded by rackTestPos, then for the matching reached message, bounded by the caller's timeout.
 * Queries read their answer from receiverThread.getLastMsg(0), and only after a wait has
 * succeeded. Accessory tests check connectionstate first, report through result objects rather
 * than exceptions, and call clearBuffer after talking to the hardware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Moves one tower's rack to an absolute beaker position and returns true only once the
        /// device has echoed the command and reported the position as reached. The echo check pins
        /// tower and beaker position and leaves the last two slots as IGNORE_PARAM. The reached
        /// check uses a fresh two-slot array, so the device must report the same tower and the
        /// requested beaker. With armFollows set, a successful rack move is followed by
        /// moveArmToVialPosition, which moves the arm only on PX-type devices. Adapter exceptions
        /// are written into err and give false.
        /// </summary>
        private bool moveRackToAbsBeakerPositionAndCheck(EDrabeBexTower towerId, uint beakerPos, int timeout_ms, ref DrabeBexError err, bool armFollows = false, uint direction = 0)
        {
            try
            {
                // The trailing false is passed through to the adapter unchanged; direction
                // defaults to 0 for callers that do not choose one.
                device.moveRackToPosition((uint)towerId, beakerPos, direction, false);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, beakerPos, IGNORE_PARAM, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                parameters_to_check_msgCmd = new uint[] { (uint)towerId, beakerPos };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                if (armFollows)
                    return moveArmToVialPosition(ref err);
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Moves the rack a relative number of beaker steps in the given direction and waits for
        /// the same echo-then-reached pair as the absolute move. The echo must repeat tower, step
        /// count and direction.
        /// </summary>
        private bool moveRackToRelPositionAndCheck(EDrabeBexTower towerId, uint beakerSteps, uint direction, int timeout_ms, ref DrabeBexError err, bool armFollows = false)
        {
            try
            {
                device.moveRackToRelPosition((uint)towerId, beakerSteps, direction, false);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, beakerSteps, direction, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToRelPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                // The final beaker position is not known in advance for a relative move, so the
                // reached message is matched on the tower alone.
                parameters_to_check_msgCmd = new uint[] { (uint)towerId, IGNORE_PARAM };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                if (armFollows)
                    return moveArmToVialPosition(ref err);
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Moves a tower's lift to a named lift position and waits for echo and reached. The same
        /// parameter array is used for both messages, so the choice made here applies to both. With
        /// ignoreLiftPosResp false, each message must carry the requested position id in slot 1.
        /// With it true, only the tower is compared.
        /// </summary>
        private bool moveTowerToRelPositionAndCheck(EDrabeBexTower towerId, EModernTimes_LiftPositionId liftPos, int timeout_ms, ref DrabeBexError err, bool ignoreLiftPosResp)
        {
            try
            {
                // The third argument is 0 because the target is given as a position id; the
                // absolute variant below does the reverse.
                device.moveLiftToPosition((uint)towerId, (uint)liftPos, 0);
                uint[] parameters_to_check_msgCmd;
                if (ignoreLiftPosResp)
                    parameters_to_check_msgCmd = new uint[] { (uint)towerId, IGNORE_PARAM, IGNORE_PARAM };
                else
                    parameters_to_check_msgCmd = new uint[] { (uint)towerId, (uint)liftPos, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Convenience overload that insists both reply messages carry the requested lift position
        /// id.
        /// </summary>
        private bool moveTowerToRelPositionAndCheck(EDrabeBexTower towerId, EModernTimes_LiftPositionId liftPos, int timeout_ms, ref DrabeBexError err)
        {
                return moveTowerToRelPositionAndCheck(towerId, liftPos, timeout_ms, ref err, false);
        }

        /// <summary>
        /// Moves a lift to a raw absolute position by sending position id 0 and the value in the
        /// third argument. Both expected replies are therefore matched on tower and a zero position
        /// id. The absolute value itself is not compared.
        /// </summary>
        public bool moveTowerToAbsPositionAndCheck(EDrabeBexTower towerId, uint liftPos, int timeout_ms, ref DrabeBexError err)
        {
            try
            {
                device.moveLiftToPosition((uint)towerId, 0, liftPos);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, 0, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Lowers a tower to the lift position used for vial or beaker detection and reports
        /// whether something was found there. The device family picks the position: KF uses its
        /// vial position, PX its vial-detect position, and any other family the sample position. A
        /// failed move returns false with err set by the move. A missing vial or beaker returns
        /// false with a family-specific error code, source and detail.
        /// </summary>
        private bool moveTowerDownAndCheckVialDetecion(EDrabeBexTower towerId, int timeout_ms, ref DrabeBexError err)
        {
            try
            {
                EDrabeBexDeviceFamily family = detectDeviceFamily();
                EModernTimes_LiftPositionId liftPos;
                switch (family)
                {
                    case EDrabeBexDeviceFamily.KF: liftPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial; break;
                    case EDrabeBexDeviceFamily.PX: liftPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_VialDetect; break;
                    default: liftPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample; break;
                }
                
                if (!moveTowerToRelPositionAndCheck(towerId, liftPos, timeout_ms, ref err))
                    return false;
                // Gives the lift 500 ms after the reached message before the sensor is sampled.
                System.Threading.Thread.Sleep(500);
                // PX devices are judged only by the vial sensor reading exactly 1 and return here.
                // The tower's beaker-present query is used only by the other families.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    if (getSensorValue(EModernTimes_SensorStateTest.VialSensor) != 1)
                    {
                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXVialDetection, EDrabeBexErrorSource.eDrabeBexErrorSource_PXVialDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_PXVialSensor);
                        return false;
                    }
                    else
                        return true;
                }

                if (!device.getBeakerPresent((uint)towerId))
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_BeakerDetection, EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected);
                    return false;
                }
                else
                    return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Convenience overload that requires the arm position id to be echoed in both reply
        /// messages.
        /// </summary>
        private bool moveArmToRelPositionAndCheck(EDrabeBexTower towerId, EModernTimes_ArmPositionId armPos, int timeout_ms, ref DrabeBexError err)
        {
            return moveArmToRelPositionAndCheck(towerId, armPos, timeout_ms, ref err, false);
        }

        /// <summary>
        /// Arm counterpart of the lift move by position id. It sends the command, then expects the
        /// move echo within rackTestPos and the reached message within timeout_ms. ignoreArmPosResp
        /// drops the position id from both comparisons and keeps only the tower.
        /// </summary>
        private bool moveArmToRelPositionAndCheck(EDrabeBexTower towerId, EModernTimes_ArmPositionId armPos, int timeout_ms, ref DrabeBexError err, bool ignoreArmPosResp)
        {
            try
            {
                device.moveArmToPosition((uint)towerId, (uint)armPos, 0);
                uint[] parameters_to_check_msgCmd;
                if (ignoreArmPosResp)
                    parameters_to_check_msgCmd = new uint[] { (uint)towerId, IGNORE_PARAM, IGNORE_PARAM };
                else
                    parameters_to_check_msgCmd = new uint[] { (uint)towerId, (uint)armPos, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveArmToPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdArmPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Moves the arm to a raw absolute position, sending position id 0. Like the absolute lift
        /// move, it matches replies on tower and a zero id, never on the absolute value.
        /// </summary>
        private bool moveArmToAbsPositionAndCheck(EDrabeBexTower towerId, uint armPos, int timeout_ms, ref DrabeBexError err)
        {
            try
            {
                device.moveArmToPosition((uint)towerId, 0, armPos);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, 0, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveArmToPosition, rackTestPos, parameters_to_check_msgCmd, ref err))
                    return false;
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdArmPositionReached, timeout_ms, parameters_to_check_msgCmd, ref err))
                    return false;
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return false;
            }
        }
        
        /// <summary>
        /// Moves the arm to the PX vial position on tower A with a fixed 10000 ms timeout, but only
        /// when a PX type is detected. Other devices return true without moving. If err already
        /// holds an error, it returns false before any command is sent, so a failure recorded
        /// earlier is never masked by this step.
        /// </summary>
        private bool moveArmToVialPosition(ref DrabeBexError err)
        {
            if (err.isSet())
                return false;
            if (isPXTypeDetected())
                return moveArmToRelPositionAndCheck(EDrabeBexTower.eDrabeBexTower_TowerA, EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Vial, 10000, ref err);
            else
                return true;
        }

        /// <summary>
        /// Asks the device for a tower's current lift position id and reads it from the reply
        /// message. Errors are collected in a local DrabeBexError that is discarded. A failed wait
        /// or an adapter exception therefore yields only eModernTimes_LiftPositionUndefined, with
        /// no error reported to the caller.
        /// </summary>
        private EModernTimes_LiftPositionId getLiftPos(EDrabeBexTower towerId)
        {
            DrabeBexError err = new DrabeBexError();
            try
            {
                device.getLiftPositionId((uint)towerId);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, IGNORE_PARAM, IGNORE_PARAM };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetLiftPosition, rackTestPos, parameters_to_check_msgCmd, ref err)) // don't care, if positionID is not valid
                    return EModernTimes_LiftPositionId.eModernTimes_LiftPositionUndefined;
                // Only the send path can throw here. A failed or timed-out wait returns undefined;
                // otherwise the value is read from the message receiverThread last holds in slot 0. Index 1
                // is taken as the lift position id; index 0 is the tower id that was checked.
                return (EModernTimes_LiftPositionId)receiverThread.getLastMsg(0).paramsList.ToArray()[1];
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return EModernTimes_LiftPositionId.eModernTimes_LiftPositionUndefined;
            }
        }

        /// <summary>
        /// Uses the same lift query as getLiftPos, but returns the raw value in slot 2 of the reply
        /// rather than the position id.
        /// </summary>
        private uint getLiftPosDMM(EDrabeBexTower towerId)
        {
            DrabeBexError err = new DrabeBexError();
            try
            {
                device.getLiftPositionId((uint)towerId);
                uint[] parameters_to_check_msgCmd = { (uint)towerId, IGNORE_PARAM, IGNORE_PARAM };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetLiftPosition, rackTestPos, parameters_to_check_msgCmd, ref err)) // don't care, if positionID is not valid
                    return IGNORE_PARAM;
                // This is the same query as getLiftPos, but it returns index 2 of the last message
                // instead of the position id. On a failed wait or an adapter exception it returns
                // IGNORE_PARAM, so callers cannot tell that value apart from a reading.
                return receiverThread.getLastMsg(0).paramsList.ToArray()[2];
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return IGNORE_PARAM;
            }
        }

        /// <summary>
        /// Returns the rack-present reading cast straight to the enum. An adapter exception is
        /// recorded in err and mapped to the Failure state, so callers can test a single value
        /// instead of catching.
        /// </summary>
        private EModernTimes_RackPresentState getRackPresentState(ref DrabeBexError err)
        {
            try
            {
                return (EModernTimes_RackPresentState)device.getRackPresent();
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
                return EModernTimes_RackPresentState.eModernTimesRackPresentState_Failure;
            }
        }

        /// <summary>
        /// Rotation counts as allowed only while the lift is at Home, Rotate, RotationCheck or
        /// Aliquotation. Any other id, including Undefined from a failed query, gives false.
        /// </summary>
        private bool checkLiftPosistion_isRotationAllowed(EDrabeBexTower towerId)
        {
            EModernTimes_LiftPositionId liftPos = getLiftPos(towerId);
            if (liftPos != EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome
                && liftPos != EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotate
                && liftPos != EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotationCheck
                && liftPos != EModernTimes_LiftPositionId.eModernTimes_LiftPositionAliquotation)
                return false;
            return true;
        }

        /// <summary>
        /// The arm may go to the PX vial only when a rack is present and its info reads as valid.
        /// Beyond that, either tower A's rack position must be valid or the rack must be the single
        /// PX rack type. No rack, or an invalid rack, gives false.
        /// </summary>
        private bool isMoveArmToPXVialPossible()
        {
            DrabeBexRackType rType = getRackTypeAndInfo();
            if (rType.type != EModernTimes_RackType.eModernTimes_No_Rack && rType.valid == EModernTimes_RackValid.eModernTimesRackValid_Ok)
                return (isRackPositionValid(EModernTimes_BeakerStationId.eModernTimes_TowerA)
                    || rType.type == EModernTimes_RackType.eModernTimes_PX_Rack_Single);
            return false;
        }

        /// <summary>
        /// Adds the PX tower tolerance from TOL to the tower motor's position after its adjustment
        /// value is taken off. For example, an absolute position of 1000, an adjustment of 200 and
        /// a tolerance of 50 give 1000 − 200 + 50 = 850.
        /// </summary>
        private int addMaxAllowedAdjOffsetLARS_PX(EDrabeBexTower towerId)
        {
            uint motorId = getMotorId(towerId);
            return getAbsPosition(motorId) - getMotorAdjustmentValue(motorId) + TOL.maxAvrgPXTowerAdjustmentLARS;
        }

        /// <summary>
        /// Accepts every tower value that compares at or below TowerB, so it relies on the enum's
        /// ordering.
        /// </summary>
        private bool isValid(EDrabeBexTower towerId)
        {
            return towerId <= EDrabeBexTower.eDrabeBexTower_TowerB;
        }

        /// <summary>
        /// Tower B uses motor id 4 and every other tower value uses motor id 2.
        /// </summary>
        private uint getMotorId(EDrabeBexTower towerId)
        {
            return towerId == EDrabeBexTower.eDrabeBexTower_TowerB ? 4U : 2U;
        }

        /// <summary>
        /// Writes the same outcome into all seven tower flags at once, including the overall
        /// success flag.
        /// </summary>
        private void setTowerResults(ref DrabeBexTowerResults res, bool success)
        {
            res.homeSensor = res.rotationPositionSensor = res.positioning = res.slowSpeed = res.success = res.pxVialDetectionSensor = res.beakerDetectionSensor = success;
        }

        /// <summary>
        /// Sets the arm's home-sensor, positioning and success flags together.
        /// </summary>
        private void setArmResults(ref DrabeBexArmResults res, bool success)
        {
            res.homeSensor = res.positioning = res.success = success;
        }

        /// <summary>
        /// Checks the four cover-up voltages against TOL. It first marks each per-voltage flag as
        /// passed, then clears the flag of every out-of-range reading and records an accessory
        /// voltage error for it. HM-on and EM-on have their own limits, while both off readings
        /// share the coverUpOff limits. res.success is only ever cleared here, so a failure set
        /// earlier survives. With hypothetical HM limits of 2.0 to 3.0, a reading of 1.5 fails and
        /// 2.5 passes.
        /// </summary>
        private DrabeBexCoverUpResults checkCoverUpLimits(DrabeBexCoverUpResults res)
        {
            res.voltageHMon_success = res.voltageHMoff_success = res.voltageEMon_success = res.voltageEMoff_success = true;
            if (res.voltageHMon < TOL.coverUpHm_min || res.voltageHMon > TOL.coverUpHm_max)
            {
                res.success = false;
                res.voltageHMon_success = false;
                setAccessoryVoltageError(res.voltageHMon, TOL.coverUpHm_min, TOL.coverUpHm_max, EDrabeBexErrorSource.eDrabeBexErrorSource_CoverUp, ref res.error);
            }
            if (res.voltageHMoff < TOL.coverUpOff_min || res.voltageHMoff > TOL.coverUpOff_max)
            {
                res.success = false;
                res.voltageHMoff_success = false;
                setAccessoryVoltageError(res.voltageHMoff, TOL.coverUpOff_min, TOL.coverUpOff_max, EDrabeBexErrorSource.eDrabeBexErrorSource_CoverUp, ref res.error);
            }
            if (res.voltageEMon < TOL.coverUpEm_min || res.voltageEMon > TOL.coverUpEm_max)
            {
                res.success = false;
                res.voltageEMon_success = false;
                setAccessoryVoltageError(res.voltageEMon, TOL.coverUpEm_min, TOL.coverUpEm_max, EDrabeBexErrorSource.eDrabeBexErrorSource_CoverUp, ref res.error);
            }
            if (res.voltageEMoff < TOL.coverUpOff_min || res.voltageEMoff > TOL.coverUpOff_max)
            {
                res.success = false;
                res.voltageEMoff_success = false;
                setAccessoryVoltageError(res.voltageEMoff, TOL.coverUpOff_min, TOL.coverUpOff_max, EDrabeBexErrorSource.eDrabeBexErrorSource_CoverUp, ref res.error);
            }
            return res;
        }

        /// <summary>
        /// Tests one cover-up accessory and returns its voltages, detection flag and errors in one
        /// result. It needs a connection, and without one it fails with every voltage flag cleared.
        /// The channel, HM and EM enable lines and the ADC input all start as cover-up 1's. Cases 2
        /// to 4 overwrite them and jump into cover-up 1's body, so all four share one measurement
        /// sequence. An unknown value fails with InvalidParam.
        /// </summary>
        public DrabeBexCoverUpResults runCoverUpTest(EDrabeBexCoverUp coverUp)
        {
            DrabeBexCoverUpResults res = new DrabeBexCoverUpResults();
            res.error = new DrabeBexError();
            res.success = true;
            res.detection = true;
            if (!connectionstate.connected)
            {
                res.success = false;
                res.detection = false;
                res.voltageHMon_success = res.voltageHMoff_success = res.voltageEMon_success = res.voltageEMoff_success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            EModernTimes_Channel channel_coverUp = EModernTimes_Channel.eModernTimes_ChannelCoverUp1;
            EModernTimes_SensorStateTest CoverUp_EN_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM1;
            EModernTimes_SensorStateTest CoverUp_EN_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM1;
            EModernTimes_SensorStateTest ADCDET_COVERUP = EModernTimes_SensorStateTest.ADCDET_COVERUP_1;
            switch (coverUp)
            {
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp2:
                    channel_coverUp = EModernTimes_Channel.eModernTimes_ChannelCoverUp2;
                    CoverUp_EN_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM2;
                    CoverUp_EN_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM2;
                    ADCDET_COVERUP = EModernTimes_SensorStateTest.ADCDET_COVERUP_2;
                    goto case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp3:
                    channel_coverUp = EModernTimes_Channel.eModernTimes_ChannelCoverUp3;
                    CoverUp_EN_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM3;
                    CoverUp_EN_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM3;
                    ADCDET_COVERUP = EModernTimes_SensorStateTest.ADCDET_COVERUP_3;
                    goto case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp4:
                    channel_coverUp = EModernTimes_Channel.eModernTimes_ChannelCoverUp4;
                    CoverUp_EN_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM4;
                    CoverUp_EN_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM4;
                    ADCDET_COVERUP = EModernTimes_SensorStateTest.ADCDET_COVERUP_4;
                    goto case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1:
                    try
                    {
                        // Voltages are measured only when the channel reports presence as exactly
                        // 1. Otherwise the result is returned with the NotPresent error and the
                        // default voltages.
                        res.detection = device.getChannelPresent((uint)channel_coverUp) == 1;
                        if (res.detection)
                        {
                            // VAH_EN is driven to 0 for the duration of the measurement and set
                            // back to 1 after the last reading. Each enable line is switched on,
                            // and after rackTestPos ms the ADC is read; it is then switched off,
                            // and after another rackTestPos ms the ADC is read again. HM is
                            // measured before EM, so the four readings take four waits of
                            // rackTestPos ms.
                            device.setSensorValueTest((uint)EModernTimes_SensorStateTest.VAH_EN, 0);
                            device.setSensorValueTest((uint)CoverUp_EN_HM, 1);
                            System.Threading.Thread.Sleep(rackTestPos);
                            res.voltageHMon = device.getSensorValueTest((uint)ADCDET_COVERUP);
                            device.setSensorValueTest((uint)CoverUp_EN_HM, 0);
                            System.Threading.Thread.Sleep(rackTestPos);
                            res.voltageHMoff = device.getSensorValueTest((uint)ADCDET_COVERUP);
                            device.setSensorValueTest((uint)CoverUp_EN_EM, 1);
                            System.Threading.Thread.Sleep(rackTestPos);
                            res.voltageEMon = device.getSensorValueTest((uint)ADCDET_COVERUP);
                            device.setSensorValueTest((uint)CoverUp_EN_EM, 0);
                            System.Threading.Thread.Sleep(rackTestPos);
                            res.voltageEMoff = device.getSensorValueTest((uint)ADCDET_COVERUP);
                            device.setSensorValueTest((uint)EModernTimes_SensorStateTest.VAH_EN, 1);
                        }
                        else
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "CoverUp", channel_coverUp.ToString());
                            return checkCoverUpLimits(res);
                        }
                    }
                    catch (CDeviceAdapterException e)
                    {
                        // An adapter exception clears detection and success. It still runs the
                        // limit check on whatever voltages were read before the failure, and then
                        // adds the exception text to the error.
                        res.success = false;
                        res.detection = false;
                        res = checkCoverUpLimits(res);
                        res.error.handleException(e.Message);
                        e.finalize();
                    }
                    clearBuffer();
                    return checkCoverUpLimits(res);
                default:
                    res.success = false;
                    res.detection = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "CoverUp", coverUp.ToString());
                    return checkCoverUpLimits(res);
            }
        }

        /// <summary>
        /// KF devices are tested through the first barcode reader.
        /// </summary>
        public DrabeBexDataOptionResults runKFBarcodeTest()
        {
            return runBarcodeTest(EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1);
        }

        /// <summary>
        /// PX devices are tested through the PX barcode reader.
        /// </summary>
        public DrabeBexDataOptionResults runPXBarcodeTest()
        {
            return runBarcodeTest(EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_BarcodePX);
        }

        /// <summary>
        /// Runs a loopback test on a barcode reader's serial channel. It drains the input, writes a
        /// fixed byte sequence, reads the same number of bytes back and compares them one position
        /// at a time. Barcode1 uses channel 0, Barcode2 channel 1 and BarcodePX channel 3; the
        /// other cases jump into Barcode1's body after choosing their channel. The result holds
        /// every byte read, whether it matched or not. detection is set only when the whole write
        /// and read pass completes without an adapter exception.
        /// </summary>
        public DrabeBexDataOptionResults runBarcodeTest(EDrabeBexDataOptionReader reader)
        {
            DrabeBexDataOptionResults res = new DrabeBexDataOptionResults();
            res.error = new DrabeBexError();
            res.success = true;
            res.detection = false;
            res.dataRead = "";
            uint channel = 0;
            if (!connectionstate.connected)
            {
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            switch (reader)
            {
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode2:
                    channel = 1;
                    goto case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_BarcodePX:
                    channel = 3;
                    goto case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1:
                    try
                    {
                        // Reads up to 100 bytes and throws them away so that stale input does not
                        // shift the comparison. An exception here, such as a read with nothing
                        // pending, only ends the draining and does not fail the test.
                        for (int i = 0; i < 100; i++)
                            device.readRS232Direct(channel);
                    }
                    catch (CDeviceAdapterException e)
                    {
                        e.finalize();
                    }
                    char[] testData;
                    switch (reader)
                    {
                        case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_BarcodePX:
                            testData = new char[] { (char)0x41, (char)0x42, (char)0x43, (char)0x44 };
                            break;
                        case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1:
                        case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode2:
                            testData = new char[] { (char)0x41, (char)0x42, (char)0x43, (char)0x44 };
                            break;
                        default:
                            testData = new char[] { };
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Reader", reader.ToString());
                            return res;
                    }
                    char[] readData = new char[testData.Length];
                    try
                    {
                        // Each byte is written with a 100 ms pause and read back with another. The
                        // four-byte pattern therefore takes about 800 ms before clearBuffer runs.
                        foreach (char i in testData)
                        {
                            device.writeRS232Direct(channel, (byte)i);
                            System.Threading.Thread.Sleep(100);
                        }
                        for (int i = 0; i < readData.Length; i++)
                        {
                            readData[i] = (char)device.readRS232Direct(channel);
                            System.Threading.Thread.Sleep(100);
                            // Each mismatching position sets DataMismatch with the byte actually
                            // read, and the loop still reads the remaining positions.
                            if (testData[i] != readData[i])
                            {
                                res.success = false;
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "Barcode Reader Data", readData[i].ToString());
                            }
                            res.dataRead += readData[i];
                        }
                        res.detection = true;
                    }
                    catch (CDeviceAdapterException e)
                    {
                        res.success = false;
                        res.detection = false;
                        res.error.handleException(e.Message);
                        e.finalize();
                    }
                    clearBuffer();
                    return res;
                default:
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Reader", reader.ToString());
                    return res;
            }
        }

        /// <summary>
        /// Tests an RFID reader by first requiring an inventory answer and then writing a fixed
        /// byte block at address 0 and reading it back. Rfid1 uses channel 1, Rfid2 channel 2 and
        /// Rack channel 0. Rfid2 also switches the presence channel to RFID2, and Rack keeps
        /// RFID1's channel name only for error text. The rack reader and the other readers each get
        /// their own four-byte pattern. Mismatches are reported per byte as in the barcode test.
        /// </summary>
        public DrabeBexDataOptionResults runRfidTest(EDrabeBexDataOptionReader reader)
        {
            DrabeBexDataOptionResults res = new DrabeBexDataOptionResults();
            res.error = new DrabeBexError();
            res.success = true;
            res.detection = false;
            res.dataRead = "";
            uint channel = 1;
            EModernTimes_Channel rfid_channel = EModernTimes_Channel.eModernTimes_ChannelRFID1;
            if (!connectionstate.connected)
            {
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            switch (reader)
            {
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid2:
                    channel = 2;
                    rfid_channel = EModernTimes_Channel.eModernTimes_ChannelRFID2;
                    goto case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rack:
                    channel = 0;
                    goto case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1:
                    try
                    {
                        string invData = device.getRfidInventoryDirect(channel); // send inventory command
                        // An empty inventory answer, or the one fixed answer listed here, counts
                        // as no reader present. In that case the test stops before anything is
                        // written.
                        if (invData == "" || invData == "0000000000000000")
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "RFID Reader", rfid_channel.ToString());
                            return res;
                        }
                        else if (reader != EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rack &&
                            device.getChannelPresent((uint)rfid_channel) == 0)
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "RFID Reader", rfid_channel.ToString());
                            return res;
                        }
                        res.detection = true;
                        List<byte> testData = new List<byte>();
                        List<byte> readData = new List<byte>();
                        if (reader == EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rack)
                        {
                            testData.Add(0x01);
                            testData.Add(0x03);
                            testData.Add(0x5D);
                            testData.Add(0x1E);
                        }
                        else
                        {
                            testData.Add(0x41);
                            testData.Add(0x42);
                            testData.Add(0x43);
                            testData.Add(0x44);
                        }
                        device.writeRfidDirect(channel, 0, testData);
                        // Waits rackTestPos ms between writing and reading back so the tag write
                        // can complete. Only testData.Count bytes are requested from address 0.
                        System.Threading.Thread.Sleep(rackTestPos);
                        readData = device.readRfidDirect(channel, 0, (uint)testData.Count);
                        for (int i = 0; i < testData.Count; i++)
                        {
                            char read_val = (char)readData.ToArray()[i];
                            char test_val = (char)testData.ToArray()[i];
                            if (read_val != test_val)
                            {
                                res.success = false;
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "RFID Reader Data", read_val.ToString());
                            }
                            res.dataRead += read_val;
                        }
                    }
                    catch (CDeviceAdapterException e)
                    {
                        res.success = false;
                        res.detection = false;
                        res.error.handleException(e.Message);
                        e.finalize();
                    }
                    clearBuffer();
                    return res;
                default:
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "RFID Reader", reader.ToString());
                    return res;
            }
        }

        /// <summary>
        /// Only cover-up values strictly between None and MAX are looked up. Anything else, or a
        /// value that has no channel mapping, reports not present without asking the device.
        /// </summary>
        public bool isCoverUpPresent(EDrabeBexCoverUp coverUp)
        {
            if (coverUp <= EDrabeBexCoverUp.eDrabeBexCoverUp_None || coverUp >= EDrabeBexCoverUp.eDrabeBexCoverUp_MAX)
                return false;
            EModernTimes_Channel channel = coverUpToChannel(coverUp);
            if (channel == EModernTimes_Channel.eModernTimes_ChannelNone)
                return false;
            return getChannelPresent(channel);
        }

        /// <summary>
        /// Applies the same range and mapping guard to data readers before the presence query.
        /// Values without a channel, such as the rack reader, give false.
        /// </summary>
        public bool isDataReaderPresent(EDrabeBexDataOptionReader reader)
        {
            if (reader <= EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_None || reader >= EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_MAX)
                return false;
            EModernTimes_Channel channel = dataReaderToChannel(reader);
            if (channel == EModernTimes_Channel.eModernTimes_ChannelNone)
                return false;
            return getChannelPresent(channel);
        }
        /// <summary>
        /// Maps each of the four cover-ups to its own channel and anything else to ChannelNone.
        /// </summary>
        private EModernTimes_Channel coverUpToChannel(EDrabeBexCoverUp coverUp)
        {
            switch (coverUp)
            {
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1: return EModernTimes_Channel.eModernTimes_ChannelCoverUp1;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp2: return EModernTimes_Channel.eModernTimes_ChannelCoverUp2;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp3: return EModernTimes_Channel.eModernTimes_ChannelCoverUp3;
                case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp4: return EModernTimes_Channel.eModernTimes_ChannelCoverUp4;
                default: return EModernTimes_Channel.eModernTimes_ChannelNone;
            }
        }

        /// <summary>
        /// The PX barcode reader shares the Barcode1 presence channel in this mapping. The rack
        /// reader is not listed and falls to ChannelNone.
        /// </summary>
        private EModernTimes_Channel dataReaderToChannel(EDrabeBexDataOptionReader reader)
        {
            switch (reader)
            {
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1: return EModernTimes_Channel.eModernTimes_ChannelBarcode1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode2: return EModernTimes_Channel.eModernTimes_ChannelBarcode2;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1: return EModernTimes_Channel.eModernTimes_ChannelRFID1;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid2: return EModernTimes_Channel.eModernTimes_ChannelRFID2;
                case EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_BarcodePX: return EModernTimes_Channel.eModernTimes_ChannelBarcode1;
                default: return EModernTimes_Channel.eModernTimes_ChannelNone;
            }
        }

        /// <summary>
        /// Finds the channel an accessory uses from its type and the pump port it belongs to. The
        /// magnetic stirrer uses the channel next to the pump's channel, and the heating tube calls
        /// pumpToChannel with true. SPR200, stop valve and air pump use the pump's own channel with
        /// false, and other types give ChannelNone.
        /// </summary>
        private EModernTimes_Channel oneWireTypeToChannel(EModernTimes_ChannelType oneWireType, EDrabeBexPump port)
        {
            switch (oneWireType)
            {
                case EModernTimes_ChannelType.eModernTimes_ChannelTypeMagneticStirrer: return getNeighbourChannel(pumpToChannel(port, false));
                case EModernTimes_ChannelType.eModernTimes_ChannelTypeSPR200: return pumpToChannel(port, false);
                case EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve: return pumpToChannel(port, false);
                case EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump: return pumpToChannel(port, false);
                case EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_HeatingTube: return pumpToChannel(port, true);
                default: return EModernTimes_Channel.eModernTimes_ChannelNone;
            }
        }
        
        /// <summary>
        /// Port numbers are zero-based, so port 0 maps to Pump1 and port 5 to Pump6. Larger numbers
        /// map to eDrabeBexPump_None.
        /// </summary>
        private EDrabeBexPump portNrToPump(uint portNr)
        {
            switch (portNr)
            {
                case 0: return EDrabeBexPump.eDrabeBexPump_Pump1;
                case 1: return EDrabeBexPump.eDrabeBexPump_Pump2;
                case 2: return EDrabeBexPump.eDrabeBexPump_Pump3;
                case 3: return EDrabeBexPump.eDrabeBexPump_Pump4;
                case 4: return EDrabeBexPump.eDrabeBexPump_Pump5;
                case 5: return EDrabeBexPump.eDrabeBexPump_Pump6;
                default: return EDrabeBexPump.eDrabeBexPump_None;
            }
        }

        /// <summary>
        /// Asks the device to read sample data with the PX barcode reader and waits up to 5000 ms
        /// for the done message, matching any parameters. Slot 1 of that message holds the reader
        /// result. Only a Success result copies the received barcode data into res.dataRead and
        /// returns true. Any other result is turned into a PXBarcode error whose detail is derived
        /// from the result. A wait failure or an adapter exception also returns false, with the
        /// error recorded in res.error.
        /// </summary>
        private bool readPXBarcodeSampleData(ref DrabeBexDataOptionResults res)
        {
            try
            {
                device.readBarcodeSampleData();
                uint[] parameters_to_check_msgCmd = { IGNORE_PARAM, IGNORE_PARAM, IGNORE_PARAM };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdReadSampleDataDone, 5000, parameters_to_check_msgCmd, ref res.error))
                {
                    res.success = false;
                    return false;
                }
                EModernTimes_SampleReaderResult result = (EModernTimes_SampleReaderResult)receiverThread.getLastMsg(0).paramsList.ToArray()[1];
                if (result == EModernTimes_SampleReaderResult.eModernTimesSampleReader_Success)
                {
                    res.dataRead = device.getReceivedBarcodeSampleData();
                    return true;
                }
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXBarcode, EModernTimes_MsgIdCode.eModernTimes_MsgIdReadSampleDataDone, DrabeBexError.convertSRRToErrorDetail(result));
                res.success = false;
                return false;
            }
            catch (CDeviceAdapterException e)
            {
                res.error.handleException(e.Message);
                e.finalize();
                return false;
            }
        }
    }
}
