/*
 * Runs hardware self-tests for the rack drive, a tower lift and an arm on the connected
 * instrument. Each returns a result object whose pass flags start true and are cleared as
 * individual checks fail; any failure also sets success false and records an error. Every test
 * first checks connectionstate, then uses the detected device family and type to pick positions,
 * timeouts, feedback intervals and sensors. Motion goes through the device adapter and is
 * confirmed by waiting for device messages or by reading back positions and light-barrier sensors.
 * Failure paths usually call resetMechanics before returning, and adapter exceptions are turned
 * into the result's error.
 */
using System;
using DeviceAdapter;
using ModernTimes.dev.INTERFACE;
using System.Resources;

namespace jalraRio
{
    public partial class CJalraRio
    {
        #region Runs

        /******************************************************
         * RackDriveTest
         * ***************************************************/
        private DrabeBexRackDriveResults runRackDriveTestReset(bool bLars)
        {
            // The result flags carry no meaning until the connection check below: with no
            // connection they are all cleared, otherwise they are all set true and later checks
            // clear the ones they cover.
            DrabeBexRackDriveResults res = new DrabeBexRackDriveResults();
            res.error = new DrabeBexError();

            // Receives the final position from each gotoTestPosition call. After each rack move
            // its value is copied into pos2, pos3 or pos4.
            int tmp = 0;


            #region Initializations
            // check connection
            if (!connectionstate.connected)
            {
                // With no connection nothing is moved. Every flag is cleared so the caller sees a
                // full failure rather than partial passes.
                res.homeSensor = false;
                res.positioningCW = false;
                res.positioningCCW = false;
                res.fullTurn = false;
                res.slowSpeed = false;
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            // From here each check clears only the flags it tests, so a flag still true at the end
            // means no check covering it failed.
            res.success = true;
            res.homeSensor = true;
            res.positioningCW = true;
            res.positioningCCW = true;
            res.fullTurn = true;
            res.slowSpeed = true;
            #endregion

            // Only DeviceAdapter.CDeviceAdapterException is caught here. It covers every device
            // call in the sequence, including the family and type detection.
            try
            {
                // Family and type are read once and reused to choose the feedback intervals, the
                // full-turn target and the zero target below.
                EDrabeBexDeviceFamily family = detectDeviceFamily();
                EModernTimes_DeviceType type = detectDeviceType();
                getInstrumentInfo();
                // Holds the value sent as the rack motor's position feedback interval. It is set
                // once for each leg of the test.
                uint posFI;

                // Outside LARS mode each tower is only lifted, by the amount it sits above
                // POS.moveTowerUpBeforeRackDrive, rather than fully reset. Tower B is touched only
                // when the device reports it as available. If lifting tower A fails, tower B is
                // not moved and tower A's error is reported.
                if (!bLars)
                {
                    int pos = getAbsPosition(motors.towerA);
                    // Example: if tower A reads 1200 and POS.moveTowerUpBeforeRackDrive were 200,
                    // the tower is sent to 1000. A tower already at or below the threshold is left
                    // alone.
                    if (pos > POS.moveTowerUpBeforeRackDrive)
                        res.error = gotoTestPosition(motors.towerA, pos - POS.moveTowerUpBeforeRackDrive, false, true, ref tmp);

                    // The && short-circuits, so the tower B type query is skipped entirely once
                    // tower A has failed.
                    if (!res.error.isSet() && device.getTowerType((uint)EDrabeBexTower.eDrabeBexTower_TowerB).m_bTowerAvailable)
                    {
                        pos = getAbsPosition(motors.towerB);
                        if (pos > POS.moveTowerUpBeforeRackDrive)
                            res.error = gotoTestPosition(motors.towerB, pos - POS.moveTowerUpBeforeRackDrive, false, true, ref tmp);
                    }


                    // In this non-LARS branch an error ends the test with only success cleared.
                    // The other flags stay true because the rack was never moved.
                    if (res.error.isSet())
                    {
                        res.success = false;
                        return res;
                    }
                }
                else
                {
                    // In LARS mode all mechanics are reset instead of just lifting the towers. The
                    // returned error is ignored here, unlike the reset at the end of the test.
                    resetMechanics();
                }

                // 1. get Absolute Position of Motor 
                int pos1 = res.pos1 = getAbsPosition(motors.rack);
                // -999999 is the value this code treats as a failed position read. If the device
                // reported an error, deviceErrorOccurred fills res.error with it; otherwise a
                // generic internal error naming the GetAbsPosition message is set, and every flag
                // is cleared.
                if (pos1 == -999999)
                {   // check if it is a device error
                    if (!deviceErrorOccurred(ref res.error))
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Internal, EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition);
                    res.success = false;
                    res.homeSensor = false;
                    res.positioningCW = false;
                    res.positioningCCW = false;
                    res.fullTurn = false;
                    res.slowSpeed = false;
                    resetMechanics();
                    return res;
                }

                // Feedback interval for the first leg is 35 for non-PX families and 15 for PX. The
                // second leg uses 71 and 29 respectively, and 29 is sent again after the test.
                posFI = 35;
                if (family == EDrabeBexDeviceFamily.PX)
                    posFI = 15;

                device.sendMotorTestCommand(0, 1, 7, posFI);     // set position feedback interval for eModernTimes_MotorId.eModernTimes_RackMotor
                // give device some time to set correct position feedback ...
                System.Threading.Thread.Sleep(100);
                // Each interval change in this file is followed by a pause and then clearBuffer,
                // in that order, before the next move is started.
                clearBuffer();

                // 2. first drive rack to forth row (with correct direction)
                res.error = gotoTestPosition(motors.rack, rackTestPos, bLars, false, ref tmp);  // rack pos 1000
                // pos2 takes whatever tmp holds after the call, and this copy happens even when
                // the move returned an error.
                res.pos2 = tmp;
                // A set error from the move is fatal: all flags are cleared and the mechanics are
                // reset before returning. The position and sensor mismatches below are not fatal
                // and only clear their own flags.
                if (res.error.isSet()) // soft stop received
                {
                    res.success = false;
                    res.homeSensor = false;
                    res.positioningCW = false;
                    res.positioningCCW = false;
                    res.fullTurn = false;
                    res.slowSpeed = false;
                    resetMechanics();
                    return res;
                }
                // A move without error is not enough. The reported position must equal rackTestPos
                // exactly, otherwise positioningCW and slowSpeed fail while the sequence
                // continues.
                if (res.pos2 != rackTestPos)
                {
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Rack Position", res.pos2.ToString());
                    res.positioningCW = false;
                    res.slowSpeed = false;
                }
                // At the test position the rack home sensor must read 1. At the zero position
                // after step 4 it must read 0. Either mismatch clears homeSensor.
                if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RackHomePositionSensor) != 1)
                {
                    res.homeSensor = false;
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor X", "");
                }

