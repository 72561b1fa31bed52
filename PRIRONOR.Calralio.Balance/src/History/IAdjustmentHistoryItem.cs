/*
 * An adjustment entry in the history, adding to IHistoryItem the mode, type and trigger, two
 * temperatures, the reference weight, the deviation and the weighing settings recorded with it.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    public interface IAdjustmentHistoryItem : IHistoryItem
    {
        AdjustmentMode Mode { get; }
        AdjustmentType Type { get; }
        AdjustmentTrigger Trigger { get; }
        double TemperatureOne { get; }
        double TemperatureTwo { get; }
        /// <summary>
        /// Text forms sit beside the numeric temperatures and deviation, so a view can show either
        /// without formatting the numbers itself.
        /// </summary>
        string TemperatureOneText { get; }
        string TemperatureTwoText { get; }
        Weight ReferenceWeight { get; }
        decimal Deviation { get; }
        string DeviationText { get; }
        WeighingMode WeighingMode { get; }
        EnvironmentMode EnvironmentMode { get; }
        ValueRelease ValueRelease { get; }
        AutoZero AutoZero { get; }
        string ServiceTechnicianName { get; }
        InclinationState InclinationState { get; }
        string AdjustmentName { get; }
    }
}
