using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of tests.
    /// </summary>
    public class TestSpecification : ITestSpecification
    {
        /// <summary>
        /// Decimal point. It defines the unit and the number of fractional digits used for weighing.
        /// </summary>
        public Weight D1 { get; }

        /// <summary>
        /// Decimal point of range two during multiple range weighing.
        /// Null means this balance has no further weighing ranges defined.
        /// </summary>
        public Weight D2 { get; }

        /// <summary>
        /// Maximum weighing capacity at which decimal point one is applicable.
        /// </summary>
        public Weight Capacity1 { get; }

        /// <summary>
        /// Maximum weighing capacity at which decimal point two is applicable.
        /// If there's only one range defined, this property is null.
        /// </summary>
        public Weight Capacity2 { get; }

        /// <summary>
        /// Unit of measure used for all specification values
        /// </summary>
        public Unit Unit { get; }

        /// <summary>
        /// Constructor for <see cref="TestSpecification" />.
        /// </summary>
        /// <param name="device"></param>
        public TestSpecification(Device device)
        {
            // Reads all range data from the device's weighing configuration. A device without this
            // configuration would fail here.
            var d = device.DeviceConfigurationWeighingData;
            // The unit is resolved first because every weight below is built in it.
            Unit = d.UnitOfMeasure.ToUnit();
            D1 = new Weight(d.D1, Unit);
            // A missing second readability means a single-range balance, so D2 stays null. Callers
            // must check for null before using it.
            D2 = d.D2 != null ? new Weight((decimal)d.D2, Unit) : null;
            Capacity1 = new Weight(d.Capacity1, Unit);
            // Capacity2 follows the same rule and is null for single-range balances.
            Capacity2 = d.Capacity2 != null ? new Weight((decimal)d.Capacity2, Unit) : null;
        }

        /// <summary>
        /// Constructor for <see cref="TestSpecification" />.
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <param name="capacity1"></param>
        /// <param name="capacity2"></param>
        /// <param name="unit"></param>
        public TestSpecification(Weight d1, Weight d2, Weight capacity1, Weight capacity2, Unit unit)
        {
            // The explicit overload takes the values as given. It does not enforce that D2 and
            // Capacity2 are both null or both set.
            D1 = d1;
            D2 = d2;
            Capacity1 = capacity1;
            Capacity2 = capacity2;
            Unit = unit;
        }
    }
}
