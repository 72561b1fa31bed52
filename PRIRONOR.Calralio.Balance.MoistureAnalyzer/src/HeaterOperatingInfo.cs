/*
 * Holds the heater operating time and the date its counting began.
 */
using System;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class HeaterOperatingInfo
{
    public Duration OperatingTime { get; set; }
    public DateTime OperatingSince { get; set; }
}
