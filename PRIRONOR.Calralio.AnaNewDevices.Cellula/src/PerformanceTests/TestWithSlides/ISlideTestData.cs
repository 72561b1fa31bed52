/*
 * Holds the reference data read for a test slide and used by the concentration tests.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides
{
    /// <summary>
    /// Slide qc data for <see cref="PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor.CellulaTest"></see>Concentration tests
    /// </summary>
    public interface ISlideTestData
    {
        string Id { get; set; }
        string SerialNumber { get; set; }
        string LotNumber { get; set; }
        string ExpiryDate { get; set; }
        string NominalReferenceConcentration { get; set; }
        string ReferenceConcentration { get; set; }
        string RfidTolerance { get; set; }
    }
}
