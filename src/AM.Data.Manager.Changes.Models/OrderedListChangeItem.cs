using System;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// One entry of an ordered list and its place in it.
    /// </summary>
    public class OrderedListChangeItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int OrderNumber { get; set; }
    }
}
