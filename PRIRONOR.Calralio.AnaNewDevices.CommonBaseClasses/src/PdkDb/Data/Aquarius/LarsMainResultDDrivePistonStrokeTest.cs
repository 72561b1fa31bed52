/*
 * Records one piston-stroke check: an EAquariusStatus outcome in test, a measured position, an
 * upper and a lower limit, and a title. Each of the three numbers has its own ECommonUnit field.
 * All properties simply store what they are given.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsMainResultDDrivePistonStrokeTest : GenericRecord
    {
        private EAquariusStatus testField;
        /// <summary>
        /// Value and unit are separate fields, so position, upper_limit and lower_limit may carry
        /// different units. Code comparing position to the limits has to read all three unit fields
        /// before it compares the numbers.
        /// </summary>
        private decfloat positionField;
        private ECommonUnit position_unitField;
        private decfloat upper_limitField;
        private ECommonUnit upper_limit_unitField;
        private decfloat lower_limitField;
        private ECommonUnit lower_limit_unitField;
        private string titleField;

        public EAquariusStatus test {
            get { return testField; }
            set { testField = value; }
        }

        public decfloat position {
            get { return positionField; }
            set { positionField = value; }
        }

        public ECommonUnit position_unit {
            get { return position_unitField; }
            set { position_unitField = value; }
        }

        public decfloat upper_limit {
            get { return upper_limitField; }
            set { upper_limitField = value; }
        }

        public ECommonUnit upper_limit_unit {
            get { return upper_limit_unitField; }
            set { upper_limit_unitField = value; }
        }

        public decfloat lower_limit {
            get { return lower_limitField; }
            set { lower_limitField = value; }
        }

        public ECommonUnit lower_limit_unit {
            get { return lower_limit_unitField; }
            set { lower_limit_unitField = value; }
        }

        public string title {
            get { return titleField; }
            set { titleField = value; }
        }
    }
}
