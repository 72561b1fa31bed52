/*
 * Reports a pass for a chapter whose base result is not applicable when any mandatory item other
 * than the certificate item has passed.
 */
using System.Linq;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    public class CertificateChapter : Chapter
    {
        public override ExecutorResult Result
        {
            get
            {
                var result = base.Result;
                // Example: base result Na and one mandatory sensitivity item at Pass gives Pass;
                // only the certificate item passing keeps Na.
                if (result == ExecutorResult.Na && Items.Count(item => item.IsMandatory && item.GetType() != typeof(CertificateWorkflowItem) && item.Result == ExecutorResult.Pass) > 0)
                    return ExecutorResult.Pass;
                return result;
            }
        }
    }
}
