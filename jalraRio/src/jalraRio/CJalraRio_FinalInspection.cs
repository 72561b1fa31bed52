/*
 * Runs the single motor steps, rack moves and lift moves used in final inspection by sending a
 * command through the device adapter and reading the replies from the receiver thread. The
 * adjustment step methods read a motor's absolute position, shift it by a fixed step, drive there
 * with gotoTestPosition and report the new position, mostly with its offset from a stored
 * reference position. Moves that wait for replies check the command echo first and the
 * position-reached report second. Most methods report failure as a DrabeBexError, turning a caught
 * CDeviceAdapterException into it.
 */
using System.Timers;
using DeviceAdapter;
using SimpleLogging;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Moves the rack motor 3 steps, lower when back is true and higher otherwise. It returns
        /// the new position and its offset from rackHomingPos, with the offset folded into half a
        /// revolution either side of home.
        /// </summary>
        public FinalInspectionMotorAdjustmentResults rackAdjustmentStep(bool back)
        {
            FinalInspectionMotorAdjustmentResults stepResults = new FinalInspectionMotorAdjustmentResults();
            stepResults.error = new DrabeBexError();

            // Without a connection, nothing is sent and the result carries NoConnection with pos
            // and adjOffset set to 0.
            if (!connectionstate.connected)
            {
                stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                stepResults.pos = 0;
                stepResults.adjOffset = 0;
                return stepResults;
            }

            int nAdjStepSize = 3;

            try
            {
                int nCurrPos = getAbsPosition(motors.rack);
                if(back == true)
                {
                    nCurrPos -= nAdjStepSize;
                }
                else
                {
                    nCurrPos += nAdjStepSize;
                }

                int nStepsToGo = 0;
                // A failed move that is not fatal only records a Timeout. The code then falls
                // through and still reports nCurrPos and its offset.
                if (gotoTestPosition(motors.rack, nCurrPos, false, true, ref nStepsToGo).isSet())
                {
                    // return it, if it was the receiver thread that received the error
                    if (receiverThread.isFatalError())
                    {
                        stepResults.error.setFatalError(receiverThread.getFatalError());
                        stepResults.pos = 0;
                        stepResults.adjOffset = 0;
                        return stepResults;
                    }
                    stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand);
                }

                stepResults.pos = nCurrPos;
                stepResults.adjOffset = nCurrPos - rackHomingPos;

                // The revolution length in steps depends on the rack size: 5220 for a 250 rack and
                // 12840 otherwise.
                int nModuloValue = (ExtensionMethods.IsRackSize250(this.rackType)) ? 5220 : 12840;

                // Example with rackHomingPos 100 and nCurrPos 12000 on the larger rack: the offset
                // is 11900, which is above 6420, so it becomes 11900 - 12840 = -940. For the 250
                // rack, the bounds are +2610 and -2610.
                if(stepResults.adjOffset > (nModuloValue / 2))
                {
                    stepResults.adjOffset -= nModuloValue;
                }
                else if(stepResults.adjOffset < (nModuloValue * -1 / 2))
                {
                    stepResults.adjOffset += nModuloValue;
                }
            }
            catch (CDeviceAdapterException exc)
            {
                stepResults.error.handleException(exc.Message);
                stepResults.pos = 0;
                stepResults.adjOffset = 0;
                exc.finalize();
                return stepResults;
            }

            return stepResults;
        }

        /// <summary>
        /// Arm step for the vial position of the given tower.
        /// </summary>
        public FinalInspectionMotorAdjustmentResults armAdjustmentStep(EDrabeBexTower tower, bool back)
        {
            return armAdjustmentStep(tower, back, EDrabeBexArmAdjPos.armAdjPos_vial);
        }

        public FinalInspectionMotorAdjustmentResults rinsingStationAdjustmentStep(bool back)
        {
            // The rinsing station step always uses Tower A, so its arm motor index is always 1.
            return armAdjustmentStep(EDrabeBexTower.eDrabeBexTower_TowerA, back, EDrabeBexArmAdjPos.armAdjPos_rinsingStation);
        }

        /// <summary>
        /// Do one arm adjustment step (vial or rinsing station position).
        /// </summary>
        private FinalInspectionMotorAdjustmentResults armAdjustmentStep(EDrabeBexTower tower, bool back, EDrabeBexArmAdjPos adjPos)
        {
            FinalInspectionMotorAdjustmentResults stepResults = new FinalInspectionMotorAdjustmentResults();
            stepResults.error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                stepResults.pos = 0;
                stepResults.adjOffset = 0;
                return stepResults;
            }

            // The rinsing station step needs rsaRes to exist and be initialized. Otherwise it
            // returns UnableToStart before reading or moving any motor.
            if (adjPos == EDrabeBexArmAdjPos.armAdjPos_rinsingStation)
            {
                if (rsaRes == null || !rsaRes.isAdjInitialized())
                {
                    stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart, EDrabeBexErrorSource.eDrabeBexErrorSource_PXRinsingStationAdjustment, EDrabeBexErrorDetail.eDrabeBexErrorDetail_AdjPreReq_Initialize);
                    return stepResults;
                }
            }

            // Arm steps are 6 motor steps, compared with 3 for the rack and 7 for the tower lift.
            int nAdjStepSize = 6;


            try
            {
                // The arm motor index is 1 for Tower A and 3 for Tower B. The same index is passed
                // to both getAbsPosition and gotoTestPosition.
                byte bTowerIdx = 1;
                if (tower == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    bTowerIdx = 3;
                }

                int nCurrPos = getAbsPosition(bTowerIdx);

                int nOldPos = nCurrPos;
                if (back == true)
                {
                    nCurrPos -= nAdjStepSize;
                }
                else
                {
                    nCurrPos += nAdjStepSize;
                }

                if (adjPos == EDrabeBexArmAdjPos.armAdjPos_rinsingStation)
                {
                    // The limit check runs before any move. Example: with nCurrPos 506 and
                    // defaultPosition 500, the value 6 is checked. If it is out of range,
                    // adjOffset reports nOldPos minus defaultPosition, which is where the arm
                    // stays.
                    int rsHomePos = nCurrPos - rsaRes.defaultPosition;
                    stepResults.error = checkLimitsRinsingStationAdj(rsHomePos);
                    if (stepResults.error.isSet())
                    {
                        stepResults.adjOffset = nOldPos - rsaRes.defaultPosition;
                        return stepResults;
                    }
                }

                int nStepsToGo = 0;
                if (gotoTestPosition(bTowerIdx, nCurrPos, false, true, ref nStepsToGo).isSet())
                {
                    // return it, if it was the receiver thread that received the error
                    if (receiverThread.isFatalError())
                    {
                        stepResults.error.setFatalError(receiverThread.getFatalError());
                        stepResults.pos = 0;
                        stepResults.adjOffset = 0;
                        return stepResults;
                    }
                    stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand);
                }

                stepResults.pos = nCurrPos;
                // Vial offsets are taken from armHomingPos and rinsing station offsets from
                // rsaRes.defaultPosition. Neither is folded the way the rack offset is.
                if (adjPos != EDrabeBexArmAdjPos.armAdjPos_rinsingStation)
                {
                    stepResults.adjOffset = nCurrPos - armHomingPos;
                }
                else
                {
                    stepResults.adjOffset = nCurrPos - rsaRes.defaultPosition;
                }
            }
            catch (CDeviceAdapterException exc)
            {
                // Any adapter exception yields the converted error, with pos and adjOffset set to
                // 0.
                stepResults.error.handleException(exc.Message);
                stepResults.pos = 0;
                stepResults.adjOffset = 0;
                return stepResults;
            }

            return stepResults;
        }

        /// <summary>
        /// Do one tower y adjustment step.
        /// </summary>
        private FinalInspectionMotorAdjustmentResults towerAdjustmentStep(EDrabeBexTower tower, bool up)
        {
            // Lift step of 7 motor steps. Up subtracts and down adds, so up means a lower position
            // value. The motor index is 2 for Tower A and 4 for Tower B. Only pos is reported, not
            // an offset.
            FinalInspectionMotorAdjustmentResults stepResults = new FinalInspectionMotorAdjustmentResults();
            stepResults.error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                stepResults.pos = 0;
                return stepResults;
            }

            int nAdjStepSize = 7;

            try
            {
                byte bTowerIdx = 2;
                if (tower == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    bTowerIdx = 4;
                }

                int nCurrPos = getAbsPosition(bTowerIdx);
                if (up == true)
                {
                    nCurrPos -= nAdjStepSize;
                }
                else
                {
                    nCurrPos += nAdjStepSize;
                }

                int nStepsToGo = 0;
                if (gotoTestPosition(bTowerIdx, nCurrPos, false, true, ref nStepsToGo).isSet())
                {
                    // return it, if it was the receiver thread that received the error
                    if (receiverThread.isFatalError())
                    {
                        stepResults.error.setFatalError(receiverThread.getFatalError());
                        stepResults.pos = 0;
                        return stepResults;
                    }
                    stepResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand);
                }

                stepResults.pos = nCurrPos;
            }
            catch (CDeviceAdapterException exc)
            {
                stepResults.error.handleException(exc.Message);
                stepResults.pos = 0;
                return stepResults;
            }

            return stepResults;
        }

        /// <summary>
        /// Save a motor adjustment
        /// </summary>
        public DrabeBexError saveMotorAdjustment(uint motorId, int adjustPos)
        {
            // Passes motorId and adjustPos to the adapter unchanged. Without a connection, nothing
            // is sent.
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                device.saveMotorAdjustment(motorId, adjustPos);
            }
            catch (CDeviceAdapterException exc)
            {
                error.handleException(exc.Message);
                exc.finalize();
            }

            return error;
        }


        /// <summary>
        /// Move the rack to the given beaker position.
        /// 
        /// NOTE: This function will block until the movement is completed.
        ///       This can take some time depending on the target position.
        /// </summary>
        public DrabeBexError moveRackToPosition(uint beakerNr)
        {
            // The default direction is ForwardDirect.
            return moveRackToPosition(beakerNr, EModernTimes_Direction.eModernTimes_ForwardDirect);
        }

        public DrabeBexError moveRackToPosition(uint beakerNr, EModernTimes_Direction direction)
        {   
            // The public overloads always let the second tower follow.
            return moveRackToPosition(beakerNr, direction, true);
        }

        private DrabeBexError moveRackToPosition(uint beakerNr, EModernTimes_Direction direction, bool secondTowerFollows)
        {
            DrabeBexError error = new DrabeBexError();
            
            // The command goes out with station 0. The two waits below must then succeed in order:
            // first the echo, then the reached report.
            device.moveRackToPosition(0, beakerNr, (uint)direction, secondTowerFollows);

            // The echo is awaited with rackTestPos as the timeout. Its parameters must match the
            // sent values in the same order: station, beaker, direction, and follow flag as 1 or
            // 0.
            ModernTimesMessage msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition, rackTestPos);
            uint[] to = { 0, beakerNr, (uint)direction, secondTowerFollows ? (uint)1 : 0 };
            if (!checkReceivedMsg(msg, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition, to))
            {
                // A fatal error on the receiver thread is returned at once, after resetMechanics.
                if (receiverThread.isFatalError())
                {
                    error.setFatalError(receiverThread.getFatalError());
                    this.resetMechanics();
                    return error;
                }
                // A mismatched echo without a fatal error only records a Timeout, and the method
                // still waits for the reached report.
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition);
            }


            // The reached report is awaited for up to DEFAULT_TIMEOUT_XYZ and must carry station 0
            // and beakerNr. If it does not, the receiver thread's fatal error is copied into the
            // result and the mechanics are reset.
            msg = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached, DEFAULT_TIMEOUT_XYZ);
            uint[] to2 = { 0, beakerNr };
            if (!checkReceivedMsg(msg, (uint)EModernTimes_ReportingNotification.eRptRackPositionReached, to2))
            {
                // check if there was some error that killed the communication
                error.setFatalError(receiverThread.getFatalError());
                this.resetMechanics();
                return error;
            }

            return error;
        }

        public bool isRackPositionValid(EModernTimes_BeakerStationId stationId = EModernTimes_BeakerStationId.eModernTimes_TowerA)
        {
            // The error is local and dropped. Callers only see whatever a default
            // RackBeakerPosition holds after an exception.
            DrabeBexError error = new DrabeBexError();
            return getRackBeakerPosition(stationId, ref error).m_realBeakerPosValid;
        }

        public int getRackPosition(EModernTimes_BeakerStationId stationId = EModernTimes_BeakerStationId.eModernTimes_TowerA)
        {
            DrabeBexError error = new DrabeBexError();
            return getRackBeakerPosition(stationId, ref error).m_realBeakerPos;
        }

        private RackBeakerPosition getRackBeakerPosition(EModernTimes_BeakerStationId stationId, ref DrabeBexError err)
        {
            try
            {
                // The station id is cast to uint and passed to the adapter. On an adapter
                // exception, the error is filled in through err and a new RackBeakerPosition is
                // returned.
                return device.getReceivedRackPosition((uint)stationId);
            }
            catch (CDeviceAdapterException exc)
            {
                err.handleException(exc.Message); 
                exc.finalize();
                return new RackBeakerPosition();
            }
        }

        public EModernTimes_TitrationHead getTitrationHead()
        {
            // When not connected, Standard is returned without querying the device.
            if(!connectionstate.connected)
            {
                return EModernTimes_TitrationHead.eModernTimesTitrationHead_Standard;
            }

            return (EModernTimes_TitrationHead)device.getTitrationHead();
        }

    
        
        /// <summary>
        /// Raises the lift of the given tower. The only result is a bool: true only when both the
        /// command echo and the reached report match.
        /// </summary>
        public bool moveTowerUp(EDrabeBexTower tower)
        {
            try
            {
                // The third command argument is 0, while both expected replies carry IGNORE_PARAM
                // in that slot.
                device.moveLiftToPosition((uint)tower, (uint)EDrabeBexLiftPosition.towerUp, 0);
                ModernTimesMessage msgReceived = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, rackTestPos);
                uint[] to = { (uint)tower, (uint)EDrabeBexLiftPosition.towerUp, IGNORE_PARAM };
                if (!checkReceivedMsg(msgReceived, (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, to))
                {
                    return false;
                }
                
                msgReceived = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, DEFAULT_TIMEOUT_XYZ);
                // The reached report is checked against towerUp, the commanded position, so the
                // device must report that position for the move to count as success.
                uint[] to2 = { (uint)tower, (uint)EDrabeBexLiftPosition.towerUp, IGNORE_PARAM };
                if (!checkReceivedMsg(msgReceived, (uint)EModernTimes_ReportingNotification.eRptLiftPositionReached, to2))
                {
                    return false;
                }
            }
            catch(CDeviceAdapterException exc)
            {
                // An adapter exception is finalized and reported only as false.
                exc.finalize();
                return false;
            }
            return true;
        }
        
    }
}
