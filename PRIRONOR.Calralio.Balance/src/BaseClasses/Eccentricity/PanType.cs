using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    ///     The type of the weighing pan.
    /// </summary>
    public enum PanType
    {
        /// <summary>
        /// No Weighing Pan
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "None")]
        None,

        /// <summary>
        /// Round Weighing Pan
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "Round")]
        Round,

        /// <summary>
        /// Rectangular Weighing Pan
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "Rectangular")]
        Rectangular,

        /// <summary>
        /// Star-shaped Weighing Pan
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "StarShape")]
        StarShape,
        // The names the Tigris balances (part 032) use.
        BottomLoading, CylindricalPan, SquarePan, WirePanBottomLoader
    }
}
