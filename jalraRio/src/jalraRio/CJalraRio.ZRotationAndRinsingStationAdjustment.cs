/*
 * Runs the Z adjustment, rotation adjustment, PX vial detection and rinsing station adjustments on
 * a connected device, each as a start step and a save step. The start step homes the mechanics and
 * records a reference position, in instance fields or in the pxRaRes and rsaRes result objects.
 * Later jog and save calls turn the current motor position into an offset against that reference,
 * check it against TOL limits, and write it with saveMotorAdjustment. Reset methods write fixed
 * adjustment values instead. Nearly every public method first checks connectionstate. Device
 * adapter exceptions are caught and put into the returned error with handleException, then
 * finalized.
 */
using System;
using System.Linq;
using DeviceAdapter;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Tower A is checked and saved before tower B is checked, so a tower B value over the
        /// limit returns an error after tower A's value has already been written. Without
        /// manualAdj, the values must come from a run in which all four zAdjustmentBeakersDone
        /// flags were set; the loop ANDs them, so one false entry blocks the save.
        /// </summary>
        private DrabeBexError saveZAdjustment(bool manualAdj, bool bLars)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            // The limit comes from the LARS or the standard tolerance entry, looked up for the
            // device family derived from the current rack.
            EDrabeBexTOL_TypeSpecific tos = (bLars == true)? EDrabeBexTOL_TypeSpecific.maxTowerAdjustmentLARS : EDrabeBexTOL_TypeSpecific.maxTowerAdjustment;

            int maxAdjValue = getTypeSpecificTOL(tos, getDeviceFamilyFromRackType(this.rack));
            bool allBeakersDone = true;
            for (int i = 0; i < 4; i++)
            {
                allBeakersDone = allBeakersDone && zAdjustmentBeakersDone[i];
            }
            // A manual save skips the completeness check because the values come from
            // manualCalValueZ1/Z2, not from the beaker runs.
            if (manualAdj == false && allBeakersDone == false)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotExecuted, "Adjustment not executed completely. Restart Adjustment.", "Missing Adjustment Values from one or more beakers");
                return error;
            }
            if (manualAdj == true)
            {
                this.calValueZ1 = manualCalValueZ1;
                this.calValueZ2 = manualCalValueZ2;
            }
            // Only the magnitude is compared, so the limit is symmetric; with a limit of 40, both
            // -41 and 41 fail, and the message reports 41.
            if (Math.Abs(this.calValueZ1) > maxAdjValue)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Tower A", Math.Abs(this.calValueZ1).ToString() + " (Limit: " + maxAdjValue.ToString() + ")");
                return error;
            }
            // For PX devices, the automatic run also goes through checkZAdjOutlier for tower A,
            // and any error it sets stops the save before anything is written.
            if (isPXTypeDetected() && manualAdj == false)
            {
                // check outlier + set only towerA
                error = checkZAdjOutlier(EDrabeBexTower.eDrabeBexTower_TowerA, bLars);
                if (error.isSet())
                {
                    return error;
                }
            }
            try
            {
                error = saveMotorAdjustment(motors.towerA, this.calValueZ1);
                if (error.isSet())
                {
                    return error;
                }
                // Tower B is only checked and written when towerB_available is set; otherwise
                // calValueZ2 is ignored.
                if (this.towerB_available)
                {
                    if (Math.Abs(this.calValueZ2) > maxAdjValue)
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Tower B", Math.Abs(this.calValueZ2).ToString() + " (Limit: " + maxAdjValue.ToString() + ")");
                        return error;
                    }
                    error = saveMotorAdjustment(motors.towerB, this.calValueZ2);
                    if (error.isSet())
                    {
                        return error;
                    }
                }
                // resetMechanics runs only after every needed save succeeded. Its returned error
                // is not assigned, so the method still returns the error from the last save.
                this.resetMechanics();
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// LARS entry point that uses the beaker height read from the rack info. Every path ends in
        /// startZAdjustmentWorkflow with bLars set.
        /// </summary>
        public DrabeBexZAutoAdjustmentResults startZAdjustmentWorkflowFromLARS()
        {
            return startZAdjustmentWorkflowFromLARS(this.getBeakerHeightInMM());
        }

        public DrabeBexZAutoAdjustmentResults startZAdjustmentWorkflowFromLARS(uint beakerHeight)
        {
            return this.startZAdjustmentWorkflow(beakerHeight, true);
        }

        /// <summary>
        /// Reads the beaker height from the device; when disconnected or on a read failure, that
        /// height is 0.
        /// </summary>
        public DrabeBexZAutoAdjustmentResults startZAdjustmentWorkflow(bool bLars)
        {
            return this.startZAdjustmentWorkflow(this.getBeakerHeightInMM(), bLars);
        }

        /// <summary>
        /// Runs the whole automatic Z adjustment: startZAdjustment, one zAdjustmentMoveToBeaker
        /// call per beaker position 0..3, then the save. Any failing step calls
        /// cancelZAdjustmentFromLARS, and the partial results are returned.
        /// </summary>
        public DrabeBexZAutoAdjustmentResults startZAdjustmentWorkflow(uint beakerHeight, bool bLars)
        {
            DrabeBexZAutoAdjustmentResults results = new DrabeBexZAutoAdjustmentResults();

            results.error = this.startZAdjustment(beakerHeight, bLars);
            if (results.error.isSet())
            {
                return results;
            }

            for (uint beakerPosition = 0; beakerPosition < 4; beakerPosition++)
            {
                // The per-beaker values are copied before the error check, so a caller still sees
                // the positions and calibration values gathered up to and including the failing
                // beaker.
                results.error = this.zAdjustmentMoveToBeaker(beakerPosition, bLars);
                results.calValuesTowerA[beakerPosition] = this.calValuesTowerA[beakerPosition];
                results.calValuesTowerB[beakerPosition] = this.calValuesTowerB[beakerPosition];
                results.absPositionsTowerA[beakerPosition] = this.absPositionsTowerA[beakerPosition];
                results.absPositionsTowerB[beakerPosition] = this.absPositionsTowerB[beakerPosition];
                results.beakerDetection = this.beakerDetection;
                results.defaultSamplePos = this.defaultSamplePos;

                if (results.error.isSet())
                {
                    this.cancelZAdjustmentFromLARS(bLars);
                    return results;
                }
            }
            // Saving runs only after all four beaker moves succeeded. calValueZ1/Z2 are copied
            // whether the save succeeded or not, and success is set only when no error came back.
            results.error = saveZAdjustment(bLars);
            results.calValueZ1 = this.calValueZ1;
            results.calValueZ2 = this.calValueZ2;
            if (results.error.isSet() == false)
            {
                results.success = true;
            }
            else
            {
                this.cancelZAdjustmentFromLARS(bLars);
            }
            return results;
        }

        /// <summary>
        /// Returns -999999 instead of throwing when the device adapter call fails, so callers
        /// always get an int.
        /// </summary>
        public int getMotorAdjustmentValue(uint motorId)
        {
            int value = 0;
            try
            {
                value = device.getMotorAdjustment(motorId);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                value = -999999;
            }
            return value;
        }

        /// <summary>
        /// Returns 0 both when disconnected and when the rack info read throws. The stored height
        /// is integer-divided by 10, so for example 755 becomes 75 and the remainder is dropped.
        /// </summary>
        public UInt32 getBeakerHeightInMM()
        {
            if (!connectionstate.connected)
            {
                return 0;
            }
            try
            {
                return device.getRackInfo(0).m_beakerHeight / 10;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return 0;
            }
        }

        /// <summary>
        /// Reads test sensor 273 as an int and returns INVALID_VALUE_INT if the read throws.
        /// </summary>
        private int getLiftSteps_PXVial()
        {
            try
            {
                return (int)device.getSensorValueTest(273);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        /// <summary>
        /// Prepares the rotation adjustment for KF devices only. It homes the mechanics, keeps the
        /// current adjustment of motor 200 in rotationOldAdjustValue, and keeps tower A's position
        /// after homing in rotationHomePosition. rotationAdjustmentStep and
        /// saveRotationAdjustmentFromLARS compute their values from these fields.
        /// </summary>
        public DrabeBexError startRotationAdjustmentFromLARS()
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            try
            {
                EDrabeBexDeviceFamily df = this.detectDeviceFamily();
                UInt32 rotateAdjMotorId = 200; // rotationAdj motor
                // Only the KF case continues. GT, PX and any other family return a wrong-type
                // error before anything moves.
                switch(df)
                {
                    case EDrabeBexDeviceFamily.KF:
                        rotateAdjMotorId = 200;
                        break;
                    case EDrabeBexDeviceFamily.GT:
                    case EDrabeBexDeviceFamily.PX:
                    default:
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_FunctionBoard_Generic);
                        return error;
                }

                error = this.resetMechanics();
                if (error.isSet())
                {
                    return error;
                }
                // get old rotationAdj value
                this.rotationOldAdjustValue = this.getMotorAdjustment(rotateAdjMotorId);

                // A rack failing checkRack returns a new error naming the detected rack type.
                // rotationOldAdjustValue is already updated at this point, but the home position
                // is not.
                if (this.checkRack() == false)
                {
                    DrabeBexError ifail = new DrabeBexError();
                    ifail.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detected: " + this.rackType.ToString());
                    return ifail;
                }
                // get old absolute position
                this.rotationHomePosition = this.getAbsPosition(motors.towerA);
                // Example: home at 1000 steps with a stored adjustment of 20 gives a default
                // position of 980 steps. The PX branch of saveRotationAdjustmentFromLARS subtracts
                // this value, and isRotationAdjInitialized checks it against INVALID_VALUE_INT.
                this.rotationDefaultPositionSteps = this.rotationHomePosition - this.rotationOldAdjustValue;
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// Jogs tower A by 3 steps on a KF device and reports the resulting adjustment value. It
        /// relies on the home position and old adjustment stored by
        /// startRotationAdjustmentFromLARS.
        /// </summary>
        public FinalInspectionMotorAdjustmentResults rotationAdjustmentStep(bool up)
        {
            var results = new FinalInspectionMotorAdjustmentResults();
            results.error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                results.pos = 0;
                return results;
            }
            try
            {
                EDrabeBexDeviceFamily df = this.detectDeviceFamily();
                if (df != EDrabeBexDeviceFamily.KF)
                {
                    results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectKFFunctionBoard);
                    results.pos = 0;
                    return results;
                }
                // rotationAdj move rotation
                int newPosition = this.getAbsPosition(motors.towerA);
                if (df == EDrabeBexDeviceFamily.KF)
                {
                    // "Up" lowers the step position and "down" raises it.
                    if (up == true)
                    {
                        newPosition -= 3;
                    }
                    else
                    {
                        newPosition += 3;
                    }
                    Int32 shortTimeout = 0;
                    // If the move fails, a fatal error reported by the receiver thread is returned
                    // at once with pos 0. Any other failure is recorded as a motor test command
                    // timeout, but pos is still computed from wherever the motor stopped.
                    if (this.gotoTestPosition(motors.towerA, newPosition, true, true, ref shortTimeout).isSet())
                    {
                        // was last msg fatalError
                        if (this.receiverThread.isFatalError() == true)
                        {
                            results.error.setFatalError(this.receiverThread.getFatalError());
                            results.pos = 0;
                            return results;
                        }
                        results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand);
                    }
                    // Example: home 1000 and old adjustment 20; one up step moves tower A to 997,
                    // so pos = 997 - 1000 + 20 = 17.
                    results.pos = this.getAbsPosition(motors.towerA) - rotationHomePosition + rotationOldAdjustValue;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                results.error.handleException(ex.Message);
                results.pos = 0;
                ex.finalize();
                return results;
            }
            return results;
        }

        /// <summary>
        /// Saves the rotation adjustment for KF or PX devices, writing it to the RotationKF_TowerA
        /// motor in both cases. The value is derived from tower A's current position and the
        /// reference values from startRotationAdjustmentFromLARS.
        /// </summary>
        public DrabeBexError saveRotationAdjustmentFromLARS()
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                int newAdjValue = 0;
                EDrabeBexDeviceFamily df = this.detectDeviceFamily();
                if (df != EDrabeBexDeviceFamily.KF && df != EDrabeBexDeviceFamily.PX)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_FunctionBoard_Generic);
                    return error;
                }
                // KF uses the same formula as rotationAdjustmentStep, so the saved value equals
                // the last reported pos.
                if (df == EDrabeBexDeviceFamily.KF)
                {
                    // get new absolute position
                    newAdjValue = this.getAbsPosition(motors.towerA) - this.rotationHomePosition + this.rotationOldAdjustValue;
                }
                else if (df == EDrabeBexDeviceFamily.PX)
                {
                    // PX refuses to save while rotationDefaultPositionSteps is still at or below
                    // INVALID_VALUE_INT. Example: default 980 and current position 990 give a
                    // value of 10.
                    error = isRotationAdjInitialized();
                    if (error.isSet())
                    {
                        return error;
                    }
                    newAdjValue = this.getAbsPosition(motors.towerA) - this.rotationDefaultPositionSteps;
                }
                // set newAdjValue valid within limits
                error = checkLimitsRotationAdj(newAdjValue, df);
                if (error.isSet())
                {
                    return error;
                }
                // save value
                DrabeBexError iret = saveMotorAdjustment(motors.RotationKF_TowerA, newAdjValue);
                if (iret.isSet())
                {
                    return iret;
                }
                // Mechanics are reset only after a successful save, and that reset's error becomes
                // the result.
                error = this.resetMechanics();
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// Starts the PX rotation adjustment with a fresh pxRaRes, which later PX jog and save
        /// calls read. The reference is the DMM lift position after homing minus the stored
        /// PX_Z_RotatePosDMM adjustment.
        /// </summary>
        public DrabeBexError startRotationAdjustmentPX()
        {
            pxRaRes = new DrabeBexPXRotationAdjRes();
            if (!connectionstate.connected)
            {
                pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return pxRaRes.error;
            }
            try
            {
                pxRaRes.deviceFamily = this.detectDeviceFamily();
                if (pxRaRes.deviceFamily != EDrabeBexDeviceFamily.PX)
                {
                    pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return pxRaRes.error;
                }
                pxRaRes.error = this.resetMechanics();
                if (pxRaRes.error.isSet())
                {
                    return pxRaRes.error;
                }
                // Example: the lift reads 120 DMM after homing and the stored adjustment is 50, so
                // the default rotate position is 70 DMM. Saving an offset of 50 would later
                // reproduce the same lift position.
                pxRaRes.defaultRotatePosFromHomeDMM = (int)this.getLiftPosDMM(EDrabeBexTower.eDrabeBexTower_TowerA) - this.getMotorAdjustment(motors.PX_Z_RotatePosDMM);
            }
            catch (CDeviceAdapterException ex)
            {
                pxRaRes.error.handleException(ex.Message);
                ex.finalize();
            }
            return pxRaRes.error;
        }

        /// <summary>
        /// Jogs tower A by 6 steps on a PX device. pxRaRes must have been initialized by
        /// startRotationAdjustmentPX and must hold the PX family.
        /// </summary>
        public FinalInspectionMotorAdjustmentResults rotationAdjustmentStepPX(bool up)
        {
            var results = new FinalInspectionMotorAdjustmentResults();
            results.error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return results;
            }
            if (this.pxRaRes == null || this.pxRaRes.isAdjInitialized() == false)
            {
                results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_AdjPreReq_Initialize);
                return results;
            }
            if (this.pxRaRes.deviceFamily != EDrabeBexDeviceFamily.PX)
            {
                // not PX type detected
                results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                return results;
            }
            try
            {
                int newPosition = this.getAbsPosition(motors.towerA);
                if (up == true)
                {
                    newPosition -= 6;// rotationAdjustUp
                }
                else
                {
                    newPosition += 6; // rotationAdjustDown
                }
                int shortTimeout = 0;

                // Unlike the KF step, a failed move returns the gotoTestPosition error as is, with
                // pos and adjOffset set to 0.
                results.error = this.gotoTestPosition(motors.towerA, newPosition, false, true, ref shortTimeout);
                if (results.error.isSet())
                {
                    results.pos = 0;
                    results.adjOffset = 0;
                    return results;
                }

                // Example: a default of 70 DMM and a lift now at 73 DMM give adjOffset 3.
                results.pos = (int)this.getLiftPosDMM(EDrabeBexTower.eDrabeBexTower_TowerA); // return upper lift stepper position in DMM here
                results.adjOffset = results.pos - this.pxRaRes.defaultRotatePosFromHomeDMM;

                UInt32 sensorValue = (UInt32)this.getSensorValue(EModernTimes_SensorStateTest.RotationPositionTowerA);
                // The position values are still returned when the light barrier check fails; only
                // the error is added.
                if (sensorValue != 0)
                {
                    // this is an error; we expect to see the barrier interrupted here
                    results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                }
            }
            catch (CDeviceAdapterException ex)
            {
                results.error.handleException(ex.Message);
                results.pos = 0;
                results.adjOffset = 0;
                ex.finalize();
                return results;
            }
            return results;
        }

        /// <summary>
        /// The initialization check comes before the connection check. Without a started
        /// adjustment, pxRaRes is replaced by a new object that carries only the error.
        /// </summary>
        public DrabeBexPXRotationAdjRes saveRotationAdjPX()
        {
            if (this.pxRaRes == null || this.pxRaRes.isAdjInitialized() == false)
            {
                this.pxRaRes = new DrabeBexPXRotationAdjRes();
                this.pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_AdjPreReq_Initialize);
                return this.pxRaRes;
            }
            if (!connectionstate.connected)
            {
                this.pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return this.pxRaRes;
            }
            try
            {
                if (this.isPXTypeDetected() == false)
                {
                    this.pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return this.pxRaRes;
                }

                pxRaRes.rotateAbsPosFromHomeDMM = (int)this.getLiftPosDMM(EDrabeBexTower.eDrabeBexTower_TowerA);
                // The offset is measured in DMM, as in rotationAdjustmentStepPX. The raw step
                // position is kept as well for determinePXRotateOffsetSteps, which uses it after
                // the tower has moved away.
                pxRaRes.rotateOffsetFromHomeDMM = pxRaRes.rotateAbsPosFromHomeDMM - this.pxRaRes.defaultRotatePosFromHomeDMM;
                pxRaRes.rotateAbsPosFromHomeSteps = this.getAbsPosition(motors.towerA);

                // The order is fixed: DMM limits, then the light barrier reading, then saving the
                // DMM offset, then the step offset, and reset only when all of these passed. A
                // failure at any stage returns pxRaRes with that error and success false.
                pxRaRes.error = this.checkLimitsRotationAdj_PX(pxRaRes.rotateOffsetFromHomeDMM, true);
                if (pxRaRes.error.isSet())
                {
                    return pxRaRes;
                }
                UInt32 sensorValue = (UInt32)this.getSensorValue(EModernTimes_SensorStateTest.RotationPositionTowerA);
                if (sensorValue != 0)
                {
                    // this is an error; we expect to see the barrier interrupted here
                    pxRaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_LightBarrierNotInterrupted);
                    return pxRaRes;
                }
                pxRaRes.error = this.saveMotorAdjustment(motors.PX_Z_RotatePosDMM, pxRaRes.rotateOffsetFromHomeDMM);
                if (pxRaRes.error.isSet())
                {
                    return pxRaRes;
                }

                // The DMM offset is already written before the step offset is determined, so a
                // failure here leaves that DMM value stored.
                this.pxRaRes.error = this.determinePXRotateOffsetSteps();
                if (pxRaRes.error.isSet())
                {
                    return pxRaRes;
                }

                pxRaRes.error = resetMechanics();
                if (pxRaRes.error.isSet() == false)
                {
                    this.pxRaRes.success = true;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                pxRaRes.error.handleException(ex.Message);
                ex.finalize();
            }
            return pxRaRes;
        }

        /// <summary>
        /// Moves tower A to the vial detect position and then to the rotate position, so the rotate
        /// position already reflects the DMM offset just saved. The stored PX_Z_RotateOffsetSteps
        /// value is added back to get the default step position, which is then compared with the
        /// step position recorded at save time.
        /// </summary>
        private DrabeBexError determinePXRotateOffsetSteps()
        {
            DrabeBexError error = this.manOpTowerPos(EDrabeBexTowerPositionLARS.towerPos_PXVialDetect);
            if (error.isSet())
            {
                return error;
            }
            error = this.manOpTowerPos(EDrabeBexTowerPositionLARS.towerPos_Rotate);
            if (error.isSet())
            {
                return error;
            }
            // Example: tower A at 5000 steps with a stored step offset of 10 gives a default of
            // 5010. A recorded position of 4990 gives an offset of 20 and an offset absolute
            // position of 5030. Here the sign is default minus recorded, the opposite of the DMM
            // offset.
            this.pxRaRes.defaultRotatePosSteps = this.getAbsPosition(motors.towerA) + this.getMotorAdjustment(motors.PX_Z_RotateOffsetSteps);
            this.pxRaRes.rotateOffsetSteps = this.pxRaRes.defaultRotatePosSteps - pxRaRes.rotateAbsPosFromHomeSteps;
            this.pxRaRes.rotateOffsetAbsPosSteps = pxRaRes.defaultRotatePosSteps + pxRaRes.rotateOffsetSteps;
            // The step limits apply here. Only a value within them is written to
            // PX_Z_RotateOffsetSteps, and that save result is returned.
            this.pxRaRes.error = this.checkLimitsRotationAdj_PX(pxRaRes.rotateOffsetSteps, false);
            if (this.pxRaRes.error.isSet())
            {
                return this.pxRaRes.error;
            }
            this.pxRaRes.error = saveMotorAdjustment(motors.PX_Z_RotateOffsetSteps, this.pxRaRes.rotateOffsetSteps);
            return this.pxRaRes.error;
        }

        /// <summary>
        /// Checks the stored rotation adjustment by moving the hardware. On PX devices this is only
        /// an arm manual operation on tower A. On other devices the rack moves forward a few
        /// positions and then backward by the remaining reachable positions, and the mechanics are
        /// then reset.
        /// </summary>
        public DrabeBexError checkRotationAdjustment()
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            try
            {
                if (this.isPXTypeDetected())
                {
                    error = this.manOpArm(EDrabeBexTower.eDrabeBexTower_TowerA);
                    return error;
                }
                // The result of checkRack is ignored here; the call is kept for rackType and rack,
                // which the step counts below read.
                this.checkRack();

                UInt32 amountOfSteps = 3; // rotationAdjustMove for XL
                if (this.rackType == EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos)
                {
                    amountOfSteps = 2; // rotationAdjustMove for Compact
                }
                // Example: a compact rack with 6 reachable beakers moves 2 positions forward, then
                // 4 backward.
                UInt32 backwardSteps = (uint)this.rack.nrOfReachableBeakers - amountOfSteps;
                error = this.moveRackToPosition(amountOfSteps, EModernTimes_Direction.eModernTimes_ForwardDirect);
                if (error.isSet())
                {
                    return error;
                }
                error = this.moveRackToPosition(backwardSteps, EModernTimes_Direction.eModernTimes_BackwardDirect);
                if (error.isSet())
                {
                    return error;
                }
                error = this.resetMechanics();
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        public DrabeBexError resetRotationAdj()
        {
            return this.resetRotationAdj(true);
        }

        /// <summary>
        /// Writes the default rotation adjustment values for the detected family and, when
        /// resetMech is set, resets the mechanics afterwards.
        /// </summary>
        private DrabeBexError resetRotationAdj(bool resetMech)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            try
            {
                switch (this.detectDeviceFamily())
                {
                    case EDrabeBexDeviceFamily.KF:
                        error = this.saveMotorAdjustment(motors.RotationKF_TowerA, 0);
                        break;
                    case EDrabeBexDeviceFamily.PX:
                        // PX needs two values: 50 for the DMM rotate position, then 0 for the step
                        // offset. The second write happens only if the first succeeded.
                        error = this.saveMotorAdjustment(motors.PX_Z_RotatePosDMM, 50);
                        if (error.isSet() == false)
                        {
                            error = this.saveMotorAdjustment(motors.PX_Z_RotateOffsetSteps, 0);
                        }
                        break;
                    default:
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_FunctionBoard_Generic);
                        return error;
                }
                if (error.isSet())
                {
                    return error;
                }
                if (resetMech == true)
                {
                    error = this.resetMechanics();
                }
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// For non-PX families the limit is symmetric around 0, for example -30 ... 30 with a
        /// tolerance of 30. PX values go to the asymmetric PX check in step units.
        /// </summary>
        private DrabeBexError checkLimitsRotationAdj(int adjValue, EDrabeBexDeviceFamily deviceFamily)
        {
            DrabeBexError error = new DrabeBexError();
            int maxAdjValue = getTypeSpecificTOL(EDrabeBexTOL_TypeSpecific.maxRotationAdjustment, deviceFamily);
            if (deviceFamily == EDrabeBexDeviceFamily.PX)
            {
                error = checkLimitsRotationAdj_PX(adjValue);
            }
            else if (Math.Abs(adjValue) > maxAdjValue)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Rotation Adjustment", "Adjustment Value: " + adjValue.ToString() + " (Limit: -" + maxAdjValue.ToString() + " ... " + maxAdjValue.ToString() + ")");
            }
            return error;
        }

        /// <summary>
        /// Both bounds are inclusive. The DMM bounds replace the step bounds only when unitIsDMM is
        /// true.
        /// </summary>
        private DrabeBexError checkLimitsRotationAdj_PX(int adjValue, bool unitIsDMM = false)
        {
            DrabeBexError error = new DrabeBexError();
            int lowerLimit = TOL.minPXRotationAdjustment;
            int upperLimit = TOL.maxPXRotationAdjustment;
            if (unitIsDMM)
            {
                lowerLimit = TOL.minPXRotationAdjustmentDMM;
                upperLimit = TOL.maxPXRotationAdjustmentDMM;
            }
            if (adjValue > upperLimit || adjValue < lowerLimit)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Rotation Adjustment", "Adjustment Value: " + adjValue.ToString() + " (Limit: " + lowerLimit.ToString() + " ... " + upperLimit.ToString() + ")");
            }
            return error;
        }


        /// <summary>
        /// The adjustment counts as initialized once rotationDefaultPositionSteps is above
        /// INVALID_VALUE_INT.
        /// </summary>
        private DrabeBexError isRotationAdjInitialized()
        {
            DrabeBexError error = new DrabeBexError();
            if (this.rotationDefaultPositionSteps <= INVALID_VALUE_INT)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart, EDrabeBexErrorSource.eDrabeBexErrorSource_RotationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_AdjPreReq_Initialize);
            }
            return error;
        }

        /// <summary>
        /// Runs the PX vial detection adjustment without a jog phase. After positioning, the
        /// current lift position is saved at once, and the result from the save is returned.
        /// </summary>
        public DrabeBexPXVialDetectionAdjRes startPXVialDetectionAdj(uint rackPos = 2)
        {
            DrabeBexPXVialDetectionAdjRes res = new DrabeBexPXVialDetectionAdjRes();
            res.error = this.initPXVialDetectionAdj(rackPos);
            if (res.error.isSet())
            {
                return res;
            }
            return this.savePXVialDetectionAdj();
        }

        public DrabeBexError resetPXVialDetectionAdj()
        {
            return this.resetPXVialDetectionAdj(true);
        }

        /// <summary>
        /// Writes 215 to PX_Z_VialDetectPosDMM through resetPXAdj, which also enforces the PX type
        /// check.
        /// </summary>
        private DrabeBexError resetPXVialDetectionAdj(bool resetMech)
        {
            return this.resetPXAdj(motors.PX_Z_VialDetectPosDMM, 215, resetMech);
        }

        /// <summary>
        /// setup the measurement by moving a beaker below the tower and the arm to the vial detection position
        /// </summary>
        private DrabeBexError initPXVialDetectionAdj(uint rackPos)
        {
            // Only PX devices are accepted.
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            try
            {
                if (this.isPXTypeDetected() == false)
                {
                    // not PX type detected
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return error;
                }
                // Without a rack drive, rackPos is forced to 1 whatever the caller passed;
                // otherwise the default is 2.
                if (this.isRackDriveAvailable() == false)
                {
                    rackPos = 1;
                }
                error = this.resetMechanics(); // homing
                if (error.isSet())
                {
                    return error;
                }
                error = this.manOpBeakerPos(rackPos, EDrabeBexTower.eDrabeBexTower_TowerA, true, 0);
                if (error.isSet())
                {
                    return error;
                }
                // move Arm to vial detect position
                this.moveTowerToRelPositionAndCheck(EDrabeBexTower.eDrabeBexTower_TowerA, EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_VialDetect, DEFAULT_TIMEOUT_XYZ, ref error);
                if (error.isSet())
                {
                    return error;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// The absolute DMM lift position is stored as the adjustment value itself, not as an
        /// offset from a default. It is saved only if the vial sensor and the limits pass, and
        /// success is set only after the reset also succeeds.
        /// </summary>
        private DrabeBexPXVialDetectionAdjRes savePXVialDetectionAdj()
        {
            DrabeBexPXVialDetectionAdjRes res = new DrabeBexPXVialDetectionAdjRes();
            try
            {
                res.absPositionDMM = (int)this.getLiftPosDMM(EDrabeBexTower.eDrabeBexTower_TowerA);
                res.error = this.checkLimitsPXVialDetectionAdj(res.absPositionDMM);
                if (res.error.isSet())
                {
                    return res;
                }
                res.error = saveMotorAdjustment(motors.PX_Z_VialDetectPosDMM, res.absPositionDMM);
                if (res.error.isSet())
                {
                    return res;
                }
                res.error = this.resetMechanics();
                if (res.error.isSet() == false)
                {
                    res.success = true;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                res.error.handleException(ex.Message);
                ex.finalize();
            }
            return res;
        }

        /// <summary>
        /// The vial sensor must read 0 at the vial detect position; any other reading fails before
        /// the position limits are checked. Both limits are inclusive.
        /// </summary>
        private DrabeBexError checkLimitsPXVialDetectionAdj(int absPos)
        {
            DrabeBexError error = new DrabeBexError();
            try
            {
                UInt32 sensorValue = (UInt32)this.getSensorValue(EModernTimes_SensorStateTest.VialSensor);
                if (sensorValue != 0)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, EDrabeBexErrorSource.eDrabeBexErrorSource_PXVialDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_BeakerDetectedUnexpectedly_PXVialSensor);
                    return error;
                }
                if (absPos > TOL.maxPXVialDetectPosDMM || absPos < TOL.minPXVialDetectPosDMM)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "PX Vial Detection", "Adjustment Value: " + absPos.ToString() + " (Limit: " + TOL.minPXVialDetectPosDMM.ToString() + " ... " + TOL.maxPXVialDetectPosDMM.ToString() + ")");
                }
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }
            return error;
        }

        /// <summary>
        /// Starts the PX rinsing station adjustment in a fresh rsaRes. If homing fails,
        /// checkAndResolveHomingError gets one chance to clear the error before the start is
        /// abandoned.
        /// </summary>
        public DrabeBexError startRinsingStationAdj()
        {
            rsaRes = new DrabeBexRinsingStationAdjRes();
            if (!connectionstate.connected)
            {
                rsaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return rsaRes.error;
            }
            try
            {
                if (this.isPXTypeDetected() == false)
                {
                    // not PX type detected
                    rsaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return rsaRes.error;
                }
                rsaRes.error = this.resetMechanics();
                if (rsaRes.error.isSet())
                {
                    rsaRes.error = checkAndResolveHomingError(EDrabeBexXYZAdjustments.rinsingStationAdj);
                    if (rsaRes.error.isSet())
                    {
                        return rsaRes.error;
                    }
                }
                // The stored PX_Y_WasteOffset is taken away from arm A's position to get the
                // default. If that read fails, getMotorAdjustmentValue returns -999999 and that
                // number enters the subtraction.
                rsaRes.defaultPosition = this.getAbsPosition(motors.armA) - this.getMotorAdjustmentValue(motors.PX_Y_WasteOffset);
            }
            catch (CDeviceAdapterException ex)
            {
                rsaRes.error.handleException(ex.Message);
                ex.finalize();
            }
            return rsaRes.error;
        }

        /// <summary>
        /// An uninitialized rsaRes is replaced by a new one carrying an internal error. This is
        /// checked before the connection.
        /// </summary>
        public DrabeBexRinsingStationAdjRes saveRinsingStationAdj()
        {
            if (this.rsaRes == null || this.rsaRes.isAdjInitialized() == false)
            {
                this.rsaRes = new DrabeBexRinsingStationAdjRes();
                this.rsaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Internal);
                return this.rsaRes;
            }
            if (!connectionstate.connected)
            {
                this.rsaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return this.rsaRes;
            }
            try
            {
                if (this.isPXTypeDetected() == false)
                {
                    // not PX type detected
                    this.rsaRes.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return this.rsaRes;
                }
                rsaRes.absPosition = this.getAbsPosition(motors.armA);
                // Example: a default of 400 and arm A now at 412 give an adjustment of 12. Within
                // the rinsing station limits, 12 is written to PX_Y_WasteOffset.
                rsaRes.adjValue = rsaRes.absPosition - rsaRes.defaultPosition;
                this.rsaRes.error = this.checkLimitsRinsingStationAdj(this.rsaRes.adjValue);
                if (this.rsaRes.error.isSet())
                {
                    return this.rsaRes;
                }
                this.rsaRes.error = saveMotorAdjustment(motors.PX_Y_WasteOffset, this.rsaRes.adjValue);
                if (this.rsaRes.error.isSet())
                {
                    return this.rsaRes;
                }
                this.rsaRes.error = this.resetMechanics();
                if (this.rsaRes.error.isSet() == false)
                {
                    this.rsaRes.success = true;
                }
            }
            catch (CDeviceAdapterException ex)
            {
                this.rsaRes.error.handleException(ex.Message);
                ex.finalize();
            }
            return this.rsaRes;
        }

        public DrabeBexError resetRinsingStationAdj()
        {
            return this.resetRinsingStationAdj(true);
        }

        /// <summary>
        /// The rinsing station reset writes 0 to PX_Y_WasteOffset, the value that leaves arm A at
        /// its default position.
        /// </summary>
        private DrabeBexError resetRinsingStationAdj(bool resetMech)
        {
            return this.resetPXAdj(motors.PX_Y_WasteOffset, 0, resetMech);
        }

        /// <summary>
        /// Both rinsing station limits are inclusive, and a failing value is reported together with
        /// the range in the message.
        /// </summary>
        private DrabeBexError checkLimitsRinsingStationAdj(int adjValue)
        {
            DrabeBexError error = new DrabeBexError();
            if (adjValue > TOL.maxPXRinsingStationAdjustment || adjValue < TOL.minPXRinsingStationAdjustment)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Rinsing Station", "Adjustment Value: " + adjValue.ToString() + " (Limit: " + TOL.minPXRinsingStationAdjustment.ToString() + " ... " + TOL.maxPXRinsingStationAdjustment.ToString() + ")");
            }
            return error;
        }

        /// <summary>
        /// Shared reset for the PX-only adjustments: it writes adjValue to the given motor, and the
        /// mechanics reset runs only if that write succeeded and resetMech is true.
        /// </summary>
        private DrabeBexError resetPXAdj(UInt32 motorId, int adjValue, bool resetMech = true)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }
            try
            {
                if (this.isPXTypeDetected() == false)
                {
                    // not PX type detected
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType, EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig, EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                    return error;
                }
                error = saveMotorAdjustment(motorId, adjValue);
                if (error.isSet())
                {
                    return error;
                }
                if (resetMech == true)
                {
                    error = this.resetMechanics();
                }
            }
            catch (CDeviceAdapterException ex)
            {
                error.handleException(ex.Message);
                ex.finalize();
            }

            return error;
        }

        /// <summary>
        /// Runs the rack drive test through runRackDriveTestReset with true.
        /// </summary>
        public DrabeBexRackDriveResults runRackDriveTest()
        {
            return this.runRackDriveTestReset(true);
        }
    }
}
