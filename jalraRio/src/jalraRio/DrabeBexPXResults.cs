using System;
using System.Collections.Generic;

namespace jalraRio
{
    /// <summary>
    /// DrabeBex PX Pump control parameter class.
    /// 
    /// Objects of this class are used to control
    /// a single PX Pump within the drabeBex service.
    /// 
    /// Each object of this class is associated with exactly one
    /// PX Pump.
    /// </summary>
    public class PXPump
    {
        /// <summary>
        /// Key of the entity, i.e. name of it.
        /// </summary>
        public String name { get; private set; }


        /// <summary>
        /// Internal enum value of the pump.
        /// 
        /// Combines the PX parameters and the channels.
        /// </summary>
        public EDrabeBexPXPump channel { get; private set; }

        /// <summary>
        /// Error of the process.
        /// </summary>
        private DrabeBexError _error { get; set; }

        /// <summary>
        /// Results, whether the process is running.
        /// </summary>
        public bool testResult { get; internal set; }

        /// <summary>
        /// Is pump attached to device during testing?
        /// </summary>
        public bool isPresent { get; internal set; }

        /// <summary>
        /// Current during pump testing.
        /// </summary>
        private Dictionary<int, SingleTestResult> _pumpVoltage { get; set; }


        /// <summary>
        /// Accessor to the _error.
        /// </summary>
        public DrabeBexError error
        {
            get
            {
                return _error;
            }
            internal set
            {
                // A null assignment is ignored and the previous error stays, so error is never
                // null once the constructor has run.
                if (value != null)
                {
                    _error = value;
                }
            }
        }
        /// <summary>
        /// Accessor to the current during pump testing.
        /// </summary>
        public Dictionary<int, SingleTestResult> pumpVoltage
        {
            get
            {
                return _pumpVoltage;
            }
            internal set
            {
                // A null assignment is ignored, so pumpVoltage keeps its preallocated keys and
                // checkTestResult never iterates a null dictionary.
                if (value != null)
                {
                    _pumpVoltage = value;
                }
            }
        }

        /// <summary>
        /// Creates a new PX pump result of the specified type.
        /// 
        /// Due to the maximum speed at software version v2.50.3.6237,
        /// the following steps are required:
        /// - Get the maximum speed, which can be tested
        /// - Calculate the speedLevels to be tested
        /// 
        /// The list of these speedLevels are created,
        /// so future calling of the process is more
        /// efficient, as the add operation is rather
        /// expensive.
        /// </summary>
        /// <param name="channel">Pump type, i.e. must be of an key of the pxPump definition dictionary.</param>
        public PXPump(EDrabeBexPXPump channel)
        {
            //Due to maintainabillity, it will be a good idea, not to set the name directly.

            this.channel = channel;
            // The name comes from the enum's description, so renaming the description changes the
            // key shown for this pump.
            name = channel.GetDescription();
            testResult = false;
            isPresent = false;
            error = new DrabeBexError();
            pumpVoltage = new Dictionary<int, SingleTestResult>();


            //Preallocate the dictionary with the speed steps.
            //So in the process, only data is added, so there should be
            //no allocations necessary, which make the process more reliable.
            foreach (int step in this.getPumpTestSpeedList())
            {
                // Every key gets its own SingleTestResult up front, so checkTestResult always
                // finds an entry for each level and a level that never ran stays at its initial
                // success value.
                pumpVoltage.Add(step, new SingleTestResult());
            }
        }

        /// <summary>
        /// Calculates the speed levels to test.
        /// 
        /// This calculation is always independent of the current speed level.
        /// </summary>
        /// <returns>List of all speed levels to be tested.</returns>
        public List<int> getPumpTestSpeedList()
        {
            switch (channel)
            {
                case EDrabeBexPXPump.eDrabeBexPXFillPump: return new List<int>() { 0, 50, 100 };
                case EDrabeBexPXPump.eDrabeBexPXRinsePump: return new List<int>() { 0, 50, 100 };
                case EDrabeBexPXPump.eDrabeBexPXDryPump: return new List<int>() { 0, 50, 100 };

                // Any channel not listed above has no speed levels, so its pump result rests on
                // isPresent alone.
                default: return new List<int>();
            }
        }

