using System.Collections;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    /// <summary>
    /// Orders list items by the value of one of their properties; null values come first in ascending order.
    /// </summary>
    public class Sorter : IComparer
    {
        public enum Direction
        {
            Ascending,
            Descending
        }

        public Sorter(string sortedProperty, Direction sortDirection)
        {
            SortedProperty = sortedProperty;
            SortDirection = sortDirection;
        }

        public string SortedProperty { get; set; }

        public Direction SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            var property = x.GetType().GetProperty(SortedProperty);
            int result = Comparer.Default.Compare(property.GetValue(x), property.GetValue(y));
            return SortDirection == Direction.Ascending ? result : -result;
        }
    }
}
