/*
 * Holds one status each for the red, green and blue channels of a status light test. The three are
 * separate fields behind pass-through properties, and no overall status is kept or derived from
 * them.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsStatuslightTestRecord : GenericRecord {
        
        private EAquariusStatus redField;
        
        private EAquariusStatus greenField;
        
        private EAquariusStatus blueField;

    /// <summary>
    /// Setting one colour leaves the other two unchanged.
    /// </summary>
    public EAquariusStatus red {
        get {
            return this.redField;
        }
        set {
            this.redField = value;
        }
    }

    public EAquariusStatus green {
        get {
            return this.greenField;
        }
        set {
            this.greenField = value;
        }
    }

    public EAquariusStatus blue {
        get {
            return this.blueField;
        }
        set {
            this.blueField = value;
        }
    }
}
}
