/*
 * Runs calibration, final-inspection and low-level test commands against a connected device. Most
 * methods first check connectionstate, send a command through device, and then confirm the reply
 * either with receiverThread.waitForMessage plus checkReceivedMsg or with waitForDeviceMsg.
 * Adapter exceptions are turned into a DrabeBexError with handleException, or into a sentinel
 * return value, and finalize is called on each caught exception. The gas flow calibration shares
 * the internalSensorA/B and externalSensorA/B fields, so it needs performGasFlowAdjustment step 1,
 * then step 2, then saveGasFlowAdjustment. Commands that do not wait for a reply pause briefly and
 * then call clearBuffer before returning.
 */
using DeviceAdapter;
using System;
using System.Collections.Generic;

namespace jalraRio
{
    public partial class CJalraRio
    {

        /*Gas Flow Calibration Functions */


        public DrabeBexError performGasFlowAdjustment(int step, float userValue)
        {
            // Records one calibration point from the average of three internal sensor readings and
            // the value the user measured. Step 1 fills the A pair and step 2 fills the B pair,
            // and saveGasFlowAdjustment later fits a line through both pairs. A failed reading
            // returns its error at once. A rejected step leaves the pair for that step as it was.
            DrabeBexError err = new DrabeBexError();

            // Holds each reading that getGasFlowRate writes through its ref parameter.
            float curSensorVal = 0.0f;
            // Sum of the three readings, and after the division their average.
            float meanVal = 0.0f;

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // get mean value of 3 measurements
                for (int i = 3; i > 0; i--)
                {
                    // The loop runs exactly three times and pauses rackTestPos milliseconds after
                    // every reading, including the last one.
                    err = getGasFlowRate(ref curSensorVal);

                    if (err.isSet())
                    {
                        return err;
                    }

                    meanVal += curSensorVal;
                    System.Threading.Thread.Sleep(rackTestPos);
                }
                // Example: readings of 9.8, 10.0 and 10.2 sum to 30.0, which gives a mean of 10.0.
                meanVal = meanVal / 3;

                switch (step)
                {
                    // Example for this range check: with flowAdjustPointA 10 and
                    // flowAdjustMaxError 0.5, a mean of 10.4 passes and 10.6 fails. A difference
                    // exactly equal to the limit passes because the test is strictly greater. The
                    // internal value is checked first, so when both values are out of range only
                    // the internal sensor is named.
                    case 1:
                        // check if Sensor Value and User Value are within range
                        if (Math.Abs(meanVal - flowAdjustPointA) > flowAdjustMaxError)
                        {
                            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Internal Gas Flow Sensor", "Value out of range");
                        }

                        else if (Math.Abs(userValue - flowAdjustPointA) > flowAdjustMaxError)
                        {
                            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "User Gas Flow Value", "Value out of range");
                        }

                        else {
                            // Both values of the pair are stored only when both passed, so the A
                            // pair always comes from the same call.
                            internalSensorA = meanVal;
                            externalSensorA = userValue;
                        }

                        break;

                    // Same rules as step 1, checked against flowAdjustPointB and storing the B
                    // pair.
                    case 2:
                        // check if Sensor Value and User Value are within range
                        if (Math.Abs(meanVal - flowAdjustPointB) > flowAdjustMaxError)
                        {
                            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Internal Gas Flow Sensor", "Value out of range");
                        }

                        else if (Math.Abs(userValue - flowAdjustPointB) > flowAdjustMaxError )
                        {
                            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "User Gas Flow Value", "Value out of range");
                        }


                        else
                        {
                            internalSensorB = meanVal;
                            externalSensorB = userValue;
                        }

                        break;

                    default:
                        // Any other step number is rejected only after the three readings and
                        // their pauses have already taken place.
                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Expected Value", "unexpected value, should be 1 or 2");
                        break;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // The adapter message is moved into err before finalize is called on the
                // exception.
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }


