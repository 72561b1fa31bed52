/*
 * Marks objects that start up through one asynchronous InitializeAsync call.
 */
using System.Threading.Tasks;

namespace PRIRONOR.Calralio
{
    public interface IInitializable
    {
        Task InitializeAsync();
    }
}
