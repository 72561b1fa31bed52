using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Gets the balance statistics
    /// </summary>
    public interface IBalanceStatistics
    {
        /// <summary>
        /// Gets the total load weighed (since first balance production)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value</returns>
        Task<string> GetTotalLoadWeighedAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the total load weighed counter
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetTotalLoadWeighedAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total load weighed (since first balance production)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value</returns>
        Task<string> GetTotalNumberOfWeighingsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the total number of weighings counter
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetTotalNumberOfWeighingsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total operating hours (balance power supply)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value in hours</returns>
        Task<OperatingHours> GetOperatingHoursAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the operating hours counter
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        Task ResetOperatingHoursAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total operating hours since last service
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value</returns>
        Task<string> GetOperatingHoursSinceLastServiceAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the operating hours since last service
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetOperatingHoursSinceLastServiceAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total operating hours of the display backlight
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value in hours</returns>
        Task<OperatingHours> GetBacklightOperatingHoursAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the backlight operating hours counter
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        Task ResetBacklightOperatingHoursAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the maximum power up time of the balance
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns> containing Hours, and Minutes of the ttpmax</returns>
        Task<Duration> GetPowerUpTimeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the counters of different activated applications
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Enumeration of IApplicationActivationCounter</returns>
        Task<IEnumerable<ApplicationActivationCounter>> GetApplicationActivationsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the total application activation counters
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetApplicationActivationsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total number of key presses (buttons pressed)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current value</returns>
        Task<string> GetTotalNumberOfKeyPressesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the total number of key presses
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetTotalNumberOfKeyPressesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the total number of doors opened or closed by using the buildin stepper motors (calibration or adjustment weight switch motors)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the total number of stepper motor operations</returns>
        Task<string> GetTotalNumberOfBuiltInWeightMovementsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Resets the total number of built in weight movements
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ResetTotalNumberOfBuiltInWeightMovementsAsync(CancellationToken cancellationToken);
    }
}
