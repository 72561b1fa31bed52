using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Weighing;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    /// Result data common to eccentricity tests and adjustments.
    /// </summary>
    public interface IEccentricityBaseResult
    {
        /// <summary>
        ///     The overall evaluation of the test (Passed/Failed)
        /// </summary>
        TestResult TestResult { get; }

        /// <summary>
        ///     The determined deviation from the conventional weight.
        /// </summary>
        Weight EccentricityDeviation { get; }

        /// <summary>
        ///     The measurements of the test.
        /// </summary>
        ReadOnlyObservableCollection<EccentricityBaseMeasurement> TestMeasurements { get; }
    }
}
