/*
 * Maps pumps and stirrers to device channels and ADC sensor IDs, finds which channel of a
 * stirrer/pump-a pair carries a one-wire UID, runs pump voltage self-tests, and starts or stops
 * stirrers. A pump test first calls getOriginOneWireConfig, which stores m_originChannel and
 * m_originType. It then takes ADC control, overwrites the one-wire type on m_originChannel, steps
 * the channel through speeds or on/off states and samples voltages via getAdcChannel. Finally it
 * writes m_originType back and releases ADC control. Both fields are shared and overwritten by
 * every discovery, so discovery, type change and restore must run in that order within one test.
 */
using DeviceAdapter;
using System;
using System.IO.Ports;
using System.Threading;

namespace jalraRio
{
    public partial class CJalraRio
    {
        /// <summary>
        /// Picks one of a pump's two output channels: bChannel true gives the b channel, false the
        /// a channel. Any value outside the six listed pumps falls through to pump 1's channels
        /// instead of throwing, so an unlisted value addresses pump 1.
        /// </summary>
        EModernTimes_Channel pumpToChannel(EDrabeBexPump pump, bool bChannel)
        {
            switch(pump)
            {
                case EDrabeBexPump.eDrabeBexPump_Pump1:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump1b : EModernTimes_Channel.eModernTimes_ChannelPump1a;
                case EDrabeBexPump.eDrabeBexPump_Pump2:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump2b : EModernTimes_Channel.eModernTimes_ChannelPump2a;
                case EDrabeBexPump.eDrabeBexPump_Pump3:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump3b : EModernTimes_Channel.eModernTimes_ChannelPump3a;
                case EDrabeBexPump.eDrabeBexPump_Pump4:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump4b : EModernTimes_Channel.eModernTimes_ChannelPump4a;
                case EDrabeBexPump.eDrabeBexPump_Pump5:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump5b : EModernTimes_Channel.eModernTimes_ChannelPump5a;
                case EDrabeBexPump.eDrabeBexPump_Pump6:
                    return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump6b : EModernTimes_Channel.eModernTimes_ChannelPump6a;
            }
            return bChannel ? EModernTimes_Channel.eModernTimes_ChannelPump1b : EModernTimes_Channel.eModernTimes_ChannelPump1a;
        }

        /// <summary>
        /// Same a/b choice as pumpToChannel, but yields the sensor ID that getSensorValueTest
        /// samples. The bChannel a test passes here decides which side's voltage it reads. Unlisted
        /// pumps fall back to pump 1's sensors.
        /// </summary>
        EModernTimes_SensorStateTest getAdcChannel(EDrabeBexPump pump, bool bChannel)
        {
            switch (pump)
            {
                case EDrabeBexPump.eDrabeBexPump_Pump1:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_1B : EModernTimes_SensorStateTest.ADCDET_PUMP_1A;
                case EDrabeBexPump.eDrabeBexPump_Pump2:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_2B : EModernTimes_SensorStateTest.ADCDET_PUMP_2A;
                case EDrabeBexPump.eDrabeBexPump_Pump3:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_3B : EModernTimes_SensorStateTest.ADCDET_PUMP_3A;
                case EDrabeBexPump.eDrabeBexPump_Pump4:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_4B : EModernTimes_SensorStateTest.ADCDET_PUMP_4A;
                case EDrabeBexPump.eDrabeBexPump_Pump5:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_5B : EModernTimes_SensorStateTest.ADCDET_PUMP_5A;
                case EDrabeBexPump.eDrabeBexPump_Pump6:
                    return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_6B : EModernTimes_SensorStateTest.ADCDET_PUMP_6A;
            }
            return bChannel ? EModernTimes_SensorStateTest.ADCDET_PUMP_1B : EModernTimes_SensorStateTest.ADCDET_PUMP_1A;
        }

        /// <summary>
        /// One channel per stirrer, with unlisted values falling back to stirrer 1's channel.
        /// startStirrer and stopStirrer only call this after rejecting underlying values outside 1
        /// to 6.
        /// </summary>
        EModernTimes_Channel stirrerToChannel(EDrabeBexStirrer stirrer)
        {
            switch (stirrer)
            {
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer1;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer2;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer3;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer4;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer5;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer6;
            }
            return EModernTimes_Channel.eModernTimes_ChannelStirrer1;
        }

