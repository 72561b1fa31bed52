/*
 * Describes one DVM as a record: a connection status as an EAquariusStatus, plus serial number,
 * model and info strings. Each field sits behind a plain property that stores whatever it is
 * given. Strings start null and connection starts at the enum's default value.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsDvm : GenericRecord
    {
        private EAquariusStatus connectionField;
        private string snrField;
        private string modelField;
        private string infoField;

        public EAquariusStatus connection {
            get { return connectionField; }
            set { connectionField = value; }
        }

        public string snr {
            get { return snrField; }
            set { snrField = value; }
        }

        public string model {
            get { return modelField; }
            set { modelField = value; }
        }

        public string info {
            get { return infoField; }
            set { infoField = value; }
        }
    }
}
