using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A changed ordered list, with the full list of each side.
    /// </summary>
    public class OrderedListChange
    {
        public string Name { get; set; }

        public ChangeType ChangeType { get; set; }

        public List<OrderedListChangeItem> SourceItems { get; set; }

        public List<OrderedListChangeItem> DestinationItems { get; set; }
    }
}
