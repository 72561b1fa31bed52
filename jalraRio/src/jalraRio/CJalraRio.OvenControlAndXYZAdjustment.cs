using DeviceAdapter;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace jalraRio
{
  public partial class CJalraRio
  {
    /// <summary>
    /// Sends a zero speed to channel 60 and waits for the acknowledgement. The reply content is not
    /// checked, so only a device exception sets an error.
    /// </summary>
    public DrabeBexError stopOvenFan()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        device.setChannelSpeed(60, 0, 0);
        receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Returns the uninitialized state both when disconnected and when the device call throws, so
    /// callers cannot tell those cases apart from a device that really reports that state.
    /// </summary>
    public EModernTimes_OvenState getOvenState()
    {
      EModernTimes_OvenState state = EModernTimes_OvenState.eModernTimesOvenState_StateUnitialized;
      if (!connectionstate.connected)
      {
        return state;
      }
      try
      {
        state = (EModernTimes_OvenState)device.getOvenState();
      }
      catch (CDeviceAdapterException e) { state = EModernTimes_OvenState.eModernTimesOvenState_StateUnitialized; e.finalize(); }
      return state;
    }

    public DrabeBexError forceOvenEmergencyStop()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // Oven test command 29 with value 0; the reply must echo 29 and 0 in message 399,
        // otherwise the error is fatal if the receiver has one, else a timeout.
        device.setOvenTestCommand(29, 0);
        ModernTimesMessage receivedMessage = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand, rackTestPos);
        uint[] expectedData = new uint[2] { 29, 0 };
        if (!checkReceivedMsg(receivedMessage, 399, expectedData))
        {
          if (receiverThread.isFatalError())
          {
            err.setFatalError(receiverThread.getFatalError());
            return err;
          }
          else
          {
            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand);
          }
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    public Boolean sendOvenTestCommand(EModernTimes_OvenTest cmd, uint value)
    {
      if (!connectionstate.connected)
      {
        return false;
      }
      Boolean result = true;
      try
      {
        device.setOvenTestCommand((uint)cmd, value);
        ModernTimesMessage receivedMessage = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand, rackTestPos);
        // The expected echo always carries 0 as second word, regardless of the value sent.
        uint[] expectedData = new uint[2] { (uint)cmd, 0 };
        if (!checkReceivedMsg(receivedMessage, 399, expectedData))
        {
          result = false;
        }
      }
      catch (CDeviceAdapterException e) { e.finalize(); result = false; }
      return result;
    }

    /// <summary>
    /// Refreshes both rack and rackType as a side effect; callers rely on these fields afterwards
    /// even when the rack is invalid, for the error text.
    /// </summary>
    private bool checkRack()
    {
      rack = getRackTypeAndInfo();
      rackType = rack.type;
      return rack.valid == EModernTimes_RackValid.eModernTimesRackValid_Ok;
    }

    public DrabeBexError startXYAdjustmentFromLARS()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // get instrument data and available steppers
        DrabeBexInstrumentInfo info = getInstrumentInfo();
        DrabeBexDiagnosticsResults diagResults = runDiagnostics();
        DrabeBexHWConfig hwConfig = parseDiagnosticsResults(diagResults);

        // Short pauses between device queries give the device time between messages; the same
        // pattern is used in startZAdjustment.
        Thread.Sleep(100);

        aliquotationHead = getTitrationHead() == EModernTimes_TitrationHead.eModernTimesTitrationHead_Aliquotation;
        if (info.deviceType == EModernTimes_DeviceType.Max)
        {
          maxNotPro = true;
        }
        else
        {
          maxNotPro = false;
        }

        Thread.Sleep(100);

        // traverse titration head
        if(diagResults.PCA9575_Z2_available)
        {
          towerB_available = true;
        }
        else
        {
          towerB_available = false;
        }
        Thread.Sleep(100);

        // reset mechanics
        err = resetMechanics();
        // A reset failure only aborts when checkAndResolveHomingError still reports an error;
        // other failures fall through and the adjustment continues.
        if (err.isSet())
        {
          // abort operations on emergency stop or close
          err = checkAndResolveHomingError(EDrabeBexXYZAdjustments.rackAndArmAdj);
          if (err.isSet())
            return err;
        }

        // check rack presence if possible and get infos
        if (!checkRack())
        {
          DrabeBexError rackErr = new DrabeBexError();
          rackErr.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detcted: " + rackType.ToString());
          return rackErr;
        }

        // On PX the arm is first moved between two rows so that the homing positions read below
        // reflect that spot.
        if (hwConfig.deviceFamily == EDrabeBexDeviceFamily.PX)
        {
          // move arm in between two rows
          uint lastBeakerRow = (uint)RackParameters.getLastBeakerOuterRow(rack.type);
          err = moveRackToPosition(lastBeakerRow, EModernTimes_Direction.eModernTimes_ShortestDirect);

          // move the arm away
          moveArmToVialPosition(ref err);

          // moveArmToVialPosition is called with ref err even when the rack move failed, so the
          // check after both calls catches a failure of either.
          if (err.isSet())
            return err;
        }

        // get beaker gap for arm & rack positions
        bool isSize250 = isRackSize250();

        // store calibration position
        if (hwConfig.deviceFamily == EDrabeBexDeviceFamily.GT)
        {
          // GT takes the homing positions from the rack tables; other families read them from the
          // motors, removing the stored adjustment so the reference is the unadjusted position.
          rackHomingPos = RackParameters.getStepsAtBeakerOne(rackType, towerB_available, aliquotationHead, isSize250);
          armHomingPos = RackParameters.getStepsAtRowOne(rackType, towerB_available, aliquotationHead, maxNotPro);
        }
        else
        {
          rackHomingPos = getAbsPosition(motors.rack) - getMotorAdjustmentValue(motors.rack);
          armHomingPos = getAbsPosition(motors.armA) - getMotorAdjustmentValue(motors.armA);
        }
        // Tower moves happen after the positions are stored, so they cannot change the rack and
        // arm reference values.
        if (isGTTypeDetected())
        {
          // move towers down to avoid collision with rack skipping
          checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA);
          if (towerB_available)
          {
            checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB);
          }
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Saves the x,y - adjustment from a LARS adjustment
    /// </summary>
    /// <returns></returns>
    public DrabeBexError saveXYAdjustmentFromLARS()
    {
      return saveXYAdjustment(true);
    }

    /// <summary>
    /// Saves the x,y - adjustment 
    /// Triggers saving of the xy-adjustment values depending on the current device due to different ST-Link projects.
    /// </summary>
    /// <param name="bLars">Flag is true if method is called during LARS adjustment</param>
    /// <returns>Error that occurred by trying to save adjustment values or operation of setting rack and arm to default position for check. Returns unset error else.</returns>
    public DrabeBexError saveXYAdjustment(bool bLars)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        bool isSize250 = isRackSize250();

        // get steppers
        DrabeBexDiagnosticsResults diagResults = runDiagnostics();
        DrabeBexHWConfig hwConfig = parseDiagnosticsResults(diagResults);

        // check if rack motor is available
        if (parseDiagnostics_isRackDriveAvailable(diagResults))
        {
          // One full rack revolution in motor steps: 5220 for 250-size racks, otherwise 12840.
          // Used to fold the rack offset into the shortest signed distance.
          int cycleLength = isSize250 ? 5220 : 12840;

          int calRackValue = getAbsPosition(motors.rack) - rackHomingPos;

          // Wraps the raw difference into the range of half a revolution either way, so a position
          // just past the home point is not read as almost a whole turn. Example with 12840: a raw
          // value of 12000 exceeds 6420 and becomes 12000 - 12840 = -840; a raw value of -7000
          // becomes 5840.
          if (calRackValue > cycleLength / 2)
          {
            calRackValue -= cycleLength;
          }
          else if (calRackValue < -1 * cycleLength / 2)
          {
            calRackValue += cycleLength;
          }

          // The wrapped offset is checked against the family-specific limit before anything is
          // written, so an out-of-range rack value is never saved and no arm value is saved after
          // it.
          int maxRackAdjustment = getTypeSpecificTOL(EDrabeBexTOL_TypeSpecific.maxRackAdjustment, hwConfig.deviceFamily);
          if (Math.Abs(calRackValue) > maxRackAdjustment)
          {
            DrabeBexError rackLimitErr = new DrabeBexError();
            rackLimitErr.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Rack", "Adjustment value: " + calRackValue + " (Limit: " + maxRackAdjustment + ")");
            return rackLimitErr;
          }

          // save adjustment
          DrabeBexError rackErr = saveMotorAdjustment(motors.rack, calRackValue);
          if (rackErr.isSet())
            return rackErr;
        }

        //save arm adjustment
        EDrabeBexTOL_TypeSpecific tolerance = bLars ? EDrabeBexTOL_TypeSpecific.maxArmAdjustmentLARS : EDrabeBexTOL_TypeSpecific.maxArmAdjustment;
        int maxAvrgArmAdjustment = getTypeSpecificTOL(tolerance, hwConfig.deviceFamily);

        // Both arm offsets are measured against the same armHomingPos, which was taken from arm
        // drive S1; arm B is therefore judged relative to the arm A reference.
        if (diagResults.PCA9575_Y1_available)
        {
          int calArmAValue = getAbsPosition(motors.armA) - armHomingPos;

          // The limit depends on bLars: the LARS path uses its own tolerance, the other path the
          // regular average XY tolerance.
          if (Math.Abs(calArmAValue) > maxAvrgArmAdjustment)
          {
            DrabeBexError armAAdjLimitErr = new DrabeBexError();
            armAAdjLimitErr.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Arm A", "Adjustment value: " + calArmAValue + " (Limit: " + maxAvrgArmAdjustment + ")");
            return armAAdjLimitErr;
          }
          DrabeBexError armErr = saveMotorAdjustment(motors.armA, calArmAValue);
          if (armErr.isSet())
            return armErr;
        }
        if (diagResults.PCA9575_Y2_available)
        {
          int calArmBValue = getAbsPosition(motors.armB) - armHomingPos;

          if (Math.Abs(calArmBValue) > maxAvrgArmAdjustment)
          {
            DrabeBexError armBAdjLimitErr = new DrabeBexError();
            armBAdjLimitErr.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Arm B", "Adjustment value: " + calArmBValue + " (Limit: " + maxAvrgArmAdjustment + ")");
            return armBAdjLimitErr;
          }
          DrabeBexError armErr = saveMotorAdjustment(motors.armB, calArmBValue);
          if (armErr.isSet())
            return armErr;
        }

        // reset mechanics
        err = resetMechanics();
        // A homing failure does not return early; the code still refreshes the homing positions
        // below, and the returned err carries the homing error.
        if (err.isSet())
        {
          // homing failure
          if (err.errorCode == 409)
          {
            err.errorMessage += " Make sure the rack adjustment position is within the home sensor (light barrier).";

            // reset xy-adjustment in case of homing error and return separately last error
            resetXYAdjustment();
          }
        }

        // update homing positions
        if (hwConfig.deviceFamily != EDrabeBexDeviceFamily.GT)
        {
          rackHomingPos = getAbsPosition(motors.rack) - getMotorAdjustmentValue(motors.rack);
          armHomingPos = getAbsPosition(motors.armA) - getMotorAdjustmentValue(motors.armA);
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Check the position to adjust xy on an alternative beaker.
    /// </summary>
    /// <returns>Error that occurred by trying to set rack and arm to position for check. Returns unset error else.</returns>
    public DrabeBexError checkOppositeBeakerPosition()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // get rack type and beaker number
        if (!checkRack())
        {
          DrabeBexError val = new DrabeBexError();
          val.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detcted: " + rackType.ToString());
          return val;
        }

        // get 180° opposite beaker
        int oppositeBeakerNumb = RackParameters.get180degreeBeaker(rackType);

        // reset mechanics
        err = resetMechanics();
        if (err.isSet())
          return err;

        // move rack and arm to positions
        err = moveRackToPosition((uint)oppositeBeakerNumb);
        moveArmToVialPosition(ref err);

        if (err.isSet())
          return err;

        // update homing position
        if (isGTTypeDetected())
        {
          // move towers down to avoid collision with rack skipping
          checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA);
          if (towerB_available)
          {
            checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB);
          }
        }
        else
        {
          rackHomingPos = getAbsPosition(motors.rack) - getMotorAdjustmentValue(motors.rack);
          armHomingPos = getAbsPosition(motors.armA) - getMotorAdjustmentValue(motors.armA);
        }

      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Check last beaker position for x,y adjustment 
    /// Checks the position to adjust xy on the last beaker in rack.
    /// </summary>
    /// <returns>Error that occurred by trying to set rack and arm to position for check. Returns unset error else.</returns>
    public DrabeBexError checkLastBeakerPosition()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // get rack type and beaker number
        if (!checkRack())
        {
          DrabeBexError val = new DrabeBexError();
          val.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detected: " + rackType.ToString());
          return val;
        }
        // Multi-row PX racks target the beaker count itself, as the outer edge; all other racks
        // use count minus one.
        int beakerNumb;
        // special handling for PX multi-row racks
        // (no read-out of actual number of rows / beakers)
        if ((rack.family == EModernTimes_RackFamily.eModernTimesRackFamily_PX) && (rack.nrOfRows > 1))
        {
          // move to an outer edge of the rack
          beakerNumb = rack.nrOfReachableBeakers;

        }
        else
        {
          beakerNumb = rack.nrOfReachableBeakers - 1;
        }
        // reset mechanics
        err = resetMechanics();
        if (err.isSet())
          return err;

        // move rack and arm to positions
        EModernTimes_Direction direction = EModernTimes_Direction.eModernTimes_Backward;
        if (rack.family == EModernTimes_RackFamily.eModernTimesRackFamily_PX)
        {
          direction = EModernTimes_Direction.eModernTimes_BackwardDirect;
        }
        err = moveRackToPosition((uint)beakerNumb, direction);
        moveArmToVialPosition(ref err);

        if (err.isSet())
          return err;

        // update homing position in case of GT
        if (isGTTypeDetected())
        {
          // move towers down to avoid collision with rack skipping
          checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA);
          if (towerB_available)
          {
            checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB);
          }
        }
        else
        {
          rackHomingPos = getAbsPosition(motors.rack) - getMotorAdjustmentValue(motors.rack);
          armHomingPos = getAbsPosition(motors.armA) - getMotorAdjustmentValue(motors.armA);
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Check initial beaker position for x,y adjustment 
    /// Checks the position to adjust xy on the first beaker in rack.
    /// </summary>
    /// <returns>Error that occurred by trying to set rack and arm to position for check. Returns unset error else.</returns>
    public DrabeBexError checkInitialBeakerPosition()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // reset mechanics
        err = resetMechanics();
        if (err.isSet())
        {
          // abort operations on emergency stop or close
          err = checkAndResolveHomingError(EDrabeBexXYZAdjustments.rackAndArmAdj);
          if (err.isSet())
            return err;
        }

        // get rack type and beaker number
        if (!checkRack())
        {
          err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detected: " + rackType.ToString());
          return err;
        }
        uint lastBeakerRow = (uint)RackParameters.getLastBeakerOuterRow(rack.type);

        // move rack and arm to positions
        err = moveRackToPosition(lastBeakerRow, EModernTimes_Direction.eModernTimes_ShortestDirect);
        moveArmToVialPosition(ref err);

        if (err.isSet())
          return err;

        // update homing position in case of GT
        if (isGTTypeDetected())
        {
          // move towers down to avoid collision with rack skipping
          checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA);
          if (towerB_available)
          {
            checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB);
          }
        }
        else
        {
          rackHomingPos = getAbsPosition(motors.rack) - getMotorAdjustmentValue(motors.rack);
          armHomingPos = getAbsPosition(motors.armA) - getMotorAdjustmentValue(motors.armA);
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Clears the XY - Adjustment
    /// </summary>
    public DrabeBexError resetXYAdjustment()
    {
      return resetXYAdjustment(true);
    }

    private DrabeBexError resetXYAdjustment(bool resetMech)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // The rack drive is always reset; arm drives only when diagnostics report them. Stops at
        // the first failed save, leaving later motors unchanged.
        List<uint> xyAdjStepperMotors = new List<uint>() { motors.rack };
        DrabeBexDiagnosticsResults diagResults = runDiagnostics();
        if (diagResults.PCA9575_Y1_available)
        {
          xyAdjStepperMotors.Add(motors.armA);
        }
        if (diagResults.PCA9575_Y2_available)
        {
          xyAdjStepperMotors.Add(motors.armB);
        }

        // save reset to all available motors
        foreach (uint motor in xyAdjStepperMotors)
        {
          err = saveMotorAdjustment(motor, 0);
          if (err.isSet())
            return err;
        }

        // reset mechanics if selected
        if (resetMech)
        {
          err = resetMechanics();
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Clears the Z - Adjustment 
    /// </summary>
    public DrabeBexError resetZAdjustment()
    {
      return resetZAdjustment(true);
    }

    private DrabeBexError resetZAdjustment(bool resetMech)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // get stepper motors
        List<uint> zStepperMotors = new List<uint>() { motors.towerA };
        DrabeBexDiagnosticsResults diagResults = runDiagnostics();
        if (diagResults.PCA9575_Z2_available)
        {
          zStepperMotors.Add(motors.towerB);
        }

        // save reset to all available motors
        foreach (uint motor in zStepperMotors)
        {
          err = saveMotorAdjustment(motor, 0);
          if (err.isSet())
            return err;
        }

        // reset mechanics if selected
        if (resetMech)
        {
          err = resetMechanics();
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Clears all (xyz) mechanical adjustment values. This is necessary to start the LARS adjustment from clear adjustment values.
    /// </summary>
    public DrabeBexError resetXYZAdjustment()
    {
      // Mechanics are not reset between the single resets; each step runs only if all earlier ones
      // succeeded. The PX vial detection reset returns nothing that is checked.
      DrabeBexError err = resetXYAdjustment(false);
      if (!err.isSet())
      {
        err = resetZAdjustment(false);
      }
      if (!err.isSet())
      {
        if (isPXTypeDetected())
        {
          err = resetRinsingStationAdj(false);
          if (!err.isSet())
          {
            err = resetRotationAdj(false);
            if (!err.isSet())
            {
              resetPXVialDetectionAdj();
            }
          }
        }
        else if (isKFTypeDetected())
        {
          // The KF rotation reset uses the overload that resets mechanics as well.
          err = resetRotationAdj();
        }
      }
      return err;
    }

    private DrabeBexError checkAndResolveHomingError(EDrabeBexXYZAdjustments adjustment)
    {
      // Works on the last recorded device error, not on the error returned by the caller's reset.
      DrabeBexError err = getLastError();
      switch (adjustment)
      {
        case EDrabeBexXYZAdjustments.rackAndArmAdj:
          // abort operations on homing failure due to stop or close
          if (err.isSet() && (err.errorCode == 409))
          {
            err = resetXYAdjustment();
          }
          break;
        case EDrabeBexXYZAdjustments.towerAdj:
          if (err.isSet())
            err = resetZAdjustment();
          break;
        case EDrabeBexXYZAdjustments.rinsingStationAdj:
          if (err.isSet())
          {
            err = resetRinsingStationAdj();
          }
          break;
      }
      return err;
    }

    private DrabeBexError checkInvalidBeakerHeightError(DrabeBexError err, uint beakerHeight_dmm)
    {
      // Error code 5 from the beaker height message is turned into a parameter error naming the
      // height in mm.
      if (err.isSet() && err.errorCode == 5 &&
         err.errorSource == DrabeBexError.convertMessageIdToString(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetBeakerHeight))
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Beaker Height", "Invalid beaker height: " + beakerHeight_dmm / 10);
      }
      return err;
    }

    /// <summary>
    /// Steps down the LARS details to meet rack adjustment criteria and
    /// prevents rack skipping due to impact with closely fixed titration head. 
    /// </summary>
    /// <param name="beakerHeight">Beaker height in mm</param>
    public DrabeBexError startZAdjustmentFromLARS(uint beakerHeight)
    {
      return startZAdjustment(beakerHeight, true);
    }

    public DrabeBexError startZAdjustment(uint beakerHeight, bool changePositions)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      // convert from NIO message in mm to dmm as used by machine (eg 119mm to 1190dmm):
      beakerHeight *= 10;
      if ((beakerHeight < 0) || (beakerHeight > 5000))
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Beaker Height", "Invalid beaker height: " + beakerHeight / 10 + "(Limit: 500)");
        return err;
      }
      try
      {
        // get instrument data and available steppers
        DrabeBexInstrumentInfo info = getInstrumentInfo();
        DrabeBexDiagnosticsResults diagResults = runDiagnostics();

        Thread.Sleep(100);

        aliquotationHead = getTitrationHead() == EModernTimes_TitrationHead.eModernTimesTitrationHead_Aliquotation;
        if (info.deviceType == EModernTimes_DeviceType.Max)
        {
          maxNotPro = true;
        }
        else
        {
          maxNotPro = false;
        }

        Thread.Sleep(100);

        // traverse titration head
        if (diagResults.PCA9575_Z2_available)
        {
          towerB_available = true;
        }
        else
        {
          towerB_available = false;
        }
        Thread.Sleep(100);

        // Tower A is set first; tower B only if present. Each call waits for an echo of tower
        // index and height.
        device.setBeakerHeight(0, beakerHeight);
        if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetBeakerHeight, rackTestPos, new uint[] { 0, beakerHeight }, ref err)) {
          return checkInvalidBeakerHeightError(err, beakerHeight);
        }

        // start operation on tower B only for max / pro
        if (towerB_available)
        {
          device.setBeakerHeight(1, beakerHeight);
          if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetBeakerHeight, rackTestPos, new uint[] { 1, beakerHeight }, ref err)) {
            return checkInvalidBeakerHeightError(err, beakerHeight);
          }
        }

        // reset mechanics
        err = resetMechanics();
        if (err.isSet())
        {
          // abort operations on emergency stop or close
          return err;
        }

        // get rack type and beaker number
        if (!checkRack())
        {
          DrabeBexError val = new DrabeBexError();
          val.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_RackType, "Rack Type invalid", "Rack type detected: " + rackType.ToString());
          return val;
        }

        // are we 'in between' two beakers (always true for PX type racks)
        int xRackAdjust = 1;
        if (towerB_available)
        {
          xRackAdjust = 2;
        }

        // calculate positions outside rack adjustment positions
        int nrOfBeakers = RackParameters.getRackParameter(rackType, towerB_available, aliquotationHead).numberOfBeakers[0];

        // Spacing between the four adjustment beakers, at least 2. Example: 24 beakers, start 1
        // gives 1, 7, 13, 19; 6 beakers give spacing 2 and 1, 3, 5, then 7 is capped to 6.
        int averageAdjPositions = nrOfBeakers / 4;
        if (averageAdjPositions <= 1)
        {
          averageAdjPositions = 2;
        }

        for (int i = 0; i < 4; i++)
        {
          if (changePositions)
          {
            if (xRackAdjust + i * averageAdjPositions > nrOfBeakers) // > instead of >= to keep pos 1 on small racks
            {
              zAdjustmentBeakers[i] = nrOfBeakers;
            }
            else
            {
              zAdjustmentBeakers[i] = xRackAdjust + i * averageAdjPositions;
            }
          }
          else
          {
            // Without changePositions all four measurements use the start beaker.
            zAdjustmentBeakers[i] = xRackAdjust;
          }
          // All four done flags are cleared so averages are only formed after a full new set of
          // measurements.
          zAdjustmentBeakersDone[i] = false;
        }

        if (isPXTypeDetected())
        {
          // On PX the tower offset is temporarily set to the LARS maximum; the old value is kept
          // in oldCalValueZ1 for restoring.
          err = setMaxAllowedZAdjustment_PX();
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    private DrabeBexError cancelZAdjustmentFromLARS(bool bLars)
    {
      DrabeBexError err = new DrabeBexError();
      if (detectDeviceFamily() == EDrabeBexDeviceFamily.PX)
      {
        err = restoreOldZAdjustment_PX(bLars);
      }
      return err;
    }

    private DrabeBexError setMaxAllowedZAdjustment_PX()
    {
      oldCalValueZ1 = getMotorAdjustmentValue(motors.towerA);
      return saveMotorAdjustment(motors.towerA, TOL.maxAvrgPXTowerAdjustmentLARS);
    }

    private DrabeBexError restoreOldZAdjustment_PX(bool bLars)
    {
      // Restores through the manual path so the previous offset is written back as saved value.
      manualCalValueZ1 = oldCalValueZ1;
      return saveZAdjustment(true, bLars);
    }

    /// <summary>
    /// Moves the device to the beaker with respect to the adjusted LARS height. 
    /// Moves the eadjustment tower down and reads the calibration value then. 
    /// </summary>
    /// <param name="beaker">beaker number</param>
    public DrabeBexError zAdjustmentMoveToBeaker(uint beaker)
    {
      return zAdjustmentMoveToBeaker(beaker, true);
    }

    public DrabeBexError zAdjustmentMoveToBeaker(uint beaker, bool bLars)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      // check index
      if (beaker > 4)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Beaker Number", beaker + " (Limit: " + 4 + ")");
        return err;
      }

      try
      {
        EDrabeBexDeviceFamily deviceFamily = detectDeviceFamily();
        Thread.Sleep(200);
        // move rack and arm to positions
        err = moveRackToPosition((uint)zAdjustmentBeakers[beaker]);
        moveArmToVialPosition(ref err);
        if (err.isSet())
        {
          return err;
        }

        Thread.Sleep(200);

        // move tower down and read out position
        // special handling for PX
        if (deviceFamily == EDrabeBexDeviceFamily.PX)
        {
          // PX first lowers the tower with vial detection, with a 30000 time limit, before the
          // regular tower move.
          if (!moveTowerDownAndCheckVialDetecion(EDrabeBexTower.eDrabeBexTower_TowerA, 30000/*max time to move tower*/, ref err))
          {
            return err;
          }
        }

        if (!checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA, ref err))
        {
          return err;
        }

        if (towerB_available)
        {
          // move tower entirely down for the following steps to prevent collision
          Thread.Sleep(200);
          // Tower B's result is checked here; a failure stops before the calculation below.
          if (!checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB, ref err))
          {
            return err;
          }
        }

        // check beaker detection sensor for PX devices
        if (deviceFamily == EDrabeBexDeviceFamily.PX)
        {
          // Without a detected beaker the measured position would be meaningless, so the
          // adjustment stops before any value is stored.
          beakerDetection = getBeakerDetectionSensorDirect(EDrabeBexTower.eDrabeBexTower_TowerA);
          // abort adjustment if no beaker detected
          if (!beakerDetection)
          {
            err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_BeakerDetection, EDrabeBexErrorSource.eDrabeBexErrorSource_BeakerDetection, EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoBeakerDetected_BeakerDetectionSensor);
            return err;
          }
        }

        // calculate z adjustment positions and perform other way round for towerB to gain values with only 1 movement 
        err = CalculateZAdjustmentPosition(beaker, bLars);
        if (err.isSet())
        {
          return err;
        }

        // Towers go back up only after a successful calculation; on a calculation error they
        // remain down.
        Thread.Sleep(200);
        // move tower up and calculate position
        moveTowerUp(EDrabeBexTower.eDrabeBexTower_TowerA);

        if (towerB_available)
        {
          // move tower B up as well
          Thread.Sleep(200);
          moveTowerUp(EDrabeBexTower.eDrabeBexTower_TowerB);
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Moves the device to the beaker with respect to the adjusted LARS height. 
    /// Moves the eadjustment tower down to check the manual adjustment values.
    /// </summary>
    /// <param name="pos">adjust index at title black beaker (index 0-4 included)</param>
    /// <returns>Error that occurred during x,y,z movements for beaker output. Returns error of calculation method else.</returns>
    private DrabeBexError manualZAdjMoveToPos(uint pos)
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      // check index
      if (pos > 4)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Beaker Number", pos + " (Limit: " + 4 + ")");
        return err;
      }

      try
      {
        // set parameters for title black vial and steps to move rack
        err = startZAdjustmentFromLARS(getBeakerHeightInMM());
        if (err.isSet())
        {
          return err;
        }

        // move towers up to be able to move XY mechanics
        moveTowerUp(EDrabeBexTower.eDrabeBexTower_TowerA);
        if (towerB_available)
        {
          moveTowerUp(EDrabeBexTower.eDrabeBexTower_TowerB);
        }

        Thread.Sleep(200);

        // move rack and arm to positions
        err = moveRackToPosition((uint)zAdjustmentBeakers[pos]);
        moveArmToVialPosition(ref err);
        if (err.isSet())
        {
          return err;
        }

        // move tower down and read out position
        Thread.Sleep(200);

        checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerA, ref err);

        if (towerB_available)
        {
          // move tower entirely down for the following steps to prevent collision
          Thread.Sleep(200);
          checkAndMoveTowerDown(EDrabeBexTower.eDrabeBexTower_TowerB, ref err);
        }
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Get steps to flush manual adjustment and save
    /// </summary>
    /// <returns>"Error that occurred during reset mechanics, step calculation or save command for manual adjustment value. Returns unset error else."</returns>
    private DrabeBexError saveManualZAdj()
    {
      DrabeBexError err = new DrabeBexError();
      if (!connectionstate.connected)
      {
        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
        return err;
      }
      try
      {
        // calculate step values
        err = calcManualZAdjPos();
        if (err.isSet())
        {
          return err;
        }

        // save adjustment values
        err = saveZAdjustmentFromLARS(true);
        if (err.isSet())
        {
          return err;
        }

        // move tower down and reset mechanics
        err = resetMechanics();
      }
      catch (CDeviceAdapterException e) { err.handleException(e.Message); e.finalize(); }
      return err;
    }

    /// <summary>
    /// Calculates the position to adjust z on certain beaker.
    /// </summary>
    /// <param name="beaker">Beaker to calculate z adjustment on</param>
    /// <returns>Error that occurs due to invalid beaker number or unexpected adjustment values.</returns>
    protected DrabeBexError CalculateZAdjustmentPosition(uint beaker)
    {
      return CalculateZAdjustmentPosition(beaker, true);
    }

    protected DrabeBexError CalculateZAdjustmentPosition(uint beaker, bool bLars)
    {
      DrabeBexError err = new DrabeBexError();
      // calculate current adjustment value regarding to beaker height on Tower A
      int stepsZatBeaker;

      EDrabeBexTOL_TypeSpecific tolerance = bLars ? EDrabeBexTOL_TypeSpecific.maxTowerAdjustmentLARS : EDrabeBexTOL_TypeSpecific.maxTowerAdjustment;
      // The limit family is derived from the rack, not from the detected device.
      int maxPXTowerAdjustment = getTypeSpecificTOL(tolerance, getDeviceFamilyFromRackType(rack));

      if (rack.family != EModernTimes_RackFamily.eModernTimesRackFamily_PX)
      {
        stepsZatBeaker = RackParameters.CalcStepsZatBeakerPosition(rackType, (int)rack.beakerHeight, false, false);
      }
      else
      {
        stepsZatBeaker = getLiftSteps_PXVial();
      }

      int absZAdjValueTowerA = getAbsPosition(motors.towerA);
      // cal value is always difference between absolut and steps
      calValuesTowerA[beaker] = absZAdjValueTowerA - stepsZatBeaker;
      defaultSamplePos = stepsZatBeaker;
      // store values for z adjustment plots
      absPositionsTowerA[beaker] = absZAdjValueTowerA;

      // check if calibration value is in range
      if (Math.Abs(calValuesTowerA[beaker]) > maxPXTowerAdjustment)
      {
        DrabeBexError valuerr = new DrabeBexError();
        valuerr.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Tower A", Math.Abs(calValuesTowerA[beaker]) + " (Limit: " + maxPXTowerAdjustment + ")");
        return valuerr;
      }

      // calculate current adjustment value regarding to beaker height on Tower B
      if (towerB_available)
      {
        int absZAdjValueTowerB = getAbsPosition(motors.towerB);
        // cal value is always difference between absolut and steps
        calValuesTowerB[beaker] = absZAdjValueTowerB - stepsZatBeaker;
        // store values for z adjustment plots
        absPositionsTowerB[beaker] = absZAdjValueTowerB;

        // check if calibration value is in range
        if (Math.Abs(calValuesTowerB[beaker]) > maxPXTowerAdjustment)
        {
          DrabeBexError valueerror = new DrabeBexError();
          valueerror.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, "Tower B", Math.Abs(calValuesTowerB[beaker]) + " (Limit: " + maxPXTowerAdjustment + ")");
          return valueerror;
        }
      }

      // calculate average z adjustment position regarding to beaker height
      zAdjustmentBeakersDone[beaker] = true;

      // check if all steps are done
      bool success = true;
      // The average is only formed once all four beakers are done.
      for (int i = 0; i < 4; i++)
      {
        success &= zAdjustmentBeakersDone[i];
      }

      // calculate average adjustment position
      if (success)
      {
        int valueTowerA = 0;
        int valueTowerB = 0;
        for (int i = 0; i < 4; i++)
        {
          valueTowerA += calValuesTowerA[i];
          // Tower B values are summed even without a second tower; they are then whatever the
          // array holds.
          valueTowerB += calValuesTowerB[i];
        }
        // Integer division truncates toward zero; example: 250, 260, 255, 262 sum 1027, giving
        // 256.
        int calValueTowerA = valueTowerA / 4;
        int calValueTowerB = valueTowerB / 4;
        // reset calibration values regarding to avoid invalid results due to multiple adjustments
        calValueZ1 = calValueTowerA;
        calValueZ2 = calValueTowerB;
      }

      return err;
    }


    /// <summary>
    /// Calculates the position to adjust z manually.
    /// </summary>
    /// <returns>Error that occurs due to unexpected adjustment values.</returns>
    private DrabeBexError calcManualZAdjPos()
    {
      DrabeBexError err = new DrabeBexError();
      // calculate manual adjustment value regarding to beaker height on Tower A
      int stepsZatBeaker;

      if (rack.family != EModernTimes_RackFamily.eModernTimesRackFamily_PX)
      {
        stepsZatBeaker = RackParameters.CalcStepsZatBeakerPosition(rackType, (int)rack.beakerHeight, false, false);
      }
      else
      {
        stepsZatBeaker = getLiftSteps_PXVial();
      }

      int absZAdjValueTowerA = getAbsPosition(motors.towerA);
      // cal value is always difference between absolut and steps
      manualCalValueZ1 = absZAdjValueTowerA - stepsZatBeaker;

      // calculate manual adjustment value regarding to beaker height on Tower B
      if (towerB_available)
      {
        int absZAdjValueTowerB = getAbsPosition(motors.towerB);
        // cal value is always difference between absolut and steps
        manualCalValueZ2 = absZAdjValueTowerB - stepsZatBeaker;
      }

      return err;
    }

    /// <summary>
    /// Checks the calculated z adjustment positions for outliers
    /// </summary>
    /// <param name="towerId">Tower id</param>
    /// <returns>Error that occurs using difference between lowest and highest adjustment position for one tower</returns>
    private DrabeBexError checkZAdjOutlier(EDrabeBexTower towerId, bool bLars)
    {
      DrabeBexError err = new DrabeBexError();
      // calculate maximum difference between calibration values
      double value;
      int maxTowerAdjustmentOutlier = bLars ? TOL.maxPXTowerAdjustmentOutlierLARS : TOL.maxPXTowerAdjustmentOutlier;
      string towerName;
      int[] allAdjBeakers = new int[4];
      double average;

      // calculate max difference value for Tower B
      if (towerId == EDrabeBexTower.eDrabeBexTower_TowerB)
      {
        for (uint i = 0; i < 4; i++)
        {
          allAdjBeakers[i] = calValuesTowerB[i];
        }
        towerName = "Tower B";
      }
      // Tower A
      else
      {
        for (uint i = 0; i < 4; i++)
        {
          allAdjBeakers[i] = calValuesTowerA[i];
        }
        towerName = "Tower A";
      }
      // calculate average difference value from all calculated adjustment positions
      average = allAdjBeakers.Average();
      foreach (var item in allAdjBeakers)
      {
        value = Math.Abs(item - average);
        if (value > maxTowerAdjustmentOutlier)
        {
          string message = "Outlier detected: Difference between lowest and highest adjustment position too large. Please make sure all vials have the same height and repeat the adjustment.";
          err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_AdjustmentValue, towerName, message + " Difference: " + value.ToString() + " (Limit: " + maxTowerAdjustmentOutlier + ")");
          return err;
        }
      }
      return err;
    }

    /// <summary>
    /// Saves tower adjustment data for Tower A and Tower B.
    /// </summary>
    /// <returns>"Error that occurs due to invalid adjustment values or save command returns invalid value. 
    /// Returns error of PX Tower adjustment save command if adjustment positions are invalid. Returns unset error else."</returns>
    public DrabeBexError saveZAdjustmentFromLARS()
    {
      return saveZAdjustmentFromLARS(false);
    }

    private DrabeBexError saveZAdjustmentFromLARS(bool manualAdj)
    {
      return saveZAdjustment(manualAdj, true);
    }

    public DrabeBexError saveZAdjustment(bool bLars)
    {
      return saveZAdjustment(false, bLars);
    }
  }
}
