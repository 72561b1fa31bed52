/*
 * Holds one EAquariusStatus for each of three backlight levels, named by the suffixes 100, 50 and
 * 0. Unlike the IAquariusResult records it has no method id or finish time. Unset levels keep the
 * enum's zero value, so an untested level cannot be told apart from one set to that value.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsBacklightTestRecord : GenericRecord
    {
        /// <summary>
        /// Each level is stored independently; nothing combines the three into one overall status.
        /// </summary>
        private EAquariusStatus backlight_100Field;

        private EAquariusStatus backlight_50Field;

        private EAquariusStatus backlight_0Field;

        public EAquariusStatus backlight_100
        {
            get
            {
                return this.backlight_100Field;
            }
            set
            {
                this.backlight_100Field = value;
            }
        }

        public EAquariusStatus backlight_50
        {
            get
            {
                return this.backlight_50Field;
            }
            set
            {
                this.backlight_50Field = value;
            }
        }

        public EAquariusStatus backlight_0
        {
            get
            {
                return this.backlight_0Field;
            }
            set
            {
                this.backlight_0Field = value;
            }
        }
    }
}
