/*
 * Runs a firmware update over a serial port as a state machine: each ProceedAsync call moves State
 * one step. The steps are reading the instrument's identification over the existing connection,
 * releasing that connection, reopening the chosen port in boot-monitor mode, and flashing.
 * UpdateAsync loads two S-record images and checks the main one against Identification. It then
 * negotiates a baud rate, erases and programs the main image, and rebuilds the link twice with
 * other settings to program the sub image on a routed device. ComPortInterface and
 * InternalSicsProcessor are shared by all these steps and are replaced at every reconnection.
 * Progress from the active MemoryProgrammingCommand is republished as ProgressPercent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.FirmwareUpdater;
using PRIRONOR.Calralio.Sics.Properties;

// ReSharper disable once CheckNamespace
namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareUpdate
{
	public class FirmwareUpdater : ObservableObject, IFirmwareUpdater
	{
		/// <summary>
		/// Device number sent by RouteAndUnlockDevice before the sub image is programmed.
		/// </summary>
		private const int _device = 4;
		protected static readonly ILogger Logger = new Logger();
		protected readonly ICore Core;
		protected readonly ISicsClient SicsClient;
		protected MemoryProgrammingCommand ProgrammingCommand;
		/// <summary>
		/// A hard cast, so reading this throws InvalidCastException when Core.Connection is not a
		/// SicsConnection; ProceedAsync uses 'as' instead and tolerates other connection types.
		/// </summary>
		protected SicsProcessor SicsProcessor => ((SicsConnection)Core.Connection).SicsProcessor;
		/// <summary>
		/// Defaults to the last port name the system reports, or null when there are none;
		/// AvailableInterfaceNames holds the same names reversed, so this default is listed first.
		/// </summary>
		private string _interfaceName = SerialPort.GetPortNames().LastOrDefault();
		public IEnumerable<string> AvailableInterfaceNames { get; } = Enumerable.Reverse(SerialPort.GetPortNames());
		
		public FirmwareUpdater(ISicsClient sicsClient, ICore core)
		{
			SicsClient = sicsClient;
			Core = core;
		}

		private FirmwareUpdaterState _state;

		public FirmwareUpdaterState State
		{
			get { return _state; }
			set
			{
				// Equal values are ignored, so PropertyChanged fires only on real transitions.
				if (value == _state) return;
				_state = value;
				RaisePropertyChanged();
			}
		}

		private string _identification;

		public string Identification
		{
			get { return _identification; }
			set
			{
				if (value == _identification) return;
				_identification = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Unlike State and Identification, setting this raises no change notification.
		/// </summary>
		public string InterfaceName
		{
			get {  return _interfaceName; }
			set { _interfaceName = value; }
		}

		/// <summary>
		/// Set only after EnterUpdateModeAsync returns without throwing, and cleared at Beginning;
		/// it decides whether Idle leads to entering update mode or straight to UpdateAsync.
		/// </summary>
		protected bool UpdateModeEntered;

		/// <summary>
		/// Performs one transition per call, so the caller invokes it repeatedly. With a connected
		/// instrument: Beginning goes to Idle; Idle goes to PreparingToEnterUpdateMode and
		/// disconnects Core; the next call enters boot mode, then flashes if Firmware is set or
		/// otherwise returns to Idle, where the following call flashes. Intermediate and final
		/// states throw InvalidOperationException.
		/// </summary>
		public virtual async Task ProceedAsync(CancellationToken cancellationToken)
		{
			switch (State)
			{
				case FirmwareUpdaterState.Beginning:
					UpdateModeEntered = false;
					if (Core.CoreState == CoreState.Connected)
					{
						try
						{
							// On failure the field is cleared without notification and the
							// exception propagates, leaving State at Beginning so the step can be
							// retried.
							Identification = await new SingleStringReadCommand(SicsClient, "XM0007").ExecuteAsync(cancellationToken, true);
						}
						catch (Exception ex)
						{
							_identification = "";
							Logger.Debug("XM0007 failed ", ex);
							throw;
						}
						// Takes the port name from the live connection, so boot mode later reopens
						// that same port.
						var sicsConnection = Core.Connection as SicsConnection;
						if (sicsConnection != null)
						{
							// ReSharper disable once PossibleNullReferenceException, known bug in resharper v11.2
							InterfaceName = sicsConnection.SicsProcessor.SerialInterface.Name;
						}
						State = FirmwareUpdaterState.Idle;
					}
					else
					{
						// With no connection the user picks the port; the next call continues with
						// whatever InterfaceName holds then.
						State = FirmwareUpdaterState.SelectInterface;
					}
					break;
				case FirmwareUpdaterState.Idle:
					if (!UpdateModeEntered)
					{
						State = FirmwareUpdaterState.PreparingToEnterUpdateMode;
						if (Core.CoreState == CoreState.Connected)
						{
							// Releases the serial port, which EnterUpdateModeAsync reopens by name
							// on the next call.
							await Core.DisconnectAsync(cancellationToken);
						}
					}
					else
					{
						await UpdateAsync(cancellationToken);
					}
					break;
				case FirmwareUpdaterState.SelectInterface:
					State = FirmwareUpdaterState.PreparingToEnterUpdateMode;
					break;
				case FirmwareUpdaterState.PreparingToEnterUpdateMode:
					await EnterUpdateModeAsync(cancellationToken);
					UpdateModeEntered = true;
					if (Firmware != null)
					{
						await UpdateAsync(cancellationToken);
					}
					else
					{
						State = FirmwareUpdaterState.Idle;
					}
					
					break;
				case FirmwareUpdaterState.EnteringUpdateMode:
				case FirmwareUpdaterState.InUpdateMode:
				case FirmwareUpdaterState.Updating:
				case FirmwareUpdaterState.UpdateCompleted:
				case FirmwareUpdaterState.UpdateFailed:
					throw new InvalidOperationException();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public virtual Task Reset(CancellationToken cancellationToken)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<IChecklistItem> Checklist => null;
		public string ChecklistTitle => null;

		protected SicsProcessor InternalSicsProcessor;
		protected ComPortInterface ComPortInterface;

		/// <summary>
		/// Disposes any previous port and processor, then reopens InterfaceName at 9600 baud, 8
		/// data bits, no parity and no handshake. It runs the bell synchronisation, connects a
		/// SicsProcessor in BootMonitor mode and replaces Identification with the reported hardware
		/// id. Any failure sets UpdateFailed and rethrows, after which ProceedAsync rejects further
		/// calls.
		/// </summary>
		public virtual async Task EnterUpdateModeAsync(CancellationToken cancellationToken)
		{
			try
			{
				State = FirmwareUpdaterState.EnteringUpdateMode;

				if (ComPortInterface != null)
				{
					await ComPortInterface.Close();
					await Task.Delay(200, cancellationToken);
				}
				ComPortInterface?.Dispose();
				InternalSicsProcessor?.Dispose();

				await Task.Delay(200, cancellationToken);
				ComPortInterface = new ComPortInterface(InterfaceName, Handshake.None)
				{
					Baudrate = 9600,
					DataBits = 8,
					Parity = Parity.None
				};
				Logger.Debug("Opening COM port");
				await ComPortInterface.Open();
				await Task.Delay(500, cancellationToken);

				Logger.Debug("Starting bell synchronize");
				await ComPortInterface.BellSynchronizeAsync(cancellationToken);
				await Task.Delay(200, cancellationToken);

				Logger.Debug("Connecting");
				InternalSicsProcessor = new SicsProcessor(ComPortInterface,
					SicsProcessor.Mode.BootMonitor);
				await InternalSicsProcessor.Connect(cancellationToken);

				Logger.Debug("Reconnected in boot monitor mode");

				var command = new HardwareIdentificationCommand(InternalSicsProcessor);
				await command.ExecuteAsync(cancellationToken, false, false);
				// This boot-mode hardware id is what UpdateAsync compares with the image's
				// HardwareId.
				Identification = command.HardwareId;
			}
			catch (Exception e)
			{
				Logger.Debug("Update failed", e);
				State = FirmwareUpdaterState.UpdateFailed;
				throw;
			}
		}

		/// <summary>
		/// Maps State to user text: Beginning and InUpdateMode give an empty string, and an
		/// unlisted value throws.
		/// </summary>
		public virtual string Instruction
		{
			get
			{
				switch (State)
				{
					case FirmwareUpdaterState.Idle:
						return Text.SelectFirmware;
					case FirmwareUpdaterState.SelectInterface:
						return Text.SelectInterface;
					case FirmwareUpdaterState.PreparingToEnterUpdateMode:
						return Text.PrepareUpdateMode;
					case FirmwareUpdaterState.EnteringUpdateMode:
						return Text.EnteringUpdateMode;
					case FirmwareUpdaterState.Updating:
						return Text.Updating;
					case FirmwareUpdaterState.UpdateCompleted:
						return Text.UpdateCompleted;
					case FirmwareUpdaterState.UpdateFailed:
						return Text.UpdateFailed;
					case FirmwareUpdaterState.Beginning:
					case FirmwareUpdaterState.InUpdateMode:
						return "";
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		private IFirmware FirmWare;

		public IFirmware Firmware
		{
			get { return FirmWare; }
			set
			{
				FirmWare = value; RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Needs the port and processor left by EnterUpdateModeAsync and a non-null Firmware. Both
		/// images are loaded and checked before anything is erased, so an incompatible package
		/// fails without touching the device.
		/// </summary>
		public virtual async Task UpdateAsync(CancellationToken cancellationToken)
		{
			try
			{
				State = FirmwareUpdaterState.Updating;

				var sRecordFile = SRecordFileLoader.Load(Firmware.File);
				var sRecordSubFileFile1 = SRecordFileLoader.Load(Firmware.SubFile1);
				// An image with an empty HardwareId skips the check; otherwise it must equal
				// Identification exactly.
				if (!string.IsNullOrEmpty(sRecordFile.HardwareId) && sRecordFile.HardwareId != Identification)
				{
					throw new InvalidOperationException("The software package is not compatible with this instrument");
				}
				
				await Task.Delay(2000, cancellationToken);
				await Flush(cancellationToken);
				// Erase and programming of the main image then run at whatever rate was
				// negotiated.
				await BaudRateTestAndConnect(cancellationToken);
				await new MemoryEraseCommand(InternalSicsProcessor).ExecuteAsync(cancellationToken, false, false);

				ProgrammingCommand = new MemoryProgrammingCommand(InternalSicsProcessor, sRecordFile, ProgressChangedAction);
				await ProgrammingCommand.ExecuteAsync(cancellationToken, false, false);

				// After the restart the boot-mode processor is dropped and the port reopened at
				// 19200 baud, 7 data bits, even parity and RTS handshake in Normal mode.
				await SoftwareRestart(cancellationToken);
				ComPortInterface?.Close();
				await Task.Delay(5000, cancellationToken);
				InternalSicsProcessor?.Dispose();
				ComPortInterface = new ComPortInterface(InterfaceName, Handshake.RequestToSend)
				{
					Baudrate = 19200,
					DataBits = 7,
					Parity = Parity.Even
				};
				InternalSicsProcessor = new SicsProcessor(ComPortInterface, SicsProcessor.Mode.Normal);
				await InternalSicsProcessor.Connect(cancellationToken);
				if (!ComPortInterface.IsOpen) await ComPortInterface.Open();
				await Task.Delay(1000, cancellationToken);

				await Flush(cancellationToken);
				// Sends COM with 2, 10, 3 and 1 at these settings; afterwards the link is rebuilt
				// at 115200 baud with XOn/XOff handshake.
				await new StatusCommand(InternalSicsProcessor, "COM")
					.AddArgument(2)
					.AddArgument(10)
					.AddArgument(3)
					.AddArgument(1)
					.ExecuteAsync(cancellationToken, false, false);
				ComPortInterface?.Close();
				InternalSicsProcessor?.Dispose();

				ComPortInterface = new ComPortInterface(InterfaceName, Handshake.XOnXOff)
				{
					Baudrate = 115200
				};
				await Task.Delay(500, cancellationToken);
				InternalSicsProcessor = new SicsProcessor(ComPortInterface, SicsProcessor.Mode.Normal);
				await InternalSicsProcessor.Connect(cancellationToken);

				await Task.Delay(1000, cancellationToken);
				if (!ComPortInterface.IsOpen) await ComPortInterface.Open();

				await Flush(cancellationToken);
				// The second erase and programming run only after the ROUTE and XP3100 commands,
				// so they address the routed device with the sub image.
				await RouteAndUnlockDevice(_device, cancellationToken);
				await Task.Delay(1000, cancellationToken);
				await StartBootMonitor(cancellationToken);
				await Task.Delay(1000, cancellationToken);
				await new MemoryEraseCommand(InternalSicsProcessor).ExecuteAsync(cancellationToken, false, false);

				ProgrammingCommand = new MemoryProgrammingCommand(InternalSicsProcessor, sRecordSubFileFile1, ProgressChangedAction);
				await ProgrammingCommand.ExecuteAsync(cancellationToken, false, false);

				await SoftwareRestart(cancellationToken);
				// Routing is undone between two restarts; every helper here catches all
				// exceptions, so none of these three calls can fail the update.
				await RouteBack(cancellationToken);
				await SoftwareRestart(cancellationToken);

				InternalSicsProcessor?.Dispose();
				ComPortInterface?.Dispose();

				State = FirmwareUpdaterState.UpdateCompleted;
			}
			catch (Exception )
			{
				// Any failure, including cancellation, leaves State at UpdateFailed and rethrows.
				State = FirmwareUpdaterState.UpdateFailed;
				throw;
			}
			finally
			{
				// With the command cleared, any later progress callback reports 0.
				ProgrammingCommand = null;
				if (InternalSicsProcessor != null) await InternalSicsProcessor.Disconnect(cancellationToken, true);
			}
		}

		/// <summary>
		/// Callback handed to each MemoryProgrammingCommand; it notifies only on a change, e.g. 41
		/// followed by 41 stays silent, while 41 followed by 42 raises ProgressPercent.
		/// </summary>
		private void ProgressChangedAction()
		{
			var newProgress = ProgrammingCommand?.ProgressPercent ?? 0;
			if (newProgress != ProgressPercent)
			{
				ProgressPercent = newProgress;
				RaisePropertyChanged("ProgressPercent");
			}
		}

		public int ProgressPercent { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only managed members are released; a call with disposing false does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				InternalSicsProcessor?.Dispose();
				ComPortInterface?.Dispose();
			}
		}

		/// <summary>
		/// Nothing to undo on cancellation; returns an already completed task.
		/// </summary>
		public virtual Task Canceled(CancellationToken cancellationToken)
		{
			return Task.FromResult(0);
		}

		/// <summary>
		/// Tries 115200, 57600, 38400, 19200 and 14400 in that order and keeps the first rate whose
		/// XP3104 command completes; only then is the local port switched to it, followed by a 1 s
		/// pause. If every rate fails, the port stays at its current speed and no error is raised.
		/// </summary>
		protected virtual async Task BaudRateTestAndConnect(CancellationToken cancellationToken)
		{
			var baudRates = new[] { 14400, 19200, 38400, 57600, 115200 };
			var baudRate = 0;
			foreach (var rate in Enumerable.Reverse(baudRates))
			{
				try
				{
					await new StatusCommand(InternalSicsProcessor, "XP3104")
						.AddArgument(rate)
						.ExecuteAsync(cancellationToken, true, false);
					baudRate = rate;
					Logger.Info($"Negotiated baud rate {baudRate}");
					break;
				}
				catch (Exception)
				{
				}
			}
			if (baudRate > 0)
			{
				ComPortInterface.Baudrate = baudRate;
				await Task.Delay(1000, cancellationToken);
			}
		}

		/// <summary>
		/// Sends an empty command and swallows every error, timeout or cancellation, so calling it
		/// never stops the update.
		/// </summary>
		protected async Task Flush(CancellationToken cancellationToken)
		{
			try
			{
				await new StatusCommand(InternalSicsProcessor, "", "ES")
					.ExecuteAsync(cancellationToken, true, false);
			}
			catch (Exception)
			{
			}
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		private async Task RouteAndUnlockDevice(int device, CancellationToken cancellationToken)
		{
			try
			{
				var cmd = new StatusCommand(InternalSicsProcessor, "ROUTE")
				{
					TimeoutMs = 10000,
				};
				await cmd.AddArgument(device).ExecuteAsync(cancellationToken, false, false);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
                // Device might not be ready for command yet, the next command will work anyway...
			}
			try
			{
				var cmd = new StatusCommand(InternalSicsProcessor, "XP0000")
				{
					TimeoutMs = 10000,
				};
				await cmd.AddArgument(4712).ExecuteAsync(cancellationToken, false, false);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Every failure is swallowed, so callers carry on whatever the device answers.
		/// </summary>
		private async Task SoftwareRestart(CancellationToken cancellationToken)
		{
			try
			{
				var cmd = new StatusCommand(InternalSicsProcessor, "XP0400", "I4")
				{
					TimeoutMs = 10000,
				};
				await cmd.ExecuteAsync(cancellationToken, true, false); // We expect a low data error, it's normal.
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
                // Device might not be ready for command yet, the next command will work anyway...
			}
		}

		/// <summary>
		/// Failures are swallowed, so UpdateAsync goes on to the erase even if this command gets no
		/// valid reply.
		/// </summary>
		private async Task StartBootMonitor(CancellationToken cancellationToken)
		{
			try
			{
				var cmd = new StatusCommand(InternalSicsProcessor, "XP3100")
				{
					TimeoutMs = 10000,
				};
				await cmd.ExecuteAsync(cancellationToken, true, false);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
                // Device might not be ready for command yet, the next command will work anyway...
			}
		}

		/// <summary>
		/// Passes " -1" unquoted through AddArgumentNoQuotes, whereas RouteAndUnlockDevice passes
		/// the device number as an ordinary argument.
		/// </summary>
		private async Task RouteBack(CancellationToken cancellationToken)
		{
			try
			{
				var cmd = new StatusCommand(InternalSicsProcessor, "ROUTE")
				{
					TimeoutMs = 10000,
				};
				await cmd.AddArgumentNoQuotes(" -1").ExecuteAsync(cancellationToken, true, false);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
                // Device might not be ready for command yet, the next command will work anyway...
			}
		}

	}
}