                // 3. goto to second last row (fullturn) (with correct direction)
                posFI = (family == EDrabeBexDeviceFamily.PX) ? posFI = 29 : posFI = 71;
                // Second-leg interval: PX gets 29 and every other family gets 71.
                device.sendMotorTestCommand(0, 1, 7, posFI);     // set position feedback interval for eModernTimes_MotorId.eModernTimes_RackMotor
                // give device some time to set correct position feedback ...
                System.Threading.Thread.Sleep(100);
                clearBuffer();


                // The full-turn target depends on family and type. Example: a KF drives to
                // rackFullturnPosKF, a PX_420 to rackFullturnPos, any other PX model to
                // rackFullturnPosKF, and GT and unknown families to rackFullturnPos.
                int rackPosFullturn;
                switch (family)
                {
                    case EDrabeBexDeviceFamily.KF:
                        rackPosFullturn = rackFullturnPosKF;
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        if (type == EModernTimes_DeviceType.PX_420)
                            rackPosFullturn = rackFullturnPos;
                        else rackPosFullturn = rackFullturnPosKF;
                        break;
                    default:
                        rackPosFullturn = rackFullturnPos;
                        break;
                }

                // Fatal-error handling matches step 2: any set error from this move clears every
                // flag and resets the mechanics.
                res.error = gotoTestPosition(motors.rack, rackPosFullturn, bLars, false, ref tmp);
                res.pos3 = tmp;
                if (res.error.isSet()) // soft stop received
                {
                    res.success = false;
                    res.homeSensor = false;
                    res.positioningCW = false;
                    res.positioningCCW = false;
                    res.fullTurn = false;
                    res.slowSpeed = false;
                    resetMechanics();
                    return res;
                }
                // An inexact full-turn position clears only fullTurn. The test still goes on to
                // the home move.
                if (res.pos3 != rackPosFullturn)
                {
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Rack Position", res.pos3.ToString());
                    res.fullTurn = false;
                }

                // 4. back to home position (with correct direction)
                switch (family)
                {
                    // The zero target follows the same family and type split as the full-turn
                    // target. KF and non-420 PX use POS.rackZero250; PX_420 and all other families
                    // use POS.rackZero. rackPosFullturn is reused to hold it.
                    case EDrabeBexDeviceFamily.KF:
                        rackPosFullturn = POS.rackZero250;
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        if (type == EModernTimes_DeviceType.PX_420)
                            rackPosFullturn = POS.rackZero;
                        else rackPosFullturn = POS.rackZero250;
                        break;
                    default:
                        rackPosFullturn = POS.rackZero;
                        break;
                }

