/*
 * Holds a single burette_snr string as a GenericRecord; it is null until set and stored as given.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    #region LarsBuretteInputRecord
    public class LarsBuretteInputRecord: GenericRecord 
    {
        private string burette_snrField;

        public string burette_snr
        {
            get
            {
                return this.burette_snrField;
            }
            set
            {
                this.burette_snrField = value;
            }
        }
    }
    #endregion
}
