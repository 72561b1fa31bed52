/*
 * Runs the PX heating test as a background state machine and offers direct control of PX heating,
 * valves and pumps, plus an asynchronous fill-pump test. runPXHeatingTest checks prerequisites,
 * replaces pxHeatingResults, sends the target temperature and raises evtStartPXHeatingTest. The
 * _pxHeatingTest loop then walks idle, waitForStartTemp, heatUp, stabilize and finish, reading
 * temperature and state from receiverThread and writing times, temperatures and errors into
 * pxHeatingResults. stopPXHeatingTest raises evtStopPXHeatingTest, which the loop turns into the
 * finish step, and callers poll isPXHeatingTestFinished and getPXHeatingResults. Valve switching
 * rewrites one bit pattern on the device, and the asynchronous methods run their work on pool
 * tasks bound to linkedCts.Token, starting with prepareAsyncTest when run as a single test.
 */
using DeviceAdapter;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Threading.Tasks;
using System.Diagnostics;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Background loop of the PX heating test, run while pxHeatingThreadRunning is true. Each
        /// pass checks for a stale temperature notification, waits up to 50 ms for the stop event,
        /// then advances one step of the state machine. The local testActive covers the span from
        /// leaving idle to completing finish, so the staleness and stop checks have no effect while
        /// no test runs.
        /// </summary>
        private void _pxHeatingTest()
        {
            bool testActive = false;

            while (pxHeatingThreadRunning)
            {
                // tempNotifReceived records a NoConnection error before stopPXHeatingTest raises
                // the stop event, so the stop branch below finds the error already set and does
                // not replace it with a user-cancel error.
                if (testActive && !tempNotifReceived(TOL.pxTempNotifTimeout))
                {
                    stopPXHeatingTest();
                }

                // The stop event is raised by callers and by this loop's own timeout paths; each
                // route ends in the finish step. While no test is active a raised event is ignored
                // here and later cleared by initPXHeatingTestSM.
                if (evtStopPXHeatingTest.WaitOne(50))
                {
                    if (testActive)
                    {
                        // A stop counts as a user abort only if the target temperature was not
                        // reached and no timeout or connection error was recorded earlier;
                        // otherwise the existing outcome is kept.
                        if(!receiverThread.bPXTemperatureReached && !pxHeatingResults.error.isSet())
                        {
                            pxHeatingResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel, 
                                EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit,
                                EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestUserAbort);
                        }

                        pxHeatingTestStep = EDrabeBexPXHeatingTestStep.finish;
                    }
                }

                switch (pxHeatingTestStep)
                {
                    case EDrabeBexPXHeatingTestStep.idle:
                        // Waits up to 50 ms more for the start event, so an idle pass spends about
                        // 100 ms waiting before the sleep below.
                        if(waitForPXHeatingTestStarted(50))
                        {
                            // Must run before the step changes: it clears any stop event left from
                            // an earlier test and restarts the startup timer that the next step
                            // waits on.
                            initPXHeatingTestSM(ref testActive);
                            pxHeatingTestStep = EDrabeBexPXHeatingTestStep.waitForStartTemp;
                        }
                        break;

                    case EDrabeBexPXHeatingTestStep.waitForStartTemp:
                        // startupTimerElapsed is set by onStartupTimerElapsed and cleared by
                        // resetPXHeatingTestInfo, so this step holds until the timer restarted in
                        // initPXHeatingTestSM has fired for this run.
                        if(startupTimerElapsed)
                        {
                            // This start time is the reference for the heat-up timeout in the next
                            // step; until this line runs it holds the default DateTime.
                            pxHeatingResults.pxHeatingStartTime = DateTime.UtcNow;
                            pxHeatingResults.pxHeatingStartTemp = receiverThread.pxTemp;
                            pxHeatingTestStep = EDrabeBexPXHeatingTestStep.heatUp;
                        }
                        break;

                    case EDrabeBexPXHeatingTestStep.heatUp:
                        // On timeout the error is set first and stopPXHeatingTest then switches
                        // heating off and raises the stop event, so the step stays heatUp until
                        // the next pass moves it to finish.
                        if (pxHeatingTimeoutOccurred(TOL.pxHeatingTimeout))
                        {
                            stopPXHeatingTest();
                        } 
                        else if (receiverThread.pxHeatingState == EDrabeBexHeatingState.eDrabeBexHeatingState_HeatingComplete ||
                                receiverThread.pxHeatingState == EDrabeBexHeatingState.eDrabeBexHeatingState_Running ||
                                receiverThread.pxHeatingState == EDrabeBexHeatingState.eDrabeBexHeatingState_Stabilization)
                        {
                            // Heat-up counts as over once the device reports HeatingComplete,
                            // Running or Stabilization; end time and temperature are captured at
                            // that moment, so calcPXHeatingRate runs only after both start and end
                            // values have been recorded.
                            pxHeatingResults.pxHeatingEndTime = DateTime.UtcNow;
                            pxHeatingResults.pxHeatingEndTemp = receiverThread.pxTemp;
                            pxHeatingResults.calcPXHeatingRate();
                            pxHeatingTestStep = EDrabeBexPXHeatingTestStep.stabilize;
                        }
                        break;

                    case EDrabeBexPXHeatingTestStep.stabilize:
                        // The stabilization timeout is measured from pxHeatingEndTime, set when
                        // heat-up ended.
                        if (pxTempStabilizationTimeoutOccurred(TOL.pxTempStabilizationTimeout))
                        {
                            stopPXHeatingTest();
                        }
                        else if (receiverThread.bPXTemperatureReached)
                        {
                            // The final temperature is taken when the receiver thread reports the
                            // target reached, and is in place before calcTempDiff runs.
                            pxHeatingResults.pxTemp = receiverThread.pxTemp;
                            pxHeatingResults.calcTempDiff();
                            // Heating is switched off here only when resetTempAfterPXHeatingTest
                            // is true. The error returned by stopPXHeatingTest replaces
                            // pxHeatingResults.error, and the stop event it raises is seen on the
                            // next pass, which keeps the step at finish without a user-cancel
                            // error because the target was reached.
                            pxHeatingResults.error = stopPXHeatingTest(resetTempAfterPXHeatingTest);
                            pxHeatingTestStep = EDrabeBexPXHeatingTestStep.finish;
                        }
                        break;

                    case EDrabeBexPXHeatingTestStep.finish:
                        // finishPXHeatingTest applies the limits and sets bPXHeatingTestFinished;
                        // clearing testActive afterwards keeps the staleness check from firing
                        // while idle.
                        finishPXHeatingTest();
                        testActive = false;
                        pxHeatingTestStep = EDrabeBexPXHeatingTestStep.idle;
                        break;

                    default:

                        break;
                }

                Thread.Sleep(rackTestPos - DateTime.UtcNow.Millisecond); //sleep time is dependent on milliseconds, so that the loop is entered every full second
            }
        }
        

        /// <summary>
        /// Starts the worker thread, stores the reset flag that the stabilize step later passes to
        /// stopPXHeatingTest, and only then raises the start event that the idle step waits for.
        /// </summary>
        void startPXHeatingTest(bool reset)
        {
            startPXHeatingThread();
            resetTempAfterPXHeatingTest = reset;
            evtStartPXHeatingTest.Set(); //trigger start of the test
        }

        bool waitForPXHeatingTestStarted(int timeout)
        {
            return evtStartPXHeatingTest.WaitOne(timeout);
        }

        /// <summary>
        /// Reset matters here: a stop event left over from a previous run would otherwise end the
        /// new test on its first pass. Stopping the timer before starting it makes the startup
        /// delay count from this call.
        /// </summary>
        void initPXHeatingTestSM(ref bool testActive)
        {
            evtStopPXHeatingTest.Reset();
            timerStartupDelay.Stop();
            timerStartupDelay.Start(); //wait until heating process info is updated
            testActive = true;
        }

        /// <summary>
        /// Timer callback; it only raises the flag polled by the waitForStartTemp step, which
        /// resetPXHeatingTestInfo clears again for the next run.
        /// </summary>
        private void onStartupTimerElapsed(object source, ElapsedEventArgs e)
        {
            startupTimerElapsed = true;
        }

        /// <summary>
        /// Copies the current TOL limits into the result entries before testing them, so the
        /// results carry the limits they were judged against. The rate needs only a minimum, the
        /// temperature difference must lie between both bounds, and both checks are always called
        /// because &amp;= does not short-circuit.
        /// </summary>
        bool checkPXHeatingLimits()
        {
            pxHeatingResults.heatingRate.minLimit = TOL.pxHeatingRate_min;
            pxHeatingResults.tempDiff.minLimit = TOL.pxHeatingAbsTempDiff_min;
            pxHeatingResults.tempDiff.maxLimit = TOL.pxHeatingAbsTempDiff_max;

            bool ret = pxHeatingResults.heatingRate.isAboveOrEqualToMin();
            ret &= pxHeatingResults.tempDiff.isInRange();

            return ret;
        }

        /// <summary>
        /// Order matters for pollers: limits are applied and the overall result computed before
        /// bPXHeatingTestFinished turns true.
        /// </summary>
        void finishPXHeatingTest()
        {
            checkPXHeatingLimits();
            pxHeatingResults.checkOverallResult();
            bPXHeatingTestFinished = true;
        }

        //HELPER FUNCTIONS
        bool tempNotifReceived(int timeout)
        {
            // Compares seconds since the receiver thread's last temperature notification with
            // timeout; with timeout 5 and the last notification 5.2 s ago, the check records a
            // NoConnection error and returns false, and it does so again on each later failing
            // call.
            double diffInSec = (DateTime.UtcNow - receiverThread.lastPXTempNotifReceived).TotalSeconds;
            if (diffInSec >= timeout)
            {
                pxHeatingResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection, 
                    EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifHeatingTemperature,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoPXHeatingNotifReceived);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Elapsed seconds since pxHeatingStartTime; e.g. with timeout 600 and a start 601 s ago, a
        /// PX heating timeout error is recorded and true returned. Only meaningful once the start
        /// time is set, as it is before the heatUp step runs.
        /// </summary>
        bool pxHeatingTimeoutOccurred(int timeout)
        {
            double diffInSec = (DateTime.UtcNow - pxHeatingResults.pxHeatingStartTime).TotalSeconds;
            if (diffInSec >= timeout)
            {
                pxHeatingResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXHeating, 
                    EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifHeatingTemperatureReached,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTimeout);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern measured from pxHeatingEndTime and used only in the stabilize step, where
        /// expiry records that no heating-finished notification came in time.
        /// </summary>
        bool pxTempStabilizationTimeoutOccurred(int timeout)
        {
            double diffInSec = (DateTime.UtcNow - pxHeatingResults.pxHeatingEndTime).TotalSeconds;
            if (diffInSec >= timeout)
            {
                pxHeatingResults.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXHeating, 
                    EModernTimes_MsgIdCode.eModernTimes_MsgIdNotifHeatingTemperatureReached,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_NoPXHeatingFinishedNotifReceived);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces pxHeatingResults with a new object rather than clearing it, so a reference
        /// taken earlier from getPXHeatingResults still holds the previous run's values. Also
        /// returns the state machine to idle and clears the startup flag.
        /// </summary>
        void resetPXHeatingTestInfo()
        {
            pxHeatingResults = new DrabeBexPXHeatingResults();
            bPXHeatingTestFinished = false;
            pxHeatingTestStep = EDrabeBexPXHeatingTestStep.idle;
            startupTimerElapsed = false;
        }

        /// <summary>
        /// Reads temperature and state from the receiver thread's cached values, not from the
        /// device. Temperature is checked first, so a unit that is too hot reports tempTooHigh even
        /// if its state is wrong as well. Allowed states are the enum default, Stopped, Cooling and
        /// Running; a unit in Stabilization, for example, is refused with wrongState.
        /// </summary>
        DrabeBexError checkPXHeatingTestPreReqs()
        {
            DrabeBexError error = new DrabeBexError();

            float temp = getPXTemperature();
            EDrabeBexHeatingState state = getPXHeatingState();

            if (temp > TOL.pxHeatingStartTemp_max)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXHeating, 
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestPrereq_tempTooHigh);
            }
            else if (state != default(EDrabeBexHeatingState) && 
                state != EDrabeBexHeatingState.eDrabeBexHeatingState_Stopped && 
                state != EDrabeBexHeatingState.eDrabeBexHeatingState_Cooling && 
                state != EDrabeBexHeatingState.eDrabeBexHeatingState_Running)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXHeating,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXHeatingUnit,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXHeatingTestPrereq_wrongState);
            }

            return error;
        }

        /// <summary>
        /// Snapshot built from three separate reads of receiverThread fields.
        /// </summary>
        public DrabeBexPXHeatingInfo getPXHeatingInfo()
        {
            DrabeBexPXHeatingInfo info = new DrabeBexPXHeatingInfo
            {
                pxTemp = receiverThread.pxTemp,
                pxHeatingState = receiverThread.pxHeatingState,
                isPXTargetTempReached = receiverThread.bPXTemperatureReached,
            };

            return info;
        }

        /// <summary>
        /// Returns the live object the worker loop writes into, not a copy, so its values can still
        /// change until isPXHeatingTestFinished returns true.
        /// </summary>
        public DrabeBexPXHeatingResults getPXHeatingResults()
        {
            return pxHeatingResults;
        }

        public bool isPXHeatingTestFinished()
        {
            return bPXHeatingTestFinished;
        }

        public float getPXTemperature()
        {
            return receiverThread.pxTemp;
        }

        public EDrabeBexHeatingState getPXHeatingState()
        {
            return receiverThread.pxHeatingState;
        }

        public bool isPXTemperatureReached()
        {
            return receiverThread.bPXTemperatureReached;
        }
        
        /// <summary>
        /// Uses TOL.pxHeatingTargetTemp as the target and leaves heating on after a successful
        /// test.
        /// </summary>
        public DrabeBexError runPXHeatingTest()
        {
            return runPXHeatingTest(TOL.pxHeatingTargetTemp, false);
        }

        public DrabeBexError runPXHeatingTest(float temp)
        {
            return runPXHeatingTest(temp, false);
        }

        /// <summary>
        /// A failed prerequisite returns before any state is touched. Otherwise the old results are
        /// discarded, the target is sent, and the test starts even if setPXTemperature reported an
        /// error; that error is what the caller gets back. pxTargetTemp is written into the new
        /// results object created by resetPXHeatingTestInfo.
        /// </summary>
        public DrabeBexError runPXHeatingTest(float temp, bool reset)
        {
            DrabeBexError error = checkPXHeatingTestPreReqs();
            if(error.isSet())
            {
                return error;
            }

            resetPXHeatingTestInfo();
            error = setPXTemperature(temp);
            startPXHeatingTest(reset);
            pxHeatingResults.pxTargetTemp = temp;

            return error;
        }

        /// <summary>
        /// The parameterless stop always switches heating off as well.
        /// </summary>
        public DrabeBexError stopPXHeatingTest()
        {
            return stopPXHeatingTest(true);
        }

        /// <summary>
        /// The stop event is raised after the heating call whatever its result, so a failed
        /// switch-off still ends the test; the returned error comes only from turnOffPXHeating.
        /// </summary>
        public DrabeBexError stopPXHeatingTest(bool switchOffHeating)
        {
            DrabeBexError error = new DrabeBexError();

            if (switchOffHeating)
            {
                 error = turnOffPXHeating();
            }

            if (evtStopPXHeatingTest != null)
            {
                evtStopPXHeatingTest.Set();
            }
            
            return error;
        }

        /// <summary>
        /// Creates the receiver thread and registers its events on first use, so it exists before
        /// the first setpoint is sent. The slope is sent as 0 and the reply is matched against the
        /// temperature in tenths: 37.5 becomes 375. Device adapter exceptions are turned into the
        /// returned error by handleDAE.
        /// </summary>
        public DrabeBexError setPXTemperature(float temp)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                if (receiverThread == null)
                {
                    receiverThread = new ReceiverThread(device);
                    registerReceiverThreadEvts();
                }
                
                device.setHeatingTemperatureAndSlope(temp, 0);
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetHeatingTemperatureAndSlope,
                    rackTestPos, new UInt32[] { (uint)(temp * 10), 0 }, ref error);
                return error;
            }
            catch (CDeviceAdapterException e)
            {
                return handleDAE(e, error);
            }
        }

        /// <summary>
        /// Sends the stop command, sleeps rackTestPos milliseconds, then lets deviceErrorOccurred
        /// check for a device-side error; that check runs only after the pause.
        /// </summary>
        public DrabeBexError turnOffPXHeating()
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                device.stopHeating();
                Thread.Sleep(rackTestPos);
                deviceErrorOccurred(ref error);

                return error;
            }
            catch (CDeviceAdapterException e)
            {
                return handleDAE(e, error);
            }
        }

        /// <summary>
        /// fixed pins the two ref arguments so their addresses can be handed to the device adapter.
        /// Without a connection or after an adapter exception both outputs become INVALID_VALUE; on
        /// success they hold the device values.
        /// </summary>
        unsafe private DrabeBexError getCurrentPXTemperature(ref float temp, ref float avgTemp)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                temp = INVALID_VALUE;
                avgTemp = INVALID_VALUE;
                return error;
            }

            try
            {
                fixed (Single* pTemp = &temp, pAvgTemp = &avgTemp)
                {
                    device.getCurrentHeatingTemperature(pTemp, pAvgTemp);
                }

                return error;
            }
            catch (CDeviceAdapterException e)
            {
                error = handleDAE(e, error);
                temp = INVALID_VALUE;
                avgTemp = INVALID_VALUE;
                return error;
            }
        }

        /// <summary>
        /// Queries the device directly, unlike the public overload without parameters, which
        /// returns the receiver thread's cached state. The raw int is cast to the enum without a
        /// range check, so an unknown value passes through as a number; failures yield
        /// Uninitialized.
        /// </summary>
        unsafe private DrabeBexError getPXHeatingState(ref EDrabeBexHeatingState state)
        {
            DrabeBexError error = new DrabeBexError();
            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                state = EDrabeBexHeatingState.eDrabeBexHeatingState_Uninitialized;
                return error;
            }

            try
            {
                int tmp;
                device.getHeatingState(&tmp);
                state = (EDrabeBexHeatingState)tmp;
                return error;
            }
            catch (CDeviceAdapterException e)
            {
                error = handleDAE(e, error);
                state = EDrabeBexHeatingState.eDrabeBexHeatingState_Uninitialized;
                return error;
            }
        }

        /// <summary>
        /// Reads both values but returns only the current one, then calls clearBuffer; failures
        /// return INVALID_VALUE with no error object to inspect.
        /// </summary>
        unsafe private float getCurrentPXTemp()
        {
            if (!connectionstate.connected)
            {
                return INVALID_VALUE;
            }

            try
            {
                float temp, avgTemp;
                device.getCurrentHeatingTemperature(&temp, &avgTemp);
                clearBuffer();
                return temp;
            }
            catch (CDeviceAdapterException e)
            {
                handleDAE(e);
                return INVALID_VALUE;
            }
        }

        /// <summary>
        /// Same device call as getCurrentPXTemp, returning the averaged value instead.
        /// </summary>
        unsafe private float getAvgPXTemp()
        {
            if (!connectionstate.connected)
            {
                return INVALID_VALUE;
            }

            try
            {
                float temp, avgTemp;
                device.getCurrentHeatingTemperature(&temp, &avgTemp);
                clearBuffer();
                return avgTemp;
            }
            catch (CDeviceAdapterException e)
            {
                handleDAE(e);
                return INVALID_VALUE;
            }
        }

        /// <summary>
        /// Closes all valves with their current switched off before probing. That close result
        /// becomes err only when the caller passed in no error, so an earlier caller error is kept.
        /// Every valve is probed and gets an entry; only the first undetected valve sets
        /// NotPresent, and only while err is still clear.
        /// </summary>
        public Dictionary<EDrabeBexPXValve, bool> detectAllPXValves(ref DrabeBexError err)
        {
            DrabeBexError error = closeAllPXValves(true);
            if (!err.isSet())
            {
                err = error;
            }

            Dictionary<EDrabeBexPXValve, bool> ret = new Dictionary<EDrabeBexPXValve, bool>();

            foreach (EDrabeBexPXValve item in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                bool detected = detectPXValve(item);
                ret.Add(item, detected);
                if (!detected && !err.isSet())
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, 
                        DrabeBexError.getDrabeBexErrorSource(item),
                        EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectValve);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same pattern as detectAllPXValves without closing anything first: every pump gets an
        /// entry, and the first undetected pump sets NotPresent unless err already holds an error.
        /// </summary>
        public Dictionary<EDrabeBexPXPump, bool> detectAllPXPumps(ref DrabeBexError err)
        {

            Dictionary<EDrabeBexPXPump, bool> ret = new Dictionary<EDrabeBexPXPump, bool>();

            foreach (EDrabeBexPXPump item in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                bool detected = detectPXPump(item);
                ret.Add(item, detected);
                if (!detected && !err.isSet())
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, 
                        DrabeBexError.getDrabeBexErrorSource(item), 
                        EDrabeBexErrorDetail.eDrabeBexErrorDetail_DetectPump);
                }
            }

            return ret;
        }


        /// <summary>
        /// Opening and closing both go through switchPXValve, which changes only this valve's bit
        /// in the device's valve pattern.
        /// </summary>
        public DrabeBexError openPXValve(EDrabeBexPXValve valve)
        {
            return switchPXValve(valve, true);
        }

        public DrabeBexError closePXValve(EDrabeBexPXValve valve)
        {
            return switchPXValve(valve, false);
        }

        /// <summary>
        /// Runs forward at speed 100 unless another speed is given, with switchValves false,
        /// through the switchPXPump overload chain.
        /// </summary>
        public DrabeBexError startPXPump(EDrabeBexPXPump pump, uint speed = 100)
        {

            return switchPXPump(pump, true, speed);
        }

        /// <summary>
        /// Forward direction with a caller-chosen switchValves.
        /// </summary>
        private DrabeBexError startPXPump(EDrabeBexPXPump pump, uint speed, bool switchValves)
        {
            return switchPXPump(pump, true, speed, true, switchValves);
        }

        /// <summary>
        /// Passes forward and switchValves to switchPXPump in the reverse order of its own
        /// parameter list.
        /// </summary>
        private DrabeBexError startPXPump(EDrabeBexPXPump pump, uint speed, bool switchValves, bool forward)
        {
            return switchPXPump(pump, true, speed, forward, switchValves);
        }

        /// <summary>
        /// Stopping is a switch to false at speed 0, with forward true and switchValves false.
        /// </summary>
        public DrabeBexError stopPXPump(EDrabeBexPXPump pump)
        {

            return switchPXPump(pump, false, 0);
        }

        private DrabeBexError stopPXPump(EDrabeBexPXPump pump, bool switchValves)
        {
            return switchPXPump(pump, false, 0, true, switchValves);
        }

        async private Task<DrabeBexError> startAllPXPumps(CancellationToken token = default)
        {
            return await startAllPXPumps(true, token);
        }

        /// <summary>
        /// With singleTest true this call frames the test itself: prepareAsyncTest runs first and
        /// its error returns at once, and finalizeAsyncTest follows the pump run. With false
        /// neither is called, so the caller handles both and linkedCts is used as it stands.
        /// </summary>
        async private Task<DrabeBexError> startAllPXPumps(bool singleTest, CancellationToken token = default)
        {
            DrabeBexError err = new DrabeBexError();
            if (singleTest && (err = prepareAsyncTest(token)).isSet())
            {
                return err;
            }
            
            err = await switchAllPXPumpsAndWait(token);
            
            if (singleTest)
            {
                finalizeAsyncTest();
            }

            return err;
        }

        /// <summary>
        /// Tries to stop every pump even after a failure and returns the first error.
        /// </summary>
        public DrabeBexError stopAllPXPumps()
        {
            DrabeBexError ret = new DrabeBexError();
            foreach (EDrabeBexPXPump pump in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                DrabeBexError err = stopPXPump(pump);
                if (!ret.isSet())
                {
                    ret = err;
                }
            }
            return ret;
        }


        async public Task<DrabeBexError> openAllPXValves(CancellationToken token = default)
        {

            return await openAllPXValves(true, token);
        }

        /// <summary>
        /// Same single-test frame as startAllPXPumps. The valve loop runs on a pool thread and
        /// watches linkedCts.Token; the token argument reaches only prepareAsyncTest.
        /// </summary>
        async private Task<DrabeBexError> openAllPXValves(bool singleTest, CancellationToken token = default)
        {
            DrabeBexError err = new DrabeBexError();
            if (singleTest && (err = prepareAsyncTest(token)).isSet())
            {
                return err;
            }

            err = await Task.Run(() =>
            {
                return switchAllPXValves(true, linkedCts.Token);
            }, linkedCts.Token);

            if (singleTest)
            {
                finalizeAsyncTest();
            }

            return err;
        }

        /// <summary>
        /// By default this only calls switchOffValveCurrent, a single channel command; with false
        /// each valve's bit is cleared in turn, with the 500 ms pauses and final state check of
        /// switchAllPXValves.
        /// </summary>
        public DrabeBexError closeAllPXValves(bool switchOffCurrent = true)
        {
            if (switchOffCurrent)
            {
                return switchOffValveCurrent();
            }
            else
            {
                return switchAllPXValves(false);
            }
        }

        /// <summary>
        /// Adapter exceptions are handled here with handleException and finalize rather than
        /// handleDAE. The reply is matched against the values 91 and 1.
        /// </summary>
        private DrabeBexError switchOffValveCurrent()
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            try
            {
                device.setChannelState(91, false);
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState,
                    rackTestPos, new UInt32[] { 91, 1 }, ref error);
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
        /// An invalid combination is rejected before the device is touched. The combination's own
        /// value is sent as the channel and expected back with 2 in the reply. The valve state is
        /// read back after the wait even if the wait reported an error, but not after an exception.
        /// </summary>
        DrabeBexPXValveState setPXValveCombination(EDrabeBexPXValveCombination valveCombination)
        {
            DrabeBexPXValveState ret = new DrabeBexPXValveState();

            if (!connectionstate.connected)
            {
                ret.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return ret;
            }

            if (!isValid(valveCombination))
            {
                ret.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, 
                    EDrabeBexErrorSource.eDrabeBexErrorSource_DrabeBex,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidValveCombination);
                return ret;
            }

            try
            {
                DrabeBexError error = new DrabeBexError();
                device.setChannelState((uint)valveCombination, true);
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState,
                    rackTestPos, new UInt32[] { (uint)valveCombination, 2 }, ref error);
                ret.error = error;
                ret.state = getPXValveState();
                return ret;
            }
            catch (CDeviceAdapterException e)
            {                
                ret.error.handleException(e.Message);
                e.finalize();
                return ret;
            }
        }

        /// <summary>
        /// Reads the bit pattern once and tests each valve's bit against it; e.g. a valve on bit 3
        /// uses mask 8, and a pattern of 10 (binary 1010) gives 10 &amp; 8 = 8, so that valve maps
        /// to true.
        /// </summary>
        public Dictionary<EDrabeBexPXValve, bool> getPXValveState()
        {
            Dictionary<EDrabeBexPXValve, bool> ret = new Dictionary<EDrabeBexPXValve, bool>();

            int valveByte = getPXValveStateBitPattern();

            foreach (EDrabeBexPXValve valve in typeof(EDrabeBexPXValve).GetEnumValues())
            {
                bool valveState = false;
                int bitmask = 1 << getValveStateBit(valve);

                valveState = ((valveByte & bitmask) == bitmask ? true : false);
                ret.Add(valve, valveState);
            }

            return ret;
        }

        /// <summary>
        /// One device read per valve; a failed read shows as INVALID_VALUE_INT in that entry rather
        /// than as an error.
        /// </summary>
        public Dictionary<EDrabeBexPXValve, int> getAllPXValveStats()
        {
            Dictionary<EDrabeBexPXValve, int> valveStats = new Dictionary<EDrabeBexPXValve, int>();

            foreach (EDrabeBexPXValve valve in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                valveStats[valve] = getPXValveStats(valve);
            }

            return valveStats;
        }

        /// <summary>
        /// Each pump entry combines a separate start-count read and operating-time read from
        /// getPXPumpStats.
        /// </summary>
        public Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats> getAllPXPumpStats()
        {
            Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats> valveStats = new Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats>();

            foreach (EDrabeBexPXPump pump in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                valveStats[pump] = getPXPumpStats(pump);
            }

            return valveStats;
        }

        public DrabeBexPXPumpStats getPXPumpStats(EDrabeBexPXPump pump)
        {
            return new DrabeBexPXPumpStats
            {
                nrOfPumpStarts = getNrOfPumpStarts(pump),
                pumpOperatingTime = getPumpOperatingTime(pump),
            };
        }

        /// <summary>
        /// No connection check is made here; an adapter exception is finalized and
        /// INVALID_VALUE_INT returned.
        /// </summary>
        public int getPXValveStats(EDrabeBexPXValve valve)
        {
            try
            {
                return device.getSensorValueTest(265, pxValveToValveIndex(valve));
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return INVALID_VALUE_INT;
            }
        }


        /// <summary>
        /// The operating time is reset only if resetting the start count succeeded, and the first
        /// error is returned.
        /// </summary>
        public DrabeBexError resetPXPumpStats(EDrabeBexPXPump pump)
        {
            DrabeBexError error = resetNrOfPumpStarts(pump);
            if (!error.isSet())
            {
                error = resetPumpOperatingTime(pump);
            }

            return error;
        }

        public DrabeBexError resetPXValveStats(EDrabeBexPXValve valve)
        {
            return resetNrOfValveCycles(valve);
        }




        /// <summary>
        /// After prepareAsyncTest succeeds, runs the fill-pump state machine on a pool task tied to
        /// linkedCts.Token; Task.Run with an async delegate unwraps to the inner result. A prepare
        /// error is returned in a freshly created result.
        /// </summary>
        async public Task<DrabeBexPXFillPumpResults> startPXFillPumpTest(CancellationToken token = default)
        {
            DrabeBexPXFillPumpResults ret = new DrabeBexPXFillPumpResults();
            if ((ret.error = prepareAsyncTest(token)).isSet())
            {
                return ret;
            }

            return await Task.Run(() =>
            {
                return smPXFillPumpTest();
            }, linkedCts.Token);
        }


        /// <summary>
        /// Stages run in a fixed order: start, checkInitialPressure, buildPressure, holdPressure,
        /// releasePressure, rebuildAndReleasePressure, finalize; any stage error jumps straight to
        /// finalize. Each stage runs as its own pool task on linkedCts.Token and writes into ret
        /// through ref, and ret starts out as the loaded tolerances.
        /// </summary>
        async private Task<DrabeBexPXFillPumpResults> smPXFillPumpTest()
        {
            EPXFillPumpTestState testState = EPXFillPumpTestState.start;
            DrabeBexPXFillPumpResults ret = loadTolerances_pxFillPumpTest();

            // If isTestActive() turns false before finalize, the loop ends and ret is returned
            // without passing through finishPXFillPumpTest.
            while (isTestActive())
            {
                try
                {
                switch(testState)
                {
                    case EPXFillPumpTestState.start:
                        // initPXFillPumpTest returns its error directly; the later stages report
                        // through ret.error instead.
                        ret.error = await Task.Run(() =>
                        {
                            return initPXFillPumpTest(linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }
                        else
                        {
                            testState = EPXFillPumpTestState.checkInitialPressure;
                        }

                        break;

                    case EPXFillPumpTestState.checkInitialPressure:
                        await Task.Run(() =>
                        {
                            checkInitialPressure(ref ret, linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }
                        else
                        {
                            testState = EPXFillPumpTestState.buildPressure;
                        }

                        break;

                    case EPXFillPumpTestState.buildPressure:
                        await Task.Run(() =>
                        {
                            pxFillPumpTest_pressureBuilding(ref ret, linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }
                        else
                        {
                            testState = EPXFillPumpTestState.holdPressure;
                        }

                        break;


                    case EPXFillPumpTestState.holdPressure:
                        await Task.Run(() =>
                        {
                            pxFillPumpTest_holdPressure(ref ret, linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }
                        else
                        {
                            testState = EPXFillPumpTestState.releasePressure;
                        }

                        break;

                    case EPXFillPumpTestState.releasePressure:
                        await Task.Run(() =>
                        {
                            pxFillPumpTest_releasePressure(false, false, ref ret, linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }
                        else
                        {
                            testState = EPXFillPumpTestState.rebuildAndReleasePressure;
                        }

                        break;

                    case EPXFillPumpTestState.rebuildAndReleasePressure:
                        await Task.Run(() =>
                        {
                            pxFillPumpTest_rebuildPressure(ref ret, linkedCts.Token);
                        }, linkedCts.Token);

                        if (ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }

                        // This delay runs only when the rebuild succeeded, so an error from the
                        // rebuild is kept. The release below also runs even if the rebuild
                        // failed, and an earlier error stays the one reported.
                        if (!ret.error.isSet())
                        {
                            ret.error = cancelableDelay(4000, linkedCts.Token);
                        }
                        if(ret.error.isSet())
                        {
                            testState = EPXFillPumpTestState.finalize;
                        }

                        // Captured before the release because the release writes ret.error through
                        // ref and may overwrite it.
                        DrabeBexError stageErr = ret.error;
                        await Task.Run(() =>
                        {
                            pxFillPumpTest_releasePressure(false, true, ref ret, linkedCts.Token);
                        }, linkedCts.Token);
                        if (stageErr.isSet())
                        {
                            ret.error = stageErr;
                        }

                        testState = EPXFillPumpTestState.finalize;

                        break;

                    case EPXFillPumpTestState.finalize:
                        // The normal end and the cancel path below both go through
                        // finishPXFillPumpTest before returning.
                        finishPXFillPumpTest(ref ret);

                        return ret;
                }
                }
                catch (OperationCanceledException)
                {
                    // An awaited pool task whose token is canceled throws
                    // OperationCanceledException; any stage error is discarded in favour of a
                    // fresh user-cancel error, and the test state is marked cancelRequested.
                    ret.error = new DrabeBexError();
                    ret.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    updateTestState(EDrabeBexTestState.cancelRequested, true);
                    finishPXFillPumpTest(ref ret);
                    return ret;
                }

                // Pause between stages; it blocks whichever pool thread runs this continuation.
                Thread.Sleep(50);
            }

            return ret;
        }

        /// <summary>
        /// A testSpeed of 0 stops the pump instead of starting it; either failure gets the
        /// StartPump detail with the pump's source. The pump then runs for time_ms while
        /// cancellation is polled every 50 ms, so 3000 ms means about 60 polls and a cancel is seen
        /// within about 50 ms. The check after the loop catches a cancel arriving during the final
        /// sleep.
        /// </summary>
        private DrabeBexError startPXPumpAndWait(EDrabeBexPXPump pump, int testSpeed, int time_ms, CancellationToken token)
        {
            DrabeBexError ret = new DrabeBexError();

            //starting the pump
            if (testSpeed != 0)
            {
                ret = startPXPump(pump, (uint)testSpeed);
            }
            else
            {
                ret = stopPXPump(pump);
            }

            if (ret.isSet())
            {
                ret.addErrorDetail(DrabeBexError.getDrabeBexErrorSource(pump), 
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_StartPump);
                return ret;
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (sw.ElapsedMilliseconds < time_ms)
            {
                if (token.IsCancellationRequested)
                {
                    ret.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    updateTestState(EDrabeBexTestState.cancelRequested, true);
                    return ret;
                }

                Thread.Sleep(50);
            }

            if (token.IsCancellationRequested)
            {
                ret.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                updateTestState(EDrabeBexTestState.cancelRequested, true);
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Steps through getPumpTestSpeedList in order, holding each speed for time_ms, and stops
        /// on the first error. The token argument is checked after each speed, while each step
        /// itself watches linkedCts.Token.
        /// </summary>
        async private Task<DrabeBexError> startPXPumpAndWait_allSpeeds(EDrabeBexPXPump pump, int time_ms, CancellationToken token)
        {
            DrabeBexError error = new DrabeBexError();
            List<int> speedList = getPumpTestSpeedList(pump);
            foreach (int speed in speedList)
            {
                error = await Task.Run(() =>
                {
                    return startPXPumpAndWait(pump, speed, time_ms, linkedCts.Token);
                }, linkedCts.Token);

                if (error.isSet())
                {
                    return error;
                }

                if (token.IsCancellationRequested)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    updateTestState(EDrabeBexTestState.cancelRequested, true);
                    return error;
                }
            }

            return error;
        }

        /// <summary>
        /// Rewrites the device's valve bit pattern from its current value: opening ORs in the
        /// valve's bit, closing masks it out, and other valves keep their bits. E.g. with pattern 5
        /// (binary 101), opening bit 1 gives 7 and closing bit 0 gives 4. The new pattern is
        /// written to device value 371 without waiting for confirmation, and each switch depends on
        /// the pattern read just before it.
        /// </summary>
        private DrabeBexError switchPXValve(EDrabeBexPXValve valve, bool state)
        {
            DrabeBexError error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return error;
            }

            if (!isValid(valve))
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, 
                    EDrabeBexErrorSource.eDrabeBexErrorSource_DrabeBex,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidValve);
                return error;
            }

            try
            {
                int newValveByte = 0;
                int oldValveByte = getPXValveStateBitPattern();


                if (state)
                {
                    newValveByte = oldValveByte | (1 << getValveStateBit(valve));
                }
                else
                {
                    newValveByte = oldValveByte & ~(1 << getValveStateBit(valve));
                }

                device.setSensorValueTest(371, newValveByte);
                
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
        /// The default token is never canceled, so this variant always runs through all valves.
        /// </summary>
        private DrabeBexError switchAllPXValves(bool state)
        {
            return switchAllPXValves(state, default);
        }

        /// <summary>
        /// Switches every valve in turn even after a failure, keeping the first error, and waits
        /// 500 ms after each, so N valves take at least N half-seconds. Cancellation is checked
        /// after each pause and returns a user-cancel error at once. Only a full pass reaches
        /// isEveryPXValveInExpectedState, which checks the outcome against state through ref error.
        /// </summary>
        private DrabeBexError switchAllPXValves(bool state, CancellationToken token)
        {
            DrabeBexError error = new DrabeBexError();
            DrabeBexError err = new DrabeBexError();

            foreach (EDrabeBexPXValve item in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                err = switchPXValve(item, state);

                if (!error.isSet())
                {
                    error = err;
                }

                Thread.Sleep(500);

                if (token.IsCancellationRequested)
                {
                    error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                    updateTestState(EDrabeBexTestState.cancelRequested, true);

                    return error;
                }
            }

            isEveryPXValveInExpectedState(state, ref error);
            return error;
        }

        /// <summary>
        /// Every pump runs at each speed of its test list for 3000 ms; e.g. two pumps with three
        /// speeds each take at least 18 s. The first error or a cancel on token ends the whole run.
        /// </summary>
        async private Task<DrabeBexError> switchAllPXPumpsAndWait(CancellationToken token)
        {
            DrabeBexError error = new DrabeBexError();

            foreach (EDrabeBexPXPump pump in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                List<int> speedList = getPumpTestSpeedList(pump);
                foreach (int speed in speedList)
                {
                    error = await Task.Run(() =>
                    {
                        return startPXPumpAndWait(pump, speed, 3000, linkedCts.Token);
                    }, linkedCts.Token);

                    if (error.isSet())
                    {
                        return error;
                    }

                    if (token.IsCancellationRequested)
                    {
                        error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                        updateTestState(EDrabeBexTestState.cancelRequested, true);
                        return error;
                    }
                }
            }

            return error;

        }

        /// <summary>
        /// Overload chain: forward defaults to true and then switchValves to false before the
        /// five-argument switchPXPump is reached.
        /// </summary>
        private DrabeBexError switchPXPump(EDrabeBexPXPump pump, bool state, uint speed)
        {
            return switchPXPump(pump, state, speed, true);
        }

        private DrabeBexError switchPXPump(EDrabeBexPXPump pump, bool state, uint speed, bool forward)
        {
            return switchPXPump(pump, state, speed, forward, false);
        }
    }
}
