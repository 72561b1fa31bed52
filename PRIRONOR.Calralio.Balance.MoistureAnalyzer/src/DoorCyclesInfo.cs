/*
 * Holds the door cycle total and the date its counting began.
 */
using System;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class DoorCyclesInfo
{
    public int Total { get; set; }
    public DateTime OperatingSince { get; set; }
}
