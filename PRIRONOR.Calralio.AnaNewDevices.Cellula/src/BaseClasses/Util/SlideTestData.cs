using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Util
{
    /// <summary>
    /// The QC data of the test slide of one concentration test, as the method executor reads it from
    /// the slide's result file.
    /// </summary>
    public class SlideTestData : ISlideTestData
    {
        public string Id { get; set; }
        public string SerialNumber { get; set; }
        public string LotNumber { get; set; }
        public string ExpiryDate { get; set; }
        public string NominalReferenceConcentration { get; set; }
        public string ReferenceConcentration { get; set; }
        public string RfidTolerance { get; set; }
    }
}
