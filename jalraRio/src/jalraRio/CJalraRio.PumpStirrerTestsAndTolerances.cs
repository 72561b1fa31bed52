using System;
using System.Threading;
using DeviceAdapter;

namespace jalraRio
{
    /// <summary>
    /// service wrapper class that handles the service state machine
    /// PRIMARY ENTRY POINT FOR C SHARP APPLICATIONS
    /// </summary>
    public partial class CJalraRio
    {
        //PUMPS

        /// <summary>
        /// Tests the pumps by toggle a specific channel and measuring the voltage.
        /// A PE voltmeter is required to run this method.
        /// validates the measured values against the limits defined in the service config file tolerances.xml
        /// </summary>
        /// <remarks> 
        /// Method has three different modes:
        /// 
        /// Pump Mode A: Pump A plugged in from front can be used for tests with measured channel 30
        /// 
        /// Pump Mode B: Pump B plugged in from back can be used for tests with measured channel 31
        /// </remarks>
        /// <param name="mode">
        /// enumeration which side is used for testing
        /// </param>
        /// <param name="pump">
        /// enumeration which pump is tested
        /// </param>
        /// <returns>
        /// struct depending on the specific test results
        /// </returns>
        public DrabeBexPumpResults pumpTestSingle (EDrabeBexPumpTestMode mode, EDrabeBexPump pump)
        {
            DrabeBexPumpResults res = new DrabeBexPumpResults();
            res.error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                res.voltageA0_success = false;
                res.voltageA50_success = false;
                res.voltageA100_success = false;
                res.voltageB0_success = false;
                res.voltageB100_success = false;
                res.voltageSPR0_success = false;
                res.voltageSPR50_success = false;
                res.voltageSPR100_success = false;
                res.oneWire = false;
                res.pumpAPresent = false;
                res.pumpBPresent = false;
                res.success = false;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);

                return res;
            }

            // Success starts as true. The branches below only ever clear it.
            res.success = true;


            // The enum range check excludes the Invalid and Last sentinels. Any value at or beyond
            // them is rejected before the device is touched.
            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
            {
                res.oneWire = false;
                res.pumpAPresent = false;
                res.pumpBPresent = false;
                res.success = false;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Pump", pump.ToString());

                //Voltage Validation

                return checkPumpLimits(res);
            }

            ModernTimesOptions opt = new ModernTimesOptions();

            try
            {
                this.device.getOptions(opt);
            }
            catch (CDeviceAdapterException ex)
            {
                res.error.handleException(ex.Message);
                res.success = false;

                // finalize is called on every caught CDeviceAdapterException in this class before
                // the exception is dropped.
                ex.finalize();

                return res;
            }

            //pump channel is out of range of available pumps
            if ((int)pump > (opt.m_nofPumps / 2))
            {
                res.oneWire = false;
                res.pumpAPresent = false;
                res.pumpBPresent = false;
                res.success = false;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Pump", pump.ToString());

                //Voltage Validation

                return checkPumpLimits(res);
            }

