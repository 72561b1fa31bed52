/*
 * An activity that is handed a customer report file handler through a setter method.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions;

namespace PRIRONOR.Calralio.Activity
{
    public interface IReportActivity : IActivity
    {
        void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler);
    }
}
