namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor
{
    /// <summary>
    /// Methods that can be executed by DrabeBex
    /// </summary>
    public enum DrabeBexMethods
    {
        /// <summary>
        /// Nothing should be executed
        /// </summary>
        Idle,

        /// <summary>
        /// Start Usb test method
        /// </summary>
        UsbTest,

        /// <summary>
        /// Start Led and Buzzer test method
        /// </summary>
        LedAndBuzzerTest,

        /// <summary>
        /// Start Power test method
        /// </summary>
        PowerTest,

        /// <summary>
        /// Reset to basic mechanics position
        /// </summary>
        ResetMechanics,

        /// <summary>
        /// Start Manual rotation of the cane rack in CCW direction method
        /// </summary>
        ManOpRackCCW,

        /// <summary>
        /// Start Manual rotation of the rack in CW direction method
        /// </summary>
        ManOpRackCW,

        /// <summary>
        /// Stop rotation of the cane rack method
        /// </summary>
        StopRackDrive,

        /// <summary>
        /// Run the test of the tower mechanics
        /// </summary>
        RunTowerTestA,

        /// <summary>
        /// Run the test of the tower mechanics
        /// </summary>
        RunTowerTestB,

        /// <summary>
        /// Run the test of Arm A mechanics
        /// </summary>
        RunArmTestA,

        /// <summary>
        /// Run the test of Arm B mechanics
        /// </summary>
        RunArmTestB,

        /// <summary>
        /// Run the test of the rack mechanics
        /// </summary>
        RunRackTest,

        /// <summary>
        /// Manual operation of the upper tower A motor
        /// </summary>
        ManOpTowerA,

        /// <summary>
        /// Manual operation of the upper tower B motor
        /// </summary>
        ManOpTowerB,

        /// <summary>
        /// Run the motor of the Arm A mechanics for a specific time
        /// </summary>
        ManOpArmA,

        /// <summary>
        /// Run the motor of the Arm B mechanics for a specific time
        /// </summary>
        ManOpArmB,

        /// <summary>
        /// Move the tower to the UP position
        /// </summary>
        MoveTowerAUp,

        /// <summary>
        /// Move the tower to the UP position
        /// </summary>
        MoveTowerBUp,

        /// <summary>
        /// Get the rack type
        /// </summary>
        GetRackType,

        /// <summary>
        /// Start Run Beaker Detection Test of Arm A method
        /// </summary>
        RunBeakerDetectionTestA,

        /// <summary>
        /// Start Run Beaker Detection Test of Arm B method
        /// </summary>
        RunBeakerDetectionTestB,

        /// <summary>
        /// Start Run Sample Rack Detection Test method
        /// </summary>
        RunRackDetectionTest,

        /// <summary>
        /// Start Run Smart Sample Sensor Detection Test of Arm A method
        /// </summary>
        RunSmartSensorDetectionTestA,

        /// <summary>
        /// Start Run Smart Sample Sensor Detection Test of Arm B method
        /// </summary>
        RunSmartSensorDetectionTestB,

        /// <summary>
        /// Start Pump 1 Test method
        /// </summary>
        RunPump1Test,

        /// <summary>
        /// Start Pump 2 Test method
        /// </summary>
        RunPump2Test,

        /// <summary>
        /// Start Pump 3 Test method
        /// </summary>
        RunPump3Test,

        /// <summary>
        /// Start Pump 4 Test method
        /// </summary>
        RunPump4Test,

        /// <summary>
        /// Start Pump 5 Test method
        /// </summary>
        RunPump5Test,

        /// <summary>
        /// Start Pump 6 Test method
        /// </summary>
        RunPump6Test,

        /// <summary>
        /// Start Pump 1 clockwise method
        /// </summary>
        RunPump1Cw,

        /// <summary>
        /// Start Pump 2 clockwise method
        /// </summary>
        RunPump2Cw,

        /// <summary>
        /// Start Pump 3 clockwise method
        /// </summary>
        RunPump3Cw,

        /// <summary>
        /// Start Pump 4 clockwise method
        /// </summary>
        RunPump4Cw,

        /// <summary>
        /// Start Pump 5 clockwise method
        /// </summary>
        RunPump5Cw,

        /// <summary>
        /// Start Pump 6 clockwise method
        /// </summary>
        RunPump6Cw,

        /// <summary>
        /// Start Pump 1 counter clockwise method
        /// </summary>
        RunPump1Ccw,

        /// <summary>
        /// Start Pump 2 counter clockwise method
        /// </summary>
        RunPump2Ccw,

        /// <summary>
        /// Start Pump 3 counter clockwise method
        /// </summary>
        RunPump3Ccw,

        /// <summary>
        /// Start Pump 4 counter clockwise method
        /// </summary>
        RunPump4Ccw,

        /// <summary>
        /// Start Pump 5 counter clockwise method
        /// </summary>
        RunPump5Ccw,

        /// <summary>
        /// Start Pump 6 counter clockwise method
        /// </summary>
        RunPump6Ccw,

        /// <summary>
        /// Start stirrer 1 method
        /// </summary>
        RunStirrer1,

        /// <summary>
        /// Start stirrer 2 method
        /// </summary>
        RunStirrer2,

        /// <summary>
        /// Start stirrer 3 method
        /// </summary>
        RunStirrer3,

        /// <summary>
        /// Start stirrer 4 method
        /// </summary>
        RunStirrer4,

        /// <summary>
        /// Start stirrer 5 method
        /// </summary>
        RunStirrer5,

        /// <summary>
        /// Start stirrer 6 method
        /// </summary>
        RunStirrer6,

        /// <summary>
        /// Stop stirrer 1 method
        /// </summary>
        StopStirrer1,

        /// <summary>
        /// Stop stirrer 2 method
        /// </summary>
        StopStirrer2,

        /// <summary>
        /// Stop stirrer 3 method
        /// </summary>
        StopStirrer3,

        /// <summary>
        /// Stop stirrer 4 method
        /// </summary>
        StopStirrer4,

        /// <summary>
        /// Stop stirrer 5 method
        /// </summary>
        StopStirrer5,

        /// <summary>
        /// Stop stirrer 6 method
        /// </summary>
        StopStirrer6,

        /// <summary>
        /// Start Stirrer 1 Test method
        /// </summary>
        RunStirrer1Test,

        /// <summary>
        /// Start Stirrer 2 Test method
        /// </summary>
        RunStirrer2Test,

        /// <summary>
        /// Start Stirrer 3 Test method
        /// </summary>
        RunStirrer3Test,

        /// <summary>
        /// Start Stirrer 4 Test method
        /// </summary>
        RunStirrer4Test,

        /// <summary>
        /// Start Stirrer 5 Test method
        /// </summary>
        RunStirrer5Test,

        /// <summary>
        /// Start Stirrer 6 Test method
        /// </summary>
        RunStirrer6Test,

        /// <summary>
        /// Start Cover Up 1 Test method
        /// </summary>
        RunCoverUp1Test,

        /// <summary>
        /// Start Cover Up 2 Test method
        /// </summary>
        RunCoverUp2Test,

        /// <summary>
        /// Start Cover Up 3 Test method
        /// </summary>
        RunCoverUp3Test,

        /// <summary>
        /// Start Cover Up 4 Test method
        /// </summary>
        RunCoverUp4Test,

        /// <summary>
        /// Start Function Board Counter Test method
        /// </summary>
        GetFunctionBoardCounter,

        /// <summary>
        /// Beep the device
        /// </summary>
        Beep,

        /// <summary>
        /// Start X and Y Arm position adjustment method
        /// </summary>
        StartXyAdjustment,

        /// <summary>
        /// Saves the adjusted values to the device
        /// </summary>
        SaveXyAdjustment,

        /// <summary>
        /// Check the Arm position beakers in the opposite rack position for Arm A or Arm B adjustment method
        /// </summary>
        CheckOppositeBeakerPosition,

        /// <summary>
        /// Check the Arm position beakers in the last Arm positions for Arm A or Arm B
        /// </summary>
        CheckLastBeakerPosition,

        /// <summary>
        /// Start X and Y Arm position reset adjustment method
        /// </summary>
        ResetXyAdjustment,

        /// <summary>
        /// Start Z position of the tower reset adjustment method
        /// </summary>
        ResetZAdjustment,

        /// <summary>
        /// Start Z position of the tower reset adjustment method
        /// </summary>
        ResetRotationAdjustment,

        /// <summary>
        /// Step in the Y position of the Arm A adjustment between 0-72
        /// </summary>
        ArmAAdjustmentStepIn,

        /// <summary>
        /// Step in the Y position of the Ar B adjustment between 0-72
        /// </summary>
        ArmBAdjustmentStepIn,

        /// <summary>
        /// Step out the Y position of the Arm A adjustment between 72-0
        /// </summary>
        ArmAAdjustmentStepOut,

        /// <summary>
        /// Step out the Y position of the Arm B adjustment between 72-0
        /// </summary>
        ArmBAdjustmentStepOut,

        /// <summary>
        /// Rotate Rack CW position of the Arm adjustment
        /// </summary>
        RotateRackCw,

        /// <summary>
        /// Rotate Rack CCW position of the Arm adjustment
        /// </summary>
        RotateRackCcw,

        /// <summary>
        /// Step up the rotation position of the Arm adjustment
        /// </summary>
        RotationAdjustmentStepUp,

        /// <summary>
        /// Step up the rotation position of the Arm adjustment
        /// </summary>
        RotationAdjustmentStepDown,

        /// <summary>
        /// Step up the rotation position of the Px Arm adjustment
        /// </summary>
        PxRotationAdjustmentStepUp,

        /// <summary>
        /// Step up the rotation position of the Px Arm adjustment
        /// </summary>
        PxRotationAdjustmentStepDown,

        /// <summary>
        /// Start a rotation adjustment method
        /// </summary>
        StartRotationAdjustment,

        /// <summary>
        /// Start a rotation adjustment method
        /// </summary>
        StartPxRotationAdjustment,

        /// <summary>
        /// Saves the adjusted values to the device
        /// </summary>
        SavePxRotationAdjustment,

        /// <summary>
        /// Saves the adjusted values to the device
        /// </summary>
        SaveRotationAdjustment,

        /// <summary>
        /// Check the rotation position of the arm adjustment method
        /// </summary>
        CheckRotationAdjustment,

        /// <summary>
        /// Starts the Kf air pump
        /// </summary>
        StartKfAirPump,

        /// <summary>
        /// Stops the Kf air pump
        /// </summary>
        StopKfAirPump,

        /// <summary>
        /// Starts the Kf oven fan
        /// </summary>
        StartKfOvenFan,

        /// <summary>
        /// Stops the Kf oven fan
        /// </summary>
        StopKfOvenFan,

        /// <summary>
        /// Starts the Kf HeatingTube
        /// </summary>
        StartKfHeatingTube,

        /// <summary>
        /// Stops the Kf HeatingTube
        /// </summary>
        StopKfHeatingTube,

        /// <summary>
        /// Starts the Kf Stop-Valve
        /// </summary>
        StartKfStopValve,

        /// <summary>
        /// Stops the Kf Stop-Valve
        /// </summary>
        StopKfStopValve,

        /// <summary>
        /// Stops the Pump 1
        /// </summary>
        StopPump1,

        /// <summary>
        /// Stops the Pump 2
        /// </summary>
        StopPump2,

        /// <summary>
        /// Stops the Pump 3
        /// </summary>
        StopPump3,

        /// <summary>
        /// Stops the Pump 4
        /// </summary>
        StopPump4,

        /// <summary>
        /// Stops the Pump 5
        /// </summary>
        StopPump5,

        /// <summary>
        /// Stops the Pump 6
        /// </summary>
        StopPump6,

        /// <summary>
        /// Start sample inner test method
        /// </summary>
        RunSmartSampleInnerTest,

        /// <summary>
        /// Start sample outer test method
        /// </summary>
        RunSmartSampleOuterTest,

        /// <summary>
        /// Start barcode inner test method
        /// </summary>
        RunBarcodeInnerTest,

        /// <summary>
        /// Start barcode outer test method
        /// </summary>
        RunBarcodeOuterTest,

        /// <summary>
        /// Start barcode px test method
        /// </summary>
        RunBarcodePxTest,

        /// <summary>
        /// Start Z position of ARM A or Arm B adjustment method
        /// </summary>
        StartZAdjustment,

        /// <summary>
        /// Saves the Z adjustment value to the device
        /// </summary>
        SaveZAdjustment,

        /// <summary>
        /// In the Z adjustment move the beaker to Arm A and Arm B
        /// </summary>
        ZAdjustmentMoveToBeaker,

        /// <summary>
        /// Start Oven Temperature test method
        /// </summary>
        RunOvenTemperatureTest,

        /// <summary>
        /// Start Gas Flow test method
        /// </summary>
        RunGasFlowTest,

        /// <summary>
        /// Stop Oven method
        /// </summary>
        StopOven,

        /// <summary>
        /// Stop Gas Flow test method
        /// </summary>
        StopGasFlow,

        /// <summary>
        /// Start Gas Flow adjustment method
        /// </summary>
        StartGasFlowAdjustment,

        /// <summary>
        /// Start Gas Flow adjustment part two method
        /// </summary>
        StartGasFlowAdjustmentPartTwo,

        /// <summary>
        /// Start Gas Flow adjustment part three method
        /// </summary>
        PerformGasFlowAdjustment,

        /// <summary>
        /// Saves the adjusted Gas Flow values to the device
        /// </summary>
        SaveGasFlowAdjustment,

        /// <summary>
        /// Starts the fill pump method
        /// </summary>
        StartFillPump,

        /// <summary>
        /// Starts the rinse pump method
        /// </summary>
        StartRinsePump,

        /// <summary>
        /// Starts the dry pump method
        /// </summary>
        StartDryPump,

        /// <summary>
        /// Stops the fill pump method
        /// </summary>
        StopFillPump,

        /// <summary>
        /// Stops the rinse pump method
        /// </summary>
        StopRinsePump,

        /// <summary>
        /// Stops the dry pump method
        /// </summary>
        StopDryPump,

        /// <summary>
        /// Starts the standard Px Test
        /// </summary>
        StartStandardPxTest,

        /// <summary>
        /// Starts the extended Px Test
        /// </summary>
        StartExtendedPxTest,

        /// <summary>
        /// Stops the standard Px Test
        /// </summary>
        StopStandardPxTest,

        /// <summary>
        /// Stops the extended Px Test
        /// </summary>
        StopExtendedPxTest,

        /// <summary>
        /// Start Safety Cover Test method
        /// </summary>
        StartPxSafetyCoverTest,

        /// <summary>
        /// Run Px Sensor Test
        /// </summary>
        RunPxVialDetectionTest,

        /// <summary>
        /// Start rinsing station adjustment method
        /// </summary>
        StartPxRinsingStationAdjustment,

        /// <summary>
        /// Saves the rinsing station adjustment values to the device
        /// </summary>
        SavePxRinsingStationAdjustment,

        /// <summary>
        /// Start rinsing station reset adjustment method
        /// </summary>
        ResetPxRinsingStationAdjustment,

        /// <summary>
        /// Step in the Y position of the rinsing station adjustment between 0-72
        /// </summary>
        PxRinsingStationArmAdjustmentStepIn,

        /// <summary>
        /// Step out the Y position of the rinsing station adjustment between 72-0
        /// </summary>
        PxRinsingStationArmAdjustmentStepOut
    }
}