                res.error = gotoTestPosition(motors.rack, rackPosFullturn, bLars, false, ref tmp);
                res.pos4 = tmp;
                if (res.error.isSet()) // soft stop received
                {
                    res.success = false;
                    res.homeSensor = false;
                    res.positioningCW = false;
                    res.positioningCCW = false;
                    res.fullTurn = false;
                    res.slowSpeed = false;
                    resetMechanics();
                    return res;
                }
                // A mismatch at the zero position clears positioningCCW, the flag for the return
                // leg. The step 2 mismatch clears positioningCW instead.
                if (res.pos4 != rackPosFullturn)
                {
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Rack Position", res.pos4.ToString());
                    res.positioningCCW = false;
                }
                // At zero the home sensor must read 0, the opposite of the value expected at
                // rackTestPos. This pair of reads shows the sensor switching.
                if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RackHomePositionSensor) != 0)
                {
                    res.homeSensor = false;
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor X", "");
                }

                // Only LARS mode returns the mechanics home at the end. The reset's error is
                // adopted only when no earlier test error exists, so the first recorded failure is
                // what the caller sees.
                if (bLars)
                {
                    DrabeBexError err = resetMechanics();
                    if (err.isSet() && !res.error.isSet())
                    {
                        res.success = false;
                        res.homeSensor = false;
                        res.positioningCW = false;
                        res.positioningCCW = false;
                        res.fullTurn = false;
                        res.error = err;
                        return res;
                    }
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // Any adapter exception clears every pass flag except slowSpeed and turns the
                // exception message into res.error. Execution then continues to the speed reset
                // below.
                res.success = false;
                res.fullTurn = false;
                res.homeSensor = false;
                res.positioningCCW = false;
                res.positioningCW = false;
                res.error.handleException(e.Message);
                e.finalize();
            }

            // reset speed
            try
            {
                // Interval 29 is sent for the rack motor on every run that reaches this point,
                // whether the test passed, failed or threw. An exception from this call is
                // finalized and swallowed, so it cannot replace the test result.
                device.sendMotorTestCommand(0, 1, 7, 29);
                clearBuffer();
            }
            catch (DeviceAdapter.CDeviceAdapterException e1)
            {
                e1.finalize();
            }
            return res;
        }

        /*******************************************
         * Rack Drive Test with Rack
         * *****************************************/
        private DrabeBexRackDriveResults runRackDriveTestWithRack()
        {
            // This variant needs a real rack and moves it row by row through moveRackToPosition
            // rather than to absolute test positions. It has no surrounding try block, so adapter
            // exceptions from its calls reach the caller; only the final interval command is
            // guarded.
            DrabeBexRackDriveResults res = new DrabeBexRackDriveResults();
            res.error = new DrabeBexError();
            uint posFI;

            #region Initializations
            // With no connection only success and the error are set; the other flags are not
            // assigned here.
            if (!connectionstate.connected)
            {
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                res.success = false;
                return res;
            }
            res.fullTurn = true;
            res.positioningCCW = true;
            res.positioningCW = true;
            res.success = true;
            res.homeSensor = true;
            res.slowSpeed = true;
            #endregion

            #region Get Rack Info
            DrabeBexRackType rackType = getRackTypeAndInfo();
            // The last testable row is one less than the rack's last outer beaker row. Example: a
            // last outer row of 12 gives nrOfLastRow 11, and the test then visits rows 11, 10, 1,
            // 2 and 3 in that order.
            uint nrOfLastRow = (uint)(RackParameters.getLastBeakerOuterRow(rackType.type) - 1);
            posFI = 35;
            EModernTimes_Direction dir = EModernTimes_Direction.eModernTimes_Backward;
            // Racks with fewer than five testable rows, or with no detected type, are rejected
            // before anything moves. This guarantees that row last-1 always lies beyond row 3.
            if (nrOfLastRow < 5 || rackType.type == EModernTimes_RackType.eModernTimes_RackType_None)
            {
                res.success = false;
                res.fullTurn = false;
                res.positioningCCW = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", rackType.type.ToString());
                return res;
            }
            #endregion

            // Mechanics are reset before the first move, and the returned error is not checked.
            resetMechanics();
            // PX racks drive with BackwardDirect and feedback interval 15; other racks use
            // Backward and 35. Only the backward moves use dir; the moves to rows 2 and 3 are
            // always Forward.
            if (rackType.family == EModernTimes_RackFamily.eModernTimesRackFamily_PX)
            {
                dir = EModernTimes_Direction.eModernTimes_BackwardDirect;
                posFI = 15;
            }

            #region Goto Test Position
            // goto last position
            res.error = moveRackToPosition(nrOfLastRow, dir);
            // A failure on either of the two backward legs clears every flag. Later stages clear
            // progressively fewer flags, because the earlier legs have already passed.
            if (res.error.isSet())
            {
                res.success = false;
                res.fullTurn = false;
                res.positioningCCW = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            // goto last-1 position
            res.error = moveRackToPosition(nrOfLastRow - 1, dir);
            if (res.error.isSet())
            {
                res.success = false;
                res.fullTurn = false;
                res.positioningCCW = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            // pos4 records the absolute rack position at row last-1, pos3 at row 1 and pos1 at row
            // 3, filled in that order.
            res.pos4 = getAbsPosition(motors.rack);
            // goto first position
            res.error = moveRackToPosition(1, dir);
            // A failure on the way to row 1 clears every flag except positioningCCW.
            if (res.error.isSet())
            {
                res.success = false;
                res.fullTurn = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            res.pos3 = getAbsPosition(motors.rack);
            // goto fourth position
            res.error = moveRackToPosition(2, EModernTimes_Direction.eModernTimes_Forward);
            // Rows 2 and 3 are approached Forward. A failure here leaves fullTurn and
            // positioningCCW set and clears success, positioningCW, homeSensor and slowSpeed.
            if (res.error.isSet())
            {
                res.success = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            res.error = moveRackToPosition(3, EModernTimes_Direction.eModernTimes_Forward);
            if (res.error.isSet())
            {
                res.success = false;
                res.positioningCW = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            #endregion

            res.pos1 = getAbsPosition(motors.rack);

            device.sendMotorTestCommand(0, 1, 7, posFI);// set position feedback interval for eModernTimes_MotorId.eModernTimes_RackMotor
            // give device some time to set correct position feedback ...
            System.Threading.Thread.Sleep(100);
            clearBuffer();
            // The rack moves rackTestPosFI beyond row 3's position at the new interval, and the
            // reached position is written straight into pos2. Example: if row 3 were at 900 and
            // rackTestPosFI at 100, the target would be 1000.
            res.error = gotoTestPosition(motors.rack, res.pos1 + rackTestPosFI, false, true, ref res.pos2);
            if (res.error.isSet()) // soft stop received
            {
                res.success = false;
                res.homeSensor = false;
                res.slowSpeed = false;
                return res;
            }
            // At that offset the home sensor must read 1. Here a mismatch returns immediately and
            // skips the remaining steps, unlike the reset variant.
            if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RackHomePositionSensor) != 1)
            {
                res.homeSensor = false;
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor X", "");
                return res;
            }
            device.sendMotorTestCommand(0, 1, 7, 71);// reset position feedback interval for eModernTimes_MotorId.eModernTimes_RackMotor
            // give device some time to set correct position feedback ...
            System.Threading.Thread.Sleep(100);
            clearBuffer();
            // goto to home position
            res.error = resetMechanics();
            // resetMechanics brings the rack home, and its error is fatal here, clearing success
            // and homeSensor. pos5 then records the home position.
            if (res.error.isSet())
            {
                res.success = false;
                res.homeSensor = false;
                return res;
            }
            res.pos5 = getAbsPosition(motors.rack);
            // At home the sensor must read 0, completing the 1-then-0 check.
            if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RackHomePositionSensor) != 0)
            {
                res.homeSensor = false;
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor X", "");
                return res;
            }
            // Interval 29 is the last setting sent. Only this call is guarded, and its exception
            // is swallowed so the result stays as computed.
            try
            {
                device.sendMotorTestCommand(0, 1, 7, 29);   // set position feedback interval for eModernTimes_MotorId.eModernTimes_RackMotor
                clearBuffer();
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
            }

            return res;
        }


        /*******************************************
         * Tower Test
         * *****************************************/
        public DrabeBexTowerResults runTowerTest(EDrabeBexTower towerId)
        {
            // The public entry always runs the tower test in LARS mode. This adds the rack-present
            // check for GT and KF and the final return to home.
            return runTowerTestReset(towerId, true);
        }

        private DrabeBexTowerResults runTowerTestReset(EDrabeBexTower towerId, bool bLars)
        {
            // bLars decides three things: whether a rack must be absent on GT and KF, which lift
            // position GT must report after the descent, and whether the tower is reset and
            // rechecked at the end.
            DrabeBexTowerResults res = new DrabeBexTowerResults();
            DeviceAdapter.ModernTimesMessage msg = new DeviceAdapter.ModernTimesMessage();

            EDrabeBexDeviceFamily family;

            // Reused as the parameter set passed to each waitForDeviceMsg call.
            uint[] uiParams = new uint[0];

            bool bPressureRelease = false;

            res.error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                setTowerResults(ref res, false);
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            // All flags start true through setTowerResults. The two detection flags are then
            // forced false because only the PX checks below set them true after a passing read.
            setTowerResults(ref res, true);
            res.pxVialDetectionSensor = false;
            res.beakerDetectionSensor = false;
            try
            {
                family = detectDeviceFamily();
                // The rack check applies only in LARS mode and only for GT and KF; PX proceeds
                // with a rack present.
                if (bLars && device.getRackPresent() != 0)
                {
                    if (family == EDrabeBexDeviceFamily.GT || family == EDrabeBexDeviceFamily.KF)
                    {
                        setTowerResults(ref res, false);
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackPresent, "Rack", "Rack must not be present.");
                        return res;
                    }
                }

                // Only towers A and B are accepted. Any other value fails before the device is
                // asked for the tower type.
                if (towerId != EDrabeBexTower.eDrabeBexTower_TowerA && towerId != EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    setTowerResults(ref res, false);
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower ID", towerId.ToString());
                    return res;
                }

                // Tower availability, type and orientation are copied into the result even when
                // the tower is missing, so the caller still sees what the device reported.
                ModernTimesTowerTypeInfo tt = device.getTowerType((uint)towerId);
                res.towerType.towerAvailable = tt.m_bTowerAvailable;
                res.towerType.towerType = (EModernTimes_TowerType)tt.m_towerType;
                res.towerType.towerOrientation = (EModernTimes_TowerOrientation)tt.m_towerOrientation;
                if (!tt.m_bTowerAvailable)
                {
                    setTowerResults(ref res, false);
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Tower", "");
                    return res;
                }

                clearBuffer();

                // PX resets all mechanics before its rotation check; GT and KF start from their
                // current position.
                if (family == EDrabeBexDeviceFamily.PX)
                    resetMechanics();

                #region Check Rotation
                // Rotation check per family. GT lifts to the rotation-check position and expects
                // the GT rotate sensor at 0 and the tower home sensor at 1. KF does not move and
                // expects the same pattern on its own rotate sensors. PX goes to the home lift
                // position. Unknown families fail here.
                switch (family)
                {
                    case EDrabeBexDeviceFamily.GT:
                        // A failed move is fatal: res.error is passed by ref to the helper, every
                        // flag is cleared and the mechanics are reset before returning.
                        if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotationCheck, 10000, ref res.error))
                        {
                            setTowerResults(ref res, false);
                            resetMechanics();
                            return res;
                        }
                        // check touching sensor
                        // check if the gt-sensor is in off state; when current drive position touch the sensor
                        if ((device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_GTRotatePositionSensorA) != 0 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 1) && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                            (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_GTRotatePositionSensorB) != 0 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorB) != 1) && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                        {
                            // Because && binds tighter than ||, each sensor pair counts only for
                            // its own tower. Tower A's sensors are still read first even when
                            // tower B is tested. A mismatch here is not fatal and the test
                            // continues.
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationSensor, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                            res.rotationPositionSensor = false;
                        }
                        break;
                    case EDrabeBexDeviceFamily.KF:
                        // Same two-sensor pattern as GT, but read where the tower already stands
                        // and using the KF rotate sensors.
                        if ((device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_KFRotatePositionSensorA) != 0 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 1) && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                            (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_KFRotatePositionSensorB) != 0 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorB) != 1) && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationSensor, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                            res.rotationPositionSensor = false;
                        }
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, 10000, ref res.error))
                        {
                            setTowerResults(ref res, false);
                            resetMechanics();
                            return res;
                        }
                        // At the home lift position both the home sensor and the beaker detection
                        // sensor must read 0. Each condition also requires tower A, so for tower B
                        // these checks never fail.
                        if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorTower, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                            res.homeSensor = false;
                        }
                        if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_PXBeakerDetectionSensor) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                            res.beakerDetectionSensor = false;
                        }
                        if (bPressureRelease)  // only if was a pressure release!!!
                        {
                            if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionRotate, 10000, ref res.error))
                            {
                                setTowerResults(ref res, false);
                                resetMechanics();
                                return res;
                            }
                            if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_PXRotatePositionSensor) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                            {
                                res.success = false;
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationSensor, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                                res.rotationPositionSensor = false;
                            }
                        }
                        break;
                    default:
                        // Any family other than GT, KF or PX stops the test here with a
                        // function-board error after resetting the mechanics.
                        setTowerResults(ref res, false);
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Function Board", "Could not detect device family!");
                        resetMechanics();
                        return res;
                }
                #endregion

                #region Check Vial Detection Sensor
                // Only PX has this step: the tower moves to the vial-detect lift position and the
                // vial sensor must read 1. For tower B the condition cannot hold, so the else
                // branch sets pxVialDetectionSensor true.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    // On a failed move, success, homeSensor, positioning and slowSpeed are
                    // cleared. The sensor flags keep their current values.
                    if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_VialDetect, 10000, ref res.error))
                    {
                        res.homeSensor = false;
                        res.positioning = false;
                        res.slowSpeed = false;
                        res.success = false;
                        resetMechanics();
                        return res;
                    }
                    if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_VialDetectionSensor) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                    {
                        res.success = false;
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_PXVialDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_PXVialSensor);
                        res.pxVialDetectionSensor = false;
                    }
                    else
                    {
                        res.pxVialDetectionSensor = true;
                    }
                }
                #endregion

                #region Drive Arm up to collision
                // Collision stroke: the lift first goes at normal speed to maxUpPos (508 on PX,
                // 1508 elsewhere). It then goes 50 further at the slowest speed, to 558 or 1558,
                // with a longer timeout of 40000 against 10000.
                uint maxUpPos;
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    maxUpPos = 508;
                }
                else
                {
                    maxUpPos = 1508;
                }

                if (!moveTowerToAbsPositionAndCheck(towerId, maxUpPos, 10000, ref res.error))
                {
                    res.homeSensor = false;
                    res.positioning = false;
                    res.slowSpeed = false;
                    res.success = false;
                    resetMechanics();
                    return res;
                }

                // change max lift speed to slowest
                device.setMaxLiftSpeed((uint)towerId, (uint)1);
                // give device some time to set correct position feedback ...
                System.Threading.Thread.Sleep(500);
                clearBuffer();

                // Both outcomes of the slow move restore lift speed 0. On failure the speed is
                // restored before resetMechanics, so the reset does not run at the slowest
                // setting.
                if (!moveTowerToAbsPositionAndCheck(towerId, maxUpPos + 50, 40000, ref res.error))
                {
                    res.homeSensor = false;
                    res.positioning = false;
                    res.slowSpeed = false;
                    res.success = false;
                    device.setMaxLiftSpeed((uint)towerId, (uint)0);
                    // give device some time to set correct position feedback ...
                    System.Threading.Thread.Sleep(500);
                    clearBuffer();
                    resetMechanics();
                    return res;
                }

                // reset max lift speed
                device.setMaxLiftSpeed((uint)towerId, (uint)0);
                // give device some time to set correct position feedback ...
                System.Threading.Thread.Sleep(500);
                clearBuffer();
                // PX then moves to the pressure-release lift position. A failure there is handled
                // like the other lift failures.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_PressureRelease, 10000, ref res.error))
                    {
                        res.homeSensor = false;
                        res.positioning = false;
                        res.slowSpeed = false;
                        res.success = false;
                        resetMechanics();
                        return res;
                    }
                }
                #endregion

                #region Lift down to vial level
                // The descent target depends on family: the KF vial position for KF, the PX vial
                // position for PX, and the down-test position for GT and others.
                EModernTimes_LiftPositionId dest;
                switch (family)
                {
                    case EDrabeBexDeviceFamily.KF:
                        dest = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial;
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        dest = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                        break;
                    default:
                        dest = EModernTimes_LiftPositionId.eModernTimes_LiftPositionDownTest;
                        break;
                }

                // The move is started directly and confirmed in two stages: first the command's
                // acknowledgement within 1000, then the position-reached message within 30000.
                device.moveLiftToPosition((uint)towerId, (uint)dest, 0);

                uiParams = new uint[3] { (uint)towerId, (uint)dest, IGNORE_PARAM };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, 1000, uiParams, ref res.error))
                {
                    res.homeSensor = false;
                    res.positioning = false;
                    res.slowSpeed = false;
                    res.success = false;
                    resetMechanics();
                    return res;
                }

                // GT outside LARS waits for a position-reached message naming the home lift
                // position instead of dest. Every other case expects dest itself.
                if (bLars || family != EDrabeBexDeviceFamily.GT)
                    uiParams = new uint[3] { (uint)towerId, (uint)dest, IGNORE_PARAM };
                else uiParams = new uint[3] { (uint)towerId, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, IGNORE_PARAM };

                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, 30000, uiParams, ref res.error))
                {
                    res.homeSensor = false;
                    res.positioning = false;
                    res.slowSpeed = false;
                    res.success = false;
                    resetMechanics();
                    return res;
                }
                #endregion

                #region Check Sensors
                // At vial level the rotation sensor of the tested tower must read 1. This is
                // checked for GT and KF, and for PX only when bPressureRelease is true.
                if ((family != EDrabeBexDeviceFamily.PX || bPressureRelease))
                {
                    if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RotatePositionSensorA) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                        device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RotatePositionSensorB) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                    {
                        res.success = false;
                        res.rotationPositionSensor = false;
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationSensor, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierInterrupted);
                    }
                }

                // At vial level the tested tower's home sensor must read 1. By contrast, the PX
                // rotation check above expected 0 at the home lift position.
                if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                     device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorB) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    res.success = false;
                    res.homeSensor = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorTower, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierInterrupted);
                }
                
                // On PX the beaker detection sensor must now read 1, where it had to read 0 at the
                // home lift position. Any other outcome clears beakerDetectionSensor.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_PXBeakerDetectionSensor) == 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                        res.beakerDetectionSensor = true;
                    else
                    {
                        res.success = false;
                        res.beakerDetectionSensor = false;
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_BeakerDetection, EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_BeakerDetectionSensor);
                    }
                }
                #endregion

                #region Reset position
                // reset to home position if on LARS
                if (bLars)
                {
                    // PX must be have the safety height level set first!
                    if (family != EDrabeBexDeviceFamily.PX)
                    {
                        // Outside LARS this whole block is skipped and the lift stays at vial
                        // level. Non-PX towers reset directly, and the reset error is adopted only
                        // when no earlier failure was recorded, so the first failure wins.
                        DrabeBexError err = resetMechanics();
                        if (err.isSet() && !res.error.isSet())
                        {
                            res.success = false;
                            res.homeSensor = false;
                            res.positioning = false;
                            res.error = err;
                            return res;
                        }
                        // After the reset, GT expects the tested tower's rotate sensor at 1 and
                        // home sensor at 0. KF reads only tower A's sensors, whichever tower was
                        // tested, and expects rotate 0 and home 1.
                        if (family != EDrabeBexDeviceFamily.KF)
                        {
                            if ((device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RotatePositionSensorA) != 1 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 0) && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                                (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RotatePositionSensorB) != 1 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorB) != 0) && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                            {
                                res.success = false;
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor or Rotation Position Sensor", "");
                                res.homeSensor = false;
                            }
                        }
                        else
                        {
                            if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_RotatePositionSensorA) != 0 || device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 1)
                            {
                                res.success = false;
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor or Rotation Position Sensor", "");
                                res.homeSensor = false;
                            }
                        }
                    }
                    else
                    {
                        // PX first returns the lift to its home position using DEFAULT_TIMEOUT_XYZ
                        // and checks that the tested tower's home sensor reads 0. It then waits
                        // 500 ms and only after that resets all mechanics.
                        if (!moveTowerToRelPositionAndCheck(towerId, EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, DEFAULT_TIMEOUT_XYZ, ref res.error))
                        {
                            res.homeSensor = false;
                            res.positioning = false;
                            res.slowSpeed = false;
                            res.success = false;
                            resetMechanics();
                            return res;
                        }
                        if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorA) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                            device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionTowerSensorB) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                        {
                            res.success = false;
                            res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_HomeSensorTower, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                            res.homeSensor = false;
                        }
                        // give device some time to set correct position feedback ...
                        System.Threading.Thread.Sleep(500);

                        DrabeBexError err = resetMechanics();
                        if (err.isSet() && !res.error.isSet())
                        {
                            res.success = false;
                            res.positioning = false;
                            res.error = err;
                            return res;
                        }
                    }
                }
                #endregion
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // An adapter exception anywhere above clears all flags and records the message.
                // The mechanics are not reset on this path.
                setTowerResults(ref res, false);
                res.error.handleException(e.Message);
                e.finalize();
            }

            // Reached after a completed test or a caught exception; early returns skip it.
            clearBuffer();
            return res;
        }



        /*******************************************
         * Arm Test
         * *****************************************/
        public DrabeBexArmResults runArmTest(EDrabeBexTower towerId)
        {
            // This overload refuses a present rack on GT devices.
            return runArmTest(towerId, false);
        }

        /// <summary>
        /// rackAllowed lifts the rack-present refusal, which applies only to GT; KF and PX run with
        /// or without a rack.
        /// </summary>
        public DrabeBexArmResults runArmTest(EDrabeBexTower towerId, bool rackAllowed)
        {
            DrabeBexArmResults res = new DrabeBexArmResults();
            res.error = new DrabeBexError();

            DeviceAdapter.ModernTimesMessage msg = new DeviceAdapter.ModernTimesMessage();
            uint[] uiParams = new uint[0];

            if (!connectionstate.connected)
            {
                setArmResults(ref res, false);
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            setArmResults(ref res, true);

            // motorId stays 0 unless the tower is A or B and its arm is detected, and 0 is then
            // rejected as an invalid parameter.
            uint motorId = 0;
            try
            {
                EDrabeBexDeviceFamily family = detectDeviceFamily();
                EModernTimes_DeviceType dtype = detectDeviceType();

                if (family == EDrabeBexDeviceFamily.GT && !rackAllowed && device.getRackPresent() != 0)
                {
                    setArmResults(ref res, false);
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackPresent, "Rack", "Rack must not be present.");
                    return res;
                }

                if (towerId == EDrabeBexTower.eDrabeBexTower_TowerA)
                {
                    // An arm counts as present only when both its surface detection sensor and its
                    // surface initialization sensor read nonzero. Either reading 0 ends the test.
                    if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_SurfaceDetectionOuterFrontMiddleTowerA) == 0 ||
                        device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_SurfaceInitializationOuterFrontMiddleTowerA) == 0)
                    {
                        setArmResults(ref res, false);
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Arm A", "");
                        return res;
                    }
                    motorId = motors.armA;
                }

                if (towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_SurfaceDetectionOuterFrontMiddleTowerB) == 0 ||
                        device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_SurfaceInitializationOuterFrontMiddleTowerB) == 0)
                    {
                        setArmResults(ref res, false);
                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Arm B", "");
                        return res;
                    }
                    motorId = motors.armB;
                }
                if (motorId == 0)
                {
                    setArmResults(ref res, false);
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Motor ID", motorId.ToString());
                    return res;
                }

                // PX resets the mechanics first; the other families move from where they stand.
                if (family == EDrabeBexDeviceFamily.PX)
                    resetMechanics();

                #region Move Rack to Test Position
                // PX positions the rack at beaker position 1 through a checked helper. Other
                // families send the arm motor to 2000 directly, then wait first for the
                // acknowledgement with motorId and 2000, and then for the position-reached message
                // within 10000.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    uint posNr = 1;
                    if (!moveRackToAbsBeakerPositionAndCheck(towerId, posNr, 10000, ref res.error, true))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                }
                else
                {
                    device.gotoTestPosition(motorId, 2000);
                    uiParams = new uint[2] { motorId, 2000 };
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition, rackTestPos, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached, 10000, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                }
                #endregion

                // At the test position the tested arm's home sensor must read 1. A mismatch is
                // recorded and the test continues.
                if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionArmSensorA) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                    device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionArmSensorB) != 1 && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor", "");
                    res.homeSensor = false;
                }

                // For a PX-family rack with more than one row, the rack is moved through
                // moveRackToRelPositionAndCheck before the arm stroke.
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    DrabeBexRackType rackInfo = getRackTypeAndInfo();
                    if (rackInfo.family == EModernTimes_RackFamily.eModernTimesRackFamily_PX && rackInfo.nrOfRows > 1)
                    {
                        if (!moveRackToRelPositionAndCheck(towerId, 1, 1, 10000, ref res.error, true))
                        {
                            setArmResults(ref res, false);
                            resetMechanics();
                            return res;
                        }
                    }
                }
                // The stroke end is POS.armMax by default, POS.armMaxPX for PX and POS.armMaxPX420
                // for a PX_420. Example: a PX_420 first takes armMaxPX and then overrides it with
                // armMaxPX420.
                int posMax = POS.armMax;
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    posMax = POS.armMaxPX;
                    if (dtype == EModernTimes_DeviceType.PX_420)
                    {
                        posMax = POS.armMaxPX420;
                    }
                    if (!moveArmToAbsPositionAndCheck(towerId, (uint)posMax, 10000, ref res.error))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                }
                else
                {
                    device.gotoTestPosition(motorId, posMax);
                    uiParams = new uint[2] { motorId, (uint)posMax };
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition, rackTestPos, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached, 10000, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        resetMechanics();
                        return res;
                    }
                }

                // disable sensor checking ...
                device.setSensorValueTest(89, 1);

                // goto home position
                if (family == EDrabeBexDeviceFamily.PX)
                {
                    // From the disable call on, every return path, including the catch block,
                    // re-enables checking with setSensorValueTest(89, 0) before leaving.
                    if (!moveArmToRelPositionAndCheck(towerId, EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Init, DEFAULT_TIMEOUT_XYZ, ref res.error))
                    {
                        setArmResults(ref res, false);
                        device.setSensorValueTest(89, 0);
                        resetMechanics();
                        return res;
                    }
                }
                else
                {
                    device.gotoTestPosition(motorId, armHomePos);
                    // The acknowledgement here is matched with IGNORE_PARAM in place of the
                    // target, unlike the earlier moves, which pass the exact position.
                    uiParams = new uint[2] { motorId, IGNORE_PARAM };
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition, rackTestPos, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        device.setSensorValueTest(89, 0);
                        resetMechanics();
                        return res;
                    }
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached, DEFAULT_TIMEOUT_XYZ, uiParams, ref res.error))
                    {
                        setArmResults(ref res, false);
                        device.setSensorValueTest(89, 0);
                        resetMechanics();
                        return res;
                    }
                }

                // test home sensor
                if (device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionArmSensorA) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerA ||
                    device.getSensorValueTest((int)EModernTimes_SensorId.eModernTimes_HomePositionArmSensorB) != 0 && towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    // At home the arm home sensor must read 0, the opposite of the 1 expected at
                    // the test position. Together the two reads show the sensor switching.
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Home Sensor", "");
                    res.homeSensor = false;
                }
                // enable sensor checking ...
                device.setSensorValueTest(89, 0);

                // The reset error is held while non-PX devices get arm feedback interval 100 and
                // the buffer is cleared. It replaces res.error only when nothing failed earlier.
                DrabeBexError err = resetMechanics();
                if (family != EDrabeBexDeviceFamily.PX)
                {
                    device.sendMotorTestCommand(motorId, 1, 7, 100);   // set position feedback interval for the arm motor
                }
                // give device some time to set correct position feedback ...
                System.Threading.Thread.Sleep(100);
                clearBuffer();
                if (err.isSet() && !res.error.isSet())
                {
                    setArmResults(ref res, false);
                    res.error = err;
                    return res;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // On an adapter exception all flags are cleared and sensor checking is re-enabled
                // inside its own try, so a second exception there is finalized and cannot escape.
                // The mechanics are not reset on this path.
                setArmResults(ref res, false);
                res.error.handleException(e.Message);
                e.finalize();
                try
                {
                    device.setSensorValueTest(89, 0);
                }
                catch (DeviceAdapter.CDeviceAdapterException e1)
                {
                    e1.finalize();
                }
            }
            // Runs after completion or a caught exception; early returns skip it.
            clearBuffer();
            return res;
        }

        #endregion
    }
}
