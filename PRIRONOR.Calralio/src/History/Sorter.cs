/*
 * Compares two history rows by a named property of the items they wrap, found by reflection, in
 * the direction given by SortDirection.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PRIRONOR.Calralio.History
{
    public class Sorter : IComparer
    {
        [Localizable(false)]
        public string SortedProperty { get; set; }
        public Direction SortDirection { get; set; }

        public enum Direction
        {
            Ascending,
            Descending,
        }

        #region IComparer Members

        int IComparer.Compare(Object x, Object y)
        {
            // An unset property name defaults to Name, and the default is stored, so later reads
            // of SortedProperty return it.
            if (string.IsNullOrEmpty(SortedProperty))
            {
                SortedProperty = "Name";
            }

            if (x == null || y == null)
            {
                throw new ArgumentNullException();
            }

            // Both arguments must be HistoryItemViewModel instances; the property is looked up on
            // each wrapped item's runtime type, so items of different classes compare as long as
            // both declare it.
            IHistoryItem itemX = ((HistoryItemViewModel)x).Item;
            IHistoryItem itemY = ((HistoryItemViewModel)y).Item;

            System.Reflection.PropertyInfo propX = itemX.GetType().GetProperty(SortedProperty);
            System.Reflection.PropertyInfo propY = itemY.GetType().GetProperty(SortedProperty);
            if (propX == null || propY == null)
            {
                throw new ArgumentNullException("The property name " + SortedProperty + " is not available on both compared objects.");
            }

            // The property values must implement IComparable, or the cast throws
            // InvalidCastException.
            IComparable valueX = (IComparable)propX.GetValue(itemX);
            IComparable valueY = (IComparable)propY.GetValue(itemY);

            // Enum values compare by name in ordinal order, not by number: with members Zero = 0
            // and One = 1, ascending order puts One before Zero.
            if (valueX is Enum)
            {
                if (this.SortDirection == Direction.Descending)
                {
                    return string.Compare(valueY.ToString(), valueX.ToString(), StringComparison.Ordinal);
                }
                return string.Compare(valueX.ToString(), valueY.ToString(), StringComparison.Ordinal);
            }

            // Descending order swaps the operands instead of negating the result.
            if (this.SortDirection == Direction.Descending)
            {
                return ((IComparable)propY.GetValue(itemY)).CompareTo(propX.GetValue(itemX));
            }
            return ((IComparable)propX.GetValue(itemX)).CompareTo(propY.GetValue(itemY));
        }

        #endregion
    }
}
