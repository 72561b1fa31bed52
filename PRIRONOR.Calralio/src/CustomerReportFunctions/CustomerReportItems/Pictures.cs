/*
 * PictureData holds four strings for one picture, and of these only the header can change after
 * construction. PictureTable is a report item that carries a list of these, copied either from a
 * given list or from another picture table.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class PictureData
    {
        public string Header { get; private set; }
        public string Footer { get; }
        public string Data { get; }
        public string Type { get; }

        public PictureData(string header, string footer, string data, string type)
        {
            Header = header;
            Footer = footer;
            Data = data;
            Type = type;
        }

        public PictureData():
          this(string.Empty,string.Empty,string.Empty,string.Empty)
        { }

        /// <summary>
        /// The header is the only field of PictureData that can be changed after construction.
        /// </summary>
        public void UpdateHeader(string newValue)
        {
            Header = newValue;
        }
    }

    [Serializable]
    public class PictureTable : CustomerReportItem, ICustomerReportPictureTable
    {
        public List<PictureData> PictureData { get;  }

        /// <summary>
        /// PictureData stays null with this constructor and the next two; only the list-taking
        /// constructors set it.
        /// </summary>
        public PictureTable() { }
        public PictureTable(string InItemId) : base(InItemId) { }
        public PictureTable(string InItemId, string inTitle) : base(InItemId, inTitle) { }
        public PictureTable(string InItemId,
            string inTitle, List<PictureData> pictureData) : base(InItemId, inTitle)
        {
            // Copies the list, so later changes to the caller's list do not reach this table,
            // although the PictureData objects themselves are shared.
            PictureData = new List<CustomerReportItems.PictureData>(pictureData);
        }
        /// <summary>
        /// Takes over only the id, title and picture list of the other table; its metadata, value
        /// and children are not copied.
        /// </summary>
        public PictureTable(ICustomerReportPictureTable pictureTable): this(pictureTable.getItemId(), pictureTable.getTitle(), pictureTable.PictureData)
        { }
    }
}
