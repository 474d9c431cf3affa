using System;
using System.Collections.Generic;
using System.Linq;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// Two action sets are equal when all their members match, their actions included, so a set
    /// whose only change lies in its actions still counts as changed.
    /// </summary>
    public class ActionSetChangeItemComparer : IEqualityComparer<ActionSetChangeItem>
    {
        public bool Equals(ActionSetChangeItem x, ActionSetChangeItem y)
        {
            return x.Id == y.Id && x.ParentId == y.ParentId && x.Name == y.Name && x.Enabled == y.Enabled && x.OrderNumber == y.OrderNumber
                   && x.PluginId == y.PluginId && x.FilterExpression == y.FilterExpression && x.Actions.SequenceEqual(y.Actions);
        }

        public int GetHashCode(ActionSetChangeItem obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