            switch (mode)
            {
                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeA:

                    try
                    {
                        res = pumpTestSingleModeA(pump);

                        //CleanUp
                        this.clearBuffer();

                        //Voltage Validation
                        return checkPumpLimits(res);
                    }
                    catch (CDeviceAdapterException ex)
                    {
                        res.success = false;
                        res.oneWire = false;
                        res.pumpAPresent = false;
                        res.pumpBPresent = false;

                        res.error.handleException(ex.Message);

                        ex.finalize();

                        // Restores the one-wire type saved before the test, so a mode A failure
                        // does not leave the channel set up as a test fixture. It runs inside the
                        // catch, so if it throws, the exception leaves this method.
                        this.device.setChannelOneWireType((uint)this.m_originChannel, (uint)this.m_originType, 123);
                        // rackTestPos is used here as a wait in milliseconds, not as a position.
                        // The new one-wire type needs this settling time before its data is read
                        // back.
                        Thread.Sleep(rackTestPos);

                        // Rereads the one-wire data of the pump's front channel so the cached
                        // configuration matches the type restored above.
                        this.refreshOneWireData(this.pumpToChannel(pump, false));

                        // Sets test sensor 89 back to 0, ending the test setting. The stirrer test
                        // sets the same sensor to 1 before it measures.
                        this.device.setSensorValueTest(89, 0);

                        //Voltage Validation
                        return checkPumpLimits(res);
                    }

                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeB:
                    try
                    {
                        res = pumpTestSingleModeB(pump);

                        //CleanUp
                        this.clearBuffer();

                        //Voltage Validation
                        return checkPumpLimits(res);
                    }
                    catch (CDeviceAdapterException ex)
                    {
                        res.success = false;
                        res.oneWire = false;
                        res.pumpAPresent = false;
                        res.pumpBPresent = false;

                        res.error.handleException(ex.Message);

                        ex.finalize();

                        // Same restore sequence as in mode A. It always rereads the front channel,
                        // because pumpToChannel is passed false even in the back (mode B) case.
                        this.device.setChannelOneWireType((uint)this.m_originChannel, (uint)this.m_originType, 123);
                        Thread.Sleep(rackTestPos);

                        this.refreshOneWireData(this.pumpToChannel(pump, false));

                        this.device.setSensorValueTest(89, 0);

                        //Voltage Validation
                        return checkPumpLimits(res);
                    }

                // The extended mode has no try/catch, so an adapter exception leaves this method
                // and clearBuffer is skipped.
                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeExtended:
                {
                    res = this.pumpTestSingleModeExtended(pump);

                    //CleanUp
                    this.clearBuffer();

                    //Voltage Validation
                    return checkPumpLimits(res);
                }

                default:
                    res.oneWire = false;
                    res.pumpAPresent = false;
                    res.pumpBPresent = false;
                    res.success = false;

                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Pump Mode", mode.ToString());

                    //Voltage Validation
                    return checkPumpLimits(res);

                // Runs modes A and B, then the extended mode, and merges the three results. This
                // case comes after the default label in the source, but C# matches case labels
                // regardless of their order, so this case is still reached.
                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_all:
                {
                    DrabeBexPumpResults resA = new DrabeBexPumpResults();
                    resA.error = new DrabeBexError();
                    DrabeBexPumpResults resB = new DrabeBexPumpResults();
                    resB.error = new DrabeBexError();

                    try
                    {
                        // If mode A throws, mode B is skipped and resB keeps its fresh default, so
                        // resB.success is false. That makes the combined success false.
                        resA = this.pumpTestSingleModeA(pump);
                        resB = this.pumpTestSingleModeB(pump);
                    }
                    catch (CDeviceAdapterException ex)
                    {
                        res.success = false;
                        res.oneWire = false;
                        res.pumpAPresent = false;
                        res.pumpBPresent = false;

                        res.error.handleException(ex.Message);
                        ex.finalize();

                        this.device.setChannelOneWireType((uint)this.m_originChannel, (uint)this.m_originType, 123);
                        Thread.Sleep(rackTestPos);

                        this.refreshOneWireData(this.pumpToChannel(pump, false));

                        this.device.setSensorValueTest(89, 0);
                    }

                    // The extended test runs even after A or B failed. Any exception it throws is
                    // not caught here.
                    DrabeBexPumpResults resExtented = pumpTestSingleModeExtended(pump);

                    // The combined test only succeeds when all three partial tests succeed.
                    res.success = resA.success && resB.success && resExtented.success;

                    // Only one error is reported, in the order A, then B, then extended. Later
                    // errors are dropped when an earlier one is set.
                    if (resA.error.isSet())
                    {
                        res.error = resA.error;
                    }
                    else if (resB.error.isSet())
                    {
                        res.error = resB.error;
                    }
                    else if (resExtented.error.isSet())
                    {
                        res.error = resExtented.error;
                    }

                    // Pump A counts as present only when both the mode A test and the extended
                    // test detected it.
                    res.pumpAPresent = resA.pumpAPresent && resExtented.pumpAPresent;
                    res.pumpBPresent = resB.pumpBPresent;
                    res.oneWire = resExtented.oneWire;

                    res.voltageA0 = resA.voltageA0;
                    res.voltageA50 = resA.voltageA50;
                    res.voltageA100 = resA.voltageA100;

                    res.voltageB0 = resB.voltageB0;
                    res.voltageB100 = resB.voltageB100;

                    res.voltageSPR0 = resExtented.voltageSPR0;
                    res.voltageSPR50 = resExtented.voltageSPR50;
                    res.voltageSPR100 = resExtented.voltageSPR100;

                    this.clearBuffer();

                    //Voltage Validation
                    return checkPumpLimits(res);
                }
            }
        }

        //STIRRERS

        /// <summary>
         /// Tests the magnetic stirrers by writing an manipulated one wire data set to the
         /// magnetic stirrer.
         /// The One Wire result is a relative one wire setpath value that has an margin of up to 30%.      
         /// </summary>
         /// <param name="stirrer">
         /// enumeration which stirrer should be tested
         /// </param>
         /// <returns>
         /// struct containing the test results
         /// </returns>
        public DrabeBexStirrerResults stirrerTestSingle (EDrabeBexStirrer stirrer)
        {
            DrabeBexStirrerResults res = new DrabeBexStirrerResults();
            res.error = new DrabeBexError();

            if (!connectionstate.connected)
            {
                res.voltage0_success = false;
                res.voltage50_success = false;
                res.voltage100_success = false;

                res.detection = false;
                res.present = false;
                res.success = false;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);

                return res;
            }

            res.success = true;

            //test was successful if all values are 1
            //if there is an error the values return 0

            res.voltage0_success = true;
            res.voltage50_success = true;
            res.voltage100_success = true;

            res.detection = true;

            if ((stirrer <= EDrabeBexStirrer.eDrabeBexStirrer_None) || (stirrer >= EDrabeBexStirrer.eDrabeBexStirrer_MAX))
            {
                res.success = false;
                res.detection = false;
                res.present = false;

                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Stirrer", stirrer.ToString());

                //Voltage Validation
                return checkStirrerLimits(res);
            }

            //get the test channel for the desired stirrer
            EModernTimes_Channel stirrerToTest = this.stirrerToChannel(stirrer);

            try
            {
                ModernTimesOptions opt = new ModernTimesOptions();
                this.device.getOptions(opt);

                // A stirrer enum value greater than the reported stirrer count is rejected. A
                // value equal to the count is still accepted.
                if ((uint)stirrer > opt.m_nofStirrers)
                {
                    res.success = false;
                    res.detection = false;
                    res.present = false;

                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, stirrer.ToString(), "");

                    //Voltage Validation
                    return checkStirrerLimits(res);
                }

                // If the saved one-wire configuration cannot be read, the channel's data is
                // refreshed once and the read is retried. After a second failure the stirrer is
                // reported as not present.
                if (!this.getOriginOneWireConfig(stirrerToTest))
                {
                    this.refreshOneWireData(stirrerToTest);
                    if (!this.getOriginOneWireConfig(stirrerToTest))
                    {
                        res.success = false;
                        res.detection = false;
                        res.present = false;

                        res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, stirrer.ToString(), "");

                        //Voltage Validation
                        return checkStirrerLimits(res);
                    }
                }

                res.present = this.device.getChannelPresent((uint)stirrerToTest) == 1 ? true : false;

                if (!res.present)
                {
                    res.success = false;
                    res.detection = false;
                    res.present = false;

                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, stirrer.ToString(), "");

                    //Voltage Validation
                    return checkStirrerLimits(res);
                }


                // Order matters here. The test sensor is enabled and the saved channel is set to
                // one-wire type 2 before the refresh, so the stirrer picks up the modified data
                // set.
                this.device.setSensorValueTest(89, 1);
                this.device.setChannelOneWireType((uint)m_originChannel, 2, 123);
                Thread.Sleep(500);


                this.refreshOneWireData(stirrerToTest);


                // Voltages are read at 100% speed, then 50%, then after switching off. Each step
                // waits 2 s so the reading can settle before sampling.
                this.device.setChannelState((uint)stirrerToTest, true);
                Thread.Sleep(500);

                this.device.setChannelSpeed((uint)stirrerToTest, 100, 0);
                Thread.Sleep(2000);
                res.voltage100 = this.device.getSensorValueTest((uint)this.getAdcChannel(stirrer));

                this.device.setChannelSpeed((uint)stirrerToTest, 50, 0);
                Thread.Sleep(2000);
                res.voltage50 = this.device.getSensorValueTest((uint)this.getAdcChannel(stirrer));

                this.device.setChannelState((uint)stirrerToTest, false);
                Thread.Sleep(2000);

                res.voltage0 = this.device.getSensorValueTest((uint)this.getAdcChannel(stirrer));
            }
            catch (CDeviceAdapterException ex)
            {
                res.success = false;
                res.present = false;
                res.detection = false;

                res.error.handleException(ex.Message);
                ex.finalize();
            }

            // Restoration runs after both success and failure of the measurement. It writes the
            // saved type to the neighbour channel of the stirrer and turns the test sensor off
            // again.
            try
            {
                this.device.setChannelOneWireType((uint)this.getNeighbourChannel(stirrerToTest), (uint)this.m_originType, 123);
                Thread.Sleep(500);

                this.refreshOneWireData(stirrerToTest);
                this.device.setSensorValueTest(89, 0);
            }
            catch (CDeviceAdapterException ex)
            {
                res.success = false;

                res.error.handleException(ex.Message);
                ex.finalize();

                // If restoration fails, the method returns without the limit check or clearBuffer,
                // so the voltage success flags stay true as set above.
                return res;
            }


            this.clearBuffer();

            //Voltage Validation
            return checkStirrerLimits(res);
        }

        //STAUS CHECKS

        /// <summary>
        /// Tests the LED in the cover.
        /// </summary>
        /// <returns>
        /// Message code on success
        /// </returns>
        public DrabeBexError runStatusTest()
        {
            //check for connection
            DrabeBexError res = new DrabeBexError();

            if (!connectionstate.connected)
            {
                res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);

                return res;
            }

            // A tower whose query throws is treated as absent. The test still goes on and only
            // reports an error when neither tower is found.
            bool towerA = false;
            bool towerB = false;

            try
            {
                towerA = this.device.getTowerType(0).m_bTowerAvailable;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
            }

            try
            {
                towerB = this.device.getTowerType(1).m_bTowerAvailable;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
            }

            if ( !towerA && !towerB)
                res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Tower A & B", "");
 
            try
            {
                // Channels 51 and 50 are switched first, each with a 2 s hold. The tower-specific
                // channels 28 and 29 are then switched only for towers that were detected.
                this.device.setChannelState(51, true);
                Thread.Sleep(2000);

                this.device.setChannelState(50, true);
                Thread.Sleep(2000);                

                if ( towerA )
                {
                    this.device.setChannelState(28, true);
                    Thread.Sleep(200);
                }

                if (towerB)
                {
                    this.device.setChannelState(29, true);
                    Thread.Sleep(200);
                }
            }
            catch (CDeviceAdapterException ex)
            {
                // Unlike other handlers in this class, this catch does not call finalize on the
                // exception.
                res.handleException(ex.Message);
            }

            this.clearBuffer();

            return res;
        }

        //BEEP Long

        /// <summary>
        /// Toggles the buzzer on a tower for two seconds      
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public void beep ( EDrabeBexTower tower = EDrabeBexTower.eDrabeBexTower_TowerA)
        {
            try
            {
                EModernTimes_Channel buzzer = EModernTimes_Channel.eModernTimes_ChannelBuzzerTowerA;

                if ( tower == EDrabeBexTower.eDrabeBexTower_TowerB)
                {
                    buzzer = EModernTimes_Channel.eModernTimes_ChannelBuzzerTowerB;
                }

                // Only switches the buzzer on. Nothing in this method turns it off or waits.
                this.device.setChannelState((uint)buzzer, true);

            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
            }
        }

        public bool startPump (EDrabeBexPump pump, bool bChannel, uint speed)
        {
            if (!connectionstate.connected)
                return false;

            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
                return false;

            try
            {
                // The state is set first and then the speed. Each command waits up to 1000 ms for
                // its echo. The echo must carry message code 320 with state value 2 for on, and
                // 322 with channel, speed and a direction of 0.
                this.device.setChannelState((uint)pumpToChannel(pump, bChannel), true);

                ModernTimesMessage receivedMessage = this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, 1000);
                uint[] argExp = new uint[2];
                argExp[0] = (uint)pumpToChannel(pump, bChannel);
                argExp[1] = 2;

                if (!checkReceivedMsg(receivedMessage, 320u, argExp))
                {
                    return false;
                }

                this.device.setChannelSpeed((uint)pumpToChannel(pump, bChannel), speed, 0);

                receivedMessage = this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, 1000);
                argExp = new uint[3];
                argExp[0] = (uint)pumpToChannel(pump, bChannel);
                argExp[1] = speed;
                argExp[2] = 0;

                return checkReceivedMsg(receivedMessage, 322u, argExp);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool startPumpWithDirection ( EDrabeBexPump pump, uint speed, uint direction)
        {
            if (!connectionstate.connected)
                return false;

            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
                return false;

            try
            {
                // The reverse order from startPump: speed and direction first, then the state.
                // This always uses the front channel (false).
                this.device.setChannelSpeed((uint)pumpToChannel(pump, false), speed, direction);

                ModernTimesMessage receivedMessage = this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, 1000);
                uint[] argExp = new uint[3];
                argExp[0] = (uint)pumpToChannel(pump, false);
                argExp[1] = speed;
                argExp[2] = direction;

                if (!checkReceivedMsg(receivedMessage, 322u, argExp))
                {
                    return false;
                }

                this.device.setChannelState((uint)pumpToChannel(pump, false), true);

                receivedMessage = this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, 1000);
                argExp = new uint[2];
                argExp[0] = (uint)pumpToChannel(pump, false);
                argExp[1] = 2;

                return checkReceivedMsg(receivedMessage, 320u, argExp);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        public bool stopPump (EDrabeBexPump pump, bool bChannel)
        {
            if (!connectionstate.connected)
                return false;

            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
                return false;

            try
            {
                this.device.setChannelState((uint)pumpToChannel(pump, bChannel), false);

                ModernTimesMessage receivedMessage = this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, 1000);
                uint[] argExp = new uint[2];
                argExp[0] = (uint)pumpToChannel(pump, bChannel);
                // The expected state echo for off is 1, while on is 2 in the start methods.
                argExp[1] = 1;

                return checkReceivedMsg(receivedMessage, 320u, argExp);
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        /// <summary>
        /// detects if a stirrer is available in a specific stirrer slot          
        /// </summary>
        /// <param name="stirrer">
        /// enumaration indicating which stirrer should be checked
        /// </param>
        /// <returns>
        /// bool if it is present
        /// </returns>
        public bool isStirrerPresent(EDrabeBexStirrer stirrer )
        {
            if ((stirrer <= EDrabeBexStirrer.eDrabeBexStirrer_None) || (stirrer >= EDrabeBexStirrer.eDrabeBexStirrer_MAX))
                return false;

            return getChannelPresent(stirrerToChannel(stirrer));
        }

        /// <summary>
        /// detects if a pump is available in a specific pump slot. this function is compatible to the sart master service version.
        /// you should use the overloaded signature for more details
        /// </summary>
        /// <returns>
        /// true if the pump was detected, false if not
        /// </returns>
        public bool isPumpPresent(EDrabeBexPump pump)
        {
            return this.isPumpPresent(EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeA, pump);
        }

        /// <summary>
        /// detects if a pump is available in a specific pump slot. this function is compatible to the sart master service version
        /// you should use the overloaded signature for more details.
        /// </summary>
        /// <remarks>
        /// Method has three different modes:
        /// 
        /// Pump Mode A: Pump A plugged in from front can be used for tests with measured channel 30
        /// 
        /// Pump Mode B: Pump B plugged in from back can be used for tests with measured channel 31
        /// 
        /// Pump Mode Both: Pump A & B plugged in from front/back can be used for tests with measured channel 30 and 31
        /// </remarks>
        /// <returns>
        /// true if the pump was detected, false if not
        /// </returns>
        private bool isPumpPresent(EDrabeBexPumpTestMode mode, EDrabeBexPump pump)
        {
            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
                return false;

            EModernTimes_Channel pumpAToTest = pumpToChannel(pump, false);
            EModernTimes_Channel pumpBToTest = pumpToChannel(pump, true);

            switch (mode)
            {
                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeA:
                    return getChannelPresent(pumpAToTest);
                case EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_modeB:
                    return getChannelPresent(pumpBToTest);
                // Any mode other than A or B requires both the front and the back channel to be
                // present.
                default:
                    return getChannelPresent(pumpAToTest) && getChannelPresent(pumpBToTest);
            }
        }

        /// <summary>
        /// returns  the pump type of a specific pump slot
        /// </summary>
        /// <returns>
        /// type of pump at the slot
        /// </returns>
        public EModernTimes_ChannelType getPumpType(EDrabeBexPump pump)
        {
            if ((pump <= EDrabeBexPump.eDrabeBexPump_None) || (pump >= EDrabeBexPump.eDrabeBexPump_MAX))
                return EModernTimes_ChannelType.eModernTimes_ChannelTypeUnknown;

           EModernTimes_Channel pumpAToTest = pumpToChannel(pump, false);

           return getChannelType(pumpAToTest);
       }

        /// <summary>
        /// returns the stirrer type of a specific  stirrer slot
        /// </summary>
        /// <returns>
        /// type of the stirrer
        /// </returns>
        public EModernTimes_ChannelType getStirrerType(EDrabeBexStirrer stirrer)
        {
            if ((stirrer <= EDrabeBexStirrer.eDrabeBexStirrer_None) || (stirrer >= EDrabeBexStirrer.eDrabeBexStirrer_MAX))
                return EModernTimes_ChannelType.eModernTimes_ChannelTypeUnknown;


            EModernTimes_Channel stirrerToTest = stirrerToChannel(stirrer);

            return getChannelType(stirrerToTest);
        }

        /// <summary>
        /// check oneWire config for stirrers
        /// if config is wrong try to repair
        /// </summary>
        /// <returns>
        /// </returns>
        public bool checkAndRepairTestunit()
        {
            if (!connectionstate.connected)
                return false;

             bool result = true;

            try
            {

                this.refreshOneWireData(EModernTimes_Channel.eModernTimes_ChannelStirrer1);
                    
                if (device.getChannelOneWireType((uint)EModernTimes_Channel.eModernTimes_ChannelStirrer1) != (uint)EModernTimes_ChannelType.eModernTimes_ChannelTypeSimple)
                {
                    // The programming step runs again only when the first attempt returned a set
                    // error. The result of the second attempt is not checked.
                    if ( programMagneticStirrerOneWire(EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1).isSet())
                    {
                        programMagneticStirrerOneWire(EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1);
                    }
                }

                this.refreshOneWireData(EModernTimes_Channel.eModernTimes_ChannelStirrer2);

                if (device.getChannelOneWireType((uint)EModernTimes_Channel.eModernTimes_ChannelStirrer2) != (uint)EModernTimes_ChannelType.eModernTimes_ChannelTypeSimple)
                {
                    if (programMagneticStirrerOneWire(EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2).isSet())
                    {
                        programMagneticStirrerOneWire(EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2);
                    }
                }
            }
            catch (CDeviceAdapterException ex)
            {
                result = false;
                ex.finalize();
            }

            return result;
        }

        public bool isAccessoryPresent(EModernTimes_ChannelType accessoryType, uint portNr)
        {
            EDrabeBexPump pump = portNrToPump(portNr);

            if (isValid(pump))
            {
                //set pump channel to convert
                EModernTimes_Channel accessoryChannel = oneWireTypeToChannel(accessoryType, pump);
                return isChannelWithOneWirePresent(accessoryChannel, accessoryType);
            }

            return false;
        }

        public DrabeBexAccessoryInfo getAccessoryInfo(uint portNr)
        {
            DrabeBexAccessoryInfo res = new DrabeBexAccessoryInfo();

            EDrabeBexPump pump = portNrToPump(portNr);

            if (!isValid(pump))
            {
                res.isPresent = false;
                res.type = EModernTimes_ChannelType.eModernTimes_ChannelTypeNone;

                return res;
            }


            EModernTimes_Channel accessoryChannelFront = this.pumpToChannel(pump, false);
            EModernTimes_Channel accessoryChannelBack = this.pumpToChannel(pump, true);

            // Lookup order is the front channel, then the back channel, then the front channel's
            // neighbour. The first channel found present supplies the type.
            if (getChannelPresent(accessoryChannelFront))
            {
                res.isPresent = true;
                res.type = getChannelType(accessoryChannelFront);
            }
            else if (getChannelPresent(accessoryChannelBack))
            {
                res.isPresent = true;
                res.type = getChannelType(accessoryChannelBack);
            }
            else if (getChannelPresent(getNeighbourChannel(accessoryChannelFront)))
            {
                res.isPresent = true;
                res.type = getChannelType(getNeighbourChannel(accessoryChannelFront));
            }
            else
            {
                res.isPresent = false;
                res.type = EModernTimes_ChannelType.eModernTimes_ChannelTypeNone;
            }

            return res;
        }
        private bool isChannelWithOneWirePresent(EModernTimes_Channel channel, EModernTimes_ChannelType oneWireType)
        {
            try
            {
                // test if one sensor is on channel // (handled as present)
                // and is configured for testing

                if (device.getChannelPresent((uint)channel) > 0 && device.getChannelOneWireType((uint)channel) == (uint)oneWireType)
                {
                    return true;
                }

                return false;
            }
            catch (CDeviceAdapterException ex)
            {
                ex.finalize();
                return false;
            }
        }

        private bool isValid (EDrabeBexPump pump)
        {
            return (pump > EDrabeBexPump.eDrabeBexPump_None) && (pump < EDrabeBexPump.eDrabeBexPump_MAX);
        }

        /// <summary>
        /// start the heating tube
        /// </summary>
        /// <returns>
        /// Error Object
        /// </returns>
        public DrabeBexError startHeatingTube()
        {
            DrabeBexError res = new DrabeBexError();
            if (!connectionstate.connected)
            {
                res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }
            
            try
            {
                // Line 1 (OvenTube) has priority. Line 2 is only used when line 1 is not present.
                if (this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1) > 0)
                {
                    // The rate is set to 100 and confirmed before the channel is switched on. If
                    // the rate command fails, the tube is not started.
                    res = this.setKFHeatingTubeRate(100);
                    if (res.isSet())
                        return res;

                    this.device.setChannelState((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1, true);
                    // The wait has no timeout argument and its result is not checked.
                    this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState);
                }
                else if (this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2) > 0)
                {
                    res = this.setKFHeatingTubeRate(100, true);
                    if (res.isSet())
                        return res;

                    this.device.setChannelState((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2, true);
                    this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState);
                }
                else
                {
                    res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Heating Tube", "not available");
                }
            }
            catch (CDeviceAdapterException ex)
            {
                res.handleException(ex.Message);
                ex.finalize();
            }

            return res;
        }

        /// <summary>
        /// stop the heating tube
        /// </summary>
        /// <returns>
        /// Error Object
        /// </returns>
        public DrabeBexError stopHeatingTube()
        {
            DrabeBexError res = new DrabeBexError();
            if (!connectionstate.connected)
            {
                res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }

            try
            {
                if (this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1) > 0)
                {
                    // When stopping, the rate is set to 23 before switching off. Any error from
                    // that step is returned, but the channel is still switched off.
                    res = this.setKFHeatingTubeRate(23);
                    this.device.setChannelState((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1, false);
                    this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState);
                }
                else if(this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2) > 0)
                {
                    res = this.setKFHeatingTubeRate(23, true);
                    this.device.setChannelState((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2, false);
                    this.receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState);
                }
                else
                {
                    res.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Heating Tube", "not available");
                }
            }
            catch (CDeviceAdapterException ex)
            {
                res.handleException(ex.Message);
                ex.finalize();
            }

            return res;
        }

        /// <summary>
        /// sets the heating rate for the heating tube
        /// </summary>
        /// <returns>
        /// Error Object
        /// </returns>
        private DrabeBexError setKFHeatingTubeRate(uint heatingRate, bool isHeatingTube2 = false)
        {
            DrabeBexError err = new DrabeBexError();

            // channel 65 is used as line1 and channel 66 is used as line2
            // line1 is the heating tube
            // line2 can be used for any oven! this mech supports any physical oven!
            EModernTimes_Channel heatingTubeChannel 
                = ((true == isHeatingTube2) 
                                             ? EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2 
                                             : EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1);
            
            try
            {
                // The speed command carries the heating rate. The echo must return the same
                // channel, rate and 0, otherwise err is set.
                device.setChannelSpeed((uint)heatingTubeChannel, heatingRate, 0);

                waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, 1000, new uint[] { (uint)heatingTubeChannel, heatingRate, 0 }, ref err);                

                return err;
            }
            catch (CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
                return err;
            }
        }

        /// <summary>
        /// get the heating tube temperature
        /// </summary>
        /// <returns>
        /// Temperatur as double
        /// </returns>
        internal double getKFHeatingTubeTemp()
        {
            DrabeBexError err = new DrabeBexError();
            return this.getKFHeatingTubeTemp(ref err);
        }
        /// <summary>
        /// get the heating tube temperature
        /// </summary>
        /// <returns>
        /// Temperatur as double
        /// </returns>
        internal double getKFHeatingTubeTemp(ref DrabeBexError err)
        {
            // -999.9 marks a temperature that could not be read. The exception path returns -999
            // instead.
            double res = INVALID_VALUE;          

            if (!connectionstate.connected)
            {
                err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
                return res;
            }

            try
            {
                // channel 65 is used as line1 and channel 66 is used as line2
                // line1 is the heating tube
                // line2 can be used for any oven! this mech supports any physical oven!
                if (this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube1) > 0)
                {
                    // Unit 30 reads line 1 and unit 31 reads line 2, following the same order of
                    // priority as the start and stop methods.
                    res = this.device.getOvenTestCommand(/*UnitId*/ 30);
                }
                else if (this.device.getChannelPresent((uint)EModernTimes_Channel.eModernTimes_ChannelKF_HeatingTube2) > 0)
                {
                    res = this.device.getOvenTestCommand(/*UnitId*/ 31);
                }
                else
                {
                    err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "Heating Tube", "not available");
                    return INVALID_VALUE;
                }

                // return value in degree celsius instead of milli degrees
                res /= 1000;

                return res;
            }
            catch(CDeviceAdapterException ex)
            {
                err.handleException(ex.Message);
                ex.finalize();
                return INVALID_VALUE_INT;
            }
        }

        //INITALIZATION

        /// <summary> reads the config file for the peeristaltic pump tests
        /// </summary>
        /// <returns>
        /// true/false  - returns false if the file could not be read
        /// </returns>
        private bool readTolerancesFromXml()
        {
            bool result = true;
            System.Xml.XmlReader reader = null;

            try
            {
                System.Xml.Serialization.XmlSerializer xmlS = new System.Xml.Serialization.XmlSerializer(TOL.GetType());

                // The file is looked up next to the executing assembly, not in the working
                // directory.
                reader = System.Xml.XmlReader.Create(
                    System.IO.Path.Combine( System.IO.Path.GetDirectoryName (System.Reflection.Assembly.GetExecutingAssembly().Location), "tolerances.xml")
                    );

                TOL = (DrabeBexTolerances)xmlS.Deserialize(reader);

                reader.Close();
            }
            catch (Exception ex)
            {
                string tmp = ex.Message;
                if (reader != null)
                    reader.Close();

                result = false;
            }

            return result;
        }

        /// <summary> creates a new tolerances file with default initialized tolerances
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void createNewTolerancesFile()
        {
            // TOL is replaced by the defaults before it is written, so any existing tolerances.xml
            // is overwritten with default values.
            loadDefaultTolerances();

            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(TOL.GetType());

            // Create a new file stream to write the serialized object to a file
            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),"tolerances.xml")
                );

            serializer.Serialize(streamWriter, TOL);
            streamWriter.Close();
        }

        /// <summary>
        /// loads the default tolerances
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void loadDefaultTolerances()
        {
            //STIRRERS
            TOL.stirrer0_min = 0;
            // The limits are raw ADC values, not volts. The 50% and 100% windows sit at about ±10%
            // of a centre value. For example, stirrer 50: 9200 ± 920 gives 8280–10120.
            TOL.stirrer0_max = 2500;

            TOL.stirrer50_min = 8280;
            TOL.stirrer50_max = 10120;

            TOL.stirrer100_min = 16560;
            TOL.stirrer100_max = 20240;

            //PUMPS A 
            TOL.pumpa0_min = 0;
            TOL.pumpa0_max = 2500;

            TOL.pumpa50_min = 12510;
            TOL.pumpa50_max = 15290;

            TOL.pumpa100_min = 21600;
            TOL.pumpa100_max = 25000;

            //PUMPS B
            TOL.pumpb0_min = 0;
            TOL.pumpb0_max = 2500;

            TOL.pumpb100_min = 21600;
            TOL.pumpb100_max = 25000;

            //PUMPS SPR
            TOL.pumpspr0_min = 1360;
            TOL.pumpspr0_max = 1670;

            TOL.pumpspr50_min = 4660;
            TOL.pumpspr50_max = 5700;

            TOL.pumpspr100_min = 7740;
            TOL.pumpspr100_max = 9460;

            //PX Fill Pump
            TOL.pxValveCurrent_min = 500;
            TOL.pxValveCurrent_max = 3000;

            //legacy SART tolerances
            TOL.supplyVoltage_min = 23000;
            TOL.supplyVoltage_max = 25000;

            TOL.supplyCurrent_min = 0;
            TOL.supplyCurrent_max = 1000;

            TOL.coverUpHm_min = 10000;
            TOL.coverUpHm_max = 14000;

            TOL.coverUpEm_min = 22000;
            TOL.coverUpEm_max = 25000;

            //Covers off tolerances
            TOL.coverUpOff_min = 0;
            TOL.coverUpOff_max = 2500;

            //Settings for takt validation
            TOL.maxRackAdjustment = 100;
            TOL.maxPXRackAdjustment = 100;

            TOL.maxTowerAdjustment = 200;
            TOL.maxPXTowerAdjustment = 200;
            TOL.maxPXTowerAdjustmentOutlier = 10;

            TOL.maxAvrgTowerAdjustmentLARS = 300;
            TOL.maxTowerAdjustmentLARS = 400;
            TOL.maxAvrgPXTowerAdjustmentLARS = 300;
            TOL.maxPXTowerAdjustmentLARS = 400;
            TOL.maxPXTowerAdjustmentOutlierLARS = 300;

            TOL.maxArmAdjustment = 400;
            TOL.maxPXArmAdjustment = 400;

            TOL.maxArmAdjustmentLARS = 600;
            TOL.maxPXArmAdjustmentLARS = 600;

            TOL.minPXRinsingStationAdjustment = 0;
            TOL.maxPXRinsingStationAdjustment = 1000;

            TOL.maxTemperatureDeviation = 2;
            TOL.maxGasFlowDeviation = 5;

            TOL.maxRotationAdjustment = 200;

            TOL.minPXRotationAdjustment = 0;
            TOL.maxPXRotationAdjustment = 1200;
            
            TOL.minPXRotationAdjustmentDMM = 0;
            TOL.maxPXRotationAdjustmentDMM = 200;

            TOL.minPXVialDetectPosDMM = 0;
            TOL.maxPXVialDetectPosDMM = 1000;

            // detection of clogging at the filling valve
            TOL.pxFillPump0_min = 0;
            TOL.pxFillPump0_max = 2500;

            TOL.pxFillPump50_min = 12510;
            TOL.pxFillPump50_max = 15290;

            TOL.pxFillPump100_min = 21600;
            TOL.pxFillPump100_max = 25000;

            // detection of clogging at the rinsing valve
            TOL.pxRinsePump0_min = 0;
            TOL.pxRinsePump0_max = 2500;

            TOL.pxRinsePump50_min = 12510;
            TOL.pxRinsePump50_max = 15290;

            TOL.pxRinsePump100_min = 21600;
            TOL.pxRinsePump100_max = 25000;

            // detection of clogging at the drying valve
            TOL.pxDryPump0_min = 0;
            TOL.pxDryPump0_max = 2500;

            TOL.pxDryPump50_min = 12510;
            TOL.pxDryPump50_max = 15290;

            TOL.pxDryPump100_min = 21600;
            TOL.pxDryPump100_max = 25000;

            // detection of clogging at the filling valve with CP
            TOL.pxFillPump_initialPressure_min = 0;
            TOL.pxFillPump_initialPressure_max = 200;

            TOL.pxFillPump_targetPressure = 4000;
            TOL.pxFillPump_targetPressure_min = 3000;
            TOL.pxFillPump_targetPressure_max = 10000;

            TOL.pxFillPump_buildPressureTimeout = 30;   // [s]
            TOL.pxFillPump_holdTime = 30;               // [s]

            TOL.pxFillPump_minPressureLeakage = -100;
            TOL.pxFillPump_maxPressureLeakage = 500;

            TOL.pxFillPump_releasedPressure_min = 0;
            TOL.pxFillPump_releasedPressure_max = 200;

            // detection of clogging at the injector with PLT
            TOL.pxPLT_targetPressure = 4000;
            TOL.pxPLT_targetPressure_min = 3000;
            TOL.pxPLT_targetPressure_max = 10000;

            TOL.pxPLT_minPressureLeakage = -100;
            TOL.pxPLT_maxPressureLeakage = 500;

            TOL.pxPLT_buildPressureTimeout = 60;    // [s]
            TOL.pxPLT_buildPressureTimeout_withMeasCell = 120;  // [s]

            TOL.pxPLT_holdTime = 30;                // [s]

            // heating from 20 to 90 degree
            TOL.pxHeatingTargetTemp = 90;
            // The tolerance allows ±1 °C around the target of 90 °C.
            TOL.pxHeatingAbsTempDiff_min = -1.0d;
            TOL.pxHeatingAbsTempDiff_max = 1.0d;

            TOL.pxHeatingRate_min = 10.00d;     // [°C/s]
            TOL.pxHeatingStartTemp_max = 40.00d;

            TOL.pxTempNotifTimeout = 10;            // [s]
            // The value is in seconds: 10 × 60 = 600 s.
            TOL.pxHeatingTimeout = 10 * 60;         // [s]
            TOL.pxTempStabilizationTimeout = 10*60; // [s]
        }

        /// <summary> reads the positions file used for takt validation
        /// </summary>
        /// <returns>
        /// true/false  - returns false if the file could not be read
        /// </returns>
        private bool readPositionsFromXml()
        {
            System.Xml.XmlReader reader = null;

            try
            {
                System.Xml.Serialization.XmlSerializer xmlS = new System.Xml.Serialization.XmlSerializer(POS.GetType());

                reader = System.Xml.XmlReader.Create(
                    System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "servicepositions.xml")
                    );

                POS = (DrabeBexPositions)xmlS.Deserialize(reader);
                reader.Close();

                return true;
            }
            catch (Exception ex)
            {
                string tmp = ex.Message;
                POS.armMax         = 10500;
                POS.towerBlock     = 14503;
                POS.rackZero       = 178;
                POS.moveTowerUpBeforeRackDrive = 200;

                POS.rackZero250    = 72;
                POS.armMaxPX = 660;
                POS.armMaxPX420 = 800;

                if (reader != null)
                    reader.Close();

                return false;
            }
        }

        /// <summary>
        /// returns the tolerances config file which is loaded on startup - you can use this information to set own tolerances in the future
        /// </summary>
        /// <returns>
        /// tolerances struct
        /// </returns>
        public DrabeBexTolerances getTolerances()
        {
            // This returns the live object the service uses, so changes a caller makes to it may
            // affect later limit checks.
            return TOL;
        }

        /// <summary>
        /// returns the positions config file which is loaded on startup - you can use this information to set own positions values in the future
        /// </summary>
        /// <returns>
        /// positions struct
        /// </returns>
        public DrabeBexPositions getPositions()
        {
            return POS;

        }
    }
}
