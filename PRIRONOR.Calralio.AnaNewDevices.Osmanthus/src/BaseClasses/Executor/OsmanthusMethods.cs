/*
 * Executor method identifiers with explicit values 0 to 13, so their numbers stay fixed whatever
 * the member order; SpHSDNone at zero is the default.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    public enum OsmanthusMethods
    {
         SpHSDNone = 0,
         SpHSDCalmV = 1,
         SpHSDCalNTC = 2,
         SpHSDCalPt = 3,
         SpHSDCalConR = 4,
         SpHSDCalConT = 5,
         SpHSDUSPTest = 6,
         SpHSDAdjmV = 7,
         SpHSDAdjNTC = 8,
         SpHSDAdjPT = 9,
         SpHSDAdjCond = 10,
         SpHSDIntTest = 11,
         SpHSDInputsTest = 12,
         SANUVEPOTDia = 13
   }
}
