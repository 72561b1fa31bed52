/*
 * Decodes a bit mask from the balance into the weighing modes it flags, mapping bits 0 to 5 to one
 * mode each and returning them in bit order.
 */
using System.Linq;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Cast methods related to the WeighingMode enum
    /// </summary>
    public static class WeighingModes
    {
        /// <summary>
        /// Get the list of WeighingMode.
        /// Usefull for binding etc.
        /// </summary>
        /// <param name="weighingModes">weighingModes from balance</param>
        /// <returns></returns>
        public static System.Collections.Generic.IList<WeighingMode> GetWeighingModes(int weighingModes)
        {
            System.Collections.Generic.List<WeighingMode> displayList
                = new System.Collections.Generic.List<WeighingMode>();
            // Only the low byte is examined after the cast, and BitArray yields its bits starting
            // at bit 0, so index i is bit i.
            var intList
                = new System.Collections.BitArray(new byte[] { (byte)weighingModes })
                    .Cast<bool>()
                    .Select(bit => (bit == false) ? 0 : 1).ToArray();

            for (int i = 0; i < intList.Length; i++)
            {
                if (intList[i] == 1)
                {
                    // For example 33 (binary 100001) sets bits 0 and 5, giving NormalWeighing then
                    // Na; a mask of 0 gives an empty list.
                    switch (i)
                    {
                        case 0:
                            displayList.Add(WeighingMode.NormalWeighing);
                            break;
                        case 1:
                            displayList.Add(WeighingMode.Dosing);
                            break;
                        case 2:
                            displayList.Add(WeighingMode.FixedFilter);
                            break;
                        case 3:
                            displayList.Add(WeighingMode.CheckWeighing);
                            break;
                        case 4:
                            displayList.Add(WeighingMode.DynamicWeighing);
                            break;
                        case 5:
                            displayList.Add(WeighingMode.Na);
                            break;
                        // Bits 6 and 7, and any bits above the low byte, add nothing.
                        default:
                            break;
                    }
                }
            }
            // A new list is built on each call, so callers changing it leave no shared state.
            return displayList;
        }
    }
}
