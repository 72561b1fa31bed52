namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb
{
    /// <summary>
    /// A PDK data base file as the tool and the instrument exchange it: the records (resources)
    /// of a method's input or result, written and read by PdkDbUtility.
    /// </summary>
    public class pdkdb
    {
        public string appversion { get; set; }

        public object[] resources { get; set; }
    }
}