        /// <summary>
        /// - If the device has not been detected, set global testResult to "false".
        /// - If the pump has not been detected at a speed level, set global testResult to "false".
        /// - If the pump has not been turned on at a speed level, set global testResult to "false".
        /// Otherwise, set global testResult to "true".
        /// </summary>
        /// <returns>Returns whether the testResult is "true" or "false". Returns also "true" due to dry run mode!</returns>
        internal bool checkTestResult()
        {
            // Starts as true, so an empty speed list with isPresent set yields true; only an
            // unknown channel, which hits the default case, gets an empty list.
            bool pumpLocalTest = true;

            if(isPresent == false)
            {
                pumpLocalTest = false;
            }
            // A single failed speed level fails the pump; with the three levels 0, 50 and 100, all
            // three entries must report success for the pump to pass.
            foreach(int key in pumpVoltage.Keys)
            {
                if(pumpVoltage[key].success == false)
                {
                    pumpLocalTest = false;
                }
            }

            this.testResult = pumpLocalTest;

            //Especially in dry run mode, this should be true.
            return this.testResult;
        }
    }


    /// <summary>
    /// DrabeBex PX Valve control parameter class.
    /// 
    /// Objects of this class are used to control
    /// a single PX Valve within the drabeBex service.
    /// 
    /// Each object of this class is associated with exactly one
    /// PX Valve.
    /// </summary>
    public class PXValve
    {
        /// <summary>
        /// Key of the entity, i.e. name of it.
        /// </summary>
        public String name { get; private set; }


        /// <summary>
        /// Internal enum value of the valve.
        /// 
        /// Combines the PX parameters and the channels.
        /// </summary>
        public EDrabeBexPXValve channel { get; private set; }

        /// <summary>
        /// Error of the process.
        /// </summary>
        private DrabeBexError _error { get; set; }

        /// <summary>
        /// Results, whether the process is running.
        /// </summary>
        public bool testResult { get; internal set; }

        /// <summary>
        /// Local testresult, whether a valve was found.
        /// </summary>
        public bool isPresent { get; internal set; }

        /// <summary>
        /// Local testresult, whether the valve is working.
        /// </summary>
        public bool openClose { get; internal set; }

        /// <summary>
        /// Calculated current during valve testing.
        /// </summary>
        private SingleTestResult _valveCurrent { get; set; }


