/*
 * Runs two PX hardware routines as state machines and wraps gas-flow control for the air pump or
 * stop valve. The vial detection check (smPXVialDetectionCheck) and the pressure leakage test
 * (smPXPLT) each start with an init step and advance one state per loop pass while isTestActive()
 * holds. They normally end in a finish method that resets hardware, keeps the first error of the
 * run and calls finalizeAsyncTest. Both share linkedCts for cancellation, and the vial check can
 * pause for the user through evtContinueTest. The leakage test builds pressure with the fill pump,
 * holds it, then measures the released pressure, while the gas-flow methods send device commands
 * and wait for each acknowledgement through receiverThread before sending the next.
 */
using System;
using System.Diagnostics;
using DeviceAdapter;
using System.Threading.Tasks;
using System.Threading;
using time;

namespace jalraRio
{
    public partial class CJalraRio
    {
        ///<summary>Private funtions and variables</summary>
        #region PRIVATE_STUFF
        private DrabeBexError setPressureNotifications(bool on)
        {
            // Switches channel 133u on or off with notification, then blocks until the matching
            // acknowledgement arrives; err is passed by ref to that wait, and adapter exceptions
            // below are also folded into it.
            var err = new DrabeBexError();
            try
            {
                device.setChannelStateWithNotif(133u, on);
                // The expected parameter array carries the channel number 133u and IGNORE_PARAM
                // alongside the message id, tying the wait to this channel's command.
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelStateWithNotif, rackTestPos,
                                new UInt32[] {133u, IGNORE_PARAM}, ref err);
            }
            catch (CDeviceAdapterException e)
            {
                // Adapter exceptions become the returned error instead of propagating; finalize()
                // is called on the exception after its message has been copied.
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }
        #endregion

