/*
 * Adds a table title to an EnumBaseProperty and fixes it at construction. The name, default enum
 * value and visibility pass unchanged to the base constructor.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public abstract class EnumTableBaseProperty : EnumBaseProperty
    {
        #region Properties

        public string TableTitle { get; }

        #endregion

        #region Constructor

        public EnumTableBaseProperty(string propertyName, string tableTitle, Enum enumDefaultSelectedValue, bool isVisible = true)
            : base(propertyName, enumDefaultSelectedValue, isVisible)
        {
            TableTitle = tableTitle;
        }

        #endregion
    }
}
