/*
 * Stores the result of one polarized DSens adjustment: the shared result fields, the DVM and
 * sensor involved, the adjustment values before and after, and four float bounds for the
 * adc_dac_adj gain and offset. Every member is a plain property and the class computes nothing.
 * Comparing old with new values, or checking them against the bounds, is left to code that reads
 * the record.
 */
using System;
using System.Xml.Serialization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsPolarizedDSensAdjustmentRecord : GenericRecord, IAquariusResult, IGenericRecord, IXmlSerializable
    {
        private string method_idField;
        private EAquariusStatus overall_statusField;
        private DateTime finished_date_timeField;
        /// <summary>
        /// dvm holds a whole LarsDvm rather than just a serial number, so its connection, model and
        /// info travel with the record. Assigning one LarsDvm instance to several records shares
        /// that instance between them.
        /// </summary>
        private LarsDvm dvmField;
        private LarsSensor sensorField;
        /// <summary>
        /// The new and old values have the same type and sit in separate fields. Nothing stops the
        /// same object from being assigned to both.
        /// </summary>
        private PolarizedDSensAdjustmentValues new_adjustment_valuesField;
        private PolarizedDSensAdjustmentValues old_adjustment_valuesField;
        /// <summary>
        /// The four bounds are unchecked floats that start at 0. A setter accepts NaN or a minimum
        /// above its maximum: for example, gain min 1.2 with gain max 0.8 is stored unchanged.
        /// </summary>
        private float adc_dac_adj_gain_minField;
        private float adc_dac_adj_gain_maxField;
        private float adc_dac_adj_offset_minField;
        private float adc_dac_adj_offset_maxField;

        public string method_id {
            get { return method_idField; }
            set { method_idField = value; }
        }

        public EAquariusStatus overall_status {
            get { return overall_statusField; }
            set { overall_statusField = value; }
        }

        public DateTime finished_date_time {
            get { return finished_date_timeField; }
            set { finished_date_timeField = value; }
        }

        public LarsDvm dvm {
            get { return dvmField; }
            set { dvmField = value; }
        }

        public LarsSensor sensor {
            get { return sensorField; }
            set { sensorField = value; }
        }

        public PolarizedDSensAdjustmentValues new_adjustment_values {
            get { return new_adjustment_valuesField; }
            set { new_adjustment_valuesField = value; }
        }

        public PolarizedDSensAdjustmentValues old_adjustment_values {
            get { return old_adjustment_valuesField; }
            set { old_adjustment_valuesField = value; }
        }

        public float adc_dac_adj_gain_min {
            get { return adc_dac_adj_gain_minField; }
            set { adc_dac_adj_gain_minField = value; }
        }

        public float adc_dac_adj_gain_max {
            get { return adc_dac_adj_gain_maxField; }
            set { adc_dac_adj_gain_maxField = value; }
        }

        public float adc_dac_adj_offset_min {
            get { return adc_dac_adj_offset_minField; }
            set { adc_dac_adj_offset_minField = value; }
        }

        public float adc_dac_adj_offset_max {
            get { return adc_dac_adj_offset_maxField; }
            set { adc_dac_adj_offset_maxField = value; }
        }
    }
}