        public DrabeBexError saveGasFlowAdjustment()
        {
            // Fits external = m * internal + b through the two stored points, writes b and m to
            // the device as motor adjustment values, then stops the gas flow. All four stored
            // values are checked again against the same tolerance. Any value that was never stored
            // by a successful step, or is out of range, stops the method before anything is
            // written.
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                //compare sensor vlaues with adjust points + with max error

                if ((Math.Abs(internalSensorA - flowAdjustPointA) > flowAdjustMaxError) || (Math.Abs(internalSensorB - flowAdjustPointB) > flowAdjustMaxError) || (Math.Abs(externalSensorA - flowAdjustPointA) > flowAdjustMaxError) || (Math.Abs(externalSensorB - flowAdjustPointB) > flowAdjustMaxError))
                {
                    // The user must repeat both adjustment steps after this error.
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Sensor or User Value", "Value out of range. Please restart Adjustment");
                    return err;
                }

                //calculate m
                float m = (externalSensorB - externalSensorA) / (internalSensorB - internalSensorA);
                //calculate b
                float b = (externalSensorA - (internalSensorA * m));

                // Example: internal A 4, internal B 12, external A 5, external B 15 give m = 10 /
                // 8 = 1.25 and b = 5 - 4 * 1.25 = 0. The offset is written as 0 and the factor as
                // 1250. Scaling by 1000 keeps three decimals, and the int cast truncates toward
                // zero.
                device.saveMotorAdjustment(motors.KF_GasFlowOffset, (int)(b * 1000));
                // waitForDeviceMsg waits up to rackTestPos for an acknowledgement carrying this
                // motor id, with the second parameter ignored. On failure it has already filled
                // err, and the factor is not sent.
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment, rackTestPos, new uint[] { motors.KF_GasFlowOffset, IGNORE_PARAM }, ref err))
                {
                    return err;
                }

                // The offset is written before the factor, so a failed factor write leaves the new
                // offset on the device.
                device.saveMotorAdjustment(motors.KF_GasFlowFactor, (int)(m * 1000));
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment, rackTestPos, new uint[] { motors.KF_GasFlowFactor, IGNORE_PARAM }, ref err))
                {
                    return err;
                }

                // The gas flow is stopped only after both writes have been acknowledged.
                stopGasFlow();

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }





        public FinalInspectionTowerDownResults finalInspectionTowerDownTest(EDrabeBexTower towerId)
        {
            // Runs the tower reset test, copies its outcome into the final-inspection result, then
            // reads an absolute position into downPos. downPos becomes -1 on a fatal error, a
            // timeout or an adapter exception. This method does not check connectionstate before
            // starting.
            FinalInspectionTowerDownResults result = new FinalInspectionTowerDownResults();
            result.downPos = 0;

            // Start Tower Test
            DrabeBexTowerResults towerTestResult = runTowerTestReset(towerId, false);

            // Take over Tower Test results
            result.success = towerTestResult.success;
            result.error = towerTestResult.error;
            result.positioning = towerTestResult.positioning;
            result.rotationPositionSensor = towerTestResult.rotationPositionSensor;
            result.slowSpeed = towerTestResult.slowSpeed;

            // A beaker counts as detected exactly when the tower test reported no error.
            result.beakerDetection = !result.error.isSet();

            try
            {
                // Requests the absolute position and waits up to rackTestPos for a reply that
                // carries the same motor id.
                device.getAbsPosition(motors.towerA);
                DeviceAdapter.ModernTimesMessage msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, rackTestPos);
                uint[] param = new uint[]{ motors.towerA, IGNORE_PARAM };
                // A fatal error from the receiver thread is reported as fatal. Any other mismatch
                // or missing reply is reported as a timeout on GetAbsPosition. Both cases mark the
                // test as failed.
                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, param))
                {
                    // check if we received fatal error message
                    if (receiverThread.isFatalError())
                    {
                        result.success = false;
                        result.error.setFatalError(receiverThread.getFatalError());
                        result.downPos = -1;
                        return result;
                    }

                    result.success = false;
                    result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition);
                    result.downPos = -1;
                    return result;
                }

                // The position is taken from the values the adapter keeps from received replies,
                // and only after the reply has been confirmed.
                result.downPos = device.getReceivedAbsPosition(2);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // An adapter exception marks the test failed and sets downPos to -1, even if the
                // tower test itself succeeded.
                result.error.handleException(e.Message);
                result.success = false;
                result.downPos = -1;
                e.finalize();
            }

            return result;
        }

        public DrabeBexRackDriveResults finalInspectionRackDriveTest()
        {
            // Start RackDrive Test with Rack
            DrabeBexRackDriveResults testResult = runRackDriveTestWithRack();

            // Returns the rack drive test result without changing it.
            return testResult;
        }

        // Check if Basic Testing Equipment is available on Device (Laser, TowerB, Testbox, and Optionboard)
        public DrabeBexError checkForTestEquipment()
        {
            // Checks in a fixed order: the LK1, LK2 and testbox channels, then both option board
            // slots, then tower B, then the laser channel. The first missing item returns
            // NotPresent with that item's name, and later items are not checked. A missing LK1,
            // LK2 or testbox channel is reported under the single name "Testbox". If nothing is
            // missing, err comes back unset.
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // Check if LK1,LK2 and Testbox is present
                if ( device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelLK1) == 0 || device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelLK2) == 0 || device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelTestbox) == 0)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Testbox", "");
                    return err;
                }

                // Check for Optionboards
                DeviceAdapter.ModernTimesOptions optionInfo = new DeviceAdapter.ModernTimesOptions();
                // getOptions fills the object passed in. A slot field of zero is treated as an
                // empty slot.
                device.getOptions(optionInfo);
                // Check if both Optionboards are connected --> Slot0 and Slot1
                if (optionInfo.m_boardInSlot0 == 0 || optionInfo.m_boardInSlot1 == 0)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Optionen Boards", "");
                    return err;
                }

                // Check if Tower B is present
                if (!device.getTowerType((uint)EDrabeBexTower.eDrabeBexTower_TowerB).m_bTowerAvailable)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Turm B", "");
                    return err;
                }

                // Check if Laser is present
                if (device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelLaser) == 0)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Laser", "");
                    return err;
                }


            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }

        public Boolean checkAndMoveTowerDown()
        {
            // Same as the tower overload, using tower A.
            return checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA);
        }

        public Boolean checkAndMoveTowerDown(EDrabeBexTower tower)
        {
            // Moves the lift of the given tower to the lowest position for the device family. It
            // waits up to rackTestPos for the acknowledgement, then up to 30000 ms for the
            // position-reached reply. It returns false on any failed wait or adapter exception
            // without giving any error detail. It returns true only when both replies match the
            // tower and position.
            try
            {
                // Determine lowest position for drive (vial/ sample) based on Device Family
                EDrabeBexDeviceFamily deviceFamily = detectDeviceFamily();
                EModernTimes_LiftPositionId lowestPos;
                // The KF family uses the KF vial position and the PX family the PX vial position.
                // Any other family, including one that is not recognised, uses the sample
                // position.
                switch (deviceFamily)
                {
                    case EDrabeBexDeviceFamily.KF:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial;
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                        break;
                    default:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample;
                        break;
                }

                // The third argument is 0 because the target is given as a named position.
                device.moveLiftToPosition((uint)tower, (uint)lowestPos, 0);
                DeviceAdapter.ModernTimesMessage msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos);
                uint[] param = new uint[] { (uint)tower, (uint)lowestPos, IGNORE_PARAM };
                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, param))
                {
                    receiverThread.isFatalError();
                    return false;
                }

                // result message can take longer
                msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, 30000);
                // The position-reached reply must echo the same tower and position; its third
                // parameter is ignored.
                param = new uint[] { (uint)tower, (uint)lowestPos, IGNORE_PARAM };
                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, param))
                {
                    receiverThread.isFatalError();
                    return false;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }

            return true;
        }


        public Boolean checkAndMoveTowerDown(ref DrabeBexError err)
        {
            // Same as the tower overload, using tower A, and reporting failures through err.
            return checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA, ref err);
        }

        private Boolean checkAndMoveTowerDown(EDrabeBexTower tower, ref DrabeBexError err)
        {
            // Chooses the position the same way, but leaves the move and the 30000 ms wait to
            // moveTowerToRelPositionAndCheck, which fills err. An adapter exception returns false
            // and leaves err untouched.
            try
            {
                // Determine lowest position for drive (vial/ sample) based on Device Family
                EDrabeBexDeviceFamily deviceFamily = detectDeviceFamily();
                EModernTimes_LiftPositionId lowestPos;
                switch (deviceFamily)
                {
                    case EDrabeBexDeviceFamily.KF:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionKF_Vial;
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial;
                        break;
                    default:
                        lowestPos = EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample;
                        break;
                }
                return moveTowerToRelPositionAndCheck(tower, lowestPos, 30000, ref err, false);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }
        }

        public DrabeBexError finalInspectionDummyTowerTest()
        {
            // Moves the tower B lift to the sample position, expects the rotation position sensor
            // to read 0 and LK2 to read 1, and then resets the mechanics. A fatal error resets the
            // mechanics and returns at once. A timeout is recorded but the sequence continues. The
            // method fails with NotPresent when tower B is not available.
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                // Check if TowerB is available
                if (!device.getTowerType((uint)EDrabeBexTower.eDrabeBexTower_TowerB).m_bTowerAvailable)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Tower", "");
                    return err;
                }

                // Go to sample Position on track
                clearBuffer();    // Clear the message buffer
                // The buffer is cleared just before the command so that the following wait can
                // only match the reply to this move.
                device.moveLiftToPosition((uint)EDrabeBexTower.eDrabeBexTower_TowerB, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample, 0);
                DeviceAdapter.ModernTimesMessage msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos);
                uint[] param = new uint[] { (uint)EDrabeBexTower.eDrabeBexTower_TowerB, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample, IGNORE_PARAM };

                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, param))
                {
                    if (receiverThread.isFatalError())
                    {
                        err.setFatalError(receiverThread.getFatalError());
                        resetMechanics();
                        return err;
                    }

                    // A timeout is recorded here and the sequence still goes on to wait for the
                    // position-reached reply.
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition);
                }

                // result message can take longer
                msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, 10000);
                // The position-reached reply is given up to 10000 ms.
                param = new uint[] { (uint)EDrabeBexTower.eDrabeBexTower_TowerB, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionSample, IGNORE_PARAM };
                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, param))
                {
                    if (receiverThread.isFatalError())
                    {
                        err.setFatalError(receiverThread.getFatalError());
                        resetMechanics();
                        return err;
                    }

                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached);
                }

                // Check rotation position sensor
                if ((device.getSensorValueTest((uint)EModernTimes_Channel.eModernTimes_ChannelRotationPosSensor) != 0) || (device.getSensorValueTest((uint)EModernTimes_Channel.eModernTimes_ChannelLK2) != 1))
                {
                    // Any reading other than rotation sensor 0 together with LK2 1 is recorded as
                    // a sensor error.
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, "Rotation Position Sensor", "");
                }

                // The result of the reset replaces err only when no earlier error was recorded.
                DrabeBexError resetErr = resetMechanics();
                if (!err.isSet())
                {
                    err = resetErr;
                }

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }


        public DrabeBexError moveLiftDmm(EDrabeBexTower tower, uint dmm)
        {
            // Uses the standard speed with changeSpeed false, so the lift's maximum speed is never
            // changed by this overload.
            return moveLiftDmm(tower, (int)dmm, EModernTimes_LiftSpeed.eModernTimes_LiftSpeedStandard, false);
        }

        public DrabeBexError moveLiftDmm(EDrabeBexTower tower, int dmm, EModernTimes_LiftSpeed speed, bool changeSpeed = true)
        {
            // Moves a lift to an absolute target given in dmm, optionally under a temporary
            // maximum speed. The tower must be 0 or 1 and the target must be between 0 and 2430.
            // Each reply is confirmed before the next step, and the first failure returns its
            // error.
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            // The unsigned comparison accepts only the enum values 0 and 1.
            if ((uint)tower > 1)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Tower", tower.ToString());
                return err;
            }

            // Check if dmm Position is in range!
            if ((dmm < 0) || (dmm > 2430))
            {
                // Example: a target of 2500 is rejected with the text "2500 (0 ... 2430)".
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Target Position", dmm.ToString() + " (0 ... 2430)");
                return err;
            }

            try
            {                
                // This initial object is replaced by waitForMessage whenever changeSpeed is set.
                DeviceAdapter.ModernTimesMessage msg = new DeviceAdapter.ModernTimesMessage();
                uint[] param;

                if (changeSpeed)
                {
                    // set Max Speed
                    device.setMaxLiftSpeed((uint)tower, (uint)speed);
                    msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed, rackTestPos);

                    param = new uint[] { (uint)tower, (uint)speed};
                    // The acknowledgement must echo both the tower and the requested speed.
                    if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed, param))
                    {
                        if (receiverThread.isFatalError())
                        {
                            err.setFatalError(receiverThread.getFatalError());
                            return err;
                        }

                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed);
                        return err;
                    }
                }

                // Go to DMM Position
                device.moveLiftToPosition((uint)tower, (uint)0, (uint)dmm);
                // Position id 0 is sent with dmm as the third parameter, and the acknowledgement
                // must echo all three values.
                param = new uint[] { (uint)tower, (uint)0, (uint)dmm };
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos, param, ref err)) {
                    return err;
                }

                // Result Message can take longer (high precision performed)
                param = new uint[] { (uint)tower, (uint)0, IGNORE_PARAM };
                // The position-reached reply may take up to 30000 ms and is matched on tower and
                // position id only.
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, 30000, param, ref err)) {
                    return err;
                }

                if (changeSpeed) {
                    // set Max Speed back to Rack Speed
                    device.setMaxLiftSpeed((uint)tower, (uint)0);
                    msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed, rackTestPos);
                    // The acknowledgement for restoring the speed must echo speed 0.
                    param = new uint[] { (uint)tower, (uint)0 };
                    if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed, param))
                    {
                        if (receiverThread.isFatalError())
                        {
                            err.setFatalError(receiverThread.getFatalError());
                            return err;
                        }

                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed);
                        return err;
                    }
                }

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }

        // End Point Tests

        public Int32 getAbsPosition(uint motorId)
        {
            // Returns the motor's absolute position. It returns -999999 when not connected, when
            // the id is above 4, when the reply is missing or does not match, or on an adapter
            // exception. Ids 0 to 4 are accepted.
            if (!connectionstate.connected)
            {
                return -999999;
            }

            if( motorId < 0 || motorId > 4) {
                return -999999;
            }

            try
            {
                device.getAbsPosition(motorId);
                DeviceAdapter.ModernTimesMessage msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, rackTestPos);
                uint[] param = new uint[] { motorId, IGNORE_PARAM };
                if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, param))
                {
                    return -999999;
                }

                // Read from the positions the adapter keeps from received replies, using the same
                // motor id.
                return device.getReceivedAbsPosition(motorId);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                return -999999;
            }
        }

        /// <summary>
        /// Get current Sensor State
        /// In case of Error it will return Invalid!
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public Int32 getSensorValue( EModernTimes_SensorStateTest sensor )
        {
            // Returns the value read from the device directly, without waiting for a reply
            // message. It returns -999999 when not connected or on an adapter exception.
            if (!connectionstate.connected)
            {
                return -999999;
            }

            Int32 ret = -999999;

            try
            {
                ret = device.getSensorValueTest((uint)sensor);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return -999999;
            }

            // The 100 ms pause followed by clearBuffer leaves no reply to this command in the
            // buffer for a later waitForMessage. The other test commands below follow the same
            // pattern.
            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return ret;
        }

        /// <summary>
        /// Sets virtual Sensor Value in underlaying device software
        /// To check sensor values and check logic if needed!
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Boolean setSensorValue(EModernTimes_SensorStateTest sensor, int value)
        {
            // Returns false only when not connected or on an adapter exception. true means the
            // value was sent, not that the device confirmed it.
            if (!connectionstate.connected)
            {
                return false;
            }

            try
            {
                device.setSensorValueTest((uint)sensor, value);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return true;
        }

        /// <summary>
        /// Send motor test Commands (one param)
        /// </summary>
        /// <param name="motorId"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public Boolean sendMotorCommand(uint motorId, EModernTimes_MotorTestCommands cmd, uint param1)
        {
            // Only motor ids 0 to 4 are sent. true means the command was sent, without any reply
            // check.
            if (!connectionstate.connected)
            {
                return false;
            }

            if (motorId >= 5)
            {
                return false;
            }

            try
            {
                device.sendMotorTestCommand(motorId, (uint)cmd, param1);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return true;
        }


        /// <summary>
        /// Send motor test Commands (two params)
        /// </summary>
        /// <param name="motorId"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public Boolean sendMotorCommand(uint motorId, EModernTimes_MotorTestCommands cmd, uint param1, uint param2)
        {
            // Same checks as the one-parameter overload; param2 is passed on unchanged.
            if (!connectionstate.connected)
            {
                return false;
            }

            if (motorId >= 5)
            {
                return false;
            }

            try
            {
                device.sendMotorTestCommand(motorId, (uint)cmd, param1, param2);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return true;
        }


        /// <summary>
        /// Change/switchmode a designated LED Channel
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Boolean setLedChannelTest(EModernTimes_Channel channel, Boolean state)
        {
            // Sends the channel state without waiting for a reply. true means only that the send
            // did not throw.
            if (!connectionstate.connected)
            {
                return false;
            }

            try
            {
                device.setChannelState((uint)channel, state);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return true;
        }

        /// <summary>
        /// Sets tower type & orientation configuration to device
        /// </summary>
        /// <param name="tower">tower id</param>
        /// <param name="type">tower type</param>
        /// <returns>success</returns>
        public Boolean setTowerType(EDrabeBexTower tower, DrabeBexTowerType type)
        {
            // Only towers A and B are accepted. The method waits up to 5000 ms for a SetTowerType
            // reply that echoes tower, type and orientation. Error details go into a local object
            // that is discarded, so the caller receives only the boolean result.
            if (!connectionstate.connected)
            {
                return false;
            }

            if ((tower != EDrabeBexTower.eDrabeBexTower_TowerA) && (tower != EDrabeBexTower.eDrabeBexTower_TowerB))
            {
                return false;
            }

            try
            {
                DeviceAdapter.ModernTimesTowerTypeInfo towerTypeInfo = new DeviceAdapter.ModernTimesTowerTypeInfo();

                DrabeBexError towerTypeSetResult = new DrabeBexError();

                towerTypeInfo.m_towerType = (int) type.towerType;
                towerTypeInfo.m_towerOrientation = (int) type.towerOrientation;
                
                device.setTowerType((uint) tower, towerTypeInfo);
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, 5000, new uint[] { (uint) tower, (uint) towerTypeInfo.m_towerType, (uint) towerTypeInfo.m_towerOrientation }, ref towerTypeSetResult)) {
                    // Both the failure and the success path pause rackTestPos milliseconds and
                    // clear the buffer before returning.
                    System.Threading.Thread.Sleep(rackTestPos);
                    clearBuffer();
                    return false;
                }
                
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(rackTestPos);
            clearBuffer();

            return true;
        }

        /// <summary>
        /// Sets tower type & orientation configuration to device
        /// </summary>
        /// <param name="tower">tower id</param>
        /// <param name="type">tower type</param>
        /// <returns>success</returns>
        public Boolean setTowerType(EDrabeBexTower tower, DrabeBexTowerType type, ref DrabeBexError error)
        {
            // Behaves like the other overload, except that a failed reply wait fills the caller's
            // error. No connection, an invalid tower or an adapter exception return false without
            // touching error.
            if (!connectionstate.connected)
            {
                return false;
            }

            if ((tower != EDrabeBexTower.eDrabeBexTower_TowerA) && (tower != EDrabeBexTower.eDrabeBexTower_TowerB))
            {
                return false;
            }

            try
            {
                DeviceAdapter.ModernTimesTowerTypeInfo towerTypeInfo = new DeviceAdapter.ModernTimesTowerTypeInfo();

                towerTypeInfo.m_towerType = (int)type.towerType;
                towerTypeInfo.m_towerOrientation = (int)type.towerOrientation;

                device.setTowerType((uint)tower, towerTypeInfo);
                if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, 5000, new uint[] { (uint)tower, (uint)towerTypeInfo.m_towerType, (uint)towerTypeInfo.m_towerOrientation }, ref error))
                {
                    System.Threading.Thread.Sleep(rackTestPos);
                    clearBuffer();
                    return false;
                }
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();
                return false;
            }

            System.Threading.Thread.Sleep(rackTestPos);
            clearBuffer();

            return true;
        }

        /// <summary>
        /// Gets current device tower type configuration
        /// </summary>
        /// <param name="tower">tower id</param>
        /// <returns>current configuration, in case of error result is empty!</returns>
        public DrabeBexTowerType getTowerType(EDrabeBexTower tower)
        {
            
            // These defaults (not available, Untypified, None) are returned when not connected or
            // on an adapter exception.
            DrabeBexTowerType ret = new DrabeBexTowerType();

            ret.towerAvailable = false;
            ret.towerType = EModernTimes_TowerType.Untypified;
            ret.towerOrientation = EModernTimes_TowerOrientation.None;

            if (!connectionstate.connected)
            {
                return ret;
            }

            try
            {

                DeviceAdapter.ModernTimesTowerTypeInfo towerTypeInfo = new DeviceAdapter.ModernTimesTowerTypeInfo();
                // The new object is replaced by the one the device returns.
                towerTypeInfo = device.getTowerType((uint)tower);

                ret.towerAvailable = towerTypeInfo.m_bTowerAvailable;
                ret.towerType = (EModernTimes_TowerType) towerTypeInfo.m_towerType;
                ret.towerOrientation = (EModernTimes_TowerOrientation) towerTypeInfo.m_towerOrientation;
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();

                ret.towerAvailable = false;
                ret.towerType = EModernTimes_TowerType.Untypified;
                ret.towerOrientation = EModernTimes_TowerOrientation.None;

                return ret;
            }

            // After a successful read the method pauses 100 ms and clears the buffer, like the
            // test commands.
            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return ret;
        }

        /// <summary>
        /// Get Current Rack Configuration / RackType & Information
        /// </summary>
        /// <returns></returns>
        public DrabeBexRackType getRackTypeAndInfo()
        {
            // The defaults set here are returned when not connected, when no rack is present, or
            // on an adapter exception.
            DrabeBexRackType ret = new DrabeBexRackType();

            ret.valid = EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
            ret.type = EModernTimes_RackType.eModernTimes_RackType_None;
            ret.rackDataStatus = EModernTimes_RackDataStatus.eModernTimesRackDataStatus_DataFailure;
            ret.uid = "0000000000000000";

            if (!connectionstate.connected)
            {
                return ret;
            }

            try
            {
                //   check if Rack is present first!
                if (device.getRackPresent() == 0)
                {
                    // An absent rack returns the defaults at once, without the pause or the buffer
                    // clear.
                    return ret;
                }

                DeviceAdapter.ModernTimesRackType rackType = device.getRackType();
                // Rack info is read for index 0 only.
                DeviceAdapter.ModernTimesRackInfo rackInfo = device.getRackInfo(0);

                // The result is built from both device answers, replacing the defaults.
                ret = new DrabeBexRackType(rackType, rackInfo);
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                clearBuffer();

                ret.valid = EModernTimes_RackValid.eModernTimesRackValid_RackWrong;
                ret.type = EModernTimes_RackType.eModernTimes_RackType_None;
                ret.rackDataStatus = EModernTimes_RackDataStatus.eModernTimesRackDataStatus_DataFailure;
                ret.uid = "0000000000000000";

                return ret;
            }

            System.Threading.Thread.Sleep(100);
            clearBuffer();

            return ret;
        }

        /// <summary>
        /// Read RFID data via direct communication
        /// </summary>
        /// <param name="reader">hardware communication channel</param>
        /// <param name="address">read address</param>
        /// <param name="length">read length</param>
        /// <returns></returns>
        public List<Byte> readRfidDirect(UInt32 reader, UInt32 address, UInt32 length)
        {
            // Returns the bytes the adapter reads. When not connected or on an adapter exception,
            // callers get a one-element list holding 0xFF.
            List<Byte> ret = new List<byte>();

            if (!connectionstate.connected)
            {
                ret.Add(0xFF);
                return ret;
            }

            try
            {
                ret = device.readRfidDirect(reader, address, length);
                
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                ret.Clear();
                ret.Add(0xFF);
                
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Read RFID inventory (UID)
        /// </summary>
        /// <param name="reader">hardware communication channel</param>
        /// <returns></returns>
        public String readRfidInventory(UInt32 reader)
        {
            // Returns the inventory string from the device. On an adapter exception, error code
            // 0x119 from handleException maps to the fixed string "KF00000000000000", and any
            // other code maps to the default string.
            String ret = "0000000000000000";            //empty UID

            if (!connectionstate.connected)
            {
                return ret;
            }

            try
            {

                ret = device.getRfidInventoryDirect(reader);
               
            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                DrabeBexError err = new DrabeBexError();
                err.handleException(e.Message);
                e.finalize();

                if (err.errorCode == 0x119)
                {
                    ret = "KF00000000000000";
                }
                else
                {
                    ret = "0000000000000000";
                }

                return ret;
            }

            return ret;
        }

        public Int32 readRfidRssi()
        {
            // -1 is returned when not connected or on an adapter exception.
            Int32 ret = -1;

            if (!connectionstate.connected)
            {
                return ret;
            }

            try
            {
                // Keeping only the low three bits limits the result to 0 to 7. Example: a raw
                // value of 45 (binary 101101) gives 5.
                ret = device.getRfidRSSI() & 0x07;

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                e.finalize();
                ret = -1;
              
                return ret;
            }

            return ret;
        }

        public DrabeBexError programMagneticStirrerOneWire(EDrabeBexStirrer stirrer) {
            // Programs the one-wire type of a stirrer's channel as a magnetic stirrer and then
            // reads the type back. It switches the one-wire bypass on, writes the type to
            // m_originChannel, waits 2 s, resets the mechanics, waits 2 s, refreshes the data and
            // switches the bypass off. There is no connection check or try block here, so adapter
            // exceptions pass to the caller. A read-back type that differs is reported as
            // DataMismatch.
            DrabeBexError err = new DrabeBexError();
            EModernTimes_Channel channel = stirrerToChannel(stirrer);

            // get current channel type
            refreshOneWireData(channel);
            // When no origin configuration is found, the method returns NotPresent before the
            // bypass is switched on.
            if (!getOriginOneWireConfig(channel)) {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "One Wire", channel.ToString());
                return err;
            }

            // refresh current OneWire type
            refreshOneWireData(channel);

            // set 1wire bypass
            device.setSensorValueTest((uint)EModernTimes_SensorStateTest.eModernTimes_SensorStateOneWireBypass, (int)EModernTimesOneWireBypass.eModernTimesOneWireBypassOn);

            // Program the Magnetic Stirrer
            device.setChannelOneWireType((uint)m_originChannel, (uint)EModernTimes_ChannelType.eModernTimes_ChannelTypeMagneticStirrer, (uint) EModernTimes_OneWireMagneticStirrerDataIDs.eModernTimes_OneWireMagneticStirrerCaseContainer);
            // The two 2000 ms pauses make the programming take at least 4 s.
            System.Threading.Thread.Sleep(2000);

            // Stop motor
            resetMechanics();
            System.Threading.Thread.Sleep(2000);

            // Reset channel to default state
            refreshOneWireData(channel);

            // The bypass is switched off before the read-back, so the check sees the channel in
            // its normal state.
            device.setSensorValueTest((uint)EModernTimes_SensorStateTest.eModernTimes_SensorStateOneWireBypass, (int)EModernTimesOneWireBypass.eModernTimesOneWireBypassOff);

            // check if channel type has changed
            EModernTimes_ChannelType currentType = (EModernTimes_ChannelType) device.getChannelOneWireType((uint)channel);
            // The read-back uses channel, not m_originChannel.
            if (EModernTimes_ChannelType.eModernTimes_ChannelTypeMagneticStirrer != currentType)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data", currentType.ToString());
            }

            return err;

        }

        public FinalInspectionMagneticStirrerResults programAndRunMagneticStirrerTest(EDrabeBexStirrer stirrer) {
            // Programs the stirrer, runs it at speed 100 and then 50, switches it off, and reads
            // the stirrer's ADC channel after each step. The readings default to 0 and chType
            // defaults to None. Not being connected, or a stirrer value outside the open range
            // between None and MAX, returns before anything is sent.
            FinalInspectionMagneticStirrerResults Result = new FinalInspectionMagneticStirrerResults();
            Result.error = new DrabeBexError();
            Result.magStirrer0 = Result.magStirrer50 = Result.magStirrer100 = 0;
            Result.chType = EModernTimes_ChannelType.eModernTimes_ChannelTypeNone;

            if (!connectionstate.connected)
            {
                Result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return Result;
            }

            // Only values strictly between eDrabeBexStirrerNone and eDrabeBexStirrerLast are
            // valid.
            if ((stirrer <= EDrabeBexStirrer.eDrabeBexStirrer_None) || (stirrer >= EDrabeBexStirrer.eDrabeBexStirrer_MAX ) )
            {
                Result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Stirrer", stirrer.ToString());
                return Result;
            }

            try
            {
                EModernTimes_Channel channel = stirrerToChannel(stirrer);

                // Programm the Magnetic Stirrer
                Result.error = programMagneticStirrerOneWire(stirrer);

                // Activate Stirrer
                device.setChannelState((uint)channel, true);
                // The programming result replaces Result.error but does not stop the test. The
                // stirrer is switched on and measured even when programming reported an error.
                System.Threading.Thread.Sleep(500);

                // Check Stirrer at speed 100 --> time value 0 means infinite
                device.setChannelSpeed((uint)channel, 100, 0);
                // Each speed gets 6000 ms to settle before its reading. Together with the 500 ms
                // after switching on and the 2000 ms after stopping, the run takes about 14.5 s on
                // top of the programming.
                System.Threading.Thread.Sleep(6000);
                Result.magStirrer100 = device.getSensorValueTest((uint) getAdcChannel(stirrer));

                device.setChannelSpeed((uint)channel, 50, 0);
                System.Threading.Thread.Sleep(6000);
                // Second reading at speed 50 after the same settling time.
                Result.magStirrer50 = device.getSensorValueTest((uint)getAdcChannel(stirrer));

                // Stop Magnetic Stirrer
                device.setChannelState((uint)channel, false);
                System.Threading.Thread.Sleep(2000);
                // The last reading is taken 2000 ms after the stirrer is switched off, as the
                // stopped value.
                Result.magStirrer0 = device.getSensorValueTest((uint)getAdcChannel(stirrer));

            }
            catch (DeviceAdapter.CDeviceAdapterException e)
            {
                // An adapter exception is added to Result.error, and readings already taken stay
                // in the result.
                Result.error.handleException(e.Message);
                e.finalize();
            }

            return Result;
        }

    }
}
