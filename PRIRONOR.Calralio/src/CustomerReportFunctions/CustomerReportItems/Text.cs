using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    /// <summary>
    /// Plain text item for the customer report; every constructor defers to CustomerReportItem, so
    /// this type adds no behaviour of its own.
    /// </summary>
    [Serializable]
    public class Text : CustomerReportItem
    {
        /// <summary>
        /// Creating text items, which will be inserted in the customer report 
        /// </summary>
        /// <param name="InItemId">Key identifier for the report item. This is used to translate the title text into all available languages.</param>
        public Text(string InItemId) : base(InItemId)
        {
        }

        /// <summary>
        /// Creating text items, which will be inserted in the customer report 
        /// </summary>
        /// <param name="InItemId">Key identifier for the report item. This is used to translate the title text into all available languages.</param>
        /// <param name="inTitle">Used as user readable title of the item in case no translation is found (Default language: EN)</param>
        public Text(string InItemId, string inTitle) : base(InItemId, inTitle)
        {
        }

        /// <summary>
        /// Creating text items, which will be inserted in the customer report 
        /// </summary>
        /// <param name="InItemId">Key identifier for the report item. This is used to translate the title text into all available languages.</param>
        /// <param name="inTitle">Used as user readable title of the item in case no translation is found (Default language: EN)</param>
        /// <param name="inValue">Used as value for the report item</param>
        public Text(string InItemId, string inTitle, string inValue) : base(InItemId, inTitle, inValue)
        {
        }
    }
}
