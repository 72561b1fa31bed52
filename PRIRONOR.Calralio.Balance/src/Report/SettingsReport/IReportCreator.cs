/*
 * Builds a SettingsReport asynchronously from a title and optional group keys, which default to
 * null.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public interface IReportCreator
    {
        Task<SettingsReport> CreateAsync(CancellationToken cancellationToken, string title, string[] groupKeys = null);
    }
}
