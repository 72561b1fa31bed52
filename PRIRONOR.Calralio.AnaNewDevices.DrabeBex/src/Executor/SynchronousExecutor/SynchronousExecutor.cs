/*
 * Turns one configured device command into the matching call on an IDrabeBexCommunication and
 * hands back that call's result as an object. A caller builds one instance per command, passing
 * the command kind and the token source that can cancel it. Before calling Execute, the caller
 * sets whichever of the public UintValue, FloatValue or IntValue fields that command reads.
 * Execute then awaits exactly one communication call, or two for saving the gas flow adjustment,
 * and returns its result boxed as an object. Any exception from those calls is rethrown as
 * CommandFailedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor
{
    /// <summary>
    /// Each instance is fixed to a single command kind by its constructor, but Execute can be
    /// called on it any number of times. Each call re-reads the public value fields and the current
    /// state of the shared token source, so changes made between calls take effect on the next one.
    /// </summary>
    public class SynchronousExecutor
    {
      /// <summary>
      /// Receives every device call Execute makes; the constructor stores it as given without a
      /// null check, so a null here fails only when Execute runs and then surfaces as
      /// CommandFailedException.
      /// </summary>
      private readonly IDrabeBexCommunication _DrabeBexCommunication;
      /// <summary>
      /// Chooses the switch case in Execute; because it is readonly, changing the command means
      /// building a new instance.
      /// </summary>
      private readonly DrabeBexMethods _ActMethod;
      /// <summary>
      /// Read only by the Z adjustment start, the Z move to beaker and the three PX pump start
      /// cases; it stays null until a caller sets it, and that null is passed on unchanged.
      /// </summary>
      public uint? UintValue;
      /// <summary>
      /// Read only by the oven temperature, gas flow rate and gas flow adjustment cases; like
      /// UintValue it is passed on as null if never set.
      /// </summary>
      public float? FloatValue;
      /// <summary>
      /// Read only by PerformGasFlowAdjustment, together with FloatValue; as a non-nullable int it
      /// is 0 unless set, so an unset value cannot be told apart from a real 0.
      /// </summary>
      public int IntValue;
      #region Constructors
      /// <summary>
      /// Initializes a new instance of the <see cref="SynchronousExecutor"/> class.
      /// </summary>
      /// <param name="drabeBexCommunication">The drabebex communication.</param>
      /// <param name="actMethod">The act method.</param>
      /// <param name="cancellationTokenSource">The cancellation token source.</param>
      public SynchronousExecutor(IDrabeBexCommunication drabeBexCommunication, DrabeBexMethods actMethod, CancellationTokenSource cancellationTokenSource)
      {
        // The constructor only stores its three arguments; no device call happens until Execute
        // runs.
        _DrabeBexCommunication = drabeBexCommunication;
        _ActMethod = actMethod;
        // The source itself is kept rather than a token copied from it, and every call reads its
        // Token when it runs, so cancelling the source at any point affects the call in progress
        // and every later Execute on this instance.
        _cancellationTokenSource = cancellationTokenSource;
      }
      /// <summary>
      /// Declared after the constructor but assigned in it; since it is readonly, the instance can
      /// never switch to a different source.
      /// </summary>
      private readonly CancellationTokenSource _cancellationTokenSource;
      #endregion

      /// <summary>
      /// Executes the configured method.
      /// </summary>
      /// <param name="speed">The speed.</param>
      public async Task<object> Execute(uint? speed = 0)
      {
        // Each call is awaited inside this try, so faults raised after the call returns its task,
        // for example while waiting on the device, still reach the catch below. Returning the task
        // without await would let such faults reach the caller directly.
        try
        {
          // Each case awaits the communication call and returns its result as an object, so the
          // caller must know the result type of the command it configured. For two-unit hardware,
          // the A or B in the command name picks TowerA or TowerB of EDrabeBexTower.
          switch (_ActMethod)
          {
            // The plain tests down to the detection tests take only the token and return the
            // awaited result unchanged.
            case DrabeBexMethods.PowerTest:
              return await _DrabeBexCommunication.CheckPowerSupplyAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.LedAndBuzzerTest:
              return await _DrabeBexCommunication.RunStatusTestAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.UsbTest:
              return await _DrabeBexCommunication.RunUsbTestAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.ResetMechanics:
              return await _DrabeBexCommunication.ResetMechanicsAsync(_cancellationTokenSource.Token);
            // For rack manual operation the flag means counterclockwise: CCW passes true and CW
            // passes false, the same mapping RotateRackCcw and RotateRackCw use further down.
            case DrabeBexMethods.ManOpRackCCW:
              return await _DrabeBexCommunication.ManOpRackAsync(_cancellationTokenSource.Token, true);
            case DrabeBexMethods.ManOpRackCW:
              return await _DrabeBexCommunication.ManOpRackAsync(_cancellationTokenSource.Token, false);
            case DrabeBexMethods.StopRackDrive:
              return await _DrabeBexCommunication.StopRackDriveAsync(_cancellationTokenSource.Token);
            // Tower and arm tests, manual operation, moves and detection tests share one pattern,
            // with the same method called for both units and only the EDrabeBexTower value
            // changed.
            case DrabeBexMethods.RunTowerTestA:
              return await _DrabeBexCommunication.RunTowerTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.RunTowerTestB:
              return await _DrabeBexCommunication.RunTowerTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.RunArmTestA:
              return await _DrabeBexCommunication.RunArmTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.RunArmTestB:
              return await _DrabeBexCommunication.RunArmTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.RunRackTest:
              return await _DrabeBexCommunication.RunRackTestAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.ManOpTowerA:
              return await _DrabeBexCommunication.ManOpTowerAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.ManOpTowerB:
              return await _DrabeBexCommunication.ManOpTowerAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.ManOpArmA:
              return await _DrabeBexCommunication.ManOpArmAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.ManOpArmB:
              return await _DrabeBexCommunication.ManOpArmAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.MoveTowerAUp:
              // Both tower move commands ask for the TowerUp end position; only the tower value
              // differs between them.
              return await _DrabeBexCommunication.MoveTowerAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA, DrabeBexTowerEndPos.TowerUp);
            case DrabeBexMethods.MoveTowerBUp:
              return await _DrabeBexCommunication.MoveTowerAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB, DrabeBexTowerEndPos.TowerUp);
            case DrabeBexMethods.GetRackType:
              // This call and the adjustment calls below have no Async suffix but are awaited like
              // the rest.
              return await _DrabeBexCommunication.GetRackType(_cancellationTokenSource.Token);
            case DrabeBexMethods.RunRackDetectionTest:
              return await _DrabeBexCommunication.RunRackDetectionTestAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.RunBeakerDetectionTestA:
              return await _DrabeBexCommunication.RunBeakerDetectionTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.RunBeakerDetectionTestB:
              return await _DrabeBexCommunication.RunBeakerDetectionTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.RunPxVialDetectionTest:
              return await _DrabeBexCommunication.RunPxVialDetectionTestAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.RunSmartSensorDetectionTestA:
              return await _DrabeBexCommunication.RunSmartSensorDetectionTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
            case DrabeBexMethods.RunSmartSensorDetectionTestB:
              return await _DrabeBexCommunication.RunSmartSensorDetectionTestAsync(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
            case DrabeBexMethods.RunPump1Test:
              // The pump, stirrer and cover tests pass the unit as a plain number, 1 to 6 for
              // pumps and stirrers and 1 to 4 for covers, while the run and stop cases further
              // down use the EDrabeBexPump and EDrabeBexStirrer values.
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 1);
            case DrabeBexMethods.RunPump2Test:
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 2);
            case DrabeBexMethods.RunPump3Test:
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 3);
            case DrabeBexMethods.RunPump4Test:
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 4);
            case DrabeBexMethods.RunPump5Test:
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 5);
            case DrabeBexMethods.RunPump6Test:
              return await _DrabeBexCommunication.RunPumpTestAsync(_cancellationTokenSource.Token, 6);
            case DrabeBexMethods.RunStirrer1Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 1);
            case DrabeBexMethods.RunStirrer2Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 2);
            case DrabeBexMethods.RunStirrer3Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 3);
            case DrabeBexMethods.RunStirrer4Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 4);
            case DrabeBexMethods.RunStirrer5Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 5);
            case DrabeBexMethods.RunStirrer6Test:
              return await _DrabeBexCommunication.RunStirrerTestAsync(_cancellationTokenSource.Token, 6);
            case DrabeBexMethods.RunCoverUp1Test:
              return await _DrabeBexCommunication.RunCoverUpTestAsync(_cancellationTokenSource.Token, 1);
            case DrabeBexMethods.RunCoverUp2Test:
              return await _DrabeBexCommunication.RunCoverUpTestAsync(_cancellationTokenSource.Token, 2);
            case DrabeBexMethods.RunCoverUp3Test:
              return await _DrabeBexCommunication.RunCoverUpTestAsync(_cancellationTokenSource.Token, 3);
            case DrabeBexMethods.RunCoverUp4Test:
              return await _DrabeBexCommunication.RunCoverUpTestAsync(_cancellationTokenSource.Token, 4);
            // BeepAsync's own result is not returned; the case reports true once the awaited call
            // finishes without throwing, so a failed beep shows up only as CommandFailedException.
            case DrabeBexMethods.Beep:
              await _DrabeBexCommunication.BeepAsync(_cancellationTokenSource.Token);
              return true;
            case DrabeBexMethods.GetFunctionBoardCounter:
              return  await _DrabeBexCommunication.GetFunctionBoardCounterAsync(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartXyAdjustment:
              return await _DrabeBexCommunication.StartXyAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.SaveXyAdjustment:
              return await _DrabeBexCommunication.SaveXyAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartZAdjustment:
              // StartZAdjustment and ZAdjustmentMoveToBeaker take UintValue as set by the caller
              // before this Execute, for example 12 if the caller set UintValue = 12, or null if
              // it was never set.
              return await _DrabeBexCommunication.StartZAdjustment(_cancellationTokenSource.Token, UintValue);
            case DrabeBexMethods.SaveZAdjustment:
              return await _DrabeBexCommunication.SaveZAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.CheckOppositeBeakerPosition:
              return await _DrabeBexCommunication.CheckOppositeBeakerPosition(_cancellationTokenSource.Token);
            case DrabeBexMethods.CheckLastBeakerPosition:
              return await _DrabeBexCommunication.CheckLastBeakerPosition(_cancellationTokenSource.Token);
            case DrabeBexMethods.ResetXyAdjustment:
              return await _DrabeBexCommunication.ResetXyAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.ResetZAdjustment:
              return await _DrabeBexCommunication.ResetZAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.ResetRotationAdjustment:
              return await _DrabeBexCommunication.ResetRotationAdjustment(_cancellationTokenSource.Token);
            // The second flag means step in when true and step out when false, so
            // ArmAAdjustmentStepOut calls ArmAdjustmentStep with TowerA and false.
            case DrabeBexMethods.ArmAAdjustmentStepIn:
              return await _DrabeBexCommunication.ArmAdjustmentStep(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA, true);
            case DrabeBexMethods.ArmBAdjustmentStepIn:
              return await _DrabeBexCommunication.ArmAdjustmentStep(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB, true);
            case DrabeBexMethods.ArmAAdjustmentStepOut:
              return await _DrabeBexCommunication.ArmAdjustmentStep(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA, false);
            case DrabeBexMethods.ArmBAdjustmentStepOut:
              return await _DrabeBexCommunication.ArmAdjustmentStep(_cancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB, false);
            // Rack adjustment steps follow the same direction rule as manual rack operation:
            // clockwise passes false and counterclockwise passes true.
            case DrabeBexMethods.RotateRackCw:
              return await _DrabeBexCommunication.RackAdjustmentStep(_cancellationTokenSource.Token, false);
            case DrabeBexMethods.RotateRackCcw:
              return await _DrabeBexCommunication.RackAdjustmentStep(_cancellationTokenSource.Token, true);
            // For both rotation and PX rotation steps, true means step up and false means step
            // down.
            case DrabeBexMethods.RotationAdjustmentStepUp:
              return await _DrabeBexCommunication.RotationAdjustmentStep(_cancellationTokenSource.Token, true);
            case DrabeBexMethods.RotationAdjustmentStepDown:
              return await _DrabeBexCommunication.RotationAdjustmentStep(_cancellationTokenSource.Token, false);
            case DrabeBexMethods.PxRotationAdjustmentStepUp:
              return await _DrabeBexCommunication.PxRotationAdjustmentStep(_cancellationTokenSource.Token, true);
            case DrabeBexMethods.PxRotationAdjustmentStepDown:
              return await _DrabeBexCommunication.PxRotationAdjustmentStep(_cancellationTokenSource.Token, false);
            case DrabeBexMethods.StartRotationAdjustment:
              return await _DrabeBexCommunication.StartRotationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartPxRotationAdjustment:
              return await _DrabeBexCommunication.StartPxRotationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.SaveRotationAdjustment:
              return await _DrabeBexCommunication.SaveRotationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.SavePxRotationAdjustment:
              return await _DrabeBexCommunication.SavePxRotationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.CheckRotationAdjustment:
              return await _DrabeBexCommunication.CheckRotationAdjustment(_cancellationTokenSource.Token);
            // The Kf start and stop pairs each call a separate method with the token only; nothing
            // here records whether a unit was started, so a stop can be sent without a prior
            // start.
            case DrabeBexMethods.StartKfAirPump:
              return await _DrabeBexCommunication.StartKfAirPump(_cancellationTokenSource.Token);
            case DrabeBexMethods.StopKfAirPump:
              return await _DrabeBexCommunication.StopKfAirPump(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartKfOvenFan:
              return await _DrabeBexCommunication.StartKfOvenFan(_cancellationTokenSource.Token);
            case DrabeBexMethods.StopKfOvenFan:
              return await _DrabeBexCommunication.StopKfOvenFan(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartKfHeatingTube:
              return await _DrabeBexCommunication.StartKfHeatingTube(_cancellationTokenSource.Token);
            case DrabeBexMethods.StopKfHeatingTube:
              return await _DrabeBexCommunication.StopKfHeatingTube(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartKfStopValve:
              return await _DrabeBexCommunication.StartKfStopValve(_cancellationTokenSource.Token);
            case DrabeBexMethods.StopKfStopValve:
              return await _DrabeBexCommunication.StopKfStopValve(_cancellationTokenSource.Token);
            // The speed argument of Execute is used only by the pump and stirrer run cases.
            // Direction is passed as a number: 0 for the Cw commands and 1 for the Ccw ones. For
            // example, Execute(300) on RunPump2Ccw calls StartPumpWithDirection with Pump2, speed
            // 300 and direction 1.
            case DrabeBexMethods.RunPump1Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump1, speed, 0);
            case DrabeBexMethods.RunPump2Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump2, speed, 0);
            case DrabeBexMethods.RunPump3Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump3, speed, 0);
            case DrabeBexMethods.RunPump4Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump4, speed, 0);
            case DrabeBexMethods.RunPump5Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump5, speed, 0);
            case DrabeBexMethods.RunPump6Cw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump6, speed, 0);
            // Calling Execute() with no argument sends speed 0, while Execute(null) sends null;
            // the method passes either one on without checking.
            case DrabeBexMethods.RunPump1Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump1, speed, 1);
            case DrabeBexMethods.RunPump2Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump2, speed, 1);
            case DrabeBexMethods.RunPump3Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump3, speed, 1);
            case DrabeBexMethods.RunPump4Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump4, speed, 1);
            case DrabeBexMethods.RunPump5Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump5, speed, 1);
            case DrabeBexMethods.RunPump6Ccw:
              return await _DrabeBexCommunication.StartPumpWithDirection(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump6, speed, 1);
            // Stopping takes only the pump value, with no speed or direction.
            case DrabeBexMethods.StopPump1:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump1);
            case DrabeBexMethods.StopPump2:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump2);
            case DrabeBexMethods.StopPump3:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump3);
            case DrabeBexMethods.StopPump4:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump4);
            case DrabeBexMethods.StopPump5:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump5);
            case DrabeBexMethods.StopPump6:
              return await _DrabeBexCommunication.StopPump(_cancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump6);
            // Stirrers take a speed but no direction, using the same speed argument as the pumps.
            case DrabeBexMethods.RunStirrer1:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1, speed);
            case DrabeBexMethods.RunStirrer2:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2, speed);
            case DrabeBexMethods.RunStirrer3:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3, speed);
            case DrabeBexMethods.RunStirrer4:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4, speed);
            case DrabeBexMethods.RunStirrer5:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5, speed);
            case DrabeBexMethods.RunStirrer6:
              return await _DrabeBexCommunication.StartStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6, speed);
            // Stopping a stirrer ignores speed just as stopping a pump does.
            case DrabeBexMethods.StopStirrer1:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1);
            case DrabeBexMethods.StopStirrer2:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2);
            case DrabeBexMethods.StopStirrer3:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3);
            case DrabeBexMethods.StopStirrer4:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4);
            case DrabeBexMethods.StopStirrer5:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5);
            case DrabeBexMethods.StopStirrer6:
              return await _DrabeBexCommunication.StopStirrerAsync(_cancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6);
            // The outer, inner and PX barcode commands map to the Barcode1, Barcode2 and BarcodePX
            // reader values.
            case DrabeBexMethods.RunBarcodeOuterTest:
              return await _DrabeBexCommunication.RunBarcodeReaderTestAsync(_cancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1);
            case DrabeBexMethods.RunBarcodeInnerTest:
              return await _DrabeBexCommunication.RunBarcodeReaderTestAsync(_cancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode2);
            case DrabeBexMethods.RunBarcodePxTest:
              return await _DrabeBexCommunication.RunBarcodeReaderTestAsync(_cancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_BarcodePX);
            // Smart sample commands use the RFID reader test, with outer mapped to Rfid1 and inner
            // to Rfid2.
            case DrabeBexMethods.RunSmartSampleOuterTest:
              return await _DrabeBexCommunication.RunRfIdReaderTestAsync(_cancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1);
            case DrabeBexMethods.RunSmartSampleInnerTest:
              return await _DrabeBexCommunication.RunRfIdReaderTestAsync(_cancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid2);
            case DrabeBexMethods.ZAdjustmentMoveToBeaker:
              return await _DrabeBexCommunication.ZAdjustmentMoveToBeaker(_cancellationTokenSource.Token, UintValue);
            // The oven temperature test and the gas flow rate test both pass FloatValue, so a
            // caller reusing one instance for both must set it again before each Execute.
            case DrabeBexMethods.RunOvenTemperatureTest:
              return await _DrabeBexCommunication.SetTargetTemperatureAndSlope(_cancellationTokenSource.Token, FloatValue);
            case DrabeBexMethods.RunGasFlowTest:
              return await _DrabeBexCommunication.SetGasFlowRate(_cancellationTokenSource.Token, FloatValue);
            case DrabeBexMethods.StopOven:
              return await _DrabeBexCommunication.StopOven(_cancellationTokenSource.Token);
            case DrabeBexMethods.StopGasFlow:
              return await _DrabeBexCommunication.StopGasFlow(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartGasFlowAdjustment:
              return await _DrabeBexCommunication.StartGasFlowAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartGasFlowAdjustmentPartTwo:
              return await _DrabeBexCommunication.StartGasFlowAdjustmentPartTwo(_cancellationTokenSource.Token);
            case DrabeBexMethods.PerformGasFlowAdjustment:
              // Passes IntValue first and FloatValue second. With IntValue 2 and FloatValue 1.5,
              // the call receives 2 and 1.5. Both are read when the case runs, not when the
              // instance was built.
              return await _DrabeBexCommunication.PerformGasFlowAdjustment(_cancellationTokenSource.Token, IntValue, FloatValue);
            case DrabeBexMethods.SaveGasFlowAdjustment:
              // The gas flow is stopped before saving, and the two awaits run in order. If the
              // stop throws, the save is never sent and the catch turns the failure into
              // CommandFailedException; only the save's result is returned.
              await _DrabeBexCommunication.StopGasFlow(_cancellationTokenSource.Token);
              return await _DrabeBexCommunication.SaveGasFlowAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartFillPump:
              // The PX pump calls take the pump first, UintValue next and the token last, an order
              // that differs from the token-first calls elsewhere in this switch.
              return await _DrabeBexCommunication.StartPxPump(EDrabeBexPXPump.eDrabeBexPXFillPump, UintValue, _cancellationTokenSource.Token);
            case DrabeBexMethods.StartRinsePump:
              return await _DrabeBexCommunication.StartPxPump(EDrabeBexPXPump.eDrabeBexPXRinsePump, UintValue, _cancellationTokenSource.Token);
            case DrabeBexMethods.StartDryPump:
              return await _DrabeBexCommunication.StartPxPump(EDrabeBexPXPump.eDrabeBexPXDryPump, UintValue, _cancellationTokenSource.Token);
            // Each PX stop call names the same pump value as its start call.
            case DrabeBexMethods.StopFillPump:
              return await _DrabeBexCommunication.StopPxPump(EDrabeBexPXPump.eDrabeBexPXFillPump, _cancellationTokenSource.Token);
            case DrabeBexMethods.StopRinsePump:
              return await _DrabeBexCommunication.StopPxPump(EDrabeBexPXPump.eDrabeBexPXRinsePump, _cancellationTokenSource.Token);
            case DrabeBexMethods.StopDryPump:
              return await _DrabeBexCommunication.StopPxPump(EDrabeBexPXPump.eDrabeBexPXDryPump, _cancellationTokenSource.Token);
            case DrabeBexMethods.StartStandardPxTest:
              return await _DrabeBexCommunication.StartPxStandardTest(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartExtendedPxTest:
              return await _DrabeBexCommunication.StartPxExtendedTest(_cancellationTokenSource.Token);
            // Both stop commands fall through to one StopPxTest call, so stopping the standard and
            // the extended PX test sends the same request.
            case DrabeBexMethods.StopStandardPxTest:
            case DrabeBexMethods.StopExtendedPxTest:
              return await _DrabeBexCommunication.StopPxTest(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartPxSafetyCoverTest:
              return await _DrabeBexCommunication.StartPxSafetyCoverTest(_cancellationTokenSource.Token);
            case DrabeBexMethods.StartPxRinsingStationAdjustment:
              return await _DrabeBexCommunication.StartPxRinsingStationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.SavePxRinsingStationAdjustment:
              return await _DrabeBexCommunication.SavePxRinsingStationAdjustment(_cancellationTokenSource.Token);
            case DrabeBexMethods.ResetPxRinsingStationAdjustment:
              return await _DrabeBexCommunication.ResetPxRinsingStationAdjustment(_cancellationTokenSource.Token);
            // For the rinsing station arm, true means step in and false means step out, as for the
            // tower arms.
            case DrabeBexMethods.PxRinsingStationArmAdjustmentStepIn:
              return await _DrabeBexCommunication.PxRinsingStationArmAdjustmentStep(_cancellationTokenSource.Token, true);
            case DrabeBexMethods.PxRinsingStationArmAdjustmentStepOut:
              return await _DrabeBexCommunication.PxRinsingStationArmAdjustmentStep(_cancellationTokenSource.Token, false);
            // A command kind with no case here makes no device call and returns null, so callers
            // must treat null as not handled rather than as a device result.
            default:
              return null;
          }
        }
        catch (Exception)
        {
          // Every exception caught here, cancellation of the token source included, reaches
          // callers as CommandFailedException. No part of the caught exception is handed to its
          // constructor, so the cause cannot be read from the thrown exception.
          throw new CommandFailedException();
        }
      }
    }
}
