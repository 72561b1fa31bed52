using System;
using System.IO;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    /// <summary>
    /// A calibration order from MiraCal as a file on this computer.
    /// </summary>
    public class Calibration
    {
        public Calibration(string file)
        {
            File = file;
            using (var stream = System.IO.File.OpenRead(file))
            {
                Order = (Order)new XmlSerializer(typeof(Order)).Deserialize(stream);
            }

            Order.FileName = Path.GetFileName(file);
        }

        /// <summary>
        /// The order file's full path.
        /// </summary>
        public string File { get; }

        public Order Order { get; }
    }

    /// <summary>
    /// The order file's content: which checkweigher it is for and until when it may be run.
    /// </summary>
    [XmlRoot("Order")]
    public class Order
    {
        public string OrderId { get; set; }

        public string SerialNumber { get; set; }

        public DateTime ExpirationDate { get; set; }

        [XmlIgnore]
        public string FileName { get; set; }

        public bool IsExpired => ExpirationDate < DateTime.Now;
    }
}
