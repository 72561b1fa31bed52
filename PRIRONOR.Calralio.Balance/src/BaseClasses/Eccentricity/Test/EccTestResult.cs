
namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test
{
    /// <summary>
    /// Outcome of an eccentricity test beyond TestResult.
    /// </summary>
    public enum EccTestResult
    {
        /// <summary>
        /// Not evaluated yet.
        /// </summary>
        Undetermined,
        /// <summary>
        /// Zeroing failed.
        /// </summary>
        ZeroFailed
    }

    /// <summary>
    /// Eccentricity result that also carries an EccTestResult.
    /// </summary>
    public interface IEccentricityTestResult : IEccentricityBaseResult
    {

        /// <summary> 
        ///     The overall evaluation of the test (Passed/Failed/Error)
        /// </summary>
        EccTestResult EccTestResult { get; set; }
    }
}
