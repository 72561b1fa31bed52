/*
 * Holds the replaced-part entries that XML serialization writes under a ReplacedParts root, one
 * Part element each, and appends blank entries on request.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
    [XmlRoot("ReplacedParts")]
    public class ReplacedPartsGroup
    {
        public const int MaxItems = 50;

        [XmlElement("Part")]
        public ObservableCollection<ReplacedPartsItem> Items { get; set; }

        /// <summary>
        /// Items must already be assigned, since the new entry is added straight to it; the entry
        /// is returned so the caller can hook it up.
        /// </summary>
        public ReplacedPartsItem AddItem_Get()
        {
            var item = new ReplacedPartsItem();
            Items.Add(item);
            return item;
        }
    }
}
