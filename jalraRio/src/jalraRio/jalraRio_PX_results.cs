/*
 * Result containers filled inside the assembly (setters are internal) by PX and adjustment tests,
 * then read by callers. SingleTestResult keeps a measured value with min and max limits and
 * recomputes its success flag whenever the value is set. Multi-step results such as fill pump,
 * pressure leakage and heating hold several of these and fold them, together with their error
 * object, into one verdict in checkOverallResult. Several classes use -999 to mark counters and
 * positions not yet read, and isAdjInitialized tests against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceAdapter;

namespace jalraRio
{
    /// <summary>
    /// NaN is the "not measured" marker. Any comparison with NaN is false, so an instance with a
    /// NaN value or NaN limits always reports failure. Example: limits 1.0 to 2.0 give success for
    /// 1.5 and failure for 2.5.
    /// </summary>
    public class SingleTestResult
    {
        private bool _success;
        public bool success
        {
            get { return _success; }
            private set { _success = value; }
        }

        private double _value;
        public double value
        {
            get { return _value; }
            // Setting the value immediately re-runs the two-sided range check. A one-sided check
            // called afterwards overwrites that flag. Changing a limit after the value does not
            // update success until a check runs again.
            internal set
            {
                _value = value;
                isInRange();
            }
        }

        private double _minLimit;
        public double minLimit
        {
            get { return _minLimit; }
            internal set { _minLimit = value; }
        }

        private double _maxLimit;
        public double maxLimit
        {
            get { return _maxLimit; }
            internal set { _maxLimit = value; }
        }

        /// <summary>
        /// All-NaN defaults mean isInRange fails for any value until both limits are assigned.
        /// </summary>
        public SingleTestResult()
        {
            _success = false;
            _value = double.NaN;
            _minLimit = double.NaN;
            _maxLimit = double.NaN;
        }

        /// <summary>
        /// Limits are fixed up front; success stays false until a value is assigned.
        /// </summary>
        public SingleTestResult(double minLimit, double maxLimit)
        {
            _minLimit = minLimit;
            _maxLimit = maxLimit;
            _success = false;
            _value = double.NaN;
        }

        /// <summary>
        /// Both bounds are inclusive. Example: with min 0.5, a value of exactly 0.5 passes.
        /// </summary>
        public bool isInRange()
        {
            _success = _value >= _minLimit && _value <= _maxLimit;
            return _success;
        }

        /// <summary>
        /// Ignores maxLimit, and the result replaces whatever success the range check stored.
        /// </summary>
        public bool isAboveOrEqualToMin()
        {
            _success = _value >= _minLimit;
            return _success;
        }

        public bool isBelowOrEqualToMax()
        {
            _success = _value <= _maxLimit;
            return _success;
        }

        /// <summary>
        /// Limits are kept, but the NaN value guarantees that any later check fails as well.
        /// </summary>
        internal void setError()
        {
            _success = false;
            _value = double.NaN;
        }
    }

    /// <summary>
    /// Device usage counters start at -999 until read. The constructor pre-populates one entry per
    /// pump and per valve enum value, so indexing by any defined pump or valve finds an entry.
    /// </summary>
    public class DrabeBexPXStats
    {
        public int operatingHours { get; internal set; }
        public int nrOfLiftCycles { get; internal set; }
        public int nrOfArmCycles { get; internal set; }
        public int nrOfRackMovements { get; internal set; }

        private DrabeBexError _error;
        public DrabeBexError error
        {
            get { return _error; }
            // Assigning null is ignored, so the error object created in the constructor is never
            // replaced by null.
            internal set
            {
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        private Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats> _pxPumpStats;
        public Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats> pxPumpStats
        {
            get { return _pxPumpStats; }
            internal set
            {
                if (value != null)
                {
                    _pxPumpStats = value;
                }
            }
        }
        
        private Dictionary<EDrabeBexPXValve, int> _pxValveStats;
        public Dictionary<EDrabeBexPXValve, int> pxValveStats
        {
            get { return _pxValveStats; }
            internal set
            {
                if (value != null)
                {
                    _pxValveStats = value;
                }
            }
        }
        /// <summary>
        /// Private per-class sentinel for "not read"; other classes in this file declare their own
        /// copy with the same value.
        /// </summary>
        private const int INVALID_VALUE_INT = -999;

        public DrabeBexPXStats()
        {
            error = new DrabeBexError();
            operatingHours = INVALID_VALUE_INT;
            nrOfLiftCycles = INVALID_VALUE_INT;
            nrOfArmCycles = INVALID_VALUE_INT;
            nrOfRackMovements = INVALID_VALUE_INT;
            pxPumpStats = new Dictionary<EDrabeBexPXPump, DrabeBexPXPumpStats>();
            pxValveStats = new Dictionary<EDrabeBexPXValve, int>();
            // Each pump gets its own DrabeBexPXPumpStats instance, so the entries are not shared.
            foreach (EDrabeBexPXPump pump in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                var p = new DrabeBexPXPumpStats();
                pxPumpStats.Add(pump, p);
            }
            foreach (EDrabeBexPXValve valve in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                pxValveStats.Add(valve, INVALID_VALUE_INT);
            }
        }        
    }

    public class DrabeBexPXFillPumpResults
    {
        public SingleTestResult initialPressure { get; internal set; }
        public SingleTestResult builtUpPressure { get; internal set; }
        public SingleTestResult finalPressure { get; internal set; }
        public SingleTestResult pressureLeakage { get; internal set; }
        public SingleTestResult releasedPressure_sampleValve1 { get; internal set; }
        public SingleTestResult rebuiltPressure { get; internal set; }
        public SingleTestResult releasedPressure_sampleValve2 { get; internal set; }

        private bool _success;
        public bool success
        {
            get { return _success; }
            internal set { _success = value; }
        }

        private DrabeBexError _error;
        public DrabeBexError error
        {
            get { return _error; }
            internal set
            {
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        /// <summary>
        /// Every step result starts with NaN values, so any step that is never measured fails the
        /// overall check.
        /// </summary>
        public DrabeBexPXFillPumpResults()
        {
            success = false;
            error = new DrabeBexError();
            initialPressure = new SingleTestResult();
            builtUpPressure = new SingleTestResult();
            finalPressure = new SingleTestResult();
            pressureLeakage = new SingleTestResult();
            releasedPressure_sampleValve1 = new SingleTestResult();
            rebuiltPressure = new SingleTestResult();
            releasedPressure_sampleValve2 = new SingleTestResult();
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits. After the first failing step, later isInRange calls
        /// do not run, and those steps keep their earlier success flags. finalPressure is stored
        /// but does not take part in this verdict.
        /// </summary>
        internal bool checkOverallResult()
        {
            success = !error.isSet()
                && initialPressure.isInRange()
                && builtUpPressure.isInRange()
                && pressureLeakage.isInRange()
                && releasedPressure_sampleValve1.isInRange()
                && rebuiltPressure.isInRange()
                && releasedPressure_sampleValve2.isInRange();
            return success;
        }
    }

    public class DrabeBexPXValveState
    {
        private IDictionary<EDrabeBexPXValve, bool> _state;
        public IDictionary<EDrabeBexPXValve, bool> state
        {
            get { return _state; }
            internal set
            {
                if (value != null)
                {
                    _state = value;
                }
            }
        }

        private DrabeBexError _error;
        public DrabeBexError error
        {
            get { return _error; }
            internal set
            {
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        /// <summary>
        /// Every valve starts as false until the device state is read into the dictionary.
        /// </summary>
        public DrabeBexPXValveState()
        {
            error = new DrabeBexError();
            state = new Dictionary<EDrabeBexPXValve, bool>();
            foreach (EDrabeBexPXValve valve in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                state.Add(valve, false);
            }
        }
    }

    public class DrabeBexPXHeatingResults
    {
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public float pxTemp { get; internal set; }
        public float pxTargetTemp { get; internal set; }
        public SingleTestResult tempDiff { get; internal set; }
        public SingleTestResult heatingRate { get; internal set; }
        /// <summary>
        /// Start and end times and temperatures are captured during the heating run and feed
        /// calcPXHeatingRate. The DateTime defaults are DateTime.MinValue.
        /// </summary>
        internal DateTime pxHeatingStartTime { get; set; }
        internal DateTime pxHeatingEndTime { get; set; }
        internal float pxHeatingStartTemp { get; set; }
        internal float pxHeatingEndTemp { get; set; }
        public DrabeBexPXHeatingResults()
        {
            success = false;
            error = new DrabeBexError();
            pxTemp = float.NaN;
            pxTargetTemp = float.NaN;
            pxHeatingStartTemp = float.NaN;
            pxHeatingEndTemp = float.NaN;
            pxHeatingStartTime = new DateTime();
            pxHeatingEndTime = new DateTime();
            tempDiff = new SingleTestResult();
            heatingRate = new SingleTestResult();
        }
        /// <summary>
        /// Replaces the error with the given one and clears success. The step results are left as
        /// they are.
        /// </summary>
        internal void setError(DrabeBexError err)
        {
            success = false;
            error = err;
        }

        /// <summary>
        /// Reads the success flags that the earlier calc methods left in tempDiff and heatingRate;
        /// it does not re-check them against their limits.
        /// </summary>
        internal bool checkOverallResult()
        {
            success = true;
            if (!tempDiff.success) success = false;
            if (!heatingRate.success) success = false;
            if (error.isSet()) success = false;
            return success;
        }


        /// <summary>
        /// Temperature change per second, scaled to per minute. Example: 20 to 26 over 120 s gives
        /// 6 / 120 = 0.05, times 60 = 3.0. Each assignment re-runs the range check, so the final
        /// success reflects the per-minute figure. Equal start and end times divide by zero in
        /// float arithmetic and give infinity or NaN rather than an exception.
        /// </summary>
        internal double calcPXHeatingRate()
        {
            float timeDiff = (float)(pxHeatingEndTime - pxHeatingStartTime).TotalSeconds;

            heatingRate.value = (pxHeatingEndTemp - pxHeatingStartTemp) / timeDiff;
            heatingRate.value *= 60;
            return heatingRate.value;
        }

        /// <summary>
        /// Signed difference, so the limits must allow negative values. Example: 79.5 measured
        /// against an 80 target gives -0.5.
        /// </summary>
        internal double calcTempDiff ()
        {
            tempDiff.value = pxTemp - pxTargetTemp;
            return tempDiff.value;
        }
    }

    public class DrabeBexPXSafetyCoverResults
    {
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public bool safetyCoverRemoved { get; internal set; }
        public bool safetyCoverAttached { get; internal set; }
        private bool statusLed { get; set; }
        private bool statusLedInfoReceived { get; set; }
        public DrabeBexPXSafetyCoverResults()
        {
            success = false;
            error = new DrabeBexError();
            safetyCoverRemoved = false;
            safetyCoverAttached = false;
            statusLed = false;
            statusLedInfoReceived = false;
        }
        /// <summary>
        /// Passes only if both the removal and the re-attachment were observed and no error was
        /// recorded.
        /// </summary>
        internal bool checkOverallResult()
        {
            success = true;
            if (!safetyCoverRemoved) success = false;
            if (!safetyCoverAttached) success = false;
            if (error.isSet()) success = false;
            return success;
        }
    }

    public class DrabeBexPXVialDetectionResults
    {
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public bool pxVialDetectionSensor_pos0 { get; internal set; }
        public bool pxVialDetectionSensor_pos1 { get; internal set; }
        public bool classicBeakerDetectionSensor_pos0 { get; internal set; }
        public bool classicBeakerDetectionSensor_pos1 { get; internal set; }
        public bool emptyPosition { get; internal set; }
        public DrabeBexPXVialDetectionResults()
        {
            success = false;
            pxVialDetectionSensor_pos0 = false;
            pxVialDetectionSensor_pos1 = false;
            classicBeakerDetectionSensor_pos0 = false;
            classicBeakerDetectionSensor_pos1 = false;
            emptyPosition = false;
            error = new DrabeBexError();
        }
        /// <summary>
        /// Requires all four sensors to have triggered and the empty position to have been
        /// confirmed, with no error.
        /// </summary>
        public bool checkOverallResult()
        {
            if (!error.isSet() &&
                pxVialDetectionSensor_pos0 &&
                classicBeakerDetectionSensor_pos0 &&
                pxVialDetectionSensor_pos1 &&
                classicBeakerDetectionSensor_pos1 &&
                emptyPosition)
            {
                success = true;
            }
            else
            {
                success = false;
            }
            return success;
        }
    }

    public class DrabeBexPXPressureLeakageResults
    {
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public SingleTestResult initialPressure { get; internal set; }
        public SingleTestResult builtUpPressure { get; internal set; }
        public SingleTestResult finalPressure { get; internal set; }
        public SingleTestResult pressureLeakage { get; internal set; }
        public SingleTestResult releasedPressure { get; internal set; }

        public DrabeBexPXPressureLeakageResults()
        {
            success = false;
            error = new DrabeBexError();
            initialPressure = new SingleTestResult();
            builtUpPressure = new SingleTestResult();
            finalPressure = new SingleTestResult();
            pressureLeakage = new SingleTestResult();
            releasedPressure = new SingleTestResult();
        }

        /// <summary>
        /// Same short-circuit behavior as the fill pump check. finalPressure again does not take
        /// part in the verdict.
        /// </summary>
        internal bool checkOverallResult()
        {
            success = !error.isSet()
                && initialPressure.isInRange()
                && builtUpPressure.isInRange()
                && pressureLeakage.isInRange()
                && releasedPressure.isInRange();
            return success;
        }
    }

    public class DrabeBexZAutoAdjustmentResults
    {
        public bool success { get; internal set; }
        public bool beakerDetection { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public int[] calValuesTowerA { get; internal set; }
        public int[] calValuesTowerB { get; internal set; }
        public int[] absPositionsTowerA { get; internal set; }
        public int[] absPositionsTowerB { get; internal set; }
        public int calValueZ1 { get; internal set; }
        public int calValueZ2 { get; internal set; }
        public int defaultSamplePos { get; internal set; }

        /// <summary>
        /// Each tower holds four calibration values and four absolute positions, all zero until
        /// filled.
        /// </summary>
        public DrabeBexZAutoAdjustmentResults()
        {
            success = false;
            beakerDetection = false;
            error = new DrabeBexError();
            calValuesTowerA = new int[4];
            calValuesTowerB = new int[4];
            absPositionsTowerA = new int[4];
            absPositionsTowerB = new int[4];
            calValueZ1 = 0;
            calValueZ2 = 0;
            defaultSamplePos = 0;
        }

        internal void setError(DrabeBexError err)
        {
            success = false;
            error = err;
        }
    }

    public class DrabeBexRinsingStationAdjRes
    {
        private const int INVALID_VALUE_INT = -999;
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        /// <summary>
        /// Offset of the rinsing station to default position
        /// </summary>
        public int adjValue { get; internal set; }
        /// <summary>
        /// Current adjustment absolute position
        /// UV can call setRinsingStationDefaultPosition to write this position in the default position
        /// </summary>
        public int absPosition { get; internal set; }
        /// <summary>
        /// Default position as readout from device not including socket offset. 
        /// In string for UV: RINSING_STATION_DEFAULT_POSITION=X
        /// </summary>
        public int defaultPosition { get; internal set; }

        public DrabeBexRinsingStationAdjRes()
        {
            success = false;
            error = new DrabeBexError();
            adjValue = INVALID_VALUE_INT;
            absPosition = INVALID_VALUE_INT;
            defaultPosition = INVALID_VALUE_INT;
        }

        /// <summary>
        /// Only defaultPosition is tested; success and the other fields are not consulted. Example:
        /// a read-out default of 0 counts as initialized, while -999 or lower does not.
        /// </summary>
        public bool isAdjInitialized()
        {
            return defaultPosition > INVALID_VALUE_INT;
        }
    }

    public class DrabeBexPXRotationAdjRes
    {
        private const int INVALID_VALUE_INT = -999;
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }

        public int rotateOffsetSteps { get; internal set; }
        public int rotateOffsetAbsPosSteps { get; internal set; }
        public int defaultRotatePosSteps { get; internal set; }

        public int rotateOffsetFromHomeDMM { get; internal set; }
        public int rotateAbsPosFromHomeDMM { get; internal set; }
        public int defaultRotatePosFromHomeDMM { get; internal set; }
        public int rotateAbsPosFromHomeSteps { get; internal set; }
        public EDrabeBexDeviceFamily deviceFamily { get; internal set; }


        public DrabeBexPXRotationAdjRes()
        {
            success = false;
            error = new DrabeBexError();
            rotateOffsetSteps = INVALID_VALUE_INT;
            rotateOffsetAbsPosSteps = INVALID_VALUE_INT;
            defaultRotatePosSteps = INVALID_VALUE_INT;
            rotateOffsetFromHomeDMM = INVALID_VALUE_INT;
            rotateAbsPosFromHomeDMM = INVALID_VALUE_INT;
            defaultRotatePosFromHomeDMM = INVALID_VALUE_INT;
            deviceFamily = EDrabeBexDeviceFamily.Undefined;
        }

        /// <summary>
        /// Both the default rotate position and the device family must have been read. A family
        /// still at Undefined keeps this false even with a valid position.
        /// </summary>
        public bool isAdjInitialized()
        {
            return defaultRotatePosFromHomeDMM > INVALID_VALUE_INT &&
                    deviceFamily != EDrabeBexDeviceFamily.Undefined;
        }

    }

    public class DrabeBexPXVialDetectionAdjRes
    {
        private const int INVALID_VALUE_INT = -999;
        public bool success { get; internal set; }
        public DrabeBexError error { get; internal set; }
        public int absPositionDMM { get; internal set; }

        public DrabeBexPXVialDetectionAdjRes()
        {
            success = false;
            error = new DrabeBexError();
            absPositionDMM = INVALID_VALUE_INT;
        }
    }

    public class DrabeBexPXPressureEventArgs : EventArgs
    {
        /// <summary>
        /// The params array lets callers pass single floats or a whole array. A passed array is
        /// stored as the same object, not copied.
        /// </summary>
        public DrabeBexPXPressureEventArgs(params float[] pressure)
        {
            this.pressure = pressure;
        }
        public float[] pressure { get; set; }
    }
}