        /// <summary>
        /// Accessor to the _error.
        /// </summary>
        public DrabeBexError error
        {
            get
            {
                return _error;
            }
            internal set
            {
                // A null assignment is ignored and the previous error stays, so error is never
                // null once the constructor has run.
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        /// <summary>
        /// Accessor to the current during valve testing.
        /// </summary>
        private SingleTestResult valveCurrent
        {
            get
            {
                return _valveCurrent;
            }
            set
            {
                // A null assignment is ignored, so valveCurrent keeps the object created in the
                // constructor.
                if (value != null)
                {
                    _valveCurrent = value;
                }
            }
        }

        /// <summary>
        /// Creates a new PX valve result of the specified type.
        /// </summary>
        /// <param name="channel">Valve type, i.e. must be of an key of the pxValve definition dictionary.</param>
        public PXValve(EDrabeBexPXValve channel)
        {
            //Due to maintainabillity, it will be a good idea, not to set the name directly.

            this.channel = channel;
            // The name comes from the enum's description, so renaming the description changes the
            // key shown for this valve.
            name = channel.GetDescription();
            testResult = false;
            isPresent = false;
            openClose = false;
            error = new DrabeBexError();
            valveCurrent = new SingleTestResult();
        }

        /// <summary>
        /// - If the device has been detected and the valve has been opened and closed, set global testResult to "true".
        /// - Otherwise, set global testResult to "false".
        /// </summary>
        /// <returns>Returns whether the testResult is "true" or "false". Returns also "true" due to dry run mode!</returns>
        internal bool checkTestResult()
        {
            //If all are sucessful, set testResult to "true".
            if (isPresent == true && openClose == true)
            {
                testResult = true;
            }
            else
            {
                testResult = false;
            }

            //Especially in dry run mode, this should be true.
            return this.testResult;
        }
    }


    /// <summary>
    /// This class contains the results of a whole PX Pumps Test.
    /// 
    /// It is always related to only one device for sure!
    /// 
    /// Before usage, this class needs to initialize the device specific pump informations.
    /// </summary>
    public class DrabeBexPXPumpResults
    {
        /// <summary>
        /// See getter/setter.
        /// </summary>
        private DrabeBexError _error;

        /// <summary>
        /// See getter/setter.
        /// </summary>
        private IDictionary<EDrabeBexPXPump, PXPump> _pxPumps;

        /// <summary>
        /// Overall PX Pump Test overall succeeded? Needs also the verifyTest to be true.
        /// </summary>
        public bool success { get; internal set; }

        /// <summary>
        /// A possible error during process.
        /// </summary>
        public DrabeBexError error
        {
            get
            {
                return _error;
            }
            internal set
            {
                // A null assignment is ignored, so error stays non-null and mergeErrors and
                // callers can call isSet on it without a check.
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        /// <summary>
        /// All pumps of the device.
        /// 
        /// The dictionary does not need to handle overwrites, so it may become threadsafe.
        /// </summary>
        public IDictionary<EDrabeBexPXPump, PXPump> pxPumps
        {
            get
            {
                return _pxPumps;
            }
            internal set
            {
                // A null assignment is ignored, so checkOverallResult and mergeErrors always have
                // a dictionary to enumerate.
                if (value != null)
                {
                    _pxPumps = value;
                }
            }
        }

        /// <summary>
        /// Constructor Function to initialize the test results.
        /// 
        /// It is used to initialize the success result to false and
        /// to create all the pumps and initialized them by invoking their constructor.
        /// </summary>
        public DrabeBexPXPumpResults()
        {
            success = false;
            error = new DrabeBexError();
            pxPumps = new Dictionary<EDrabeBexPXPump, PXPump>();

            // One pump per enum value; Add throws if two enum names share a value, because both
            // map to the same key.
            foreach (EDrabeBexPXPump channel in Enum.GetValues(typeof(EDrabeBexPXPump)))
            {
                pxPumps.Add(channel, new PXPump(channel));
            }
        }

        /// <summary>
        /// Checks the result of the test based on the current test data.
        /// 
        /// If local problems occur, they will be stored inside the local objects.
        /// 
        /// The global testresults will be updated to whether all tests have
        /// been sucessful or if a testerror occured. But testerrors will not be
        /// used, whether the test has overall been sucessful or not.
        /// Careful, this means, that an error may be set, if everything
        /// was okay, if the process has not been run!
        /// </summary>
        /// <returns>Returns whether the testResult is "true" or "false". Returns also "true" due to dry run mode!</returns>
        public bool checkOverallResult()
        {
            bool testSucessful = true;

            //All pumps have been checked.
            foreach (EDrabeBexPXPump channel in this.pxPumps.Keys)
            {
                // Every pump's checkTestResult runs, even after a failure, because each call also
                // rewrites that pump's own testResult; breaking out early would leave later pumps
                // with stale values.
                if (this.pxPumps[channel].checkTestResult() == false)
                {
                    testSucessful = false;
                }
            }

            //Then set the device test result.
            this.success = testSucessful;

            return this.success;
        }

        /// <summary>
        /// Merges the errors of all objects into one error.
        /// </summary>
        /// <returns>Returns a single error, which is the first error, that is set! Attention, do not rely on this feature, as it is not well decorated!</returns>
        public DrabeBexError mergeErrors()
        {
            //Helper device, if error is set.
            foreach (EDrabeBexPXPump channel in this.pxPumps.Keys)
            {
                // Returns the first pump with a set error in dictionary enumeration order, so with
                // several errors only one is reported.
                if (this.pxPumps[channel].error.isSet() == true)
                {
                    // The shared error object is stored here, not a copy, so later changes to the
                    // pump's error show up here as well.
                    this.error = this.pxPumps[channel].error;
                    return this.error;
                }
            }

            //No errors have been set, but invoked, so return "new DrabeBexError()"
            return new DrabeBexError();
        }
    }


    /// <summary>
    /// This class contains the results of a whole PX Valve Test.
    /// 
    /// It is always related to only one device for sure!
    /// 
    /// Before usage, this class needs to initialize the device specific valve informations.
    /// </summary>
    public class DrabeBexPXValveResults
    {
        /// <summary>
        /// See getter/setter.
        /// </summary>
        private DrabeBexError _error;

        /// <summary>
        /// See getter/setter.
        /// </summary>
        private IDictionary<EDrabeBexPXValve, PXValve> _pxValves;

        /// <summary>
        /// Overall PX Valve Test overall succeeded? Needs also the verifyTest to be true.
        /// </summary>
        public bool success { get; internal set; }

        /// <summary>
        /// A possible error during process.
        /// </summary>
        public DrabeBexError error
        {
            get
            {
                return _error;
            }
            internal set
            {
                // A null assignment is ignored; checkOverallResult calls isSet on this error, so
                // it must never become null.
                if (value != null)
                {
                    _error = value;
                }
            }
        }

        /// <summary>
        /// true, when acoustic control has been performed by user, false otherwise..
        /// </summary>
        public bool acousticCheck { get; set; }

        /// <summary>
        /// All valves of the device.
        /// 
        /// The dictionary does not need to handle overwrites, so it may become threadsafe.
        /// </summary>
        public IDictionary<EDrabeBexPXValve, PXValve> pxValves
        {
            get
            {
                return _pxValves;
            }
            internal set
            {
                // A null assignment is ignored, so checkOverallResult always has a dictionary to
                // enumerate.
                if (value != null)
                {
                    _pxValves = value;
                }
            }
        }

        /// <summary>
        /// Constructor Function to initialize the test results.
        /// 
        /// It is used to initialize the success result to false and
        /// to create all the valves and initialized them by invoking their constructor.
        /// </summary>
        public DrabeBexPXValveResults()
        {
            error = new DrabeBexError();
            pxValves = new Dictionary<EDrabeBexPXValve, PXValve>();
            // acousticCheck starts as false, so checkOverallResult fails until a user sets it to
            // true after the acoustic check.
            acousticCheck = false;
            success = false;

            // One valve per enum value; Add throws if two enum names share a value, because both
            // map to the same key.
            foreach (EDrabeBexPXValve channel in Enum.GetValues(typeof(EDrabeBexPXValve)))
            {
                pxValves.Add(channel, new PXValve(channel));
            }
        }

        /// <summary>
        /// Checks the result of the test based on the current test data.
        /// 
        /// If local problems occur, they will be stored inside the local objects.
        /// 
        /// The global testresults will be updated to whether all tests have
        /// been sucessful or if a testerror occured.
        /// </summary>
        /// <returns>Returns whether the testResult is "true" or "false". Returns also "true" due to dry run mode!</returns>
        public bool checkOverallResult()
        {
            bool testSucessful = true;

            //All valves have been checked.
            foreach (EDrabeBexPXValve channel in this.pxValves.Keys)
            {
                // Every valve's checkTestResult runs, even after a failure, because each call also
                // rewrites that valve's own testResult; breaking out early would leave later
                // valves with stale values.
                if (this.pxValves[channel].checkTestResult() == false)
                {
                    testSucessful = false;
                }
            }

            //Then set the device test result.
            this.success = testSucessful && this.acousticCheck && !this.error.isSet(); //controlled programmatically, acoustic Control needed, no error set.

            return this.success;
        }
    }

    /// <summary>
    /// Steps to run a single px pump test.
    /// </summary>
    enum ESinglePXPumpTestState : int
    {
        /// <summary>
        /// The values are explicit ints, so code that stores or compares the numbers keeps working
        /// if the order of the names changes.
        /// </summary>
        start = 0,
        runTest = 1,
        finalize = 2
    }
}