        #region PX_START_N_STOP_ROUTINES
        #region IN_LIB_START_N_STOP_ROUTINES
        /// <summary>
        /// Blocks the calling thread for up to 2000 ms until another thread signals
        /// waitHandlePressureNotifReceived, and reports NoPressureNotif from the pressure sensor
        /// source if no signal arrives in time.
        /// </summary>
        private DrabeBexError waitForPXPressureNotification()
        {
            var err = new DrabeBexError();
            // Reset comes first so that a signal left from an earlier notification cannot satisfy
            // this wait; only a Set after this line counts.
            waitHandlePressureNotifReceived.Reset();
            var result = waitHandlePressureNotifReceived.WaitOne(2000);
            if (result == false)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureSensor, EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                                               EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_NoPressureNotif);
            }
            return err;
        }
        #endregion

        #region PX_VIAL_DETECTION_CHECK_ROUTINES
        /// <summary>
        /// Checks the PX vial sensor on two rack positions, then confirms that an empty position is
        /// reported as empty. State flow: start runs init, checkVialDetection visits rackPos0 and
        /// rackPos1, checkNoVialDetection moves to emptyRackPos, and finalize resets mechanics and
        /// returns res. If isTestActive() turns false first, the loop ends and res is returned
        /// without the finalize step.
        /// </summary>
        private async System.Threading.Tasks.Task<DrabeBexPXVialDetectionResults>
                smPXVialDetectionCheck(UInt32 rackPos0,
                                        UInt32 rackPos1,
                                        UInt32 emptyRackPos)
        {
            var res = new DrabeBexPXVialDetectionResults();
            var tempErr = new DrabeBexError();

            EPXVialDetectionCheckState state = EPXVialDetectionCheckState.start;

            // Start value only; it is overwritten with rackPos0 or rackPos1 before the first use.
            UInt32 rackPos = (UInt32) EModernTimes_RackPositionId.eModernTimes_RackPXOneInside;
            while (isTestActive())
            {
                switch (state)
                {
                    case EPXVialDetectionCheckState.start:
                        // A failed init, including a cancellation detected inside it, goes
                        // straight to finalize and skips every sensor check.
                        res.error = this.initPXVialDetectionCheck(this.linkedCts.Token);
                        if (res.error.isSet())
                        {
                            state = EPXVialDetectionCheckState.finalize;
                        }
                        else
                        {
                            state = EPXVialDetectionCheckState.checkVialDetection;
                        }
                        break;
                    case EPXVialDetectionCheckState.checkVialDetection:
                        // Both positions are handled in a single pass of this state. A break
                        // inside the for loop leaves only that loop, with state already set to
                        // finalize, and the outer break then ends the pass.
                        for (int i = 0; i < 2; i++)
                        {
                            bool pxVialDetected = false;
                            bool classicBeaker = false;
                            switch (i)
                            {
                                case 0:
                                    rackPos = rackPos0;
                                    break;
                                case 1:
                                    rackPos = rackPos1;
                                    break;
                            }

                            // The first position is used as given. Before the second,
                            // prepareNextPos_pxOne runs; without a rack drive it moves the arm
                            // home, replaces rackPos with the PX-one-inside position and waits for
                            // the user to insert a vial without cap.
                            if (i > 0)
                            {
                                res.error = prepareNextPos_pxOne(EDrabeBexUserInstruction.insertVialWithoutCap, ref rackPos);
                                if (res.error.isSet())
                                {
                                    state = EPXVialDetectionCheckState.finalize;
                                    break;
                                }
                            }

                            // The blocking detection routine runs on a pool thread so the await
                            // frees this method's caller; the lambda captures rackPos and reads it
                            // when the task runs.
                            res.error = await Task.Run(() =>
                             {
                                 return this.checkBeakerDetectionReset(EDrabeBexTower.eDrabeBexTower_TowerA, false, rackPos);
                             });
                            // A clear error means a beaker was detected at this position, so both
                            // flags become true and the tower returns to its home lift position
                            // before the next check.
                            if (!res.error.isSet())
                            {
                                pxVialDetected = true;
                                classicBeaker = true;
                                // The move reports failure through tempErr, which then replaces
                                // res.error; 20000 is the timeout handed to the move.
                                if (!this.moveTowerToRelPositionAndCheck(EDrabeBexTower.eDrabeBexTower_TowerA,
                                                                    EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, 20000, ref tempErr))
                                {
                                    res.error = tempErr;
                                    state = EPXVialDetectionCheckState.finalize;
                                }
                                else
                                {
                                    // The last successful position leaves the state at
                                    // checkNoVialDetection, so the next loop pass checks the empty
                                    // position.
                                    state = EPXVialDetectionCheckState.checkNoVialDetection;
                                }
                            }
                            else
                            {
                                // Any error, including PXNoVialDetection, leaves the for loop via
                                // break before this position's flags are stored below, and
                                // res.error keeps the error from the detection routine.
                                if (res.error.errorCode == (UInt32) EDrabeBexErrorCode.eDrabeBexErrorCode_PXNoVialDetection)
                                {
                                    pxVialDetected = true;
                                    state = EPXVialDetectionCheckState.finalize;
                                    break;
                                }
                                else
                                {
                                    state = EPXVialDetectionCheckState.finalize;
                                    break;
                                }
                            }

                            // Stores this position's flags: index 0 goes to the _pos0 fields and
                            // index 1 to the _pos1 fields.
                            switch (i)
                            {
                                case 0:
                                    res.pxVialDetectionSensor_pos0 = pxVialDetected;
                                    res.classicBeakerDetectionSensor_pos0 = classicBeaker;
                                    break;
                                case 1:
                                    res.pxVialDetectionSensor_pos1 = pxVialDetected;
                                    res.classicBeakerDetectionSensor_pos1 = classicBeaker;
                                    break;
                            }

                            // Cancellation is checked after each position; an error already in
                            // res.error is kept, and the cancel error is only used when none is
                            // set.
                            if (this.isCancellationRequested(this.linkedCts.Token, ref tempErr))
                            {
                                if (!res.error.isSet())
                                {
                                    res.error = tempErr;
                                }
                                state = EPXVialDetectionCheckState.finalize;
                                break;
                            }
                        }
                        break;
                    case EPXVialDetectionCheckState.checkNoVialDetection:
                        // Without a rack drive the user is asked to remove the vial and
                        // emptyRackPos is replaced with the PX-one-inside position; with a rack
                        // drive, emptyRackPos is used unchanged.
                        res.error = prepareNextPos_pxOne(EDrabeBexUserInstruction.removeVial, ref emptyRackPos);
                        if (res.error.isSet())
                        {
                            state = EPXVialDetectionCheckState.finalize;
                            break;
                        }
                        else
                        {
                            res.error = await Task.Run(() =>
                                 { return this.checkBeakerDetectionReset(EDrabeBexTower.eDrabeBexTower_TowerA, false, emptyRackPos); });
                            // Positive case: Tower stopped at position and no beaker was detected.
                            if (res.error.errorCode == (UInt32)EDrabeBexErrorCode.eDrabeBexErrorCode_EmptyRackPositionReached)
                            {
                                res.emptyPosition = true;
                                res.success = true;

                                // A fresh error replaces the expected EmptyRackPositionReached
                                // code, so finishPXVialDetectionCheck and checkOverallResult do
                                // not count it as a failure.
                                res.error = new DrabeBexError();

                                state = EPXVialDetectionCheckState.finalize;
                            }
                            // Negative cases:
                            else if (!res.error.isSet() 
                                        || res.error.errorCode == (UInt32)EDrabeBexErrorCode.eDrabeBexErrorCode_PXNoVialDetection)
                            {
                                // A clear result means something was detected at the empty
                                // position, and a PXNoVialDetection result is handled the same
                                // way; both end as PXNoVialDetection with the
                                // BeakerDetectedUnexpectedly detail.
                                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXNoVialDetection,
                                                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXVialDetection,
                                                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_BeakerDetectedUnexpectedly_PXVialSensor);
                                state = EPXVialDetectionCheckState.finalize;
                            }
                            // Any other errors
                            else
                            {     
                                // Other errors from the detection routine are passed on to
                                // finalize as they are.
                                state = EPXVialDetectionCheckState.finalize;
                            }
                        }
                        break;
                    case EPXVialDetectionCheckState.finalize:
                        // finalize always returns from the method, so it runs at most once per
                        // call.
                        this.finishPXVialDetectionCheck(ref res);
                        return res;
                }
                // Thread.Sleep blocks whichever thread runs this continuation for 50 ms between
                // state passes.
                Thread.Sleep(50);
            }

            return res;
        }

        /// <summary>
        /// Does nothing when the rack drive is available and leaves rackPos untouched. Otherwise it
        /// moves arm A to the PX home position with a 10000 timeout, points rackPos at the
        /// PX-one-inside position and blocks until the user continues the test. If the arm move
        /// fails, its error is returned before any prompt and rackPos is left unchanged.
        /// </summary>
        private DrabeBexError prepareNextPos_pxOne(EDrabeBexUserInstruction instruction, ref UInt32 rackPos)
        {
            var err = new DrabeBexError();
            if (!this.isRackDriveAvailable())
            {
                if(!this.moveArmToRelPositionAndCheck(EDrabeBexTower.eDrabeBexTower_TowerA, EModernTimes_ArmPositionId.eModernTimes_ArmPositionPX_Home, 
                                                            10000, ref err))
                {
                    return err;
                }
                rackPos = (UInt32)EModernTimes_RackPositionId.eModernTimes_RackPXOneInside;

                // Pause the test until userContinueTest has been called
                this.evtContinueTest.Reset();
                // The state switches to waitingForUser before the prompt is raised, and back to
                // running only after evtContinueTest is set. WaitOne has no timeout, so this
                // thread waits as long as the user takes.
                this.updateTestState(EDrabeBexTestState.waitingForUser, true);
                this.onEvtUserInputRequired(instruction);
                this.evtContinueTest.WaitOne();
                this.updateTestState(EDrabeBexTestState.running, true);
            }
            return err;
        }
        #endregion

        #region PX_PRESSURE_LEAKAGE_TEST_ROUTINES
        /// <summary>
        /// Runs the pressure leakage test through the states start (init), checkInitialPressure,
        /// buildPressure, holdPressure and finalize; finalize releases pressure, deinitializes the
        /// pump and returns res. A set error jumps to finalize, and holdPressure goes there
        /// whatever its outcome. An OperationCanceledException from a Task.Run step becomes a
        /// UserCancel result that is still finalized. isMeasCellConnected only selects the longer
        /// build-up timeout.
        /// </summary>
        private async System.Threading.Tasks.Task<DrabeBexPXPressureLeakageResults> smPXPLT(bool isMeasCellConnected = false)
        {
            EPXPLTState state = EPXPLTState.start;
            // res starts with its tolerance limits filled in, so each later step only stores a
            // measured value.
            var res = this.loadTolerances_pxPLT();

            while (isTestActive())
            {
                try
                {
                switch (state)
                {
                    case EPXPLTState.start:
                        // The next state is set before the await, so a clear init needs no further
                        // assignment; an init error overrides it below.
                        state = EPXPLTState.checkInitialPressure;
                        // Task.Run (): Throws an unknown ex of type 'System.OperationCanceledException' sometimes
                        res.error = await Task.Run(() => { return initPXPLT(this.linkedCts.Token); }, this.linkedCts.Token);
                        if (res.error.isSet())
                        {
                            state = EPXPLTState.finalize;
                        }
                        break;
                    case EPXPLTState.checkInitialPressure:
                        // Task.Run (): Throws an unknown ex of type 'System.OperationCanceledException' sometimes
                        await Task.Run(() => { this.checkInitialPressure(ref res, this.linkedCts.Token); }, this.linkedCts.Token);
                        if (res.error.isSet())
                        {
                            state = EPXPLTState.finalize;
                        }
                        else
                        {
                            state = EPXPLTState.buildPressure;
                        }
                        break;
                    case EPXPLTState.buildPressure:
                        // Task.Run (): Throws an unknown ex of type 'System.OperationCanceledException' sometimes
                        if (!await Task.Run(() => { return this.PXPLTPressureBuilding(isMeasCellConnected, ref res, this.linkedCts.Token); }, this.linkedCts.Token))
                        {
                            state = EPXPLTState.finalize;
                        }
                        else
                        {
                            state = EPXPLTState.holdPressure;
                        }
                        break;
                    case EPXPLTState.holdPressure:
                        // The hold result is not branched on; its error and measured values stay
                        // in res for finishPXPLT to evaluate.
                        await Task.Run(() => { return this.PXPLTHoldPressure(ref res, this.linkedCts.Token); }, this.linkedCts.Token);
                        state = EPXPLTState.finalize;
                        break;
                    case EPXPLTState.finalize:
                        this.finishPXPLT(ref res);
                        return res;
                }
                }
                catch (OperationCanceledException)
                {
                    // Any earlier error is replaced with UserCancel, and finishPXPLT still runs,
                    // so pressure is released and the pump deinitialized after a cancel too.
                    res.error = new DrabeBexError();
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    this.updateTestState(EDrabeBexTestState.cancelRequested, true);
                    this.finishPXPLT(ref res);
                    return res;
                }
                Thread.Sleep(50);
            }

            // Reached only when isTestActive() turns false; res is then returned without
            // finishPXPLT.
            return res;
        }

        /// <summary>
        /// Checks the connection and PX device family, resets mechanics, then checks for
        /// cancellation; each failing step returns its error at once, so later steps never run.
        /// </summary>
        private DrabeBexError initPXVialDetectionCheck(CancellationToken token)
        {
            var err = this.checkPXVialDetectionCheckPreReqs();
            if (err.isSet())
            {
                return err;
            }
            err = this.resetMechanics();
            if (err.isSet())
            {
                return err;
            }
            // The cancellation check writes its error into err by ref; its bool result is not
            // needed because err is returned either way.
            this.isCancellationRequested(token, ref err);

            return err;
        }

        /// <summary>
        /// The connection is checked first, so detectDeviceFamily is only queried on a connected
        /// device.
        /// </summary>
        private DrabeBexError checkPXVialDetectionCheckPreReqs()
        {
            var e = new DrabeBexError();
            if (!connectionstate.connected)
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return e;
            }

            // First: Check if device family is Px
            EDrabeBexDeviceFamily family = this.detectDeviceFamily();
            if (family != EDrabeBexDeviceFamily.PX)
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_WrongType,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_HwConfig,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPXFunctionBoard);
                return e;
            }

            return e;
        }

        /// <summary>
        /// Resets mechanics whatever the outcome. res.error from the run is kept if set, otherwise
        /// the reset error is used; then the overall result is evaluated and the async test is
        /// closed. Returns true when no error remains.
        /// </summary>
        private bool finishPXVialDetectionCheck(ref DrabeBexPXVialDetectionResults res)
        {

            var err = new DrabeBexError();
            err = this.resetMechanics();
            if (!res.error.isSet())
            {
                res.error = err;
            }

            res.checkOverallResult();
            this.finalizeAsyncTest();

            return !res.error.isSet();
        }
        #endregion

        #region PX_PRESSURE_LEAKAGE_TEST_ROUTINES
        /// <summary>
        /// Steps in order: prerequisites, mechanics reset, cancel check, tower to the PX vial
        /// position, cancel check, optional pressure log file, pressure notifications. The first
        /// set error is returned and the later steps are skipped, so no hardware is prepared after
        /// a failed check.
        /// </summary>
        private DrabeBexError initPXPLT(CancellationToken token)
        {
            var err = new DrabeBexError();
            err = this.checkPXPLTPreReqs();
            if (err.isSet())
            {
                return err;
            }
            err = this.resetMechanics();
            if (err.isSet())
            {
                return err;
            }
            if (this.isCancellationRequested(token, ref err))
            {
                return err;
            }

            err = this.preparePXPLT();
            if (err.isSet())
            {
                return err;
            }
            if (this.isCancellationRequested(token, ref err))
            {
                return err;
            }

            // Logging depends on pxPressureLoggingActive_global; when it is on, the log file is
            // created before pressure notifications are activated.
            if (pxPressureLoggingActive_global)
            {
                err = createPXPressureLogFile(pxPressureLogFilePath, "pxPressureLeakageTest");
                if (err.isSet())
                {
                    return err;
                }
            }

            err = this.activatePressureNotifications();

            return err;
        }

        /// <summary>
        /// Checks the connection, fill pump, pressure sensor, sample valve 1 and waste valve in
        /// that order, returning NotPresent for the first one missing; the waste valve is reported
        /// with the PXValve3 source.
        /// </summary>
        private DrabeBexError checkPXPLTPreReqs()
        {
            var e = new DrabeBexError();
            if (!connectionstate.connected)
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return e;
            }

            if (!this.detectPXPump(EDrabeBexPXPump.eDrabeBexPXFillPump))
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return e;
            }

            if (!this.isPXPressureSensorAvailable())
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return e;
            }

            if (!this.detectPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample1))
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return e;
            }

            if (!this.detectPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Waste))
            {
                e.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve3,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return e;
            }

            return e;
        }

        /// <summary>
        /// Only lifts tower A to the PX vial position with a 20000 timeout; the move's bool result
        /// is ignored because a failure is carried in err.
        /// </summary>
        private DrabeBexError preparePXPLT()
        {
            var err = new DrabeBexError();
            this.moveTowerToRelPositionAndCheck(EDrabeBexTower.eDrabeBexTower_TowerA,
                                                  EModernTimes_LiftPositionId.eModernTimes_LiftPositionPX_Vial,
                                                  20000,
                                                  ref err);
            // Vial detection check done together with leakage test
            return err;
        }

        /// <summary>
        /// Teardown of the leakage test is the same as that of the fill pump test.
        /// </summary>
        private DrabeBexError deinitPXPLT()
        {
            // error handling has been performed in called function already if necessary
            return this.deinitPXFillPumpTest();
        }

        /// <summary>
        /// Always measures the released pressure and then deinitializes the pump, even after a
        /// failure or a cancel. Each step's error is stored only while res.error is still clear, so
        /// the run's first failure is the one reported. Returns res.success as computed by
        /// checkOverallResult.
        /// </summary>
        private bool finishPXPLT(ref DrabeBexPXPressureLeakageResults res)
        {
            var err = new DrabeBexError();

            err = this.checkReleasedPressure(ref res, this.linkedCts.Token);
            if (!res.error.isSet())
            {
                res.error = err;
            }

            err = this.deinitPXPLT();
            if (!res.error.isSet())
            {
                res.error = err;
            }

            res.checkOverallResult();
            this.finalizeAsyncTest();

            return res.success;
        }

        /// <summary>
        /// Creates a result whose initial, built-up, leakage and released values carry their min
        /// and max limits from TOL. The finalPressure limits are set later by
        /// loadTolerances_pxPLT_finalPressure because they depend on the measured build-up.
        /// </summary>
        private DrabeBexPXPressureLeakageResults loadTolerances_pxPLT()
        {
            DrabeBexPXPressureLeakageResults res = new DrabeBexPXPressureLeakageResults();
            res.initialPressure = new SingleTestResult(TOL.pxFillPump_initialPressure_min,
                                                        TOL.pxFillPump_initialPressure_max);
            res.builtUpPressure = new SingleTestResult(TOL.pxPLT_targetPressure_min,
                                                        TOL.pxPLT_targetPressure_max);
            res.pressureLeakage = new SingleTestResult(TOL.pxPLT_minPressureLeakage, TOL.pxPLT_maxPressureLeakage);
            res.releasedPressure = new SingleTestResult(TOL.pxFillPump_releasedPressure_min,
                                                            TOL.pxFillPump_releasedPressure_max);
            return res;
        }

        /// <summary>
        /// Derives the allowed final pressure from the measured build-up and the leakage limits; a
        /// large leak means a low final pressure, so the final minimum comes from the maximum
        /// leakage. Example: 500 mbar built up with leakage limits 5..20 gives final limits
        /// 480..495.
        /// </summary>
        private void loadTolerances_pxPLT_finalPressure(ref DrabeBexPXPressureLeakageResults res)
        {
            res.finalPressure.minLimit = res.builtUpPressure.value - res.pressureLeakage.maxLimit;
            res.finalPressure.maxLimit = res.builtUpPressure.value - res.pressureLeakage.minLimit;
        }

        private bool PXPLTPressureBuilding(bool isMeasCellConnected,
                                            ref DrabeBexPXPressureLeakageResults res,
                                            CancellationToken token)
        {
            // Sample valve 1 is opened before pumping; if that fails, the pump never starts and no
            // pressure value is stored.
            float pressureOneWay = 0.0f;
            res.error = this.openPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample1);
            if (res.error.isSet())
            {
                return false;
            }
            // With a measuring cell connected the longer TOL timeout is used; pxPressureBuilding
            // treats the value as seconds through TimeSpan.FromSeconds.
            int pxPLT_buildPressure_timeout = isMeasCellConnected ? TOL.pxPLT_buildPressureTimeout_withMeasCell
                                                                   : TOL.pxPLT_buildPressureTimeout;
            res.error = this.pxPressureBuilding(EDrabeBexPXPump.eDrabeBexPXFillPump, TOL.pxPLT_targetPressure,
                                                TOL.pxPLT_targetPressure_min, TOL.pxPLT_targetPressure_max,
                                                pxPLT_buildPressure_timeout, ref pressureOneWay, token);
            // The reached pressure and the derived final limits are stored before the error check,
            // so a failed build-up still reports what was reached.
            res.builtUpPressure.value = pressureOneWay;
            this.loadTolerances_pxPLT_finalPressure(ref res);
            if(res.error.isSet())
            {
                return false; 
            }

            return true;
        }

        /// <summary>
        /// Runs the pump until pxPressure reaches targetPressure, the timeout in seconds elapses or
        /// the token is cancelled, then stops it and rates the reached value against
        /// minPressure..maxPressure. Example: target 500, min 450, max 600; a timeout at 430 gives
        /// PXPressureLeakage with BuildUp detail, 500 passes, and an overshoot to 620 gives a
        /// sensor plausibility error.
        /// </summary>
        private DrabeBexError pxPressureBuilding(EDrabeBexPXPump pump,
                                                     Int32 targetPressure,
                                                     Int32 minPressure,
                                                     Int32 maxPressure,
                                                     Int32 timeout,
                                                     ref float builtUpPressure,
                                                     CancellationToken token)
        {
            DrabeBexError err = new DrabeBexError();

            DateTime startTime = DateTime.UtcNow;
            TimeSpan timeoutSpan = TimeSpan.FromSeconds(timeout);
            bool timeoutElapsed = false;

            // Cleared first so that an early return leaves 0 in the caller's variable rather than
            // an older reading.
            builtUpPressure = 0.0f;
            var sleep = new Sleepyhead(50, 1000);

            // The pump is started with 100 as its second argument; a start failure returns before
            // the polling loop.
            err = this.startPXPump(pump, 100);
            if (err.isSet())
            {
                return err;
            }

            do
            {
                // Refresh only after current query is overdue
                if(!sleep.snooze())
                {
                    // The timeout flag is only refreshed on passes where snooze() returns false,
                    // while the loop condition reads pxPressure on every pass.
                    var refreshedPressure = pxPressure;
                    // Strict comparison: the build-up only times out once the clock is past
                    // startTime plus the timeout.
                    timeoutElapsed = (DateTime.UtcNow > startTime + timeoutSpan);
                }
            } while (pxPressure < targetPressure && !timeoutElapsed && !token.IsCancellationRequested);
            // The reached value is captured before the pump is stopped.
            builtUpPressure = pxPressure;

            // err now holds the stop result; the cancel and range checks below add to it, and if
            // none applies it is returned as it is.
            err = this.stopPXPump(pump);

            // Check for cancellation/timeout
            if (token.IsCancellationRequested)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                this.updateTestState(EDrabeBexTestState.cancelRequested, true);
                return err;
            }

            // Below min means the target was not reached in time, reported as a build-up leak;
            // above max is reported as an implausible sensor reading.
            if (builtUpPressure < minPressure)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureLeakage,
                             EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureLeakage,
                             EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_BuildUp);
                err.addErrorDetailMeasValue(builtUpPressure, minPressure, maxPressure, "mbar");
                return err;
            }
            if (builtUpPressure > maxPressure)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureSensor,
                             EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                             EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck);
                err.addErrorDetailMeasValue(builtUpPressure, minPressure, maxPressure, "mbar");
                return err;
            }
            return err;
        }

        /// <summary>
        /// Holds the built-up pressure for TOL.pxPLT_holdTime and stores the final pressure and
        /// leakage in res whatever the outcome; returns false if pxHoldPressure set an error.
        /// </summary>
        private bool PXPLTHoldPressure(ref DrabeBexPXPressureLeakageResults res, CancellationToken token)
        {
            float finalPressure = 0.0f;
            float pressureLeakage = float.NaN;

            res.error = this.pxHoldPressure((float)res.builtUpPressure.value,
                                             TOL.pxPLT_minPressureLeakage,
                                             TOL.pxPLT_maxPressureLeakage,
                                             TOL.pxPLT_holdTime,
                                             ref finalPressure, ref pressureLeakage, token);
            res.finalPressure.value = finalPressure;
            res.pressureLeakage.value = pressureLeakage;
            if (res.error.isSet())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Watches the sealed pressure for holdtime seconds and stops early once it has fallen more
        /// than maxPressureLeakage below initialPressure; leakage is initialPressure minus the last
        /// reading. Example: initial 500 with limits 5..20: a reading of 490 at the end gives 10
        /// and passes; a drop to 479 ends the loop early with 21 and a Hold error; 498 gives 2 and
        /// a plausibility error.
        /// </summary>
        private DrabeBexError pxHoldPressure(
                                float initialPressure,
                                int minPressureLeakage,
                                int maxPressureLeakage,
                                int holdtime,
                                ref float finalPressure,
                                ref float pressureLeakage,
                                CancellationToken token)
        {
            DrabeBexError err = new DrabeBexError();

            DateTime startTime = DateTime.UtcNow;
            TimeSpan timeoutSpan = TimeSpan.FromSeconds(holdtime);
            bool timeoutElapsed = false;

            finalPressure = 0.0f;
            pressureLeakage = 0.0f;
            var sleep = new Sleepyhead(50, 1000);

            // Pressure didn't decrease (to quickly) in the requested time / was canceled perhaps.
            // Otherwise the current pressure is measured when the drop is too big.
            do
            {
                // Refresh only after current query is overdue
                if (!sleep.snooze())
                {
                    var refreshedPressure = pxPressure;
                    // Uses >= here, unlike the build-up loop, so the hold ends as soon as
                    // startTime plus holdtime is reached.
                    timeoutElapsed = (DateTime.UtcNow >= (startTime + timeoutSpan));
                }
            } while (pxPressure >= (initialPressure - maxPressureLeakage) && !timeoutElapsed && !token.IsCancellationRequested);
            // pxPressure is read once more after the loop, and the leakage is computed from this
            // reading.
            finalPressure = pxPressure;
            pressureLeakage = initialPressure - finalPressure;

            // Check for cancellation/timeout
            if (token.IsCancellationRequested)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                this.updateTestState(EDrabeBexTestState.cancelRequested, true);
                return err;
            }

            // A cancel returns UserCancel with the measured values already written to the ref
            // outputs; otherwise leakage above max is checked before leakage below min.
            if (pressureLeakage > maxPressureLeakage)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureLeakage,
                             EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureLeakage,
                             EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Hold);
                err.addErrorDetailMeasValue(pressureLeakage, minPressureLeakage, maxPressureLeakage, "mbar");
                return err;
            }

            if (pressureLeakage < minPressureLeakage)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXPressureLeakage,
                             EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                             EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck);
                err.addErrorDetailMeasValue(pressureLeakage, minPressureLeakage, maxPressureLeakage, "mbar");
                return err;
            }

            return err;
        }

        /// <summary>
        /// Gets the released pressure through getReleasedPressure and, only if that succeeded,
        /// checks it against minLimit..maxLimit: below gives a PlausibilityCheck detail and above
        /// gives a Release detail, both as OutOfRange with the value and limits attached.
        /// </summary>
        private DrabeBexError pxReleasePressure(bool conditionalRelease,
                                                bool useSampleValve2,
                                                int minLimit,
                                                int maxLimit,
                                                ref float releasedPressure,
                                                CancellationToken token)
        {
            DrabeBexError err = getReleasedPressure(conditionalRelease, ref releasedPressure, token, useSampleValve2);

            if (!err.isSet())
            {
                if (releasedPressure < minLimit)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
                        EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                        EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck);
                    err.addErrorDetailMeasValue(releasedPressure, minLimit, maxLimit, "mbar");
                }
                else if (releasedPressure > maxLimit)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
                                EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                                EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Release);
                    err.addErrorDetailMeasValue(releasedPressure, minLimit, maxLimit, "mbar");
                }
            }
            return err;
        }

        /// <summary>
        /// Measures the pressure with conditional release before the test and stores it in
        /// res.initialPressure. If the measurement worked but the value is not flagged as a
        /// success, an OutOfRange error is added whose detail names the failed limit: below min
        /// gives PlausibilityCheck, above max gives Release, and anything else Unknown.
        /// </summary>
        private void checkInitialPressure(ref DrabeBexPXPressureLeakageResults res, CancellationToken token)
        {
            float initialPressure = Single.NaN;
            res.error = getReleasedPressure(true, ref initialPressure, this.linkedCts.Token, false);
            res.initialPressure.value = initialPressure;
            // Example: with limits 0..50 a reading of 60 passes isAboveOrEqualToMin but fails
            // isBelowOrEqualToMax, so the detail becomes Release.
            if (!res.initialPressure.success 
                && !res.error.isSet())
            {
                var detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown;
                if (!res.initialPressure.isAboveOrEqualToMin())
                {
                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck;
                }
                else if (!res.initialPressure.isBelowOrEqualToMax())
                {
                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Release;
                }
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
                                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor, detail);
                res.error.addErrorDetailMeasValue((float)res.initialPressure.value,
                                                    (float)res.initialPressure.minLimit,
                                                    (float)res.initialPressure.maxLimit, "mbar");
            }
        }

        /// <summary>
        /// Uses the same evaluation as checkInitialPressure, but with unconditional release (false)
        /// and the releasedPressure limits. The error is returned rather than written to res.error,
        /// so finishPXPLT can keep an earlier failure.
        /// </summary>
        private DrabeBexError checkReleasedPressure(ref DrabeBexPXPressureLeakageResults res,
                                                    CancellationToken token)
        {
            float releasedPressure = Single.NaN;

            var err = getReleasedPressure(false, ref releasedPressure, this.linkedCts.Token, false);
            res.releasedPressure.value = releasedPressure;
            if (!res.releasedPressure.success
                && !err.isSet())
            {
                var detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown;
                if (!res.releasedPressure.isAboveOrEqualToMin())
                {
                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck;
                }
                else if (!res.releasedPressure.isBelowOrEqualToMax())
                {
                    detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Release;
                }
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
                                EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor, detail);
                err.addErrorDetailMeasValue((float)res.releasedPressure.value,
                                                (float)res.releasedPressure.minLimit,
                                                (float)res.releasedPressure.maxLimit, "mbar");
            }
            return err;
        }

        /// <summary>
        /// Waits delay_ms in 50 ms sleeps and checks the token before each one; a cancel returns
        /// UserCancel at once and sets cancelRequested. Example: 200 ms gives about four sleeps,
        /// and a zero or negative delay returns at once with a clear error.
        /// </summary>
        private DrabeBexError cancelableDelay(int delay_ms, CancellationToken token)
        {
            DrabeBexError err = new DrabeBexError();

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            while (stopWatch.ElapsedMilliseconds < delay_ms)
            {
                if (token.IsCancellationRequested)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    this.updateTestState(EDrabeBexTestState.cancelRequested, true);
                    return err;
                }
                Thread.Sleep(50);
            }
            stopWatch.Reset();

            return err;
        }
        #endregion
        #endregion

        #region DUMMY_FUNCTIONS_FOR_FURTHER_INTEGRATION
        /// <summary>
        /// Only checks the connection: NoConnection when disconnected, otherwise a clear error.
        /// </summary>
        public DrabeBexError dummyFunction2(float targetTemp)
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            return err;
        }
        #endregion

        #region GAS_FLOW
        #region GAS_FLOW_IN_USE_FUNCTIONS
        /// <summary>
        /// Accepts rates from 10.0 up to flowAdjustPointB and scales them by ten to an integer
        /// channel speed. It then switches the device into the mode that allows channel speed
        /// control and starts the first suitable channel among 61u to 64u. Each command is followed
        /// by a wait for its acknowledgement before the next one is sent.
        /// </summary>
        public DrabeBexError setGasFlowRate(float rate)
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                //Parameter-Check
                if (rate < 10.0f || rate > flowAdjustPointB)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Rate", rate.ToString("0.0"));
                    return err;
                }

                // Example: 25.5 becomes 255.0 and is sent as 255; the UInt32 cast drops any
                // fraction left after scaling, so 25.55 also gives 255.
                rate = 10.0f * rate;

                // Going into Temp-Mode to enable channel speed control
                device.setOvenTestCommand(20, 0x01);
                receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand, rackTestPos);

                // Channels are tried in the order 61u, 62u (air pump type), then 63u, 64u (stop
                // valve type). Only the first one present with the expected one-wire type gets its
                // speed and then its state; if none matches, NotPresent is returned.
                if (device.getChannelPresent(61u) > 0 && device.getChannelOneWireType(61u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                {
                    device.setChannelSpeed(61u, (UInt32)rate, 0);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
                    device.setChannelState(61u, true);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(62u) > 0 && device.getChannelOneWireType(62u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                {
                    device.setChannelSpeed(62u, (UInt32)rate, 0);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
                    device.setChannelState(62u, true);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(63u) > 0 && device.getChannelOneWireType(63u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve)
                {
                    device.setChannelSpeed(63u, (UInt32)rate, 0);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
                    device.setChannelState(63u, true);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(64u) > 0 && device.getChannelOneWireType(64u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve)
                {
                    device.setChannelSpeed(64u, (UInt32)rate, 0);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);
                    device.setChannelState(64u, true);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Air Pump / Stop Valve", "not available");
                }
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }

        /// <summary>
        /// Reverses setGasFlowRate: it leaves the speed-control mode first, then switches off the
        /// first matching channel in the same 61u to 64u order, without changing the speed set
        /// earlier.
        /// </summary>
        public DrabeBexError stopGasFlow()
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                device.setOvenTestCommand(20, 0x00);
                receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand, rackTestPos);

                if (device.getChannelPresent(61u) > 0 && device.getChannelOneWireType(61u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                {
                    device.setChannelState(61u, false);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(62u) > 0 && device.getChannelOneWireType(62u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                {
                    device.setChannelState(62u, false);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(63u) > 0 && device.getChannelOneWireType(63u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve)
                {
                    device.setChannelState(63u, false);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else if (device.getChannelPresent(64u) > 0 && device.getChannelOneWireType(64u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve)
                {
                    device.setChannelState(64u, false);
                    receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);
                }
                else
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Air Pump / Stop Valve", "not available");
                }
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }

        /// <summary>
        /// True when the measured flow lies within TOL.maxGasFlowDeviation of the expected flow in
        /// either direction, limit included. Example: expected 100, real 96 and a deviation of 5
        /// give 4 &lt;= 5, so true.
        /// </summary>
        public bool isGasFlowWithinLimits(float expectedFlow, float realFlow)
        {
            return Math.Abs(expectedFlow - realFlow) <= TOL.maxGasFlowDeviation;
        }

        /// <summary>
        /// Reads the averaged flow from the device; on an adapter exception rate keeps the caller's
        /// value and the error carries the message.
        /// </summary>
        public DrabeBexError getGasFlowRate(ref float rate)
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }
            try
            {
                rate = device.getGasFlow().flowAverage;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }
            return err;
        }
        #endregion

        #region GAS_FLOW_NOT_IN_USE_FUNCTIONS
        /// <summary>
        /// Starts the flow at 100.0 through setGasFlowRate, so it goes through the same range check
        /// and returns InvalidParam when flowAdjustPointB is below 100.
        /// </summary>
        public DrabeBexError startAirPump()
        {
            return setGasFlowRate(100.0f);
        }

        /// <summary>
        /// Switches off the air pump on channel 61u, or otherwise on 62u when that channel reports
        /// a nonzero one-wire type, without the mode change or acknowledgement waits that
        /// stopGasFlow uses. A channel of another type gives NotPresent with "wrong type".
        /// </summary>
        public DrabeBexError stopAirPump()
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                if (device.getChannelPresent(61u) > 0)
                {
                    if (device.getChannelOneWireType(61u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                    {
                        device.setChannelState(61u, false);
                    }
                    else
                    {
                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Air Pump", "wrong type");
                    }
                }
                else if (device.getChannelOneWireType(62u) > 0)
                {
                    if (device.getChannelOneWireType(62u) == (int)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump)
                    {
                        device.setChannelState(62u, false);
                    }
                    else
                    {
                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Air Pump", "wrong type");
                    }
                }
                else
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Air Pump", "not available");
                }
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }
            return err;
        }

        /// <summary>
        /// Same call as startAirPump; setGasFlowRate uses whichever matching channel it finds
        /// first, air pump or stop valve.
        /// </summary>
        public DrabeBexError openStopValve()
        {
            return setGasFlowRate(100.0f);
        }

        public DrabeBexError closeStopValve()
        {
            return stopGasFlow();
        }
        #endregion

        #region GAS_FLOW_ADJUSTMENT
        /// <summary>
        /// Step 0 clears the stored allowance-active flag and zero-step count and resets mechanics;
        /// steps 1 and 2 run the flow at flowAdjustPointA or flowAdjustPointB, and any other step
        /// gives InvalidParam.
        /// </summary>
        public DrabeBexError startGasFlowAdjustment(int step)
        {
            var err = new DrabeBexError();
            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            try
            {
                switch (step)
                {
                    // Reset RHS allowanceActive to false and zero steps
                    case (0):
                        // Each save is acknowledged before the next command, so both values are
                        // written in this order before the mechanics reset.
                        device.saveMotorAdjustment((UInt32)EModernTimes_MotorAdjustmentSaveId.eModernTimes_MotorAdjustmentSaveIdAllowanceActive, 0);
                        receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment, rackTestPos);
                        device.saveMotorAdjustment((UInt32)EModernTimes_MotorAdjustmentSaveId.eModernTimes_MotorAdjustmentSaveIdZeroSteps, 0);
                        receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment, rackTestPos);
                        this.resetMechanics();
                        break;

                    // Flow adjustment Point 1
                    case (1):
                        // The error from setGasFlowRate replaces the local one, including the
                        // results of its own connection and range checks.
                        err = setGasFlowRate(flowAdjustPointA);
                        break;

                    // Flow adjustment Point 2
                    case (2):
                        err = setGasFlowRate(flowAdjustPointB);
                        break;

                    default:
                        err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Expected Value",
                                                                                    "unexpected value, schould be 1 or 2");
                        break;
                }
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }
        #endregion
        #endregion

    }
}
