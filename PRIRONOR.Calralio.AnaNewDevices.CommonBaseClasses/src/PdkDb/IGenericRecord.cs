namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb
{
    /// <summary>
    /// A record of the PDK data base: one resource of a pdkdb file.
    /// </summary>
    public interface IGenericRecord
    {
    }
}
