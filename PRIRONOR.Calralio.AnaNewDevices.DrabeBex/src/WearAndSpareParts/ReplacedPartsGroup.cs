/*
 * Holds replaced parts that XmlSerializer maps to a ReplacedParts root with one Part element each;
 * AddItem_Get appends a blank entry to Items and returns it for filling.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    [XmlRoot("ReplacedParts")]
    public class ReplacedPartsGroup
    {
        public const int MaxItems = 20;
        [XmlElement("Part")]
        public ObservableCollection<ReplacedPartsItem> Items { get; set; }
        
        public ReplacedPartsItem AddItem_Get()
        {
            ReplacedPartsItem item = new ReplacedPartsItem();
            Items.Add(item);
            return item;
        }
    }
}
