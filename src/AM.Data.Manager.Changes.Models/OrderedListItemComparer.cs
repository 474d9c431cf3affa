using System;
using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// Two list entries are equal when they hold the same item at the same order number, so an
    /// item moved to another place counts as a change.
    /// </summary>
    public class OrderedListItemComparer : IEqualityComparer<OrderedListChangeItem>
    {
        public bool Equals(OrderedListChangeItem x, OrderedListChangeItem y)
        {
            return x.Id == y.Id && x.OrderNumber == y.OrderNumber;
        }

        public int GetHashCode(OrderedListChangeItem obj)
        {
            return HashCode.Combine(obj.Id, obj.OrderNumber);
        }
    }
}
