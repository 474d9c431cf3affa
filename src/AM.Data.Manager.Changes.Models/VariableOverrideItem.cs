using System;
using System.Collections.Generic;
using System.Linq;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A plugin setting override as compared; ParentId is the plugin's id.
    /// </summary>
    public class VariableOverrideItem : VariableItem
    {
        public Guid ParentId { get; set; }

        public List<VariableFilterItem> Filters { get; set; }

        /// <summary>
        /// True when both hold the same filters in the same order, by expression and value.
        /// </summary>
        public bool FiltersEquals(IEnumerable<VariableFilterItem> filters)
        {
            return Filters.Select(f => (f.FilterExpression, f.Value)).SequenceEqual(filters.Select(f => (f.FilterExpression, f.Value)));
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj) && obj is VariableOverrideItem other && ParentId == other.ParentId && FiltersEquals(other.Filters);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), ParentId);
        }
    }
}
