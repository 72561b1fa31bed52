namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    /// <summary>
    /// Adjustment values of the polarized sensor, read from the settings: for each DAC output and
    /// ADC channel an integer offset paired with a decfloat gain.
    /// </summary>
    public class PolarizedDSensAdjustmentValues : GenericRecord
    {
        /// <summary>
        /// Aus den Settings wird der Wert für dac_adj_offset_ipol ausgelesen
        /// </summary>
        public long dac_adj_offset_ipol { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für dac_adj_gain_ipol ausgelesen
        /// </summary>
        public decfloat dac_adj_gain_ipol_v { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für dac_adj_offset_upol ausgelesen
        /// </summary>
        public long dac_adj_offset_upol { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für dac_adj_gain_upol ausgelesen
        /// </summary>
        public decfloat dac_adj_gain_upol_v { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für adc_offset_ch0 ausgelesen
        /// </summary>
        public long adc_offset_ch0 { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für adc_gain_ch0 ausgelesen
        /// </summary>
        public decfloat adc_gain_ch0 { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für adc_offset_ch1 ausgelesen
        /// </summary>
        public long adc_offset_ch1 { get; set; }

        /// <summary>
        /// Aus den Settings wird der Wert für adc_gain_ch1 ausgelesen
        /// </summary>
        public decfloat adc_gain_ch1 { get; set; }
    }
}
