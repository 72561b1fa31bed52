/*
 * Contract for anything that can be canceled asynchronously through a single awaited call.
 */
using System.Threading.Tasks;

namespace PRIRONOR.Calralio
{
    public interface ICancelable
    {
        Task CancelAsync();
    }
}
