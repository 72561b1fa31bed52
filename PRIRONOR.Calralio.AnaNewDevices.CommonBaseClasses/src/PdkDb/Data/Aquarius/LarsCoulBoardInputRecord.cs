/*
 * Holds a single coul_board_snr string as a GenericRecord, null until set and stored as given.
 * LarsCoulGeneratorAdjustmentInputRecord has a field of the same name.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsCoulBoardInputRecord : GenericRecord
    {
        private string coul_board_snrField;

        public string coul_board_snr
        {
            get
            {
                return this.coul_board_snrField;
            }
            set
            {
                this.coul_board_snrField = value;
            }
        }
    }
}
