/*
 * Data contracts in this namespace share the DSM service's V1 models XML namespace, so element
 * names must match the service side for values to deserialize.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Capacities and readabilities of the weighing ranges, in one unit of measure.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="WeighingRanges", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class WeighingRanges {
        
        /// <summary>
        /// Capacity1 and D1 are non-nullable, so the first range always carries a value.
        /// Capacity2–4 and D2–4 are nullable and may each be left null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Capacity1 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? Capacity2 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? Capacity3 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? Capacity4 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal D1 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? D2 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? D3 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? D4 { get; set; }
        
        /// <summary>
        /// A plain string with no validation here. Every decimal above is read against whatever
        /// unit this names.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UnitOfMeasure { get; set; }
    }
}
