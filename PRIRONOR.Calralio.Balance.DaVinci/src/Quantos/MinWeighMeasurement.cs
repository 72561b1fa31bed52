/*
 * Holds one measurement for IMinWeighMeasurement: its number, the zero-load and sample weights
 * both as samples and as display strings, deviation and cell temperature text, and an optional
 * store time.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos {
    public class MinWeighMeasurement : IMinWeighMeasurement {
        public int Measurement { get; set; }
        public string ZeroLoadString { get; set;}
        public string SampleWeightString { get; set;}
        public IWeightSample ZeroLoad { get; set; }
        public IWeightSample SampleWeight { get; set;}
        public string DeviationString { get; set;}
        public string CellTemperature { get; set; }
        public DateTime? StoreTime { get; set; }
    }
}
