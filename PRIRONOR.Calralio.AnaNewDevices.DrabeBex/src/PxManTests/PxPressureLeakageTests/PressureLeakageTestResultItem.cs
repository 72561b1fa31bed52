/*
 * Holds one measured value of a pressure leakage test with its lower and upper limits and whether
 * it passed.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    public class PressureLeakageTestResultItem
    {
        public string itemName = "";
        public double value;
        public double minLimit;
        public double maxLimit;
        public bool success;
    }                
}
