/*
 * Provides a home activity that only forwards its four dependencies to the shared Ana home
 * activity base class.
 */
namespace PRIRONOR.Calralio.Ana.DeReExcellence.Home
{
   using PRIRONOR.Calralio.DSM;
   using PRIRONOR.Calralio.Record;

   public class HomeActivity : Ana.Home.HomeActivity
   {
      public HomeActivity(
          ICore core,
          IAnaUsbDevice device,
          IDsmSession dsmSession,
          IRecordService recordService)
         : base(core, device, dsmSession, recordService)
      {
      }
   }
}
