using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Sics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Every operation sets MotorDevicesCtrlState to Running and then to Ready or Error. Errors are
    /// never thrown to callers; they are reported through the state and DeviceMessage.
    /// </summary>
    public class MotorDevicesCtrl : ObservableObject
    {
        #region Members and declarations

        /// <summary>
        /// The dosing pin id
        /// </summary>
        private const int OpeningDeviceId = 6;
        /// <summary>
        /// The dosing lift id
        /// </summary>
        private const int DosingLiftDeviceId = 5;
        /// <summary>
        /// The auto sampler id
        /// </summary>
        private const int AutoSamplerDeviceId = 8;



        private readonly ISicsClient _sicsClient;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private bool _interenalLiftError;
        private decimal _actValue;
        private MotorDevicesCtrlState _motorDevicesCtrlState;
        private IModularBalance _modularBalance;

        public event EventHandler MotorStateChanged;

        /// <summary>
        /// MOTORS the pin control state.
        /// Getter don't use
        /// 
        /// </summary>
        /// <value>
        /// The state of the motor pin control.
        /// </value>
        public MotorDevicesCtrlState MotorDevicesCtrlState
        {
            get { return _motorDevicesCtrlState; }
            // Every assignment raises MotorStateChanged, even when the value is unchanged.
            set
            {
                _motorDevicesCtrlState = value;
                MotorDeviceCtrlStateChanged(this, EventArgs.Empty);
            }
        }

        public string DeviceMessage = "";

        #endregion

        public MotorDevicesCtrl(ISicsClient sicsClient, IModularBalance modularBalance, CancellationTokenSource cancellationTokenSource)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            if (modularBalance == null)
            {
                throw new ArgumentNullException("modularBalance");
            }

            if (cancellationTokenSource == null)
            {
                throw new ArgumentNullException("cancellationTokenSource");
            }
            _cancellationTokenSource = cancellationTokenSource;
            _sicsClient = sicsClient;
            _modularBalance = modularBalance;
        }

        /// <summary>
        /// Moves all devices to home.
        /// </summary>
        /// <returns></returns>
        public async Task MoveAllDevicesToHome()
        {
            // Errors are already reported through the state and DeviceMessage. The empty catch
            // only keeps one failed step from surfacing to the caller, but later steps still run
            // unless an exception escapes.
            try
            {
                await MoveLiftToHomePos();

                if (await _modularBalance.HasAutoSampler(_cancellationTokenSource.Token))
                {
                    // Slot 0 is fetched, which also sends the lift home before the changer moves.
                    await FetchVial(0);
                }

                await UnlockHead();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Locks the head.
        /// </summary>
        public async Task LockHead()
        {
            await MovePin(1);
        }
        /// <summary>
        /// Unlocks the head.
        /// </summary>
        public async Task UnlockHead()
        {
            await MovePin(0);
        }

        /// <summary>
        /// Moves the lift to safe position.
        /// Get the lift up if no collision. If so move lift down.
        /// </summary>
        /// <returns></returns>
        public async Task MoveLiftToSafePos()
        {
            // Position 2 is tried with errors ignored. A blocked move sets _interenalLiftError,
            // and the lift then goes back to home and asks for a vial.
            await MoveLift(2, true);

            if (_interenalLiftError)
            {
                // A hard error from the first move must stay visible, so the method returns
                // without moving home or overwriting the state.
                if (MotorDevicesCtrlState == MotorDevicesCtrlState.Error) return;
                await MoveLift(0);
                MotorDevicesCtrlState = MotorDevicesCtrlState.VialRequested;
            }
        }
        /// <summary>
        /// Motors the test. Debug only
        /// </summary>
        public async Task MotorTest()
        {
            await MoveSampleChangerToPos(30);
        }
        /// <summary>
        /// Moves the lift to home position.
        /// </summary>
        /// <returns></returns>
        public async Task MoveLiftToHomePos()
        {
            await MoveLift(0);
        }
        /// <summary>
        /// Moves the pin o point one mm up.
        /// </summary>
        public async Task MovePinOPointOneMmUp()
        {
            try
            {
                // Rounds the current pin reading to one decimal and steps 0.1 toward smaller values,
                // which this class treats as up. Example: 4.56 rounds to 4.6 and the target is 4.5.
                _actValue = Decimal.Round(decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture), 1) - (decimal.One / 10);
                // Below 1 the head is taken as unlocked. It is locked first and the position is read
                // again.
                if (_actValue < decimal.One)
                {
                    await LockHead();
                    _actValue = Decimal.Round(decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture), 1) - (decimal.One / 10);
                }
                // 4.3 is the upper travel limit. At that point the current position is re-read into
                // _actValue instead of the target, so a later save starts from the real position.
                if (_actValue < (decimal)4.3)
                {
                    _actValue = Decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture);
                    _actValue = Math.Round(_actValue, 1);
                    MotorDevicesCtrlState = MotorDevicesCtrlState.HighestPositionReached;
                    return;
                }

                await MovePin(_actValue.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                // A failed read returns "", which does not parse; like every other step here the
                // failure is reported through the state and DeviceMessage, not thrown.
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }

        }
        /// <summary>
        /// Moves the pin o point one mm down.
        /// </summary>
        public async Task MovePinOPointOneMmDown()
        {
            try
            {
                _actValue = Decimal.Round(decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture), 1) + (decimal.One / 10);
                if (_actValue < decimal.One)
                {
                    await LockHead();
                    _actValue = Decimal.Round(decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture), 1) + (decimal.One / 10);
                }

                // 5.8 is the lower travel limit for single 0.1 steps.
                if (_actValue > (decimal)5.8)
                {
                    _actValue = Decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture);
                    _actValue = Math.Round(_actValue, 1);
                    MotorDevicesCtrlState = MotorDevicesCtrlState.LowestPositionReached;
                    return;
                }

                await MovePin(_actValue.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }

        /// <summary>
        /// Saves the new coupling position.
        /// </summary>
        /// <returns></returns>
        public async Task<string> SaveTheNewCouplingPos()
        {
            // The stored coupling position is 0.3 below the last pin position. Example: 4.66
            // becomes 4.36 and is saved rounded as 4.4.
            _actValue -= (decimal)0.3;

            // Above 5.8 nothing is saved and the head stays locked. Only the computed value is
            // returned.
            if (_actValue > (decimal)5.8)
            {
                return _actValue.ToString(CultureInfo.InvariantCulture);
            }

            // Values below 4.0 are raised to 4.0 before saving.
            if (_actValue < (decimal)4.0)
            {
                _actValue = (decimal)4.0;
            }

            // Argument 1 selects the slot written by XM1101, which is not a device id.
            await SaveActValueToDevice(1, Decimal.Round(_actValue, 1));
            await UnlockHead();
            return _actValue.ToString(CultureInfo.InvariantCulture);

        }
        /// <summary>
        /// Saves the act value to device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="actValue">The act value.</param>
        /// <returns></returns>
        private async Task SaveActValueToDevice(int deviceId, decimal actValue)
        {
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                var command = new StatusCommand(_sicsClient, "XM1101") { TimeoutMs = 3000 };
                await command.AddArgument(deviceId).AddArgument(actValue.ToString(CultureInfo.InvariantCulture)).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }

        }
        /// <summary>
        /// Moves the lift to dose position.
        /// Get the lift up if no collision. If so move lift down (3/15). 
        /// </summary>
        /// <returns></returns>
        public async Task MoveLiftToDosePos()
        {
            await MoveLift(2, true);
            if (!_interenalLiftError && MotorDevicesCtrlState != MotorDevicesCtrlState.Error)
            {
                await MoveLift(3);
            }
            else
            {
                if (MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                {
                    return;
                }
                await MoveLift(0);
                MotorDevicesCtrlState = MotorDevicesCtrlState.VialRequested;
            }
        }

        /// <summary>
        /// Moves the lift to lowest pos.
        /// </summary>
        /// <returns></returns>
        public async Task MoveLiftToLowestPos()
        {
            await MoveLift(2, true);
            // This branch goes to position 1 only when the first move hit an ignored failure.
            // After a clean move it goes home and may report VialNotAllowed.
            if (_interenalLiftError && MotorDevicesCtrlState != MotorDevicesCtrlState.Error)
            {
                await MoveLift(1);
            }
            else
            {
                if (MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                {
                    return;
                }

                await MoveLift(0);

                // VialNotAllowed is set only if the home move ended Ready; an Error from it stays
                // visible.
                if (MotorDevicesCtrlState == MotorDevicesCtrlState.Ready)
                {
                    MotorDevicesCtrlState = MotorDevicesCtrlState.VialNotAllowed;
                }
            }
        }
        /// <summary>
        /// Moves the pin.
        /// </summary>
        /// <param name="pos">The position.</param>
        private async Task MovePin(int pos)
        {
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                var command = new StatusCommand(_sicsClient, "XM0052") { TimeoutMs = 30000 };
                await command.AddArgument(pos).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }


        /// <summary>
        /// Moves the pin.
        /// </summary>
        /// <param name="pos">The position.</param>
        public async Task MovePin(string pos)
        {
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                var command = new StatusCommand(_sicsClient, "XM0041") { TimeoutMs = 30000 };
                await command.AddArgument(OpeningDeviceId).AddArgument(pos).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
                // The actual position is re-read after the move so that later steps and saves use
                // the position the device reached, not the one requested.
                _actValue = decimal.Parse(await GetActPosition(OpeningDeviceId), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }

        /// <summary>
        /// Moves the lift.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <param name="ignoreError">if set to <c>true</c> [ignore error].</param>
        private async Task MoveLift(int pos, bool ignoreError = false)
        {
            // Reset on every call so the flag always reflects only the most recent lift move.
            _interenalLiftError = false;
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                var command = new StatusCommand(_sicsClient, "XM0058") { TimeoutMs = 30000 };
                await command.AddArgument(pos).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
            }
            catch (CommandFailedException ex)
            {
                // A second response field of "1" marks the lift error that callers react to by
                // moving the lift home. It is still reported as Error, so the callers' Error
                // checks return before moving home.
                if (ex.Response?.Data?.Count >= 2 && ex.Response.Data[1] == "1")
                {
                    DeviceMessage = ex.Message;
                    _interenalLiftError = true;
                    MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                }
                else if (ex.Response?.Data?.Count >= 1 && ex.Response.Data[0] == "I")
                {
                    DeviceMessage = ex.Message;
                    MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                }
                else
                {
                    // With ignoreError, any other command failure only sets the internal flag and
                    // leaves the state Ready. The safe and dose moves use this to fall back to
                    // home.
                    if (!ignoreError)
                    {
                        DeviceMessage = ex.Message;
                        MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                    }
                    else
                    {
                        _interenalLiftError = true;
                        MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
                    }
                }
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }

        /// <summary>
        /// Fetches the vial.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <returns></returns>
        public async Task FetchVial(int pos)
        {
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                // The lift is sent home before the vial changer moves. If this command fails, the
                // changer command is not sent.
                var command = new StatusCommand(_sicsClient, "XM0058") { TimeoutMs = 30000 };
                await command.AddArgument(0).ExecuteAsync(_cancellationTokenSource.Token);

                command = new StatusCommand(_sicsClient, "XM0055") { TimeoutMs = 60000 };
                await command.AddArgument(pos).ExecuteAsync(_cancellationTokenSource.Token);

                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }
        /// <summary>
        /// Moves the sample changer to position.
        /// </summary>
        /// <param name="pos">The position.</param>
        public async Task MoveSampleChangerToPos(int pos)
        {
            if (pos < 0 || pos > 31)
            {
                MotorDevicesCtrlState = MotorDevicesCtrlState.WrongParameter;
                return;
            }

            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            decimal newPos;

            try
            {
                // The "radius" is the max-position field of the XM1092 limits answer for the
                // sample changer. On a failed read this returns "", so decimal.Parse throws and
                // the catch below reports Error.
                string maxPos = await GetSampleChangerRadius();
                // Parsed with InvariantCulture, like the pin values.
                decimal radPos = decimal.Parse(maxPos, CultureInfo.InvariantCulture);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

                // Scales the slot index 0–31 linearly over the reported range, minus 1. Example:
                // radius 31.00 and pos 10 gives 10 * (31 / 31) - 1 = 9.00. Pos 0 or 1 falls below
                // 0.2 and is clamped to 0.2.
                newPos = (pos * (radPos / 31)) - decimal.One;

                if (newPos < (decimal)0.2)
                {
                    newPos = (decimal)0.2;
                }
                newPos = Decimal.Round(newPos, 2);
            }
            catch (Exception ex)
            {
                DeviceMessage = ex.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                return;
            }

            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

            try
            {
                var command = new StatusCommand(_sicsClient, "XM0041") { TimeoutMs = 60000 };
                await command.AddArgument(AutoSamplerDeviceId).AddArgument(newPos).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }
        /// <summary>
        /// Gets the lowest pin position.
        /// </summary>
        public async Task<string> GetLowestPinPosition()
        {
            return await GetLowestPosition(OpeningDeviceId);
        }

        /// <summary>
        /// Gets the lowest dosing lift position.
        /// </summary>
        public async Task<string> GetLowestDosingLiftPosition()
        {
            return await GetLowestPosition(DosingLiftDeviceId);
        }

        /// <summary>
        /// Gets the sample changer radius.
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetSampleChangerRadius()
        {
            return await GetLowestPosition(AutoSamplerDeviceId);
        }

        /// <summary>
        /// Move the dosing lift from the “0” position to a relative position up to “-“ (maximum ~ 5 – 1 (we know a hard limit is not available in the device)). 
        /// </summary>
        /// <param name="position">The position in mm gained from the doseLift model.</param>
        public async Task MoveDosingLiftToRelativePosition(string position)
        {
            decimal relPos;
            if (decimal.TryParse(position, out relPos))
            {
                MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

                try
                {
                    // Both reads parse with InvariantCulture and throw on the "" returned after
                    // a failed read, which the catch turns into Error.
                    var maximumPositionSoll = decimal.Parse(await GetLowestDosingLiftPosition(), CultureInfo.InvariantCulture);
                    var positionIst = decimal.Parse(await GetActDosingLiftPosition(), CultureInfo.InvariantCulture);

                    // If the requested offset comes within 0.5 of the maximum, it is pulled back
                    // to max - 0.8. Example: max 5.59 and request 5.2 gives 4.79.
                    if (maximumPositionSoll - relPos <= (decimal)0.5)
                    {
                        relPos = maximumPositionSoll - (decimal)0.8;
                    }

                    // The target is current plus offset and must stay at least 0.5 below the
                    // maximum. Example: current 1.0, offset 4.79, max 5.59: 5.79 > 5.09, so the
                    // move is rejected as unreachable.
                    if ((positionIst + relPos) > (maximumPositionSoll - (decimal)0.5))
                    {
                        DeviceMessage = DaVinciText.PositionUnreachable;
                        MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                        return;
                    }
                    relPos = relPos + positionIst;

                    MotorDevicesCtrlState = MotorDevicesCtrlState.Running;

                    var command = new StatusCommand(_sicsClient, "XM0041") { TimeoutMs = 20000 };
                    await command.AddArgument(DosingLiftDeviceId).AddArgument(relPos).ExecuteAsync(_cancellationTokenSource.Token);

                    MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
                }
                catch (Exception e)
                {
                    DeviceMessage = e.Message;
                    MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
                }
            }
            else
            {
                // Unparsable input sets Error without setting DeviceMessage, so the previous
                // message stays.
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }
        }

        /// <summary>
        /// Gets the lowest position sollposition.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        private async Task<string> GetLowestPosition(int deviceId)
        {
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;
            var maxPosition = "";

            try
            {
                await new ListReadCommand(_sicsClient, data =>
                {
                    // 'XM1092 5 1 0.480000 5.590000 ' ' 1 3 0'
                    if (data.Count != 6 && data.Count != 7)
                    {
                        throw new ResponseParsingException();
                    }
                    // Field 3 of the XM1092 answer is the maximum position. Example: 'XM1092 5 1
                    // 0.480000 5.590000 ...' gives "5.590000". Both 6 and 7 fields are accepted.
                    maxPosition = data[3]; // Max position
                }, "XM1092").AddArgument(deviceId).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
                return maxPosition;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }

            return "";
        }

        /// <summary>
        /// Gets the current position of the coupling rod.
        /// </summary>
        public async Task<string> GetActPinPosition()
        {
            return await GetActPosition(OpeningDeviceId);
        }

        /// <summary>
        /// Gets the current position of the dosing lift.
        /// </summary>
        private async Task<string> GetActDosingLiftPosition()
        {
            return await GetActPosition(DosingLiftDeviceId);
        }

        /// <summary>
        /// Raises the <see cref="E:MotorStateChanged" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void MotorDeviceCtrlStateChanged(object sender, EventArgs e)
        {
            MotorStateChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Gets the current position of certain device.
        /// </summary>
        /// <param name="deviceId">Device id</param>
        private async Task<string> GetActPosition(int deviceId)
        {
            // Every read also drives the state through Running and Ready, so listeners get events
            // even for queries.
            MotorDevicesCtrlState = MotorDevicesCtrlState.Running;
            string answerString = "";
            try
            {
                await new ListReadCommand(_sicsClient, data =>
                {

                    // The position answer must have exactly three fields, and the third is the
                    // position. Any other count throws and the method returns "".
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }
                    answerString = data[2];
                }, "XM0041").AddArgument(deviceId).ExecuteAsync(_cancellationTokenSource.Token);
                MotorDevicesCtrlState = MotorDevicesCtrlState.Ready;
                return answerString;
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                MotorDevicesCtrlState = MotorDevicesCtrlState.Error;
            }

            return "";
        }
    }
}
