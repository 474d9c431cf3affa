using System;
using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// The result of one comparison: the item's header, its changed properties, its ordered list
    /// changes and its grouped changes.
    /// </summary>
    public class ItemChangeDetails
    {
        public Guid Id { get; set; }

        public ItemType Type { get; set; }

        public Guid EnvironmentId { get; set; }

        public ChangeType ChangeType { get; set; }

        public string Version { get; set; }

        public string DestinationVersion { get; set; }

        public List<MainItemGroupModel> Changes { get; set; }

        public List<ItemChangeValueModel> Properties { get; set; } = new List<ItemChangeValueModel>();

        public List<OrderedListChange> OrderedListChanges { get; set; } = new List<OrderedListChange>();
    }
}