        /// <summary>
        /// Stirrer overload of getAdcChannel, with the same fallback to stirrer 1 for unlisted
        /// values.
        /// </summary>
        EModernTimes_SensorStateTest getAdcChannel(EDrabeBexStirrer stirrer)
        {
            switch (stirrer)
            {
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_1;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_2;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_3;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_4;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_5;
                case EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6:
                    return EModernTimes_SensorStateTest.ADCDET_STIRRER_6;
            }
            return EModernTimes_SensorStateTest.ADCDET_STIRRER_1;
        }

        /// <summary>
        /// Reads the one-wire type and UID first on the pump's a channel and then on that channel's
        /// partner from getNeighbourChannel. It pauses 200 ms after each of the four reads, so one
        /// call takes at least 800 ms. The read values are not returned.
        /// </summary>
        void refreshOneWireData(EModernTimes_Channel channel)
        { 
            // b channels are folded onto their a channel because getNeighbourChannel only pairs a
            // channels with stirrers. Without this, a b channel would be its own neighbour and
            // read twice. Example: Pump3b becomes Pump3a, whose neighbour is Stirrer3.
            switch(channel)
            {
                case EModernTimes_Channel.eModernTimes_ChannelPump1b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump1a;
                    break;
                case EModernTimes_Channel.eModernTimes_ChannelPump2b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump2a;
                    break;
                case EModernTimes_Channel.eModernTimes_ChannelPump3b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump3a;
                    break;
                case EModernTimes_Channel.eModernTimes_ChannelPump4b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump4a;
                    break;
                case EModernTimes_Channel.eModernTimes_ChannelPump5b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump5a;
                    break;
                case EModernTimes_Channel.eModernTimes_ChannelPump6b:
                    channel = EModernTimes_Channel.eModernTimes_ChannelPump6a;
                    break;
            }
            // One try covers all four reads, so an adapter exception on any read skips the reads
            // after it. The exception is absorbed after finalize(), and the caller gets no sign
            // that the refresh was cut short.
            try
            {
                device.getChannelOneWireType((uint)channel);
                System.Threading.Thread.Sleep(200);
                device.getChannelOneWireUid((uint)channel);
                System.Threading.Thread.Sleep(200);
                device.getChannelOneWireType((uint)getNeighbourChannel(channel));
                System.Threading.Thread.Sleep(200);
                device.getChannelOneWireUid((uint)getNeighbourChannel(channel));
                System.Threading.Thread.Sleep(200);
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }
        }

