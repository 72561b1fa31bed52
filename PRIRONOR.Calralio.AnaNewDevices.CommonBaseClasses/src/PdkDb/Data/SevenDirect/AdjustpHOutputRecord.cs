/*
 * Adds a slope and an offset to the values inherited from OutputBaseRecord. Both are plain get/set
 * properties over private fields that store any value without checks.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect
{
    public partial class AdjustpHOutputRecord : OutputBaseRecord {
        
        private decfloat slopeField;
        
        private decfloat offsetField;
        
        public decfloat slope {
            get {
                return this.slopeField;
            }
            set {
                this.slopeField = value;
            }
        }
        
        public decfloat offset {
            get {
                return this.offsetField;
            }
            set {
                this.offsetField = value;
            }
        }
    }
}
