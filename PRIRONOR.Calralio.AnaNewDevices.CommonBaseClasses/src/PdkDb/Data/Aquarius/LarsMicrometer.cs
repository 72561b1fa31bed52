/*
 * Describes one micrometer: a connection status plus serial-number and info strings, each stored
 * as given behind a plain property. It has the same shape as LarsDvm but without a model field.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsMicrometer : GenericRecord
    {
        private EAquariusStatus connectionField;
        private string snrField;
        private string infoField;

        public EAquariusStatus connection {
            get { return connectionField; }
            set { connectionField = value; }
        }

        public string snr {
            get { return snrField; }
            set { snrField = value; }
        }

        public string info {
            get { return infoField; }
            set { infoField = value; }
        }
    }
}
