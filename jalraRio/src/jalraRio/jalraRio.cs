/*
 * Keeps one process-wide connection flag and a set of UInt32 identifiers: motors and rack position
 * numbered 0 to 5, plus separate values at 100 and from 200 to 208 for further settings.
 */
using System;
using System.IO.Ports;

namespace jalraRio
{
  static class connectionstate {
    /// <summary>
    /// A single static value that all code in the process shares; it reads false until some caller
    /// sets it.
    /// </summary>
    internal static bool connected;
  }

  static class motors {
    internal const UInt32 rack = 0;
    internal const UInt32 armA = 1;
    internal const UInt32 towerA = 2;
    internal const UInt32 armB = 3;
    internal const UInt32 towerB = 4;
    internal const UInt32 Rack_0 = 5;
    internal const UInt32 RackCenter = 100;
    internal const UInt32 RotationKF_TowerA = 200;
    internal const UInt32 KF_GasFlowFactor = 201;
    internal const UInt32 KF_GasFlowOffset = 202;
    internal const UInt32 KF_RackReturnStep = 203;
    internal const UInt32 PX_Y_WasteOffset = 204;
    internal const UInt32 PX_Z_RotatePosDMM = 205;
    internal const UInt32 PX_Z_RotateOffsetSteps = 206;
    internal const UInt32 PX_Z_VialDetectPosDMM = 207;
    internal const UInt32 PX_Z_VialDetectOffsetDMM = 208;
  }
}
