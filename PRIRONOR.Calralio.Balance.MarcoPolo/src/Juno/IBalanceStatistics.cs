/*
 * Extends the shared balance statistics interface with two asynchronous queries for this balance
 * family and defines two enums used alongside it. StatisticsName gives fixed numeric codes to four
 * statistics. LogicalDevice lists interface devices with localized display names taken from
 * resource texts.
 */
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
    public interface IBalanceStatistics : Calralio.Balance.IBalanceStatistics
    {
        /// <summary>
        /// The total is returned as a string, not as a number.
        /// </summary>
        Task<string> GetTotalNumberOfLftKeyPressesAsync(CancellationToken cancellationToken);

        Task<IEnumerable<JunoCounter>> GetCountersAsync(CancellationToken cancellationToken);
    }

    public enum StatisticsName
    {
        /// <summary>
        /// The explicit codes skip 23, so the values must stay explicit rather than follow default
        /// numbering.
        /// </summary>
        TotalLoadWeighedSinceLastService = 22,
        UnitsUsed = 24,
        ConfigurationAndUsageOfInterfaces = 25,
        TotalNumberOfActiveUsers = 26
    }

    public enum LogicalDevice
    {
        /// <summary>
        /// None uses -1 and the shared Balance text resource, while every other member takes its
        /// name from MarcoPoloText.
        /// </summary>
        [Display(ResourceType = typeof(Calralio.Balance.Properties.Text), Name = "None")]
        None = -1,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "LogicalDeviceHost")]
        Host = 0,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "LogicalDevicePrinter")]
        Printer = 1,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "LogicalDevice2ndDisplay")]
        SecondaryDisplay = 2,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "LogicalDeviceHostPCDirect")]
        PcDirect = 3,
        [Display(ResourceType = typeof(MarcoPoloText), Name = "LogicalDeviceReader")]
        Reader = 4
    }
}
