/*
 * Adds no members to IStatusAndStatisticsBase; StatusAndStatistics implements it and HomeActivity
 * receives it.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    public interface IStatusAndStatistics : IStatusAndStatisticsBase
    {
    }
}
