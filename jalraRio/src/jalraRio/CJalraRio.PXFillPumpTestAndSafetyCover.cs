/*
 * Drives the instrument's pumps, valves, pressure sensor and safety cover through the device
 * adapter, and runs the fill-pump pressure test and the safety-cover check as sequences of steps.
 * Low-level helpers wrap single device calls and turn a CDeviceAdapterException into either a
 * DrabeBexError or a fallback value (false, NaN, INVALID_VALUE_INT). Other helpers map pump and
 * valve enums to channel indices, sensor IDs and bit positions. The fill-pump test runs init, then
 * build, hold, release and rebuild steps that each write into one shared
 * DrabeBexPXFillPumpResults, then finish, which releases pressure and deinitialises; cleanup
 * errors only fill in when no earlier error is set. The safety-cover check is a polling state
 * machine on a worker task, fed by notifications through two AutoResetEvents.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using DeviceAdapter;



using System.Timers;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Switches one pump on or off and waits for the device to acknowledge each command. It
        /// returns NoConnection or InvalidParam before touching the device; after that, device
        /// exceptions are caught and turned into the returned error. When switchValves is set,
        /// valves are arranged before a start and all closed after a stop. For example, with
        /// state=true, speed=0 and switchValves=true, pre-switching is false and post-switching is
        /// true: speed 0 is sent, the channel is switched on, and then all valves are closed.
        /// </summary>
        private DrabeBexError switchPXPump(EDrabeBexPXPump pump, bool state, uint speed, bool forward, bool switchValves)
        {
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            if (!isValid(pump))
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_DrabeBex,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_InvalidPump);
                return err;
            }

            try
            {
                // if valve switching is enabled and the pump is about to be started, switch valves BEFORE starting the pump
                bool valveSwitching_preSwitching = (switchValves && state && speed != 0x00);
                // Post-switching covers both an explicit stop and a start at speed zero; given the
                // two conditions, the pre and post flags can never both be true.
                bool valveSwitching_postSwitching = (switchValves && ((!state) || (speed == 0x00)));

                if (state == true)
                {
                    if (valveSwitching_preSwitching)
                    {
                        // Only the error part of the valve-state result is used; a failure here
                        // returns before the pump is commanded at all.
                        err = preparePXPumpStart_setValveCombo(pump).error;
                        if (err.isSet()) return err;
                    }

                    // Direction code sent to the device is 0 for forward and 1 for reverse; the
                    // same three values are handed to waitForDeviceMsg along with the message ID.
                    uint dir = (uint)(forward == true ? 0 : 1);
                    device.setChannelSpeed((uint)pump, speed, dir);
                    if (!waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos, new uint[] { (uint)pump, speed, dir }, ref err)) return err;
                }
                // The state command is sent for both on and off, while speed is only set when
                // switching on. The state value given to the wait is 2 for on and 1 for off,
                // unlike the bool passed to setChannelState.
                device.setChannelState((uint)pump, state);
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos, new uint[] { (uint)pump, (uint)(state == true ? 2 : 1) }, ref err);

                // Valves are only closed when the state command reported no error, so a failed
                // stop leaves the valves as they were.
                if ((!err.isSet()) && (valveSwitching_postSwitching)) err = closeAllPXValves(true);
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }

        /// <summary>
        /// Reads the pump's ADC channel as chosen by getADC_PX; a device exception yields NaN,
        /// which callers can test with double.IsNaN.
        /// </summary>
        private double getPumpVoltage(EDrabeBexPXPump pump)
        {
            double pumpVoltage = double.NaN;

            try
            {
                return device.getSensorValueTest((uint)getADC_PX(pump));
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return pumpVoltage;
        }

        private bool detectPXValve(EDrabeBexPXValve pxValve)
        {
            try
            {
                // Presence is reported as the integer 1; any other value, or a device exception,
                // counts as not present, so a failed read and a missing valve look the same to
                // callers.
                return (device.getChannelPresent((uint)pxValve) == 1) ? true : false;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return false;
        }

        private bool detectPXPump(EDrabeBexPXPump pxPump)
        {
            try
            {
                // Same rule as for valves: only 1 means present, and an exception reads as absent.
                return (device.getChannelPresent((uint)pxPump) == 1) ? true : false;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return false;
        }

        /// <summary>
        /// Returns the whole integer from the valve-state sensor, or INVALID_VALUE_INT when the
        /// device throws.
        /// </summary>
        private int getPXValveBitPatternComplete()
        {
            try
            {
                return device.getSensorValueTest((uint)EModernTimes_SensorStateTest.GetValveState);
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return INVALID_VALUE_INT;
        }


        /// <summary>
        /// Keeps only the low 8 bits, one per valve as numbered by getValveStateBit. The failure
        /// value from getPXValveBitPatternComplete is masked as well, so here it arrives only as
        /// its low byte.
        /// </summary>
        private byte getPXValveStateBitPattern()
        {
            return (byte)(getPXValveBitPatternComplete() & 0xFF);
        }


        /// <summary>
        /// Reads the pump's start counter, addressed by the index from pxPumpToPumpIndex rather
        /// than by the pump's channel number; returns INVALID_VALUE_INT on a device exception.
        /// </summary>
        private int getNrOfPumpStarts(EDrabeBexPXPump pump)
        {
            try
            {
                return device.getSensorValueTest((uint)EModernTimes_SensorStateTest.GetPumpNrOfStarts, pxPumpToPumpIndex(pump));
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return INVALID_VALUE_INT;
        }


        /// <summary>
        /// Same addressing and failure value as getNrOfPumpStarts, for the operating-time counter.
        /// </summary>
        private int getPumpOperatingTime(EDrabeBexPXPump pump)
        {
            try
            {
                return device.getSensorValueTest((uint)EModernTimes_SensorStateTest.GetPumpOperatingTime, pxPumpToPumpIndex(pump));
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return INVALID_VALUE_INT;
        }


        /// <summary>
        /// Resets the start counter for the pump's index; a device exception is reported through
        /// the returned error rather than thrown.
        /// </summary>
        private DrabeBexError resetNrOfPumpStarts(EDrabeBexPXPump pump)
        {
            DrabeBexError err = new DrabeBexError();

            try
            {
                device.setSensorValueTest((uint)EModernTimes_SensorStateTest.ResetPumpNrOfStarts, pxPumpToPumpIndex(pump));
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }


        private DrabeBexError resetPumpOperatingTime(EDrabeBexPXPump pump)
        {
            DrabeBexError err = new DrabeBexError();

            try
            {
                device.setSensorValueTest((uint)EModernTimes_SensorStateTest.ResetPumpOperatingTime, pxPumpToPumpIndex(pump));
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }


        /// <summary>
        /// Uses pxValveToValveIndex, which maps unknown valves to index 0, the same index as
        /// Sample1.
        /// </summary>
        private DrabeBexError resetNrOfValveCycles(EDrabeBexPXValve valve)
        {
            DrabeBexError err = new DrabeBexError();

            try
            {
                device.setSensorValueTest((uint)EModernTimes_SensorStateTest.ResetValveNrOfStarts, pxValveToValveIndex(valve));
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }


        /// <summary>
        /// Checks the connection, then valve detection, then that every valve reads off. A
        /// detection error takes priority; the valve-off error is only returned when detection
        /// reported none. Both checks run even if detection fails.
        /// </summary>
        private DrabeBexError checkPXValvePreReqs()
        {
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }

            DrabeBexError tmpErr = new DrabeBexError();

            // detect all valves
            var pxValvesDetected = detectAllPXValves(ref tmpErr);
            err = tmpErr;

            // check the initial valve.state, they MUST be off (low)
            tmpErr = new DrabeBexError();
            bool pxValvesAllValveOff = isEveryPXValveInExpectedState(false, ref tmpErr);

            if (!err.isSet()) err = tmpErr;

            return err;
        }


        /// <summary>
        /// Checks, in order, the connection, the fill pump, the pressure sensor and sample valve 1,
        /// and returns at the first missing one with NotPresent and a source naming that component.
        /// An empty error means all four are in place.
        /// </summary>
        private DrabeBexError checkPXFillPumpTestPreReqs()
        {
            DrabeBexError err = new DrabeBexError();

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return err;
            }


            if (!detectPXPump(EDrabeBexPXPump.eDrabeBexPXFillPump))
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXFillPump,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return err;
            }


            if (!isPXPressureSensorAvailable())
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return err;
            }


            if (!detectPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample1))
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,
                    EDrabeBexErrorSource.eDrabeBexErrorSource_PXValve1,
                    EDrabeBexErrorDetail.eDrabeBexErrorDetail_ComponentNotDetected);
                return err;
            }

            return err;
        }


        /// <summary>
        /// Compares every entry of getPXValveState against expectedState and stops at the first
        /// mismatch, so only that valve is named in err. An empty dictionary passes. The detail
        /// describes the state found: expecting on gives PreReq_ValveOff, and expecting off gives
        /// PreReq_ValveOn.
        /// </summary>
        private bool isEveryPXValveInExpectedState(bool expectedState, ref DrabeBexError err)
        {
            Dictionary<EDrabeBexPXValve, bool> valveState = getPXValveState();

            foreach (EDrabeBexPXValve valve in valveState.Keys)
            {
                if (valveState[valve] != expectedState)
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXValve,
                        DrabeBexError.getDrabeBexErrorSource(valve),
                        (expectedState == true ? EDrabeBexErrorDetail.eDrabeBexErrorDetail_PreReq_ValveOff : EDrabeBexErrorDetail.eDrabeBexErrorDetail_PreReq_ValveOn));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prepares the fill-pump test: prerequisites, resetMechanics, an optional pressure log
        /// file, pressure notifications, then a cancellation check. Each step returns at its first
        /// error, so later steps never run after a failure, and nothing set up before it is undone
        /// here.
        /// </summary>
        private DrabeBexError initPXFillPumpTest(CancellationToken token)
        {
            DrabeBexError err = new DrabeBexError();

            // check initial IM state
            err = checkPXFillPumpTestPreReqs();
            if (err.isSet())
            {
                return err;
            }

            err = resetMechanics();
            if (err.isSet()) return err;

            // setup log file
            if (pxPressureLoggingActive_global)
            {
                err = createPXPressureLogFile(pxPressureLogFilePath, "pxFillPumpTest");
                if (err.isSet()) return err;
            }

            // Notifications are switched on here, before any later step waits for a pressure
            // notification, as getReleasedPressure does.
            err = activatePressureNotifications();
            if (err.isSet()) return err;

            // A cancel requested during setup is reported as UserCancel in err and moves the test
            // state to cancelRequested.
            isCancellationRequested(token, ref err);
            return err;
        }



        /// <summary>
        /// Undoes initPXFillPumpTest: closes the log file if logging is enabled, turns off pressure
        /// notifications and resets the mechanics. Each step runs regardless of earlier failures.
        /// The returned error prefers a resetMechanics error, then a deactivation error, then a
        /// log-closing error.
        /// </summary>
        private DrabeBexError deinitPXFillPumpTest()
        {
            DrabeBexError err = new DrabeBexError();
            DrabeBexError tmpErr = new DrabeBexError();

            // finish logging
            if (pxPressureLoggingActive_global)
            {
                err = closePXPressureLogFile();
            }

            // deactivate pressure notifications
            tmpErr = deactivatePressureNotifications();
            // If deactivation succeeded, tmpErr takes the log-closing error instead, so it carries
            // whichever of the two failed.
            if (!tmpErr.isSet()) tmpErr = err;


            // set everything back to default
            err = resetMechanics();
            if (!err.isSet()) err = tmpErr;

            return err;
        }



        /// <summary>
        /// Runs the cleanup after the fill-pump test steps: releases any remaining pressure through
        /// pxReleasePressure on the sample valve 1 path, then deinitialises. Cleanup errors are
        /// only recorded when res holds no earlier error, so the first failure of the test is what
        /// the caller sees. The released pressure reading is discarded. Returns res.success after
        /// checkOverallResult has evaluated it.
        /// </summary>
        private bool finishPXFillPumpTest(ref DrabeBexPXFillPumpResults res)
        {
            float tmpPress = float.NaN;
            DrabeBexError tmpErr = new DrabeBexError();

            // cleanup
            tmpErr = pxReleasePressure(true, false, TOL.pxFillPump_releasedPressure_min, TOL.pxFillPump_releasedPressure_max, ref tmpPress, linkedCts.Token);
            if (!res.error.isSet()) res.error = tmpErr;

            tmpErr = deinitPXFillPumpTest();
            if (!res.error.isSet()) res.error = tmpErr;

            res.checkOverallResult();

            // finalizeAsyncTest runs only after the result is evaluated and all cleanup steps are
            // done.
            finalizeAsyncTest();
            return res.success;
        }



        /// <summary>
        /// Creates a result object with a min/max range from TOL for each measured step. The
        /// rebuild and both releases reuse the ranges of the first build and release. finalPressure
        /// gets no limits here because they depend on the measured built-up pressure;
        /// loadTolerances_pxFillPumpTest_finalPressure sets them later.
        /// </summary>
        private DrabeBexPXFillPumpResults loadTolerances_pxFillPumpTest()
        {
            DrabeBexPXFillPumpResults ret = new DrabeBexPXFillPumpResults();

            ret.initialPressure = new SingleTestResult(TOL.pxFillPump_initialPressure_min, TOL.pxFillPump_initialPressure_max);

            // pressure building
            ret.builtUpPressure = new SingleTestResult(TOL.pxFillPump_targetPressure_min, TOL.pxFillPump_targetPressure_max);

            // pressure hold
            ret.pressureLeakage = new SingleTestResult(TOL.pxFillPump_minPressureLeakage, TOL.pxFillPump_maxPressureLeakage);

            // pressure release 1
            ret.releasedPressure_sampleValve1 = new SingleTestResult(TOL.pxFillPump_releasedPressure_min, TOL.pxFillPump_releasedPressure_max);

            // pressure rebuild
            ret.rebuiltPressure = new SingleTestResult(TOL.pxFillPump_targetPressure_min, TOL.pxFillPump_targetPressure_max);

            // pressure release 2
            ret.releasedPressure_sampleValve2 = new SingleTestResult(TOL.pxFillPump_releasedPressure_min, TOL.pxFillPump_releasedPressure_max);

            return ret;
        }



        /// <summary>
        /// Derives the final-pressure range from the measured built-up pressure and the leakage
        /// limits, so the largest allowed leak gives the lower bound. For example, a built-up
        /// pressure of 1000 with leakage limits 5 to 50 gives final limits 950 to 995. It must run
        /// after builtUpPressure.value is set.
        /// </summary>
        private void loadTolerances_pxFillPumpTest_finalPressure(ref DrabeBexPXFillPumpResults res)
        {
            // final pressure
            res.finalPressure.minLimit = res.builtUpPressure.value - res.pressureLeakage.maxLimit;
            res.finalPressure.maxLimit = res.builtUpPressure.value - res.pressureLeakage.minLimit;
        }

        /// <summary>
        /// Reads the starting pressure and, if it is above zero, releases it through sample valve 1
        /// and the waste valve. The value checked is what getReleasedPressure returns: the reading
        /// after the release when one happened, or the first reading when that was zero or below. A
        /// range failure is only reported if the read itself gave no error.
        /// </summary>
        private void checkInitialPressure(ref DrabeBexPXFillPumpResults res, CancellationToken token)
        {
            // release pressure via sample valve 1
            float tmpPressure = float.NaN;
            res.error = getReleasedPressure(true, ref tmpPressure, linkedCts.Token);

            // check initial pressure
            res.initialPressure.value = tmpPressure;
            if (!res.initialPressure.success && !res.error.isSet())
            {
                EDrabeBexErrorDetail detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_Unknown;

                // Below the minimum gives detail PlausibilityCheck and above the maximum gives
                // detail Release; if success is false while both bound checks pass, detail stays
                // Unknown.
                if (!res.initialPressure.isAboveOrEqualToMin()) detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_PlausibilityCheck;
                else if (!res.initialPressure.isBelowOrEqualToMax()) detail = EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXPressure_Release;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange, EDrabeBexErrorSource.eDrabeBexErrorSource_PXPressureSensor, detail);
                // Attaches the measured value and its limits, in mbar, to the error so the report
                // shows how far out of range it was.
                res.error.addErrorDetailMeasValue((float)res.initialPressure.value, (float)res.initialPressure.minLimit, (float)res.initialPressure.maxLimit, "mbar", 0);
            }
        }



        /// <summary>
        /// Releases pressure and returns the pressure read afterwards in releasedPressure. With
        /// conditionalRelease, the current pressure is read first, and the release is skipped when
        /// it is zero or below, which leaves that reading in releasedPressure. Each reading calls
        /// waitForPXPressureNotification and then takes pxPressure. useSampleValve2 selects sample
        /// valve 2 alone instead of sample valve 1 together with the waste valve.
        /// </summary>
        private DrabeBexError getReleasedPressure(bool conditionalRelease, ref float releasedPressure, CancellationToken token, bool useSampleValve2 = false)
        {
            DrabeBexError err = new DrabeBexError();

            // if conditional release is desired (i.e. if pressure is above 0), get current pressure first
            if (conditionalRelease)
            {
                err = waitForPXPressureNotification();
                // Cancellation is only checked before the release; once the valve routine starts,
                // the sequence runs to its end.
                if (err.isSet() || isCancellationRequested(token, ref err)) return err;
                releasedPressure = pxPressure;

                // do not release pressure if invalid pressure (<0) is received
                if (releasedPressure <= 0) return err;
            }

            // release pressure
            err = (useSampleValve2 == false) ? releasePressure_sampleValve1_wasteValve() : releasePressure_sampleValve2();

            // get latest pressure
            if (err.isSet()) return err;
            // This reading is taken after the release routine has closed its valves again.
            err = waitForPXPressureNotification();
            if (err.isSet()) return err;
            releasedPressure = pxPressure;
            return err;
        }



        /// <summary>
        /// Opens sample valve 1 and the waste valve, waits 2000 ms, then closes both. Both close
        /// calls run even when an open call failed, and the first error in the order open sample,
        /// open waste, close sample, close waste is returned. The wait blocks the calling thread
        /// and does not react to cancellation.
        /// </summary>
        private DrabeBexError releasePressure_sampleValve1_wasteValve()
        {
            DrabeBexError err = new DrabeBexError();
            DrabeBexError tmpErr = new DrabeBexError();

            // open valves
            err = openPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample1);
            tmpErr = openPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Waste);
            if (!err.isSet()) err = tmpErr;

            // release pressure
            System.Threading.Thread.Sleep(2000);

            // close valves
            tmpErr = closePXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample1);
            if (!err.isSet()) err = tmpErr;
            tmpErr = closePXValve(EDrabeBexPXValve.eDrabeBexPXValve_Waste);
            if (!err.isSet()) err = tmpErr;

            return err;
        }


        /// <summary>
        /// Same pattern with sample valve 2 only: open it, block for 2000 ms, close it, and return
        /// the first error.
        /// </summary>
        private DrabeBexError releasePressure_sampleValve2()
        {
            DrabeBexError err = new DrabeBexError();
            DrabeBexError tmpErr = new DrabeBexError();

            // open valves
            err = openPXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample2);

            // release pressure
            System.Threading.Thread.Sleep(2000);

            // close valves
            tmpErr = closePXValve(EDrabeBexPXValve.eDrabeBexPXValve_Sample2);
            if (!err.isSet()) err = tmpErr;

            return err;
        }



        /// <summary>
        /// Builds pressure with the fill pump toward TOL.pxFillPump_targetPressure within the
        /// target limits and timeout, stores the pressure reached, then sets the final-pressure
        /// limits from it. res.error is replaced by this step's error, so any error left from an
        /// earlier step is overwritten.
        /// </summary>
        private void pxFillPumpTest_pressureBuilding(ref DrabeBexPXFillPumpResults res, CancellationToken token)
        {
            float buildPressure = 0;
            res.error = pxPressureBuilding(EDrabeBexPXPump.eDrabeBexPXFillPump, TOL.pxFillPump_targetPressure,
                TOL.pxFillPump_targetPressure_min, TOL.pxFillPump_targetPressure_max,
                TOL.pxFillPump_buildPressureTimeout, ref buildPressure, token);
            res.builtUpPressure.value = buildPressure;

            // update final pressure limits
            loadTolerances_pxFillPumpTest_finalPressure(ref res);
        }


        /// <summary>
        /// Same building call as the first build, but the pressure reached goes to rebuiltPressure,
        /// and the final-pressure limits are left as they were.
        /// </summary>
        private void pxFillPumpTest_rebuildPressure(ref DrabeBexPXFillPumpResults res, CancellationToken token)
        {
            float rebuildPressure = 0;
            res.error = pxPressureBuilding(EDrabeBexPXPump.eDrabeBexPXFillPump, TOL.pxFillPump_targetPressure,
                TOL.pxFillPump_targetPressure_min, TOL.pxFillPump_targetPressure_max,
                TOL.pxFillPump_buildPressureTimeout, ref rebuildPressure, token);
            res.rebuiltPressure.value = rebuildPressure;
        }


        /// <summary>
        /// Holds pressure starting from the measured built-up pressure, so pressureBuilding has to
        /// run first. The end pressure and leakage from pxHoldPressure go to finalPressure and
        /// pressureLeakage, whose limits come from the two loadTolerances methods.
        /// </summary>
        private void pxFillPumpTest_holdPressure(ref DrabeBexPXFillPumpResults res, CancellationToken token)
        {
            float finalPressure = 0;
            float pressureLeakage = float.NaN;
            res.error = pxHoldPressure((float)res.builtUpPressure.value,
                TOL.pxFillPump_minPressureLeakage, TOL.pxFillPump_maxPressureLeakage,
                TOL.pxFillPump_holdTime,
                ref finalPressure, ref pressureLeakage, token);
            res.finalPressure.value = finalPressure;
            res.pressureLeakage.value = pressureLeakage;
        }


        /// <summary>
        /// Runs pxReleasePressure with the release tolerances and stores the resulting pressure in
        /// the result slot for the valve used; res.error is replaced by this step's error.
        /// </summary>
        private void pxFillPumpTest_releasePressure(bool conditionalRelease, bool useSampleValve2, ref DrabeBexPXFillPumpResults res, CancellationToken token)
        {
            // release pressure via sample valve 1 or 2
            float releasePressure = float.NaN;
            res.error = pxReleasePressure(conditionalRelease, useSampleValve2, TOL.pxFillPump_releasedPressure_min, TOL.pxFillPump_releasedPressure_max, ref releasePressure, token);

            if (useSampleValve2) res.releasedPressure_sampleValve2.value = releasePressure;
            else res.releasedPressure_sampleValve1.value = releasePressure;

        }



        /// <summary>
        /// Opens a pressure log in logFilePath named logFileName plus "_" plus the instrument's
        /// device ID, turns on doPXPressureLogging, and writes a semicolon-separated header with
        /// timestamp, pressure and average pressure. Any exception, not only device ones, becomes
        /// the returned error. If the logger constructor throws, doPXPressureLogging keeps its
        /// previous value.
        /// </summary>
        private DrabeBexError createPXPressureLogFile(string logFilePath, string logFileName)
        {
            DrabeBexError err = new DrabeBexError();

            try
            {
                // enable logging
                pxPressureLogger = new SimpleLogging.SimpleLogger(logFilePath, logFileName + "_" + getInstrumentInfo().deviceId, true);
                doPXPressureLogging = true;

                // write headline
                pxPressureLogger.logData("Timestamp;Pressure [mbar];Pressure Avrg. [mbar]", false);
            }
            catch (Exception e)
            {
                err.handleException(e.Message);
            }

            return err;
        }


        /// <summary>
        /// Clears doPXPressureLogging before closing the file; any exception raised while closing
        /// is returned as an error rather than thrown.
        /// </summary>
        private DrabeBexError closePXPressureLogFile()
        {
            DrabeBexError err = new DrabeBexError();

            try
            {
                // disable logging
                doPXPressureLogging = false;
                pxPressureLogger.closeFile();
            }
            catch (Exception e)
            {
                err.handleException(e.Message);
            }

            return err;
        }


        // check for cancel request
        private bool isCancellationRequested(CancellationToken token, ref DrabeBexError error)
        {
            // Besides returning true, a cancel writes UserCancel into error and moves the test
            // state to cancelRequested, so callers can simply return error.
            if (token.IsCancellationRequested)
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                updateTestState(EDrabeBexTestState.cancelRequested, true);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Range check between the first and last entries returned by Enum.GetValues; a number that
        /// lies between them but names no member still passes.
        /// </summary>
        private bool isValid(EDrabeBexPXPump pump)
        {
            EDrabeBexPXPump[] pumps = (EDrabeBexPXPump[])Enum.GetValues(typeof(EDrabeBexPXPump));
            return ((int)pump >= (int)pumps[0]) && ((int)pump <= (int)pumps[pumps.Length - 1]);
        }

        /// <summary>
        /// Same range check, applied to valves.
        /// </summary>
        private bool isValid(EDrabeBexPXValve valve)
        {
            EDrabeBexPXValve[] valves = (EDrabeBexPXValve[])Enum.GetValues(typeof(EDrabeBexPXValve));
            return ((int)valve >= (int)valves[0]) && ((int)valve <= (int)valves[valves.Length - 1]);
        }

        /// <summary>
        /// Same range check, applied to valve combinations.
        /// </summary>
        private bool isValid(EDrabeBexPXValveCombination valveCombination)
        {
            EDrabeBexPXValveCombination[] combinations = (EDrabeBexPXValveCombination[])Enum.GetValues(typeof(EDrabeBexPXValveCombination));
            return ((int)valveCombination >= (int)combinations[0]) && ((int)valveCombination <= (int)combinations[combinations.Length - 1]);
        }
        /// <summary>
        /// Selects the sensor-test ID that getPumpVoltage reads for a pump. Unknown pumps fall back
        /// to the fill pump's ID instead of failing.
        /// </summary>
        private EModernTimes_SensorStateTest getADC_PX(EDrabeBexPXPump pump)
        {
            switch (pump)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump:
                    return EModernTimes_SensorStateTest.ADCDET_PUMP_1A;
                case EDrabeBexPXPump.eDrabeBexPXRinsePump:
                    return EModernTimes_SensorStateTest.ADC_Voltage;
                case EDrabeBexPXPump.eDrabeBexPXDryPump:
                    return EModernTimes_SensorStateTest.ADCDET_PUMP_1B;
                default:
                    return EModernTimes_SensorStateTest.ADCDET_PUMP_1A;
            }
        }

        /// <summary>
        /// Every valve, known or not, maps to the single GetValveState reading that covers all
        /// valves at once.
        /// </summary>
        private EModernTimes_SensorStateTest getADC_PX(EDrabeBexPXValve valve)
        {
            switch (valve)
            {
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample1:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_RinseDry:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample2:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Waste:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse1:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse2:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse3:
                    return EModernTimes_SensorStateTest.GetValveState;
                case EDrabeBexPXValve.eDrabeBexPXValve_Dry:
                    return EModernTimes_SensorStateTest.GetValveState;
                default:
                    return EModernTimes_SensorStateTest.GetValveState;
            }
        }


        /// <summary>
        /// Speeds are listed in ascending order from 0 to 100; an unknown pump gets an empty list,
        /// so a loop over it does nothing. getPumpTestSpeedList holds the same speeds in descending
        /// order.
        /// </summary>
        private static List<int> getPXPumpTestSpeedList(EDrabeBexPXPump pump)
        {
            switch (pump)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump:
                    return new List<int>() { 0, 50, 100 };
                case EDrabeBexPXPump.eDrabeBexPXRinsePump:
                    return new List<int>() { 0, 50, 100 };
                case EDrabeBexPXPump.eDrabeBexPXDryPump:
                    return new List<int>() { 0, 50, 100 };
                default:
                    return new List<int>();
            }
        }


        /// <summary>
        /// Bit position of each valve in the byte from getPXValveStateBitPattern, with -1 for
        /// unknown valves. For example, a pattern of 0x05 has bits 0 and 2 set, which here are
        /// Sample1 and Waste. The numbers match pxValveToValveIndex except in the unknown case.
        /// </summary>
        private sbyte getValveStateBit(EDrabeBexPXValve valve)
        {
            switch (valve)
            {
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample1:
                    return 0;
                case EDrabeBexPXValve.eDrabeBexPXValve_RinseDry:
                    return 7;
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample2:
                    return 1;
                case EDrabeBexPXValve.eDrabeBexPXValve_Waste:
                    return 2;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse1:
                    return 3;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse2:
                    return 4;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse3:
                    return 5;
                case EDrabeBexPXValve.eDrabeBexPXValve_Dry:
                    return 6;
                default:
                    return -1;
            }
        }


        /// <summary>
        /// Chooses the valve combination that goes with a pump start, falling back to Measuring for
        /// any value not listed, then applies it through setPXValveCombination.
        /// </summary>
        private DrabeBexPXValveState preparePXPumpStart_setValveCombo(EDrabeBexPXPump pump)
        {
            EDrabeBexPXValveCombination valveCombo;
            switch (pump)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump:
                    valveCombo = EDrabeBexPXValveCombination.eDrabeBexPXValveCombination_Filling;
                    break;
                case EDrabeBexPXPump.eDrabeBexPXRinsePump:
                    valveCombo = EDrabeBexPXValveCombination.eDrabeBexPXValveCombination_RinseDry;
                    break;
                case EDrabeBexPXPump.eDrabeBexPXDryPump:
                    valveCombo = EDrabeBexPXValveCombination.eDrabeBexPXValveCombination_DryWaste;
                    break;
                default:
                    valveCombo = EDrabeBexPXValveCombination.eDrabeBexPXValveCombination_Measuring;
                    break;
            }

            return setPXValveCombination(valveCombo);
        }

        /// <summary>
        /// Counter index used by the pump start and operating-time sensors. Unknown pumps share
        /// index 0 with the dry pump, so they address its counters.
        /// </summary>
        private int pxPumpToPumpIndex(EDrabeBexPXPump pump)
        {
            switch (pump)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump:
                    return 2;
                case EDrabeBexPXPump.eDrabeBexPXRinsePump:
                    return 1;
                default:
                case EDrabeBexPXPump.eDrabeBexPXDryPump:
                    return 0;
            }
        }

        /// <summary>
        /// Counter index for valve-cycle resets; unknown valves map to 0 and so address Sample1's
        /// counter.
        /// </summary>
        private int pxValveToValveIndex(EDrabeBexPXValve valve)
        {
            switch (valve)
            {
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample1:
                    return 0;
                case EDrabeBexPXValve.eDrabeBexPXValve_Sample2:
                    return 1;
                case EDrabeBexPXValve.eDrabeBexPXValve_Waste:
                    return 2;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse1:
                    return 3;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse2:
                    return 4;
                case EDrabeBexPXValve.eDrabeBexPXValve_Rinse3:
                    return 5;
                case EDrabeBexPXValve.eDrabeBexPXValve_Dry:
                    return 6;
                case EDrabeBexPXValve.eDrabeBexPXValve_RinseDry:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same speeds as getPXPumpTestSpeedList but in descending order, and an instance method
        /// rather than a static one.
        /// </summary>
        private List<int> getPumpTestSpeedList(EDrabeBexPXPump pump)
        {
            switch (pump)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump:
                    return new List<int>() { 100, 50, 0 };
                case EDrabeBexPXPump.eDrabeBexPXRinsePump:
                    return new List<int>() { 100, 50, 0 };
                case EDrabeBexPXPump.eDrabeBexPXDryPump:
                    return new List<int>() { 100, 50, 0 };
                default:
                    return new List<int>();
            }
        }
        /// <summary>
        /// Timer created for each safety-cover check by initPXSafetyCoverCheck.
        /// </summary>
        private System.Timers.Timer timerSafetyCoverTimeout { get; set; }
        private bool safetyCoverTimerElapsed { get; set; }

        /// <summary>
        /// Set by the notification handler and waited on by the state machine. AutoResetEvent
        /// clears itself after one successful wait, so each signal is consumed once. Both events
        /// are replaced with new objects at every check start.
        /// </summary>
        private AutoResetEvent evtSafetyCoverRemoved { get; set; }
        private AutoResetEvent evtSafetyCoverAttached { get; set; }

        /// <summary>
        /// Must be called only after both events exist, since the handler calls Set on them.
        /// </summary>
        private void registerDrabeBexEvents_pxSafetyCover()
        {
            evtDrabeBexNotifReceived += eventHandlerPXSafetyCover_DrabeBexNotifReceived;
        }

        private void unregisterDrabeBexEvents_pxSafetyCover()
        {
            evtDrabeBexNotifReceived -= eventHandlerPXSafetyCover_DrabeBexNotifReceived;
        }


        /// <summary>
        /// Turns the two safety-cover notifications into event signals and ignores all others; it
        /// runs on whatever thread raises evtDrabeBexNotifReceived.
        /// </summary>
        private void eventHandlerPXSafetyCover_DrabeBexNotifReceived(object sender, EDrabeBexNotif notif)
        {
            switch (notif)
            {
                case EDrabeBexNotif.notif_pxSafetyCoverRemoved:
                    evtSafetyCoverRemoved.Set();
                    break;
                case EDrabeBexNotif.notif_pxSafetyCoverAttached:
                    evtSafetyCoverAttached.Set();
                    break;
            }
        }

        private void onSafetyCoverTimeoutElapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Runs the safety-cover check as a state machine. The start state checks that the cover is
        /// in place, arms the events and asks the user to remove the cover; waitForNotif polls for
        /// removal and attachment; finalize cleans up and returns. Removal and attachment are
        /// recorded as separate flags that stay true once set, so the order in which they arrive is
        /// not checked. If isTestActive turns false, the loop ends and results are returned without
        /// running finishPXSafetyCoverCheck.
        /// </summary>
        private DrabeBexPXSafetyCoverResults smPXSafetyCoverCheck(CancellationToken token = default(CancellationToken))
        {
            DrabeBexPXSafetyCoverResults results = new DrabeBexPXSafetyCoverResults();
            EPXSafetyCoverCheckState smState = EPXSafetyCoverCheckState.start;

            while (isTestActive())
            {
                switch (smState)
                {
                    case EPXSafetyCoverCheckState.start:
                        // The next state is set first so that the prerequisite failure path can
                        // override it with finalize.
                        smState = EPXSafetyCoverCheckState.waitForNotif;

                        results.error = checkPXSafetyCoverPreReqs();
                        if (results.error.isSet()) { smState = EPXSafetyCoverCheckState.finalize; break; }

                        // set cancel event and timer
                        initPXSafetyCoverCheck();

                        // prompt user to remove safety cover
                        onEvtUserInputRequired(EDrabeBexUserInstruction.removeSafetyCover);
                        updateTestState(EDrabeBexTestState.waitingForUser, true);
                        break;
                    case EPXSafetyCoverCheckState.waitForNotif:
                        // check events
                        if (evtSafetyCoverRemoved.WaitOne(50)) results.safetyCoverRemoved = true;
                        // Each of the two waits blocks for up to 50 ms, so one pass of this state
                        // takes about 100 ms at most before the sleep below.
                        if (evtSafetyCoverAttached.WaitOne(50)) results.safetyCoverAttached = true;

                        // check overall state
                        if (results.safetyCoverRemoved && results.safetyCoverAttached)
                        {
                            updateTestState(EDrabeBexTestState.running, true);
                            smState = EPXSafetyCoverCheckState.finalize;
                        }
                        else if (token.IsCancellationRequested)
                        {
                            // Cancellation is only looked at while at least one flag is still
                            // missing; once both are seen, the check completes as a success.
                            results.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UserCancel);
                            updateTestState(EDrabeBexTestState.cancelRequested, true);
                            smState = EPXSafetyCoverCheckState.finalize;
                        }
                        break;
                    case EPXSafetyCoverCheckState.finalize:
                        // Reached from success, cancel and prerequisite failure alike, so cleanup
                        // runs on every path that sets finalize.
                        finishPXSafetyCoverCheck(ref results);
                        return results;
                }

                System.Threading.Thread.Sleep(rackTestPos - DateTime.UtcNow.Millisecond);
            }

            return results;
        }



        /// <summary>
        /// The cover must be present at the start, because the check asks the user to remove it and
        /// attach it again.
        /// </summary>
        private DrabeBexError checkPXSafetyCoverPreReqs()
        {
            DrabeBexError error = new DrabeBexError();

            if (!isPXSafetyCoverPresent())
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_PXSafetyCover,
                            EDrabeBexErrorSource.eDrabeBexErrorSource_PXSafetyCover,
                            EDrabeBexErrorDetail.eDrabeBexErrorDetail_PXSafetyCoverPrereq_CoverRemoved);
            }

            return error;
        }



        /// <summary>
        /// Creates fresh events on each run, so a signal left over from an earlier check cannot
        /// complete this one, and only then registers the handler. The timer interval is 30000 ms,
        /// and AutoReset is switched off so the timer fires only once.
        /// </summary>
        private void initPXSafetyCoverCheck()
        {
            // init events
            evtSafetyCoverRemoved = new AutoResetEvent(false);
            evtSafetyCoverAttached = new AutoResetEvent(false);
            registerDrabeBexEvents_pxSafetyCover();

            // create a timer with a 30 second interval.
            safetyCoverTimerElapsed = false;
            timerSafetyCoverTimeout = new System.Timers.Timer(30000);

            // Hook up the Elapsed event for the timer. 
            timerSafetyCoverTimeout.Elapsed += onSafetyCoverTimeoutElapsed;
            timerSafetyCoverTimeout.Enabled = true;
            timerSafetyCoverTimeout.AutoReset = false;
        }


        /// <summary>
        /// Waits 500 ms, resets the mechanics, evaluates the result, ends the async test and
        /// unregisters the handler. A resetMechanics error is only kept if no earlier error is set.
        /// Returns true when res.error is empty; smPXSafetyCoverCheck does not use this value.
        /// </summary>
        private bool finishPXSafetyCoverCheck(ref DrabeBexPXSafetyCoverResults res)
        {
            // finish test here
            System.Threading.Thread.Sleep(500);
            DrabeBexError e = resetMechanics();
            if (!res.error.isSet()) res.error = e;
            res.checkOverallResult();

            finalizeAsyncTest();
            unregisterDrabeBexEvents_pxSafetyCover();

            return (!res.error.isSet());
        }


        /// <summary>
        /// Prepares the asynchronous test with the caller's token and returns that error at once if
        /// preparation fails. Otherwise it runs the state machine on the thread pool with
        /// linkedCts.Token. If that token is already cancelled before the task starts, the await
        /// throws TaskCanceledException instead of returning results.
        /// </summary>
        public async Task<DrabeBexPXSafetyCoverResults> startPXSafetyCoverCheck(CancellationToken token = default(CancellationToken))
        {
            DrabeBexPXSafetyCoverResults results = new DrabeBexPXSafetyCoverResults();

            results.error = prepareAsyncTest(token);
            if (results.error.isSet()) return results;

            return await Task.Run(() => { return smPXSafetyCoverCheck(linkedCts.Token); }, linkedCts.Token);
        }


        /// <summary>
        /// The cover sensor reads 1 when the cover is present; a device exception is treated as no
        /// cover.
        /// </summary>
        public bool isPXSafetyCoverPresent()
        {
            try
            {
                return device.getSensorValueTest((uint)EModernTimes_SensorStateTest.CoverSensor) == 1;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return false;
        }

        /// <summary>
        /// Sends a forward speed command of 13 to the fill pump's channel and waits for its
        /// acknowledgement; it does not switch the channel on. start is fixed at 1, so dir is
        /// always 0. The wait's bool result is not used, and err carries any failure.
        /// </summary>
        public DrabeBexError simulateSafetyCoverRemoval()
        {
            int start = 1;
            DrabeBexError err = new DrabeBexError();

            EDrabeBexPXPump pump = EDrabeBexPXPump.eDrabeBexPXFillPump;
            uint speed = 13;
            uint dir = (uint)(start != 0 ? 0 : 1);

            try
            {
                device.setChannelSpeed((uint)pump, speed, dir);
                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos, new uint[] { (uint)pump, speed, dir }, ref err);
                return err;
            }
            catch (CDeviceAdapterException e)
            {
                err.handleException(e.Message);
                e.finalize();
            }

            return err;
        }



        /// <summary>
        /// Last pressure value, which getReleasedPressure reads right after
        /// waitForPXPressureNotification returns without an error.
        /// </summary>
        private float pxPressure { get; set; }
        private float pxPressureAvrg { get; set; }

        /// <summary>
        /// Presence check on the pressure-sensor channel: 1 means present, and a device exception
        /// counts as absent.
        /// </summary>
        public bool isPXPressureSensorAvailable()
        {
            try
            {
                return (device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelPressureSensor) == 1) ? true : false;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            return false;
        }

        /// <summary>
        /// initPXFillPumpTest switches notifications on and deinitPXFillPumpTest switches them off
        /// again.
        /// </summary>
        public DrabeBexError activatePressureNotifications()
        {
            return setPressureNotifications(true);
        }

        public DrabeBexError deactivatePressureNotifications()
        {
            return setPressureNotifications(false);
        }


        /// <summary>
        /// Overload that runs the leakage test with isMeasCellConnected set to false.
        /// </summary>
        public async Task<DrabeBexPXPressureLeakageResults> startPXPressureLeakageTest(CancellationToken token = default(CancellationToken))
        {
            return await startPXPressureLeakageTest(false, token);
        }

        /// <summary>
        /// Same pattern as startPXSafetyCoverCheck, except that smPXPLT receives no token; only
        /// Task.Run gets linkedCts.Token.
        /// </summary>
        public async Task<DrabeBexPXPressureLeakageResults> startPXPressureLeakageTest(bool isMeasCellConnected, CancellationToken token = default(CancellationToken))
        {
            DrabeBexPXPressureLeakageResults results = new DrabeBexPXPressureLeakageResults();

            results.error = prepareAsyncTest(token);
            if (results.error.isSet()) return results;

            return await Task.Run(() => { return smPXPLT(isMeasCellConnected); }, linkedCts.Token);
        }

        /// <summary>
        /// Default positions are the last outer beaker row for the current rack type, then 1, with
        /// 2 as the empty position.
        /// </summary>
        public async Task<DrabeBexPXVialDetectionResults> startPXVialDetectionCheck(CancellationToken token = default(CancellationToken))
        {
            return await startPXVialDetectionCheck((uint)RackParameters.getLastBeakerOuterRow(getRackType()), 1, 2, token);
        }

        /// <summary>
        /// Prepares the async test with the caller's token, then runs smPXVialDetectionCheck on the
        /// thread pool.
        /// </summary>
        public async Task<DrabeBexPXVialDetectionResults> startPXVialDetectionCheck(uint rackPos0, uint rackPos1, uint emptyRackPos, CancellationToken token = default(CancellationToken))
        {
            DrabeBexPXVialDetectionResults results = new DrabeBexPXVialDetectionResults();

            results.error = prepareAsyncTest(token);
            if (results.error.isSet()) return results;

            return await Task.Run(() => { return smPXVialDetectionCheck(rackPos0, rackPos1, emptyRackPos); }, linkedCts.Token);
        }

        /// <summary>
        /// Sets the flag that initPXFillPumpTest and deinitPXFillPumpTest read to open and close
        /// the pressure log; this overload keeps the current pxPressureLogFilePath.
        /// </summary>
        public void activatePXPressureLogFiles()
        {
            pxPressureLoggingActive_global = true;
        }

        /// <summary>
        /// Also replaces the path used when the next log file is created.
        /// </summary>
        public void activatePXPressureLogFiles(string filePath)
        {
            pxPressureLoggingActive_global = true;
            pxPressureLogFilePath = filePath;
        }

        /// <summary>
        /// Only changes the flag, so it does not close a log file that is already open; init and
        /// deinit each read the flag when they run.
        /// </summary>
        public void deactivatePXPressureLogFiles()
        {
            pxPressureLoggingActive_global = false;
        }
    }
}