        /// <summary>
        /// Sets every per-voltage flag to true, then clears that flag and res.success for each
        /// voltage outside its TOL range. res.success is never set true here, so a failure recorded
        /// earlier survives. Bounds are inclusive: with a hypothetical min 4500 and max 5500,
        /// readings of 4500 and 5500 pass and 4499 fails. Callers must use the returned value.
        /// </summary>
        DrabeBexPumpResults checkPumpLimits(DrabeBexPumpResults res)
        {
            res.voltageA0_success = true;
            res.voltageA50_success = true;
            res.voltageA100_success = true;
            res.voltageB0_success = true;
            res.voltageB100_success = true;
            res.voltageSPR0_success = true;
            res.voltageSPR50_success = true;
            res.voltageSPR100_success = true;

            // Checks run in the order A100, A50, A0, B100, B0, SPR0, SPR50, SPR100.
            // setAccessoryVoltageError only stores the first error, so this order decides which
            // voltage the error describes when several fail. Every failing flag is still cleared.
            if (res.voltageA100 < TOL.pumpa100_min || res.voltageA100 > TOL.pumpa100_max)
            {
                res.success = false;
                res.voltageA100_success = false;

                setAccessoryVoltageError(res.voltageA100, TOL.pumpa100_min, TOL.pumpa100_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageA50 < TOL.pumpa50_min || res.voltageA50 > TOL.pumpa50_max)
            {
                res.success = false;
                res.voltageA50_success = false;

                setAccessoryVoltageError(res.voltageA50, TOL.pumpa50_min, TOL.pumpa50_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageA0 < TOL.pumpa0_min || res.voltageA0 > TOL.pumpa0_max)
            {
                res.success = false;
                res.voltageA0_success = false;

                setAccessoryVoltageError(res.voltageA0, TOL.pumpa0_min, TOL.pumpa0_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageB100 < TOL.pumpb100_min || res.voltageB100 > TOL.pumpb100_max)
            {
                res.success = false;
                res.voltageB100_success = false;

                setAccessoryVoltageError(res.voltageB100, TOL.pumpb100_min, TOL.pumpb100_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageB0 < TOL.pumpb0_min || res.voltageB0 > TOL.pumpb0_max)
            {
                res.success = false;
                res.voltageB0_success = false;

                setAccessoryVoltageError(res.voltageB0, TOL.pumpb0_min, TOL.pumpb0_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageSPR0 < TOL.pumpspr0_min || res.voltageSPR0 > TOL.pumpspr0_max)
            {
                res.success = false;
                res.voltageSPR0_success = false;

                setAccessoryVoltageError(res.voltageSPR0, TOL.pumpspr0_min, TOL.pumpspr0_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageSPR50 < TOL.pumpspr50_min || res.voltageSPR50 > TOL.pumpspr50_max)
            {
                res.success = false;
                res.voltageSPR50_success = false;

                setAccessoryVoltageError(res.voltageSPR50, TOL.pumpspr50_min, TOL.pumpspr50_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            if (res.voltageSPR100 < TOL.pumpspr100_min || res.voltageSPR100 > TOL.pumpspr100_max)
            {
                res.success = false;
                res.voltageSPR100_success = false;

                setAccessoryVoltageError(res.voltageSPR100, TOL.pumpspr100_min, TOL.pumpspr100_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Pump, ref res.error);
            }

            return res;
        }

        /// <summary>
        /// Stirrer counterpart of checkPumpLimits, with the same inclusive bounds and
        /// first-error-wins reporting. Voltages are checked in the order 100, 50, 0.
        /// </summary>
        DrabeBexStirrerResults checkStirrerLimits(DrabeBexStirrerResults res)
        {
            res.voltage0_success = true;
            res.voltage50_success = true;
            res.voltage100_success = true;
            if (res.voltage100 < TOL.stirrer100_min || res.voltage100 > TOL.stirrer100_max)
            {
                res.success = false;
                res.voltage100_success = false;
                setAccessoryVoltageError(res.voltage100, TOL.stirrer100_min, TOL.stirrer100_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Stirrer, ref res.error);
            }

            if (res.voltage50 < TOL.stirrer50_min || res.voltage50 > TOL.stirrer50_max)
            {
                res.success = false;
                res.voltage50_success = false;
                setAccessoryVoltageError(res.voltage50, TOL.stirrer50_min, TOL.stirrer50_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Stirrer, ref res.error);
            }

            if (res.voltage0 < TOL.stirrer0_min || res.voltage0 > TOL.stirrer0_max)
            {
                res.success = false;
                res.voltage0_success = false;
                setAccessoryVoltageError(res.voltage0, TOL.stirrer0_min, TOL.stirrer0_max, EDrabeBexErrorSource.eDrabeBexErrorSource_Stirrer, ref res.error);
            }

            return res;
        }

        /// <summary>
        /// Stores an out-of-range accessory output voltage only when no error is set yet, so the
        /// first failing check in a limits method keeps its detail. The measured value and both
        /// limits are divided by rackTestPos before being stored with unit "V". The division is
        /// integer division, so remainders are dropped.
        /// </summary>
        void setAccessoryVoltageError(int voltage_mV, int lowerLimit_mV, int upperLimit_mV, EDrabeBexErrorSource errorSource, ref DrabeBexError error)
        { 
            if(!error.isSet())
            {
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange, errorSource, EDrabeBexErrorDetail.eDrabeBexErrorDetail_OutputVoltage_Accessory);
                error.addErrorDetailMeasValue(voltage_mV / rackTestPos, lowerLimit_mV/rackTestPos, upperLimit_mV/rackTestPos, "V", 1);
            }
        }

		///returns wired
        bool getOriginOneWireConfig(EModernTimes_Channel channel)
        {
            // Finds which channel of a stirrer/pump-a pair holds the one-wire UID and stores it in
            // m_originChannel, with its type in m_originType. It returns true only when that UID
            // is neither empty nor all zeros and the type read succeeds. The channel is switched
            // off first; if switching off fails, the exception is absorbed and discovery goes on.
            try
            {
                device.setChannelState((uint)channel, false);
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
            }

            // Everything from the pause through the second UID check shares one try, so an adapter
            // exception anywhere in it returns false.
            try
            {
                Thread.Sleep(500);

                clearBuffer();
                string foundUid = device.getChannelOneWireUid((uint)channel);
                // if no device wired check the neighbour channel
                if (foundUid == "0000000000000000" || foundUid == "")
                {
                    // Without a UID on the given channel, the partner is taken as origin: StirrerN
                    // pairs with PumpNa and back, the same pairs getNeighbourChannel uses. Any
                    // other channel, including every b channel, returns false here without a
                    // partner being tried.
                    switch (channel)
                    {
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer1:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump1a;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer2:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump2a;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer3:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump3a;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer4:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump4a;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer5:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump5a;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelStirrer6:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelPump6a;
                            break;

                        case EModernTimes_Channel.eModernTimes_ChannelPump1a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer1;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelPump2a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer2;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelPump3a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer3;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelPump4a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer4;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelPump5a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer5;
                            break;
                        case EModernTimes_Channel.eModernTimes_ChannelPump6a:
                            m_originChannel = EModernTimes_Channel.eModernTimes_ChannelStirrer6;
                            break;

                        default:
                            return false;
                    }
                }
                else
                {
                    // A channel that has its own UID is its own origin. m_originChannel is written
                    // before the second UID check, so a later false return can still leave it
                    // changed.
                    m_originChannel = channel;
                }

                //retrieve UID again, since orginChannel might be other channel
                foundUid = device.getChannelOneWireUid((uint)m_originChannel);
                // Fails when the partner has no UID either. Example: an empty Stirrer2 makes
                // Pump2a the origin; if Pump2a is also empty, the method returns false with
                // m_originChannel already set to Pump2a.
                if (foundUid == "0000000000000000" || foundUid == "")
                {
                    return false;
                }
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }

            // m_originType is refreshed only when this read is reached and succeeds. The pump
            // tests write it back to m_originChannel, so both fields must come from the same call.
            try
            {
                m_originType = (EModernTimes_ChannelType)device.getChannelOneWireType((uint)m_originChannel);
                return true;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }
        }

        /// <summary>
        /// Pairs each stirrer channel with the a channel of the pump of the same number, and the
        /// reverse. Any other channel, including every b channel, comes back unchanged. The switch
        /// in getOriginOneWireConfig uses the same pairs, so changing a pairing means changing
        /// both.
        /// </summary>
        EModernTimes_Channel getNeighbourChannel(EModernTimes_Channel channel)
        {
            switch(channel)
            {
                case EModernTimes_Channel.eModernTimes_ChannelStirrer1:
                    return EModernTimes_Channel.eModernTimes_ChannelPump1a;
                case EModernTimes_Channel.eModernTimes_ChannelStirrer2:
                    return EModernTimes_Channel.eModernTimes_ChannelPump2a;
                case EModernTimes_Channel.eModernTimes_ChannelStirrer3:
                    return EModernTimes_Channel.eModernTimes_ChannelPump3a;
                case EModernTimes_Channel.eModernTimes_ChannelStirrer4:
                    return EModernTimes_Channel.eModernTimes_ChannelPump4a;
                case EModernTimes_Channel.eModernTimes_ChannelStirrer5:
                    return EModernTimes_Channel.eModernTimes_ChannelPump5a;
                case EModernTimes_Channel.eModernTimes_ChannelStirrer6:
                    return EModernTimes_Channel.eModernTimes_ChannelPump6a;

                case EModernTimes_Channel.eModernTimes_ChannelPump1a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer1;
                case EModernTimes_Channel.eModernTimes_ChannelPump2a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer2;
                case EModernTimes_Channel.eModernTimes_ChannelPump3a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer3;
                case EModernTimes_Channel.eModernTimes_ChannelPump4a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer4;
                case EModernTimes_Channel.eModernTimes_ChannelPump5a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer5;
                case EModernTimes_Channel.eModernTimes_ChannelPump6a:
                    return EModernTimes_Channel.eModernTimes_ChannelStirrer6;
            }
            return channel;
        }

        /// <summary>
        /// Switches the stirrer's channel on, then sets its speed, awaiting the device's reply to
        /// each command through receiverThread.waitForMessage with rackTestPos as the second
        /// argument. Returns false when not connected, when the stirrer's underlying value is
        /// outside 1 to 6, on an adapter exception, or when the speed reply fails checkReceivedMsg.
        /// </summary>
        public bool startStirrer(EDrabeBexStirrer stirrer, uint speed)
        {
            if (!connectionstate.connected)
                return false;
            // Comparing the enum with the constant 0 together with the int cast lets only
            // underlying values 1 through 6 through.
            if (stirrer <= 0 || (int)stirrer >= 7)
                return false;

            try
            {
                device.setChannelState((uint)stirrerToChannel(stirrer), true);
                ModernTimesMessage result = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);

                // The expected reply arguments are the channel and 2. stopStirrer expects 1 in
                // that place, and both pass 320 as the second argument to checkReceivedMsg.
                uint[] args6 = { (uint)stirrerToChannel(stirrer), 2 };
                checkReceivedMsg(result, 320, args6);

                // The speed command is sent only after the state reply has been awaited, so the
                // two commands go out one at a time. Its third argument, 0, is also expected back
                // in the reply arguments.
                device.setChannelSpeed((uint)stirrerToChannel(stirrer), speed, 0);
                result = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, rackTestPos);

                uint[] args = { (uint)stirrerToChannel(stirrer), speed, 0 };
                if (!checkReceivedMsg(result, 322, args)) return false;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switches the stirrer's channel off and checks the SetChannelState reply. It uses the
        /// same connection and 1-to-6 guards as startStirrer and returns false on an exception or
        /// on a reply that fails checkReceivedMsg.
        /// </summary>
        public bool stopStirrer(EDrabeBexStirrer stirrer)
        {
            if (!connectionstate.connected)
                return false;
            if (stirrer <= 0 || (int)stirrer >= 7)
                return false;

            try
            {
                device.setChannelState((uint)stirrerToChannel(stirrer), false);
                ModernTimesMessage result = receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, rackTestPos);

                uint[] args6 = { (uint)stirrerToChannel(stirrer), 1 };
                if (!checkReceivedMsg(result, 320, args6)) return false;
            }
            catch (CDeviceAdapterException e)
            {
                e.finalize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Do a single mode A PUMP test and return relevant values
        /// </summary>
        /// <param name="pump">Pump to test</param>
        /// <see cref="DrabeBexPumpResults"/>
        /// <returns> <see cref="DrabeBexPumpResults"/> </returns>
        DrabeBexPumpResults pumpTestSingleModeA(EDrabeBexPump pump)
        {
            // Results start from the constructor with true and a fresh error. Every failure path
            // before ADC control is taken returns early, while no one-wire type has been changed
            // yet, so nothing needs restoring on those paths.
            DrabeBexPumpResults res = new DrabeBexPumpResults(true);
            res.error = new DrabeBexError();

            EModernTimes_Channel channel = pumpToChannel(pump, false);
            // Discovery is retried once after refreshOneWireData has re-read type and UID on this
            // channel and its stirrer partner. Only a second failure reports pump A as not
            // present.
            if (!getOriginOneWireConfig(channel))
            {
                refreshOneWireData(channel);
                if (!getOriginOneWireConfig(channel))
                {
                    res.pumpAPresent = false;
                    res.oneWire = false;
                    res.success = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump A");
                    return res;
                }
            }

            // Presence is read on the pump's own a channel, even when m_originChannel is the
            // stirrer partner. Any value other than 1 counts as absent.
            res.pumpAPresent = device.getChannelPresent((uint)channel) == 1 ? true : false;
            if (!res.pumpAPresent)
            {
                res.pumpAPresent = false;
                res.oneWire = false;
                res.success = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump A");
                return res;
            }

            //take over control of ADC measurement
            device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 1);

            // The temporary type is written to m_originChannel, which may be the stirrer partner
            // rather than channel, because that is where discovery found the UID. The restore
            // further down writes m_originType back to the same channel.
            device.setChannelOneWireType((uint)m_originChannel, /* eModernTimes_ChannelType_Pump_A_QPP01_50ml_s*/ 1, 123);
            Thread.Sleep(500);
            // After the 500 ms pause, the one-wire data of channel and its partner is re-read,
            // which adds at least another 800 ms.
            refreshOneWireData(channel);

            //activate
            device.setChannelState((uint)channel, true);
            Thread.Sleep(500);
            // The channel gets 500 ms after switching on before its speed is set. Each reading is
            // then taken rackTestPosFI milliseconds after the speed or state change it belongs to.
            device.setChannelSpeed((uint)channel, 100U, 0);

            Thread.Sleep(rackTestPosFI);
            // All mode A readings come from the a-side sensor, filled in the order 100, then 50,
            // then 0.
            res.voltageA100 = device.getSensorValueTest((uint)getAdcChannel(pump, false));

            device.setChannelSpeed((uint)channel, 50U, 0);

            Thread.Sleep(rackTestPosFI);
            res.voltageA50 = device.getSensorValueTest((uint)getAdcChannel(pump, false));

            device.setChannelState((uint)channel, false);

            // The 0 reading is taken with the channel switched off, not at speed 0.
            Thread.Sleep(rackTestPosFI);

            res.voltageA0 = device.getSensorValueTest((uint)getAdcChannel(pump, false));

            // Writes the type back to m_originChannel, the channel whose type was changed above.
            // Calls outside a try block can throw out of this method and leave sensor control
            // taken.
            device.setChannelOneWireType((uint)m_originChannel, (uint)m_originType, 123);
            Thread.Sleep(500);
            refreshOneWireData(channel);

            device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 0);
            return res;
        }

        /// <summary>
        /// Do a single mode B PUMP test and return relevant values
        /// </summary>
        /// <param name="pump">Pump to test</param>
        /// <see cref="DrabeBexPumpResults"/>
        /// <returns> <see cref="DrabeBexPumpResults"/> </returns>
        DrabeBexPumpResults pumpTestSingleModeB(EDrabeBexPump pump)
        {
            DrabeBexPumpResults res = new DrabeBexPumpResults(true);
            res.error = new DrabeBexError();

            // Mode B drives the b channel but runs discovery on the a channel, because only a
            // channels have a stirrer partner. Unlike mode A, discovery is not retried after a
            // refresh.
            EModernTimes_Channel channel = pumpToChannel(pump, true);
            if (!getOriginOneWireConfig(pumpToChannel(pump, false)))
            {
                res.success = false;
                res.pumpBPresent = false;
                res.oneWire = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump B");
                return res;
            }

            // Presence is read on the b channel itself.
            res.pumpBPresent = device.getChannelPresent((uint)channel) == 1 ? true : false;
            if(!res.pumpBPresent)
            {
                res.success = false;
                res.pumpBPresent = false;
                res.oneWire = false;
                res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump B");
                return res;
            }

            device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 1);

            //set channel mode 
            device.setChannelOneWireType((uint)m_originChannel, /* eModernTimes_ChannelType_Pump_A */ 1, 123);
            Thread.Sleep(500);
            // Passing the b channel still refreshes the a channel and its stirrer partner, since
            // refreshOneWireData folds b onto a.
            refreshOneWireData(channel);

            // Mode B only switches the channel on and off, with no speed command. B100 is read
            // while the channel is on and B0 after it is switched off, both from the b-side sensor
            // and each after rackTestPosFI milliseconds.
            device.setChannelState((uint)channel, true);
            Thread.Sleep(rackTestPosFI);
            res.voltageB100 = device.getSensorValueTest((uint)getAdcChannel(pump, true));

            device.setChannelState((uint)channel, false);
            Thread.Sleep(rackTestPosFI);
            res.voltageB0 = device.getSensorValueTest((uint)getAdcChannel(pump, true));

            // Restores the type on m_originChannel, as in mode A.
            device.setChannelOneWireType((uint)m_originChannel, (uint)m_originType, 123);
            Thread.Sleep(500);
            refreshOneWireData(channel);

            device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 0);
            return res;
        }

        /// <summary>
        /// Do a extended testing: Mode A, Fast and reversible pumping
        /// </summary>
        /// <param name="pump">This pump will do self test</param>
        /// <returns><see cref="DrabeBexPumpResults"/></returns>
        DrabeBexPumpResults pumpTestSingleModeExtended(EDrabeBexPump pump)
        {
            // The measuring sequence sits in one try and the restore in a second try, so an
            // adapter exception while measuring still leads to the type restore and the ADC
            // release. The two early returns leave before either try ends, at a point where no
            // type has been changed.
            DrabeBexPumpResults res = new DrabeBexPumpResults(true);
            res.error = new DrabeBexError();

            EModernTimes_Channel channel = pumpToChannel(pump, false);

            try
            {
                if (!getOriginOneWireConfig(channel))
                {
                    res.success = false;
                    res.pumpAPresent = false;
                    res.oneWire = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump SPR");
                    return res;
                }

                res.pumpAPresent = device.getChannelPresent((uint)channel) == 1 ? true : false;
                if (!res.pumpAPresent)
                {
                    res.success = false;
                    res.pumpAPresent = false;
                    res.oneWire = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, pump.ToString(), "Pump SPR");
                    return res;
                }

                //take over control of ADC measurement
                device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 1);

                // Writes type 2 to the origin channel, then reads the type back from channel after
                // the refresh. If it is not 2, the failure is recorded but measuring goes on, so
                // the SPR voltages are still collected.
                device.setChannelOneWireType((uint)m_originChannel, /* eModernTimes_ChannelType_Pump_A_SPR200_50ml_s */ 2, 123);
                Thread.Sleep(500);
                refreshOneWireData(channel);

                if (device.getChannelOneWireType((uint)channel) != /* eModernTimes_ChannelType_Pump_A_SPR200_50ml_s */ 2)
                {
                    res.success = false;
                    res.oneWire = false;
                    res.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent,"Pump SPR", "Channel Type SPR200 (reversible pump) not available.");
                }

                //activate
                device.setChannelState((uint)channel, true);
                Thread.Sleep(500);

                // Drives the a channel at speeds 100, 50 and then 1, reading each value from the
                // b-side sensor (getAdcChannel with true). SPR0 is therefore taken at speed 1 with
                // the channel still on; the channel is switched off only after that reading.
                device.setChannelSpeed((uint)channel, 100, 0);

                Thread.Sleep(rackTestPosFI);
                res.voltageSPR100 = device.getSensorValueTest((uint)getAdcChannel(pump, true));

                device.setChannelSpeed((uint)channel, 50U, 0);

                Thread.Sleep(rackTestPosFI);
                res.voltageSPR50 = device.getSensorValueTest((uint)getAdcChannel(pump, true));

                device.setChannelSpeed((uint)channel, 1, 0);

                Thread.Sleep(rackTestPosFI);

                res.voltageSPR0 = device.getSensorValueTest((uint)getAdcChannel(pump, true));

                device.setChannelState((uint)channel, false);

            }
            catch (CDeviceAdapterException e)
            {
                // On an adapter exception, all presence and one-wire flags are cleared and
                // checkPumpLimits runs on whatever voltages were filled so far. It first resets
                // every per-voltage flag to true, so those flags reflect only the limit
                // comparison, while res.success stays false. Any error it sets is recorded before
                // handleException receives the message.
                res.success = false;
                res.oneWire = false;
                res.pumpAPresent = false;
                res.pumpBPresent = false;

                res = checkPumpLimits(res);
                res.error.handleException(e.Message);
                e.finalize();
            }
            try
            {
                // The type is restored to m_originChannel, as in modes A and B. The restore and
                // the release of sensor control are in their own try block, so they run even after
                // a measurement failed.
                device.setChannelOneWireType((uint)m_originChannel, (uint)m_originType, 123);
                Thread.Sleep(500);
                refreshOneWireData(channel);

                device.setSensorValueTest(/* SENSORS_CONTROL */ 89, /* SENSORS_MODERNTIMES_PERIPHERAL*/ 0);
            }
            catch (CDeviceAdapterException e)
            {
                // A failure during the restore marks the result failed and hands the message to
                // the error, but res is still returned normally.
                res.success = false;
                res.oneWire = false;

                res.error.handleException(e.Message);
            }
            return res;
        }
    }
}
