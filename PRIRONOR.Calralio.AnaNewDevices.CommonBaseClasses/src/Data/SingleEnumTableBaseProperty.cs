/*
 * Exposes the table title of an EnumTableBaseProperty through a SingleEnumBaseProperty.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class SingleEnumTableBaseProperty : SingleEnumBaseProperty
    {
        #region Fields

        /// <summary>
        /// Typed reference to the same object given to the base, kept so TableTitle can be read
        /// from it.
        /// </summary>
        private readonly EnumTableBaseProperty _property;

        #endregion

        #region Properties

        public string TableTitle
        {
            get
            {
                return _property.TableTitle;
            }
        }

        #endregion

        #region Constructor

        public SingleEnumTableBaseProperty(EnumTableBaseProperty property)
          : base(property)
        {
            _property = property;
        }

        #endregion
    }
}
