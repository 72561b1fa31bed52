/*
 * Read-only data of one minimum-weigh measurement: zero-load and sample weights as samples and as
 * text, plus deviation, cell temperature and a store time that may be null.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public interface IMinWeighMeasurement
    {
        int Measurement { get; }

        string ZeroLoadString { get; }

        string SampleWeightString { get; }

        IWeightSample ZeroLoad { get; }

        IWeightSample SampleWeight { get; }

        string DeviationString { get; }

        string CellTemperature { get; }

        DateTime? StoreTime { get; }
    }
}
