using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Cellula
{
    /// <summary>
    /// The result record a Cellula method writes: the method, its overall status and when it
    /// finished.
    /// </summary>
    [Serializable]
    public class CellulaResultRecord : GenericRecord, ICellulaResult
    {
        public string method_id { get; set; }

        public ECellulaStatus overall_status { get; set; }

        public DateTime finished_date_time { get; set; }
    }
}
